/*
 * Runs one board block as a Unity component. Start sets its first visual state, places it
 * off-position for gift or far-appearance arrival, attaches emitter effects and, for round special
 * blocks, swaps in a sphere collider. Each Update, unless Level.paused, handles these in order:
 * path movement, arrival flight, metal sparks, ice overlays, the state machine, fade-out, doors,
 * hero pick-ups, destruction effects, falling, and deletion side effects. Mouse handlers write
 * selection data into the shared Level instance and static Level fields, and ask for visuals
 * through SetAnimState, which only writes next_state. Deletion is signalled through NeedDelete,
 * whose setter also destroys the created main and dust instances.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Block : BaseObj
{ 
		
	/// <summary>
	/// current_state and next_state both hold these values; SetAnimState writes only next_state,
	/// while SetStartState and the branches in Start write both at once.
	/// </summary>
	private enum BlockAnimStates {
		NONE,
		NEWBORN,
		FROM_NEWBORN,
		MOUSE_OVER,
		SELECT,
		MOVE,
		DESELECT
	}
	
	#region REFERENCES
	
	// prefabs
	public GameObject destroy_effect;
	/// <summary>
	/// Destruction effects spawned by Update once waiting_time_for_explode drops below zero, one
	/// per special block type; destroy_effect itself covers BLOCK_1..BLOCK_8, DYNAMITE, CHEST and
	/// METAL_BLOCK.
	/// </summary>
	public GameObject bomb_destroy_effect;
	public GameObject chain_destroy_effect;
	public GameObject block_9_destroy_effect;

	public GameObject rainbow_destroy_effect;
	public GameObject rocket_destroy_effect;
	/// <summary>
	/// Spawned when a deleting block of BLOCK_1..BLOCK_9 sends its MagicFlyEffect to a character or
	/// to a magic flask.
	/// </summary>
	public GameObject magic_add_effect;
	
	public GameObject deselect_effect;
	public int deselect_start_frame = 4; // not in use
	
	/// <summary>
	/// created_destroy_frozen_effect keeps the spawned ice-break effect, and no second one is
	/// spawned while it is non-null, so a break that lasts several frames creates it only once.
	/// </summary>
	public GameObject destroy_frozen_effect;
	private GameObject created_destroy_frozen_effect;
	
	public GameObject block_up_effect;
	private GameObject create_block_up_effect;
	public int block_up_start_frame = 4; // not in use
	
	/// <summary>
	/// When true, all three mouse handlers return at once, so this block takes no clicks or hover.
	/// </summary>
	public bool hero_door = false;
	
	/// <summary>
	/// Start attaches these emitters as children only to blocks that are not newborn and whose
	/// prefab field is set.
	/// </summary>
	public GameObject bomb_emitter_effect;
	public GameObject chain_light_emitter_effect;
	public GameObject chain_light_in_effect;

	public GameObject block_9_emitter_effect;

	public GameObject rainbow_emitter_effect;
	
	#endregion
	
		
	#region MAIN
	
	private const float select_pos_y_add = 5f;
	private const float mouse_over_pos_y_add = 2f;
	
	/// <summary>
	/// Start loads per-type materials only for values up to 14, and SetMaterialToObject indexes
	/// ResLoader arrays with this value directly.
	/// </summary>
	public int block_type; // magic_block_1, magic_block_2 etc. numbering starts at 1, not at 0
	public int object_type; // type_dirt_block, type_grass_block, etc	
	
	/// <summary>
	/// When non-zero and NeedDelete is true, Update asks Level.CreateBonusFromBlock to create this
	/// type at the block's column and row, and plays an appear sound for coin, gem, key or door
	/// ranges.
	/// </summary>
	public int hidden_bonus_type;
	private bool need_delete = false; // Block will delete
	
	/// <summary>
	/// When true, MoveBlock does not set level.generate_new after the block arrives and no
	/// explosion follows.
	/// </summary>
	public bool magic_move_block; // need for generate_new after moving by exit
	/// <summary>
	/// Together with block_type this picks which deleting blocks send a magic effect:
	/// BLOCK_1..BLOCK_8 only when it is false, BLOCK_9 in either case.
	/// </summary>
	public bool magic_explode;
	
	public bool newborn; // block is newborn
	public bool for_explode; // block will explode soon
	/// <summary>
	/// Counted down by Level.game_delta_time in Update while for_explode is set and the block is
	/// not fading; the destroy branch runs once it is below zero.
	/// </summary>
	public float waiting_time_for_explode; // time while block will prepare to exploding
	public bool is_gift; // special appear for day gifts
	public bool appear_far; // special appear for block_meter_door
	/// <summary>
	/// Subtracted from pos_y as falling_speed * Level.game_delta_time each frame; with 50 and a
	/// delta of 0.02 the block drops one unit per frame.
	/// </summary>
	public float falling_speed = 50f; // falling speed in deselect state
	public bool rocket_select_for_destroy; // special animation for rocket
	
	#endregion
	
	
	#region APPEAR_FAR, IS_GIFT
	
	/// <summary>
	/// finish_pos is the board position saved in Start before the block is moved to
	/// appear_start_pos; appear_time is the 0..1 lerp factor between them, and sleep_appear_time
	/// delays the start of the flight and, for doors, their appearance.
	/// </summary>
	public GameObject parachute;
	private GameObject create_parachute;
	private Vector3 finish_pos;
	private float appear_time = 0;
	private float sleep_appear_time = 0;
	public float gift_falling_speed = 280f;
	public float appear_falling_speed = 700f;
	private Vector3 appear_start_pos;
	
	#endregion
	
	
	#region FALLING
	
	/// <summary>
	/// Set through the Falling property, which also lowers pos_y by falling_offset.
	/// </summary>
	private bool falling; // falling to the bottom of the screen
	public float falling_offset = 10f;
	/// <summary>
	/// Set in Start when the block begins above y 25; a falling block then stops at 25 once instead
	/// of going on to 0.
	/// </summary>
	private bool third_layer = false; // block_meter_door
	
	#endregion
	
	
	#region FROZEN
	
	/// <summary>
	/// Each ice break clears one level: double_frozen is cleared first, then frozen. While either
	/// is set, OnMouseDown ignores non-magic clicks.
	/// </summary>
	public bool frozen = false;
	public bool double_frozen = false;
	private bool was_frozen_over = false;
	/// <summary>
	/// Set on the first falling frame of an iced block after its overlay material is switched, and
	/// cleared when that overlay animation finishes, which hands the overlay to old_block_frozen
	/// for destruction.
	/// </summary>
	private bool frozen_falling = false;
	
	#endregion
	
	
	#region DOORS
	
	/// <summary>
	/// door_open_anim and door_close_anim record which AnimationControl animation was last started;
	/// close starts true so a door that begins closed does not play its close animation first.
	/// </summary>
	public bool hero_in_door = false;
	public bool cursor_on_door = false; // mouse over on door
	private bool door_open_anim = false;
	private bool door_close_anim = true; // start close anim
	private float door_open_pause = 0.1f;
	
	#endregion
	
	
	#region KEY AND MAPMETER
	
	/// <summary>
	/// Set from outside this class; the next Update turns it into for_explode and applies key, map,
	/// coin or gem results once, because for_explode then blocks that branch.
	/// </summary>
	public bool take_block = false;
	public GameObject take_block_effect;
	/// <summary>
	/// A non-null lock makes Start begin in NONE, stops the door from being selected or hovered,
	/// skips the from-newborn animation in DoorUpdate, and is destroyed by Release.
	/// </summary>
	public GameObject lock_for_door;
	
	#endregion
	
	
	#region TUTORIAL
	
	/// <summary>
	/// Lets mouse events through while Level.disable_mouse_reaction is set.
	/// </summary>
	public bool block_for_tutorial = false;

	#endregion
	
	
	#region OTHER
	
	/// <summary>
	/// Set by clicking an unlocked door while the hero is selected; it keeps DoorUpdate opening the
	/// door even when the cursor is not over it.
	/// </summary>
	private bool hero_move_to_exit = false;
	
	/// <summary>
	/// Working height for falling, copied from the transform in Start and rewritten by Falling; it
	/// also picks the ice overlay variant, the _2 prefabs above 0 and the _1 prefabs otherwise.
	/// </summary>
	private float pos_y;
	
	private Level level;

	public bool fade_block;
	/// <summary>
	/// First FadeObject found among the children; both the fade_block branch and the destroy branch
	/// use it to fade out and destroy the parent.
	/// </summary>
	private FadeObject fade_script;
	
	#endregion
	
	
	#region BLOCK_MAIN
	
	// generate			
	[SerializeField]
	private GameObject block_main;
	/// <summary>
	/// Instance of block_main, created lazily by DoorUpdate for doors; the appear flight moves it
	/// with the block and the NeedDelete setter destroys it.
	/// </summary>
	private GameObject create_block_main;
	
	[SerializeField]
	private GameObject dust_for_main;
	/// <summary>
	/// Moved together with the main instance during the appear flight and destroyed with it by
	/// NeedDelete.
	/// </summary>
	private GameObject created_dust_for_main;
	
	// prefabs
	public GameObject block_over;				
	/// <summary>
	/// Each create_ field below holds the instance of the prefab declared just above it;
	/// SetMaterialToObject and SetShadow change an instance only when it exists.
	/// </summary>
	private GameObject create_block_over;
	
	public GameObject block_press;			
	private GameObject create_block_press;
	
	public GameObject block_move;				
	private GameObject create_block_move;
	
	public GameObject block_deselect;			
	private GameObject create_block_deselect;
	
	public GameObject block_from_newborn;
	private GameObject create_block_from_newborn;
	
	/// <summary>
	/// The _3_ prefabs serve double_frozen and the _2_ prefabs single frozen; within each pair _2
	/// is used when pos_y is above 0 and _1 otherwise.
	/// </summary>
	public GameObject block_frozen_2_1;
	public GameObject block_frozen_2_2;
	public GameObject block_frozen_3_1;
	public GameObject block_frozen_3_2;
	/// <summary>
	/// create_block_frozen is the live ice overlay; old_block_frozen holds a retired one, which
	/// Update destroys the next time it reaches that check.
	/// </summary>
	private GameObject create_block_frozen;
	private GameObject old_block_frozen;
	
	/// <summary>
	/// Filled through the out parameters of Level.CalcPath; MoveBlock walks path_final_vector
	/// segment by segment, ShowTrace reads the grid points in path_final, and both lists are
	/// cleared on arrival.
	/// </summary>
	public List<Vector2> path_final_vector;
	public List<POINT> path_final;
	
	/// <summary>
	/// Picked in Start as 0..3; for BLOCK_1..BLOCK_8, 0 adds no dust layer and 1..3 choose one of
	/// three dust material sets in SetMaterialToObject.
	/// </summary>
	private int block_dust_variant;
	
	/// <summary>
	/// When true, a deleting BLOCK_9 sends its magic effect to the hero instead of the character
	/// found as CHARACTER_NEXUS.
	/// </summary>
	public bool block_for_girl; // блок бежит к гёрл, используется в block_9, а так же сокращение монет
	
	/// <summary>
	/// One-shot request: Update spawns the sparks child, plays the sound and clears the flag; while
	/// the earlier sparks object still exists the request is left pending.
	/// </summary>
	public bool metal_try_explode;
	
	[SerializeField]
	private GameObject metal_block_sparks_effect;
	private GameObject created_metal_block_sparks_effect;
	
	#endregion
	
	
	/// <summary>
	/// Indexed by block_type in SetEffectColors; only the RGB parts are copied into effects, so
	/// each target keeps its own alpha.
	/// </summary>
	public Color[] color_blocks = new Color[] {new Color(255 / 255.0f, 0 / 255.0f, 0 / 255.0f, 255 / 255.0f), 
		new Color(53 / 255.0f, 255 / 255.0f, 0 / 255.0f, 255 / 255.0f),
		new Color(0 / 255.0f, 232 / 255.0f, 255 / 255.0f, 255 / 255.0f),
		new Color(255 / 255.0f, 127 / 255.0f, 0 / 255.0f, 255 / 255.0f),
		new Color(222 / 255.0f, 0 / 255.0f, 178 / 255.0f, 255 / 255.0f),
		new Color(0 / 255.0f, 0 / 255.0f, 0 / 255.0f, 255 / 255.0f),
		new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f, 255 / 255.0f),
		new Color(107 / 255.0f, 0 / 255.0f, 255 / 255.0f, 255 / 255.0f),
		new Color(255 / 255.0f, 255 / 255.0f, 0 / 255.0f, 255 / 255.0f),		
		new Color(0 / 255.0f, 230 / 255.0f, 168 / 255.0f, 255 / 255.0f),
		new Color(116 / 255.0f, 228 / 255.0f, 52 / 255.0f, 255 / 255.0f) };
	
	
	/// <summary>
	/// Start replaces this FROM_NEWBORN default with NONE for locked doors, NEWBORN for newborn
	/// blocks and DESELECT for gift and far-appearing blocks.
	/// </summary>
	private BlockAnimStates current_state = BlockAnimStates.FROM_NEWBORN;
	private BlockAnimStates next_state = BlockAnimStates.FROM_NEWBORN;
	
	private AnimatedTexture door_at; // componet for door block and door_meter block animtaion
	private AnimationControl door_ac; // item for door block animation
	
	/// <summary>
	/// True while the hero was selected on this block's behalf by hover; cleared with
	/// Level.hero_script.SetSelectedFalse when the cursor leaves, the mouse point moves off, or the
	/// door closes.
	/// </summary>
	private bool select_girl = false; // blok was selected by girl
	
	private BlockAnimStates last_state;
	private int frozen_fps;
	private bool deselect_effect_start;
	private Vector3 last_mouse_pos;
	private AnimatedTexture curr_anim;
	private ChangeMaterial change_material;
	private AnimatedTexture tmp_anim_frozen;
	private ChangeEmmisionColor change_emission_color;
	private ChangeMaterialInFrozen change_material_in_frozen;
	/// <summary>
	/// Last visibility applied to the move effect's renderers; CreateBlockMove compares against it
	/// so renderers are touched only when visibility changes.
	/// </summary>
	private bool move_visible;
	
	
	#region MOVING
	
	/// <summary>
	/// Current speed; MoveBlock multiplies it by (1 + acceleration_speed) while far from the path
	/// end and by (1 - acceleration_speed) when near it, clamped to block_speed / 10 ..
	/// block_speed.
	/// </summary>
	public float move_speed;
	/// <summary>
	/// Lerp factor along the current segment, reset to 0 at each waypoint.
	/// </summary>
	private float move_block_time;
	/// <summary>
	/// Index in path_final_vector of the current segment's start; the segment ends at path_count +
	/// 1.
	/// </summary>
	public int path_count;
	/// <summary>
	/// Set by MoveBlock only in the middle of a segment longer than min_distance_for_rotate; while
	/// true, progress per frame is multiplied by rotate_acceleration.
	/// </summary>
	public bool acceleration;
	public float rotate_acceleration = 1.6f;
	public float distance_for_start_rotate = 40f;
	public float distance_for_finish_rotate = 40f;
	public float min_distance_for_rotate = 120f;
	/// <summary>
	/// Distance to the last path point below which MoveBlock decelerates instead of accelerating.
	/// </summary>
	public float braking_distance = 9f;
	/// <summary>
	/// Fraction of the current speed added or removed each frame; with 25, a speed of 20 becomes
	/// 520 and then hits the 800 cap, while braking from 800 gives a negative value that the floor
	/// lifts to 80.
	/// </summary>
	public float acceleration_speed = 25f;
	public float start_move_speed = 20f;
	public float block_speed = 800f;
	public GameObject moving_object;
	/// <summary>
	/// Remaining length of the final segment while on it, -1 otherwise.
	/// </summary>
	private float distance_to_finish = -1f;
	public float start_deselect_in_move = 20f;
	/// <summary>
	/// When set and the arrival makes Level.CheckBlockForExplode return true, MoveBlock marks
	/// level.next_9_for_girl, calls CheckBlock9AndTakePartOfLife and clears this flag.
	/// </summary>
	public bool check_block_9;
	/// <summary>
	/// -1 makes MoveBlock load the first segment on its first frame and again after a finished
	/// move.
	/// </summary>
	private int last_path_count = -1;
	private Vector2 start_pos;
	private Vector2 final_pos;
	private Vector2 cur_pos;
	private Vector2 last_move_pos;
	/// <summary>
	/// Length of the current segment; progress is divided by it so move_speed is in world units per
	/// second whatever the segment length.
	/// </summary>
	private float distance;
	
	#endregion
	
	/// <summary>
	/// Runs once before the first Update: it preloads materials, finds the Level component on the
	/// object named Game, chooses the start state, sets up the gift or far-appearance flight,
	/// attaches emitters, and swaps the collider for BOMB, CHAIN_LIGHT and RAINBOW blocks that are
	/// not newborn.
	/// </summary>
	private void Start()
	{
		// ResLoader's per-type material arrays cover block types up to 14 only.
		if (this.block_type <= 14)
			ResLoader.LoadBlockMaterials(this.block_type);
		
		CreateBlockPrefabs();
		
		// The integer overload excludes the upper bound, so the variant is 0, 1, 2 or 3.
		this.block_dust_variant = Random.Range(0, 4);
		
		// Every later use of this.level depends on an object named Game carrying Level;
		// OnMouseOver returns while level is still null.
		GameObject level_object = GameObject.Find("Game");
		this.level = (Level)level_object.GetComponent(typeof(Level));
		
		this.fade_script = (FadeObject)this.GetComponentInChildren(typeof(FadeObject));

		
		// A locked door starts in NONE and skips the material setup below.
		if (this.lock_for_door != null)
		{
			this.current_state = BlockAnimStates.NONE;
			this.next_state = this.current_state;
		}
		else
		{
			// SetMaterialToObject and SetShadow change only instances that already exist, so these
			// calls affect just what has been created by this point.
			if (!this.is_gift && !this.appear_far && this.block_type >= 1 && this.block_type <= 14)
			{
				SetMaterialToObject(BlockAnimStates.NONE);
				SetMaterialToObject(BlockAnimStates.FROM_NEWBORN);
				
				SetShadow(BlockAnimStates.NONE);
				SetShadow(BlockAnimStates.FROM_NEWBORN);
			}
			
			if (this.newborn) // block was generate in game
			{
				this.current_state = BlockAnimStates.NEWBORN;
				this.next_state = BlockAnimStates.NEWBORN;
			}
		}
		
		// Blocks that start above y 25 sit on the third layer and stop there once when falling.
		this.pos_y = this.transform.position.y;
		if (this.pos_y > 25f)
			this.third_layer = true;
		
		// Arrival setup: the block starts in DESELECT, finish_pos keeps the board position, and
		// the transform is moved by an offset that Update later removes.
		if (this.is_gift || this.appear_far) // script for advanced appear by jump
		{
			SetMaterialToObject(BlockAnimStates.DESELECT);
			SetShadow(BlockAnimStates.DESELECT);
			this.current_state = BlockAnimStates.DESELECT;
			this.next_state = BlockAnimStates.DESELECT;
			
			this.finish_pos = this.transform.position;
			Vector3 start_pos = new Vector3();
			if (this.is_gift)
			{
				// A gift starts 500 units straight above its cell and comes down with its
				// parachute.
				start_pos.x = 0f;
				start_pos.y = 500f;
				start_pos.z = 0f;
			}
			else
			{
				// A far block starts 300..599 units sideways toward the screen centre, 10..19
				// units up, and with z offset equal to minus the x offset; for example, a block on
				// the right half with x offset -450 starts 450 to the left and 450 further along
				// z.
				Vector3 screen_pos = Camera.mainCamera.WorldToScreenPoint(this.transform.position);
				if (screen_pos.x > Screen.width * 0.5f)
				{
					start_pos.x = -Random.Range(300, 600);
				}
				else
				{
					start_pos.x = Random.Range(300, 600);
				}
				
				start_pos.y = Random.Range(10, 20);
				start_pos.z = -start_pos.x;
				
				// The flight waits a random time between the level's minimum and maximum appear
				// times, both raised by Character.add_time_for_block.
				this.sleep_appear_time = Random.Range(this.level.block_appear_time_min + Character.add_time_for_block, this.level.block_appear_time_max + Character.add_time_for_block);
			}			
			this.transform.position = new Vector3(this.transform.position.x + start_pos.x, this.transform.position.y + start_pos.y, this.transform.position.z + start_pos.z);
			this.appear_start_pos = this.transform.position;
			
			if (this.is_gift)
			{
				// The parachute is not parented; Update moves it with the block each frame.
				this.create_parachute = (GameObject)Instantiate(parachute, this.transform.position, Quaternion.identity);
			}
		}
		
		// A door shows itself only after this random delay, counted down in DoorUpdate.
		if (this.block_type == DOOR) // hiden door
		{
			this.sleep_appear_time = Random.Range(this.level.block_appear_time_min + Character.add_time_for_block, this.level.block_appear_time_max + Character.add_time_for_block);
		}
		
		// effects for 9 block
		if (this.block_type == BLOCK_9 && !this.newborn && this.block_9_emitter_effect != null)
		{
			GameObject prefab = this.block_9_emitter_effect;
			GameObject obj = (GameObject)Instantiate(prefab, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
			obj.transform.parent = this.transform;
			obj.transform.localScale = this.transform.localScale;
		}
		
		// effects for bomb block
		if (this.block_type == BOMB && !this.newborn && this.bomb_emitter_effect != null)
		{
			// The bomb, chain-light and rainbow emitters are turned 270 degrees about x, while the
			// block 9 emitter and chain_light_in_effect keep their spawn rotation.
			GameObject prefab = this.bomb_emitter_effect;
			GameObject obj = (GameObject)Instantiate(prefab, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
			obj.transform.Rotate(new Vector3(270, 0, 0));
			obj.transform.parent = this.transform;
			obj.transform.localScale = this.transform.localScale;
		}
		
		// effects for chain_light block
		if (this.block_type == CHAIN_LIGHT && !this.newborn && this.chain_light_emitter_effect != null)
		{
			GameObject prefab = this.chain_light_emitter_effect;
			GameObject obj = (GameObject)Instantiate(prefab, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
			obj.transform.Rotate(new Vector3(270, 0, 0));
			obj.transform.parent = this.transform;
			obj.transform.localScale = this.transform.localScale;
		}
		
		// effects for chain_light block
		if (this.block_type == CHAIN_LIGHT && !this.newborn && this.chain_light_in_effect != null)
		{
			GameObject prefab = this.chain_light_in_effect;
			GameObject obj = (GameObject)Instantiate(prefab, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
			obj.transform.parent = this.transform;
		}
		
		// effects for rainbow block
		if (this.block_type == RAINBOW && !this.newborn && this.rainbow_emitter_effect != null)
		{
			GameObject prefab = this.rainbow_emitter_effect;
			GameObject obj = (GameObject)Instantiate(prefab, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
			obj.transform.Rotate(new Vector3(270, 0, 0));
			obj.transform.parent = this.transform;
			obj.transform.localScale = this.transform.localScale;
		}
		
		if (!this.newborn)
		{
			// These round blocks lose their existing collider and get a sphere of radius 22
			// centred 11 units along local z; newborn ones keep their original collider.
			if (this.block_type == BOMB || this.block_type == CHAIN_LIGHT || this.block_type == RAINBOW)
			{
				Destroy(collider);
				SphereCollider col = (SphereCollider)this.gameObject.AddComponent("SphereCollider");
				col.center = new Vector3(0f, 0f, 11f);
				col.radius = 22f;
			}
		}
		
		// Only selectable non-door blocks run the state machine, here and in Update.
		if (CanSelect(this.block_type) && !IsDoorBlock(this.block_type)) // init for state machine
		{
			ChangeState ();
		}
	}
	
	/// <summary>
	/// Per-frame driver. The gift and far-appearance branches return early, so while a block is
	/// arriving none of the ice, explosion, falling or deletion handling below runs.
	/// </summary>
	private void Update()
	{
		if (Level.paused)
			return;
		
		// A non-null moving_object means a path is active.
		if (this.moving_object != null)
			MoveBlock();
		
		if (this.is_gift) // with parachute 
		{
			ChangeState();
			
			Vector3 vec = this.transform.position;
			// The gift drops at gift_falling_speed; once it passes finish_pos it snaps there,
			// clears is_gift, shows the deselect instance, starts the parachute fade and removes
			// the newborn mark at its cell through Level.DeleteNewborn.
			vec.y -= this.gift_falling_speed * Level.game_delta_time;
			if (vec.y < this.finish_pos.y)
			{
				vec.y = this.finish_pos.y;
				
				this.is_gift = false;
				Level.sound_control.PlaySound("block_deselect", this.transform.position, null);
				if (this.create_block_deselect != null)
				{
					FadeController fc = (FadeController)this.create_block_deselect.GetComponentInChildren(typeof(FadeController));
					fc.Show();
					Component[] anim_bg_arr = this.create_block_deselect.GetComponentsInChildren(typeof(AnimatedTexture));
					foreach (AnimatedTexture at in anim_bg_arr)
					{
						at.Play();
					}
				}
				
				FadeObject parachute_fo = (FadeObject)this.create_parachute.GetComponentInChildren(typeof(FadeObject));
				parachute_fo.Play();
				AnimatedTexture parachute_anim_texture = (AnimatedTexture)this.create_parachute.GetComponentInChildren(typeof(AnimatedTexture));
				parachute_anim_texture.Play();
				
				this.level.DeleteNewborn(this.GetPoint());
			}
			this.transform.position = vec;
			this.create_parachute.transform.position = vec;
			// For ROCKET and DYNAMITE the main instance is also moved to the block's position.
			if (this.block_type == ROCKET || this.block_type == DYNAMITE)
			{
				if (this.create_block_main != null)
				{
					this.create_block_main.transform.position = this.transform.position;
				}
			}
			return;
		}
		
		
		if (this.appear_far) // flying to finish position
		{
			ChangeState();			
			
			// No flight while the delay is still positive; ChangeState above still runs.
			this.sleep_appear_time -= Level.game_delta_time;
			if (this.sleep_appear_time > 0f)
				return;
			
			// Straight-line progress rises by appear_falling_speed * delta / distance, so the lerp
			// point moves at that speed; the lift is distance * 0.5 * sin(pi * remaining
			// fraction), which is 0 at both ends and half the distance midway, for example 200 for
			// a 400-unit flight.
			Vector3 temp = this.finish_pos - this.appear_start_pos;
			float distance = temp.magnitude;
			
			this.appear_time += this.appear_falling_speed * Level.game_delta_time / distance;
			Vector3 pos = Vector3.Lerp(this.appear_start_pos, this.finish_pos, this.appear_time);
			temp = this.finish_pos - pos;
			float distanse_procent = temp.magnitude / distance;
			distanse_procent = distance * 0.5f * Mathf.Sin(distanse_procent * Mathf.PI);
			this.transform.position = new Vector3(pos.x, pos.y + distanse_procent, pos.z);
			
			if (this.create_block_main != null)
			{
				this.create_block_main.transform.position = this.transform.position;
				if (this.created_dust_for_main != null)
				{
					this.created_dust_for_main.transform.position = this.transform.position;
				}
				
			}
			
			// Mathf-based Vector3.Lerp clamps its factor to 1 and the lift becomes sin(0) = 0, so
			// once appear_time reaches 1 the position equals finish_pos and this branch ends the
			// flight.
			if (this.transform.position == this.finish_pos)
			{
				this.appear_far = false;
				Level.sound_control.PlaySound("block_deselect", this.transform.position, null);
				if (this.create_block_deselect != null)
				{
					FadeController fc = (FadeController)this.create_block_deselect.GetComponentInChildren(typeof(FadeController));
					fc.Show();					
					Component[] anim_bg_arr = this.create_block_deselect.GetComponentsInChildren(typeof(AnimatedTexture));
					foreach (AnimatedTexture at in anim_bg_arr)
					{
						at.Play();
					}
				}
			}
			
			return;
		}
		
		if (this.metal_try_explode && this.created_metal_block_sparks_effect == null)
		{
			this.created_metal_block_sparks_effect = (GameObject)Instantiate(this.metal_block_sparks_effect, this.transform.position, Quaternion.identity);
			this.created_metal_block_sparks_effect.transform.parent = this.transform;
			Level.sound_control.PlaySound("metal_block_sparks", this.transform.position, null);
			this.metal_try_explode = false;
		}
		
		
		// logic for deselecting tresure mouse block
		if (this.block_type == CHEST && this.level.selected_object != null)
		{
			// While any object is selected, a chest whose cell is not level.mouse_point gets
			// ChestEmissionRed.OnMouseExit each frame, taken from the children first and from this
			// object otherwise.
			if (this.level.mouse_point.column != this.column || this.level.mouse_point.row != this.row)
			{
				ChestEmissionRed chest = (ChestEmissionRed)this.GetComponentInChildren(typeof(ChestEmissionRed));
				if (chest == null)
				{
					chest = (ChestEmissionRed)this.GetComponent(typeof(ChestEmissionRed));
				}
				
				if (chest != null)
				{
					chest.OnMouseExit();
				}
			}
		}
		
		
		// When the ice overlay switched during a fall finishes its animation, the overlay is
		// retired and the next Update can create a fresh one.
		if (this.frozen_falling)
		{
			if (this.create_block_frozen != null && this.change_material_in_frozen != null)
			{
				if (this.change_material_in_frozen.IsCurrentAnimFinished() == true)
				{
					this.frozen_falling = false;
					this.old_block_frozen = this.create_block_frozen;
					this.create_block_frozen = null;
				}
			}
		}
		
		// An iced block without a live overlay gets one, chosen by ice level and by pos_y.
		if (this.frozen || this.double_frozen)
		{
			if (this.create_block_frozen == null)
			{
				if (this.double_frozen)
				{
					if (this.pos_y > 0f)
					{
						if (this.block_frozen_3_2 != null)
						{
							this.create_block_frozen = (GameObject)Instantiate(this.block_frozen_3_2, this.transform.position, Quaternion.identity);
						}
					}
					else
					{
						// Casting a UnityEngine.Object to bool is Unity's existence test, the same
						// as comparing with null.
						if ((bool)this.block_frozen_3_1 == true)
						{
							this.create_block_frozen = (GameObject)Instantiate(this.block_frozen_3_1, this.transform.position, Quaternion.identity);
						}
					}
				}
				else
				{
					if (this.pos_y > 0f)
					{
						if (this.block_frozen_2_2 != null)
						{
							this.create_block_frozen = (GameObject)Instantiate(this.block_frozen_2_2, this.transform.position, Quaternion.identity);
						}
					}
					else
					{
						if ((bool)this.block_frozen_2_1 == true)
						{
							this.create_block_frozen = (GameObject)Instantiate(this.block_frozen_2_1, this.transform.position, Quaternion.identity);
						}
					}
				}
				
				// The overlay is parented, turned 270 degrees about x, and its
				// ChangeMaterialInFrozen component and current animation fps are cached.
				if (this.create_block_frozen != null)
				{				
					this.create_block_frozen.transform.parent = this.transform;
					this.create_block_frozen.transform.Rotate(new Vector3(270, 0, 0));
					this.change_material_in_frozen = this.create_block_frozen.GetComponentInChildren<ChangeMaterialInFrozen>();
					if (this.change_material_in_frozen != null)
					{
						this.frozen_fps = this.change_material_in_frozen.GetCurrentAnim().fps;
					}
				}
			}
		}
		
		if (this.old_block_frozen != null)
		{
			Destroy(this.old_block_frozen);
		}
		
		if (CanSelect(this.block_type) && !IsDoorBlock(this.block_type)) // state machine
		{
			ChangeState ();
		}
		
		// Starts the fade once it is not already playing and marks the parent for destruction
		// after it. A non-zero minimum is moved into maximum so the fade runs from that value down
		// to 0, for example a range of 0.3..1 becomes 0..0.3; reaching the minimum sets
		// NeedDelete.
		if (this.fade_block)
		{
			if (this.fade_script.IsPlaying() == false)
			{
				this.fade_script.destroy_parent_after_fade = true;
				if (this.fade_script.minimum != 0f)
				{
					this.fade_script.maximum = this.fade_script.minimum;
					this.fade_script.minimum = 0f;
				}
				this.fade_script.Play();
			}
			
			
			if (this.fade_script.IsMinimum() == true)
			{
				this.NeedDelete = true;
			}
		}
		
		if (IsDoorBlock(this.block_type))
		{
			DoorUpdate();
		}
		
		// When the mouse point is on this cell and nothing is selected, the cell is marked
		// passable (0) only for the CalcPath call from the hero, then set back to 1 whether or not
		// a path was found; with a path the hero is selected on this block's behalf.
		if (BlockCanTake(this.block_type)) // girl can take key, mapmeter etc
		{
			if (!Level.magic_mode && this.level.mouse_point.column == this.column && this.level.mouse_point.row == this.row)
			{
				if (this.level.selected_object == null)
				{
					this.level.pathfinding_map[this.column, this.row] = 0;
					if (this.level.CalcPath(out this.path_final_vector, out this.path_final, Level.hero_script.column, Level.hero_script.row, this.column, this.row, false) == true)
					{
						this.select_girl = true;
						Level.hero_script.OnMouseDown();
					}
					this.level.pathfinding_map[this.column, this.row] = 1;
				}
			}
			else
			{
				if (this.select_girl)
				{
					Level.hero_script.SetSelectedFalse();
					this.select_girl = false;
				}
			}
		}
		
		// for_explode is set first so this branch runs once; afterwards the shared explode
		// countdown removes the block.
		if (this.take_block && !this.for_explode) // girl took block and soon the block will delete
		{
			this.for_explode = true;
			StartCoroutine(WaitAndPlaySound(0.4f, "hero_take", Level.hero_script.transform.position, null, true));
			
			if (this.block_type == ITEM_KEY_1 || this.block_type == ITEM_KEY_2 || this.block_type == ITEM_KEY_3) // key
			{
				Level.sound_control.PlaySound("take_key", this.transform.position, null);
				this.level.OpenKeyLock(this.block_type);
			}
			
			if (this.block_type == ITEM_MAP) // mapmeter
			{
				this.level.OpenMapLock();
			}
			
			// Object types 63, 64 and 65 call InsertHighScore.AddCoin one, two and three times.
			if (this.object_type >= 63 && this.object_type <= 65) // coins
			{
				Level.sound_control.PlaySound("take_coin", this.transform.position, null);
				if (this.object_type == 63)
				{
					InsertHighScore.AddCoin();
				}
				if (this.object_type == 64)
				{
					InsertHighScore.AddCoin();
					InsertHighScore.AddCoin();
				}
				if (this.object_type == 65)
				{
					InsertHighScore.AddCoin();
					InsertHighScore.AddCoin();
					InsertHighScore.AddCoin();
				}
			}
			
			// Gem index is object_type - 66, so 0..3. Rewards open when this is the first gem
			// found, or when this gem brings any of the four counters from below 20 to exactly 20.
			if (this.object_type >= 66 && this.object_type <= 69) // gems
			{
				Level.sound_control.PlaySound("take_gem", this.transform.position, null);
				if (!InsertHighScore.GetIfFoundGems())
				{
					Level.go_to_rewards = true;
				}		
				
				int[] old_gems;
				int[] new_gems;
				InsertHighScore.GetGems(out old_gems);
				InsertHighScore.AddGem(this.object_type - 66);
				InsertHighScore.GetGems(out new_gems);
				if ((old_gems[0] != 20 && new_gems[0] == 20) ||
					(old_gems[1] != 20 && new_gems[1] == 20) ||
					(old_gems[2] != 20 && new_gems[2] == 20) ||
					(old_gems[3] != 20 && new_gems[3] == 20))
				{
					Level.go_to_rewards = true;
				}
			}
			
			if (this.object_type >= 131 && this.object_type <= 132) // apples
			{
				Level.sound_control.PlaySound("take_apple", this.transform.position, null);
			}
			
			if (this.object_type == 133) // carrot
			{
				Level.sound_control.PlaySound("take_carrot", this.transform.position, null);
			}
			
			if (this.object_type == 134) // chocolate
			{
				Level.sound_control.PlaySound("take_chocolate", this.transform.position, null);
			}
			
			if (this.object_type == 135) // mail
			{
				Level.sound_control.PlaySound("take_mail", this.transform.position, null);
			}

			
			if (this.take_block_effect != null)
			{
				GameObject take_effect = (GameObject)Instantiate(this.take_block_effect, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
				take_effect.transform.Rotate(new Vector3(270, 0, 0));
			}
		}
		
		// A fading block skips this branch, so the destruction effects play once before the fade
		// begins.
		if (this.for_explode && !this.fade_block) // block will delete soon and this script plays some destroy effect
		{
			this.waiting_time_for_explode -= Level.game_delta_time;
			if (this.waiting_time_for_explode < 0)
			{
				// Only METAL_BLOCK, blocks for which BlockCanExplode is true and taken blocks go
				// on; others just drop for_explode and stay.
				if (this.block_type != METAL_BLOCK && (!BlockCanExplode(this.block_type) && !this.take_block))
				{
					this.for_explode = false;
				}
				else
				{
					// An iced block loses one ice level instead of being destroyed: the break
					// effect spawns once, the overlay material switches, and when its animation
					// finishes the ice level drops, for_explode clears so the block survives, and
					// the overlay is retired.
					if (this.frozen || this.double_frozen)
					{
						if (this.create_block_frozen != null)
						{
							if (this.created_destroy_frozen_effect == null)
							{
								this.created_destroy_frozen_effect = (GameObject)Instantiate(this.destroy_frozen_effect, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
								this.created_destroy_frozen_effect.transform.Rotate(new Vector3(270, 0, 0));
								
								if (this.block_type >= 1 && this.block_type <= 14)
								{
									SetEffectColors(this.created_destroy_frozen_effect);
								}
								Level.sound_control.PlaySound("frozen_destroy", this.transform.position, null);
							}
							
							if (this.change_material_in_frozen != null)
							{
								this.change_material_in_frozen.SetOtherMaterial();
								
								if (this.change_material_in_frozen.IsCurrentAnimFinished() == true)
								{
									if (this.double_frozen)
									{
										this.double_frozen = false;
									}
									else
									{
										this.frozen = false;
									}
									this.for_explode = false;
									if (this.create_block_frozen != null)
									{
										this.old_block_frozen = this.create_block_frozen;
										this.create_block_frozen = null;
									}
								}
							}
						}
					}
					else
					{
						// Plain blocks, dynamite, chests and metal blocks share destroy_effect;
						// plain ones get their colour from color_blocks.
						if ((this.block_type >= BLOCK_1 && this.block_type <= BLOCK_8) || this.block_type == DYNAMITE || this.block_type == CHEST || this.block_type == METAL_BLOCK)
						{
							if (this.destroy_effect != null)
							{
								GameObject block_effect = (GameObject)Instantiate(this.destroy_effect, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
								block_effect.transform.Rotate(new Vector3(270, 0, 0));
								
								if (this.block_type >= BLOCK_1 && this.block_type <= BLOCK_8)
								{
									SetEffectColors(block_effect);
								}
								
								if (this.block_type == DYNAMITE)
								{
									Level.sound_control.PlaySound("dynamite_explode", this.transform.position, null);
								}
								else
								{
									// The general break sound plays only when the block is inside
									// the viewport (0..1 on both axes), and never for chests or
									// metal blocks, which get sounds by object_type below.
									Vector3 posViewport = Camera.mainCamera.WorldToViewportPoint(this.transform.position);
									if (posViewport.x >= 0f && posViewport.x <= 1f && posViewport.y >= 0f && posViewport.y <= 1f && this.block_type != CHEST && this.block_type != METAL_BLOCK)
									{
										Level.sound_control.PlaySound("block_destroy", this.transform.position, null);
									}
								}
								
								// Chest and metal sounds are picked by object_type ranges; types
								// outside those ranges play no break sound here.
								if (this.block_type == CHEST)
								{
									if (this.object_type == 16 || this.object_type == 86 || this.object_type == 87)
									{
										Level.sound_control.PlaySound("wood_block_destroy", this.transform.position, null);
									}
									
									if (this.object_type == 90 || this.object_type == 91)
									{
										Level.sound_control.PlaySound("garbage_can_destroy", this.transform.position, null);
									}
									if (this.object_type == 92 || this.object_type == 93)
									{
										Level.sound_control.PlaySound("cardboard_block_destroy", this.transform.position, null);
									}
									if (this.object_type >= 27 && this.object_type <= 30)
									{
										Level.sound_control.PlaySound("hay_block_destroy", this.transform.position, null);
									}
									if (this.object_type >= 33 && this.object_type <= 34)
									{
										Level.sound_control.PlaySound("basket_block_destroy", this.transform.position, null);
									}
									if (this.object_type >= 57 && this.object_type <= 58)
									{
										Level.sound_control.PlaySound("mushroom_block_destroy", this.transform.position, null);
									}
								}
								if (this.block_type == METAL_BLOCK)
								{
									if ((this.object_type >= 122 && this.object_type <= 124) || this.object_type == 17)
									{
										Level.sound_control.PlaySound("metal_block_destroy", this.transform.position, null);
									}
								}
							}
						}
						else
						{
							// Special blocks each spawn their own destroy effect and sound; the
							// rocket effect keeps its spawn rotation.
							if (this.block_type == BLOCK_9)
							{
								GameObject box_effect = (GameObject)Instantiate(this.block_9_destroy_effect, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
								box_effect.transform.Rotate(new Vector3(270, 0, 0));
								Level.sound_control.PlaySound("block_9_destroy", this.transform.position, null);
							}
							if (this.block_type == BOMB)
							{
								GameObject box_effect = (GameObject)Instantiate(this.bomb_destroy_effect, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
								box_effect.transform.Rotate(new Vector3(270, 0, 0));
								Level.sound_control.PlaySound("bomb_explode", this.transform.position, null);
							}
							
							if (this.block_type == CHAIN_LIGHT)
							{
								GameObject box_effect = (GameObject)Instantiate(this.chain_destroy_effect, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
								box_effect.transform.Rotate(new Vector3(270, 0, 0));
								Level.sound_control.PlaySound("chain_explode", this.transform.position, null);
							}
							
							if (this.block_type == RAINBOW)
							{
								GameObject box_effect = (GameObject)Instantiate(this.rainbow_destroy_effect, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
								box_effect.transform.Rotate(new Vector3(270, 0, 0));
								Level.sound_control.PlaySound("rainbow_explode", this.transform.position, null);
							}
							
							if (this.block_type == ROCKET)
							{
								GameObject box_effect = (GameObject)Instantiate(this.rocket_destroy_effect, new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), Quaternion.identity);
								Level.sound_control.PlaySound("rocket_explode", this.transform.position, null);
							}
						}
						
						// After the effects the block requests NONE and either fades out with
						// parent destruction, setting fade_block so this branch does not repeat,
						// or, without a FadeObject, is marked for deletion at once.
						this.SetAnimState (BlockAnimStates.NONE);
						if (this.fade_script != null)
						{
							this.fade_script.destroy_parent_after_fade = true;
							if (this.fade_script.minimum != 0f)
							{
								this.fade_script.maximum = this.fade_script.minimum;
								this.fade_script.minimum = 0f;
							}
							this.fade_script.Play();
							this.fade_block = true;
						}
						else
						{
							NeedDelete = true;
						}
					}
				}
			}
		}
		
		
		if (this.falling)
			SetAnimState(BlockAnimStates.DESELECT);
		
		if (this.falling)
		{						
			// The fall waits until the deselect instance exists, unless this block has no deselect
			// prefab at all.
			if (this.create_block_deselect != null || this.block_deselect == null)
			{
				CombineController cc = this.GetComponentInChildren<CombineController>();
				if (cc != null)
				{
					cc.move = true;
				}
				
				SetAnimState(BlockAnimStates.DESELECT);
				// On the first falling frame of an iced block the overlay switches material once;
				// frozen_falling stops this from repeating.
				if (!this.frozen_falling)
				{
					if (this.frozen || this.double_frozen)
					{
						if (this.create_block_frozen != null)
						{
							if (this.change_material_in_frozen != null)
							{
								this.change_material_in_frozen.SetOtherMaterial();	
							}						
							this.frozen_falling = true;
						}
					}
				}
				
				// A third-layer block stops at 25 without an explosion check; a block reaching 0
				// stops there and asks Level.CheckBlockForExplode, so a fall from 30 at 50 units
				// per second takes 0.6 seconds.
				this.pos_y -= this.falling_speed * Level.game_delta_time;
				if (this.third_layer && this.pos_y < 25f) // block jump to the second layer (block_meter_door)
				{
					this.pos_y = 25f;
					this.falling = false;
					this.third_layer = false;
				}
				if (this.pos_y < 0f)
				{
					this.pos_y = 0f;
					this.falling = false;
					this.level.CheckBlockForExplode();
					if (cc != null)
					{
						cc.move = false;
					}
				}
				this.transform.position = new Vector3(this.transform.position.x, this.pos_y, this.transform.position.z);
			}
		}
		
		if (NeedDelete) // if block will delete soon then check easter egg and other
		{
			// BLOCK_9 blocks always send their effect to a character; BLOCK_1..BLOCK_8 only when
			// not deleted by magic and when Level.CheckAvailableMagicButton accepts the type.
			if ((this.block_type >= BLOCK_1 && this.block_type <= BLOCK_9 && !this.magic_explode) || 
				(this.block_type == BLOCK_9 && this.magic_explode))
			{
				if (this.block_type == BLOCK_9)
				{
					GameObject magic_add_effect_temp =  (GameObject)Instantiate(this.magic_add_effect,  this.transform.position, Quaternion.identity);
					MagicFlyEffect mfe = (MagicFlyEffect)magic_add_effect_temp.GetComponent(typeof(MagicFlyEffect));
					if (!this.block_for_girl)
					{
						// If no CHARACTER_NEXUS character exists, the spawned effect gets no
						// target.
						Character found_bomb_character = this.level.FindCharacter(CHARACTER_NEXUS);
						if (found_bomb_character != null)
						{
							mfe.SetGoToCharacter(found_bomb_character.gameObject, this.level.success_turn_count);
						}
					}
					else
					{
						mfe.SetGoToCharacter(Level.hero_script.gameObject, this.level.success_turn_count);
					}
				}
				else
				{
					if (this.level.CheckAvailableMagicButton(this.block_type) == true)
					{
						GameObject magic_add_effect_temp = (GameObject)Instantiate(this.magic_add_effect,  this.transform.position, Quaternion.identity);
						MagicFlyEffect mfe = (MagicFlyEffect)magic_add_effect_temp.GetComponent(typeof(MagicFlyEffect));
						mfe.SetMagicFlaskNumber(this.block_type, this.level.success_turn_count);
					}
				}
				
				// A deleting block that still has a parachute starts that parachute's fade and
				// animation.
				if (this.create_parachute != null)
				{
					FadeObject parachute_fo = (FadeObject)this.create_parachute.GetComponentInChildren(typeof(FadeObject));
					parachute_fo.Play();
					AnimatedTexture parachute_anim_texture = (AnimatedTexture)this.create_parachute.GetComponentInChildren(typeof(AnimatedTexture));
					parachute_anim_texture.Play();
				}
			}
		}
		
		if (NeedDelete && this.hidden_bonus_type != 0)
		{
			this.level.CreateBonusFromBlock(this.column, this.row, this.hidden_bonus_type);
			if (this.hidden_bonus_type >= 63 && this.hidden_bonus_type <= 65)
			{
				Level.sound_control.PlaySound("hidden_coin_appear", this.transform.position, null);
			}
			if (this.hidden_bonus_type >= 66 && this.hidden_bonus_type <= 69)
			{
				Level.sound_control.PlaySound("hidden_gem_appear", this.transform.position, null);
			}
			if (this.hidden_bonus_type == ITEM_KEY_GOLD || this.hidden_bonus_type == ITEM_KEY_1 || this.hidden_bonus_type == ITEM_KEY_2 || this.hidden_bonus_type == ITEM_KEY_3)
			{
				Level.sound_control.PlaySound("hidden_key_appear", this.transform.position, null);
			}
			if (this.hidden_bonus_type == DOOR)
			{
				// The delayed sound runs on the Level's MonoBehaviour, so it keeps going after
				// this block's GameObject is destroyed.
				this.level.StartCoroutine(WaitAndPlaySound(2.0f, "hidden_door_appear", this.transform.position, null));
			}
		}
	}
	
	/// <summary>
	/// Setting true destroys the main and dust instances, first turning off and removing their
	/// CombineController; setting false only clears the flag and does not recreate anything.
	/// </summary>
	public bool NeedDelete
	{
		get
		{
			return this.need_delete;
		}
		set 
		{
			this.need_delete = value;
			if (this.need_delete)
			{
				if (this.create_block_main != null)
				{
					CombineController cc = this.create_block_main.GetComponentInChildren<CombineController>();
					if (cc != null)
					{
						cc.NeedCombine = false;
						Destroy(cc);
					}
					Destroy(this.create_block_main);
				}
				
				if ((bool)this.created_dust_for_main == true)
				{
					CombineController cc = this.created_dust_for_main.GetComponentInChildren<CombineController>();
					if (cc != null)
					{
						cc.NeedCombine = false;
						Destroy(cc);
					}
					Destroy(this.created_dust_for_main);
				}
			}
		}
	}
	
	
	
	#region DOORS
	
	/// <summary>
	/// Drives door blocks: it sets the door shadow flag, waits out sleep_appear_time, plays the
	/// from-newborn appearance, then opens and closes the door for hover, for a walk to the exit
	/// and for the hero entering.
	/// </summary>
	private void DoorUpdate()
	{
		// FadeShadowDoor.ShadowEnable is a single static value, so with several doors the last one
		// updated in a frame decides it; it is on only when a back tile exists one column to the
		// left.
		if (this.level.FindBackTile(this.column - 1, this.row) == null)
		{
			FadeShadowDoor.ShadowEnable = false;
		}
		else
		{
			FadeShadowDoor.ShadowEnable = true;
		}
		
		this.sleep_appear_time -= Level.game_delta_time;
		if (this.sleep_appear_time > 0f)
			return;
		
		// The appearance animation plays once; when it ends it is destroyed, the state becomes
		// NONE and the main instance is created.
		if (this.current_state == BlockAnimStates.FROM_NEWBORN && this.block_from_newborn != null && this.lock_for_door == null)
		{
			if (this.create_block_from_newborn == null)
			{
				this.create_block_from_newborn = (GameObject)Instantiate(this.block_from_newborn, this.transform.position, Quaternion.identity);
				this.create_block_from_newborn.transform.parent = this.transform;
				this.door_at = this.create_block_from_newborn.GetComponentInChildren<AnimatedTexture>();
			}
			else
			{
				if (this.door_at != null && this.door_at.IsFinished() == true)
				{
					Destroy (this.create_block_from_newborn);
					this.current_state = BlockAnimStates.NONE;
					if (this.create_block_main == null)
					{
						this.create_block_main = (GameObject)Instantiate(this.block_main, this.transform.position, Quaternion.identity);
						this.create_block_main.transform.parent = this.transform;
					}
				}
			}
		}
		else
		{					
			if (this.create_block_main == null && this.block_main != null)
			{
				this.create_block_main = (GameObject)Instantiate(this.block_main, this.transform.position, Quaternion.identity);
				this.create_block_main.transform.parent = this.transform;
			}
			
			// AnimationControl is looked up lazily because the main instance that carries it may
			// be created only in this call.
			if (this.door_ac == null)
			{
				this.door_ac = this.GetComponentInChildren<AnimationControl>();
			}
			
			if (this.door_ac != null)
			{
				if (this.hero_in_door == false)
				{
					// Animation 1 is started with the door_open sound and 2 with door_close; each
					// flag pair stops a sound from repeating every frame while the cursor stays on
					// or off.
					if (this.cursor_on_door || this.hero_move_to_exit)
					{
						if (this.door_open_anim == false)
						{
							this.door_ac.SetAnimation(1);
							this.door_open_anim = true;
							this.door_close_anim = false;
							Level.sound_control.PlaySound("door_open", this.transform.position, null);
						}
					}
					else
					{
						if (this.door_close_anim == false)
						{
							this.door_ac.SetAnimation(2);
							this.door_close_anim = true;
							this.door_open_anim = false;
							Level.sound_control.PlaySound("door_close", this.transform.position, null);
							
							if (this.select_girl)
							{
								Level.hero_script.SetSelectedFalse();
								this.select_girl = false;
							}
						}
					}
				}
				else
				{
					// With the hero inside, the door opens, waits door_open_pause after the open
					// animation ends, then closes; when the close animation ends the level is
					// ended and the door is removed.
					Level.hero_script.hero_in_exit = true;
					if (this.door_open_anim == false && this.door_close_anim == false)
					{
						this.door_ac.SetAnimation(1);
						this.door_open_anim = true;
					}
					// door_open_pause is never reset, so the 0.1 s pause happens
					// only on the first entry.
					if (this.door_open_anim == true && this.door_ac.IsCurrentAnimationFinished() == true)
					{
						this.door_open_pause -= Level.game_delta_time;
						if (this.door_open_pause <= 0f)
						{
							this.door_open_anim = false;
							this.door_close_anim = true;
							this.door_ac.SetAnimation(2);
						}
					}
					if (this.door_close_anim == true && this.door_ac.IsCurrentAnimationFinished() == true)
					{
						// The exit counts as secret only when the level has a secret door at
						// exactly this column and row, which also picks the exit effect.
						if (Level.level_have_secret_door && Level.secret_door_pos.column == this.column && Level.secret_door_pos.row == this.row)
						{
							Level.hero_exit_in_secret_door = true;
						}
						
						this.hero_in_door = false;
						Level.hero_select_door = false;
						Level.end_level = true;
						
						if (Level.hero_exit_in_secret_door)
						{
							Instantiate(Level.hero_script.secret_door_out, this.transform.position, Quaternion.identity);
							Level.sound_control.PlaySound("hidden_door_disappear", this.transform.position, null);
						}
						else
						{
							Instantiate(Level.hero_script.door_out, this.transform.position, Quaternion.identity);
						}
						
						this.level.RemoveBlock(this);
					}
				}
			}
		}
	}
	
	#endregion
	
	
	
	
	#region EVENTS
	
	// for gamestate
	public bool Falling
	{
		// Setting it also moves pos_y to falling_offset below the current height, so a block at y
		// 0 hits the floor check on its first falling frame, stops at 0 and triggers
		// CheckBlockForExplode.
		get
		{
			return this.falling;
		}
		set
		{
			this.falling = value;
			this.pos_y = this.transform.position.y - this.falling_offset;
		}
	}

	
	/// <summary>
	/// Click handling: magic use in magic mode, then door selection when the hero is selected, a
	/// denial sound for unselectable types, and otherwise a toggle of this block's selection.
	/// </summary>
	private void OnMouseDown()
	{
		if ((Level.disable_mouse_reaction && !block_for_tutorial) || this.Falling || this.is_gift || Level.paused || this.hero_door)
			return;
		//если в данный момент выполняется игровой процесс, то нажатия не воспринимаются
		
		if (Level.magic_mode) // magic (bomb, pulse etc)
		{
			// In magic mode the click never selects the block; it applies the level's selected
			// magic when allowed or plays the refusal sound.
			if (level.can_use_magic)
			{
				Level.hero_script.SetNeedPlaySelect();
				Level.hero_script.SeeAtLevelPoint(this.transform.position, false, false);
				this.level.ApplyMagic(); // use magic for block
			}
			else
			{
				Level.sound_control.PlaySound("magic_cant_apply", this.transform.position, null);
			}
			
			return;
		}
		
		if (level.moving_object != null || this.newborn || this.frozen || this.double_frozen)
			return; //если блок движется или блок только родился или блок под ледяным щитом, то нажатия не воспринимаются
		
		// high priority select door
		if (IsDoorBlock(this.block_type) && this.lock_for_door == null && level.selected_object == Level.hero_script.gameObject)
		{
			level.mouse_point.column = this.column;
			level.mouse_point.row = this.row;
			this.cursor_on_door = true;
			this.hero_move_to_exit = true;
			
			
			GameObject game_object = GameObject.Find("maine_base_camera");
			BackgroundPlane bg_plane = (BackgroundPlane)game_object.GetComponentInChildren(typeof(BackgroundPlane));
			if (bg_plane != null)
			{
				bg_plane.OnMouseDown();
			}			
			
			return;
		}
		
		this.cursor_on_door = false;
		
		if (!CanSelect(this.block_type))
		{
			Level.sound_control.PlaySound("hero_denial", Level.hero_script.transform.position, null);
			return; // press wood block, stone block - hero not do anything, but this scripts plays sound that the item blocked
		}
		
		// Clicking the already selected block deselects it; neither branch acts while another
		// block is moving.
		if (this.level.selected_object == this.gameObject && this.level.moving_object == null)
		{
			this.level.selected_object = null;
			this.SetAnimState(BlockAnimStates.DESELECT);
		}
		else
		{
			if (this.level.selected_object != this.gameObject && this.level.moving_object == null)
			{
				Level.mouse_cursor.CursorID = 2;
			
				// Clears all other selections first, since SetSelectedFalseForAll also sets
				// selected_object to null before this block takes it.
				SetSelectedFalseForAll(); // to deselect other items
				this.level.selected_object = this.gameObject; // this item is selected now
				this.SetAnimState(BlockAnimStates.SELECT); // animation for the selected item
								
				Level.hero_script.SetNeedPlaySelect();
				Level.hero_script.SeeAtLevelPoint(this.transform.position, false, false);
								
				if (this.level.showing_object != null)
				{
					Destroy(this.level.showing_object);
				}
				
				// For types 1..14 the previous marker is destroyed and a block-shaped marker
				// (plain, dynamite, rocket) or sphere-shaped marker (bomb, chain light, rainbow)
				// is placed on this cell, with its type kept in type_showing_object.
				if (this.block_type >= 1 && this.block_type <= 14) // show block's interactive geometry start to move
				{
					if (this.block_type >= BLOCK_1 && this.block_type <= BLOCK_9 || this.block_type == DYNAMITE || this.block_type == ROCKET)
					{					
						this.level.showing_object = (GameObject)Instantiate(ResLoader.block_for_way, 
							new Vector3(CalcPosX(this.column), 0f, CalcPosY(this.row)), Quaternion.identity);
					}
					if (this.block_type == BOMB || this.block_type == CHAIN_LIGHT || this.block_type == RAINBOW)
					{					
						this.level.showing_object = (GameObject)Instantiate(ResLoader.sphere_for_way, 
							new Vector3(CalcPosX(this.column), 0f, CalcPosY(this.row)), Quaternion.identity);
					}
					
					this.level.type_showing_object = this.block_type;
				}
			}
		}
	}
	
	/// <summary>
	/// Hover handling: door targeting through a test path, chest highlighting, cursor placement in
	/// magic mode, and the MOUSE_OVER state for other selectable blocks.
	/// </summary>
	private void OnMouseOver()
	{
		if (this.level == null)
			return;
		
		if ((Level.disable_mouse_reaction && !block_for_tutorial) || this.Falling || this.is_gift || Level.paused || this.hero_door)
			return;
		
		if (!Level.magic_mode && IsDoorBlock(this.block_type) && this.lock_for_door == null)
		{
			if (level.selected_object == Level.hero_script.gameObject || level.selected_object == null)
			{
				// Both pathfinding maps are set to 0 for this cell only during the path test, and
				// each exit from this block resets them to 1.
				this.level.pathfinding_map[this.column,this.row] = 0;
				this.level.pathfinding_map_for_hero[this.column,this.row] = 0;
				if (this.level.CalcPath(out this.path_final_vector, 
					out this.path_final, Level.hero_script.column, Level.hero_script.row, this.column, this.row, false) == true)
				{
					// If nothing is selected the hero is selected first; the next check then sees
					// the hero as selected and targets the door in the same frame.
					if (level.selected_object == null)
					{
						this.select_girl = true;
						Level.hero_script.OnMouseDown();
					}
					if (level.selected_object == Level.hero_script.gameObject)
					{
						this.level.mouse_point.column = this.column;
						this.level.mouse_point.row = this.row;
						Level.hero_select_door = true;
						this.cursor_on_door = true;
						
						this.level.pathfinding_map[this.column,this.row] = 1;
						this.level.pathfinding_map_for_hero[this.column,this.row] = 1;
						return;
					}
				}
				this.level.pathfinding_map[this.column,this.row] = 1;
				this.level.pathfinding_map_for_hero[this.column,this.row] = 1;
			}
		}
		
		// select treasure chest
		if (this.block_type == CHEST)
		{
			ChestEmissionRed chest = (ChestEmissionRed)this.GetComponentInChildren(typeof(ChestEmissionRed));
			if (chest == null)
			{
				chest = (ChestEmissionRed)this.GetComponent(typeof(ChestEmissionRed));
			}
			
			if (chest != null)
			{
				chest.OnMouseOver();
			}
		}
		
		
		if (Level.magic_mode)
		{
			// Bomb and impulse magic target block types 1..17, teleporting the hero targets no
			// block, and any other magic targets types 1..14.
			if (this.level.selected_magic == MAGIC.M_BOMB || this.level.selected_magic == MAGIC.M_IMPULS)
			{
				if (this.block_type >= 1 && this.block_type <= 17)
				{
					Level.cursor_on_selected_block = true;
					this.level.mouse_point.column = this.column;
					this.level.mouse_point.row = this.row;
				}
			}
			else
			{
				if (this.level.selected_magic == MAGIC.M_TELEPORT_HERO)
				{
					;//no reaction on block for magic move hero
				}
				else
				{
					if (this.block_type >= 1 && this.block_type <= 14)
					{
						Level.cursor_on_selected_block = true;
						this.level.mouse_point.column = this.column;
						this.level.mouse_point.row = this.row;
					}
				}	
			}
		}
		
		if (this.level.selected_object == this.gameObject)
		{
			Level.cursor_on_selected_block = true;
			this.level.mouse_point.column = this.column;
			this.level.mouse_point.row = this.row;
		}
		
		// Selected, moving, newborn or unselectable blocks get no hover visual.
		if (this.level.selected_object == this.gameObject || level.moving_object != null 
			|| this.newborn || !CanSelect(this.block_type))
		{
			return;
		}
		
		SetAnimState(BlockAnimStates.MOUSE_OVER);
		
		if (this.create_block_main != null && this.change_emission_color != null)
		{
			this.change_emission_color.OnMouseOverWithoutCollider();
		}
		
		if (!Level.magic_mode)
		{
			Level.mouse_cursor.CursorID = 4;
		}
	}
	
	/// <summary>
	/// Undoes hover: releases a hero selected on this block's behalf, clears door targeting, and
	/// returns the block to NONE unless it is selected, moving, newborn, unselectable or a gift.
	/// </summary>
	private void OnMouseExit()
	{
		if (this.hero_door)
		{
			return;
		}
		if (this.select_girl)
		{
			Level.hero_script.SetSelectedFalse();
			this.select_girl = false;
		}
		
		if (IsDoorBlock(this.block_type) && this.lock_for_door == null)
		{
			this.cursor_on_door = false;
			Level.hero_select_door = false;
			return;
		}
		
		// select treasure chest
		if (this.block_type == CHEST)
		{
			ChestEmissionRed chest = (ChestEmissionRed)this.GetComponentInChildren(typeof(ChestEmissionRed));
			if (chest == null)
			{
				chest = (ChestEmissionRed)this.GetComponent(typeof(ChestEmissionRed));
			}
			
			if (chest != null)
			{
				chest.OnMouseExit();
			}
		}
		
		if (this.level.selected_object == this.gameObject 
			|| this.level.moving_object != null 
			|| this.newborn 
			|| !CanSelect(this.block_type) || this.is_gift)
		{
			return;
		}
		
		SetAnimState(BlockAnimStates.NONE);
		
		if (this.create_block_main != null && this.change_emission_color != null)
		{
			this.change_emission_color.OnMouseExitWithoutCollider();
		}
		
		this.was_frozen_over = false;
	}
	
	#endregion
	
	
	#region ANIMATION
	
	private void SetStartState(BlockAnimStates state)
	{
		this.current_state = state;
		this.next_state = state;
	}
	
	/// <summary>
	/// Only records the request; several calls in one frame leave the last one.
	/// </summary>
	private void SetAnimState(BlockAnimStates state)
	{
		this.next_state = state;			
	}
	
	
	// effect for moving block
	private void CreateBlockMove(bool _visible)
	{
		// Created once and kept; RAINBOW loses its ChangeMaterial component. move_visible is set
		// to the opposite of the request so the renderer pass below runs on this first call.
		if (this.create_block_move == null)
		{
			this.create_block_move = (GameObject)Instantiate(this.block_move, this.transform.position, Quaternion.identity);
			this.create_block_move.transform.Rotate(new Vector3(270, 0, 0));
			this.create_block_move.transform.parent = this.transform;
			
			if (this.block_type == RAINBOW)
			{
				DestroyObject(this.create_block_move.GetComponentInChildren(typeof(ChangeMaterial)));
			}
			
			SetMaterialToObject(BlockAnimStates.MOVE);
			SetShadow(BlockAnimStates.MOVE);
			Level.sound_control.PlaySound("block_move", this.transform.position, transform); //звук при перемещении блока
			
			this.change_material = this.create_block_move.GetComponentInChildren<ChangeMaterial>();
			this.move_visible = !_visible;
		}
		
		if (this.move_visible != _visible)
		{
			// Each MeshRenderer follows _visible, and any ChangeShadow on it gets dont_render set
			// to the opposite value.
			Component[] anim_bg_arr = this.create_block_move.GetComponentsInChildren(typeof(MeshRenderer));
			foreach (MeshRenderer mr in anim_bg_arr)
			{
				ChangeShadow cs = (ChangeShadow)mr.GetComponent(typeof(ChangeShadow));
				if (cs != null)
				{
					if (_visible)
					{
						cs.dont_render = false;
					}
					else
					{
						cs.dont_render = true;	
					}
				}
					
				mr.enabled = _visible;
			}
		}
		
		this.move_visible = _visible;
	}
	
	
	/// <summary>
	/// Asks every non-null block in level.blocks_array to return to NONE, deselects the hero and
	/// clears level.selected_object.
	/// </summary>
	public void SetSelectedFalseForAll()
	{
		for (int i = 0; i < this.level.blocks_array.Count; ++i)
		{
			if (this.level.blocks_array[i] != null)
			{
				this.level.blocks_array[i].SetSelectedFalse();
			}
		}		
		Level.hero_script.SetSelectedFalse();
		
		this.level.selected_object = null;
	}
	
	public void SetSelectedFalse()
	{
		// The block currently being moved keeps its state.
		if (gameObject != null &&  level.moving_object != gameObject)
		{
			this.SetAnimState(BlockAnimStates.NONE);
		}
	}
	
	/// <summary>
	/// For the instance that belongs to the given state, slot 0 gets the per-type material from
	/// ResLoader and layers are appended in order: liquids for bomb, chain light and rainbow (in
	/// MOUSE_OVER and FROM_NEWBORN even for newborn blocks, elsewhere only when not newborn) and
	/// dust for BLOCK_1..BLOCK_8 with variant 1..3, which NONE never adds.
	/// </summary>
	private void SetMaterialToObject(BlockAnimStates type)
	{
		switch (type)
		{
		case BlockAnimStates.FROM_NEWBORN:
			if (this.create_block_from_newborn != null)
			{
				SetMaterial set_mat = (SetMaterial)this.create_block_from_newborn.GetComponentInChildren(typeof(SetMaterial));
				if (set_mat != null)
				{
					set_mat.SetNewMaterial(0, ResLoader.block_from_newborn[this.block_type]);
					if (this.block_type >= BLOCK_1 && this.block_type <= BLOCK_8)
					{
						if (this.block_dust_variant == 1)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_from_newborn);
						}
						if (this.block_dust_variant == 2)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_2_from_newborn);
						}
						if (this.block_dust_variant == 3)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_3_from_newborn);
						}
					}
					if (this.block_type == BOMB)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_from_newborn);
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_2_from_newborn);
					}
					if (this.block_type == CHAIN_LIGHT)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_from_newborn);
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_2_from_newborn);
					}
					if (this.block_type == RAINBOW)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.rainbow_liquid_from_newborn);
					}
				}
			}
			break;
		case BlockAnimStates.NONE:
			if (this.create_block_main != null)
			{
				SetMaterial set_mat = (SetMaterial)this.create_block_main.GetComponentInChildren(typeof(SetMaterial));
				if (set_mat != null)
				{
					set_mat.SetNewMaterial(0, ResLoader.block_main[this.block_type]);
					if (this.block_type == BOMB && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_main);
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_2_main);
					}
					if (this.block_type == CHAIN_LIGHT && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_main);
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_2_main);
					}
					if (this.block_type == RAINBOW && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.rainbow_liquid_main);
					}
				}
			}
			break;
		
		case BlockAnimStates.SELECT:
			if (this.create_block_press != null)
			{
				SetMaterial set_mat = (SetMaterial)this.create_block_press.GetComponentInChildren(typeof(SetMaterial));
				if (set_mat != null)
				{
					set_mat.SetNewMaterial(0, ResLoader.block_push_2[this.block_type]);
					if (this.block_type == BOMB && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_push_2);
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_2_push_2);
					}
					if (this.block_type == CHAIN_LIGHT && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_push_2);
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_2_push_2);
					}
					if (this.block_type == RAINBOW && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.rainbow_liquid_push_2);
					}
					if (this.block_type >= BLOCK_1 && this.block_type <= BLOCK_8)
					{
						if (this.block_dust_variant == 1)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_push_2);
						}
						if (this.block_dust_variant == 2)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_2_push_2);
						}
						if (this.block_dust_variant == 3)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_3_push_2);
						}
					}
				}
			}
			break;
		
		case BlockAnimStates.MOVE:
			if (this.create_block_move != null)
			{
				SetMaterial set_mat = (SetMaterial)this.create_block_move.GetComponentInChildren(typeof(SetMaterial));
				if (set_mat != null)
				{
					// Besides the fly material, change-material slots 0..2 get the rotate and two
					// acceleration materials, except for RAINBOW; liquids use slots 3..6 and dust
					// slots 3..5, following the order in which layers were appended.
					set_mat.SetNewMaterial(0, ResLoader.block_fly[this.block_type]);
					if (this.block_type != RAINBOW)
					{
						set_mat.SetMaterialToChangeMaterial(0, ResLoader.block_fly_rotate[this.block_type]);
						set_mat.SetMaterialToChangeMaterial(1, ResLoader.block_acceleration_l2r[this.block_type]);
						set_mat.SetMaterialToChangeMaterial(2, ResLoader.block_acceleration_r2l[this.block_type]);
					}
					if (this.block_type == BOMB && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_fly);
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_2_fly);
						set_mat.SetMaterialToChangeMaterial(3, ResLoader.bomb_liquid_fly_rotate);
						set_mat.SetMaterialToChangeMaterial(4, ResLoader.bomb_liquid_acceleration_l2r);
						set_mat.SetMaterialToChangeMaterial(5, ResLoader.bomb_liquid_acceleration_r2l);							
						set_mat.SetMaterialToChangeMaterial(6, ResLoader.bomb_liquid_2_fly_rotate);							
					}
					if (this.block_type == CHAIN_LIGHT && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_fly);
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_2_fly);
						set_mat.SetMaterialToChangeMaterial(3, ResLoader.chain_light_liquid_fly_rotate);
						set_mat.SetMaterialToChangeMaterial(4, ResLoader.chain_light_liquid_acceleration_l2r);
						set_mat.SetMaterialToChangeMaterial(5, ResLoader.chain_light_liquid_acceleration_r2l);							
						set_mat.SetMaterialToChangeMaterial(6, ResLoader.chain_light_liquid_2_fly_rotate);						
					}
					if (this.block_type == RAINBOW && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.rainbow_liquid_fly);
					}
					if (this.block_type >= BLOCK_1 && this.block_type <= BLOCK_8)
					{
						if (this.block_dust_variant == 1)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_fly);
							set_mat.SetMaterialToChangeMaterial(3, ResLoader.block_dust_fly_rotate);
							set_mat.SetMaterialToChangeMaterial(4, ResLoader.block_dust_acceleration_l2r);
							set_mat.SetMaterialToChangeMaterial(5, ResLoader.block_dust_acceleration_r2l);
						}
						if (this.block_dust_variant == 2)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_2_fly);
							set_mat.SetMaterialToChangeMaterial(3, ResLoader.block_dust_2_fly_rotate);
							set_mat.SetMaterialToChangeMaterial(4, ResLoader.block_dust_2_acceleration_l2r);
							set_mat.SetMaterialToChangeMaterial(5, ResLoader.block_dust_2_acceleration_r2l);
						}
						if (this.block_dust_variant == 3)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_3_fly);
							set_mat.SetMaterialToChangeMaterial(3, ResLoader.block_dust_3_fly_rotate);
							set_mat.SetMaterialToChangeMaterial(4, ResLoader.block_dust_3_acceleration_l2r);
							set_mat.SetMaterialToChangeMaterial(5, ResLoader.block_dust_3_acceleration_r2l);
						}
					}
				}
			}
			break;
			
		case BlockAnimStates.MOUSE_OVER:
			if (this.create_block_over != null)
			{
				SetMaterial set_mat = (SetMaterial)this.create_block_over.GetComponentInChildren(typeof(SetMaterial));
				if (set_mat != null)
				{
					set_mat.SetNewMaterial(0, ResLoader.block_push[this.block_type]);					
					if (this.block_type == BOMB)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_push);
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_2_push);
					}
					if (this.block_type == CHAIN_LIGHT)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_push);
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_2_push);
					}
					if (this.block_type == RAINBOW)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.rainbow_liquid_push);
					}
					if (this.block_type >= BLOCK_1 && this.block_type <= BLOCK_8)
					{
						if (this.block_dust_variant == 1)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_push);
						}
						if (this.block_dust_variant == 2)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_2_push);
						}
						if (this.block_dust_variant == 3)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_3_push);
						}
					}
				}
			}
			break;
			
		case BlockAnimStates.DESELECT:
			if (this.create_block_deselect != null)
			{
				SetMaterial set_mat = (SetMaterial)this.create_block_deselect.GetComponentInChildren(typeof(SetMaterial));
				if (set_mat != null)
				{
					set_mat.SetNewMaterial(0, ResLoader.block_deselect[this.block_type]);
					if (this.block_type == BOMB && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_deselect);
						set_mat.AddNewMaterialToEnd(ResLoader.bomb_liquid_2_deselect);
					}
					if (this.block_type == CHAIN_LIGHT && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_deselect);
						set_mat.AddNewMaterialToEnd(ResLoader.chain_light_liquid_2_deselect);
					}
					if (this.block_type == RAINBOW && !this.newborn)
					{
						set_mat.AddNewMaterialToEnd(ResLoader.rainbow_liquid_deselect);
					}
					if (this.block_type >= BLOCK_1 && this.block_type <= BLOCK_8)
					{
						if (this.block_dust_variant == 1)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_deselect);
						}
						if (this.block_dust_variant == 2)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_2_deselect);
						}
						if (this.block_dust_variant == 3)
						{
							set_mat.AddNewMaterialToEnd(ResLoader.block_dust_3_deselect);
						}
					}
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Only bomb, chain-light and rainbow blocks change shadows: rainbow uses its own set and chain
	/// light shares the bomb set; NONE leaves the shadow as it is.
	/// </summary>
	private void SetShadow(BlockAnimStates type)
	{
		if (this.block_type == BOMB || this.block_type == CHAIN_LIGHT || this.block_type == RAINBOW)
		{
			switch (type)
			{
			case BlockAnimStates.FROM_NEWBORN:
				if (this.create_block_from_newborn != null)
				{
					ChangeShadow cs = (ChangeShadow)this.create_block_from_newborn.GetComponentInChildren(typeof(ChangeShadow));
					if (cs != null)
					{
						if (this.block_type == RAINBOW)
						{
							cs.renderer.material = ResLoader.rainbow_shadow_from_newborn;
						}
						else
						{
							cs.renderer.material = ResLoader.bomb_shadow_from_newborn;
						}
					}
				}
				break;
			case BlockAnimStates.NONE:
				break;
			case BlockAnimStates.MOUSE_OVER:
				if (this.create_block_over != null)
				{
					ChangeShadow cs = (ChangeShadow)this.create_block_over.GetComponentInChildren(typeof(ChangeShadow));
					if (cs != null)
					{
						if (this.block_type == RAINBOW)
						{
							cs.renderer.material = ResLoader.rainbow_shadow_push;
						}
						else
						{
							cs.renderer.material = ResLoader.bomb_shadow_push;
						}
					}
				}
				break;
			case BlockAnimStates.SELECT:
				if (this.create_block_press != null)
				{
					ChangeShadow cs = (ChangeShadow)this.create_block_press.GetComponentInChildren(typeof(ChangeShadow));
					if (cs != null)
					{
						if (this.block_type == RAINBOW)
						{
							cs.renderer.material = ResLoader.rainbow_shadow_push_2;
						}
						else
						{
							cs.renderer.material = ResLoader.bomb_shadow_push_2;
						}
					}
				}
				break;				
			case BlockAnimStates.MOVE:
				if (this.create_block_move != null)
				{
					ChangeShadow cs = (ChangeShadow)this.create_block_move.GetComponentInChildren(typeof(ChangeShadow));
					if (cs != null)
					{
						if (this.block_type == RAINBOW)
						{
							cs.renderer.material = ResLoader.rainbow_shadow_fly;
						}
						else
						{
							cs.renderer.material = ResLoader.bomb_shadow_fly;
						}
					}
				}
				break;
			case BlockAnimStates.DESELECT:
				if (this.create_block_deselect != null)
				{
					ChangeShadow cs = (ChangeShadow)this.create_block_deselect.GetComponentInChildren(typeof(ChangeShadow));
					if (cs != null)
					{
						if (this.block_type == RAINBOW)
						{
							cs.renderer.material = ResLoader.rainbow_shadow_deselect;
						}
						else
						{
							cs.renderer.material = ResLoader.bomb_shadow_deselect;
						}
					}
				}
				break;
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// Destroys the door lock and the parachute when present.
	/// </summary>
	public void Release()
	{
		if (this.lock_for_door != null)
		{
			Destroy(this.lock_for_door);
		}
		if ((bool)this.create_parachute == true)
		{
			Destroy(this.create_parachute);
		}
	}
	
	
	/// <summary>
	/// Advances the block one frame along path_final_vector, which needs at least path_count + 2
	/// points; it accelerates, brakes near the path end, snaps to each waypoint and, after the last
	/// one, clears the path and starts the level's explosion or generation check.
	/// </summary>
	private void MoveBlock()
	{
		if (GameSettings.FlagHQ == true)//block will be moving, and have some effects
		{
			ShowTrace();
		}
		
		// A new segment is loaded only when path_count changes, and last_move_pos always holds the
		// last point of the whole path.
		if (this.last_path_count != this.path_count)
		{
			this.start_pos = this.path_final_vector[path_count];
			this.final_pos = this.path_final_vector[path_count + 1];
			this.last_move_pos = this.path_final_vector[this.path_final_vector.Count - 1];
			this.cur_pos = this.start_pos;
			this.distance = (this.final_pos - this.start_pos).magnitude;
			this.last_path_count = this.path_count;
		}
		
		// Mathf.Lerp clamps its factor to 1, so cur_pos equals final_pos exactly once
		// move_block_time reaches 1, which the waypoint check below depends on.
		this.cur_pos.x = Mathf.Lerp(this.start_pos.x, this.final_pos.x, this.move_block_time);
		this.cur_pos.y = Mathf.Lerp(this.start_pos.y, this.final_pos.y, this.move_block_time);
		
		
		Vector2 temp = this.final_pos - this.cur_pos;
		Vector2 temp2 = this.cur_pos - this.start_pos;
		// Acceleration applies only in the middle of a long segment; for a 200-unit segment (over
		// 120) it is on while both ends are more than 40 units away, so from 40 to 160.
		if (temp.magnitude > this.distance_for_finish_rotate && temp2.magnitude > this.distance_for_start_rotate && this.distance > this.min_distance_for_rotate)
		{
			this.acceleration = true;
		}
		else
		{
			this.acceleration = false;
		}
		
		
		if (path_count == this.path_final_vector.Count - 2)
		{
			this.distance_to_finish = temp.magnitude;
		}
		else
		{
			this.distance_to_finish = -1f;
		}
		
		
		// Braking depends on the distance to the final path point, not to the current segment end,
		// so only the last braking_distance units slow the block.
		if (Mathf.Sqrt((this.cur_pos.x - this.last_move_pos.x) * (this.cur_pos.x - this.last_move_pos.x) + 
			(this.cur_pos.y - this.last_move_pos.y) * (this.cur_pos.y - this.last_move_pos.y)) < this.braking_distance)
		{
			this.move_speed -= this.move_speed * this.acceleration_speed;
			if (this.move_speed < this.block_speed / 10f)
			{
				this.move_speed = this.block_speed / 10f;
			}
		}
		else
		{
			this.move_speed += this.move_speed * this.acceleration_speed;
			if (this.move_speed > this.block_speed)
			{
				this.move_speed = this.block_speed;
			}
		}
		
		float rotate_speed = 1f;
		if (this.acceleration == true)
		{
			rotate_speed = this.rotate_acceleration;
		}
		
		// With move_speed 800, delta 0.02 and a 100-unit segment, progress grows by 0.16 per
		// frame, or 0.256 with rotate_acceleration 1.6.
		this.move_block_time += rotate_speed * this.move_speed * Level.game_delta_time / this.distance;
		this.transform.position = new Vector3(this.cur_pos.x, this.transform.position.y, this.cur_pos.y);
		
		// The move flag goes on the first CombineController among the children, or else on the one
		// under the main instance.
		CombineController cc = this.GetComponentInChildren<CombineController>();
		if (cc != null)
		{
			cc.move = true;
		}
		else
		{
			if (this.create_block_main != null)
			{
				cc = this.create_block_main.GetComponentInChildren<CombineController>();
				if (cc != null)
				{
					cc.move = true;
				}
			}
		}
		
		// At each waypoint the next segment starts from 0; after the final one the path is reset,
		// the combine flag is cleared and the level decides whether to explode or to generate new
		// blocks.
		if ((this.cur_pos.x == this.final_pos.x) && (this.cur_pos.y == this.final_pos.y))
		{			
			this.path_count++;
			this.move_block_time = 0f;
			if (this.path_count >= this.path_final_vector.Count - 1)
			{
				cc = this.GetComponentInChildren<CombineController>();
				if (cc != null)
				{
					cc.move = false;
				}
				else
				{
					if (this.create_block_main != null)
					{
						cc = this.create_block_main.GetComponentInChildren<CombineController>();
						if (cc != null)
						{
							cc.move = false;
						}
					}
				}
				
				this.path_final.Clear();
				this.path_final_vector.Clear();
				this.path_count = 0;
				this.last_path_count = -1;
				this.moving_object = null;
				
				if (!this.level.CheckBlockForExplode())
				{
					if (!this.magic_move_block)
					{
						this.level.generate_new = true;
					}
				}
				else
				{
					if (this.check_block_9)
					{
						this.check_block_9 = false;
						this.level.next_9_for_girl = true; // блок 9 идёт к гёрл
						this.level.CheckBlock9AndTakePartOfLife();
					}
				}
				this.distance_to_finish = -1f;
				// The trace memory is reset so ShowTrace places pieces from the first cell on the
				// next move.
				this.last_column = -1000;
				this.last_row = -1000;
				this.level.DeleteNewborn(this.GetPoint());
			}
		}
	}
	
	private int last_column = -1000;
	private int last_row = -1000;
	private int last_index = -1;
	
	public GameObject trace_effect_line;
	public GameObject trace_effect_turn;
	public GameObject trace_effect_start;
	
	/// <summary>
	/// Runs only with GameSettings.FlagHQ and all three trace prefabs set. Each time the block
	/// enters a new grid cell it places one trace piece there: a start piece at the first and last
	/// path points, a turn piece at corners and a line piece elsewhere.
	/// </summary>
	private void ShowTrace()
	{
		if (this.trace_effect_start != null && this.trace_effect_line != null && this.trace_effect_turn != null)
		{
			int column = CalcColumn(this.transform.position.x);
			int row = CalcRow(this.transform.position.z);
			
			if (this.path_final.Count > 0)
			{
				// A cell already handled is skipped, so each cell gets at most one piece per move.
				if (this.last_column != column || this.last_row != row)
				{
					bool found = false;
					int found_i = -1;
					POINT p = this.path_final[0];
					for (int i = 0; i < this.path_final.Count; i++)
					{					
						p = this.path_final[i];
						if (column == p.column && row == p.row)
						{
							found = true;
							found_i = i;
							this.last_index = i;
							break;
						}
					}
					
					this.last_column = column;
					this.last_row = row;
					
					// When the current cell is not on the path, the point after the last one found
					// is used instead; when that would be the last point or beyond, nothing is
					// placed.
					if (!found)
					{
						found_i = this.last_index + 1;
						this.last_index = found_i;
	
						if (found_i < this.path_final.Count - 1)
						{
							p = this.path_final[found_i];
						}
						else
						{
							return;
						}
					}
					else
					{
						p = this.path_final[found_i];
					}

					// At index 0 the previous point is the point itself, so its start direction
					// stays 0.
					POINT prev_p = new POINT();
					POINT next_p = new POINT();
					bool last_p = false;
					if (found_i > 0)
					{
						prev_p = this.path_final[found_i - 1];
					}
					else
					{
						prev_p = p;
					}
					
					if (found_i < this.path_final.Count - 1)
					{
						next_p = this.path_final[found_i + 1];
					}
					else
					{
						last_p = true;
					}
					
					// Both direction codes name the side of the cell where the neighbour lies: 1
					// higher row, 2 lower row, 3 lower column, 4 higher column; 0 means no
					// neighbour on that side.
					int p_start_direction = 0;
					if(p.column == prev_p.column && p.row < prev_p.row)
					{
						p_start_direction = 1;
					}
					if(p.column == prev_p.column && p.row > prev_p.row)
					{
						p_start_direction = 2;
					}
					if(p.column > prev_p.column && p.row == prev_p.row)
					{
						p_start_direction = 3;
					}
					if(p.column < prev_p.column && p.row == prev_p.row)
					{
						p_start_direction = 4;
					}
					
					int p_finish_direction = 0;
					if (!last_p)
					{
						if(p.column == next_p.column && p.row < next_p.row)
						{
							p_finish_direction = 1;
						}
						if(p.column == next_p.column && p.row > next_p.row)
						{
							p_finish_direction = 2;
						}
						if(p.column > next_p.column && p.row == next_p.row)
						{
							p_finish_direction = 3;
						}
						if(p.column < next_p.column && p.row == next_p.row)
						{
							p_finish_direction = 4;
						}
					}
					
					
					// The first point turns its start piece toward the next cell and the last
					// point toward the previous one, by 0, 90, 180 or 270 degrees about the second
					// axis after 270 about x.
					if (found_i == 0)
					{
						GameObject start = (GameObject)GameObject.Instantiate(this.trace_effect_start, 
							new Vector3(CalcPosX(p.column), this.transform.position.y, CalcPosY(p.row)), Quaternion.identity);
						if (p_finish_direction == 2)
						{
							start.transform.Rotate(new Vector3(270, 180, 0));
						}
						
						if (p_finish_direction == 3)
						{
							start.transform.Rotate(new Vector3(270, 270, 0));
						}
						
						if (p_finish_direction == 4)
						{
							start.transform.Rotate(new Vector3(270, 90, 0));
						}
						
						if (p_finish_direction == 1)
						{
							start.transform.Rotate(new Vector3(270, 0, 0));
						}
					}
					else
					{
						if (last_p)
						{
							GameObject start = (GameObject)GameObject.Instantiate(this.trace_effect_start, 
								new Vector3(CalcPosX(p.column), this.transform.position.y, CalcPosY(p.row)), Quaternion.identity);
							if (p_start_direction == 2)
							{
								start.transform.Rotate(new Vector3(270, 180, 0));
							}
							
							if (p_start_direction == 3)
							{
								start.transform.Rotate(new Vector3(270, 270, 0));
							}
							
							if (p_start_direction == 4)
							{
								start.transform.Rotate(new Vector3(270, 90, 0));
							}
							
							if (p_start_direction == 1)
							{
								start.transform.Rotate(new Vector3(270, 0, 0));
							}
						}
						else
						{
							// Neighbours that differ in both column and row make a corner; pairs 1
							// and 2 or 3 and 4 make a straight line piece.
							if (prev_p.column != next_p.column && prev_p.row != next_p.row) 
							{
								GameObject start = (GameObject)GameObject.Instantiate(this.trace_effect_turn, 
									new Vector3(CalcPosX(p.column), this.transform.position.y, CalcPosY(p.row)), Quaternion.identity);
								
								if ((p_start_direction == 1 && p_finish_direction == 3) || (p_start_direction == 3 && p_finish_direction == 1))
								{
									start.transform.Rotate(new Vector3(270, 0, 0));
								}
								if ((p_start_direction == 2 && p_finish_direction == 3) || (p_start_direction == 3 && p_finish_direction == 2))
								{
									start.transform.Rotate(new Vector3(270, 270, 0));
								}
								if ((p_start_direction == 1 && p_finish_direction == 4) || (p_start_direction == 4 && p_finish_direction == 1))
								{
									start.transform.Rotate(new Vector3(270, 90, 0));
								}
								if ((p_start_direction == 2 && p_finish_direction == 4) || (p_start_direction == 4 && p_finish_direction == 2))
								{
									start.transform.Rotate(new Vector3(270, 180, 0));
								}
							}
							else
							{
								GameObject start = (GameObject)GameObject.Instantiate(this.trace_effect_line, 
									new Vector3(CalcPosX(p.column), this.transform.position.y, CalcPosY(p.row)), Quaternion.identity);
								
								if ((p_start_direction == 1 && p_finish_direction == 2) || (p_start_direction == 2 && p_finish_direction == 1))
								{
									start.transform.Rotate(new Vector3(270, 0, 0));
								}
								if ((p_start_direction == 3 && p_finish_direction == 4) || (p_start_direction == 4 && p_finish_direction == 3))
								{
									start.transform.Rotate(new Vector3(270, 90, 0));
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Recolours an effect with this block type's colour: MeshRenderers whose material uses the
	/// named additive particle shader get their _Color RGB replaced, and entries 1..3 of the first
	/// ParticleAnimator's colour animation are recoloured, all keeping their alpha.
	/// </summary>
	private void SetEffectColors(GameObject _effect)
	{
		foreach (MeshRenderer obj in _effect.GetComponentsInChildren(typeof(MeshRenderer)))
		{
			if (obj.material.shader.name == "fairy/Particles/Additive")
			{
				Color clr = obj.material.GetColor("_Color");
				clr.r = this.color_blocks[this.block_type].r;
				clr.g = this.color_blocks[this.block_type].g;
				clr.b = this.color_blocks[this.block_type].b;
				obj.material.SetColor("_Color", clr);
			}
		}
		
		ParticleAnimator pa = (ParticleAnimator)_effect.GetComponentInChildren(typeof(ParticleAnimator));
		if (pa != null)
		{
			// Entry 0 and any entry after 3 keep their colours; the array is written back through
			// the property after editing.
			Color[] gradient = pa.colorAnimation;
			
			gradient[1].r = this.color_blocks[this.block_type].r;
			gradient[1].g = this.color_blocks[this.block_type].g;
			gradient[1].b = this.color_blocks[this.block_type].b;
			
			gradient[2].r = this.color_blocks[this.block_type].r;
			gradient[2].g = this.color_blocks[this.block_type].g;
			gradient[2].b = this.color_blocks[this.block_type].b;
			
			gradient[3].r = this.color_blocks[this.block_type].r;
			gradient[3].g = this.color_blocks[this.block_type].g;
			gradient[3].b = this.color_blocks[this.block_type].b;
			
			pa.colorAnimation = gradient;
		}
	}
	
	// generate all objects for animation from start to prevent lag
	private void CreateBlockPrefabs()
	{
		// Instantiates destroy_effect and destroys it at once; for far-appearing blocks of types
		// up to 14 it does the same with the deselect, press, over and move prefabs.
		GameObject gm;
		
		if (this.destroy_effect != null)
		{
			gm = (GameObject)Instantiate(this.destroy_effect, new Vector3(0f, 0f, 0f), Quaternion.identity);
			Destroy(gm);
		}
		
		if (this.appear_far == false || this.block_type > 14)
			return;
		
		this.create_block_deselect = (GameObject)Instantiate(this.block_deselect, new Vector3(0f, 0f, 0f), Quaternion.identity);
		this.create_block_press = (GameObject)Instantiate(this.block_press, new Vector3(0f, 0f, 0f), Quaternion.identity);
		this.create_block_over = (GameObject)Instantiate(this.block_over, new Vector3(0f, 0f, 0f), Quaternion.identity);
		this.create_block_move = (GameObject)Instantiate(this.block_move, new Vector3(0f, 0f, 0f), Quaternion.identity);
		
		// Unity runs Destroy at the end of the frame, so these fields still point to live objects
		// for the rest of Start and compare equal to null after that.
		Destroy(this.create_block_deselect);
		Destroy(this.create_block_press);
		Destroy(this.create_block_over);
		Destroy(this.create_block_move);
	}

}
