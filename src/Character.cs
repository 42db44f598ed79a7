/*
 * Runs a map character through a small animation state machine and ties it to the level's
 * dialogue, path-finding and fight systems. ChangeState releases the current child prefab,
 * instantiates the one for the new state under this transform and records which state follows.
 * Update calls WaitEndAndChangeState every frame; it counts finished cycles of the current
 * animation and then moves to that next state or destroys the object. Nexus characters start in
 * APPEAR and go to MAGIC, then to STATIC or DISAPPEAR, while the other types loop between STATIC
 * and STATIC_2. Update also handles hover selection, shadow toggles, dialogue bubbles and a gem
 * counter, and TakePartOfLife lowers a life bar that ends the fight at zero.
 */
using UnityEngine;
using System.Collections;

public partial class Character : BaseObj {   

    /// <summary>
    /// STATIC and STATIC_2 form the idle loop, and APPEAR leads into MAGIC. NONE is only the
    /// starting value, so the first ChangeState call is never stopped by its same-state check.
    /// </summary>
    private enum CharacterStates
    {
        NONE = 0,
        STATIC,
        STATIC_2,
        MAGIC,
        APPEAR,
        DISAPPEAR,
        
    }

    /// <summary>
    /// Compared with the CHARACTER_ constants to choose behaviour. Only the nexus types get the
    /// appear sequence and the nexus shadow, only a non-spawned nexus gets a life bar, and each
    /// listed type has its own idle and magic sounds.
    /// </summary>
    public int character_type = 0; //250 = nexus, 251 = hare, 252 = goblin mag, 253 = goblin, 254 = goblin static, 247 = nexus dispell2, 248 = scarecrow, 249 = postman

    public GameObject life_indicator;
  	private GameObject create_life_indicator;
    /// <summary>
    /// Divisor for the life bar percentage in TakePartOfLife.
    /// </summary>
    public float max_life = 100;
    /// <summary>
    /// Reset to max_life in Start only when a life bar is created. Otherwise it stays 100, so
    /// IsLifeZero returns false for characters without a bar.
    /// </summary>
    private float curr_life = 100;

    /// <summary>
    /// Stays -1 until the gift dialogue ends, then holds the last gem count drawn in the bubble.
    /// Update rebuilds the bubble only when OpenGemsLock returns a different number, and 0 means
    /// everything was found.
    /// </summary>
    private int last_item_count = -1;

    /// <summary>
    /// Animation prefabs, one per state. ChangeState parents a copy under this transform and keeps
    /// it in the matching create_ field. A null static_1, magic, appear or disappear prefab makes
    /// ChangeState return after the old prefab has been released, which leaves the character with
    /// no animation.
    /// </summary>
    [SerializeField]
    private GameObject character_static_1;
    [SerializeField]
    private GameObject character_static_2;
    [SerializeField]
    private GameObject character_magic;
    [SerializeField]
    private GameObject character_appear;
    [SerializeField]
    private GameObject character_disappear;

    /// <summary>
    /// Both doors are required. A null door makes the APPEAR or DISAPPEAR branch return before the
    /// character animation is created.
    /// </summary>
    public GameObject door_in;
    public GameObject door_out;
    private GameObject create_door_in;
    private GameObject create_door_out;    

    /// <summary>
    /// Spawned by WaitAndStartEffect after sleep_effect_time seconds. The copy is neither parented
    /// nor stored, so Release does not remove it.
    /// </summary>
    public GameObject magic_effect;

    /// <summary>
    /// Delay before WaitAndStartBubblesEffect creates the three nexus particle objects.
    /// </summary>
    public float sleep_nexus_bubbles_time = 0.3f;
    public float sleep_effect_time = 0.3f;

    /// <summary>
    /// The particle copies are created unparented at the character position. DISAPPEAR stops their
    /// emission and schedules their removal after 3 seconds, while Release destroys them at once.
    /// </summary>
    [SerializeField]
    private GameObject nexus_bubbles;
    private GameObject create_nexus_bubbles;

    [SerializeField]
    private GameObject nexus_violet_particles;
    private GameObject create_nexus_violet_particles;

