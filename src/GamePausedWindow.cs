/*
 * Runs the in-game pause menu and its yes/no confirmation and options panels, and moves the game
 * between playing and paused. Escape goes through ProcessEscape, which picks one action in
 * priority order: cancel options, cancel a pending confirmation, resume, or pause. Each panel
 * follows a 3D transform whose show/hide animations are cross-faded by ShowMenu/HideMenu, and
 * OnGUI draws a panel while its show flag is set. Confirmation actions are held in the
 * func_yes/func_cancel delegates until a button is pressed. Option values are previewed live,
 * written through InsertHighScore on OK, and reloaded from it on Cancel.
 */
using UnityEngine;

public partial class GamePausedWindow : MonoBehaviour
{
    private float window_width;
    private float window_height;
	public float short_button_width;
	public float short_button_height;
	public float stretch_button_size;
    private float new_button_width;
    private float new_button_height;
	public GUISkin fairy_gui_skin;
	private CheckResolutions check_res;
	private string user_name;
	private Color tmp_color;
	private Font tmp_font;
	private GameText gt;
	private TextTmp gte;
	private GameObject glob;
	/// <summary>
	/// Screen-space anchor for target, with GUI y measured from the top; only x and y are set, in
	/// UpdateScreenPosition.
	/// </summary>
	private Rect func_rect;
	private Vector3 screen_position;
	/// <summary>
	/// Animated transform for the main pause menu; target_2 serves the confirmation window and
	/// target_3 the options panel.
	/// </summary>
	public Transform target;
	private Rect windowRect;
    private Rect func_rect_2;
    private Vector3 screen_position_2;
    public Transform target_2;
    private Rect windowRect_2;
    private Rect func_rect_3;
    private Vector3 screen_position_3;
    public Transform target_3;
    private Rect windowRect_3;
    private DialogueScript dialogue_script;
	private SoundControl sound_control;
	private Level level;
	private MouseMapScroll2 mms2;
	/// <summary>
	/// Static, so other scripts read the same pause-window state; ResetGUI clears it together with
	/// the other show flags.
	/// </summary>
	public static bool game_paused_window_show = false;
	public float time_before_restart = 0.5f;
	public float time_before_going_back_to_main_menu = 0.5f;
    /// <summary>
    /// Brightness multiplier for the ambient light, 0 to 1 from the options slider, loaded from
    /// stored options in Start.
    /// </summary>
    public static float brightness_value;
	private string are_you_sure_message;
	/// <summary>
	/// Set whenever a confirmation is opened, so ProcessEscape routes Escape to func_cancel while
	/// that delegate is non-null.
	/// </summary>
	private bool yesno_mode = false;
	private string but_text;
	private bool options_mode;
    public float sound_volume = 78;
    public float music_volume = 87;
    private bool options_window_show = false;
	private bool fullscreen_toggle;
	private bool custom_cursor_toggle;
	private float old_sound_volume;
	/// <summary>
	/// Set while the sound slider differs from old_sound_volume; Update then plays one sample on
	/// mouse release as a volume preview.
	/// </summary>
	private bool boom_click;
	private MusicControl music_control;
	private bool are_you_sure_window_show;
	protected delegate void FuncDelegate();
	/// <summary>
	/// Action run by the confirmation's Yes button; func_cancel is run by No and by Escape. Both
	/// are cleared by AreYouSureReset after use.
	/// </summary>
	protected FuncDelegate func_yes;
    protected FuncDelegate func_cancel;
    public TextAsset xml_asset;
	public Vector2 option_button_1_offset;
	public Vector2 option_button_2_offset;
    public Vector2 option_title_offset;
    public Vector2 option_title_brightness_offset;
    public Vector2 option_brightness_offset;
    public Vector2 option_title_sound_offset;
    public Vector2 option_sound_offset;
    public Vector2 option_title_music_offset;
    public Vector2 option_music_offset;
    public Vector2 option_toggle_offset;
    public Vector2 option_hq_toggle_offset;
	public Vector2 option_dialogue_toggle_offset;
	private bool fullscreen_toggle_old;
	public float speed_show = 0.4f;
	public float speed_hide = 0.4f;
	/// <summary>
	/// True while the game is paused by this menu; ProcessEscape uses it to choose resume over
	/// pause.
	/// </summary>
	private bool game_paused_window_enabled = false;
    private Transform tt;
	/// <summary>
	/// Seconds since the last ShowMenu; Update resets the GUI flags only once this passes one
	/// second, so a panel that has just been opened is not cleared.
	/// </summary>
	private float ui_timer;
	/// <summary>
	/// Record whether the dialogue window or hint was visible when the game was paused, so only
	/// those are shown again on resume.
	/// </summary>
	private bool dialogue_hidden_tmp_flag;
	private bool hint_hidden_tmp_flag;

