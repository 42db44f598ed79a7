/*
 * Drives a fairy sprite through a state machine in which each state swaps the temporary child
 * prefabs for its own animated child. ChangeState enters a state and may chain straight into
 * another one. Update then calls WaitEndAndChangeState to move on to next_state once the current
 * animation has played its cycles, and MoveFairy to advance an arched flight that switches to the
 * landing animation halfway. ComeIn sends the fairy to a point, where it idles by alternating two
 * static animations, and ComeOut plays the exit before it returns to following the hero, or
 * vanishes for a menu fairy. The in-game child is faded rather than destroyed until Release.
 */
using UnityEngine;

public class Fairy : BaseObj
{
	public GameObject fairy_in_game;
	public GameObject fairy_in;
	public GameObject fairy_out;

	public GameObject fairy_left;
	public GameObject fairy_right;
	public GameObject fairy_static_1;
	public GameObject fairy_static_2;

	/// <summary>
	/// Per-state instances; ReleasePrefabs destroys all of them except create_fairy_in_game, which
	/// persists across states and is only hidden or shown.
	/// </summary>
	private GameObject create_fairy_in_game = null;
	private GameObject create_fairy_in = null;
	private GameObject create_fairy_out = null;
	private GameObject create_fairy_move = null;
	private GameObject create_fairy_static_1 = null;
	private GameObject create_fairy_static_2 = null;

	/// <summary>
	/// Flight target set by ComeIn; MoveFairy may overwrite it every frame while bottom scrolling
	/// is on.
	/// </summary>
	private Vector3 move_pos = new Vector3();
	/// <summary>
	/// Screen-space point captured on entering STATIC, so the idle fairy stays at the same spot on
	/// screen while the camera moves.
	/// </summary>
	private Vector3 hold_pos = new Vector3();
	/// <summary>
	/// Collider center recorded each in-game frame; COME_IN moves the root here before flying.
	/// </summary>
	private Vector3 fairy_in_start_pos = new Vector3();
	public Vector3 pos_after_come_out = new Vector3();

	public bool fairy_for_menu = false;
	private bool fade_fairy = false;
	ParticleEmitter particle_emitter = null;	
	
	enum FairyStates
	{
		NONE,
		IN_GAME,
		COME_IN,
		COME_OUT,
		FLY_ROTATE_START,
		FLY_MOVE,
		FLY_ROTATE_FINISH,
		STATIC,
		STATIC_2
	};
	
	private FairyStates current_state = FairyStates.NONE;
	/// <summary>
	/// Where WaitEndAndChangeState goes once current_animation finishes; ChangeState resets it to
	/// the entered state, and the states that wait then overwrite it.
	/// </summary>
	private FairyStates next_state = FairyStates.NONE;	
	
	// FLY
	private bool  move_fairy = false;
	private Vector3 start_pos = new Vector3();		
	[SerializeField]
	private float trajectory_y_max = 5.0f;
	
	// ANIMATIONS
	private AnimatedTexture current_animation = null;	
	private bool wait_end_and_next_state = false;
	/// <summary>
	/// Remaining plays of current_animation before the switch; for example, 3 means it plays,
	/// replays twice, then changes state.
	/// </summary>
	private int anim_cicles_count = 1;
	private float move_time = 0.0f;
	private bool set_rotate = false;

	private void Start()
	{
		if(fairy_for_menu) {
			// Если фея из "меню", то при попадании в игру сразу "исчезаем"
			if(current_state == FairyStates.NONE)
				ChangeState(FairyStates.NONE);
		} else {
			ChangeState(FairyStates.IN_GAME);
		}
	}
	
	private void Update()
	{
		WaitEndAndChangeState();

		if(move_fairy)
			MoveFairy();
		
		if(current_state == FairyStates.STATIC || current_state == FairyStates.STATIC_2)
			transform.position = Camera.mainCamera.ScreenToWorldPoint(hold_pos);

		// While following the hero, the root drifts toward it; once the hero is in the exit it
		// closes in five times faster and fades the in-game fairy out.
		if(!fairy_for_menu && current_state == FairyStates.IN_GAME && create_fairy_in_game != null) {
			BoxCollider col = gameObject.GetComponentInChildren<BoxCollider>();
			fairy_in_start_pos = col.bounds.center;
			if(Level.hero_script.hero_in_exit) {
				transform.position = Vector3.Lerp(transform.position, Level.hero_script.transform.position, Level.game_delta_time * 5.0f);
				HideFairyInGame();
			} else {
				transform.position = Vector3.Lerp(transform.position, Level.hero_script.transform.position, Level.game_delta_time);
			}
		}

		// After a fade starts, the captured emitter is turned off once the fade's alpha drops
		// below 0.15, so the particles stop as the sprite disappears.
		if(fade_fairy) {
			if(create_fairy_in_game != null) {
				FadeController fc = create_fairy_in_game.GetComponentInChildren<FadeController>();
				if(fc.CurrentAlpha < 0.15f)
					particle_emitter.emit = false;
			}
		}
	}