    [SerializeField]
    private GameObject nexus_particles;
    private GameObject create_nexus_particles;

    private GameObject create_character_static_1;
    private GameObject create_character_static_2;
    private GameObject create_character_magic;
    private GameObject create_character_appear;
    private GameObject create_character_disappear;


    /// <summary>
    /// Compared with Random.Range(0, 100), which returns 0 to 99. So 50 plays the idle sound on
    /// about half of the STATIC_2 entries, 0 never plays it and 100 always does, as long as the
    /// character is on screen.
    /// </summary>
    [SerializeField]
    private int percent_sound_play = 50;                //процент вероятности повторного проигрывания звука

    public GameObject note;
    public GameObject all_gems_found;

    /// <summary>
    /// A spawned nexus gets no life bar. It runs APPEAR, MAGIC and DISAPPEAR, then starts the fairy
    /// dialogue and destroys itself.
    /// </summary>
    public bool is_nexus_spawn = false;             //появляется в зачетных заданиях?

    /// <summary>
    /// Set only in DISAPPEAR for a spawned nexus. WaitEndAndChangeState reads it to destroy the
    /// object instead of changing state.
    /// </summary>
    private bool destroy_after_play = false;
    /// <summary>
    /// Filled by IsDialogExist in Start. The value 3 turns on the gem counter bubble in Update.
    /// </summary>
    private int dialog_logic_num = -1;

    /// <summary>
    /// Copied into pause_time when MAGIC starts, except on level 1 of pack 1, where the pause is 0
    /// so the dialogue opens on the next Update.
    /// </summary>
    public float pause_before_dialog = 1f;		//перед тем как начнется диалог

    /// <summary>
    /// Number of times the current animation must finish before the state advances. STATIC draws 2
    /// to 5, and the other states use 1.
    /// </summary>
    private int anim_cicles_count = 1;

    public static float add_time_for_block;


    //variables for dialogue
    private bool have_dialog = false;                //имеется ли вначале уровня диалог?
    /// <summary>
    /// Set when the start-nexus dialogue is launched. Once the dialogue system reports isNotStarted
    /// again, Update plays the magic sound and effect that MAGIC held back while the dialogue was
    /// pending.
    /// </summary>
    private bool check_dialog = false;
    /// <summary>
    /// Counted down by Level.game_delta_time while have_dialog is set.
    /// </summary>
    private float pause_time = 0;

    /// <summary>
    /// True while the note bubble from Start is shown and the dialogue has not begun.
    /// </summary>
    private bool wait_dialog = false;
    /// <summary>
    /// Public and never set to true in this class. Update reacts when it turns true by removing the
    /// note bubble, and clears it again when the dialogue has finished.
    /// </summary>
    public bool dialog_started = false;
    private bool wait_end_dialog = false;
    /// <summary>
    /// Armed when the all-gems picture is shown, so the next dialogue start removes that picture.
    /// </summary>
    private bool wait_last_dialog = false;

    private Level level;

    /// <summary>
    /// next_state is what WaitEndAndChangeState switches to when the current animation has played
    /// its cycles.
    /// </summary>
    private CharacterStates current_state = CharacterStates.NONE;
    private CharacterStates next_state = CharacterStates.NONE;

    /// <summary>
    /// Keeps the final all-gems bubble from being destroyed more than once.
    /// </summary>
    private bool destroy_bubble = false;

    //for win

    private bool select_girl = false;

    /// <summary>
    /// AnimatedTexture components of the current state prefab. Only element 0 decides when a cycle
    /// has ended.
    /// </summary>
    private Component[] current_animations;

	/// <summary>
	/// Set by every state branch that creates an animation and cleared when its cycles are used up,
	/// so each state advances only once.
	/// </summary>
	private bool wait_end_and_next_state = false;
    
    //for fight

    private bool one_dialog_show = false;