	/// <summary>
	/// Clears all three show flags. Windows stay drawn after HideMenu until Update calls this once
	/// they have animated away.
	/// </summary>
	private void ResetGUI()
	{
		options_window_show = false;
		are_you_sure_window_show = false;
		game_paused_window_show = false;
	}
	/// <summary>
	/// Calls ResetGUI before the caller sets the flag for the panel it wants, so panels left over
	/// from a previous state are not drawn. It also restarts ui_timer.
	/// </summary>
	public void ShowMenu(Transform t)
	{
		if (!t) return;
		if (sound_control) sound_control.PlaySound("window_show", Vector3.zero, t);
		ResetGUI();
		t.animation.CrossFade("Take 001");
		ui_timer = 0f;
	}
	/// <summary>
	/// WorldToScreenPoint measures y from the bottom of the screen, but GUI rects measure it from
	/// the top, so y is flipped. With Screen.height 768, a point at screen y 600 becomes GUI y 168.
	/// Each target is optional and is skipped when null.
	/// </summary>
	private void UpdateScreenPosition()
	{
		if(target != null)
		{
			screen_position = Camera.main.WorldToScreenPoint(target.transform.position);
			screen_position.y = Screen.height - screen_position.y;
			func_rect.x = screen_position.x;
			func_rect.y = screen_position.y;
		}
		if(target_2 != null)
		{
			screen_position_2 = Camera.main.WorldToScreenPoint(target_2.transform.position);
	        screen_position_2.y = Screen.height - screen_position_2.y;
	        func_rect_2.x = screen_position_2.x;
	        func_rect_2.y = screen_position_2.y;
        }
		if(target_3 != null)
		{
        	screen_position_3 = Camera.main.WorldToScreenPoint(target_3.transform.position);
	        screen_position_3.y = Screen.height - screen_position_3.y;
	        func_rect_3.x = screen_position_3.x;
	        func_rect_3.y = screen_position_3.y;
	    }
	}
	/// <summary>
	/// Starts the hide animation only; the panel's show flag stays set, so it keeps drawing while
	/// it animates out.
	/// </summary>
	public void HideMenu(Transform t)
	{
		if (!t) return;
		sound_control.PlaySound("window_hide", Vector3.zero, null);
		t.animation.CrossFade("Take 002");
		tt = t;
	}
	private void Start ()
	{
		GameObject levelGo = GameObject.Find("Game");
		level = (Level)levelGo.GetComponent(typeof(Level));

		func_yes = null;
        func_cancel = null;
		user_name = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
		int chop_index = user_name.IndexOf("\\");
		user_name = user_name.Substring(chop_index + 1);

		dialogue_script = (DialogueScript)gameObject.GetComponent(typeof(DialogueScript));

		GameObject musicGo = GameObject.Find("Music");
		sound_control = (SoundControl)musicGo.GetComponent(typeof(SoundControl));

		// Without CheckResolutions the failure is only logged and Start continues.
		check_res = camera.GetComponent(typeof(CheckResolutions)) as CheckResolutions;
		if(check_res == null)
		{
			Debug.Log("CheckResolutions.cs not found on camera");
		}

		glob = GameObject.Find("GlobalGo");
        if (glob)
        {
            gte = glob.GetComponent(typeof(TextTmp)) as TextTmp;
			if(gte != null)
			{
				// gt provides every localized string that the window functions draw; those
				// functions dereference it without a null check.
				gt = gte.game_text;
		        if (!gt)
		        {
		            Debug.LogError("FAIRYERROR: 'GameText.cs' not found.");
		        }
			}
        }
        else
        {
            Debug.LogError("FAIRYERROR: 'GlobalGO'-gameobject not found.");
        }

		RecalculateWindowRect();

		GameObject musicCameraGo = GameObject.Find("Music");
        music_control = (MusicControl)musicCameraGo.GetComponent(typeof(MusicControl));

		// Loads stored options into the static settings and applies brightness and volume at once,
		// so the level starts with the saved look and sound.
		GameSettings.FlagHQ = InsertHighScore.GetOptionsHQ();
		GameSettings.flag_show_dialogues = InsertHighScore.GetOptionsShowDialogues();
		sound_volume = InsertHighScore.GetOptionsSoundVolume();
		music_volume = InsertHighScore.GetOptionsMusicVolume();
		brightness_value = InsertHighScore.GetOptionsBrightnessValue();
		SetAmbientLight(brightness_value);
		music_control.SetMusicAndSoundVolume();
	}