	private void Emit(bool _emit)
	{
		Component[] all_particles = gameObject.GetComponentsInChildren(typeof(ParticleEmitter));
		foreach(ParticleEmitter create_particle_emitter in all_particles) {
			create_particle_emitter.emit = _emit;
		}
	}

	/// <summary>
	/// Hides only the fade controllers that are currently showing, and the flag makes repeated
	/// calls from every state a no-op until ShowFairyInGame clears it.
	/// </summary>
	private void HideFairyInGame()
	{
		if(create_fairy_in_game != null && fade_fairy == false)
		{
			fade_fairy = true;
			Component[] all_fade_controller = create_fairy_in_game.GetComponentsInChildren<FadeController>();
			foreach(FadeController create_fade_controller in all_fade_controller) {	
				if(create_fade_controller.IsShowing()) {
					create_fade_controller.Hide();	
					if(create_fade_controller.gameObject.particleEmitter != null)
						particle_emitter = create_fade_controller.gameObject.particleEmitter;
				}
			}
		}
	}
	
	private void ShowFairyInGame()
	{
		if(create_fairy_in_game != null)
		{
			fade_fairy = false;
			Component[] all_fade_controller = create_fairy_in_game.GetComponentsInChildren<FadeController>();
			foreach(FadeController create_fade_controller in all_fade_controller) {	
				create_fade_controller.Show();
				if(create_fade_controller.gameObject.particleEmitter != null)
					create_fade_controller.gameObject.particleEmitter.emit= true;
			}
		}
	}
	