    void Start() 
    {
        //find level
        GameObject game = GameObject.Find("Game");
        // Start needs a scene object named Game that carries a Level component; without it this
        // line throws.
        level = (Level)game.GetComponent(typeof(Level));
             
        // The life bar is a child of the character, so it moves and is destroyed with it.
        if(character_type == CHARACTER_NEXUS && !is_nexus_spawn)
        {
        	create_life_indicator = (GameObject)Instantiate(life_indicator, transform.position, Quaternion.identity);
        	curr_life = max_life;
         	create_life_indicator.transform.parent = transform;
        }       

        if(is_nexus_spawn || character_type == CHARACTER_NEXUS)  //если это появляющиейся нексус или нексус (не сказочная фея)
        {
            // Started by name so that Release can stop it with StopCoroutine by the same string.
            StartCoroutine("WaitAndStartBubblesEffect", sleep_nexus_bubbles_time);
            ChangeState(CharacterStates.APPEAR);
        }    
        else
        {
            ChangeState(CharacterStates.STATIC);
        }

        //открывает диалоговое окошко, если выполняется условие
        if(level.IsDialogExist(column, row, out dialog_logic_num))
        {

            // The note bubble is placed 70 units above the character; it marks a pending dialogue.
            Level.dialogue_script.CreateMiniBubble(transform, new Vector3(0, 70, 0), note);
            wait_dialog = true;
        }      

    }