	private void ProcessResetLevel()
	{
		GameLoop.reset_level = true;
		GameLoop.need_set_fade_pause = true;
	}
	/// <summary>
	/// func_cancel is cleared first; otherwise ProcessEscape would take its yes/no branch and run
	/// AreYouSureNo instead of resuming. The reset waits time_before_restart seconds (0.5 by
	/// default) after the window starts hiding.
	/// </summary>
	private void YesRestartGame()
	{
		func_cancel = null;
		ProcessEscape(); //скрытие окна
		Invoke("ProcessResetLevel", time_before_restart); //сброс уровня
	}
	/// <summary>
	/// Closes the confirmation, unpauses and restores any dialogue or hint that was hidden on
	/// pause. It serves as func_cancel for every confirmation opened here.
	/// </summary>
	public void AreYouSureNo()
	{
		HideMenu(target_2);
        game_paused_window_enabled = false;
		are_you_sure_window_show = true;
		Level.paused = false;
		RestoreDialogue();
	}
	private void AreYouSureReset()
	{
		func_yes = null;
        func_cancel = null;
	}
	public string Are_you_sure_message
	{
		get
		{
			return are_you_sure_message;
		}
	}
	/// <summary>
	/// Window body for the pause menu, called by GUILayout.Window from OnGUI. Each button that
	/// opens another panel hides target and shows that panel's transform, then sets the flags that
	/// OnGUI reads.
	/// </summary>
	private void DoGamePausedWindow(int windowID)
	{
		GUILayout.Label(gt.game_paused_window_text, "windowTitle2");

		if(GUILayout.Button(gt.game_paused_window_button_continue_text, "escapeMenuButton", 
		                    GUILayout.Width(new_button_width), GUILayout.Height(new_button_height) ) )
	    {
	        sound_control.PlaySound("button_press", Vector3.zero, null);
	        ProcessEscape();
	    }

	    if(GUILayout.Button(gt.game_paused_window_button_restart_level_text, "escapeMenuButton", 
		                    GUILayout.Width(new_button_width), GUILayout.Height(new_button_height) ) )
	    {
			sound_control.PlaySound("button_press", Vector3.zero, null);
			// Opens the restart confirmation; game_paused_window_show is set again after ShowMenu,
			// because ShowMenu's ResetGUI has just cleared it.
			func_yes = YesRestartGame;
			func_cancel = AreYouSureNo;
			yesno_mode = true;
			are_you_sure_message = "Are sure want to restart the level?";
			HideMenu(target);
			ShowMenu(target_2);
			game_paused_window_show = true;
			are_you_sure_window_show = true;
	    }

		if(GUILayout.Button(gt.game_paused_window_button_options_text, "escapeMenuButton", 
		                    GUILayout.Width(new_button_width), GUILayout.Height(new_button_height) ) )
		{
			sound_control.PlaySound("button_press", Vector3.zero, null);
			options_mode = true;
			HideMenu(target);
			ShowMenu(target_3);
			game_paused_window_show = true;
			options_window_show = true;

			// Reloads the stored values so the sliders start from the saved settings. Copying
			// sound_volume into old_sound_volume keeps boom_click from firing before the slider is
			// touched.
			music_volume = InsertHighScore.GetOptionsMusicVolume();
			sound_volume = InsertHighScore.GetOptionsSoundVolume();
			old_sound_volume = sound_volume;
			brightness_value = InsertHighScore.GetOptionsBrightnessValue();
			fullscreen_toggle = InsertHighScore.GetOptionsFullscreen();
		    fullscreen_toggle_old = fullscreen_toggle;
			custom_cursor_toggle = InsertHighScore.GetOptionsCustomCursor();
			GameSettings.flag_show_dialogues = InsertHighScore.GetOptionsShowDialogues();
			GameSettings.FlagHQ = InsertHighScore.GetOptionsHQ();
		}

		// Recomputed on every GUI pass, so the label follows the stored last level.
		int lastlevel = InsertHighScore.GetLastLevelEasy ();
		int pn = InsertHighScore.GetPackNum ( lastlevel );
		int lp = InsertHighScore.GetLevelInPackNum(lastlevel);
		// Within pack 1, levels with an in-pack number below 3 lead back to the main menu, and all
		// other levels lead to the map. AskGoToMainMenu uses the same rule.
		if ((pn == 1) && (lp < 3))
		{
			but_text = "Main Menu";
		}
		else
		{
			but_text = "Exit To Map";
		}

		if(GUILayout.Button(but_text, "escapeMenuButton", 
		                    GUILayout.Width(new_button_width), GUILayout.Height(new_button_height) ) )
		{
			sound_control.PlaySound("button_press", Vector3.zero, null);
			func_yes = YesGoToMainMenu;
			func_cancel = AreYouSureNo;
			if ((pn == 1) && (lp < 3))
			{
				are_you_sure_message = "Are sure want to go to main menu?";
			}
			else
			{
				are_you_sure_message = "Are sure want to go to map?";
			}
			HideMenu(target);
			ShowMenu(target_2);
			game_paused_window_show = true;
			are_you_sure_window_show = true;
			yesno_mode = true;
		}
	}