	/// <summary>
	/// Entering a state can recurse into another, so current_state may already differ from _state
	/// when the outer call returns.
	/// </summary>
	private void ChangeState(FairyStates _state)
	{
		// Re-entering the current state does nothing, which also means Release, by writing NONE
		// directly, makes a later ChangeState(NONE) skip ReleasePrefabs.
		if(current_state == _state)
			return;
		
		current_state = _state;
		next_state = _state;
		
		switch(_state)
		{
			case FairyStates.NONE:
				{
					ReleasePrefabs();
					if(fairy_for_menu)
						transform.position = pos_after_come_out;
					break;			
				}
			case FairyStates.IN_GAME:
				{
					if(fairy_for_menu) {
						ChangeState(FairyStates.NONE);
						return;
					}
					ReleasePrefabs();
					// Particles are turned off before the in-game fairy is shown, so only the
					// emitters that ShowFairyInGame re-enables come back on.
					Emit(false);
					if(create_fairy_in_game != null) {
						ShowFairyInGame();
					} else {
						fade_fairy = false;
						create_fairy_in_game = (GameObject)Object.Instantiate(fairy_in_game, transform.position, Quaternion.identity);
						create_fairy_in_game.transform.parent = transform;
					}
					BoxCollider col = gameObject.GetComponentInChildren<BoxCollider>();
					// Shifting by the offset of the collider center places that center where the
					// transform origin was before.
					transform.position += transform.position-col.bounds.center;
					break;
				}
			case FairyStates.COME_IN:
				{
					HideFairyInGame();
					ReleasePrefabs();
					if(!fairy_for_menu) {
						// Moving the child by +d while the parent moves by -d leaves the visible
						// fairy in place while the root jumps to the collider center.
						if(create_fairy_in_game != null)
							create_fairy_in_game.transform.position += transform.position-fairy_in_start_pos;
						transform.position = fairy_in_start_pos;
					}
					Emit(true);
					// start_pos holds where the last flight began, so a target equal to it skips
					// the flight and goes straight to idling.
					if(start_pos == move_pos) {
						ChangeState(FairyStates.STATIC);						
					} else {
						ChangeState(FairyStates.FLY_ROTATE_START);
					}
					break;
				}
			case FairyStates.FLY_ROTATE_START:
				{
					HideFairyInGame();
					ReleasePrefabs();
					Emit(true);
					// DirectionAngle picks the left or right flight prefab; menu and game fairies
					// use opposite comparisons against 180.
					float dir_angle = DirectionAngle(transform.position, move_pos);
					if(fairy_for_menu) {
						if(dir_angle > 180) {
							create_fairy_move = (GameObject)Object.Instantiate(fairy_right, transform.position, Quaternion.identity);
						} else {
							create_fairy_move = (GameObject)Object.Instantiate(fairy_left, transform.position, Quaternion.identity);
						}						
					} else {
						if(dir_angle < 180) {
							create_fairy_move = (GameObject)Object.Instantiate(fairy_right, transform.position, Quaternion.identity);
						} else {
							create_fairy_move = (GameObject)Object.Instantiate(fairy_left, transform.position, Quaternion.identity);
						}
					}
					create_fairy_move.transform.parent = transform;
					// Starts at zero size; MoveFairy grows it to full scale as the target nears.
					create_fairy_move.transform.localScale = new Vector3(0, 0, 0);
					
					AnimationControl animation_control = (AnimationControl)create_fairy_move.GetComponentInChildren(typeof(AnimationControl));
					animation_control.SetAnimation(2);	// Fly
					// The recursive call starts the flight before the sound plays, so
					// current_state is already FLY_MOVE here.
					ChangeState(FairyStates.FLY_MOVE);
					if(fairy_for_menu)
						MegaGUI.sound_control.PlaySound("fairy_fly", transform.position, null);
					else
						Level.sound_control.PlaySound("fairy_fly", transform.position, transform);
					break;
				}
			case FairyStates.FLY_MOVE:
				{
					HideFairyInGame();
					if(create_fairy_move != null)
					{
						AnimationControl animation_control = (AnimationControl)create_fairy_move.GetComponentInChildren(typeof(AnimationControl));
						animation_control.SetAnimation(2);	// Fly					
						
						move_time = 0;
						move_fairy = true;
						set_rotate = false;
						// The flight arcs from wherever the root is now, so move_time restarts at
						// zero.
						start_pos = transform.position;
					}
					break;
				}
			case FairyStates.FLY_ROTATE_FINISH:
				{
					HideFairyInGame();
					if(create_fairy_move != null)
					{
						AnimationControl animation_control = (AnimationControl)create_fairy_move.GetComponentInChildren(typeof(AnimationControl));
						animation_control.SetAnimation(3);	// In
					
						current_animation = (AnimatedTexture)create_fairy_move.GetComponentInChildren(typeof(AnimatedTexture));
						// After the landing animation plays once, the fairy settles into STATIC.
						next_state = FairyStates.STATIC;
						anim_cicles_count = 1;
						wait_end_and_next_state = true;						
					}
					break;
				}
			case FairyStates.STATIC:
				{
					HideFairyInGame();
					ReleasePrefabs();
					Emit(true);
					create_fairy_static_1 = (GameObject)Object.Instantiate(fairy_static_1, transform.position, Quaternion.identity);
					create_fairy_static_1.transform.parent = transform;
					next_state = FairyStates.STATIC_2;
					
					current_animation = (AnimatedTexture)create_fairy_static_1.GetComponentInChildren(typeof(AnimatedTexture));
					wait_end_and_next_state = true;
					// Random integer from 2 to 5 cycles, so idle fairies fall out of step.
					anim_cicles_count = Random.Range(2,6);
					
					hold_pos = Camera.mainCamera.WorldToScreenPoint(transform.position);
					break;
				}
			case FairyStates.STATIC_2:
				{
					HideFairyInGame();
					ReleasePrefabs();
					Emit(true);
					create_fairy_static_2 = (GameObject)Object.Instantiate(fairy_static_2, transform.position, Quaternion.identity);
					create_fairy_static_2.transform.parent = transform;
					// STATIC and STATIC_2 hand over to each other, forming the idle loop until
					// ComeOut or ComeIn.
					next_state = FairyStates.STATIC;
					
					current_animation = (AnimatedTexture)create_fairy_static_2.GetComponentInChildren(typeof(AnimatedTexture));
					anim_cicles_count = 1;
					wait_end_and_next_state = true;	
					break;
				}
			case FairyStates.COME_OUT:
				{
					HideFairyInGame();
					ReleasePrefabs();
					// A flight cut short stops here, so it does not land later over the come-out.
					move_fairy = false;
					create_fairy_out = (GameObject)Object.Instantiate(fairy_out, transform.position, Quaternion.identity);
					create_fairy_out.transform.parent = transform;
					Emit(false);
					// A menu fairy disappears after exiting, while a game fairy returns to
					// following the hero.
					if(fairy_for_menu)
						next_state = FairyStates.NONE;
					else
						next_state = FairyStates.IN_GAME;
					current_animation = (AnimatedTexture)create_fairy_out.GetComponentInChildren(typeof(AnimatedTexture));
					wait_end_and_next_state = true;
					anim_cicles_count = 1;
					if(fairy_for_menu)
						MegaGUI.sound_control.PlaySound("fairy_out", transform.position, null);
					else
						Level.sound_control.PlaySound("fairy_out", transform.position, null);
					break;
				}
		}
	}
	
	
	private void WaitEndAndChangeState()
	{
		if(current_animation == null || wait_end_and_next_state == false)
			return;
		
		if(current_animation.IsFinished()) {
			anim_cicles_count--;
			// The count resets to its default before ChangeState, which may set its own.
			if(anim_cicles_count <= 0) {
				anim_cicles_count = 1;
				wait_end_and_next_state = false;
				ChangeState(next_state);
			} else {
				current_animation.Play();
			}
		}
	}
	