    /// <summary>
    /// Runs several independent checks each frame in this order: hover selection, shadow toggles,
    /// dialogue bubbles, the gem counter, state advancement, the end of the start-nexus dialogue
    /// and the pause before that dialogue.
    /// </summary>
    void Update() 
    {
        //для выигрыша
        if(level.mouse_point.column == column && level.mouse_point.row == row)
        {
            if(!Level.magic_mode && !Level.disable_mouse_reaction && !Level.paused && level.selected_object == null)           
            {
                // The character's cell is set to 0 in both maps only for the CalcPath call and
                // back to 1 right after. This lets a path to the character's own cell be searched
                // without changing the maps for later frames.
                level.pathfinding_map[column,row] = 0;
                level.pathfinding_map_for_hero[column,row] = 0;

                if(level.CalcPath(out level.path_final_vector, out level.path_final, Level.hero_script.column, Level.hero_script.row, column, row) && 
                	level.selected_object == null)
                {
                    select_girl = true;
                    // Once a path exists, the hero is selected through its own mouse handler.
                    // select_girl remembers this so that moving the mouse off the cell deselects
                    // the hero.
                    Level.hero_script.OnMouseDown();
                }       

                level.pathfinding_map[column,row] = 1;
                level.pathfinding_map_for_hero[column,row] = 1;
            }     
        }
        else if(select_girl)
        {
            Level.hero_script.SetSelectedFalse();
            select_girl = false;
        }
        //end

        // тень для Nexus'а
        if(character_type == CHARACTER_NEXUS || character_type == CHARACTER_NEXUS_SPAWN) //проверяем кто этот нексус
		{
            // FadeShadowNexus.ShadowEnable is static, so with several nexus characters the last
            // one checked in a frame decides it. The test looks at the cell one column to the
            // left.
            if(level.FindBackTile(column - 1, row) == null)     //если перед нексусом в указанной клетке нет траффарета
            {
                FadeShadowNexus.ShadowEnable = false;
            }
            else 
            {
                FadeShadowNexus.ShadowEnable = true;
            }
        }

        // Same check for the goblin mage, using its own static shadow flag.
        if(character_type == CHARACTER_GOBLIN_MAG)   //для нексуса гоблина
        {
            if(level.FindBackTile(column - 1, row) == null)     //если перед нексусом в указанной клетке нет траффарета
            {
                FadeShadowGoblinMag.ShadowEnable = false;
            }
            else 
            {
                FadeShadowGoblinMag.ShadowEnable = true;
            }
        }

        //for dialog
        if(dialog_started && wait_dialog)
        {
            // When the dialogue begins, the note bubble is removed and the code waits for the
            // dialogue to end.
            Level.dialogue_script.DestroyBubble(transform);
            wait_end_dialog = true;
            wait_dialog = false;
        }
        
        if(dialog_started && wait_end_dialog && Level.dialogue_script.CheckStartedDialogue() == DialogueState.isNotStarted)
        {
            dialog_started = false;
            wait_end_dialog = false;
            //для отображения подарков
            if(dialog_logic_num == 3)
            {
                int res = 0;
                int num = level.OpenGemsLock(true, out res);
                if(num > 0)
                {
                    Level.dialogue_script.CreateMiniBubble(transform, new Vector3(0, 70, 0), new Vector3(0, 70, 0),
                        ResLoader.GetResource(ResLoader.ResourceType.BLOCK, res - 18), 1, 0, Vector3.one / 1.5f, new Vector3(3, -10, -3),
                       new Vector3(-3, 0, 3), num.ToString());
                }
                // If num is 0 here, the follow-up block below never runs, because it needs a
                // positive last_item_count.
                last_item_count = num;
            }
        }

        //for show items after
        if(dialog_logic_num == 3)
        {
            if(last_item_count > 0)
            {
                int res = 0;
                int num = level.OpenGemsLock(true, out res);
                if(num != last_item_count)
                {
                    Level.dialogue_script.DestroyBubble(transform);
                    if(num > 0)
                    {
                    Level.dialogue_script.CreateMiniBubble(transform, new Vector3(0, 70, 0), new Vector3(0, 70, 0),
                            ResLoader.GetResource(ResLoader.ResourceType.BLOCK, res - 18), 1, 0, Vector3.one / 1.5f, new Vector3(3, -10, -3),
                           new Vector3(-3, 0, 3), num.ToString());
                    }
                    else
                    {
                        Level.dialogue_script.CreateMiniBubble(transform, new Vector3(0, 70, 0), all_gems_found); //картинка что все собрали 
                        wait_last_dialog = true;
                        destroy_bubble = false;
                    }
                    last_item_count = num;
                }            
            }

            // The final picture stays until another dialogue starts, and destroy_bubble makes this
            // removal happen once.
            if(!destroy_bubble && last_item_count == 0 && wait_last_dialog && dialog_started)
            {
                Level.dialogue_script.DestroyBubble(transform);
                destroy_bubble = true;
            }
        }
        // State advancement runs after the dialogue checks, so a dialogue started this frame is
        // already seen by later code.
        WaitEndAndChangeState();
        // This plays the magic sounds and effect that MAGIC skipped because a dialogue was
        // pending. Here the scarecrow line always plays, not at the 50% chance used in MAGIC.
        if(check_dialog && Level.dialogue_script.CheckStartedDialogue() == DialogueState.isNotStarted)
        {
            if(character_type == CHARACTER_SCARECROW)
            {
                Level.sound_control.PlaySound("scarecrow_magic", transform.position);
            }
            if(character_type == CHARACTER_GOBLIN_MAG)
            {
                // The goblin mage sound is delayed by sleep_effect_time so it lines up with the
                // effect.
                StartCoroutine(WaitAndPlaySound(sleep_effect_time, "goblin_mag_magic", transform.position));
            }
            if(character_type == CHARACTER_NEXUS || character_type == CHARACTER_NEXUS_SPAWN)
            {
                Level.sound_control.PlaySound("nexus_magic", transform.position);
            }

            if(magic_effect != null)
            {
                // false is passed because the animations were already started when the pause
                // ended.
                StartCoroutine(WaitAndStartEffect(sleep_effect_time, false));
            }
            check_dialog = false;
        }
        //end for dialog
        if(have_dialog)
        {
            // Counts down the delay between entering MAGIC and opening the start-nexus dialogue.
            pause_time -= Level.game_delta_time;
            if(pause_time <= 0)
            {
                have_dialog = false;
                // Starts the magic animations that MAGIC left stopped, then opens the dialogue and
                // hands over to check_dialog.
                for(int i = 0; i < current_animations.Length; i++)
                {
                    ((AnimatedTexture)current_animations[i]).play_automatically = true;
                    ((AnimatedTexture)current_animations[i]).Play();
                }

                level.StartDialog(Level.DilaogLogic.START_NEXUS);
                check_dialog = true;
            }
        }
        
        //end for win
    }