	/// <summary>
	/// Opens the leave-level confirmation without setting the show flags; callers such as Function
	/// and Function2 set the flags themselves.
	/// </summary>
	public void AskGoToMainMenu()
	{
		int lastl = InsertHighScore.GetLastLevelEasy ();
		int pn = InsertHighScore.GetPackNum ( lastl );
		int lp = InsertHighScore.GetLevelInPackNum(lastl);
		sound_control.PlaySound("button_press", Vector3.zero, null);
		func_yes = YesGoToMainMenu;
		func_cancel = AreYouSureNo;
		if ((pn == 1) && (lp < 3))
		{
			are_you_sure_message = "Are sure want to go to main menu?";
		}
		else
		{
			are_you_sure_message = "Are sure want to go to map?";
		}
		HideMenu(target);
		ShowMenu(target_2);
	}
	public void Function()
	{
		AskGoToMainMenu();
		game_paused_window_show = true;
		are_you_sure_window_show = true;
		yesno_mode = true;
	}

	/// <summary>
	/// Unlike Function, this leaves game_paused_window_show as ShowMenu's ResetGUI left it, so only
	/// the confirmation is flagged for drawing.
	/// </summary>
	public void Function2()
	{
		AskGoToMainMenu();
		are_you_sure_window_show = true;
		yesno_mode = true;
	}
	