	private void MoveFairy()
	{
		// In the game scene with bottom scrolling, the target tracks the screen point at 40% width
		// and 60% height, 700 units deep.
		if(Application.loadedLevelName == "_Game_scene" && Level.mms.bottom_scrolling_enabled)
			move_pos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width*0.4f, Screen.height*0.6f, 700.0f));
		
		Vector3 pos = Vector3.Lerp(start_pos, move_pos, move_time);
		float diff = (move_pos-start_pos).magnitude;
		// Arc height grows with distance; for example, a distance of 10 with trajectory_y_max 5
		// gives a height of 2, reached at diff_move 0.5 where the sine is 1.
		float trajectory_y = diff/trajectory_y_max;
		// Fraction of the distance still left: 1 at the start, 0 at the target (and at once for
		// a target where the flight starts). The sine bump peaks at the midpoint.
		float diff_move = diff > 0 ? (move_pos-pos).magnitude/diff : 0;
		
		if(create_fairy_move != null)
			create_fairy_move.transform.localScale = new Vector3(1.0f-diff_move, 1.0f-diff_move, 1.0f-diff_move);

		float y = trajectory_y * Mathf.Sin(diff_move*Mathf.PI);
		transform.position = new Vector3(pos.x, pos.y+y, pos.z);
		
		float t_delta = 1;
		// Landing animation starts once, when less than half the distance remains.
		if(set_rotate == false && diff_move < 0.5f) {
			ChangeState(FairyStates.FLY_ROTATE_FINISH);
			set_rotate = true;
		}
		// Speed eases in and out: 0.3 at both ends, 1.2 at diff_move 0.9 or 0.1, and a flat 3
		// between 0.3 and 0.7, with no jump at either boundary.
		if(diff_move < 0.3f)
			t_delta = 0.3f+diff_move*9;
		else if(diff_move > 0.7f)
			t_delta = 0.3f+(1.0f-diff_move)*9;
		else
			t_delta = 3;
		
		move_time += Level.game_delta_time*t_delta;

		// Vector3.Lerp clamps move_time at 1, so pos reaches move_pos exactly once move_time
		// passes 1.
		if(pos == move_pos) {
			move_fairy = false;
			move_time = 0;
		}
	}
	
	public bool IsFairyInGame()
	{
		return current_state == FairyStates.IN_GAME;
	}
	
	public void ComeIn(Vector3 _pos)
	{
		move_pos = _pos;
		// A fairy already flying or idling skips COME_IN and flies on from its current position.
		if(current_state == FairyStates.IN_GAME || fairy_for_menu) {
			ChangeState(FairyStates.COME_IN);
		} else {			
			ChangeState(FairyStates.FLY_ROTATE_START);
		}
	}
	
	public void ComeOut()
	{
		// Has no effect while following the hero, so the exit animation cannot restart the in-game
		// state.
		if(current_state != FairyStates.IN_GAME)
			ChangeState(FairyStates.COME_OUT);
	}
	
	public void Release()
	{
		// Sets the state without ChangeState, so no state entry logic runs, and destroys the
		// persistent in-game child as well.
		current_state = FairyStates.NONE;
		if(create_fairy_in_game != null)
			Destroy(create_fairy_in_game);
		ReleasePrefabs();
	}

	private void ReleasePrefabs()
	{
		if(create_fairy_in != null)
			Destroy(create_fairy_in);
		if(create_fairy_out != null)
			Destroy(create_fairy_out);
		if(create_fairy_move != null)
			Destroy(create_fairy_move);
		if(create_fairy_static_1 != null)
			Destroy(create_fairy_static_1);
		if(create_fairy_static_2 != null)
			Destroy(create_fairy_static_2);
	}
}
