/*
 * Lets the player drag a hanging artefact (a bottle on a rope, or a bonus object when is_bonus is
 * set) into one of three slots, saves the choice and restores saved choices when the artefact is
 * enabled. A left click in OnMouseDown lifts the artefact, Update makes it follow the mouse until
 * it comes within slot_insert_range of a slot, and right-clicking calls ReturnToOriginalPosition,
 * which fades it out and later calls Push to hang it back. The static hang_state_global and
 * hanging_go let only one artefact be held at a time across all instances. Start must run before
 * the other handlers, since it finds the camera, slots, manager and child transforms they all use.
 */
using UnityEngine;
using System;
using System.Collections;

public class BottleLogic : MonoBehaviour
{	
	public Texture tx_empty_slot_bottle;
	
	//original textures of bottle and rope:
	private Texture tx_original_bottle; 
	
	public Texture2D tx_empty_slot_rope;
	private Texture tx_original_rope; 
	
	public bool is_enabled = true;
	public bool show_hint = true;
	
	/// <summary>
	/// True while the artefact sits in a slot; clicks, hover hints and dragging are ignored then.
	/// </summary>
	private bool slot_state;
	
	//state of the bottle (0 - not being held, 1 - being held)
	private int hang_state;
	private float distance;
	
	/// <summary>
	/// Seconds the mouse has hovered so far, compared with over_counter_limit before a hint is
	/// shown.
	/// </summary>
	private float over_counter;
	
	private static bool hang_state_global; //any artifact is hold (true) or not (false)
	private static GameObject hanging_go; //remember the artifact which is currently holds
	
	private Vector3 original_bottle_position;
	
	public bool is_bonus;
	
	private float bonus_alpha;
	private Transform t2;
	
	public Transform hide_target;
	private Transform hide_target_sh;
	
	public int artefact_id;
	
	/// <summary>
	/// The transform that is moved: the "dummy" child for a bottle, the object itself for a bonus.
	/// </summary>
	private Transform t;

	private Vector3 delta_original;

	private float over_counter_limit = 0.3f;
	
	private Vector3 click_position;
	private GameObject cam_go;
	private Camera cam;
	
	public Animation anim;	
	private SoundControl sound_control;

	private float speed_scale = 0.9f;	
	private float original_scale;
	private float scale_k = 0.1f;		
	
	public static bool art_flag; // true - start disco, false - do nothing	
	
	private Transform dummy;
				
	//used if the artefact was put into inventory.
	public Renderer glow;
	public Renderer glow_slot;
	
	private Transform bonus_child;
	
	private ParticleEmitter fx_pressed;
	private ParticleEmitter fx_sloted;
	
	private Color bonus_color;
	private Color bonus_color_sh;
	
	private Transform slot_1;
	private Transform slot_2;
	private Transform slot_3;
	
	private float range_to_slot_1;
	private float range_to_slot_2;
	private float range_to_slot_3;
	
	private float min;
	
	/// <summary>
	/// Measured in the XZ plane only, between the dragged transform and each slot.
	/// </summary>
	public float slot_insert_range = 40; //range of artifact inserting in slot.
	
	public Transform bottle_on_tip;
	public Transform bottle;
	private Transform bottle_sh;
	private Transform bottle_on_tip_sh;
	
	//nessesary for hide the rope.
	private Transform rope;
	
	public static ArtefactsManager manager;
	
	void OnEnable()
	{
		over_counter = 0;
	}
	
	/// <summary>
	/// Fades hide_target and its shadow in by speed * deltaTime per frame, starting a fresh copy of
	/// itself each frame until bonus_alpha reaches 1. If hide_target has no renderer, a bonus
	/// switches to its child "B", which matters because Start points hide_target at the bonus root.
	/// </summary>
	IEnumerator BonusShowing(float speed) {
		bonus_alpha += speed * Time.deltaTime;
		bonus_color.a = bonus_alpha;
		bonus_color_sh.a = bonus_alpha;
		if (hide_target.renderer) {		
			hide_target.renderer.material.SetColor("_Color", bonus_color);
		}
		else {
			if (is_bonus) {
				hide_target = transform.Find("B");					
			}
			hide_target.renderer.material.SetColor("_Color", bonus_color);
		}
		hide_target_sh.renderer.material.SetColor("_Color", bonus_color_sh);	
		
		yield return new WaitForEndOfFrame();
		
		if (bonus_alpha < 1) {
			StartCoroutine(BonusShowing(speed));
		}	
	}