	public void YesGoToMainMenu()
	{
        // Called from the Yes button before AreYouSureReset, so func_cancel still holds
        // AreYouSureNo here. ProcessEscape therefore takes its yes/no branch when yesno_mode is
        // set, hiding the window and unpausing.
        ProcessEscape();
		int[] data = new int[1];
		int last_level = 0;

		// If progress can't be read, last_level stays 0 and the menu flags below take the else
		// branch.
		bool res = InsertHighScore.GetLevelProgress(out data);

		if ( res ) 
		{
			last_level = InsertHighScore.GetLastLevel(data);
		}

		// Above level 1, the main menu is told it was entered from a game. At level 0 or 1,
		// entered_from_game_into_menu is set instead.
		if (last_level > 1) 
		{
			MegaGUI.entered_from_game = true;
		}
		else
		{
			MegaGUI.entered_from_game = false;
			MegaGUI.entered_from_game_into_menu = true;
		}
		Invoke("ProcessGoToMainMenu", time_before_going_back_to_main_menu);
	}

	private void ProcessGoToMainMenu()
	{
		GameLoop.need_set_fade_pause = true;
		GameLoop.go_to_main_menu = true;
	}

	/// <summary>
	/// Discards option changes: the live-previewed quality, dialogue, volume and brightness values
	/// are reloaded from stored options and applied again.
	/// </summary>
	private void OptionsCancel()
	{
		dialogue_script.Invoke("TempShow", 0f);
		options_mode = false;
		HideMenu(target_3);
		options_window_show = true;
        game_paused_window_enabled = false;
		Level.paused = false;
		RestoreDialogue();
		
		GameSettings.FlagHQ = InsertHighScore.GetOptionsHQ();
		
		GameSettings.flag_show_dialogues = InsertHighScore.GetOptionsShowDialogues();
		if (music_control) music_control.SetMusicAndSoundVolume();
		SetAmbientLight(InsertHighScore.GetOptionsBrightnessValue());
	}
	
	public bool Are_you_sure_window_show
	{
		get
		{
			return are_you_sure_window_show;
		}
	}

	/// <summary>
	/// The Yes and No buttons both start hiding target_2 before their delegate runs. The delegates
	/// are cleared only when one was set, so a null delegate leaves the other in place.
	/// </summary>
	private void DoAreYouSureWindow(int windowID)
	{
		GUILayout.Label(gt.are_you_sure_window_text, "windowTitle2");

		GUILayout.FlexibleSpace();
		GUILayout.Label(are_you_sure_message, "label");
		GUILayout.FlexibleSpace();

		GUILayout.BeginHorizontal();

		if(GUILayout.Button(gt.are_you_sure_window_button_yes_text, GUILayout.Width(139f), GUILayout.Height(67f)))
		{
			sound_control.PlaySound("button_press", Vector3.zero, null);
			HideMenu(target_2);
			if(func_yes != null)
			{
				func_yes();
				AreYouSureReset();
			}
		}
		
		if(GUILayout.Button(gt.are_you_sure_window_button_no_text, GUILayout.Width(139f), GUILayout.Height(67f)))
		{
			sound_control.PlaySound("button_press", Vector3.zero, null);
			HideMenu(target_2);
			if(func_cancel != null)
			{
				func_cancel();
				AreYouSureReset();
			}
		}

		GUILayout.EndHorizontal();
	}

