/*
 * Drives a clickable hero on a tile level as a two-field animation state machine. Mouse callbacks,
 * SeeAtLevelPoint and the other public methods only request a state by writing next_state. Update
 * calls ChangeState every frame. ChangeState destroys the effect objects of states that are no
 * longer current and creates the current state's prefab under the hero at girl_pos when it is
 * missing. It then moves current_state on once that state's AnimatedTexture or AnimationControl
 * reports that it has finished. Turning plays on a 40-frame strip, and last_rotate_direction_frame
 * carries the frame the hero faces between turns; results go back to the shared Level through
 * fields such as selected_object, pause_for_rotate and play_girl_voice.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class Hero : BaseObj
{
	/// <summary>
	/// Level the hero acts in: it is read for the selected and moving objects, tiles and dialogs,
	/// and written for selected_object, showing_object and pause_for_rotate.
	/// </summary>
	private Level level;
	
	/// <summary>
	/// Used only by SetStaticAnim and SetStaticAnimSpeed. anim_fps[i] is the base frame rate of
	/// animated_texture[i], so those two arrays must keep the same length and order.
	/// </summary>
	private Component[] anim_controls;
    private Component[] animated_texture;
    private int[] anim_fps;

    /// <summary>
    /// Facing code 1 to 8 chosen by SeeAtLevelPoint. GetRotateFrameFromDirection turns it into a
    /// frame of the 40-frame turn strip, where 8 means frame 0, and the block states pick their
    /// AnimationControl animation from it.
    /// </summary>
    private int rotate_direction;
    /// <summary>
    /// Frame of the turn strip the hero currently faces. ROTATE_IN_LAND refreshes it every frame
    /// from the playing texture, the block states set it to the chosen direction's frame, and
    /// turning back to the front resets it to 0.
    /// </summary>
    private int last_rotate_direction_frame;

	/// <summary>
	/// States of the hero. Each state except NONE has its own prefab instance, which ChangeState
	/// creates on entry and destroys once another state is current; ROTATE_IN_LAND and
	/// ROTATE_ZERO_IN_LAND share one instance.
	/// </summary>
	enum HeroAnimStates
	{
		NONE,
		STAND,
        STAND_HOLD,
        MOUSE_OVER,
        SELECT,
        ROTATE_IN_AIR,
        MOVE,
        DESELECT,
        ROTATE_IN_LAND,
        ROTATE_ZERO_IN_LAND,
        SELECT_BLOCK,
        SELECT_BLOCK_STAND,
        MOVE_BLOCK,
        EXIT,
        ENTER,
        TELEPORT_IN,
        TELEPORT_OUT,
        FIND_EXIT,
        SEE_UNDER,
	}
	
    /// <summary>
    /// Set by SeeAtLevelPoint for SetStateAfterRotate: a selection turn ends in MOVE_BLOCK when
    /// next_state_move_block is true, and only_rotate_hero marks a pure turn. new_rotate asks
    /// ROTATE_IN_LAND to plan a fresh frame range on its next frame.
    /// </summary>
    private bool next_state_move_block;
    private bool only_rotate_hero;
	private bool new_rotate;

    /// <summary>
    /// Percent chance, compared with Random.Range(0, 100), that the select loop switches to press
    /// animation 3. The hold times are whole seconds of a still mouse in STAND before STAND_HOLD;
    /// Random.Range on ints excludes the max, so 5 and 10 give 5 to 9.
    /// </summary>
    public int   random_animation_3_press_percent;
    public int   random_animation_hold_time_min;
    public int   random_animation_hold_time_max;
    /// <summary>
    /// While true, Update forces EXIT as both the current and the requested state each frame,
    /// before ChangeState runs.
    /// </summary>
    public bool  hero_in_exit;
    /// <summary>
    /// Lets the mouse callbacks run even while Level.disable_mouse_reaction is set.
    /// </summary>
    public bool hero_for_tutorial;
    /// <summary>
    /// Idle countdown for STAND_HOLD and the mouse position it was last reset at; any change of
    /// Input.mousePosition while standing rerolls the countdown.
    /// </summary>
    private float cur_time_for_hold;
    private Vector3 last_mouse_pos;

    /// <summary>
    /// Prefab and live instance of the life bar. curr_life is refilled to max_life when the bar is
    /// created and is reduced only by TakePartOfLife while the bar exists.
    /// </summary>
    public GameObject life_indicator;
    private GameObject create_life_indicator;
    public float max_life;
    public float curr_life;

    /// <summary>
    /// Glow prefab spawned once per DESELECT, when the deselect texture passes frame
    /// deselect_start_frame.
    /// </summary>
    public GameObject deselect_effect;
    public int deselect_start_frame;

    /// <summary>
    /// Each public prefab below is paired with a private create_ field that holds its live
    /// instance. For the state prefabs, a non-null field means that state's animation is under way,
    /// and ChangeState clears it by destroying the instance when another state is current.
    /// </summary>
    public GameObject fairy;
    private GameObject create_fairy;

    public GameObject hero_main;
    private GameObject create_hero_main;

    public GameObject hero_enter;
    private GameObject create_hero_enter;

    public GameObject hero_exit;
    private GameObject create_hero_exit;

    public GameObject hero_stand_hold;
    private GameObject create_hero_stand_hold;

    public GameObject hero_over;
    private GameObject create_hero_over;

    public GameObject hero_press;
    private GameObject create_hero_press;

    public GameObject hero_rotate_in_air;
    private GameObject create_hero_rotate_in_air;

    public GameObject hero_rotate_in_land;
    private GameObject create_hero_rotate_in_land;

    public GameObject hero_deselect;
    private GameObject create_hero_deselect;

    public GameObject hero_move;
    private GameObject create_hero_move;

    public GameObject hero_select_block;
    private GameObject create_hero_select_block;

    public GameObject hero_select_block_stand;
    private GameObject create_hero_select_block_stand;

    public GameObject hero_move_block;
    private GameObject create_hero_move_block;

    public GameObject hero_teleport_in;
    private GameObject create_hero_teleport_in;

    public GameObject hero_teleport_out;
    private GameObject create_hero_teleport_out;

    public GameObject hero_find_exit;
    private GameObject create_hero_find_exit;

    public GameObject hero_see_under;
    private GameObject create_hero_see_under;

    public GameObject portal_teleport_in;
    private GameObject create_portal_teleport_in;

    public GameObject portal_teleport_out;
    private GameObject create_portal_teleport_out;

    /// <summary>
    /// Added to girl_pos after the hero has been moved, so the exit portal appears at the
    /// destination tile.
    /// </summary>
    public Vector3 teleport_portal_offset;

    /// <summary>
    /// door_in plays first and is replaced by door when it finishes, and door is later replaced by
    /// door_out. These instances are not parented to the hero and live until their own animation
    /// ends or Reset runs.
    /// </summary>
    public GameObject door_in;
    private GameObject create_door_in;

    public GameObject door;
    private GameObject create_door;

    public GameObject door_out;
    public GameObject secret_door_out;
    private GameObject create_door_out;

    public GameObject trace_effect;

    /// <summary>
    /// World position of the hero. Update copies it into transform.position every frame, so moving
    /// the hero means writing girl_pos rather than the transform.
    /// </summary>
    public Vector3 girl_pos;

    /// <summary>
    /// True while the hero's viewport y is above can_see_under_position. While it holds, STAND
    /// counts wait_time_for_see_under_curr down and plays SEE_UNDER at zero, after which the
    /// countdown is rerolled between the min and the max.
    /// </summary>
    private bool can_see_under;
    [SerializeField] float can_see_under_position;
    [SerializeField] float wait_time_for_see_under_min;
    [SerializeField] float wait_time_for_see_under_max;
    private float wait_time_for_see_under_curr;

    /// <summary>
    /// Set when the fairy tips dialog has been started and Level reports that it exists.
    /// </summary>
    private bool fairy_tips_dialog_exist;

    /// <summary>
    /// Countdown in Update, in Level.game_delta_time units, that runs while start_tips_dialog is
    /// set.
    /// </summary>
    [SerializeField] private float pause_before_start_tips;
    private float curr_time_for_tips_pause;

    /// <summary>
    /// current_state is the state whose animation is playing, and next_state is the requested one.
    /// ChangeState decides when current_state follows a request, sometimes through an intermediate
    /// state such as ROTATE_IN_AIR or DESELECT, and it may also ignore the request.
    /// </summary>
    private HeroAnimStates current_state;
    private HeroAnimStates next_state;

    private bool start_tips_dialog;

    /// <summary>
    /// Set by OnMouseEnter and cleared by OnMouseExit. When MOUSE_OVER starts with it set,
    /// play_over is armed so that the hover repeats while the cursor stays on the hero.
    /// </summary>
    private bool mouse_on_hero;

    /// <summary>
    /// Destination tile applied by TeleportHeroFinish when TELEPORT_OUT starts.
    /// </summary>
    private POINT teleport_pos;

    /// <summary>
    /// Set by SetNeedPlaySelect in magic mode. It makes SELECT_BLOCK_STAND run the same timed
    /// return to the front as after a block move.
    /// </summary>
    private bool pause_after_magic;

    /// <summary>
    /// Second leg of a turn that crosses frame 0 of the strip. When the first leg finishes and
    /// anim_throught_zero is true, the textures replay from start_frame_2 for frame_count_2 cells,
    /// in the direction given by reverse_2.
    /// </summary>
    private bool anim_throught_zero;
    private int start_frame_2;
    private int frame_count_2;
    private bool reverse_2;

    /// <summary>
    /// While play_over is true, STAND waits over_pause_time, fades the glow out and re-enters
    /// MOUSE_OVER. hold_anim_state is the phase, 1 to 3, of the STAND_HOLD animation.
    /// </summary>
    private bool play_over;
    private int hold_anim_state;
    private float over_pause_time;

	/// <summary>
	/// Makes the deselect glow spawn only once per DESELECT entry.
	/// </summary>
	private bool deselect_effect_start;
	
	/// <summary>
	/// Guards the sixfold frame-rate boost in STAND_HOLD and MOUSE_OVER so that fps is multiplied
	/// only once per instance; entering those states, STAND or SELECT clears it.
	/// </summary>
	private bool fps_acceleration;

    /// <summary>
    /// AnimationControl animation used by DESELECT: 1 when leaving SELECT, or move_direction + 1 at
    /// the end of a move.
    /// </summary>
    private int deselect_anim;
    /// <summary>
    /// Emission colour read from the standing instance when its glow is reached; it is applied to
    /// the new hover instance so the glow carries over.
    /// </summary>
    private Color save_emission_color;

    /// <summary>
    /// When true, a finished selection-free turn goes to SELECT_BLOCK instead of straight to
    /// SELECT_BLOCK_STAND. SELECT_BLOCK clears it when it starts.
    /// </summary>
    private bool need_play_select;

    /// <summary>
    /// Distance to the path end below which MOVE hands over to DESELECT.
    /// </summary>
    public float start_deselect_in_move;

    /// <summary>
    /// Step of the door sequence inside ENTER: 0 spawns door_in, 1 waits for it and swaps in the
    /// door, and 2 opens the door and spawns the entering hero. The last step and Reset set it back
    /// to 0.
    /// </summary>
    private int enter_state;

    /// <summary>
    /// Hold time of SELECT_BLOCK_STAND after a block move or magic. The curr_ value counts down in
    /// Level.game_delta_time units and is reloaded from pause_after_block_move_time.
    /// </summary>
    private bool pause_after_move_block;
    [SerializeField] float pause_after_block_move_time;
    private float curr_pause_after_block_move_time;

    /// <summary>
    /// ChangeState adds time to curr_wait_time_for_voice while the hero is outside the hover,
    /// select, move and deselect states. Once it exceeds wait_time_for_voice, Level.play_girl_voice
    /// is set; entering one of those states clears both.
    /// </summary>
    [SerializeField] float wait_time_for_voice;
    private float curr_wait_time_for_voice;

    void Update() {

        // Looks for a back tile at column - 1 on the hero's row. When there is none the shadow
        // faders are switched off, and during ENTER the door shadow follows the same rule.
        if (level.FindBackTile(column - 1, row) == null)
        {
            FadeShadow.ShadowEnable = false;
            if (current_state == HeroAnimStates.ENTER)
            {
                FadeShadowDoor.ShadowEnable = false;
            }
        }
        else
        {
            FadeShadow.ShadowEnable = true;
            if (current_state == HeroAnimStates.ENTER)
            {
                FadeShadowDoor.ShadowEnable = true;
            }
        }

        // The transform is snapped to girl_pos every frame, so a write straight to
        // transform.position lasts only until the next Update.
        transform.position = girl_pos;

        // Counts the tips delay down and starts the fairy tips dialog at zero. start_tips_dialog
        // is cleared there, so the dialog fires once per arming.
        if (start_tips_dialog)
        {
            curr_time_for_tips_pause -= Level.game_delta_time;
            if (curr_time_for_tips_pause <= 0f)
            {
                level.StartDialog(Level.DilaogLogic.FAIRY_TIPS);
                start_tips_dialog = false;
                if (level.IsDialogExist(Level.DilaogLogic.FAIRY_TIPS))
                {
                    fairy_tips_dialog_exist = true;
                }
            }
        }

        // While the hero stands in the exit, EXIT overrides any requested state before the state
        // machine runs.
        if (hero_in_exit)
        {
            current_state = HeroAnimStates.EXIT;
            next_state = current_state;

            SetAnimState(next_state);
        }

        // Runs after the overrides above, so it sees them in the same frame.
        ChangeState();

        // Computed after ChangeState, so the STAND countdown reads the value from the previous
        // frame. WorldToViewportPoint gives y from 0 at the bottom of the screen to 1 at the top;
        // a threshold of 0.8 would mean the top fifth.
        if (Camera.mainCamera.WorldToViewportPoint(girl_pos).y > can_see_under_position)
        {
            can_see_under = true;
        }
        else
        {
            can_see_under = false;
        }
    }

    /// <summary>
    /// Повернуть героя в сторону цели
    /// </summary>
    /// <param name="pos">Позиция цели</param>
    /// <param name="is_move_block">Поставить в состояние перемещения блока</param>
    /// <param name="only_rotate">Булевая переменная, указывающая поставить только повернуться или просто выбиарть</param>
    public void SeeAtLevelPoint(Vector3 pos, bool is_move_block, bool only_rotate)
    {
        // Splits the angle into eight sectors 45 wide, centred on multiples of 45. Adding 22.5
        // before truncation makes an angle of 100 give (100 + 22.5) / 45 = 2.72, which is sector
        // 2. A target on the hero's own tile always gives sector 0.
        float angle = DirectionAngle(girl_pos, pos);
        int dir = (int)((angle + 22.5f) / 45f);
        if (CalcColumn(girl_pos.x) == CalcColumn(pos.x) && CalcRow(girl_pos.z) == CalcRow(pos.z)) dir = 0;
    
        int last_rotate_direction = rotate_direction;

        // Together with GetRotateFrameFromDirection, this maps sector k to frame 5·k of the
        // 40-frame strip. For example, sector 2 gives code 5 and frame 10, and sector 0 gives code
        // 8 and frame 0.
        switch (dir)
        {
            case 0: rotate_direction = 8; break;
            case 1: rotate_direction = 1; break;
            case 2: rotate_direction = 5; break;
            case 3: rotate_direction = 2; break;
            case 4: rotate_direction = 6; break;
            case 5: rotate_direction = 3; break;
            case 6: rotate_direction = 7; break;
            case 7: rotate_direction = 4; break;
        }

        // The flags are stored before the early return, so they reflect the latest request even
        // when no turn is needed.
        next_state_move_block = is_move_block;
        only_rotate_hero = only_rotate;

        new_rotate = true;

        // A pure turn toward the facing the hero already has leaves the state as it is.
        if (only_rotate_hero && last_rotate_direction == rotate_direction)
        {
            return;
        }
        // If the hero already shows the target frame of a selection, the turn animation is skipped
        // and the follow-up state is set at once. Otherwise ROTATE_IN_LAND is requested, and
        // new_rotate makes it plan from the current frame.
        if (last_rotate_direction_frame == GetRotateFrameFromDirection(rotate_direction) && !only_rotate)
        {
            SetStateAfterRotate();
        }
        else
        {
            SetAnimState(HeroAnimStates.ROTATE_IN_LAND);
        }
    }

    /// <summary>
    /// Метод обрабатывающий callback при клике по герою
    /// </summary>
    public void OnMouseDown()
    {
        // Clicks are ignored while any object is moving, while mouse reactions are disabled
        // (unless this is the tutorial hero), and during the enter and exit animations.
        if (level.moving_object != null || (Level.disable_mouse_reaction && !hero_for_tutorial)) return;
        if (current_state == HeroAnimStates.ENTER || current_state == HeroAnimStates.EXIT) return;

        // In magic mode a click on the hero applies the level's magic, or plays the refusal sound
        // when the level does not allow it.
        if (Level.magic_mode)
        {
            if (level.can_use_magic)
            {
                level.ApplyMagic();
            }
            else
            {
                Level.sound_control.PlaySound("magic_cant_apply", transform.position);
            }
        }
        else
        {
            // A second click on the already selected hero deselects it.
            if (level.selected_object == gameObject && level.moving_object == null)
            {
                level.selected_object = null;
                SetAnimState(HeroAnimStates.DESELECT);
            }
            else
            {
                // Clears the selection of the blocks through the first block in the list, which
                // needs at least one block.
                if (level.blocks_array.Count > 0)
                {
                    level.blocks_array[0].SetSelectedFalseForAll();
                }

                // Once selected_object is the hero, ChangeState keeps SELECT requested every
                // frame. The previous showing object is replaced by a girl_for_way marker on the
                // hero's tile at ground height y = 0.
                SetAnimState(HeroAnimStates.SELECT);
                Level.mouse_cursor.CursorID = 2;
                level.selected_object = gameObject;
                if (level.showing_object != null)
                {
                    Destroy(level.showing_object);
                }
                level.showing_object = (GameObject)Instantiate(ResLoader.girl_for_way,
                                                       new Vector3(CalcPosX(column), 0f, CalcPosY(row)),
                                                       Quaternion.identity);
                level.type_showing_object = CHARACTER_HERO;
            }
        }
    }

    /// <summary>
    /// Метод обрабатывающий callback когда мышь над героем
    /// </summary>
    void OnMouseOver()
    {
        // Shows cursor 4 while the mouse rests on a hero that is neither selected nor moving,
        // outside magic mode.
        if (Level.magic_mode || level.moving_object == gameObject || level.selected_object == gameObject || (Level.disable_mouse_reaction && !hero_for_tutorial)) return;
        if (current_state == HeroAnimStates.ENTER || current_state == HeroAnimStates.EXIT) return;

        Level.mouse_cursor.CursorID = 4;
    }

    /// <summary>
    /// Метод обрабатывающий callback когда мышь вошла на героя в первый раз
    /// </summary>
    void OnMouseEnter()
    {
        // Unlike OnMouseOver, any selected object, not only the hero, blocks the hover here.
        if (Level.magic_mode || level.moving_object == gameObject || level.selected_object != null || (Level.disable_mouse_reaction && !hero_for_tutorial)) return;
        if (current_state == HeroAnimStates.ENTER || current_state == HeroAnimStates.EXIT) return;

        // The hover request is picked up in STAND, which fades the emission glow in first and
        // switches to MOUSE_OVER only when it is reached.
        SetAnimState(HeroAnimStates.MOUSE_OVER);

        mouse_on_hero = true;
	}

    /// <summary>
    /// Метод обрабатывающий callback когда мышь покинула колайдер героя
    /// </summary>
    void OnMouseExit()
    {
        // While the hero is moving, selected, entering, exiting, turning on the ground or in the
        // block stance, leaving the collider changes nothing, and play_over and mouse_on_hero keep
        // their values.
        if (level.moving_object == gameObject || level.selected_object == gameObject ||
            current_state == HeroAnimStates.ENTER || current_state == HeroAnimStates.EXIT ||
            current_state == HeroAnimStates.ROTATE_IN_LAND || current_state == HeroAnimStates.SELECT_BLOCK_STAND) return;

        play_over = false;
        mouse_on_hero = false;

        // Fades the glow of the standing instance back down; instances of other states are not
        // touched here.
        if (create_hero_main != null)
        {
            ChangeEmmisionColor ecc = (ChangeEmmisionColor)create_hero_main.GetComponentInChildren(typeof(ChangeEmmisionColor));
            ecc.OnMouseExitWithoutCollider();
        }
    }

    /// <summary>
    /// Снять выделение с героя
    /// </summary>
    public void SetSelectedFalse()
    {
        // Does nothing unless the hero is selected and is not the moving object.
        if (level.selected_object == gameObject && level.moving_object != gameObject)
        {
            level.selected_object = null;
            SetAnimState(HeroAnimStates.DESELECT);
        }
    }

    /// <summary>
    /// Coroutine. After _time seconds of WaitForSeconds, which counts scaled Unity time and not
    /// Level.game_delta_time, it forces TELEPORT_IN as both the current and the requested state.
    /// ChangeState then spawns the vanish effect and goes on to TELEPORT_OUT.
    /// </summary>
    private IEnumerator
    WaitAndTeleport(float _time)
    {
        yield return new WaitForSeconds(_time);
        current_state = HeroAnimStates.TELEPORT_IN;
        SetAnimState(HeroAnimStates.TELEPORT_IN);
    }

    /// <summary>
    /// Moves the hero to teleport_pos. Column and row are updated first because CalcPosX and
    /// CalcPosY convert them to world x and z, and the transform is set immediately instead of
    /// waiting for Update. The level then checks the exit or block on the new tile.
    /// </summary>
    private void
    TeleportHeroFinish()
    {
        column = teleport_pos.column;
        row = teleport_pos.row;
        girl_pos.x = CalcPosX(column);
        girl_pos.z = CalcPosY(row);
        transform.position = girl_pos;

        level.CheckHeroInExitOrOnBlock(true);
    }

    /// <summary>
    /// Сказать игроку что он может повернуться
    /// </summary>
    public void SetNeedPlaySelect()
    {
        // In magic mode the block stance will also be held for a timed pause before the hero turns
        // back.
        if (Level.magic_mode)
        {
            pause_after_magic = true;
        }

        need_play_select = true;
    }

    /// <summary>
    /// Coroutine started on entering EXIT. After _time seconds it sets the WIN animation on the
    /// characters found as TYPE_MAGE and TYPE_MERLIN, each only if the level holds it.
    /// </summary>
    private IEnumerator
    WaitAndStartFinishEffect(float _time)
    {
        yield return new WaitForSeconds(_time);
        Vector3 pos = girl_pos;
        pos.y += 200f;

        if (level.mage != null)
        {
            level.FindCharacter(Level.TYPE_MAGE).SetAnimation((int)Character.CharaterAnimState.WIN);
        }
        if (level.merlin != null)
        {
            level.FindCharacter(Level.TYPE_MERLIN).SetAnimation((int)Character.CharaterAnimState.WIN);
        }
    }

    /// <summary>
    /// Сказать только анимацию перемещения блока
    /// </summary>
    public void SetMoveBlockAnim()
    {
        SetAnimState(HeroAnimStates.MOVE_BLOCK);
    }

	/// <summary>
	/// Unlike the other requests, this also sets current_state, so EXIT starts on the next
	/// ChangeState without waiting for the current animation to end.
	/// </summary>
	public void SetExitAfterWin()
	{
		SetAnimState(HeroAnimStates.EXIT);
        current_state = next_state;
	}

    /// <summary>
    /// Only records the request. The case of the current state in ChangeState decides whether and
    /// when current_state follows; it may also reroute or drop the request.
    /// </summary>
    private void SetAnimState(HeroAnimStates state)
    {
        next_state = state;
    }

    private HeroAnimStates last_st;
    private float move_block_time;
    private int last_column;
    private int last_row;

    public List<POINT> path_final;
    public List<Vector2> path_final_vector;
    private int path_count;
    private float move_speed;
    private bool acceleration;
    private float rotate_acceleration;
    private float distance_for_start_rotate;
    private float distance_for_finish_rotate;
    private float min_distance_for_rotate;
    /// <summary>
    /// Distance left to the end of the current move; -1 means it is not known. ChangeState keeps
    /// MOVE requested while it is -1 or above start_deselect_in_move, and MOVE leaves once it lies
    /// between 0 and that threshold.
    /// </summary>
    private float distance_to_finish;
    /// <summary>
    /// Heading code from SetMoveDirection: 1 is +y, 2 is -x, 3 is -y, 4 is +x, 5 is -x+y, 6 is
    /// -x-y, 7 is +x-y and 8 is +x+y. ROTATE_IN_AIR and DESELECT choose their animation from it.
    /// </summary>
    public int move_direction;

    /// <summary>
    /// Destroys the fairy, after calling its Release, along with the life bar, the door instances
    /// and both teleport portals. It rewinds the ENTER door sequence so the next entrance starts by
    /// spawning door_in; the state instances are left to ChangeState.
    /// </summary>
    public void Reset()
    {
        if (create_fairy != null)
        {
            Fairy ff = (Fairy)create_fairy.GetComponent(typeof(Fairy));
            ff.Release();
            Destroy(create_fairy);
        }
        if (create_life_indicator != null)
        {
            Destroy(create_life_indicator);
        }

        if (create_door != null)
        {
            Destroy(create_door);
        }

        if (create_door_out != null)
        {
            Destroy(create_door_out);
        }

        if (create_door_in != null)
        {
            Destroy(create_door_in);
        }

        if (create_portal_teleport_in != null)
        {
            Destroy(create_portal_teleport_in);
        }

        if (create_portal_teleport_out != null)
        {
            Destroy(create_portal_teleport_out);
        }
        enter_state = 0;
    }

    /// <summary>
    /// Per-frame body of the state machine, called from Update. It first applies requests that
    /// follow from Level, then destroys the instances of states that are not current, and then
    /// updates the voice timer and the door chain. Last, it runs the case of the current state,
    /// which creates that state's instance on its first frame and moves current_state on when the
    /// animation ends.
    /// </summary>
    private void ChangeState()
    {
        if (last_st != current_state)
        {
            last_st = current_state;
        }
        // While the hero is the moving object and still far from the path end, MOVE is requested
        // every frame, over any other request.
        if (level.moving_object == gameObject)
        {
            if (distance_to_finish == -1f || distance_to_finish > start_deselect_in_move)
            {
                if (next_state != HeroAnimStates.MOVE)
                {
                    next_state = HeroAnimStates.MOVE;
                }
            }
        }
        // Checked after the move override, so a hero that is both selected and moving gets SELECT
        // requested.
        if (level.selected_object == gameObject && next_state != HeroAnimStates.SELECT)
        {
            next_state = HeroAnimStates.SELECT;
        }


        // Unity's Destroy takes effect at the end of the frame, so an instance of a state left
        // this frame stays visible until then. The instance of the new state is created by its
        // case below.
        if (current_state != HeroAnimStates.STAND && create_hero_main != null)
        {
            Destroy(create_hero_main);
        }
        if (current_state != HeroAnimStates.FIND_EXIT && create_hero_find_exit != null)
        {
            Destroy(create_hero_find_exit);
        }
        if (current_state != HeroAnimStates.SEE_UNDER && create_hero_see_under != null)
        {
            Destroy(create_hero_see_under);
        }
        if (current_state != HeroAnimStates.EXIT && create_hero_exit != null)
        {
            Destroy(create_hero_exit);
        }
        if (current_state != HeroAnimStates.ENTER && create_hero_enter != null)
        {
            Destroy(create_hero_enter);
        }

        if (current_state != HeroAnimStates.STAND_HOLD && create_hero_stand_hold != null)
        {
            Destroy(create_hero_stand_hold);
        }

        // Example: with wait_time_for_voice at 5, the hero must spend just over 5 game seconds
        // outside hover, select, move and deselect before the voice is turned on.
        if (current_state == HeroAnimStates.MOUSE_OVER ||
            current_state == HeroAnimStates.SELECT ||
            current_state == HeroAnimStates.MOVE ||
            current_state == HeroAnimStates.DESELECT)
        {
            Level.play_girl_voice = false;
            curr_wait_time_for_voice = 0f;
        }
        else
        {
            if (curr_wait_time_for_voice > wait_time_for_voice)
            {
                Level.play_girl_voice = true;
            }
            else
            {
                curr_wait_time_for_voice += Level.game_delta_time;
            }
        }

        if (current_state != HeroAnimStates.MOUSE_OVER && create_hero_over != null)
        {
            Destroy(create_hero_over);
        }
        if (current_state != HeroAnimStates.SELECT && create_hero_press != null)
        {
            Destroy(create_hero_press);
        }
        if (current_state != HeroAnimStates.DESELECT && create_hero_deselect != null)
        {
            Destroy(create_hero_deselect);
        }
        if (current_state != HeroAnimStates.MOVE && create_hero_move != null)
        {
            Destroy(create_hero_move);
        }
        if (current_state != HeroAnimStates.TELEPORT_IN && create_hero_teleport_in != null)
        {
            Destroy(create_hero_teleport_in);
        }
        // The exit portal is destroyed together with the appear effect once TELEPORT_OUT is no
        // longer current.
        if (current_state != HeroAnimStates.TELEPORT_OUT && create_hero_teleport_out != null)
        {
            Destroy(create_hero_teleport_out);
            Destroy(create_portal_teleport_out);
        }

        if (current_state != HeroAnimStates.ROTATE_IN_AIR && create_hero_rotate_in_air != null)
        {
            Destroy(create_hero_rotate_in_air);
        }
        // Both ground turn states use the same instance, so switching between them keeps it alive.
        if (current_state != HeroAnimStates.ROTATE_IN_LAND && current_state != HeroAnimStates.ROTATE_ZERO_IN_LAND && create_hero_rotate_in_land != null)
        {
            Destroy(create_hero_rotate_in_land);
        }
        if (current_state != HeroAnimStates.SELECT_BLOCK && create_hero_select_block != null)
        {
            Destroy(create_hero_select_block);
        }
        if (current_state != HeroAnimStates.SELECT_BLOCK_STAND && create_hero_select_block_stand != null)
        {
            Destroy(create_hero_select_block_stand);
        }
        if (current_state != HeroAnimStates.MOVE_BLOCK && create_hero_move_block != null)
        {
            Destroy(create_hero_move_block);
        }

        // Door chain started by ENTER. When the opened door finishes, it is swapped for door_out
        // at girl_pos, which is destroyed when its own animation ends; this runs in every state,
        // so the door can close while the hero stands.
        if (create_door != null)
        {
            AnimatedTexture aniText = (AnimatedTexture)create_door.GetComponentInChildren(typeof(AnimatedTexture));
            if (aniText != null && aniText.IsFinished())
            {
                Destroy(create_door);
                create_door_out = (GameObject)Instantiate(door_out, girl_pos, Quaternion.identity);
            }
        }

        if (create_door_out != null)
        {
            AnimatedTexture aniText = (AnimatedTexture)create_door_out.GetComponentInChildren(typeof(AnimatedTexture));
            if (aniText != null && aniText.IsFinished())
            {
                Destroy(create_door_out);
            }
        }

        // Each case follows the same pattern: if the state's instance is missing, instantiate its
        // prefab at girl_pos as a child of the hero; then watch its animation and set
        // current_state when that animation finishes.
        switch (current_state)
        {
            case HeroAnimStates.TELEPORT_IN:
                {
                    if (create_hero_teleport_in == null)
                    {
                        create_hero_teleport_in = (GameObject)Instantiate(hero_teleport_in, girl_pos, Quaternion.identity);
                        create_hero_teleport_in.transform.parent = transform;

                        Level.sound_control.PlaySound("magic_apply_teleport", girl_pos);
                    }
                    // When the vanish effect ends, TELEPORT_OUT becomes current in the same frame,
                    // and its case runs on the next frame.
                    if (create_hero_teleport_in != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_teleport_in.GetComponentInChildren(typeof(AnimatedTexture));
                        if (aniText != null && aniText.IsFinished())
                        {
                            next_state = HeroAnimStates.TELEPORT_OUT;
                            current_state = next_state;
                        }
                    }
                }
                break;

            case HeroAnimStates.TELEPORT_OUT:
                {
                    if (create_hero_teleport_out == null)
                    {
                        // The hero is moved before the portal and effect are spawned, so both
                        // appear at the destination. Every texture of the appear effect gets a
                        // paused_before_start of 0.3.
                        TeleportHeroFinish();

                        create_portal_teleport_out = (GameObject)Instantiate(portal_teleport_out, girl_pos + teleport_portal_offset, Quaternion.identity);
                        create_hero_teleport_out = (GameObject)Instantiate(hero_teleport_out, girl_pos, Quaternion.identity);
                        create_hero_teleport_out.transform.parent = transform;

                        foreach (AnimatedTexture a_t in create_hero_teleport_out.GetComponentsInChildren<AnimatedTexture>())
                        {
                            a_t.paused_before_start = 0.3f;
                        }
                    }
                    if (create_hero_teleport_out != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_teleport_out.GetComponentInChildren(typeof(AnimatedTexture));
                        if (aniText != null && aniText.IsFinished())
                        {
                            next_state = HeroAnimStates.STAND;
                            current_state = next_state;
                        }
                    }
                }
                break;

            case HeroAnimStates.STAND:
                {
                    if (create_hero_main == null)
                    {
                        create_hero_main = (GameObject)Instantiate(hero_main, girl_pos, Quaternion.identity);
                        create_hero_main.transform.parent = transform;
                    }

					// Entering STAND clears the speed-up guard, so the next hover or hold instance
					// can be accelerated again.
					fps_acceleration = false;

                    if (create_hero_main != null)
                    {
                        ChangeEmmisionColor ecc = (ChangeEmmisionColor)create_hero_main.GetComponentInChildren(typeof(ChangeEmmisionColor));
                        
                        ecc.OnePath = false;
                        
                        // Repeat hover: counts over_pause_time down, then fades the glow out. Once
                        // the standard colour is reached it re-enters MOUSE_OVER and saves the
                        // colour for the new instance.
                        if (play_over)
                        {
                            over_pause_time -= Level.game_delta_time;
                            if (over_pause_time <= 0f)
                            {
                                ecc.OnMouseExitWithoutCollider();

                                if (ecc.IsStandartTrue())
                                {
                                    next_state = HeroAnimStates.MOUSE_OVER;
                                    current_state = next_state;
                                    save_emission_color = ecc.GetCurrentEmissionColor();
                                }
                            }
                        }
                        else
                        {
                            // Hover request: the glow is faded in first, and MOUSE_OVER becomes
                            // current only when the emission colour is reached. That colour is
                            // saved for MOUSE_OVER to continue from.
                            if (next_state == HeroAnimStates.MOUSE_OVER)
                            {
                                ecc.OnMouseOverWithoutCollider();
                                if (ecc.IsEmissionTrue())
                                {
                                    play_over = false;
                                    current_state = next_state;
                                    save_emission_color = ecc.GetCurrentEmissionColor();
                                }
                            }
                            else
                            {
                                // Idle: any mouse movement restarts the hold countdown at a random
                                // whole number of seconds between the min and the max, with the
                                // max excluded.
                                ecc.OnMouseExitWithoutCollider();

                                if (last_mouse_pos != Input.mousePosition)
                                {
                                    last_mouse_pos = Input.mousePosition;
                                    cur_time_for_hold = UnityEngine.Random.Range(random_animation_hold_time_min, random_animation_hold_time_max);
                                }
                                else
                                {
                                    cur_time_for_hold -= Level.game_delta_time;
                                    // When the countdown runs out, the first AnimatedTexture under
                                    // the hero is told to wait for its end. STAND_HOLD is
                                    // requested only after that texture reports finished, and
                                    // WaitEnd is cleared again at that point.
                                    if (cur_time_for_hold <= 0f)
                                    {
                                        AnimatedTexture a_t = (AnimatedTexture)GetComponentInChildren(typeof(AnimatedTexture));
                                        
                                        a_t.WaitEnd = true;
                                        
                                        if (a_t.IsFinished())
                                        {
                                            a_t.WaitEnd = false; 
                                            next_state = HeroAnimStates.STAND_HOLD;
                                            cur_time_for_hold = UnityEngine.Random.Range(random_animation_hold_time_min, random_animation_hold_time_max);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The find_exit flag is consumed here even on level 1 of pack 1, where
                    // FIND_EXIT is not played.
                    if (Level.find_exit)
                    {
                        Level.find_exit = false;
                        if (level.level_num != 1 || level.pack_num != 1)
                        {
                            next_state = HeroAnimStates.FIND_EXIT;
                        }
                    }

                    // The see-under countdown runs only while the hero is high on the screen,
                    // using the value Update set on the previous frame.
                    if (can_see_under)
                    {
                        wait_time_for_see_under_curr -= Level.game_delta_time;
                        if (wait_time_for_see_under_curr <= 0f)
                        {
                            next_state = HeroAnimStates.SEE_UNDER;
                        }
                    }

                    // Any pending request other than MOUSE_OVER switches at once, including
                    // STAND_HOLD and SEE_UNDER set just above. MOUSE_OVER waits for the glow
                    // branch.
                    if (current_state != next_state && next_state != HeroAnimStates.MOUSE_OVER)
                    {
                        play_over = false;
                        
                        current_state = next_state;
                    }
                }
                break;

            case HeroAnimStates.SEE_UNDER:
                {
                    if (create_hero_see_under == null)
                    {
                        create_hero_see_under = (GameObject)Instantiate(hero_see_under, girl_pos, Quaternion.identity);
                        create_hero_see_under.transform.parent = transform;
                    }
                    if (create_hero_see_under != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_see_under.GetComponentInChildren(typeof(AnimatedTexture));
                        // After the look ends, the countdown is rerolled; Random.Range on floats
                        // can return both the min and the max.
                        if (aniText != null && aniText.IsFinished())
                        {
                            next_state = HeroAnimStates.STAND;
                            current_state = next_state;

                            wait_time_for_see_under_curr = UnityEngine.Random.Range(wait_time_for_see_under_min, wait_time_for_see_under_max);
                        }
                    }
                }
                break;

            case HeroAnimStates.FIND_EXIT:
                {
                    if (create_hero_find_exit == null)
                    {
                        create_hero_find_exit = (GameObject)Instantiate(hero_find_exit, girl_pos, Quaternion.identity);
                        create_hero_find_exit.transform.parent = transform;
                        Level.sound_control.PlaySound("hero_find_exit", girl_pos);
                    }
                    if (create_hero_find_exit != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_find_exit.GetComponentInChildren(typeof(AnimatedTexture));
                        if (aniText != null && aniText.IsFinished())
                        {
                            next_state = HeroAnimStates.STAND;
                            current_state = next_state;
                        }
                        // A move request cuts the find-exit animation short.
                        if (next_state == HeroAnimStates.MOVE)
                        {
                            current_state = next_state;
                        }
                    }
                }
                break;

            case HeroAnimStates.EXIT:
                {
                    // On entering EXIT, the life bar's faders are hidden at once and the exit
                    // sound plays. The coroutine for the characters' win animations is started
                    // with a 0.5 second delay.
                    if (create_hero_exit == null)
                    {
                        create_hero_exit = (GameObject)Instantiate(hero_exit, girl_pos, Quaternion.identity);
                        create_hero_exit.transform.parent = transform;
                        if (create_life_indicator != null)
                        {
                            FadeController[] fcs = create_life_indicator.GetComponentsInChildren<FadeController>();

                            foreach (FadeController fc in fcs)
                            {
                                fc.Hide(0f);
                            }
                        }

                        Level.sound_control.PlaySound("hero_exit", girl_pos);

                        StartCoroutine(WaitAndStartFinishEffect(0.5f));
                    }
                    if (create_hero_exit != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_exit.GetComponentInChildren(typeof(AnimatedTexture));
                        // When the exit animation ends the hero goes to NONE. NONE has no case and
                        // no instance, so the cleanup above removes the remaining state objects.
                        if (aniText != null && aniText.IsFinished())
                        {
                            next_state = HeroAnimStates.NONE;
                            current_state = next_state;
                        }
                    }
                }
                break;
            case HeroAnimStates.ENTER:
                {

                    // The entering hero is spawned only at the end of the door sequence; until
                    // then, enter_state advances one step each time a door animation completes.
                    if (create_hero_enter == null)
                    {
                        switch (enter_state)
                        {
                            case 0:
                                if (create_door_in == null)
                                {
                                    create_door_in = (GameObject)Instantiate(door_in, girl_pos, Quaternion.identity);
                                    
                                    enter_state = 1;
                                }
                                break;

                            case 1:
                                if (create_door_in != null)
                                {
                                    AnimatedTexture aniText = (AnimatedTexture)create_door_in.GetComponentInChildren(typeof(AnimatedTexture));
                                    if (aniText != null && aniText.IsFinished())
                                    {
                                        Destroy(create_door_in);

                                        create_door = (GameObject)Instantiate(door, girl_pos, Quaternion.identity);

                                        // The door prefab's Block and AnimationControl components
                                        // are disabled, so only step 2 below drives its textures;
                                        // the Block is also flagged as the hero's door.
                                        Block b = (Block)create_door.GetComponent(typeof(Block));
                                        if (b != null)
                                        {
                                            b.hero_door = true;
                                            b.enabled = false; 
                                        }

                                        foreach (AnimationControl ac in create_door.GetComponentsInChildren(typeof(AnimationControl)))
                                        {
                                            ac.enabled = false; 
                                        }


                                        enter_state = 2;
                                    }
                                }
                                break;

                            case 2:

                                if (create_door != null)
                                {
                                    // Starts every door texture that is not playing. The open
                                    // sound is tied to the first texture, so it plays once per
                                    // start.
                                    Component[] aniText_array = create_door.GetComponentsInChildren(typeof(AnimatedTexture));
                                    for (int i = 0; i < aniText_array.Length; i++)
                                    {
                                        AnimatedTexture a_t = (AnimatedTexture)aniText_array[i];
                                        if (!a_t.IsPlaying())
                                        {
                                            a_t.Play();
                                            if (i == 0)
                                            {
                                                Level.sound_control.PlaySound("door_open", transform.position);
                                            }
                                        }

                                        // The hero appears once a non-looping 16-cell door texture
                                        // is past frame 4. After create_hero_enter is set, the
                                        // enclosing check fails on later frames, which ends the
                                        // door sequence for this entrance; enter_state goes back
                                        // to 0 for the next one.
                                        if (!a_t.loop && a_t.total_cells == 16 && a_t.Frame > 4)
                                        {
                                            create_hero_enter = (GameObject)Instantiate(hero_enter, girl_pos, Quaternion.identity);
                                            create_hero_enter.transform.parent = transform;
                                            enter_state = 0;
                                            if (i == 0)
                                            {
                                                Level.sound_control.PlaySound("hero_appear", girl_pos);
                                                Level.sound_control.PlaySound("door_close", transform.position);
                                            }
                                        }
                                    }
                                }
                                break;

                            default: break;
                        }
                    }
                    

                    // When the entering hero finishes, STAND becomes current and the Tutorial
                    // component on the level object is told to start, so that object must carry a
                    // Tutorial.
                    if (create_hero_enter != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_enter.GetComponentInChildren(typeof(AnimatedTexture));   
                        if (aniText != null && aniText.IsFinished())
                        {
                            next_state = HeroAnimStates.STAND;
                            current_state = next_state;

                            Tutorial tutorial = (Tutorial)level.gameObject.GetComponent(typeof(Tutorial));
                            tutorial.start_tutorial = true;
                        }
                    }
                }
                break;

            case HeroAnimStates.STAND_HOLD:
                {
                    if (create_hero_stand_hold == null)
                    {
                        create_hero_stand_hold = (GameObject)Instantiate(hero_stand_hold, girl_pos, Quaternion.identity);
						create_hero_stand_hold.transform.parent = transform;

						// Random.Range(2, 6) gives 2 to 5. Pose 2 plays as three phases (animation
						// 1, then 2, then 1 reversed), tracked by hold_anim_state 1 to 3; poses 3
						// to 5 play animation ran once, starting at hold_anim_state 3.
						int ran = UnityEngine.Random.Range(2, 6);

                        hold_anim_state = 1;

                        foreach (AnimationControl ac in create_hero_stand_hold.GetComponentsInChildren(typeof(AnimationControl)))
                        {
							if (ran == 2)
							{
								hold_anim_state = 1;
								ac.SetAnimation(1);
							}
							else
							{
								hold_anim_state = 3;
								ac.SetAnimation(ran);
							}
                        }

                        // The pose sound plays only when the hero's viewport y lies between 0 and
                        // 1, that is, when the hero is on screen vertically.
                        Vector3 vvv = Camera.mainCamera.WorldToViewportPoint(girl_pos);
                    
                        if (vvv.y >= 0 && vvv.y <= 1f)
                        {
                            switch (ran)
                            {
                                case 2: Level.sound_control.PlaySound("hero_hold_change_pose", girl_pos);
                                    break;

                                case 3: Level.sound_control.PlaySound("hero_hold_look_round", girl_pos);
                                    break;
                                    
								case 4: Level.sound_control.PlaySound("hero_hold_look_round", girl_pos);
									break;

								case 5: Level.sound_control.PlaySound("hero_hold_wave_wand", girl_pos);
									break;
                            }
                        }

						fps_acceleration = false;
                    }

                    if (create_hero_stand_hold != null)
                    {
                        // A pending move sets level.pause_for_rotate, which ROTATE_IN_AIR clears
                        // when its turn ends.
                        if (next_state == HeroAnimStates.MOVE)
                        {
                            level.pause_for_rotate = true;
                        }

                        AnimationControl ac = (AnimationControl)create_hero_stand_hold.GetComponentInChildren(typeof(AnimationControl));
                        
                        if (ac.IsCurrentAnimationFinished())
                        {
                            // Phase 1 ends by switching every control to animation 2. Phase 2 ends
                            // by reversing the textures and replaying animation 1, which brings
                            // the pose back.
                            if (hold_anim_state == 1)
                            {
                                hold_anim_state++;
                               
                                foreach(AnimationControl c_ac in create_hero_stand_hold.GetComponentsInChildren(typeof(AnimationControl)))
                                {
                                    c_ac.SetAnimation(2);
                                }
                            }
                            else if (hold_anim_state == 2)
                            {
                                hold_anim_state++;

                                foreach (AnimatedTexture a_t in create_hero_stand_hold.GetComponentsInChildren(typeof(AnimatedTexture)))
                                {
                                    a_t.reverse = true;
                                }

                                foreach (AnimationControl c_ac in create_hero_stand_hold.GetComponentsInChildren(typeof(AnimationControl)))
                                {
                                    c_ac.SetAnimation(1);
                                }

                                Level.sound_control.PlaySound("hero_hold_change_pose_back", girl_pos);
                            }
                            else if (hold_anim_state == 3)
                            {
                                if (next_state == HeroAnimStates.STAND_HOLD)
                                {
                                    next_state = HeroAnimStates.STAND;
                                }
                                if (next_state == HeroAnimStates.MOVE)
                                {
                                    current_state = HeroAnimStates.ROTATE_IN_AIR;
                                }
                                else
                                {
                                    current_state = next_state;
                                }
                            }

                            // When a phase ends with a select or move pending, the frame rate of
                            // the hold textures is multiplied by six, for example 12 fps becomes
                            // 72. fps_acceleration prevents a second multiplication.
                            if (next_state == HeroAnimStates.SELECT ||
                                next_state == HeroAnimStates.MOVE)
                            {
                                if (!fps_acceleration)
                                {
                                    foreach (AnimatedTexture a_t in create_hero_stand_hold.GetComponentsInChildren(typeof(AnimatedTexture)))
                                    {
										a_t.fps *= 6;
                                    }
									
									fps_acceleration = true;
                                }
                            }
                        }
                    }
                }
                break;

            case HeroAnimStates.MOUSE_OVER:
                {
                    if (create_hero_over == null)
                    {
                        create_hero_over = (GameObject)Instantiate(hero_over, girl_pos, Quaternion.identity);
                        create_hero_over.transform.parent = transform;

                        if (mouse_on_hero)
                        {
                            play_over = true;
                        }

                        // Random.Range(2, 4) on ints yields 2 or 3 seconds before a repeat hover.
                        // rr picks animation 1, 2 or 3, and the sound that goes with it.
                        over_pause_time = UnityEngine.Random.Range(2, 4);
                        
                        Component[] ac_array = create_hero_over.GetComponentsInChildren(typeof(AnimationControl));
                        int rr = UnityEngine.Random.Range(1, 4);
                        for (int i = 0; i < ac_array.Length; i++)
                        {
                            AnimationControl ac = (AnimationControl)ac_array[i];
                            ac.SetAnimation(rr);
                        }
                        switch (rr)
                        {
                            case 1: Level.sound_control.PlaySound("hero_over_confuse", girl_pos);
                                break;

                            case 2: Level.sound_control.PlaySound("hero_over_laugh", girl_pos);
                                break;

                            case 3: Level.sound_control.PlaySound("hero_hold_wave_wand", girl_pos);
                                break;
                        }

						fps_acceleration = false;

                        // The saved glow colour is applied, so the hover instance starts at the
                        // colour the standing instance reached.
                        ChangeEmmisionColor ecc = (ChangeEmmisionColor)create_hero_over.GetComponentInChildren(typeof(ChangeEmmisionColor));
                        if (ecc != null)
                        {
                            ecc.emission_color = save_emission_color;
                            ecc.SetCurrentColorToEmission();
                        }
                    }

                    if (create_hero_over != null)
                    {
                        if (next_state == HeroAnimStates.MOVE)
                        {
                            level.pause_for_rotate = true;
                        }

                        AnimatedTexture aniText = (AnimatedTexture)create_hero_over.GetComponentInChildren(typeof(AnimatedTexture));
                        if (aniText.IsFinished())
                        {
                            // At the end of the hover, a leftover MOUSE_OVER request becomes
                            // STAND. play_over stays set, so STAND replays the hover after
                            // over_pause_time unless the mouse has left.
                            if (next_state == HeroAnimStates.MOUSE_OVER || next_state == HeroAnimStates.STAND)
                            {
                                next_state = HeroAnimStates.STAND;
                            }
                            if (next_state == HeroAnimStates.MOVE)
                            {
                                current_state = HeroAnimStates.ROTATE_IN_AIR;
                            }
                            else
                            {
                                current_state = next_state;
                            }
                        }

                        // Unlike STAND_HOLD, the sixfold speed-up here applies on the frame the
                        // select or move is requested, not when the animation ends.
                        if (next_state == HeroAnimStates.SELECT ||
                           next_state == HeroAnimStates.MOVE)
                        {
                            if (!fps_acceleration)
                            {
                                foreach (AnimatedTexture a_t in create_hero_over.GetComponentsInChildren(typeof(AnimatedTexture)))
                                {
                                    a_t.fps *= 6;
                                }
                                fps_acceleration = true;
                            }
                        }
                    }
                }
                break;

            case HeroAnimStates.SELECT:
                {
                    if (create_hero_press == null)
                    {
                        create_hero_press = (GameObject)Instantiate(hero_press, girl_pos, Quaternion.identity);
                        create_hero_press.transform.parent = transform;
                        Level.sound_control.PlaySound("hero_select", girl_pos);

                        foreach (AnimationControl ac in create_hero_press.GetComponentsInChildren(typeof(AnimationControl)))
                        {
                            ac.SetAnimation(1);
                        }

						fps_acceleration = false;
                    }
                    if (create_hero_press != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_press.GetComponentInChildren(typeof(AnimatedTexture));
                        // Press loop: animations 1 and 3 are followed by 2. When 2 ends, 3 is
                        // chosen with random_animation_3_press_percent percent chance (25 covers
                        // 25 of the values 0 to 99); otherwise 2 is replayed.
                        if (aniText != null && aniText.IsFinished())
                        {
                            AnimationControl aniCont = (AnimationControl)create_hero_press.GetComponentInChildren(typeof(AnimationControl));
                            if (aniCont.GetAnimationNum() == 1 || aniCont.GetAnimationNum() == 3)
                            {
                                foreach (AnimationControl ac in create_hero_press.GetComponentsInChildren(typeof(AnimationControl)))
                                {
                                    ac.SetAnimation(2);
                                }
                            }
                            else if (aniCont.GetAnimationNum() == 2)
                            {
                                if (UnityEngine.Random.Range(0, 100) < random_animation_3_press_percent)
                                {
                                    foreach (AnimationControl ac in create_hero_press.GetComponentsInChildren(typeof(AnimationControl)))
                                    {
                                        ac.SetAnimation(3);
                                    }
                                }
                                else
                                {
                                    aniText.Play();
                                }
                            }
                        }
                    }
                    // Runs every frame. Because ChangeState keeps SELECT requested while the hero
                    // is selected, SELECT is left only after deselection or a move. Any other
                    // request, including a ground turn, goes through DESELECT with animation 1,
                    // and a move goes through ROTATE_IN_AIR with the level paused.
                    if (next_state == HeroAnimStates.ROTATE_IN_LAND ||
                        (next_state != HeroAnimStates.SELECT && next_state != HeroAnimStates.MOVE))
                    {
                        current_state = HeroAnimStates.DESELECT;
                        deselect_anim = 1;
                    }
                    else if (next_state == HeroAnimStates.MOVE)
                    {
                        level.pause_for_rotate = true;
                        current_state = HeroAnimStates.ROTATE_IN_AIR;
                    }
                    else
                    {
                        current_state = next_state;
                    }
                }
                break;

            case HeroAnimStates.ROTATE_IN_AIR:
                {
                    if (create_hero_rotate_in_air == null)
                    {
                        create_hero_rotate_in_air = (GameObject)Instantiate(hero_rotate_in_air, girl_pos, Quaternion.identity);
                        create_hero_rotate_in_air.transform.parent = transform;
                        // MoveHero is called before the texture setup, so the switch reads
                        // move_direction as it stands after that call. Headings 1 to 4 set a frame
                        // range: heading 2 plays start 26 for 4 cells, then start 0 for 7 cells
                        // through the second leg. Other headings keep the prefab's range.
                        this.MoveHero();
                        foreach (AnimatedTexture a_t in create_hero_rotate_in_air.GetComponentsInChildren(typeof(AnimatedTexture)))
                        {
                            switch (move_direction)
                            {
                                case 1:
                                    a_t.start_frame = 26;
                                    a_t.total_cells = 4;
                                    this.anim_throught_zero = false;
                                    break;
                                case 2:
                                    a_t.start_frame = 26;
                                    a_t.total_cells = 4;
                                    this.anim_throught_zero = true;
                                    this.start_frame_2 = 0;
                                    this.frame_count_2 = 7;
                                    this.reverse_2 = false;
                                    break;
                                case 3:
                                    a_t.start_frame = 14;
                                    a_t.reverse = true;
                                    a_t.total_cells = 12;
                                    this.anim_throught_zero = false;
                                    break;
                                case 4:
                                    a_t.start_frame = 22;
                                    a_t.reverse = true;
                                    a_t.total_cells = 4;
                                    this.anim_throught_zero = false;
                                    break;
                            }
                            a_t.Play();
                        }
                    }
                    if (create_hero_rotate_in_air != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_rotate_in_air.GetComponentInChildren(typeof(AnimatedTexture));
                        if (aniText != null && aniText.IsFinished())
                        {
                            // If a second leg is pending it is played next. Otherwise the
                            // requested state, which is MOVE when this state was entered, becomes
                            // current and the level's turn pause is lifted.
                            if (this.anim_throught_zero == true)
                            {
                                foreach (AnimatedTexture a_t in create_hero_rotate_in_air.GetComponentsInChildren(typeof(AnimatedTexture)))
                                {
                                    if (a_t != null)
                                    {
                                        a_t.start_frame = start_frame_2;
                                        a_t.total_cells = frame_count_2;
                                        a_t.reverse = reverse_2;
                                        a_t.Play();
                                    }
                                }
                                this.anim_throught_zero = false;
                            }
                            else
                            {
                                current_state = next_state;
                                level.pause_for_rotate = false;
                            }
                        }
                    }
                }
                break;

            case HeroAnimStates.ROTATE_IN_LAND:
                {
                    if (create_hero_rotate_in_land == null)
                    {
                        create_hero_rotate_in_land = (GameObject)Instantiate(hero_rotate_in_land, girl_pos, Quaternion.identity);
                        create_hero_rotate_in_land.transform.parent = transform;
                    }

                    // Plans the turn on the 40-frame strip from the frame the hero faces to the
                    // target frame, taking the shorter way. A gap of at most 20 frames is played
                    // directly, and a larger gap wraps through frame 0/40 in two legs. start_frame
                    // is always the lower end of a leg, and reverse sets the direction.
                    if (new_rotate)
                    {
                        foreach (AnimatedTexture a_t in create_hero_rotate_in_land.GetComponentsInChildren(typeof(AnimatedTexture)))
                        {
                            int from_to = last_rotate_direction_frame;
                            int to_from = GetRotateFrameFromDirection(rotate_direction);

                            // Example: from 10 to 20 plays start 10 for 10 cells forward. From 5
                            // to 35 the gap is 30, so the first leg plays start 0 for 5 cells
                            // reversed, and the second plays start 35 for 5 cells reversed.
                            if (from_to < to_from)
                            {
                                if (to_from - from_to <= 20)
                                {
                                    a_t.start_frame = from_to;
                                    a_t.total_cells = to_from - from_to;
                                    a_t.reverse = false;
                                    this.anim_throught_zero = false;
                                }
                                else
                                {
                                    a_t.start_frame = 0;
                                    a_t.total_cells = from_to;
                                    a_t.reverse = true;
                                    this.anim_throught_zero = true;
                                    this.start_frame_2 = to_from;
                                    this.frame_count_2 = 40 - to_from;
                                    this.reverse_2 = true;
                                }
                            }
                            // Example: from 20 to 10 plays start 10 for 10 cells reversed. From 35
                            // to 5 the first leg plays start 35 for 5 cells forward, and the
                            // second plays start 0 for 5 cells forward.
                            if (from_to >= to_from)
                            {
                                if (from_to - to_from <= 20)
                                {
                                    a_t.start_frame = to_from;
                                    a_t.total_cells = from_to - to_from;
                                    a_t.reverse = true;
                                    this.anim_throught_zero = false;
                                }
                                else
                                {
                                    a_t.start_frame = from_to;
                                    a_t.total_cells = 40 - from_to;
                                    a_t.reverse = false;
                                    this.anim_throught_zero = true;
                                    this.start_frame_2 = 0;
                                    this.frame_count_2 = to_from;
                                    this.reverse_2 = false;
                                }
                            }
                            // A wrap that ends exactly on frame 0, such as 35 to 0, leaves an
                            // empty second leg, so that leg is dropped.
                            if (frame_count_2 == 0)
                            {
                                this.anim_throught_zero = false;
                            }

                            a_t.Play();
                            new_rotate = false;
                        }
                    }

                    if (create_hero_rotate_in_land != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_rotate_in_land.GetComponentInChildren(typeof(AnimatedTexture));
                        // Records the frame shown each frame, so a new SeeAtLevelPoint during this
                        // turn plans from where the hero really is.
                        last_rotate_direction_frame = aniText.TextureFrame();
                        if (aniText != null && aniText.IsFinished())
                        {
                            if (this.anim_throught_zero == true)
                            {
                                foreach (AnimatedTexture a_t in create_hero_rotate_in_land.GetComponentsInChildren(typeof(AnimatedTexture)))
                                {
                                    if (a_t != null)
                                    {
                                        a_t.start_frame = start_frame_2;
                                        a_t.total_cells = frame_count_2;
                                        a_t.reverse = reverse_2;
                                        a_t.Play();
                                    }
                                }
                                this.anim_throught_zero = false;
                            }
                            else
                            {
                                // After the last leg, SetStateAfterRotate picks the block stance,
                                // the block push or the pending request.
                                SetStateAfterRotate();
                            }
                        }
                    }
                }
                break;

            case HeroAnimStates.ROTATE_ZERO_IN_LAND:
                {
                    if (create_hero_rotate_in_land == null)
                    {
                        create_hero_rotate_in_land = (GameObject)Instantiate(hero_rotate_in_land, girl_pos, Quaternion.identity);
                        create_hero_rotate_in_land.transform.parent = transform;

                        foreach (AnimatedTexture a_t in create_hero_rotate_in_land.GetComponentsInChildren<AnimatedTexture>())
                        {
                            if (a_t != null)
                            {
                                // Turns back to frame 0 by the shorter way from the frame of
                                // rotate_direction. Frames 5, 10 and 15 play reversed down to 0;
                                // frames 20 to 35 play forward up to 40; code 8 is already at 0
                                // and plays one cell. Example: code 3 faces frame 25 and plays 15
                                // cells from 25.
                                switch (rotate_direction)
                                {
                                    case 1:
                                        a_t.start_frame = 0;
                                        a_t.reverse = true;
                                        a_t.total_cells = 5;
                                        break;
                                    case 2:
                                        a_t.start_frame = 0;
                                        a_t.reverse = true;
                                        a_t.total_cells = 15;
                                        break;
                                    case 3:
                                        a_t.start_frame = 25;
                                        a_t.total_cells = 15;
                                        break;
                                    case 4:
                                        a_t.start_frame = 35;
                                        a_t.total_cells = 5;
                                        break;
                                    case 5:
                                        a_t.start_frame = 0;
                                        a_t.total_cells = 10;
                                        a_t.reverse = true;
                                        break;
                                    case 6:
                                        a_t.start_frame = 20;
                                        a_t.reverse = false;
                                        a_t.total_cells = 20;
                                        break;
                                    case 7:
                                        a_t.start_frame = 30;
                                        a_t.reverse = false;
                                        a_t.total_cells = 10;
                                        break;
                                    case 8:
                                        a_t.start_frame = 0;
                                        a_t.reverse = false;
                                        a_t.total_cells = 1;
                                        break;
                                }
                                a_t.Play();
                            }
                        }
                        last_rotate_direction_frame = 0;
                    }
                    if (create_hero_rotate_in_land != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_rotate_in_land.GetComponentInChildren(typeof(AnimatedTexture));
                        // When the turn back ends, the hero stands with STAND requested.
                        if (aniText != null && aniText.IsFinished())
                        {
                            next_state = HeroAnimStates.STAND;
                            current_state = HeroAnimStates.STAND;
                            if (next_state == HeroAnimStates.ROTATE_IN_LAND)
                            {
                                next_state = current_state;
                            }
                        }
                    }
                }
                break;

            case HeroAnimStates.SELECT_BLOCK:
                {
                    if (create_hero_select_block == null)
                    {
                        // Starting the block stance consumes the select request and cancels any
                        // pending post-move pause.
                        need_play_select = false;
                        pause_after_move_block = false;

                        create_hero_select_block = (GameObject)Instantiate(hero_select_block, girl_pos, Quaternion.identity);
                        create_hero_select_block.transform.parent = transform;
                        foreach (AnimationControl ac in create_hero_select_block.GetComponentsInChildren<AnimationControl>())
                        {
                            if (ac)
                            {
                                // Combined with SeeAtLevelPoint's sector table, this gives
                                // animation k for sectors 1 to 7 and animation 8 for sector 0.
                                // Each continue only moves on to the next AnimationControl.
                                switch (rotate_direction)
                                {
                                    case 1: ac.SetAnimation(1);
                                        continue;
                                    case 2: ac.SetAnimation(3);
                                        continue;
                                    case 3: ac.SetAnimation(5);
                                        continue;
                                    case 4: ac.SetAnimation(7);
                                        continue;
                                    case 5: ac.SetAnimation(2);
                                        continue;
                                    case 6: ac.SetAnimation(4);
                                        continue;
                                    case 7: ac.SetAnimation(6);
                                        continue;
                                    case 8: ac.SetAnimation(8);
                                        continue;
                                }
                            }
                        }
                        last_rotate_direction_frame = GetRotateFrameFromDirection(rotate_direction);
                    }
                    // Any request outside the block states and the ground turn makes the hero turn
                    // back to the front. A turn or block-push request switches at once; otherwise
                    // the stance settles into SELECT_BLOCK_STAND when its animation ends.
                    if (next_state != HeroAnimStates.SELECT_BLOCK_STAND &&
                        next_state != HeroAnimStates.SELECT_BLOCK &&
                        next_state != HeroAnimStates.ROTATE_IN_LAND &&
                        next_state != HeroAnimStates.MOVE_BLOCK)
                    {
                        current_state = HeroAnimStates.ROTATE_ZERO_IN_LAND;
                        last_rotate_direction_frame = 0;
                    }
                    if (next_state == HeroAnimStates.ROTATE_IN_LAND || next_state == HeroAnimStates.MOVE_BLOCK)
                    {
                        current_state = next_state;
                    }
                    if (create_hero_select_block != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_select_block.GetComponentInChildren(typeof(AnimatedTexture));
                        if (aniText.IsFinished())
                        {
                            if (next_state == HeroAnimStates.SELECT_BLOCK || next_state == HeroAnimStates.SELECT_BLOCK_STAND)
                            {
                                next_state = HeroAnimStates.SELECT_BLOCK_STAND;
                                current_state = next_state;
                            }
                        }
                    }
                }
                break;

            case HeroAnimStates.SELECT_BLOCK_STAND:
                {
                    if (create_hero_select_block_stand == null)
                    {
                        create_hero_select_block_stand = (GameObject)Instantiate(hero_select_block_stand, girl_pos, Quaternion.identity);
                        create_hero_select_block_stand.transform.parent = transform;
                        foreach (AnimationControl ac in create_hero_select_block_stand.GetComponentsInChildren(typeof(AnimationControl)))
                        {
                            if (ac)
                            {
                                switch (rotate_direction)
                                {
                                    case 1: ac.SetAnimation(1);
                                        continue;
                                    case 2: ac.SetAnimation(3);
                                        continue;
                                    case 3: ac.SetAnimation(5);
                                        continue;
                                    case 4: ac.SetAnimation(7);
                                        continue;
                                    case 5: ac.SetAnimation(2);
                                        continue;
                                    case 6: ac.SetAnimation(4);
                                        continue;
                                    case 7: ac.SetAnimation(6);
                                        continue;
                                    case 8: ac.SetAnimation(8);
                                        continue;
                                }
                            }
                        }
                        last_rotate_direction_frame = GetRotateFrameFromDirection(rotate_direction);
                    }
                    // After a block push or magic, the stance is held until the countdown runs out
                    // or find_exit is raised; then the hero turns back to the front and the pause
                    // is reloaded. During the pause, requests for SELECT_BLOCK, SELECT_BLOCK_STAND
                    // or a ground turn are followed, and any other request, MOVE_BLOCK included,
                    // makes the hero turn back.
                    if (pause_after_move_block || pause_after_magic)
                    {
                        curr_pause_after_block_move_time -= Level.game_delta_time;
                        if (curr_pause_after_block_move_time <= 0f || Level.find_exit)
                        {
                            next_state = HeroAnimStates.ROTATE_ZERO_IN_LAND;
                            current_state = HeroAnimStates.ROTATE_ZERO_IN_LAND;
                            last_rotate_direction_frame = 0;
                            pause_after_move_block = false;
                            pause_after_magic = false;
                            curr_pause_after_block_move_time = pause_after_block_move_time;
                        }
                        if (next_state != HeroAnimStates.SELECT_BLOCK_STAND &&
                        next_state != HeroAnimStates.ROTATE_IN_LAND &&
                        next_state != HeroAnimStates.SELECT_BLOCK)
                        {
                            current_state = HeroAnimStates.ROTATE_ZERO_IN_LAND;
                            last_rotate_direction_frame = 0;
                        }
                        else
                        {
                            current_state = next_state;
                        }
                    }
                    else
                    {
                        // Without a pause, a ground turn or block-push request is followed, and
                        // anything outside the block states makes the hero turn back to the front.
                        if (next_state != HeroAnimStates.SELECT_BLOCK_STAND &&
                        next_state != HeroAnimStates.ROTATE_IN_LAND &&
                        next_state != HeroAnimStates.MOVE_BLOCK)
                        {
                            current_state = HeroAnimStates.ROTATE_ZERO_IN_LAND;
                            last_rotate_direction_frame = 0;
                        }
                        if (next_state == HeroAnimStates.ROTATE_IN_LAND || next_state == HeroAnimStates.MOVE_BLOCK)
                        {
                            current_state = next_state;
                        }
                    }
                }
                break;

            case HeroAnimStates.MOVE_BLOCK:
                {
                    if (create_hero_move_block == null)
                    {
                        create_hero_move_block = (GameObject)Instantiate(hero_move_block, girl_pos, Quaternion.identity);
                        create_hero_move_block.transform.parent = transform;
                        foreach (AnimationControl ac in create_hero_move_block.GetComponentsInChildren(typeof(AnimationControl)))
                        {
                            if (ac)
                            {
                                switch (rotate_direction)
                                {
                                    case 1: ac.SetAnimation(1);
                                        continue;
                                    case 2: ac.SetAnimation(3);
                                        continue;
                                    case 3: ac.SetAnimation(5);
                                        continue;
                                    case 4: ac.SetAnimation(7);
                                        continue;
                                    case 5: ac.SetAnimation(2);
                                        continue;
                                    case 6: ac.SetAnimation(4);
                                        continue;
                                    case 7: ac.SetAnimation(6);
                                        continue;
                                    case 8: ac.SetAnimation(8);
                                        continue;
                                }
                            }
                        }
                    }
                    if (create_hero_move_block != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_move_block.GetComponentInChildren(typeof(AnimatedTexture));
                        // When the push ends, the hero returns to the block stance and arms the
                        // pause. It then turns back after pause_after_block_move_time unless
                        // another block request comes first.
                        if (aniText != null && aniText.IsFinished())
                        {
                            next_state = HeroAnimStates.SELECT_BLOCK_STAND;
                            current_state = HeroAnimStates.SELECT_BLOCK_STAND;
                            pause_after_move_block = true;
                            curr_pause_after_block_move_time = pause_after_block_move_time;
                        }
                    }
                }
                break;

            case HeroAnimStates.MOVE:
                {
                    if (create_hero_move == null)
                    {
                        create_hero_move = (GameObject)Instantiate(hero_move, girl_pos, Quaternion.identity);
                        create_hero_move.transform.parent = transform;
                        // The move sound is started once, with the hero's transform passed along.
                        Level.sound_control.PlaySound("hero_move", girl_pos, transform);
                    }

                    // Leaves MOVE when close to the path end or when the level has no moving
                    // object. The deselect animation follows the heading (move_direction + 1, so 2
                    // to 9 for headings 1 to 8) when the move instance has a MoveHero component,
                    // and is 1 otherwise.
                    if ((distance_to_finish >= 0f && distance_to_finish < start_deselect_in_move) || level.moving_object == null)
                    {
                        next_state = HeroAnimStates.DESELECT;

                        MoveHero mh = (MoveHero)create_hero_move.GetComponentInChildren(typeof(MoveHero));
                        if (mh != null)
                        {
                            deselect_anim = move_direction + 1;
                        }
                        else deselect_anim = 1;

                        current_state = next_state;
                    }
                }
                break;

            case HeroAnimStates.DESELECT:
                {
                    if (create_hero_deselect == null)
                    {
                        create_hero_deselect = (GameObject)Instantiate(hero_deselect, girl_pos, Quaternion.identity);
                        create_hero_deselect.transform.parent = transform;
                        Level.sound_control.PlaySound("hero_deselect", girl_pos);
                        deselect_effect_start = false;

                        foreach (AnimationControl ac in create_hero_deselect.GetComponentsInChildren(typeof(AnimationControl)))
                        {
                            if (ac != null)
                            {
                                ac.SetAnimation(deselect_anim);
                            }
                        }
                    }
                    if (create_hero_deselect != null)
                    {
                        AnimatedTexture aniText = (AnimatedTexture)create_hero_deselect.GetComponentInChildren(typeof(AnimatedTexture));
                        if (!aniText.IsPlaying())
                        {
                            aniText.Play();
                        }
                        // On finish, the static textures get their stored frame rates back, and
                        // the hero stands unless a ground turn was requested in the meantime.
                        if (aniText != null && aniText.IsFinished())
                        {
                            SetStaticAnimSpeed(false);
							
							if (next_state != HeroAnimStates.ROTATE_IN_LAND)
							{
                            	next_state = HeroAnimStates.STAND;
							}
                            current_state = next_state;
                        }
                        // Spawns one glow, rotated 270 degrees around x, once the animation passes
                        // deselect_start_frame. The glow is neither parented nor kept.
                        if (!deselect_effect_start && aniText != null && aniText.Frame > deselect_start_frame)
                        {
                            deselect_effect_start = true;
                            GameObject glow = (GameObject)Instantiate(deselect_effect,
									new Vector3(girl_pos.x, girl_pos.y, girl_pos.z),
									Quaternion.identity);
                            glow.transform.Rotate(new Vector3(270f, 0, 0));
                        }
                    }
                }
                break;

        }
    }

    /// <summary>
    /// Picks the state after a finished or skipped ground turn. For a pure turn, a request made
    /// during the turn wins; otherwise the result is SELECT_BLOCK when need_play_select is set, and
    /// SELECT_BLOCK_STAND when it is not. For a selection turn the result is MOVE_BLOCK or
    /// SELECT_BLOCK, and a leftover ROTATE_IN_LAND request is replaced, because SELECT_BLOCK would
    /// otherwise switch straight back to it.
    /// </summary>
    private void SetStateAfterRotate()
    {
        if (only_rotate_hero)
        {
            if (next_state != HeroAnimStates.ROTATE_IN_LAND)
            {
                current_state = next_state;
            }
            else
            {
                if (need_play_select)
                {
                    next_state = HeroAnimStates.SELECT_BLOCK;
                }
                else
                {
                    next_state = HeroAnimStates.SELECT_BLOCK_STAND;
                }

                current_state = next_state;
            }
        }
        else
        {
            if (next_state_move_block)
            {
                current_state = HeroAnimStates.MOVE_BLOCK;
            }
            else
            {
                current_state = HeroAnimStates.SELECT_BLOCK;
                if (next_state == HeroAnimStates.ROTATE_IN_LAND)
                {
                    next_state = HeroAnimStates.SELECT_BLOCK;
                }
            }
        }
    }

    /// <summary>
    /// Sets the same animation number on every AnimationControl in anim_controls.
    /// </summary>
    private void SetStaticAnim(int num_anim)
    {
        for (int i = 0; i < anim_controls.Length; i++)
        {
            AnimationControl aniCont = (AnimationControl)anim_controls[i];
            aniCont.SetAnimation(num_anim);
        }
    }

    /// <summary>
    /// With fast, each texture gets three times its base fps from anim_fps, so 10 becomes 30;
    /// without it, the base value is restored, which DESELECT does when it finishes.
    /// </summary>
    private void SetStaticAnimSpeed(bool fast)
    {
        for (int i = 0; i < animated_texture.Length; i++)
        {
            if (fast)
            {
                AnimatedTexture ac = (AnimatedTexture)animated_texture[i];
                ac.fps = anim_fps[i] * 3;
            }
            else
            {
                AnimatedTexture ac = (AnimatedTexture)animated_texture[i];
                ac.fps = anim_fps[i];
            }
        }
    }

    /// <summary>
    /// Facing code to frame of the 40-frame strip: codes 1 to 4 give 5, 15, 25 and 35, and codes 5
    /// to 7 give 10, 20 and 30. Code 8, and any value outside 1 to 8, gives 0.
    /// </summary>
    private int GetRotateFrameFromDirection(int dir)
    {
        int stop_frame = 0;
        switch (dir)
        {
            case 1:
                stop_frame = 5;
                break;
            case 2:
                stop_frame = 15;
                break;
            case 3:
                stop_frame = 25;
                break;
            case 4:
                stop_frame = 35;
                break;
            case 5:
                stop_frame = 10;
                break;
            case 6:
                stop_frame = 20;
                break;
            case 7:
                stop_frame = 30;
                break;
            case 8:
                stop_frame = 0;
                break;
        }
        return stop_frame;
    }

    /// <summary>
    /// Spawns the life bar at the hero and parents it so that it follows the hero, then refills
    /// life to max_life.
    /// </summary>
    public void CreateLifeIndicator()
    {
        create_life_indicator = (GameObject)Instantiate(life_indicator, transform.position, Quaternion.identity);
        curr_life = max_life;
        create_life_indicator.transform.parent = transform;
    }

    /// <summary>
    /// Has no effect when there is no life bar. Life is clamped at 0 and the bar shows a
    /// percentage: with max_life 3 and curr_life 3, a part of 1 leaves 2, shown as 66.7 percent.
    /// </summary>
    public void TakePartOfLife(float part)
    {
        if (create_life_indicator != null)
        {
            curr_life -= part;
            if (curr_life <= 0f)
            {
                curr_life = 0f;
            }

            LifeIndicator li = (LifeIndicator)create_life_indicator.GetComponentInChildren(typeof(LifeIndicator));
            if (li != null)
            {
                li.LifePercent = curr_life * 100f / max_life;
                
            }

            // At zero the loss sequence runs: the game-over sound plays, the nexus character's win
            // sound follows 0.5 seconds later if that character exists, the FIGHT_LOSE dialog
            // starts, and the level's restart flag is set.
            if (curr_life <= 0f)
            {
                Level.sound_control.PlaySound("hero_gameover", girl_pos);

                Character character = level.FindCharacter(CHARACTER_NEXUS);
                if (character != null)
                {
                    StartCoroutine(WaitAndPlaySound(0.5f, "nexus_win", character.transform.position));
                }

                level.StartDialog(Level.DilaogLogic.FIGHT_LOSE);

				level.restart = true;
            }
            else
            {
                Level.sound_control.PlaySound("hero_injury", girl_pos);
            }
        }
    }

    /// <param name="is_transparency">Сделать героя прозрачным или сделать видимым</param>
    public void SetTransparencyHero(bool is_transparency, float transparency, float speed_appear, float speed_disappear, float begin_speed)
    {
        // Fading out runs every FadeObject under the hero from 1 down to transparency at
        // speed_disappear. During SELECT, press animation 1 is swapped for 3 or 2 by the same
        // percentage as the select loop, and the press texture is set to loop. The collider is
        // turned off so that clicks no longer reach the hero.
        if (is_transparency)
        {
            foreach (FadeObject fo in GetComponentsInChildren(typeof(FadeObject)))
            {
                if (fo != null)
                {
                    fo.maximum = 1f;
                    fo.minimum = transparency;
                    fo.speed = speed_disappear;
                    fo.Play();
                }
            }

            if (current_state == HeroAnimStates.SELECT && create_hero_press != null)
            {
                AnimationControl c_ac = (AnimationControl)create_hero_press.GetComponentInChildren(typeof(AnimationControl));

                if (c_ac.GetAnimationNum() == 1)
                {
                    if (UnityEngine.Random.Range(0, 100) < random_animation_3_press_percent)
                    {
                        c_ac.SetAnimation(3);
                    }
                    else
                    {
                        c_ac.SetAnimation(2);
                    }
                }
                AnimatedTexture aniText = (AnimatedTexture)create_hero_press.GetComponentInChildren(typeof(AnimatedTexture));
                aniText.loop = true;
            }
            if (collider != null)
            {
                collider.active = false;
            }
        }
        else
        {
            // Fading in runs from transparency back up to 1 at speed_appear, turns the collider
            // back on, and stops the press loop.
            foreach (FadeObject fo in GetComponentsInChildren(typeof(FadeObject)))
            {
                if (fo != null)
                {
                    fo.maximum = transparency;
                    fo.minimum = 1f;
                    fo.speed = speed_appear;
                    fo.CheckEndAndSetMinMaxSpeed(0f, 1f, begin_speed);
                    fo.Play();
                }
            }
            if (collider != null)
            {
                collider.active = true;
            }
            if (create_hero_press != null && current_state == HeroAnimStates.SELECT)
            {
                AnimatedTexture aniText = (AnimatedTexture)create_hero_press.GetComponentInChildren(typeof(AnimatedTexture));
                aniText.loop = false;
            }
        }
    }

    /// <summary>
    /// Asks the fairy instance to come in at _pos; nothing happens when there is no instance.
    /// </summary>
    public void ShowFairy(Vector3 _pos)
    {
        if (create_fairy != null)
        {
            Fairy ff = (Fairy)create_fairy.GetComponent(typeof(Fairy));
            if (ff != null)
            {
                ff.ComeIn(_pos);
            }
        }
    }

    /// <summary>
    /// Needs both the fairy prefab and its instance; otherwise nothing happens.
    /// </summary>
    public void HideFairy()
    {
        if (fairy != null && create_fairy != null)
        {
            Fairy ff = (Fairy)create_fairy.GetComponent(typeof(Fairy));
            if (ff != null)
            {
                ff.ComeOut();
            }
        }
    }

    /// <summary>
    /// Returns false when either the fairy prefab or its instance is missing.
    /// </summary>
    public bool CheckFairyInGame()
    {
        if (fairy != null && create_fairy != null)
        {
            Fairy ff = (Fairy)create_fairy.GetComponent(typeof(Fairy));
            if (ff != null)
            {
                return ff.IsFairyInGame();
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when no fairy instance exists.
    /// </summary>
    public GameObject GetFairy()
    {
        return create_fairy;
    }

    /// <summary>
    /// Path index compared by SetMoveDirection; when the index is equal, the update is skipped.
    /// </summary>
    int last_path_count;

    /// <summary>
    /// A zero vector matches no condition and leaves move_direction unchanged. Example: (1, -1)
    /// gives 7, and (0, 2) gives 1.
    /// </summary>
    private void SetMoveDirection(Vector2 dir, int cur_path_count)
    {
        if (last_path_count == cur_path_count) return;

        // Axis conditions need the other component to be exactly 0 and diagonal conditions need
        // both components to be non-zero, so at most one assignment applies.
        if (dir.x > 0f && dir.y == 0f) { move_direction = 4; }
        if (dir.x < 0f && dir.y == 0f) { move_direction = 2; }
        if (dir.y > 0f && dir.x == 0f) { move_direction = 1; }
        if (dir.y < 0f && dir.x == 0f) { move_direction = 3; }
        if (dir.y > 0f && dir.x > 0f) { move_direction = 8; }
        if (dir.y < 0f && dir.x < 0f) { move_direction = 6; }
        if (dir.x > 0f && dir.y < 0f) { move_direction = 7; }
        if (dir.x < 0f && dir.y > 0f) { move_direction = 5; }
    }

	private void CreateHeroPrefabs()
	{
        // Creates the state prefabs at the world origin, without a parent.
        create_hero_main = (GameObject)Instantiate(hero_main, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_enter = (GameObject)Instantiate(hero_enter, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_exit = (GameObject)Instantiate(hero_exit, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_stand_hold = (GameObject)Instantiate(hero_stand_hold, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_over = (GameObject)Instantiate(hero_over, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_press = (GameObject)Instantiate(hero_press, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_rotate_in_air = (GameObject)Instantiate(hero_rotate_in_air, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_rotate_in_land = (GameObject)Instantiate(hero_rotate_in_land, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_deselect = (GameObject)Instantiate(hero_deselect, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_move = (GameObject)Instantiate(hero_move, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_select_block = (GameObject)Instantiate(hero_select_block, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_select_block_stand = (GameObject)Instantiate(hero_select_block_stand, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_move_block = (GameObject)Instantiate(hero_move_block, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_find_exit = (GameObject)Instantiate(hero_find_exit, new Vector3(0, 0, 0), Quaternion.identity);
        create_hero_see_under = (GameObject)Instantiate(hero_see_under, new Vector3(0, 0, 0), Quaternion.identity);
        
        // Destroy takes effect at the end of the frame, so these instances exist only for this
        // frame. After that, the create_ fields compare equal to null, and ChangeState builds new
        // parented instances when their states become current.
        Destroy(create_hero_main);
        Destroy(create_hero_enter);
        Destroy(create_hero_exit);
        Destroy(create_hero_stand_hold);
        Destroy(create_hero_over);
        Destroy(create_hero_press);
        Destroy(create_hero_rotate_in_air);
        Destroy(create_hero_rotate_in_land);
        Destroy(create_hero_deselect);
        Destroy(create_hero_select_block);
        Destroy(create_hero_select_block_stand);
        Destroy(create_hero_move_block);
        Destroy(create_hero_find_exit);
        Destroy(create_hero_see_under);
	}
}