	/// <summary>
	/// Same fade-in step as BonusShowing but on the given target and shadow; a null target is
	/// skipped and only the shadow is tinted.
	/// </summary>
	IEnumerator BonusShowing2(float speed, Transform target, Transform target_sh) {
		bonus_alpha += speed * Time.deltaTime;
		bonus_color.a = bonus_alpha;
		bonus_color_sh.a = bonus_alpha;
		if (target) {		
			target.renderer.material.SetColor("_Color", bonus_color);
		}				
		target_sh.renderer.material.SetColor("_Color", bonus_color_sh);	
		
		yield return new WaitForEndOfFrame();
		
		if (bonus_alpha < 1) {
			StartCoroutine(BonusShowing(speed));
		}	
	}	
	
	/// <summary>
	/// Fades out frame by frame until bonus_alpha drops to 0 or below. A bonus then fades straight
	/// back in, while a bottle has its glass and shadow renderers switched off, leaving Push to
	/// show the tip bottle again.
	/// </summary>
	IEnumerator BonusHiding(float speed) {
		bonus_alpha -= speed * Time.deltaTime;
		bonus_color.a = bonus_alpha;
		bonus_color_sh.a = bonus_alpha;
		if (hide_target.renderer) {			
			hide_target.renderer.material.SetColor("_Color", bonus_color);
		}
		else {
			if (is_bonus) {
				hide_target = transform.Find("B");					
			}				
			hide_target.renderer.material.SetColor("_Color", bonus_color);
		}
		hide_target_sh.renderer.material.SetColor("_Color", bonus_color_sh);
		
		yield return new WaitForEndOfFrame();
		
		if (bonus_alpha > 0) {
			StartCoroutine(BonusHiding(speed));
		}
		else {
			if (is_bonus) {
				StartCoroutine(BonusShowing(ArtefactsManager.bonus_show_speed));
			}
			else {
				bottle.renderer.enabled = false;
				bottle_sh.renderer.enabled = false;
			}
		}		
	}
	
	public void ShowBonus(float speed) {	
		StartCoroutine(BonusShowing(speed));		
	}
	
	public void HideBonus(float speed) {		
		StartCoroutine(BonusHiding(speed));			
	}

	/// <summary>
	/// Places the artefact into every slot whose saved id equals artefact_id, so a loaded selection
	/// appears already slotted. Saved ids of -1 count as empty. The 0.15 s waits give Start and
	/// _OnEnable time to run first; after each match the rope is hidden again once the wait is
	/// over.
	/// </summary>
	IEnumerator InstantlyPutArtefactsIntoSlot() {
		
		yield return new WaitForSeconds(0.15f);
		
		if (!is_bonus) {
			t = dummy;
		}
		else {
			t = bottle;
		}
		
		original_bottle_position = t.position;
		
		if (!is_bonus) {
			bottle_on_tip_sh.renderer.enabled = false;
		}
		int[] i_a;
		InsertHighScore.GetArtefacts(out i_a);			
		slot_state = false;
		
		for (int c = 0; c < i_a.Length; c++) {			
			if (i_a[c] != -1) {
				if (artefact_id == i_a[c]) {
					SetGlow(false);
					SetGlowSlot(true);					
					if (!is_bonus) { //if the artefact is a bottle
						bottle.renderer.enabled = true;
						bottle_sh.renderer.enabled = true;
						bottle_on_tip.renderer.enabled 	  = false;
						bottle_on_tip_sh.renderer.enabled = false;
						rope.renderer.enabled = false;
						
						Color c1 = bottle.renderer.material.GetColor("_Color");
						c1.a = 1;
						bottle.renderer.material.SetColor("_Color", c1);						
						
						Color c2 = bottle_sh.renderer.material.GetColor("_Color");
						c2.a = 1; 
						bottle_sh.renderer.material.SetColor("_Color", c2);
					}						
					else { //if the artefact is a bonus
						// Layer 2 is Unity's built-in Ignore Raycast layer, so the slotted bonus
						// stops getting mouse events.
						gameObject.layer = 2;
					}
					
					if (!is_bonus) {
						t = dummy;
					}
					else {
						t = bottle;
					}
					slot_state = true;	
					hang_state = 0;
					hang_state_global = false;
					
					Transform target = null;
					
					// Slot index c maps to slot_1..slot_3; a higher index leaves target null, so
					// the position is not changed.
					switch (c) {
						case 0: {												
							target = slot_1;
							break;	
						}
						case 1: {							
							target = slot_2;
							break;
						}
						case 2: {
							target = slot_3;
							break;
						}
					}
					
					if (target) {
						t2 = t;
						if (t2) {							
							// Takes x and z from the slot but keeps this object's own y, matching
							// how Update snaps a dropped artefact.
							t2.position = new Vector3(target.position.x, transform.position.y, target.position.z);	
						}						
					}
					
					manager.bottles[c] = gameObject;			
					ArtefactsManager.player_artefacts[c] = artefact_id;
					
					yield return new WaitForSeconds(0.15f);
					
					if (!is_bonus) {
						rope.renderer.enabled = false;
					}
				}
			}
		}//for c
		
		yield return 0;
	}	