	private void OnGUI()
	{
		if(fairy_gui_skin != null) GUI.skin = fairy_gui_skin;

		// Outside the editor, all GUI drawing below is scaled by CheckResolutions.k around the
		// screen centre.
		if(!Application.isEditor)
		{
			GUIUtility.ScaleAroundPivot(new Vector2(CheckResolutions.k, CheckResolutions.k), new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
		}

		// The options panel is drawn with absolute GUI calls rather than as a window; every
		// control is placed at a configurable offset from windowRect_3.
		if(options_window_show)
		{
			Rect titleRect_3 = new Rect(windowRect_3.x, windowRect_3.y - 41f, windowRect_3.width, windowRect_3.height);
			GUI.Box(titleRect_3, "", "escapeOptions");

			Rect titleRect = new Rect(windowRect_3.x + option_title_offset.x, 
		                          windowRect_3.y + option_title_offset.y, 
		                          windowRect_3.width, windowRect_3.height);
			GUI.Label(titleRect, gt.options_window_text, "windowTitle2");
			
			Rect titleRect2 = new Rect(windowRect_3.x + option_title_brightness_offset.x, 
		                           windowRect_3.y + option_title_brightness_offset.y, 
		                           windowRect_3.width, windowRect_3.height);
			GUI.Label(titleRect2, "brightness", "escapeOptionsLabel2");

			Rect brightnessSliderRect = new Rect(windowRect_3.x + option_brightness_offset.x,
		                                     windowRect_3.y + option_brightness_offset.y, 225f, 50f);
			brightness_value = GUI.HorizontalSlider(brightnessSliderRect,
		                                               brightness_value, 0, 1);

			Rect titleRect3 = new Rect(windowRect_3.x + option_title_sound_offset.x, 
			                       windowRect_3.y + option_title_sound_offset.y, 
			                       windowRect_3.width, windowRect_3.height);
			GUI.Label(titleRect3, "sound", "escapeOptionsLabel");

			Rect soundSliderRect = new Rect(windowRect_3.x + option_sound_offset.x,
			                                windowRect_3.y + option_sound_offset.y, 225f, 50f);
			// The cast drops fractions, so stored volumes are whole numbers from 0 to 100.
			sound_volume = (int) GUI.HorizontalSlider(soundSliderRect,
			                                          sound_volume, 0, 100);

			Rect titleRect4 = new Rect(windowRect_3.x + option_title_music_offset.x, 
			                           windowRect_3.y + option_title_music_offset.y, 225f, 50f);
			GUI.Label(titleRect4, "music", "escapeOptionsLabel");

			if(old_sound_volume != sound_volume)
			{
				boom_click = true;
			}

			Rect musicSliderRect = new Rect(windowRect_3.x + option_music_offset.x, 
			                                windowRect_3.y + option_music_offset.y, 225f, 50f);
			music_volume = (int) GUI.HorizontalSlider(musicSliderRect,
			                                          music_volume, 0, 100);
			// GUI.changed also covers the brightness and sound sliders above, so any slider change
			// is previewed at once without being saved.
			if(GUI.changed)
			{
				SetAmbientLight(brightness_value);
				if(music_control)
					music_control.SetMusicAndSoundVolume(music_volume, sound_volume);
			}

			if(CheckResolutions.No_fullscreen_flag == false)
			{
			fullscreen_toggle = GUI.Toggle(new Rect(windowRect_3.x + option_toggle_offset.x, 
			                                           windowRect_3.y + option_toggle_offset.y, 225, 35), 
			                                  fullscreen_toggle, 
			                                  gt.options_window_fullscreen_toggle_text);
			CheckResolutions.toggle = fullscreen_toggle;
			// Settings are written and the mode switched only when the toggle actually changes,
			// not on every GUI pass.
			if(fullscreen_toggle_old != fullscreen_toggle)
			{
				InsertHighScore.SetOptionsFullscreen(fullscreen_toggle);
				CheckResolutions.ToggleFullscreen( fullscreen_toggle );
			}
			fullscreen_toggle_old = fullscreen_toggle;
			}
			
			Rect diaToggleRect = new Rect(windowRect_3.x + option_dialogue_toggle_offset.x, 
			                         windowRect_3.y + option_dialogue_toggle_offset.y, 
			                         225, 50);
			
			GameSettings.flag_show_dialogues = GUI.Toggle(diaToggleRect, GameSettings.flag_show_dialogues, "ShowDialogues");
			
			Rect hqToggleRect = new Rect(windowRect_3.x + option_hq_toggle_offset.x, 
			                             windowRect_3.y + option_hq_toggle_offset.y, 
			                             225, 35);
			GameSettings.FlagHQ = GUI.Toggle(hqToggleRect, GameSettings.FlagHQ, "High Quality");
			
			RecalculateWindowRect();
			
			Rect optionButton1Rect = new Rect(windowRect_3.x + option_button_1_offset.x, 
			                                  windowRect_3.y + option_button_1_offset.y, 133f, 49f);

			// OK saves every option to disk and unpauses. The music button shows state 0 when both
			// volumes are 0 and state 2 otherwise.
			if(GUI.Button(optionButton1Rect, gt.options_window_button_ok_text))
			{
				sound_control.PlaySound("button_press", Vector3.zero, null);
				dialogue_script.Invoke("TempShow", 0f);
				HideMenu(target_3);
				options_window_show = true;
				options_mode = false;
				Level.paused = false;
				game_paused_window_enabled = false;
				RestoreDialogue();
				InsertHighScore.SetOptionsToDisc ( sound_volume, music_volume, fullscreen_toggle, custom_cursor_toggle, brightness_value);
				
				MusicButton.max_volume = music_volume;
				MusicButton.max_volume_sounds = sound_volume;
				MusicButton musicButton = camera.GetComponentInChildren<MusicButton> ();
				if (musicButton != null ) 
				{
					if ((music_volume == 0) && (sound_volume == 0))
					{
						musicButton.StateMusicMode = 0;
					}
					else
					{
						musicButton.StateMusicMode = 2;
					}
				}
				
				InsertHighScore.SetOptionsShowDialogues(GameSettings.flag_show_dialogues);
				InsertHighScore.SetOptionsHQ(GameSettings.FlagHQ);
				InsertHighScore.SetOptionsBrightnessValue(brightness_value);
				
				if(music_control)
					music_control.SetMusicAndSoundVolume();
			}
			
			Rect optionButton2Rect = new Rect(windowRect_3.x + option_button_2_offset.x, 
			                                  windowRect_3.y + option_button_2_offset.y, 133f, 49f);
			if(GUI.Button(optionButton2Rect, "Cancel"))
			{
				sound_control.PlaySound("button_press", Vector3.zero, null);
				OptionsCancel();
			}
		}

		if(game_paused_window_show)
	    {
			// The two windows use distinct IDs (101 and 1), as GUILayout.Window requires for
			// windows drawn in the same frame.
			windowRect = GUILayout.Window(101, windowRect, DoGamePausedWindow, "", "windowEscape", 
			                              GUILayout.MinWidth(window_width), GUILayout.MinHeight(window_height));
	    }

		if(are_you_sure_window_show)
	    {
	        windowRect_2 = GUILayout.Window(1, windowRect_2, DoAreYouSureWindow, "", "yesnoWindow", 
	                                        GUILayout.MinWidth(window_width), GUILayout.MinHeight(window_height));
	    }
	}

	private void Update()
	{	
		ui_timer += Time.deltaTime;
		// The flags are cleared only when every panel's bottom edge is above camera.pixelRect.y (0
		// for a full-screen camera, so fully off the top) and more than a second has passed since
		// ShowMenu.
		if(windowRect.yMax < camera.pixelRect.y && windowRect_2.yMax < camera.pixelRect.y && windowRect_3.yMax < camera.pixelRect.y && ui_timer > 1f)
		{
			ResetGUI();
		}
		
		// Plays one sample on mouse release after the sound slider moved, then takes the new
		// volume as the baseline.
		if (boom_click && Input.GetMouseButtonUp(0)) 
		{ 
			boom_click = false; 
			sound_control.PlaySound("block_select", Vector3.zero, null); 
			old_sound_volume = sound_volume;
		}

		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			ProcessEscape();
		}

		// Keeps panel anchors following their animated transforms every frame.
		UpdateScreenPosition();
        RecalculateWindowRect();

	}

