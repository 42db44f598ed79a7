/*
 * Runs one level scene. Each frame it refreshes the score readout, sends clicks on tagged 3D
 * buttons and magic buttons to Level actions, and watches static flags on Level and on this class
 * that ask for a restart, the next or previous level, the main menu or the end of the game. A
 * transition happens in two phases: a flag plus need_set_fade_pause starts a countdown in OnGUI,
 * which stops coroutines, fades the picture and the audio to black and silence, and shows a
 * loading screen; only when the countdown runs out does it call ResetLevel, NextLevel,
 * PreviousLevel or ToMainMenu. NextLevel saves score, coins and level progress through
 * InsertHighScore before it picks the next destination. The magic button scripts live in a static
 * array that Start fills, and num_mana_button marks which of them currently holds spent mana.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameLoop : MonoBehaviour
{
	/// <summary>
	/// Index into the slow-motion cycle on the p cheat key: 0 means normal speed, 1 means 0.1, 2
	/// means 0.01 and 3 means frozen; the next press after 3 returns to 0.
	/// </summary>
	int slow_mode=0;
	/// <summary>
	/// While this is true, UpdateCheats sets Time.timeScale to 0 on every frame except one where t
	/// is pressed, so the game advances a frame at a time.
	/// </summary>
	bool one_frame_mode=false;
	/// <summary>
	/// Set by the next-level cheats so that NextLevel steps to the following level in place and
	/// skips the progress-based routing; NextLevel clears it again.
	/// </summary>
	bool cheat_next=false;
	Level level;
	/// <summary>
	/// Static so that SetMagicButtonManaCost can ask for a refresh from anywhere; Update clears it
	/// after it applies the costs and oil state to every magic button. It starts true, so the first
	/// Update applies them once.
	/// </summary>
	static bool need_set_magic_cost=true;
	/// <summary>
	/// Set when the fairy hint dialogue starts; Update hides the fairy once the dialogue reports it
	/// is not started again, then clears this flag.
	/// </summary>
	bool wait_end_hint_dialog=false;
	/// <summary>
	/// False while a transition countdown runs, which makes DrawFadeTexture fade to black and bring
	/// up the loading screen. The transition methods set it back to true so the new level fades in.
	/// </summary>
	bool show_level=true;
   
	/// <summary>
	/// Static request to restart the level, carried out by OnGUI after the fade countdown;
	/// ResetLevel clears it.
	/// </summary>
	public static bool reset_level=false;
	bool next_level=false;
	bool previous_level=false;
	/// <summary>
	/// Distance in pixels from the right edge of the camera viewport, used by OnGUI to compute
	/// pos_x.
	/// </summary>
	public int offset_from_right_sreen_edge=66;
	GText text_scores;
	/// <summary>
	/// Score total from earlier levels, read from InsertHighScore in Start; the current level's
	/// Level.this_level_score is added on display and folded in when the level ends.
	/// </summary>
	int scores=0;
	/// <summary>
	/// When false, cheats come from typed letter sequences; when true, they come from single key
	/// presses (see UpdateCheats).
	/// </summary>
	[SerializeField]
	bool cheat_enable=false;
	public bool mac_version=false;
	/// <summary>
	/// Volumes captured when a transition starts, so the fade can scale audio down and back. -1 is
	/// the sentinel for "nothing captured"; it is set back to -1 once full volume has been
	/// restored.
	/// </summary>
	float save_music_volume=-1.0f;
	float save_sound_volume=-1.0f;
    /// <summary>
    /// Rolling buffer of typed characters that the sequence cheats are matched against.
    /// </summary>
    string input_string="";
    
    UIControl3D[] button3d_scripts;
    CheckResolutions check_res;
    int button3d_quantity=0;
    
	/// <summary>
	/// Static so that GetMagicButtonScript, IsMagicButtonsHaveManaForMagic and other callers can
	/// reach it; it is null until Start has run.
	/// </summary>
	static MagicButton[] magic_button_scripts;
    int magic_button_quantity=0;
    GamePausedWindow gpw;
    
    /// <summary>
    /// Prefab for the effect that follows the mouse while a targeted magic is selected; only one
    /// instance is kept, in created_selected_magic.
    /// </summary>
    [SerializeField] GameObject selected_magic;
    GameObject created_selected_magic;
    /// <summary>
    /// Last score value written to the text, so the text is rewritten only when the total changes.
    /// </summary>
    int last_scores=0;
	
    /// <summary>
    /// Index in magic_button_scripts of the button whose mana is held by the active magic, or -1
    /// when none. Cancelling through Update or Level.reset_magic_mode calls ReturnMana on that
    /// button.
    /// </summary>
    static public int num_mana_button=-1;
    
 	public GUISkin fairy_gui;
 	/// <summary>
 	/// Opacity of the full-screen fade overlay. It starts at 1, so a freshly loaded scene begins
 	/// black and fades in. The black and white fades share this value.
 	/// </summary>
 	float fade_alpha=1.0f;
 	/// <summary>
 	/// Seconds the transition countdown lasts before the pending level change is carried out.
 	/// </summary>
 	[SerializeField]
 	float fade_pause=3.0f;
 	/// <summary>
 	/// Remaining countdown; OnGUI copies fade_pause into it when need_set_fade_pause is raised and
 	/// counts it down to 0.
 	/// </summary>
 	float cur_fade_pause=0;
	/// <summary>
	/// Loaded lazily in OnGUI; it switches between the black and the white fade texture by resource
	/// name.
	/// </summary>
	Texture fade_texture=null;

 	/// <summary>
 	/// Alpha gained per second while fading to black; at 5 a full fade takes about 0.2 seconds.
 	/// </summary>
 	[SerializeField]
	float black_screen_speed_appear=5;
 	/// <summary>
 	/// Alpha lost per second while fading out of black; at 0.5 a full fade takes about 2 seconds.
 	/// </summary>
 	[SerializeField]
	float black_screen_speed_disappear=0.5f;
	
	/// <summary>
	/// Alpha gained per second for the white end-of-game fade, so it takes about one second.
	/// </summary>
	float white_screen_speed_appear=1.0f;

	/// <summary>
	/// Static trigger that starts the transition countdown. Every path that sets a level-change
	/// flag sets this as well.
	/// </summary>
	public static bool need_set_fade_pause=false;
	[SerializeField] GameObject loading_screen;
	GameObject created_loading_screen;
	
 	/// <summary>
 	/// Static signal to other scripts that a transition is in progress; OnGUI clears it at the
 	/// start of each call and sets it again while a transition runs.
 	/// </summary>
 	public static bool stop_all_coroutines=false;
 	public static bool go_to_main_menu=false;
 	/// <summary>
 	/// Static request for the end-game sequence: a white fade, then ResetLevel loads the ending
 	/// scene when reset_level is also set.
 	/// </summary>
 	public static bool end_game=false;
 	
 	/// <summary>
 	/// Delay in seconds between showing the fairy and starting its hint dialogue.
 	/// </summary>
 	public float time_help_appear=0.5f;
 	
 	/// <summary>
 	/// Horizontal screen position computed in OnGUI from the camera's viewport.
 	/// </summary>
 	int pos_x=0;

	/// <summary>
	/// Caches the Level component, the score text, the pause window, the resolution checker and the
	/// scripts on every object tagged Button3d or MagicButton. It then resets mana and sets each
	/// magic button's enabled state for this level. The missing-component checks only log; later
	/// code uses gpw and check_res without a null check.
	/// </summary>
	void Start ()
	{    
		GameObject game_object=GameObject.Find("Game");
		level=(Level)game_object.GetComponent(typeof(Level));
        
		game_object=GameObject.Find("gfont_scores");
		text_scores=game_object.GetComponent<GText>();
        
		gpw=Camera.main.GetComponent(typeof(GamePausedWindow)) as GamePausedWindow;
		if (gpw==null)
		{
			Debug.Log("GamePausedWindow.cs not found on camera");
		}
        
		// The saved total lets the displayed score continue from earlier levels.
		scores=InsertHighScore.GetCurrentPlayerScore();
        
        check_res=Camera.main.GetComponent(typeof(CheckResolutions)) as CheckResolutions;
        if (check_res==null)
		{
			Debug.Log("CheckResolutions.cs not found on camera");
		}
        
        GameObject[] buttons3d;
        buttons3d=GameObject.FindGameObjectsWithTag("Button3d");
        button3d_quantity=buttons3d.Length;
        button3d_scripts=new UIControl3D[button3d_quantity];
        for (int i=0;i<buttons3d.Length;i++)
        {
            button3d_scripts[i]=buttons3d[i].GetComponent(typeof(UIControl3D)) as UIControl3D;
        }

        buttons3d=GameObject.FindGameObjectsWithTag("MagicButton");
        magic_button_quantity=buttons3d.Length;
        magic_button_scripts=new MagicButton[magic_button_quantity];
        for (int i=0;i<buttons3d.Length;i++)
        {
            magic_button_scripts[i]=buttons3d[i].GetComponent(typeof(MagicButton)) as MagicButton;
        }
        
        ResetMana();
	}
	
	/// <summary>
	/// Per-frame input and state handling. It hides the fairy after a hint, refreshes the score,
	/// runs cheats, turns a level completion into a next-level request, cancels magic when Level
	/// asks for it, handles the 3D and magic buttons, and applies pending mana costs.
	/// </summary>
	void Update ()
	{
        if (wait_end_hint_dialog && Level.dialogue_script.CheckStartedDialogue()==DialogueState.isNotStarted)
        {
            Level.hero_script.HideFairy();
            wait_end_hint_dialog=false;
        }

		if (text_scores!=null)
		{
            // Left-pads the total with zeros to six digits, e.g. 1234 becomes "001234"; a total
            // with more than six digits is shown as is.
            int full_scores=scores+Level.this_level_score;
            if (full_scores!=last_scores)
            {
                last_scores=full_scores;
                string str_scores=full_scores.ToString();
				while (str_scores.Length<6)
				{
					str_scores="0"+str_scores;
				}
                
				text_scores.RewriteText(str_scores);
            }
		}
        
        UpdateCheats();
        
        // Completion is consumed here and turned into a next-level request; the actual switch
        // waits for the fade countdown in OnGUI.
        if (Level.level_complete==true)
		{
			Level.level_complete=false;
            next_level=true;
            need_set_fade_pause=true;
		}
        
        // Level can ask to leave magic mode; any mana held by the selected button is given back
        // before the selection is cleared.
        if (Level.reset_magic_mode==true)
        {
            if (GameLoop.num_mana_button>=0)
            {
                magic_button_scripts[GameLoop.num_mana_button].ReturnMana();
            }
            
            Level.magic_mode=false;
            Level.reset_magic_mode=false;
			GameLoop.num_mana_button=-1;
        }
		
   		if (Input.GetKeyDown(KeyCode.F2))
        {
			ProcessPurposeGameScreenshot();
        }
        
        // Each pressed 3D button is dispatched by its purpose_in_menu string, and its pressed
        // state is then reset so the press counts once.
        for (int i=0;i<button3d_scripts.Length;i++)
        {
       		if (button3d_scripts[i].ButtonDown())
       		{
                string str_purpose=button3d_scripts[i].purpose_in_menu;
				switch(str_purpose)
				{
					case "game screenshot":
						ProcessPurposeGameScreenshot();
						break;
					case "game door":
						ProcessPurposeGameDoor();
						break;
					case "game help":
						ProcessPurposeGameHelp();
						break;
				}
				button3d_scripts[i].TempResetPressedState();
       		}
			
			//Отключение кнопки подсказок на 1-ом и 2-ом уровнеи
			if (button3d_scripts[i].purpose_in_menu=="game help")
			{
                // The help button stays disabled on pack 1 levels 1 and 2, and whenever the hero
                // reports no fairy in the game. Its state is re-evaluated every frame.
                if ((level.pack_num==1 && level.level_num==1)
                    || (level.pack_num==1 && level.level_num==2)
                    || (Level.hero_script!=null && !Level.hero_script.CheckFairyInGame()))
                {
                    button3d_scripts[i].EnableButton(false);
                }
                else
                {
                    button3d_scripts[i].EnableButton(true);
                }
			}
        }      
        
        // The mouse-following effect only exists while magic mode is on.
        if (!Level.magic_mode && created_selected_magic!=null)
        {
            Destroy(created_selected_magic);
        }
        
        // Declared outside the loop, so once a button has been cancelled, no other magic button is
        // processed for selection in the same frame.
        bool have_pressed=false;
		for (int i=0;i<magic_button_scripts.Length;i++)
        {
       		if (magic_button_scripts[i].ButtonDown())
       		{
                // A press while a magic is active first refunds the active button. Pressing the
                // same button again only cancels; pressing a different one switches the selection
                // to that button.
                if (Level.magic_mode && GameLoop.num_mana_button>=0)
                {
                    magic_button_scripts[GameLoop.num_mana_button].ReturnMana();
                    if (GameLoop.num_mana_button==i)
                    {
                        Level.magic_mode=false;
                        have_pressed=true;
                    }
                    GameLoop.num_mana_button=-1;
                }
                
                if (!have_pressed)
                {
                    // Each case records the button, takes its mana and asks Level to enter the
                    // matching magic. Earthquake and gift create no following effect, while the
                    // other magics do.
                    string str_purpose=magic_button_scripts[i].purpose_in_menu;
					switch(str_purpose)
					{
						case "game chain":
							GameLoop.num_mana_button=i;
							magic_button_scripts[i].GetManaForMagic();
							CreateSelectedMagicEffect(i);
							ProcessPurposeGameChain();
							break;
						case "game bomb":
							GameLoop.num_mana_button=i;
							magic_button_scripts[i].GetManaForMagic();
							CreateSelectedMagicEffect(i);
							ProcessPurposeGameBomb();
							break;
						case "game earthquake":
							GameLoop.num_mana_button=i;
							magic_button_scripts[i].GetManaForMagic();
							ProcessPurposeGameEarthquake();
							break;
						case "game tile":
							GameLoop.num_mana_button=i;
							magic_button_scripts[i].GetManaForMagic();
							CreateSelectedMagicEffect(i);
							ProcessPurposeGameTiles();
							break;
						case "game teleport":
							GameLoop.num_mana_button=i;
							magic_button_scripts[i].GetManaForMagic();
							CreateSelectedMagicEffect(i);
							ProcessPurposeGameTeleport();
							break;
						case "game impuls":
							GameLoop.num_mana_button=i;
							magic_button_scripts[i].GetManaForMagic();
							CreateSelectedMagicEffect(i);
							ProcessPurposeGameImpuls();
							break;
						case "game clone":
							GameLoop.num_mana_button=i;
							magic_button_scripts[i].GetManaForMagic();
							CreateSelectedMagicEffect(i);
							ProcessPurposeGameClone();
							break;
						case "game gift":
							GameLoop.num_mana_button=i;
							magic_button_scripts[i].GetManaForMagic();
							ProcessPurposeGameGift();
							break;
					}
                }
                	
                magic_button_scripts[i].TempResetPressedState();
       		}
        }
        
        if (need_set_magic_cost)
        {
            need_set_magic_cost=false;
            for (int i=0;i<magic_button_scripts.Length;i++)
            {
                // GetMagicBlockNumber is treated as 1-based, so subtracting 1 gives an index of 0
                // to 7; other values are skipped. The artefact checked is that index plus 7, e.g.
                // magic index 2 checks artefact 9 and artefact_magic_cost[2].
                int magic_num=Level.GetMagicBlockNumber(magic_button_scripts[i].purpose_in_menu)-1;
                if (magic_num>=0 && magic_num<=7)
                {
                    magic_button_scripts[i].SetCurrentMagicCost(Level.CheckUseArtefact(magic_num+7) && Level.artefact_magic_cost[magic_num]);
                    magic_button_scripts[i].IsOil=Level.dirty_bottles[magic_num]; 
                }
            }
        }
	}

	void ExitFromGame()
	{
		Application.Quit();
	}
    
    /// <summary>
    /// Creates the selected-magic effect if there is none, attaches it to every free
    /// DragObjectWithMouse under the main camera, and tints it with the button's colours. Existing
    /// alpha values are kept throughout.
    /// </summary>
    void CreateSelectedMagicEffect(int _num_button)
    {
        if (created_selected_magic==null)
        {
            created_selected_magic=(GameObject)Instantiate(selected_magic, new Vector3(0f,0f,0f), Quaternion.identity);
        }
        
        Component[] drag_objects;
		drag_objects=Camera.mainCamera.GetComponentsInChildren(typeof(DragObjectWithMouse));
        foreach(DragObjectWithMouse drag_object in drag_objects)
        {
            // Only drag objects without a target are given the effect, so a drag that is already
            // running keeps its target.
            if (drag_object.target==null)
            {
                drag_object.SetTarget(created_selected_magic.transform);
                drag_object.DragLoop();
            }
        }
        
        Color color_get=magic_button_scripts[_num_button].fx_magic_get_color;
        Color color_in=magic_button_scripts[_num_button].fx_magic_in_color;
        
        MeshRenderer[] mesh_renderers=created_selected_magic.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer current_mesh in mesh_renderers)
        {
            // Only materials using these two shaders are tinted with fx_magic_get_color; other
            // materials keep their colours.
            if (current_mesh.material.shader.name=="fairy/Particles/Additive"
                ||current_mesh.material.shader.name=="fairy/Transparent/VertexLit")
            {
                Color my_color=current_mesh.material.GetColor("_Color");
                my_color.r=color_get.r;
                my_color.g=color_get.g;
                my_color.b=color_get.b;
                current_mesh.material.SetColor("_Color", my_color);
            }
        }
        
        // The first five colorAnimation entries take fx_magic_in_color, which assumes the array
        // has at least five entries. The array is assigned back so the animator uses the changed
        // colours.
        ParticleAnimator particle_animator=created_selected_magic.GetComponentInChildren<ParticleAnimator>();
        if (particle_animator!=null)
        {
            Color[] array_colors;
            array_colors=particle_animator.colorAnimation;
            array_colors[0].r=color_in.r;
            array_colors[0].g=color_in.g;
            array_colors[0].b=color_in.b;
            array_colors[1].r=color_in.r;
            array_colors[1].g=color_in.g;
            array_colors[1].b=color_in.b;
            array_colors[2].r=color_in.r;
            array_colors[2].g=color_in.g;
            array_colors[2].b=color_in.b;
            array_colors[3].r=color_in.r;
            array_colors[3].g=color_in.g;
            array_colors[3].b=color_in.b;
            array_colors[4].r=color_in.r;
            array_colors[4].g=color_in.g;
            array_colors[4].b=color_in.b;
            
            particle_animator.colorAnimation=array_colors;
        }
    }
	
	/// <summary>
	/// Only raises the flag; the costs are applied on the next Update of this component.
	/// </summary>
	public static void SetMagicButtonManaCost()
	{
		need_set_magic_cost=true;
	}
	
	/// <summary>
	/// Returns the first magic button whose purpose_in_menu equals the name, or null if none
	/// matches.
	/// </summary>
	public static MagicButton GetMagicButtonScript(string _name)
	{
		for (int i=0;i<magic_button_scripts.Length;i++)
		{
			if (magic_button_scripts[i].purpose_in_menu==_name)
			{
				return magic_button_scripts[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// True as soon as any magic button reports IsEnableMagic, false when there are none.
	/// </summary>
	public static bool IsMagicButtonsHaveManaForMagic()
	{
		for (int i=0;i<magic_button_scripts.Length;i++)
		{
			if (magic_button_scripts[i].IsEnableMagic())
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Draws the black overlay and moves fade_alpha for the two phases of a transition, scaling
	/// music and sound by the visible part of the scene.
	/// </summary>
	void DrawFadeTexture()
	{
        Color color_texture=Color.black;
		// When show_level is true the new level is shown: a remaining loading screen is first
		// covered by fading to full black and then destroyed, after which the black fades away.
		if (show_level)
		{
			if (created_loading_screen!=null)
			{
				fade_alpha+= black_screen_speed_appear * Time.deltaTime;
				if (fade_alpha>1)
				{
					fade_alpha=1;
					Destroy(created_loading_screen);
				}
			}
			else
			{
				fade_alpha-=black_screen_speed_disappear * Time.deltaTime;
			}

			if (save_music_volume!=-1)
			{
				// Volume follows the uncovered fraction (1 - alpha). For example, a saved music
				// volume of 0.8 at alpha 0.25 gives (0.8 - 0.2) * 100 = 60.
				Level.music_control.SetMusicAndSoundVolume((save_music_volume-save_music_volume*fade_alpha)*100.0f,(save_sound_volume-save_sound_volume*fade_alpha)*100.0f);
			}
			// Scroll pointers stay hidden during the fade and are shown again only after it ends,
			// and only if the level wants them.
			Level.mouse_cursor.can_scroll_top_show=false;
			Level.mouse_cursor.can_scroll_bottom_show=false;
			if (fade_alpha<0)
			{
				fade_alpha=0;
				// At full transparency the saved volumes are restored exactly and the sentinel is
				// reset, so the next transition captures fresh values.
				if (save_music_volume!=-1)
				{
					Level.music_control.SetMusicAndSoundVolume(save_music_volume*100.0f,save_sound_volume*100.0f);
					save_music_volume=-1;
					save_sound_volume=-1;
				}
				if (Level.show_scroll_pointers)
				{
					Level.mouse_cursor.can_scroll_top_show=true;
					Level.mouse_cursor.can_scroll_bottom_show=true;
				}
			}
		}
		else
		{
			// While the level is hidden: fade to black, then place the loading screen under the
			// camera, offset by 300 on x and z and parented so it moves with the camera, then fade
			// out of black to reveal it.
			if (created_loading_screen==null)
			{
				if (save_music_volume!=-1)
				{
					Level.music_control.SetMusicAndSoundVolume((save_music_volume-save_music_volume*fade_alpha)*100.0f,(save_sound_volume-save_sound_volume*fade_alpha)*100.0f);
				}

				fade_alpha+=black_screen_speed_appear * Time.deltaTime;
				if (fade_alpha>1)
				{
					fade_alpha=1;
					Vector3 pos=Camera.mainCamera.transform.position;
					Vector3 vec_pos=new Vector3(pos.x-300,0, Camera.mainCamera.transform.position.z-300);
					created_loading_screen=(GameObject)Instantiate(loading_screen, vec_pos, Quaternion.identity);
					created_loading_screen.transform.parent=Camera.mainCamera.transform;
				}
			}
			else
			{
				fade_alpha-=black_screen_speed_disappear * Time.deltaTime;
				if (fade_alpha<0)
				{
					fade_alpha=0;
				}
			}
			Level.mouse_cursor.can_scroll_top_show=false;
			Level.mouse_cursor.can_scroll_bottom_show=false;
            // Any open dialogue is closed on every call while the level is hidden.
            Level.dialogue_script.CloseDialogue();
		}
		color_texture.a=fade_alpha;
		// Nothing is drawn when the overlay is fully transparent. GUI.color is restored to white
		// so later GUI drawing is not tinted.
		if (fade_alpha!=0)
		{
		    GUI.color=color_texture;
		    Rect rc=new Rect(0,0,Screen.width,Screen.height);
		    GUI.DrawTexture(rc, fade_texture);
		    GUI.color=Color.white;
		}
	}
	
	/// <summary>
	/// Raises fade_alpha toward 1 and draws the current fade texture tinted white; OnGUI switches
	/// to the white texture and resets alpha before the first call.
	/// </summary>
	void DrawFadeWhiteTexture()
	{
		fade_alpha+=white_screen_speed_appear * Time.deltaTime;
		if (fade_alpha>1)
		{
			fade_alpha=1;
		}
        Color color_texture=Color.white;
		color_texture.a=fade_alpha;
		if (fade_alpha!=0)
		{
		    GUI.color=color_texture;
		    Rect rc=new Rect(0,0,Screen.width,Screen.height);
		    GUI.DrawTexture(rc, fade_texture);
		    GUI.color=Color.white;
		}
	}
		
	/// <summary>
	/// Runs the transition timer and the fades, then computes pos_x. The countdown is started here
	/// from need_set_fade_pause, and the level-change methods are called only when it expires.
	/// </summary>
	void OnGUI ()
	{
		if (need_set_fade_pause)
		{
			cur_fade_pause=fade_pause;
			need_set_fade_pause=false;
		}

		// Outside the end game the black texture is always put back, including after a white
		// end-game fade.
		if (fade_texture==null || (!end_game && fade_texture.name=="tx_white_for_fade"))
		{
			fade_texture=Resources.Load("_GUI/tx_for_fade") as Texture;
		}
		
		stop_all_coroutines=false;
		// End game: the texture is swapped to white once (detected by its name), with alpha
		// starting at 0, and the restart happens only if reset_level is also set when the
		// countdown ends.
		if (end_game)
		{
			if (fade_texture.name=="tx_for_fade")
			{
				fade_texture=Resources.Load("_GUI/tx_white_for_fade") as Texture;
    			fade_alpha=0;
			}
	        cur_fade_pause-=Time.deltaTime;
	        if (cur_fade_pause<0)
	        {
	        	cur_fade_pause=0;
				if (reset_level)
				{
					ResetLevel();
				}
	        }
            
            if (Level.dialogue_script.CheckStartedDialogue()!=DialogueState.isNotStarted)
            {
                Level.dialogue_script.CloseDialogue();
                Level.hero_script.HideFairy();
            }
            
	        StopAllCoroutines();
	        stop_all_coroutines=true;
			DrawFadeWhiteTexture();
		}
		else
		{
	        // Any pending change, or a countdown still running, keeps coroutines stopped, hides
	        // the level and closes dialogues until the timer expires.
	        if (go_to_main_menu || reset_level || next_level || previous_level || cur_fade_pause>0)
	        {
	            stop_all_coroutines=true;
	            StopAllCoroutines();
	            
	            if (Level.dialogue_script.CheckStartedDialogue()!=DialogueState.isNotStarted)
	            {
	                Level.dialogue_script.CloseDialogue();
	                Level.dialogue_script.Restart();
	                Level.hero_script.HideFairy();
	            }
	            // Настройка таймера перезагрузки уровня/	показа окна статистики уровня
	            cur_fade_pause-=Time.deltaTime;
		        show_level=false;
		        // When the timer expires the pending actions run in a fixed order: reset, next,
		        // previous, then main menu, and the level-finish effect is removed.
		        if (cur_fade_pause<0)
		        {
		            cur_fade_pause=0;
					if (reset_level)
					{
						ResetLevel();
					}
					if (next_level)
					{
						NextLevel();
					}
					if (previous_level)
					{
						PreviousLevel();
					}

					if (go_to_main_menu)
					{
						ToMainMenu();
					}
	                
					if (Level.created_finish_level_effect!=null)
					{
						Destroy(Level.created_finish_level_effect);
					}
		        }
		        // Volumes are captured only once per transition, because the sentinel stays
		        // non-negative until the fade-in restores them.
		        if (save_music_volume==-1)
		        {
					save_music_volume=Level.music_control.GetMusicVolume();
					save_sound_volume=AudioListener.volume;
		        }
	        }
				
			DrawFadeTexture();
		}
		
		if (fairy_gui!=null)
		{
			GUI.skin=fairy_gui;
		}
        // Starts from the right edge minus the offset and subtracts the gap to the right of the
        // camera viewport. For example, a width of 1280 with viewport xMax 1200 gives 1280 - 66 -
        // 80 = 1134; a viewport starting past x = 1 adds 33.
        pos_x=Screen.width-offset_from_right_sreen_edge;
        pos_x-=(Screen.width-(int)check_res.camera.pixelRect.xMax);
        if (check_res.camera.pixelRect.xMin>1)
        {
            pos_x+=33;    
        }
	}
	
	/// <summary>
	/// Loads the splash scene and clears the menu request; show_level is set first so the next fade
	/// runs as a fade-in.
	/// </summary>
	void ToMainMenu()
	{
		show_level=true;
	    go_to_main_menu=false;
		Application.LoadLevel("_Splash");
	}
	
     /// <summary>
     /// Resets mana on every magic button and enables only the magics that Level allows on the
     /// current level; it is called after every level change.
     /// </summary>
     void ResetMana()
     {
         for (int i=0;i<magic_button_scripts.Length;i++)
         {
             magic_button_scripts[i].ResetMana();
             magic_button_scripts[i].EnableButton(level.EnabledMagicButton(magic_button_scripts[i].purpose_in_menu));
         }
     }
	
	/// <summary>
	/// Finishes the current level. It adds its score to the saved total, records the coins and gems
	/// found, updates level progress (0 means locked, 1 open, 2 all collected), then moves in place
	/// to another level or returns to the splash scene.
	/// </summary>
	void NextLevel()
	{
        next_level=false;
        
		if (Level.go_to_rewards)
		{
			MegaGUI.entered_from_game_into_rewards=true;
		}
        
        InsertHighScore.SetCurrentPlayerScore(scores+Level.this_level_score);
        InsertHighScore.CheckHighScoreValidity(scores,scores+Level.this_level_score);
		scores=scores+Level.this_level_score;
 		MegaGUI.entered_from_game=true;

        int[] all_coins_on_level;
        // The array holds four coin counts at indices 0 to 3 and five gem counts at indices 4 to
        // 8, in the order the InsertHighScore calls expect.
        level.GetCountCoinsAndGems(out all_coins_on_level, true);
        InsertHighScore.SetFoundedCoinsOnLevel(level.pack_num,level.level_num,all_coins_on_level[0],all_coins_on_level[1],all_coins_on_level[2],all_coins_on_level[3]);
        InsertHighScore.SetFoundedGemsOnLevel(level.pack_num,level.level_num,all_coins_on_level[4],all_coins_on_level[5],all_coins_on_level[6], all_coins_on_level[7], all_coins_on_level[8]);

        bool is_all_coins=false;
        if (InsertHighScore.IsAllCoinsFoundOnLevel(level.pack_num,level.level_num) 
            && InsertHighScore.IsAllGemsFoundOnLevel(level.pack_num,level.level_num))
        {
            is_all_coins=true;
        }
        
        // On a level with a secret door, full collection counts only if the hero left through that
        // door.
        if (is_all_coins && Level.level_have_secret_door && !Level.hero_exit_in_secret_door)
        {
            is_all_coins=false;
        }

       int[] done_levels_buf;
       // With no saved main progress, a fresh array is created with only the first entry open, and
       // the launch target is set to pack 1, level 0.
       if (!InsertHighScore.GetLevelProgress(out done_levels_buf))
       {
           done_levels_buf=new int[InsertHighScore.level_count];
           done_levels_buf[0]=1;
           if (InsertHighScore.SetLevelProgress(done_levels_buf))
           {
                GameSettings.pack_to_launch=1;
                GameSettings.level_to_launch=0;
           }
       }

		// The side progress has 15 entries and is created with all zeros if it is missing.
		if (!InsertHighScore.GetLevelProgressSide(out done_levels_buf))
		{
			done_levels_buf=new int[15];
			for (int i=0;i<done_levels_buf.Length;i++)
			{
				done_levels_buf[i]=0;
			}

			InsertHighScore.SetLevelProgressSide(done_levels_buf);
		}

		// Packs 7 and up use the side array: pack 7 maps level n to index n-1, and later packs to
		// index 5+n-1, e.g. pack 8 level 3 gives index 7.
		if (level.pack_num>=7)
		{
			int number_side_pack_level=0;
			if (level.pack_num==7)
			{
				number_side_pack_level=level.level_num-1;
			}
			else
			{
				number_side_pack_level=5+level.level_num-1;
			}			

			if (InsertHighScore.GetLevelProgressSide(out done_levels_buf))
			{
				if (is_all_coins)
				{
					// A value of 2 is never lowered. SaveLastPackAndLevel is called only the first
					// time a level reaches 2.
					if (done_levels_buf[number_side_pack_level]!=2)
					{
						InsertHighScore.SaveLastPackAndLevel(level.pack_num, level.level_num);
					}
					done_levels_buf[number_side_pack_level]=2;
				}
				else
				{
					if (done_levels_buf[number_side_pack_level]!=2)
					{
						done_levels_buf[number_side_pack_level]=1;
					}
				}
			}
			else
			{
				done_levels_buf=new int[15];
				for (int i=0;i<done_levels_buf.Length;i++)
				{
					done_levels_buf[i]=0;
				}

				if (is_all_coins)
				{
					if (done_levels_buf[number_side_pack_level]!=2)
					{
						InsertHighScore.SaveLastPackAndLevel(level.pack_num, level.level_num);
					}
					done_levels_buf[number_side_pack_level]=2;
				}
				else
				{
					done_levels_buf[number_side_pack_level]=1;
				}
			}
			InsertHighScore.SetLevelProgressSide(done_levels_buf);
		}
		else
		{
			// Main packs: index level_line-1 is the finished level and index level_line is the
			// next one. The next level is opened (set to 1) only when it lies past the last level
			// reported by GetLastLevelEasy, that value is below level_count-1, and the level is
			// not already at 2.
			InsertHighScore.GetLevelProgress(out done_levels_buf);
			int lang_ez=InsertHighScore.GetLastLevelEasy();
			int level_line=InsertHighScore.GetLevelNumberLine(level.pack_num,level.level_num);
			if (is_all_coins)
			{
				if (done_levels_buf[level_line-1]!=2)
				{
					InsertHighScore.SaveLastPackAndLevel(level.pack_num, level.level_num);
				}
				done_levels_buf[level_line-1]=2;
			}
			if (level_line>lang_ez && lang_ez<InsertHighScore.level_count-1 && done_levels_buf[level_line]!=2)
			{
				done_levels_buf[level_line]=1;
			}

			InsertHighScore.SetLevelProgress(done_levels_buf);			
		}
        
        // Moves in place when GetLastLevelEasy is below 2 or a cheat asked for it. Otherwise it
        // goes to a side level after a secret-door exit, or back to the splash scene.
        if (InsertHighScore.GetLastLevelEasy()<2 || cheat_next)
        {
			if (!cheat_next)
			{
				// Without the cheat, the level number is reloaded from GameSettings after UpdatePL
				// before it is incremented.
				MegaGUI.UpdatePL(InsertHighScore.GetLastLevelEasy());
                level.level_num=GameSettings.level_to_launch;
			}
            level.IncrementLevel();
            ResetMana();
            cheat_next=false;
        }
        else
        {
            if (Level.hero_exit_in_secret_door)
            {
                InsertHighScore.GetLevelProgressSide(out done_levels_buf);
                // The key packs pack and level into one number, e.g. pack 2 level 3 gives 13.
                // Listed keys open a side-progress entry and set the launch target; IncrementLevel
                // then loads the level after it. Any other key returns to the splash scene.
                int key=(level.pack_num-1)*10+level.level_num;
                switch (key)
                {
                    case 9:
                        done_levels_buf[0]=1; 
						GameSettings.pack_to_launch=7;
						GameSettings.level_to_launch=0;
						level.pack_num=GameSettings.pack_to_launch;
						level.level_num=GameSettings.level_to_launch;
						level.IncrementLevel();
						ResetMana();
                        break;
                    case 13:
                        done_levels_buf[1]=1; 
						GameSettings.pack_to_launch=7;
						GameSettings.level_to_launch=1;
						level.pack_num=GameSettings.pack_to_launch;
						level.level_num=GameSettings.level_to_launch;
						level.IncrementLevel();
						ResetMana();
                        break;
                    case 23:
                        done_levels_buf[2]=1; 
						GameSettings.pack_to_launch=7;
						GameSettings.level_to_launch=2;
						level.pack_num=GameSettings.pack_to_launch;
						level.level_num=GameSettings.level_to_launch;
						level.IncrementLevel();
						ResetMana();
                        break;
                    case 32:
                        done_levels_buf[3]=1; 
						GameSettings.pack_to_launch=7;
						GameSettings.level_to_launch=3;
						level.pack_num=GameSettings.pack_to_launch;
						level.level_num=GameSettings.level_to_launch;
						level.IncrementLevel();
						ResetMana();
                        break;
                    case 44:
                        done_levels_buf[4]=1; 
						GameSettings.pack_to_launch=7;
						GameSettings.level_to_launch=4;
						level.pack_num=GameSettings.pack_to_launch;
						level.level_num=GameSettings.level_to_launch;
						level.IncrementLevel();
						ResetMana();
                        break;
                    case 55:
                        done_levels_buf[14]=1; 
						GameSettings.pack_to_launch=8;
						GameSettings.level_to_launch=9;
						level.pack_num=GameSettings.pack_to_launch;
						level.level_num=GameSettings.level_to_launch;
						level.IncrementLevel();
						ResetMana();
                        break;
                    default:
						MegaGUI.entered_from_game=true;
						MegaGUI.entered_from_game_into_menu=false;
						level.ResetLevel(false);
						Application.LoadLevel("_Splash");
                        break;
                }
                InsertHighScore.SetLevelProgressSide(done_levels_buf);
            }
            else
            {
				MegaGUI.entered_from_game=true;
				MegaGUI.entered_from_game_into_menu=false;
				level.ResetLevel(false);
                Application.LoadLevel("_Splash");
            }
        }
		
		// The new level fades in whichever branch ran. A full garbage collection runs after the
		// switch.
		show_level=true;
		
		System.GC.Collect();
	}
	
	/// <summary>
	/// Restarts at the level number one below the current one in the same pack, and then resets
	/// mana.
	/// </summary>
	void PreviousLevel()
	{
	    show_level=true;
	    previous_level=false;
		level.BeginLevel(level.pack_num,level.level_num-1);
		ResetMana();
	}

	/// <summary>
	/// Restarts the current level. In the end game it first saves the score, marks the level fully
	/// collected, loads the ending scene and clears end_game. Otherwise each button saves its mana
	/// count before the restart. BeginLevel and ResetMana run in both cases.
	/// </summary>
	void ResetLevel()
	{
		show_level=true;
	    reset_level=false;
	    
	    if (end_game)
	    {
            int[] level_done_buf;
        
            InsertHighScore.SetCurrentPlayerScore(scores+Level.this_level_score);
            InsertHighScore.CheckHighScoreValidity(scores,scores+Level.this_level_score);
            scores=scores+Level.this_level_score;
            // The level is marked with 2 only if saved progress exists; SaveLastPackAndLevel runs
            // only the first time it reaches 2.
            if (InsertHighScore.GetLevelProgress(out level_done_buf))
            {
                int level_line=InsertHighScore.GetLevelNumberLine(level.pack_num,level.level_num);
                if (level_done_buf[level_line-1]!=2)
                {
                    InsertHighScore.SaveLastPackAndLevel(level.pack_num, level.level_num);
                }
                level_done_buf[level_line-1]=2;
                InsertHighScore.SetLevelProgress(level_done_buf);
            }
            
			MegaGUI.new_game=false;
            Application.LoadLevel("_Room_end");
			end_game=false;
	    }
	    else
	    {
            for (int i=0;i<magic_button_scripts.Length;i++)
            {
                magic_button_scripts[i].SetSaveManaCount();
            }
	    }
		level.BeginLevel(level.pack_num,level.level_num);
		ResetMana();
	}
    
    /// <summary>
    /// Checks cheat input. With cheat_enable false, the typed text is collected and matched against
    /// letter sequences; with it true, single keys control speed, level changes, magic and mana,
    /// and the FPS display.
    /// </summary>
    void UpdateCheats()
    {
        if (!cheat_enable)
        {
            if (Input.inputString!="")
            {
                input_string+=Input.inputString;
            }
            // Matching starts once more than three characters are buffered. Each matched sequence
            // clears the buffer so it fires once.
            if (input_string.Length>3)
            {
                if (input_string.Contains("nxtli"))
                {
                    next_level=true;
                    cheat_next=true;
                    need_set_fade_pause=true;
                    input_string="";
                }
                if (input_string.Contains("madab"))
                {
                    for (int i=0;i<magic_button_scripts.Length;i++)
                    {
                        magic_button_scripts[i].AddMana(100,false);    
                    }

                    input_string="";
                }
                if (input_string.Contains("tbmoh"))
                {
                    level.ChooseBombMagic();
                    input_string="";
                }
                if (input_string.Contains("eabac"))
                {
                    level.DestroyLevel1Blocks();
                    input_string="";
                }
                if (input_string.Contains("shfps"))
                {
                    GameObject observerObject=GameObject.Find ("FPSText");
                    showFPS observer = observerObject.GetComponent<showFPS>();  
                    if (observer!=null)
                    {
                        observer.update_gui=!observer.update_gui;
                    }

                    input_string="";
                }
                
                // When the buffer grows past ten characters, only its last five are kept, so a
                // sequence split across the trim can still complete.
                if (input_string.Length>10)
                {
                    input_string=input_string.Remove(0,input_string.Length-5);
                }
            }
            
            return;
        }
        // While stepping frame by frame, time runs only on the frame where t is pressed. Pressing
        // y leaves this mode at normal speed.
        if (one_frame_mode)
		{
			if (Input.GetKeyDown("t"))
			{
				Time.timeScale=1.0f;
			}
			else
			{
				Time.timeScale=0;
			}
		}
        
        // Toggles Level.magic_cheat and requests a level restart through the normal fade
        // countdown.
        if (Input.GetKeyDown("s"))
        {
			Level.magic_cheat=!Level.magic_cheat;
            reset_level=true;
            need_set_fade_pause=true;
        }
        if (Input.GetKeyDown("t"))
        {
        	one_frame_mode=true;
        }
        if (Input.GetKeyDown("y"))
        {
        	one_frame_mode=false;
			Time.timeScale=1.0f;
        }
		
		// Each press moves to the next speed in the cycle 1, 0.1, 0.01, 0 and then back to 1.
		if (Input.GetKeyDown("p"))
		{
			if (slow_mode==0)
			{
				Time.timeScale=0.1f;
				slow_mode=1;
			}
			else
			if (slow_mode==1)
			{
				Time.timeScale=0.01f;
				slow_mode=2;
			}
			else
			if (slow_mode==2)
			{
				Time.timeScale=0.0f;
				slow_mode=3;
			}
			else
			{
				Time.timeScale=1.0f;
				slow_mode=0;
			}
		}

		if (Input.GetKeyDown("f"))
		{
		    GameObject observerObject=GameObject.Find ("FPSText");
		    showFPS observer = observerObject.GetComponent<showFPS>();  
		    if (observer!=null)
		    {
				observer.update_gui=!observer.update_gui;
		    }
		}
        
		if (Input.GetKeyDown("r"))
		{
		    reset_level=true;
            need_set_fade_pause=true;
		}
        
		// The n key asks for the next level the same way a completed level does, but cheat_next
		// makes NextLevel step straight to the following level.
		if (Input.GetKeyDown("n"))
		{
		    next_level=true;
            cheat_next=true;
            need_set_fade_pause=true;
		}
        
		if (Input.GetKeyDown("b"))
		{
		    previous_level=true;
            need_set_fade_pause=true;
		}
        
		if (Input.GetKeyDown("g"))
		{
		    level.ChooseBombMagic();
		}
        
		if (Input.GetKeyDown("h"))
		{
		    level.DestroyLevel1Blocks();
		}
        
		if (Input.GetKeyDown("a"))
		{
            for (int i=0;i<magic_button_scripts.Length;i++)
            {
                magic_button_scripts[i].AddMana(100,false);    
            }
		}
    }
    /// <summary>
    /// The ProcessPurposeGame methods below each forward one magic selection to the matching Level
    /// method.
    /// </summary>
    void ProcessPurposeGameChain()
    {
        level.ChooseLightningBoltMagic();
    }
    void ProcessPurposeGameBomb()
    {
        level.ChooseBombMagic();
    }
    void ProcessPurposeGameEarthquake()
    {
        level.ChooseEarthquake();
    }
    void ProcessPurposeGameTiles()
    {
        level.ChooseCreateBackTile();
    }
    void ProcessPurposeGameTeleport()
    {
        level.ChooseTeleportHero();
    }
    void ProcessPurposeGameImpuls()
    {
        level.ChooseImpuls();
    }
    void ProcessPurposeGameClone()
    {
        level.ChooseClone();
    }
    void ProcessPurposeGameGift()
    {
        level.ChooseGift();
    }
	/// <summary>
	/// Builds a file name from the month, the weekday and the time of day with colons and dots
	/// removed, e.g. 14:05:09.1234567 gives 1405091234567. It then captures the screen under that
	/// relative name, also into a Pictures subfolder on macOS players, and to the desktop, before
	/// playing a sound and showing a short message.
	/// </summary>
	void ProcessPurposeGameScreenshot()
	{
        DateTime dt=DateTime.Now;
        string str_time=dt.TimeOfDay.ToString().Replace(":","");
        str_time=str_time.Replace(".","");
        string str_p;
        str_p=dt.Month+dt.DayOfWeek.ToString()+str_time;

        string str_media="screenshot"+str_p+".png";
        
        const string str_folder="DreamWoodsScreenShot";
        string full_folder="";
        
        string tmp_str=Application.dataPath+@"/";
        Application.CaptureScreenshot(str_media);
        if (Application.platform==RuntimePlatform.OSXPlayer || Application.platform==RuntimePlatform.OSXWebPlayer)
        {
            tmp_str=Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)+@"/";
        
            string[] folders=System.IO.Directory.GetDirectories(tmp_str);
            bool have_media=false;
            foreach(string folder in folders)
            {
                // The folder is created only if this loop found no match.
                if (folder==str_folder)
                {
                    have_media=true;
                }
            }
        
            full_folder=tmp_str+str_folder+@"/";
            if (!have_media)
            {
                System.IO.Directory.CreateDirectory(full_folder);
            }
        
            Application.CaptureScreenshot(full_folder+str_media);
        }
        tmp_str=Environment.GetFolderPath(Environment.SpecialFolder.Desktop)+@"/";
        Application.CaptureScreenshot(tmp_str+str_media);
        
        Level.sound_control.PlaySound("screenshot", new Vector3(0,0,0), null);
        Level.dialogue_script.StartMessage("Screenshot!",1.5f,1.0f);
	}
	/// <summary>
	/// The door button reuses the pause window's escape handling.
	/// </summary>
	void ProcessPurposeGameDoor()
	{
		gpw.ProcessEscape();
	}
	/// <summary>
	/// The hint starts only when the game is not paused, a fairy is in the game and no dialogue is
	/// running. The fairy appears at 40% of the screen width and 60% of the height, at depth 700,
	/// and the dialogue follows after time_help_appear seconds.
	/// </summary>
	void ProcessPurposeGameHelp()
	{
        if (!Level.paused && Level.hero_script.CheckFairyInGame() && Level.dialogue_script.CheckStartedDialogue()==DialogueState.isNotStarted)
		{
			Vector3 vec3_pos=Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width*0.4f, Screen.height*0.6f, 700.0f));
			Level.hero_script.ShowFairy(vec3_pos);
			StartCoroutine(WaitAndStartFairyHelp(time_help_appear));
		}
	}
    
	/// <summary>
	/// After the delay it marks the hint as running, so Update can hide the fairy when the dialogue
	/// ends. It then opens the fairy dialogue for the current pack and level, anchored to the
	/// fairy's transform with an OK button.
	/// </summary>
	IEnumerator WaitAndStartFairyHelp(float _time)
	{
		yield return new WaitForSeconds(_time);
		
        wait_end_hint_dialog=true;
		Level.dialogue_script.ChangeFairyButtonText("OK");
		Level.dialogue_script.ChangeBubbleButtonStyle("bubbleButton3");
	    Level.dialogue_script.StartFairyDialogue(level.pack_num,level.level_num,8,4,
			true,
	        Level.hero_script.GetFairy().transform,
	        new Vector2(0,0));
	}
}