	void DisableRope() {
		if (!is_bonus) {			
			rope.renderer.enabled = false;	
		}
	}

	void OnMouseDown ()
	{
		// An artefact that is already held or has been disabled through _OnEnable ignores the
		// click.
		if (hang_state == 1 || !is_enabled)
		{
			return;
		}
		if (!slot_state && fx_pressed != null) {
			fx_pressed.Emit();
		}
		if (!slot_state) {
			SetGlowSlot(true);		
			SetGlow(false);			
			
			manager.DialogueScript.HideHint(0.5f);

			//Return to original position the past artifacts
			if (hang_state_global && hanging_go != null) {
				hanging_go.SendMessage("ReturnToOriginalPosition");
				Debug.Log("ReturnToOriginalPosition");
			}
	
			hang_state = 1;
			hang_state_global = true;
			hanging_go = gameObject;
		
			if (!is_bonus) {//if the artefact is a bottle
				sound_control.PlaySound("artefacts_bottle_take", Vector3.zero, transform);	
				anim.wrapMode = WrapMode.Once;
				anim.Play("push");
				rope.renderer.enabled = true;
				bottle.renderer.enabled = true;
				
				Color c = bottle.renderer.material.GetColor("_Color");
				c.a = 1;
				bottle.renderer.material.SetColor("_Color", c);
				
				bottle_sh.renderer.enabled = true;
				
				Color c2 = bottle_sh.renderer.material.GetColor("_Color");
				c2.a = 1; 
				bottle_sh.renderer.material.SetColor("_Color", c2);
				
				bottle_on_tip.renderer.enabled    = false;
				bottle_on_tip_sh.renderer.enabled = false;
			}
			else { //if the artefact is a bonus
				gameObject.layer = 2;
				sound_control.PlaySound("artefacts_bonus_take", Vector3.zero, transform);
			}
		
			if (!is_bonus) {			
				t = dummy;
			}
			else {
				t = bottle;
			}
			original_bottle_position = t.position;
			
			// Raised 100 units on y while held; the drop position is restored later from
			// original_bottle_position.
			t.position = new Vector3(t.position.x, t.position.y + 100, t.position.z);	
			
			// Depth for ScreenToWorldPoint is the vertical gap to the camera, so the dragged
			// object stays at its raised height.
			distance = Mathf.Abs(cam.transform.position.y - t.position.y);
			
			click_position = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance));	
			// Stores the grab offset, which Update subtracts each frame so the object keeps its
			// place under the cursor. For example, a mouse point at (5, y, 3) over an object at
			// (4, y, 1) gives an offset of (1, 0, 2), so a later mouse point at (10, y, 8) puts
			// the object at (9, y, 6).
			click_position -= t.position;		
		}
	}
	
	
	void FixPosition() {	
		t.position = original_bottle_position;
		slot_state = false;
	}
	
	void ReturnToOriginalPosition() {
		ReturnToOriginalPosition(0f);
	}
	
	void SetGlowSlot_false() {
		SetGlowSlot(false);
	}
	
	void SetGlow_true() {		
		SetGlow(true);
	}
	
	/// <summary>
	/// Glow changes wait for delay, the fade-out starts at once and Push restores the position
	/// after manager.pushDelay, so the artefact vanishes before it jumps back.
	/// </summary>
	void ReturnToOriginalPosition(float delay) {
		Invoke("SetGlowSlot_false", delay);
		Invoke("SetGlow_true", delay);
		
		if (!is_bonus) {		
			HideBonus(ArtefactsManager.bottle_hide_speed);
		}
		else {
			gameObject.layer = 1;
			// A bonus is returned to layer 1 so that it can be clicked again.
			HideBonus(ArtefactsManager.bonus_hide_speed - 1);
		}
		
		Invoke("Push", manager.pushDelay);
	
		hang_state = 0;	
				
		hang_state_global = false;
	}
	
	/// <summary>
	/// Turns the artefact on or off, swaps to the empty-slot textures when off, randomises the idle
	/// swing of a bottle and then restores any saved slot placement. A bottle with no anim returns
	/// early and skips all of that but the enable flag.
	/// </summary>
	void _OnEnable(bool boobs) {		
		if (boobs) { //enable
			is_enabled = true;
		}
		else { //disable
			is_enabled = false;
			SetGlow(false);
			SetGlowSlot(false);
		}
		
		if (!is_bonus) { //if the artefact is a bottle
			if (anim == null) {
				return;
			}
			
			//random direction of start rotation
			float f = UnityEngine.Random.Range(-1f, 1f);
			// Makes the sign binary, so the idle animation plays forward at speed 1 or backward at
			// speed -1.
			if (f < 0) {
				f = -1;
			}
			else {
				f = 1;
			}
			
			anim["static"].speed = f;	
			
			//random time of start rotation
			anim["static"].time = UnityEngine.Random.Range(0f, 3f);
		
			//change rope`s texture
			if (tx_empty_slot_rope != null) {											
				if (is_enabled) {//enable
					rope.renderer.material.mainTexture = tx_original_rope;
				}
				else {//disable
					rope.renderer.material.mainTexture = tx_empty_slot_rope;
				}
			}
			
			//change bottle`s texture
			if (tx_empty_slot_bottle != null) {
				if (is_enabled) {//enable
					bottle_on_tip.renderer.material.mainTexture = tx_original_bottle;
				}
				else {//disable
					bottle_on_tip.renderer.material.mainTexture = tx_empty_slot_bottle;			
				}
			}	
		} 
		else { //if the artefact is a bonus
			if (is_enabled) { //enable		
				if (tx_original_bottle != null) {
					bonus_child.renderer.material.mainTexture = tx_original_bottle; 
				}
			}
			else { //disable
				if (tx_empty_slot_bottle != null) {
					bonus_child.renderer.material.mainTexture = tx_empty_slot_bottle;
				}
			}
		}		
		// An id already held in any of the three player slots means the rope must not show.
		if (ArtefactsManager.player_artefacts[0] == artefact_id ||
			ArtefactsManager.player_artefacts[1] == artefact_id ||
			ArtefactsManager.player_artefacts[2] == artefact_id) {
			DisableRope();		
		}
		
		StartCoroutine(InstantlyPutArtefactsIntoSlot());				
	}
	
	/// <summary>
	/// Hangs the artefact back at its starting point. For a bottle it also resets the fade alpha to
	/// 1, shows the rope and tip bottle and plays "start" followed by the looping "static"
	/// animation.
	/// </summary>
	void Push() {
		if (!is_bonus) {
		 	bonus_alpha = 1;
			bonus_color.a = bonus_alpha;
			bonus_color_sh.a = bonus_alpha;
			hide_target.renderer.material.SetColor("_Color", bonus_color);
			hide_target_sh.renderer.material.SetColor("_Color", bonus_color_sh);
		}
		
		t.position = original_bottle_position;
		slot_state = false;
		
		if (!is_bonus) {
			sound_control.PlaySound("artefacts_bonus_fall", Vector3.zero, transform);	
			anim.wrapMode = WrapMode.Once;
			anim["start"].time = 0;
			rope.renderer.enabled = true;
			bottle_on_tip.renderer.enabled    = true;
			bottle_on_tip_sh.renderer.enabled = true;		
			anim.Play("start");
			
			anim["static"].wrapMode = WrapMode.Loop;
			anim.Play("static", AnimationPlayMode.Queue);
		}
	}

	void OnMouseOver() {	
		if (!is_enabled) {
			return;
		}
	
		if (slot_state) {
			return;
		}
		over_counter += Time.deltaTime;
		
		// A hint appears once per hover after 0.3 s; hinted_id stops it from being shown again
		// each frame, and the bound check keeps artefact_hints from being indexed past its end.
		if ((over_counter > over_counter_limit) && show_hint && 
			 (ArtefactsManager.hinted_id != artefact_id) &&
			 (artefact_id < manager.artefact_hints.Length)
			 ) {			
				ArtefactsManager.hinted_id = artefact_id;				
				manager.DialogueScript.ChangeHintStyle(manager.DialogueScript.HintStyleMedium);
				manager.DialogueScript.ShowHint(transform.position + new Vector3(0, 0, 100), manager.artefact_hints[artefact_id], 2f);
		}			
	}	

	/// <summary>
	/// Clears hinted_id so the same artefact can show its hint again on the next hover.
	/// </summary>
	void OnMouseExit() {
		ArtefactsManager.hinted_id = -1;			
		over_counter = 0;
		manager.DialogueScript.HideHint(3);
	}
	
	/// <summary>
	/// Runs before Start, so bonus_child and the original bonus texture are ready for the bonus
	/// branch of Start.
	/// </summary>
	void Awake() {				
		if (is_bonus) {
			bonus_child = transform.FindChild("B");
			tx_original_bottle = bonus_child.renderer.materials[0].mainTexture;
		}		
	}
	
	/// <summary>
	/// Pulses the scale between original_scale and original_scale * (1 + scale_k): PingPong bounces
	/// current_k between 0 and 0.1. Counter grows by 0.9 per second, so the loop ends after about 2
	/// / 0.9 ≈ 2.2 s.
	/// </summary>
	IEnumerator ScaleDisco() {
		float k_copy = scale_k;
		float speed_copy = speed_scale;
		
		float current_k;
		float counter = 0;
		
		while (true) {
			current_k = Mathf.PingPong(counter, k_copy);			
			transform.localScale = new Vector3(original_scale * (1 + current_k),
											   original_scale * (1 + current_k),
											   original_scale * (1 + current_k));
			
			if (counter > 2) {
				break;
			}
			
			yield return 0;
			
			counter += speed_copy * Time.deltaTime;
		}
	}	
		
	void MakeAppearSound() {
		sound_control.PlaySound("artefacts_new_art_appear", Vector3.zero, transform);
	}
	
	/// <summary>
	/// Fades the artefact in from alpha 0; a bonus fades its "B" and "sh" children of hide_target.
	/// </summary>
	void StartToAppear() {
		bonus_alpha = 0;
		
		if (is_bonus) {
			Transform target = hide_target.Find("B").transform;
			Transform target_sh = hide_target.Find("sh").transform;
			StartCoroutine(BonusShowing2(ArtefactsManager.new_artefact_appear_speed_,
										 target,
										 target_sh));
		}
		else {
			StartCoroutine(BonusShowing(ArtefactsManager.new_artefact_appear_speed_));
		}
		
		ArtefactsManager._SalutNewArtefact(transform);
	}
	
	/// <summary>
	/// Reacts only on the artefact whose id matches, and only while art_flag is set; clearing
	/// art_flag makes the appear effect run once. It hides the visible parts, then StartToAppear
	/// runs after 2 s and the sound plays after 3 s.
	/// </summary>
	void StartScaleDisco(int id) {
		if (artefact_id == id) {
			if (MegaGUI.entered_from_game_into_artefacts && art_flag) {
			
				bonus_color.a = 0;
				bonus_color_sh.a = 0;
				if (is_bonus) {
					bonus_child.renderer.material.SetColor("_Color", bonus_color);	
					bottle_sh.renderer.material.SetColor("_Color", bonus_color);					
				}
				else {
					bottle_on_tip.renderer.material.SetColor("_Color", bonus_color);	
					bottle_on_tip_sh.renderer.material.SetColor("_Color", bonus_color_sh);					
				}				
				
				art_flag = false;
				
				if (is_bonus) {
					hide_target = bottle;
					hide_target_sh = bottle_sh;
				}
				else {
					hide_target = bottle_on_tip;
					hide_target_sh = bottle_on_tip_sh;
				}
				Invoke("MakeAppearSound", 3f);
				Invoke("StartToAppear", 2);	
			}
			else {
				Debug.Log("not entered into artefacts");
			}
		}
	}
	
	void SetGlow(bool boobs) {		
		if (glow != null) {
			glow.enabled = boobs;
		}
	}
	
	void SetGlowSlot(bool boobs) {	
		if (glow_slot != null) {
			glow_slot.enabled = boobs;
		}
	}

	/// <summary>
	/// Collects scene references. A bottle uses rope_anim/rope, dummy and dummy/bottle_glass; a
	/// bonus uses itself as both dummy and bottle.
	/// </summary>
	void Start() {
		original_scale = transform.localScale.x;
		
		SetGlowSlot(false);
		
		GameObject tmp = GameObject.Find("Music");
		sound_control = (SoundControl)tmp.GetComponent(typeof(SoundControl));
		
		cam_go = GameObject.FindGameObjectWithTag("MainCamera");
		cam = cam_go.camera;
		
		if (!is_bonus) {
			anim = transform.Find("rope_anim").animation;
			anim.wrapMode = WrapMode.Loop;
		}
		
		slot_1 = transform.root.Find("artefact_slot_1");
		slot_2 = transform.root.Find("artefact_slot_2");
		slot_3 = transform.root.Find("artefact_slot_3");
		// The ArtefactsManager on the root is kept in a static field, so every BottleLogic shares
		// the last one assigned.
		manager = transform.root.gameObject.GetComponent<ArtefactsManager>();	
		
		//find rope and bottle object
		if (!is_bonus) {
			rope   = transform.Find("rope_anim").Find("rope");
			dummy  = transform.Find("dummy");
			bottle = dummy.Find("bottle_glass");
			
			bottle_sh = bottle.Find("sh");
			
			bottle_on_tip_sh = bottle_on_tip.Find("sh");
			bottle_on_tip_sh.renderer.enabled = false;
			
			if (bottle_on_tip == null || bottle == null) {
				Debug.Log("ARTEFACTS: bottle not found!");
			}
			
			hide_target = bottle;
			hide_target_sh = bottle_sh;
			
			t = dummy;
			
			delta_original = transform.position - t.position;
			
			bonus_color = bottle_on_tip.renderer.material.GetColor("_Color");
			bonus_alpha = bonus_color.a;
		
			tx_original_rope = rope.renderer.material.mainTexture;
			tx_original_bottle = bottle_on_tip.renderer.material.mainTexture;
		}
		
		if (slot_1 == null) {
			Debug.Log("slot_1 is null");
		}
		if (slot_2 == null) {
			Debug.Log("slot_2 is null");
		}
		if (slot_3 == null) {
			Debug.Log("slot_3 is null");
		}
		

		if (is_bonus) {
			dummy = transform;
			bottle = transform;
			
			bottle_sh = bottle.Find("sh");
			
			hide_target = bonus_child;
			hide_target_sh = bottle_sh;
			
			bonus_color = bonus_child.renderer.material.GetColor("_Color");
			bonus_alpha = bonus_color.a;
			
			bonus_color_sh = bottle_sh.renderer.material.GetColor("_Color");
		}

		// This runs for both kinds and overrides the bonus choice above; for a bonus the fade
		// coroutines then fall back to child "B" when the root has no renderer.
		hide_target = bottle;
		hide_target_sh = bottle_sh;

		// Particle effects sit under the glass for a bottle and under the root for a bonus; either
		// may be missing and is then never emitted.
		Transform fx_parent = transform;
		if (!is_bonus) {
			fx_parent = bottle;
		}
		
		Transform fx = fx_parent.Find("fx_pressed");
		if (fx != null) {
			fx_pressed = fx.particleEmitter;
		}
		fx = fx_parent.Find("fx_sloted");
		if (fx != null) {
			fx_sloted = fx.particleEmitter;
		}
	}
	

	void Update ()
	{			
		if (hang_state == 1) {


			// A right click while holding cancels the drag and sends the artefact back.
			if (Input.GetMouseButtonDown(1)) {
				ReturnToOriginalPosition();
				return;
			}
	
			t.position = cam.ScreenToWorldPoint(new Vector3 (Input.mousePosition.x, Input.mousePosition.y, distance)) - click_position;	
			
			Vector3 t2 = t.position;
			
			Vector2 v2_slot_1 = new Vector2(slot_1.position.x, slot_1.position.z);
			range_to_slot_1 = Vector2.Distance(v2_slot_1, new Vector2(t2.x, t2.z));
				Vector2 v2_slot_2 = new Vector2(slot_2.position.x, slot_2.position.z);				
				range_to_slot_2 = Vector2.Distance(v2_slot_2, new Vector2(t2.x, t2.z));
					Vector2 v2_slot_3 = new Vector2(slot_3.position.x, slot_3.position.z);	
					range_to_slot_3 = Vector2.Distance(v2_slot_3, new Vector2(t2.x, t2.z));
			
			// The nearest slot wins, but only inside slot_insert_range. For example, with the
			// range at 40 and distances 35, 60 and 80, slot 1 is chosen; with 45, 60 and 80
			// nothing snaps and dragging goes on.
			min = Mathf.Min(range_to_slot_1, range_to_slot_2);
				min = Mathf.Min(min, range_to_slot_3);
					
					if (min == range_to_slot_1 && min < slot_insert_range) {
						t.position = new Vector3(slot_1.position.x, transform.position.y, slot_1.position.z);	
						dummy.position = new Vector3(slot_1.position.x, transform.position.y, slot_1.position.z);	
						hang_state = 0;					
						
						int[] i_a;
						InsertHighScore.GetArtefacts(out i_a);
						
						// Saves the new slot-1 id while keeping the ids stored for slots 2 and 3.
						InsertHighScore.SetArtefacts(artefact_id, i_a[1], i_a[2]);	
						hang_state_global = false;						
						
						slot_state = true;						
						sound_control.PlaySound("artefacts_slot_drop", Vector3.zero, slot_1);
						if (fx_sloted != null) {
							fx_sloted.Emit();
						}
						
						// Any artefact already in this slot is sent back with a 1 s delay on its
						// glow change before this one is registered.
						if (manager.bottles[0] != null) {
							manager.bottles[0].BroadcastMessage("ReturnToOriginalPosition", 1f);
						}
						manager.bottles[0] = gameObject;
						ArtefactsManager.player_artefacts[0] = artefact_id;
					}
					
					if (min == range_to_slot_2 && min < slot_insert_range) {
						t.position = new Vector3(slot_2.position.x, transform.position.y, slot_2.position.z);	
						dummy.position = new Vector3(slot_2.position.x, transform.position.y, slot_2.position.z);	
						
						slot_state = true;
						
						hang_state = 0;
						
						int[] i_a;
						InsertHighScore.GetArtefacts(out i_a);										
						
						// Saves the new slot-2 id while keeping the ids stored for slots 1 and 3.
						InsertHighScore.SetArtefacts(i_a[0],  artefact_id, i_a[2]);
						sound_control.PlaySound("artefacts_slot_drop", Vector3.zero, slot_1);
						hang_state_global = false;
						
						if (fx_sloted != null) {
							fx_sloted.Emit();
						}
																		
							if (manager.bottles[1] != null) {
								manager.bottles[1].BroadcastMessage("ReturnToOriginalPosition", 1f);
							}
							manager.bottles[1] = gameObject;
							ArtefactsManager.player_artefacts[1] = artefact_id;
					}
				
					if (min == range_to_slot_3 && min < slot_insert_range) {
						t.position = new Vector3(slot_3.position.x, transform.position.y, slot_3.position.z);	
						dummy.position = new Vector3(slot_3.position.x, transform.position.y, slot_3.position.z);	
						
						hang_state =0;
						
						int[] i_a;
						InsertHighScore.GetArtefacts(out i_a);										
						
						// Saves the new slot-3 id while keeping the ids stored for slots 1 and 2.
						InsertHighScore.SetArtefacts(i_a[0], i_a[1],  artefact_id);
						sound_control.PlaySound("artefacts_slot_drop", Vector3.zero, slot_1);
						hang_state_global = false;
						slot_state = true;
						
						if (fx_sloted != null) {
							fx_sloted.Emit();
						}
																		
							if (manager.bottles[2] != null) {
								manager.bottles[2].BroadcastMessage("ReturnToOriginalPosition", 1f);
							}
							manager.bottles[2] = gameObject;			
							ArtefactsManager.player_artefacts[2] = artefact_id;
					}	
		}
	}
}