	/// <summary>
	/// Pauses and shows only the leave-level confirmation, hiding both menus first so target_2
	/// restarts its show animation.
	/// </summary>
	public void ExitTmpAltF4()
	{
		Level.paused = true;
		game_paused_window_enabled = true;
		HideMenu(target);
		HideMenu(target_2);
		ShowMenu(target_2);
		game_paused_window_show = true;
		are_you_sure_window_show = true;
		yesno_mode = true;
	}

	public void FixDialogueOff()
	{
		dialogue_script.DialogueOff();
	}

	public void FixDialogueOn()
	{
		dialogue_script.DialogueOn();
	}

	/// <summary>
	/// The branches run in priority order. An open options panel is cancelled. Otherwise a pending
	/// confirmation is cancelled through func_cancel. Otherwise, if paused, the game resumes.
	/// Otherwise it pauses.
	/// </summary>
	public void ProcessEscape()
	{
		if(options_mode)
		{
			OptionsCancel();
		} 
		else if(yesno_mode && func_cancel != null)
		{
			func_cancel();
		}
		else if(game_paused_window_enabled) // Continue
		{
			dialogue_script.Invoke("TempShow", 0f);
			// Restores only what was visible at pause time; StopAllCoroutines halts the dialogue
			// script's running coroutines before the windows are shown again.
			if(dialogue_hidden_tmp_flag || hint_hidden_tmp_flag) //restore diag/hint visibility after close pause menu
			{
				dialogue_script.StopAllCoroutines();
				
				if(hint_hidden_tmp_flag)
				{
					dialogue_script.SetShowHint(true);
					hint_hidden_tmp_flag = false;
				}

				if(dialogue_hidden_tmp_flag)
				{
					dialogue_script.SetDialogueWindowShow(true);
					dialogue_hidden_tmp_flag = false;
				}
				
				Invoke("FixDialogueOn",0f);
				Debug.Log("показываем диалог!");
			}

			Level.paused = false;
			HideMenu(target);
			game_paused_window_enabled = false;
			// Reapplies the saved brightness in case a slider preview changed the ambient light.
			SetAmbientLight( InsertHighScore.GetOptionsBrightnessValue() );
		}
		else //Ingame ESC event - Pause
		{
			dialogue_script.Invoke("TempHide", 0f);
			
			// Before pausing, notes which of the dialogue window and hint are visible, so that
			// resume can restore exactly those.
			if(dialogue_script.DialogueWindowShow || dialogue_script.Show_hint_)  //hide diag/hint window on pause, show after
			{
				Invoke("FixDialogueOff",0f);
				
				if(dialogue_script.DialogueWindowShow)
					dialogue_hidden_tmp_flag = true;

				if(dialogue_script.Show_hint_)
					hint_hidden_tmp_flag = true;
			}
			
			Level.paused = true;
			ShowMenu(target);
			game_paused_window_show = true;
			game_paused_window_enabled = true;
		}
	}