    /// <summary>
    /// Re-entering the current state is ignored. next_state first equals the new state, and each
    /// branch may replace it with the state that follows. A branch that does not replace it, such
    /// as DISAPPEAR for a non-spawned nexus, ends in a self-transition that the same-state check
    /// swallows, so the character stays put.
    /// </summary>
    void ChangeState(CharacterStates _state)
    {
        if(current_state == _state) return;

        current_state = _state;
        next_state = _state;
        
        switch(_state)
        {
            case CharacterStates.STATIC :
                // Only the shown prefab for the new state survives; all create_ children are
                // destroyed first.
                ReleasePrefabs();
                if(character_static_1 != null)
                {
                    create_character_static_1 = (GameObject)Instantiate(character_static_1, transform.position, Quaternion.identity);
                }
                else return;
                create_character_static_1.transform.parent = transform;
                next_state = CharacterStates.STATIC_2;
                current_animations = create_character_static_1.GetComponentsInChildren<AnimatedTexture>();
                wait_end_and_next_state = true;
                // Random.Range with int arguments excludes the upper bound, so the idle animation
                // plays 2 to 5 times before STATIC_2.
                anim_cicles_count = Random.Range(2, 6);
            break;

            case CharacterStates.STATIC_2 :
                // current_state is already STATIC_2 at this point, so the recursive call passes
                // the same-state check and rebuilds the STATIC prefab.
                if(character_static_2 == null) //если анимации пусты, сразу вернемся в прошлое состояние
                {
                    ChangeState(CharacterStates.STATIC);
                    return;
                }

                ReleasePrefabs();
                if(character_static_2 != null)
                {
                    create_character_static_2 = (GameObject)Instantiate(character_static_2, transform.position, Quaternion.identity);
                }
                create_character_static_2.transform.parent = transform;
                next_state = CharacterStates.STATIC;
                current_animations = create_character_static_2.GetComponentsInChildren<AnimatedTexture>();
                wait_end_and_next_state = true;
                anim_cicles_count = 1;
                // Visibility is judged by the viewport y coordinate alone, where 0 is the bottom
                // of the view and 1 the top.
                Vector3 viewportPoint = Camera.mainCamera.WorldToViewportPoint (transform.position);
                if(viewportPoint.y >=0 && viewportPoint.y <= 1 && Random.Range(0, 100) < percent_sound_play) //если находится в видимой зоне
            	{
                    // Types with no case here, such as the nexus spawn, play no idle sound.
                    switch(character_type)
                    {
                    	case CHARACTER_GOBLIN:
                    		Level.sound_control.PlaySound("goblin_static", transform.position);
                    		break;
                    	case CHARACTER_GOBLIN_MAG:
                    		Level.sound_control.PlaySound("goblin_mag_static", transform.position);
                    		break;
                    	case CHARACTER_HARE:
                    		Level.sound_control.PlaySound("hare_static", transform.position);
                    		break;
                    	case CHARACTER_HARE_POSTMAN:
                    		Level.sound_control.PlaySound("hare_postman_static", transform.position);
                    		break;
                    	case CHARACTER_NEXUS:
                    		Level.sound_control.PlaySound("nexus_static", transform.position);
                    		break;
                    	case CHARACTER_SCARECROW:
                    		Level.sound_control.PlaySound("scarecrow_static", transform.position);
                    		break;
                    }


                    
            	}
                
            break;

            case CharacterStates.MAGIC :
                
                ReleasePrefabs();
                if(character_magic != null)    //если проигрывается анимация чар
                {
                    create_character_magic = (GameObject)Instantiate(character_magic, transform.position, Quaternion.identity);
                }
                else return;
                create_character_magic.transform.parent = transform;

                // A spawned nexus leaves after its magic, while the others go back to idle.
                if(is_nexus_spawn) //если это появляющийся нексус 
                {
                    next_state = CharacterStates.DISAPPEAR;
                }
                else
                {
                    next_state = CharacterStates.STATIC;
                }
                current_animations = create_character_magic.GetComponentsInChildren<AnimatedTexture>();

                if(character_type == CHARACTER_NEXUS || character_type == CHARACTER_NEXUS_SPAWN) //проверяем нексус и диспелл-1 и 2
                {
                    // When a start-nexus dialogue exists, the magic animations, sounds and effect
                    // are held back. Update starts them after pause_time and the dialogue.
                    have_dialog = level.IsDialogExist(Level.DilaogLogic.START_NEXUS);
                }
                else
                {
                    have_dialog = false;
                }
                if(level.level_num == 1 && level.pack_num == 1)
                {
                    pause_time = 0;
                }
                else
                {
                    pause_time = pause_before_dialog;
                }
                if(!have_dialog)    //если нет обучения у жнеца и диалоговое окно не появится (в виде воздушного шарика над ним)
                {
                    for(int i = 0; i < current_animations.Length; i++)
                    {
                        ((AnimatedTexture)current_animations[i]).play_automatically = true;
                        ((AnimatedTexture)current_animations[i]).Play();
                    }

                    // Random.Range(0, 100) < 50 gives the scarecrow's line about half the time.
                    if(character_type == CHARACTER_SCARECROW && Random.Range(0, 100) < 50) //для пугала проигрывает фразу иногда 
                    {
                        Level.sound_control.PlaySound("scarecrow_magic", transform.position);
                    }
                    if(character_type == CHARACTER_GOBLIN_MAG)
                    {
                        Level.sound_control.PlaySound("goblin_mag_magic", transform.position);
                    }
                    if(character_type == CHARACTER_NEXUS || character_type == CHARACTER_NEXUS_SPAWN)
                    {
                        Level.sound_control.PlaySound("nexus_magic", transform.position);
                    }

                    if(magic_effect != null)
                    {
                        StartCoroutine(WaitAndStartEffect(sleep_effect_time, false));
                    }
                }

                wait_end_and_next_state = true;
                anim_cicles_count = 1;
            break;
            
            case CharacterStates.APPEAR : // появление жнеца
                
                ReleasePrefabs();
                if(door_in != null)
                {
                    create_door_in = (GameObject)Instantiate(door_in, transform.position, Quaternion.identity);
                    create_door_in.transform.parent = transform;
                }
                else return;
                if(character_appear != null)
                {
                    create_character_appear = (GameObject)Instantiate(character_appear, transform.position, Quaternion.identity);
                }
                else return;
                create_character_appear.transform.parent = transform;
                // The appear sound starts 0.7 seconds after the door and appear animation are
                // created.
                StartCoroutine(WaitAndPlaySound(0.7f, "nexus_appear", transform.position));
                next_state = CharacterStates.MAGIC;
                // The cycle count is taken from the appear animation, not the door. The door stays
                // until ReleasePrefabs runs when MAGIC begins.
                current_animations = create_character_appear.GetComponentsInChildren<AnimatedTexture>();
                wait_end_and_next_state = true;
                break;

            case CharacterStates.DISAPPEAR :
                
                ReleasePrefabs();
                if(door_out != null)
                {
                    create_door_out = (GameObject)Instantiate(door_out, transform.position, Quaternion.identity);
                    create_door_out.transform.parent = transform;
                }
                else return;
                if(character_disappear != null)
                {
                    create_character_disappear = (GameObject)Instantiate(character_disappear, transform.position, Quaternion.identity);
                }
                else return;
                Level.sound_control.PlaySound("nexus_exit", transform.position);
                create_character_disappear.transform.parent = transform;
                // Here the end of the state is timed by the door_out animation, not by the
                // character's disappear animation.
                current_animations = create_door_out.GetComponentsInChildren<AnimatedTexture>();
                wait_end_and_next_state = true;
                if(is_nexus_spawn) //если это появляющийся нексус 
                {
                    destroy_after_play = true;
                }

                // The life bar is faded out through its FadeController components rather than
                // destroyed.
                if(create_life_indicator != null) //прячем life indicator
                {
                    FadeController[] ctrl_array = create_life_indicator.GetComponentsInChildren<FadeController>();
                    foreach(FadeController ctrl in ctrl_array)
                    {
                        ctrl.Hide();
                    }     
                }
                // Emission stops and the particle animator is set to autodestruct so that the live
                // particles can finish. An ObjectDestructor with a 3 second time-out is added as
                // well.
                if(create_nexus_bubbles != null) //убиваем эффект с пузырями
                {
                    ParticleAnimator part_anim = create_nexus_bubbles.GetComponentInChildren<ParticleAnimator>();
                    part_anim.gameObject.particleEmitter.emit = false;
                    part_anim.autodestruct = true; 
                    ObjectDestructor des = (ObjectDestructor)create_nexus_bubbles.AddComponent("ObjectDestructor");
                    des.time_out = 3.0f;
                }

                if(create_nexus_particles != null)
                {
                    ParticleAnimator part_anim = create_nexus_particles.GetComponentInChildren<ParticleAnimator>();
                    part_anim.gameObject.particleEmitter.emit = false;
                    part_anim.autodestruct = true; 
                    ObjectDestructor des = (ObjectDestructor)create_nexus_particles.AddComponent("ObjectDestructor");
                    des.time_out = 3.0f;
                }

                if(create_nexus_violet_particles != null)
                {
                    ParticleAnimator part_anim = create_nexus_violet_particles.GetComponentInChildren<ParticleAnimator>();
                    part_anim.gameObject.particleEmitter.emit = false;
                    part_anim.autodestruct = true; 
                    ObjectDestructor des = (ObjectDestructor)create_nexus_violet_particles.AddComponent("ObjectDestructor");
                    des.time_out = 3.0f;
                }
                break;

        }
    }