	/// <summary>
	/// Pauses like the pause branch of ProcessEscape but without ShowMenu, so no show animation or
	/// sound plays. When already paused it does nothing.
	/// </summary>
	public void ProcessEscape2()
	{
		if(game_paused_window_enabled) // Continue
		{
		}
		else //Ingame ALT+F4 event - Pause
		{
			dialogue_script.Invoke("TempHide", 0f);
			
			if(dialogue_script.DialogueWindowShow || dialogue_script.Show_hint_)  //hide diag/hint window on pause, show after
			{
				Invoke("FixDialogueOff",0f);
				
				if(dialogue_script.DialogueWindowShow)
					dialogue_hidden_tmp_flag = true;
				
				if(dialogue_script.Show_hint_)
					hint_hidden_tmp_flag = true;

				Debug.Log("нужно показать диалог!");
			}
			
			Level.paused = true;
			game_paused_window_show = true;
			game_paused_window_enabled = true;
		}
	}

	/// <summary>
	/// Scales the level's current light colour by br; alpha is 1. For example, br 0.5 turns (0.8,
	/// 0.6, 0.4) into (0.4, 0.3, 0.2), and br 0 gives black.
	/// </summary>
	private void SetAmbientLight(float br)
	{
		Color currentLightAmbientColor = new Color(Level.light_color_current.r * br, 
		                                       Level.light_color_current.g * br, 
		                                       Level.light_color_current.b * br);
		RenderSettings.ambientLight = currentLightAmbientColor;
	}
}