    /// <summary>
    /// After the delay it spawns magic_effect. When _start_anim is true, it also starts every
    /// current animation, but every caller in this class passes false.
    /// </summary>
    IEnumerator WaitAndStartEffect(float _time, bool _start_anim)
    {
        yield return new WaitForSeconds(_time);        
        Instantiate(magic_effect, transform.position, Quaternion.identity);

        //start animations
        if(_start_anim)
        {
            for(int i = 0; i < current_animations.Length; i++)
            {
                ((AnimatedTexture)current_animations[i]).play_automatically = true;
                ((AnimatedTexture)current_animations[i]).Play();
            }
        }       
    }


    /// <summary>
    /// The three particle prefabs must be assigned; they are created unparented, so they do not
    /// follow the character.
    /// </summary>
    IEnumerator WaitAndStartBubblesEffect(float _time)
    {
        yield return new WaitForSeconds(_time);
        create_nexus_bubbles = (GameObject)Instantiate(nexus_bubbles, transform.position, Quaternion.identity);
        create_nexus_particles = (GameObject)Instantiate(nexus_particles, transform.position, Quaternion.identity);
        create_nexus_violet_particles = (GameObject)Instantiate(nexus_violet_particles, transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Example: STATIC with anim_cicles_count 3. The first finish lowers it to 2 and replays the
    /// animation, and the second lowers it to 1 and replays again. The third reaches 0, resets the
    /// count to 1 and calls ChangeState(STATIC_2). Nothing happens while current_animations is null
    /// or empty.
    /// </summary>
    void WaitEndAndChangeState()
    {
        if(current_animations == null || current_animations.Length  == 0) return;

        if(wait_end_and_next_state && ((AnimatedTexture)current_animations[0]).IsFinished()) //ждем конца анимации
        {
            anim_cicles_count--;
			if(anim_cicles_count <= 0)
			{
				// The count is reset so that a state which does not set it starts from one cycle.
				anim_cicles_count = 1;
				wait_end_and_next_state = false;    

                if(destroy_after_play)
                {
                    if(is_nexus_spawn)
                    {
                        // The fairy dialogue is started before the object is destroyed, because
                        // nothing on this object runs afterwards.
                        level.StartDialog(Level.DilaogLogic.START_FAIRY); //запуск диалога со сказочной феей
                        
                    }
                    Destroy(gameObject);
                }
                else
                {
                    ChangeState(next_state);
                }                
			}
			else
			{
				// Every component is replayed, not just the first, so that all parts of the prefab
				// restart together.
				for(int i = 0; i < current_animations.Length; i++)
				{
					((AnimatedTexture)current_animations[i]).Play();
				}
			}			
        }        
    }

    /// <summary>
    /// Public trigger for the magic state. It is ignored while the character is already in MAGIC.
    /// </summary>
    public void SetMagicAnim()
    {
        ChangeState(CharacterStates.MAGIC);
    }

    /// <summary>
    /// Removes the unparented nexus particles at once and then the state prefabs. StopCoroutine
    /// with a string only affects coroutines started by name, which is why the bubbles coroutine is
    /// started that way.
    /// </summary>
    public void Release()
    {   
        StopCoroutine("WaitAndStartBubblesEffect");
        StopCoroutine("block_transparency");

        if(create_nexus_bubbles != null)
        {
            Destroy(create_nexus_bubbles); 
        }

        if(create_nexus_particles != null)
        {
            Destroy(create_nexus_particles); 
        }

        if(create_nexus_violet_particles != null)
        {
            Destroy(create_nexus_violet_particles); 
        }

        ReleasePrefabs();
    }

    /// <summary>
    /// Destroys every state and door child that exists. The fields are not set to null, and since
    /// Unity's Destroy takes effect at the end of the frame, the old objects stay visible until
    /// then.
    /// </summary>
    void ReleasePrefabs()
    {
        if(create_character_static_1 != null)
        {
            Destroy(create_character_static_1);
        }

        if(create_character_static_2 != null)
        {
            Destroy(create_character_static_2);
        }

        if(create_character_magic != null)
        {
            Destroy(create_character_magic);
        }

        if(create_character_appear != null)
        {
            Destroy(create_character_appear);
        }

        if(create_character_disappear != null)
        {
            Destroy(create_character_disappear);
        }

        if(create_door_in != null)
        {
            Destroy(create_door_in);
        }
        if(create_door_out != null)
        {
            Destroy(create_door_out);
        }
    }

    /// <summary>
    /// Does nothing unless a life bar exists, that is, for a non-spawned nexus. On level 10 of pack
    /// 6 the damage is scaled, so 20 becomes 13. Example: max_life 100 and curr_life 30 with part
    /// 20 leave 10, and the bar shows 10 percent.
    /// </summary>
    public void TakePartOfLife(float part)
    {
        if(level.pack_num == 6 && level.level_num == 10)
        {
            part = part * 0.65f;
        }
        if(create_life_indicator != null)
        {
            curr_life -= part;
            if(curr_life <= 0)
            {
                curr_life = 0;
            }
            LifeIndicator life_indi = (LifeIndicator)create_life_indicator.GetComponentInChildren(typeof(LifeIndicator));
            if(life_indi != null)
            {
                life_indi.LifePercent = curr_life * 100 / max_life;
            }
            // At zero, the defeat sound plays after 0.5 s and the hero win sound after 1 s, and
            // the win dialogue is invoked once. Any later hit at zero plays both sounds again but
            // not the dialogue.
            if(curr_life <= 0) //не жизнь
            {
                StartCoroutine(WaitAndPlaySound(0.5f, "nexus_luser", transform.position));
                if(!one_dialog_show) //вывод диалога
                {
                    one_dialog_show = true;
                    // Invoke looks the method up by name, so renaming StartFightWinDialog would
                    // silently stop the dialogue.
                    Invoke("StartFightWinDialog", 0.5f);
                }
                StartCoroutine(WaitAndPlaySound(1f, "hero_win", transform.position));
            }
            else
            {
                Level.sound_control.PlaySound("nexus_injury", transform.position);
            }
        }   
    }

    public bool IsLifeZero()
    {
        if(curr_life <= 0) return true;
        return false;
    }

    /// <summary>
    /// Opens the fight-win dialogue. On level 10 of pack 4 the character also plays DISAPPEAR. On
    /// level 10 of pack 6 it sets end_game_wait_dialog instead of ending the level.
    /// </summary>
    void StartFightWinDialog()
    {
        level.StartDialog(Level.DilaogLogic.FIGHT_WIN);
        if(level.pack_num == 4 && level.level_num == 10)
        {
            ChangeState(CharacterStates.DISAPPEAR);   
        }
        if(level.pack_num == 6 && level.level_num == 10)
        {
            Level.end_game_wait_dialog = true; 
        }
        else
        {
            Level.end_level = true; 
        }

    }

}
