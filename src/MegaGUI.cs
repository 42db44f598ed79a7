/*
 * Runs the game's front-end menu through Unity's immediate-mode GUI. OnGUI draws each window whose
 * *_show flag is set, and Update polls the 3D tree and map buttons every frame, passing presses to
 * the ProcessPurpose* handlers. Windows move in and out by animating one of three world anchors
 * (target, target_2, target_3) through ShowMenu and HideMenu. The one confirmation window runs
 * whatever func_yes and func_cancel were stored before it opened. Switches between main menu, map,
 * artefacts and rewards are requested through change_to_* flags, which OnGUI applies only when the
 * black fade is complete. Profiles live in the static player_list and are written through
 * InsertHighScore whenever one is added or deleted.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class MegaGUI : MonoBehaviour
{	
    //************************************************************************************
    //windows width & heights
    private float window_width;
    private float window_height;
    
    /// <summary>
    /// Size of the shared confirmation window. Public fields like this one are serialized by Unity,
    /// so their values come from the scene or prefab.
    /// </summary>
    public float are_you_sure_window_width;
    public float are_you_sure_window_height;
    /// <summary>
    /// Size of the short buttons used by the briefing, artefacts, confirmation, no-money and
    /// name-entry windows, and by the help window's go button.
    /// </summary>
    public float short_button_width;
    public float short_button_height;
    
    public float panel_comment_width;
    public float panel_comment_height;
    public float panel_comment_position_x;
    public float panel_comment_position_y;
    
    public float panel_arrow_width;
    public float panel_arrow_height;
    
    public float box_width;
    public float box_height;
     
    public float button_width;
    public float button_height;

    public float panel_arrow_position_x;
    public float panel_arrow_position_y;

    private Rect panel_comment_rect;
    private Rect panel_arrow_rect;
    
    public Texture2D tx_biglogo;
    public GUISkin fairy_gui_skin;
    private GameObject glob;
    /// <summary>
    /// Supplies the window titles, button captions and help page texts that the window methods read
    /// each GUI pass.
    /// </summary>
    private GameText gt;
    private TextTmp gte;
    private FadeGUI f;
    private GUIStyle tmp_style;
    private CheckResolutions check_res;
    private Rect func_rect;
    private Vector3 screen_position;
    public Transform target;          // The world space you want to represent in screen space
    /// <summary>
    /// Rect shared by the briefing, profile, artefacts and rewards windows and used as the origin
    /// for every options control offset. GUILayout.Window writes the laid-out rect back here each
    /// pass.
    /// </summary>
    private Rect windowRect;
    private Rect windowRect_4;//help
    private Rect windowRect_5;//highscores
    private Rect func_rect_2;
    private Vector3 screen_position_2;
    public Transform target_2;          // The world space you want to represent in screen space
    /// <summary>
    /// Rect shared by the confirmation window and the no-money window, so both appear in the same
    /// place.
    /// </summary>
    private Rect windowRect_2;
    private Rect func_rect_3;
    private Vector3 screen_position_3;
    public Transform target_3;          // The world space you want to represent in screen space
    /// <summary>
    /// Rect of the name-entry window, drawn last in OnGUI with window id 3.
    /// </summary>
    private Rect windowRect_3;
    
    public float speed_show;
    public float speed_hide;
    private GameObject menu_window_collider_go;    
    private Color tmp_color;
    private Font tmp_font;
    /// <summary>
    /// Sound volume on a 0 to 100 scale, written by the options slider as whole numbers.
    /// old_sound_volume below is the value at the last test click, so any difference means the
    /// slider moved.
    /// </summary>
    public float sound_volume;
    public float old_sound_volume;
    public float music_volume;
    /// <summary>
    /// Fullscreen choice from the options toggle. It is mirrored into CheckResolutions.toggle every
    /// pass while the toggle is drawn.
    /// </summary>
    public bool fullscreen_toggle;
    private bool old_fullscreen_toggle;
    public bool custom_cursor_toggle;
    public GameObject splash_menu_layer_go;
    public GameObject splash_go;
    public static GameObject rewards_go_;
    private InsertHighScore ins;
    private Transform tt;

    private bool options_window_show;
    private MusicControl music_control;
    /// <summary>
    /// Ambient brightness factor in 0..1 that SetAmbientLight multiplies into white. Being static,
    /// it is shared by every instance of this component and survives scene loads.
    /// </summary>
    private static float brightness_value;
    private bool fullscreen_toggle_old;
    
    //help texts
    private bool highscores_window_show;
	/// <summary>
	/// Zero-based help page index, kept within 0..12 by the arrow buttons. Index 12 is the credits
	/// page.
	/// </summary>
	private int help_window_page;
    private bool help_window_show;
    private bool help_window_enabled;
	/// <summary>
	/// DoHelpWindow indexes these arrays with fixed numbers, so help_pictures needs at least 34
	/// entries, and help_pic_rects and help_text_rects need at least 31 each.
	/// </summary>
	public Texture2D[] help_pictures;
	public Rect[] help_pic_rects;
	public Rect[] help_text_rects;
	private string help_pic_style_name;
	
	public Texture  landenia_logo;
 	
    private bool briefing_window_show;
    private bool briefing_window_enabled;

    private bool map_window_show;
    public Texture2D tx_map;

    private bool artefacts_window_enabled;
    private bool artefacts_window_show;
    private string[] rewards_window_magic_names;
    private string[] artefacts_window_bonuses_names;

    private bool rewards_window_enabled;
    private bool rewards_window_show;
    private bool rewards_menu_mode;
    
    private bool are_you_sure_window_show;
    private Rect are_you_sure_window_rect;
    private bool are_you_sure_window_enabled;
    private string are_you_sure_message;
    /// <summary>
    /// Parameterless callback type. func_yes and func_cancel are run by the confirmation window's
    /// two buttons. func_change_menu runs once, right after a fade-driven switch to map mode.
    /// </summary>
    protected delegate void FuncDelegate();
    protected FuncDelegate func_yes;
    protected FuncDelegate func_cancel;
    protected FuncDelegate func_change_menu;

    private float type_in_your_name_window_textfield_width;
    private bool type_in_your_name_window_enabled;
    private bool type_in_your_name_window_show;
    private bool welcome_type_in_your_name_mode;
    /// <summary>
    /// Maximum number of characters kept from the name field. Longer input is cut each pass, so a
    /// limit of zero empties the field and leaves Ok disabled.
    /// </summary>
    private int name_length_limit;
    private bool creating_new_player;
    
    /// <summary>
    /// Names of all profiles, in the order the profile window lists them. current_player_num
    /// indexes into it. Being static, the list is shared across instances and persists across scene
    /// loads.
    /// </summary>
    private static ArrayList player_list = new ArrayList();
    private Vector2 profile_window_scroll_position;
    private bool profile_window_show;
    private bool profile_window_enabled;
    private string profile_text_field_string;
    private int profile_toolbar_int;
    public static string current_player;
    private static int current_player_num;    
    /// <summary>
    /// While type_in_your_name_flag is set, Update submits the name field when Return is down. Both
    /// New on the profile window and a successful submission change it.
    /// </summary>
    private bool enter_your_name_flag;
    private bool type_in_your_name_flag;
    
    private bool show_validator;
    private string validator_message;
    /// <summary>
    /// Set by BlurMenuAtStartUp on a first launch. The next name entry then turns on
    /// showFPS.need_test.
    /// </summary>
    private bool need_start_test;
    
    private Rect change_players_ok_rect;
    private Rect change_players_new_rect;

    /// <summary>
    /// Coin total read in BuyLevelAreYouSureShow. A confirmed purchase reduces it by the price
    /// before storing it. Cancel sets it back to 0.
    /// </summary>
    private int budget;
    
    //временный выбор уровня для реплея
    public static int pack_to_replay;
    /// <summary>
    /// Pack and level that a confirmed replay launches. LaunchLevelReplay copies them into
    /// GameSettings just before LaunchGame(true).
    /// </summary>
    public static int level_to_replay;
    
    //переменные для покупки платного уровня
    private Transform t_flag_;
    private MapFlagLogic t_mf_;
    private int t_levid_;
    private int t_packid_;
    private int t_price_;
    public GameObject t_coinz; 

    /// <summary>
    /// Accessors for the pending purchase: the flag, its MapFlagLogic, level id, pack id and price.
    /// BuyLevelAreYouSureShow reads the price and BuyLevelAreYouSureYes reads all of them, so
    /// callers fill them before opening the confirmation.
    /// </summary>
    public Transform t_flag
    {
    	get { return t_flag_; }
    	set { t_flag_ = value; }
    }
    public MapFlagLogic t_mf
    {
    	get { return t_mf_; }
    	set { t_mf_ = value; }
    }
    public int t_levid
    {
    	get { return t_levid_; }
    	set { t_levid_ = value; }
    }
    public int t_packid
    {
    	get { return t_packid_; }
    	set { t_packid_ = value; }
    }
    public int t_price
    {
    	get { return t_price_; }
    	set { t_price_ = value; }
    }
    /// <summary>
    /// Refreshes the coin display by sending its object the _OnEnable message. Nothing happens when
    /// no coin object is assigned.
    /// </summary>
    private void RewriteCoins()
    {
    	if (t_coinz != null)
    	{
			t_coinz.SendMessage("_OnEnable");
    	}
    }

    /// <summary>
    /// Row index chosen by a delete button in the profile window. It is read later by
    /// RemovePlayerProfile after the player confirms, so player_list must not change in between.
    /// </summary>
    private int player_id_to_delete;

	public GUIText gui_text1;
    private bool game_gui_show;
	public  Material text_mat;

    /// <summary>
    /// True while the tree buttons on the main menu accept presses. ShowMainMenuPage unpresses and
    /// ignores them while it is false. Most windows clear it when they open and set it again when
    /// they close.
    /// </summary>
    private bool main_menu_mode;
    /// <summary>
    /// Delay in seconds before the play and intro map buttons run their handlers through Invoke.
    /// </summary>
    private float map_play_unpress_timeout;

    private Component[] nedo_buttons;
    private CircleButtonStyle[] buttons;
    
    private Component nedo_buttons0;
    private CircleButtonStyle buttons0;
        
    private CircleButtonStyle buttons1; 
    
    /// <summary>
    /// The 3D buttons polled by ShowMainMenuPage. Several paths use fixed slots: 6 and 9 for
    /// artefacts and rewards enabling, 10 and 12 for hover resets, 13 and 14 for edge-scroll hover,
    /// and 15 for the intro-end button. The array order must therefore stay the same.
    /// </summary>
    public GameObject[] button3d_gos;
    private UIControl3D[] button3d_scripts;
    private int button3d_quantity;
    
    /// <summary>
    /// Root object of the map scene. ProcessPurposePlay activates it, and every mode switch other
    /// than to the map deactivates it.
    /// </summary>
    private GameObject maine_map_go;
    /// <summary>
    /// Fader that ShowMap and HideMap drive.
    /// </summary>
    private FadeObjectWithChildren map_fader;
    /// <summary>
    /// Scrolling part of the map. Update eases its x toward tmp_pos.x, and the later fairy
    /// tutorials parent the arrow to it so the arrow scrolls with the map.
    /// </summary>
    private Transform maine_map_map_go;
    /// <summary>
    /// Fader on the blur collider, driven by ShowMenuWindowCollider and HideMenuWindowCollider.
    /// </summary>
    private FadeObject3 collider_logic;
    
    public static string user_name;
    private Transform map_left_go;
    private Transform map_right_go;

    //инсерт хайскорс
    private InsertHighScore hs;

    private GameObject artefacts_go;
    private GameObject rewards_go;
    
    /// <summary>
    /// Static, so any code can play menu sounds through it. Nearly every button path calls
    /// PlaySound here, so it must be set before the first GUI pass.
    /// </summary>
    public static SoundControl sound_control;
    private GameObject flag_go;
    /// <summary>
    /// Flags of the newest and the previous reached level. When the fairy arrives, RallyFairy turns
    /// the current-flag state off on prelast_level_transform and on for last_level_transform.
    /// </summary>
    public static Transform last_level_transform;
    public static Transform prelast_level_transform;
    private DialogueScript dialogue_script;
    public GameObject black_go;
    private FadeController fade_controller;

    //читмод вкл/выкл
    public bool cheat_mode_on;
    /// <summary>
    /// Static copy of cheat_mode_on, taken in Awake. It opens the map even before level 2, enables
    /// both artefacts and rewards buttons, and makes LaunchGame also request the game scene.
    /// </summary>
    public static bool cheat_mode = true;
    
    //user name view
    private GameObject gfont_username_go;
    /// <summary>
    /// Text component of the greeting label. It is rewritten whenever the current profile changes.
    /// </summary>
    private GText gfh;

    //fairy orange flag
    private GameObject flag_orange;

    private Rect hello_user_label_rect;
    private int level_progress;
    private Rect orange_flag_rect;

    //options window layout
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
    private bool flag_to_change_fullscreen_once;
    /// <summary>
    /// Set when the sound slider differs from old_sound_volume. On the next mouse-button release
    /// Update plays a test click and records the new volume.
    /// </summary>
    private bool boom_click;

    /// <summary>
    /// Static flag read by ProcessPurposePlay when the menu is entered from the game.
    /// </summary>
    public static bool from_intro_room;
    private Vector2 scrollViewVector;
    public Rect HS_button_rect;
    /// <summary>
    /// Number of GUI passes that have forced focus onto the name field. OnGUI focuses the field
    /// while it is below 5, and the New button resets it to 0.
    /// </summary>
    private int focus_counter;
    public int panel_arrow_oscillation_amplitude;
    public int panel_arrow_oscillation_speed;
    private float mx;
    private float hint_show_speed;
    private float hint_hide_speed;
    /// <summary>
    /// Whether the tutorial arrow is currently shown. Update only tries to show it while this is
    /// false, and RemoveArrow clears it.
    /// </summary>
    private bool arrow_show;
    /// <summary>
    /// Gates scrolling from the map left and right buttons and from the screen edges.
    /// StopFairyRally sets it once the fairy rally has ended.
    /// </summary>
    private bool allow_scroll;
    private bool map_mode;

    //artefacts & rewards buttons
    public Texture tx_artefacts_n;
    public Texture tx_artefacts_n_disabled;
    public Texture tx_rewards_n;
    public Texture tx_rewards_n_disabled;
    public Transform tr_artefacts_button;
    public Transform tr_rewards_button;

    //new game / continue button
    public Texture tx_continue_n;
    public Texture tx_continue_h;
    public Texture tx_continue_p;
    public Texture tx_newgame_n;
    public Texture tx_newgame_h;
    public Texture tx_newgame_p;
    public Transform tr_newgame_button;

    /// <summary>
    /// While show_loading is true, OnGUI runs the loading fade instead of the mode-switch fade.
    /// can_lunch becomes true once the loading screen is up and the fade has cleared, and buy_level
    /// keeps the LaunchGame argument for that deferred call.
    /// </summary>
    private float _hint_delay;
    private bool show_loading;
    private bool can_lunch;
    private bool buy_level;

    //map scrolling
    public float scrollSpeedX;
    private bool tmp_map_left_flag;
    private bool tmp_map_right_flag;
    private Vector3 tmp_pos;
    /// <summary>
    /// Fraction per second by which the map's x moves toward tmp_pos.x in Update.
    /// </summary>
    public float scroll_damping;
    private float deltapos_x;
    public float map_arrow_scroll_limit;

    /// <summary>
    /// Fairy prefab that LoadFairy instantiates. fairy holds the live instance, and RemoveFairy
    /// destroys it.
    /// </summary>
    [SerializeField]
    private GameObject fairy_prefab;
    private Fairy fairy;
    /// <summary>
    /// True from the moment a fairy dialogue starts until Update sees that it has ended.
    /// </summary>
    private bool dialog_started;

    public string rewards_hint;
    public string artefacts_hint;
    public string map_hint;
    public string coins_hint;

    /// <summary>
    /// Static flags recording how the menu scene was entered. The launch, replay and purchase paths
    /// clear all four together before loading a scene.
    /// </summary>
    public static bool entered_from_game = false;
    public static bool entered_from_game_into_rewards = false;
    public static bool entered_from_game_into_artefacts = false;
    public static bool entered_from_game_into_menu = false;
    /// <summary>
    /// Static new-game marker. Both the Ok and the Cancel paths of the welcome name entry set it
    /// false.
    /// </summary>
    public static bool new_game = true;

    /// <summary>
    /// Clears the show flag of every window OnGUI draws except the artefacts window. ShowMenu calls
    /// it first, so callers set the flag of the window they want after calling ShowMenu. Update
    /// also calls it once every window rect has left the view.
    /// </summary>
    public void ResetGUI()
    {
        briefing_window_show = false;
        options_window_show = false;
        help_window_show = false;
        are_you_sure_window_show = false;
        highscores_window_show = false;
        profile_window_show = false;
        rewards_window_show = false;
        type_in_your_name_window_show = false;
        nomoney_window_show = false;
    }

    //открытие/закрытие/блюр меню
    public void ShowMenu(Transform t, bool blur)
    {
        // Plays the show sound and cross-fades t's "Take 001" animation, which moves that anchor.
        // A null transform returns before the sound and before ResetGUI, so no flags change. With
        // blur the background collider fades in. ui_timer restarts, so Update waits at least a
        // second before clearing windows.
        if (t == null) return;

        sound_control.PlaySound("window_show", Vector3.zero, t);

        ResetGUI();
        t.animation.CrossFade("Take 001");

        if (blur)
        {
            ShowMenuWindowCollider();
        }

        ui_timer = 0;
    }

    /// <summary>
    /// Shorthand that always blurs the background.
    /// </summary>
    public void ShowMenu(Transform t)
    {
        ShowMenu(t, true);
    }
    
    /// <summary>
    /// Counterpart of ShowMenu, using the hide sound and "Take 002". It leaves the show flags
    /// alone, so the window keeps drawing while its anchor animates away until Update clears the
    /// flags. A null transform does nothing.
    /// </summary>
    public void HideMenu(Transform t, bool blur)
    {
        if (t == null) return;

        sound_control.PlaySound("window_hide", Vector3.zero, t);
        t.animation.CrossFade("Take 002");

        if (blur)
        {
            HideMenuWindowCollider();
        }

        tt = t;
    }
    
    /// <summary>
    /// Shorthand that always removes the blur.
    /// </summary>
    public void HideMenu(Transform t)
    {
        HideMenu(t, true);
    }

    /// <summary>
    /// Collider unblur
    /// </summary>
    private void HideMenuWindowCollider()
    {
        if (menu_window_collider_go != null)
        {
            if (collider_logic != null)
            {
                // Sets the collider fader's range from 0 to its current alpha from GetFadeCA, then
                // plays it. Both the collider object and its fader must exist, or nothing happens.
                collider_logic.minimum = 0f;
                collider_logic.maximum = collider_logic.GetFadeCA();
                collider_logic.Play();
            }
        }
    }

    /// <summary>
    /// Collider blur
    /// </summary>
    private void ShowMenuWindowCollider()
    {
        if (menu_window_collider_go != null)
        {
            if (collider_logic != null)
            {
                // Same as HideMenuWindowCollider except that the minimum is 1.
                collider_logic.minimum = 1f;
                collider_logic.maximum = collider_logic.GetFadeCA();
                collider_logic.Play();
            }
        }
    }

    //---------------------------------------------------------------------------    
    //High Scores window    
    //---------------------------------------------------------------------------    
    private void DoHighScoresWindow(int windowID)
    {
        // Lists eight rank, name and score rows from InsertHighScore's static arrays, which must
        // hold at least eight entries. While ins is null only the title and button appear. The Go
        // button sits at the absolute HS_button_rect and returns to the main menu.
        GUILayout.Label(gt.highscores_window_text, "windowTitle2");

        if (ins != null)
        {
            for (int i = 0; i < 8; i++)
            {		
            	GUILayout.BeginHorizontal();
            	GUILayout.Label((i + 1).ToString() + ". " + InsertHighScore.high_scores_names[i]);
            	GUILayout.FlexibleSpace();
            	GUILayout.Label("" + InsertHighScore.high_scores_values[i]);
            	GUILayout.EndHorizontal();
            }
        }
        
        // Depth is lowered for the button and raised right after, so GUI.depth is unchanged when
        // the window method returns.
        GUI.depth--;
        Rect hsbr = new Rect(HS_button_rect.x, HS_button_rect.y, HS_button_rect.width, HS_button_rect.height);
        if (GUI.Button(hsbr, gt.highscores_window_button_go_text))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
            HideMenu(target);
            main_menu_mode = true;
        }
        GUI.depth++;
    }
    
    //---------------------------------------------------------------------------    
    //Help!!! window    
    //---------------------------------------------------------------------------    
	private void DoHelpWindow(int windowID)
    {
		//title
		if (help_window_page < 13)
		{
			// The guard keeps the title lookup inside the 13 titles that match page indices 0..12.
			GUILayout.Label(gt.help_window_title_text2[help_window_page], "windowTitle2");
		}
		
        // Pages 0..11 place pictures and texts at fixed rects taken from the arrays. Each page
        // consumes the next run of indices, so changing one page's count shifts all later indices.
        GUILayout.FlexibleSpace();
		//content
		switch(help_window_page)
		{
		// Page 0 uses pictures 0 and 1 with texts 0 and 1. Each later case continues numbering
		// from where the previous one stopped.
		case 0:
			GUI.Label(help_pic_rects[0], help_pictures[0], help_pic_style_name);
			GUI.Label(help_text_rects[0], gt.help_window_info_text2[0]);
			GUI.Label(help_text_rects[1], gt.help_window_info_text2[1]);
			GUI.Label(help_pic_rects[1], help_pictures[1], help_pic_style_name);
			break;
		case 1:
			GUI.Label(help_pic_rects[2], help_pictures[2], help_pic_style_name);
			GUI.Label(help_pic_rects[3], help_pictures[3], help_pic_style_name);
			GUI.Label(help_text_rects[2], gt.help_window_info_text2[2]);
			GUI.Label(help_pic_rects[4], help_pictures[4], help_pic_style_name);
			GUI.Label(help_text_rects[3], gt.help_window_info_text2[3]);
			GUI.Label(help_pic_rects[5], help_pictures[5], help_pic_style_name);
			GUI.Label(help_text_rects[4], gt.help_window_info_text2[4]);
			break;
		case 2:
			GUI.Label(help_pic_rects[6], help_pictures[6], help_pic_style_name);
			GUI.Label(help_pic_rects[7], help_pictures[7], help_pic_style_name);
			GUI.Label(help_text_rects[5], gt.help_window_info_text2[5]);
			GUI.Label(help_pic_rects[8], help_pictures[8], help_pic_style_name);
			GUI.Label(help_text_rects[6], gt.help_window_info_text2[6]);
			GUI.Label(help_pic_rects[9], help_pictures[9], help_pic_style_name);
			GUI.Label(help_text_rects[7], gt.help_window_info_text2[7]);			
			break;
		case 3:
			GUI.Label(help_text_rects[8], gt.help_window_info_text2[8]);
			GUI.Label(help_pic_rects[10], help_pictures[10], help_pic_style_name);
			GUI.Label(help_text_rects[9], gt.help_window_info_text2[9]);
			GUI.Label(help_pic_rects[11], help_pictures[11], help_pic_style_name);
			GUI.Label(help_text_rects[10], gt.help_window_info_text2[10]);
			break;
		case 4:
			GUI.Label(help_text_rects[11], gt.help_window_info_text2[11]);
			GUI.Label(help_pic_rects[12], help_pictures[12], help_pic_style_name);
			GUI.Label(help_text_rects[12], gt.help_window_info_text2[12]);
			GUI.Label(help_pic_rects[13], help_pictures[13], help_pic_style_name);
			GUI.Label(help_text_rects[13], gt.help_window_info_text2[13]);
			break;
		case 5:
			GUI.Label(help_pic_rects[14], help_pictures[14], help_pic_style_name);
			GUI.Label(help_text_rects[14], gt.help_window_info_text2[14]);
			GUI.Label(help_pic_rects[15], help_pictures[15], help_pic_style_name);
			GUI.Label(help_text_rects[15], gt.help_window_info_text2[15]);
			GUI.Label(help_pic_rects[16], help_pictures[16], help_pic_style_name);
			GUI.Label(help_text_rects[16], gt.help_window_info_text2[16]);
			break;
		case 6:
			GUI.Label(help_pic_rects[17], help_pictures[17], help_pic_style_name);
			GUI.Label(help_text_rects[17], gt.help_window_info_text2[17]);
			GUI.Label(help_pic_rects[18], help_pictures[18], help_pic_style_name);
			GUI.Label(help_text_rects[18], gt.help_window_info_text2[18]);
			GUI.Label(help_pic_rects[19], help_pictures[19], help_pic_style_name);
			GUI.Label(help_text_rects[19], gt.help_window_info_text2[19]);
			break;
		case 7:
			GUI.Label(help_pic_rects[20], help_pictures[20], help_pic_style_name);
			GUI.Label(help_pic_rects[21], help_pictures[21], help_pic_style_name);
			GUI.Label(help_text_rects[20], gt.help_window_info_text2[20]);
			GUI.Label(help_pic_rects[22], help_pictures[22], help_pic_style_name);
			GUI.Label(help_text_rects[21], gt.help_window_info_text2[21]);
			break;
		case 8:
			GUI.Label(help_text_rects[22], gt.help_window_info_text2[22]);
			GUI.Label(help_pic_rects[23], help_pictures[23], help_pic_style_name);
			GUI.Label(help_text_rects[23], gt.help_window_info_text2[23]);
			GUI.Label(help_pic_rects[24], help_pictures[24], help_pic_style_name);
			GUI.Label(help_text_rects[24], gt.help_window_info_text2[24]);
			break;			
		case 9:
			GUI.Label(help_pic_rects[25], help_pictures[25], help_pic_style_name);
			GUI.Label(help_text_rects[25], gt.help_window_info_text2[25]);
			GUI.Label(help_pic_rects[26], help_pictures[26], help_pic_style_name);
			GUI.Label(help_text_rects[26], gt.help_window_info_text2[26]);
			GUI.Label(help_pic_rects[27], help_pictures[27], help_pic_style_name);
			GUI.Label(help_text_rects[27], gt.help_window_info_text2[27]);
			break;
		case 10:
			GUI.Label(help_pic_rects[28], help_pictures[28], help_pic_style_name);
			GUI.Label(help_text_rects[28], gt.help_window_info_text2[28]);
			GUI.Label(help_pic_rects[29], help_pictures[29], help_pic_style_name);
			GUI.Label(help_text_rects[29], gt.help_window_info_text2[29]);
			GUI.Label(help_pic_rects[30], help_pictures[30], help_pic_style_name);
			GUI.Label(help_text_rects[30], gt.help_window_info_text2[30]);
			break;
		// Reuses page 10's rects (28..30) with pictures and texts 31..33, so these two pages share
		// one layout.
		case 11:
			GUI.Label(help_pic_rects[28], help_pictures[31], help_pic_style_name);
			GUI.Label(help_text_rects[28], gt.help_window_info_text2[31]);
			GUI.Label(help_pic_rects[29], help_pictures[32], help_pic_style_name);
			GUI.Label(help_text_rects[29], gt.help_window_info_text2[32]);
			GUI.Label(help_pic_rects[30], help_pictures[33], help_pic_style_name);
			GUI.Label(help_text_rects[30], gt.help_window_info_text2[33]);
			break;
		// Credits page built with auto layout. Each row is a role label in the title style, a
		// flexible gap, then the name.
		case 12:
			GUILayout.BeginHorizontal();
			GUILayout.Label("Producer: ", "windowTitle2");
			GUILayout.FlexibleSpace();
			GUILayout.Label("Jordan Hale");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Game Designer & Art Director: ", "windowTitle2");
			GUILayout.FlexibleSpace();
			GUILayout.Label("Casey Brook");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Lead Artist: ", "windowTitle2");
			GUILayout.FlexibleSpace();
			GUILayout.Label("Morgan Lane");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Lead Programmer: ", "windowTitle2");
			GUILayout.FlexibleSpace();
			GUILayout.Label("Riley Stone");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Senior Programmer: ", "windowTitle2");
			GUILayout.FlexibleSpace();
			GUILayout.Label("Taylor 'pixel' Reed");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Level Designer: ", "windowTitle2");
			GUILayout.FlexibleSpace();
			GUILayout.Label("Jamie Frost");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Sound Design & Music: ", "windowTitle2");
			GUILayout.FlexibleSpace();
			GUILayout.Label("");//replaced sound and music on the same line to save vertical space
			GUILayout.FlexibleSpace();		
            GUILayout.Label("Avery Cole");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Emmy's voice: ", "windowTitle2");
			GUILayout.FlexibleSpace();
			GUILayout.Label("Quinn Harper");
			GUILayout.EndHorizontal();			
			// Logo drawn below the last credits row.
			GUILayout.Label(landenia_logo);
			break;
		}

		GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        
        //left arrow button
        Rect help_window_button_left_rect = new Rect(200, 600, 73, 49);
        // Navigation controls use absolute rects in window coordinates, so they stay at fixed
        // spots whatever the page layout above takes.
        if (GUI.Button(help_window_button_left_rect, gt.help_window_button_left_text, "tinyButton"))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
            // Pressing left on the first page plays the sound but keeps index 0.
            if (help_window_page > 0)
			{
				help_window_page--;
			}
        }
        
        // Page counter drawn between the arrows and shown 1-based, so index 4 displays "5/13".
        Rect page_counter = new Rect(245, 600 + 7, 150, 49);
		GUI.Label(page_counter, (help_window_page + 1).ToString() + "/13");

        //"Go to the game" button
        Rect help_window_button_go_rect = new Rect(700, 600, short_button_width, short_button_height);
        // Hides the help window through target and makes the tree usable again. The page index is
        // kept for the next opening.
        if (GUI.Button(help_window_button_go_rect, gt.help_window_button_go_text))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
            HideMenu(target);
            main_menu_mode = true;
        }

        //right arrow button
        Rect help_window_button_right_rect = new Rect(200 + 160, 600, 73, 49);
        if (GUI.Button(help_window_button_right_rect, gt.help_window_button_right_text, "tinyButton"))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
            // 12 is the last valid index, matching the "/13" counter and the 13 titles.
            if (help_window_page < 12)
			{
				help_window_page++;
			}
        }
        
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }
    
//---------------------------------------------------------------------------    
//briefing window    
//---------------------------------------------------------------------------    
    private void DoBriefingWindow(int windowID)
    {
        // Shows the briefing texts and a Go button that hides the window and returns to the main
        // menu.
        GUILayout.Label(gt.briefing_window_text, "label");
        GUILayout.Label(gt.briefing_window_info_text, "windowTitle");

        if (GUILayout.Button(gt.briefing_window_button_go_text, GUILayout.Width(short_button_width), GUILayout.Height(short_button_height)))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
            HideMenu(target);
            main_menu_mode = true;
        }
    }

//---------------------------------------------------------------------------    
//artefacts window    
//---------------------------------------------------------------------------    

    private void DoArtefactsWindow(int windowID)
    {
	    // Shows a five-row table. Only the names come from artefacts_window_bonuses_names, which
	    // needs five entries; the other cells are constant text.
	    GUILayout.Label(gt.artefacts_window_text);
        
	    GUILayout.BeginHorizontal();
        GUILayout.Label("BONUSES");
        GUILayout.Label("radius");
        GUILayout.Label("probability");
        GUILayout.Label("quantity");
	    GUILayout.EndHorizontal();
	    
        GUILayout.BeginHorizontal();
    	GUILayout.Label(artefacts_window_bonuses_names[0]);
        GUILayout.Label("0");
        GUILayout.Label("1");
        GUILayout.Label("n");
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
    	GUILayout.Label(artefacts_window_bonuses_names[1]);
        GUILayout.Label("0");
        GUILayout.Label("1");
        GUILayout.Label("n");
        GUILayout.EndHorizontal();
        
        GUILayout.BeginHorizontal();
    	GUILayout.Label(artefacts_window_bonuses_names[2]);
        GUILayout.Label("0");
        GUILayout.Label("1");
        GUILayout.Label("n");
        GUILayout.EndHorizontal();
        
        GUILayout.BeginHorizontal();
    	GUILayout.Label(artefacts_window_bonuses_names[3]);
        GUILayout.Label("0");
        GUILayout.Label("1");
        GUILayout.Label("n");
        GUILayout.EndHorizontal();
        
        GUILayout.BeginHorizontal();
    	GUILayout.Label(artefacts_window_bonuses_names[4]);
        GUILayout.Label("0");
        GUILayout.Label("1");
        GUILayout.Label("n");
        GUILayout.EndHorizontal();
        
        // Hides the window but leaves main_menu_mode as it is.
        if (GUILayout.Button(gt.artefacts_window_button_go_text, GUILayout.Width(short_button_width), GUILayout.Height(short_button_height)))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
            HideMenu(target);
        }
    }

    /// <summary>
    /// Empty body. OnGUI calls it in rewards mode and as the rewards window's draw method, so it
    /// currently draws nothing.
    /// </summary>
    private void DoRewardsWindow(int windowID)
    {
    }
    
//---------------------------------------------------------------------------    
//"are you sure" window    
//---------------------------------------------------------------------------    
    private void DoAreYouSureWindow(int windowID)
    {
        // Shared confirmation window showing are_you_sure_message. Both buttons first hide
        // target_2 and then run their stored delegate. AreYouSureReset runs only after a delegate
        // has run, so a button with no delegate just hides the window.
        GUILayout.Label(gt.are_you_sure_window_text, "windowTitle2");
        GUILayout.FlexibleSpace();
        GUILayout.Label(are_you_sure_message, "label");
        GUILayout.FlexibleSpace();
        
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(gt.are_you_sure_window_button_yes_text, GUILayout.Width(short_button_width), GUILayout.Height(short_button_height)))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
            HideMenu(target_2);

            if (func_yes != null)
            {
                // The delegate runs before AreYouSureReset, so any delegates it assigns are
                // cleared straight away.
                func_yes();
                AreYouSureReset();
            }
        }
        
        if (GUILayout.Button(gt.are_you_sure_window_button_no_text, GUILayout.Width(short_button_width), GUILayout.Height(short_button_height)))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
            HideMenu(target_2);

            if (func_cancel != null)
            {
                func_cancel();
                AreYouSureReset();
            }
        }
        GUILayout.EndHorizontal();
    }
    
    /// <summary>
    /// Flag and body of the window shown when coins are short.
    /// </summary>
    private bool nomoney_window_show;
    /// <summary>
    /// Shows the price from t_price_: with a price of 150 the text asks for 150 coins. Ok hides it
    /// and clears mapmenu_mode_on, which BuyLevelAreYouSureShow set to block map clicks.
    /// </summary>
    private void DoNoMoneyWindow(int windowID)
    {
        GUILayout.Label("Not enough Coins!", "windowTitle2");
        GUILayout.FlexibleSpace();
        GUILayout.Label("You can't buy this level (need " + t_price_ + " coins).", "label");
        GUILayout.FlexibleSpace();
        
        GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
        // The flexible spaces on both sides centre the single Ok button.
        if (GUILayout.Button("Ok", GUILayout.Width(short_button_width), GUILayout.Height(short_button_height)))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
            HideMenu(target_2);
            mapmenu_mode_on = false;
        }
        GUILayout.FlexibleSpace();
        
        GUILayout.EndHorizontal();
    }
    
    /// <summary>
    /// Drops both confirmation callbacks so a later Escape or button press cannot run a stale one.
    /// </summary>
    private void AreYouSureReset()
    {
        func_yes = null;
        func_cancel = null;
    }
    
//---------------------------------------------------------------------------    
//"Type in your name" window    
//---------------------------------------------------------------------------    
    private void DoTypeInYourNameWindow(int windowID)
    {
        // Name-entry window. Ok is disabled for empty, all-space or duplicate names. Outside
        // welcome mode, Cancel returns to the profile window. In welcome mode (the first-launch
        // prompt) Cancel is drawn disabled.
        GUILayout.Label("Enter Your Name", "windowTitle2");

        // The control name lets OnGUI move keyboard focus to this field with GUI.FocusControl.
        GUI.SetNextControlName("textfield");
		profile_text_field_string = GUILayout.TextField(profile_text_field_string, GUILayout.Width(type_in_your_name_window_textfield_width));
		// Input is cut on the same pass it is typed: with a limit of 8, "Wanderlust" becomes
		// "Wanderlu".
		if (profile_text_field_string.Length > name_length_limit)
		{
			profile_text_field_string = profile_text_field_string.Substring(0, name_length_limit);
		}

        GUILayout.FlexibleSpace();
        
        GUILayout.BeginHorizontal();

		//disable "ok" button if only whitespaces are typed in text field
		int n = profile_text_field_string.Length;
		// The loop stops at the first non-space. It disables Ok only if it reaches the last index
		// still on spaces: "  a" stops at i = 2, while "   " disables at i = 2. Only the space
		// character counts as blank.
		for (int i = 0; i < n; i++)
		{
			if (profile_text_field_string.Substring(i, 1) != " ")
			{
				break;
			}
			else if (i == n - 1)
			{
				GUI.enabled = false;
			}
		}
		//disable if empty
		if (profile_text_field_string.Length == 0)
		{
			// An empty field is checked separately because the loop above does not run when n is
			// 0.
			GUI.enabled = false;
		}
		//disable if such name exists
		DisableOkButtonInCaseOfDuplicatePlayerName();
		
        // Whatever the three checks above left in GUI.enabled applies to this Ok button, and it is
        // turned back on right after.
        if (GUILayout.Button(gt.type_in_your_name_window_button_ok_text, GUILayout.Width(short_button_width), GUILayout.Height(short_button_height)))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
			ProcessEnterYourNameOk(profile_text_field_string);
			// Welcome mode is cleared after the handler, so the handler still sees it when
			// choosing where to return.
			welcome_type_in_your_name_mode = false;
        }
        GUI.enabled = true;

		// In welcome mode Cancel is drawn disabled.
		if (welcome_type_in_your_name_mode)
		{
			GUI.enabled = false;
		}

        if (GUILayout.Button(gt.type_in_your_name_window_button_cancel_text, GUILayout.Width(short_button_width), GUILayout.Height(short_button_height)))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
            ProcessEnterYourNameCancel();

			// Outside welcome mode Cancel swaps the name anchor for the profile anchor. ShowMenu
			// clears the flags, so profile_window_show is set again afterwards.
			if (!welcome_type_in_your_name_mode)
			{
				HideMenu(target_3, false);
				ShowMenu(target, false);
				profile_window_show = true;
			}
			else
			{
				welcome_type_in_your_name_mode = false;
				main_menu_mode = true;
				new_game = false;
				HideMenu(target_3, true);
			}
			
			// Set after the menu calls because ShowMenu's ResetGUI would otherwise clear it. It
			// keeps the window drawing while its anchor animates away.
			type_in_your_name_window_show = true;
        }
        GUI.enabled = true;

        GUILayout.EndHorizontal();
    }
    
    /// <summary>
    /// Turns GUI.enabled off when the field equals an existing name exactly (string == is ordinal
    /// and case-sensitive, so "bob" and "Bob" differ). It never turns it back on, so it must run
    /// just before the Ok button.
    /// </summary>
    private void DisableOkButtonInCaseOfDuplicatePlayerName()
    {
    	int n = player_list.Count;
    	string s = "";
    	for (int i = 0; i < n; i++)
    	{    		
    		s = (string)player_list[i];
    		if (profile_text_field_string == s)
    		{
    			GUI.enabled = false;
    		}
    	}
    }
    
	/// <summary>
	/// Adds the name to player_list and to the stored players list, then makes it current with
	/// index Count - 1 and rewrites the greeting.
	/// </summary>
	private void AddPlayer(string profile_text_field_string)
	{
		//add to list (hashtable)
		player_list.Add(profile_text_field_string);

		//add to disc resource		
		string[] disc_list = new string[1];
		// A failed read is treated as an empty stored list, so the stored list then holds only the
		// new name.
		if (!InsertHighScore.GetPlayersList(out disc_list))
		{
			disc_list = new string[0];
		}
		// Copies into an array one slot longer and puts the new name last: stored ["A", "B"] plus
		// "C" becomes ["A", "B", "C"], with n = 2 as the new slot.
		string[] disc_list_new = new string[disc_list.Length + 1];
		int n = disc_list.Length;
		for (int i = 0; i < n; i++)
		{
			disc_list_new[i] = disc_list[i];
		}

		disc_list_new[n] = profile_text_field_string;
		InsertHighScore.SetPlayersList(disc_list_new);
		
        current_player = profile_text_field_string;
        current_player_num = player_list.Count - 1;

        if (gfh != null)
        {
            gfh.RewriteText("Hello, " + current_player + "!");
        }
	}

    /// <summary>
    /// Stores the message and raises show_validator. HideValidator only lowers the flag and keeps
    /// the message.
    /// </summary>
    private void ShowValidator(string message)
    {
    	validator_message = message;
    	show_validator = true;
    }
    
    private void HideValidator()
    {
    	show_validator = false;
    }
    
    /// <summary>
    /// Overload used by the Ok button and by Return in Update.
    /// </summary>
    private void ProcessEnterYourNameOk(string profile_text_field_string)
    {
    	ProcessEnterYourNameOk(profile_text_field_string, false);
    }

    /// <summary>
    /// Accepts a name only when no profile has it; a duplicate changes nothing. On acceptance it
    /// creates the profile, resets its stored progress, enables dialogues, updates the new-game
    /// button and launch target, refreshes coins and stores progress with only the first level
    /// open. The flag parameter is not read.
    /// </summary>
    private void ProcessEnterYourNameOk(string profile_text_field_string, bool flag)
    {
		// Turns on showFPS.need_test, but only when BlurMenuAtStartUp marked this a first launch.
		if (need_start_test)
		{
			showFPS.need_test = true;
		}

    	//validating the name
    	//check for duplicates start
        int n = player_list.Count;
        // Stays true when no profile matches and turns false on a match, so true here means the
        // name is new.
        bool flag_dupe = true;
        string s = "";
        for (int i = 0; i < n; i++)
        {
            s = (string)player_list[i];
            if (profile_text_field_string == s)
            {
                flag_dupe = false;
				break;
            }
        }
        //check for duplicates end
        
        if (flag_dupe)
        {
        	// In welcome mode the tree becomes usable at once and new_game is cleared.
        	if (welcome_type_in_your_name_mode)
        	{
        		main_menu_mode = true;
				new_game = false;
        	}        	
        	AddPlayer(profile_text_field_string);
            current_player = profile_text_field_string;
            InsertHighScore.SetLastActivePlayer(current_player);
            InsertHighScore.SetDefaultGameProgress();
            GameSettings.flag_show_dialogues = true;
            // A last-level value below 1 means nothing has been reached yet, so the tree button
            // gets the new-game textures; otherwise it gets the continue textures.
            int llenew = InsertHighScore.GetLastLevelEasy();
            if (llenew < 1)
            {
                SetNewGameButton(true);   
            }
            else
            {
                SetNewGameButton(false);   
            }
            UpdatePL(llenew);
			RewriteCoins();
            // Fresh progress array sized by level_count, with index 0 set to 1 and every other
            // entry 0. If storing succeeds, the launch target becomes pack 1, level 0.
            int[] level_progress_disc = new int[InsertHighScore.level_count];
            level_progress_disc[0] = 1;
            if (InsertHighScore.SetLevelProgress(level_progress_disc))
            {
                GameSettings.pack_to_launch = 1;
                GameSettings.level_to_launch = 0;                
            }
            else
            {
                Debug.Log("Can't init level progress!");
            }
						
			// Outside welcome mode control returns to the profile window without blur. In welcome
			// mode the name window hides together with the blur.
			if (!welcome_type_in_your_name_mode)
			{
				ShowMenu(target, false);
				profile_window_show = true;
				HideMenu(target_3, false);
			}		
			else
			{
				HideMenu(target_3, true);
				welcome_type_in_your_name_mode = false;
			}
        	
        	// Kept true so the window keeps drawing while it animates off. Clearing
        	// type_in_your_name_flag stops Update's Return handling.
        	type_in_your_name_window_show = true;        	
			type_in_your_name_flag = false;
        }
    }

    /// <summary>
    /// Leaves the name-entry state: both entry flags are cleared and the validator is hidden.
    /// </summary>
    private void ProcessEnterYourNameCancel()
    {
        enter_your_name_flag = false;
		type_in_your_name_flag = false;
		HideValidator();
    }

    //---------------------------------------------------------------------------    
    //Player profile window    
    //---------------------------------------------------------------------------    
    private void DoPlayerProfileWindow(int windowID)
    {
    	// Lists every profile as a button inside a scroll view. The current profile uses the
    	// selected style and does nothing when pressed. Any other profile becomes current and
    	// reloads the greeting, coins, launch target and new-game button.
    	GUILayout.BeginHorizontal();
    	GUILayout.FlexibleSpace();
        GUILayout.Label(gt.profile_window_text, "changeLabel");
    	GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
        GUILayout.Label("" + current_player, "windowTitle2");
        
        // GUI.enabled is off only while BeginScrollView is called and is turned on again before
        // the rows are drawn.
        GUI.enabled = false;
        profile_window_scroll_position = GUILayout.BeginScrollView(profile_window_scroll_position);
        GUI.enabled = true;
        int n = player_list.Count;

        for (int i = 0; i < n; i++)
        { 
        	GUILayout.BeginHorizontal();

			// The current profile is found by index, not by name, so current_player_num must stay
			// in step with player_list.
			if (i == current_player_num)
			{
				if (GUILayout.Button((string)player_list[i], "playerSlotSelected", GUILayout.Width(170), GUILayout.Height(49)))
				{
				}
			}
			else if (GUILayout.Button((string)player_list[i], "playerSlot", GUILayout.Width(170), GUILayout.Height(49)))
			{
				current_player = (string)player_list[i];
				current_player_num = i;
				InsertHighScore.SetLastActivePlayer(current_player);
                UpdatePL(InsertHighScore.GetLastLevelEasy());
                if (gfh != null)
                {
                    gfh.RewriteText("Hello, " + current_player + "!");
                }
				RewriteCoins();
                int llenew = InsertHighScore.GetLastLevelEasy();
                if (llenew < 1)
                {
                    SetNewGameButton(true);   
                }
                else
                {
                    SetNewGameButton(false);   
                }
                ClearEnteredFlags();
			}
			
			// With one profile left, the delete button below is drawn disabled, so the last
			// profile cannot be removed. GUI.enabled is restored at the end of the row.
			if (player_list.Count == 1)
			{
				GUI.enabled = false;
			}
			//small delete button
			Rect tmp3 = GUILayoutUtility.GetLastRect();
			
			GUI.depth--;
            // GetLastRect gives the row's name button. The delete button sits 170 px to its right
            // (the name button's width) and 5 px lower, so a name button at (10, 40) gets its
            // delete button at (180, 45).
            Rect button_small_delete_rect = new Rect(tmp3.x + 170, tmp3.y + 5 , 37, 38);

            if (GUI.Button(button_small_delete_rect, "", "buttonKrestik" ))
            {								        
                sound_control.PlaySound("button_press", Vector3.zero, null);
                // ShowMenu on target_2 clears every flag. Setting profile_window_show and
                // are_you_sure_window_show afterwards keeps the list drawn under the dialog.
                HideMenu(target, false);
                ShowMenu(target_2, false);
                profile_window_show = true;
                are_you_sure_window_show = true;
                yesno_mode = true;
                // The row index is captured now and used only when Yes is pressed.
                player_id_to_delete = i;
                are_you_sure_message = "delete player " + (string)player_list[i] + "?";
                func_yes = new FuncDelegate(DeletePlayerAreYouSureYes);
                func_cancel = new FuncDelegate(DeletePlayerAreYouSureNo);
            }
			GUI.depth++;
            
			GUI.enabled = true;			
        	GUILayout.EndHorizontal();
        }

        GUILayout.EndScrollView();
        GUILayout.FlexibleSpace();
        
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

		//если больше двух - оставляем в меню только кнопку "ок"
		if (player_list.Count > 2)
		{
			// With more than two profiles, New is disabled, so at most three profiles can be made
			// from this window.
			GUI.enabled = false;
		}

        if (GUI.Button(change_players_new_rect, gt.profile_window_button_new_text))
        {
			// The field starts with default text, and focus_counter is reset so OnGUI refocuses
			// the field for five passes.
			focus_counter = 0;
			profile_text_field_string = "Player";
        	
            sound_control.PlaySound("button_press", Vector3.zero, null);

            //call EnterYourName screen for a new profile name
            creating_new_player = true;
            // Swaps the profile anchor for the name anchor. profile_window_show stays set so the
            // list keeps drawing while it animates off.
            ShowMenu(target_3, false);
            HideMenu(target, false);
            profile_window_show = true;
            
            type_in_your_name_window_show = true;
			type_in_your_name_flag = true;
        }

        GUI.enabled = true;

        // Ok hides the profile window and makes the tree usable again.
        if (GUI.Button(change_players_ok_rect, gt.profile_window_button_ok_text))
        {
            sound_control.PlaySound("button_press", Vector3.zero, null);
            HideMenu(target);
            main_menu_mode = true;
        }
        
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        
        GUI.enabled = true;
    }
    
    /// <summary>
    /// Opens the no-money window on target_2 without blur.
    /// </summary>
    private void NoMoneyWindowShow()
    {
        ShowMenu(target_2, false);
        nomoney_window_show = true;    	
    }
    /// <summary>
    /// Compares the stored coin total with t_price. For example, 120 coins against a price of 100
    /// opens the buy confirmation, while 80 coins opens the no-money window. mapmenu_mode_on is set
    /// first so map buttons ignore clicks while either window is open; Yes, No and Ok clear it.
    /// </summary>
    private void BuyLevelAreYouSureShow()
    {
    	budget = InsertHighScore.GetTotalCoinsQuantity();
        mapmenu_mode_on = true;
    	if (budget >= t_price)
    	{
			func_yes = new FuncDelegate(BuyLevelAreYouSureYes);
			func_cancel = new FuncDelegate(BuyLevelAreYouSureNo);

			yesno_mode = true;
	        ShowMenu(target_2, false);        
	        are_you_sure_window_show = true;
	        are_you_sure_message = "Want to buy this level? " + t_price +  " coins";
    	}
    	else
    	{//not enough money
    		NoMoneyWindowShow();
    	}
    }

    /// <summary>
    /// Opens a replay confirmation. Yes launches pack_to_replay and level_to_replay after a second.
    /// No reuses the buy-cancel handler, which hides the window and clears the flags.
    /// </summary>
    private void ReplayLevelAreYouSureShow()
    {
		mapmenu_mode_on = true;
		func_yes = new FuncDelegate(ReplayLevelAreYouSureYes);
		func_cancel = new FuncDelegate(BuyLevelAreYouSureNo);

		yesno_mode = true;
        ShowMenu(target_2, false);        
        are_you_sure_window_show = true;
        are_you_sure_message = "Want to replay this level?";
    }
    
    /// <summary>
    /// Clears the entry flags and sets the replay target, then calls LaunchGame(true) so the target
    /// is not recomputed from the last reached level.
    /// </summary>
    private void LaunchLevelReplay()
    {
		entered_from_game = false;
        entered_from_game_into_artefacts = false;
		entered_from_game_into_rewards = false;
		entered_from_game_into_menu = false;
		GameSettings.pack_to_launch = pack_to_replay;
		GameSettings.level_to_launch = level_to_replay;
        LaunchGame(true);    	
    }
    
    private void ReplayLevelAreYouSureYes()
    {
		mapmenu_mode_on = false;
		HideMenu(target_2, false);
	    // The replay is called by name through Invoke one second after the window starts hiding.
	    this.Invoke("LaunchLevelReplay", 1f);        
        yesno_mode = false;
    }
    
    /// <summary>
    /// Completes a purchase: plays the activation sound, hides the dialog, marks the flag
    /// purchased, stores coins reduced by the price, swaps the flag's look, opens the level in the
    /// side progress array, then hides hint and map and launches after 1.25 s. Without a flag
    /// nothing is charged or launched.
    /// </summary>
    private void BuyLevelAreYouSureYes()
    {
		sound_control.PlaySound("map_secret_level_activate", Vector3.zero, t_flag_);
		mapmenu_mode_on = false;
		HideMenu(target_2, false);
		
		//if flag was put up yet
		if (t_flag != null)
		{
			t_mf.Purchased = true;			
			budget -= t_price;
			InsertHighScore.SetCoins(budget);
			RewriteCoins();
			
			t_flag.gameObject.SendMessage("Swap", true);
			
			int [] tmp_level_progress_side = new int[1];
			if (InsertHighScore.GetLevelProgressSide(out tmp_level_progress_side))
			{
				int id = 0;
				// Side progress index: pack 7 uses t_levid directly, and other packs use 5 +
				// t_levid. For example, pack 8 level 2 gives index 7.
				if (t_packid == 7)
				{
					id = t_levid;
				}
				else
				{
					id = 5 + t_levid;
				}
				
				tmp_level_progress_side[id] = 1;
				
				InsertHighScore.SetLevelProgressSide(tmp_level_progress_side);
			
				dialogue_script.HideHint(hint_hide_speed);
				HideMap();
				
				entered_from_game = false;
			    entered_from_game_into_artefacts = false;
				entered_from_game_into_rewards = false;
				entered_from_game_into_menu = false;
				
				//установка запускаемого эпизода, но без прибавления проигранных
				GameSettings.pack_to_launch = t_packid;
                GameSettings.level_to_launch = t_levid;
                
                // DelayedLaunch calls LaunchGame(true), which keeps this pack and level instead of
                // recomputing them.
                this.Invoke("DelayedLaunch", 1.25f);
			}
			else
			{
				Debug.Log("Could not get level progress Side");
			}
		}
		else
		{
			Debug.Log("t_flag not set!");
		}
		
        yesno_mode = false;
    }
    
    /// <summary>
    /// Target of the delayed Invoke from BuyLevelAreYouSureYes.
    /// </summary>
    private void DelayedLaunch()
    {
    	LaunchGame(true);
    }

    /// <summary>
    /// Cancel path shared by the buy and replay confirmations. It clears the click guard and budget
    /// and hides target_2.
    /// </summary>
    private void BuyLevelAreYouSureNo()
    {
        mapmenu_mode_on = false;
		budget = 0;
		
        HideMenu(target_2, false);

        yesno_mode = false;
    }
    
    /// <summary>
    /// Returns from the delete confirmation to the profile window. are_you_sure_window_show is set
    /// again after ShowMenu's reset so the dialog keeps drawing while target_2 animates off.
    /// </summary>
    private void DeletePlayerAreYouSureNo()
    {
        HideMenu(target_2, false);
        ShowMenu(target, true);
        profile_window_show = true;
        are_you_sure_window_show = true;
        yesno_mode = false;
    }
    
    /// <summary>
    /// Removes the chosen profile, then reopens the profile window the same way as the No path.
    /// </summary>
    private void DeletePlayerAreYouSureYes()
    {    	
    	RemovePlayerProfile();

    	//reload player profile window and window "are you sure"
        HideMenu(target_2, false);
        ShowMenu(target, true);
        profile_window_show = true;
        are_you_sure_window_show = true;
    }
    
    /// <summary>
    /// Deletes the profile at player_id_to_delete from storage and from player_list, rewrites the
    /// stored list from the remaining names in order, and makes the first remaining profile
    /// current. An out-of-range index only logs a message.
    /// </summary>
    private void RemovePlayerProfile()
    {
    	int n = player_list.Count;

    	if (player_id_to_delete > -1 && player_id_to_delete < n)
    	{
    		InsertHighScore.CleanPlayerProfile((string)player_list[player_id_to_delete]);
    		// ArrayList.Remove drops the first string equal to this one. Names are kept unique by
    		// the name-entry checks, so that is the selected row.
    		player_list.Remove(player_list[player_id_to_delete]);
    		
			n = player_list.Count;    		
    		string[] disc_list_new = new string[n];
    		for (int i = 0; i < n; i++)
    		{
    			disc_list_new[i] = (string)player_list[i];
    		}
    		InsertHighScore.SetPlayersList(disc_list_new);
    		
            // The profile window never allows deleting the last profile, so index 0 exists here.
            current_player_num = 0;
    		current_player = (string)player_list[0];
    		InsertHighScore.SetLastActivePlayer(current_player);
            gfh.RewriteText("Hello, " + current_player + "!");

			UpdatePL(InsertHighScore.GetLastLevelEasy());
			RewriteCoins();
    	}
    	else
    	{
    		Debug.Log("FAIRYERROR: bad player_id_to_delete! " + player_id_to_delete);
    	}
    }

    //---------------------------------------------------------------------------    
    //Main Menu Page    
    //---------------------------------------------------------------------------    
    private void ShowMainMenuPage()
    {
        // Called from Update every frame. It dispatches each pressed button on its purpose_in_menu
        // string. Tree buttons pressed while main_menu_mode is false are unpressed and end the
        // scan for that frame. Map buttons work in any mode, and each handled press is unpressed
        // so it fires only once.
        for (int i = 0; i < button3d_scripts.Length; i++)
        {
            if (button3d_scripts[i].ButtonDown())
            {
                string s1 = button3d_scripts[i].purpose_in_menu;
                if (s1 != null)
                {
                    // IsInterned returns the pooled instance, or null when the text is not
                    // interned. The == tests below compare values either way, and null matches no
                    // branch.
                    s1 = string.IsInterned(s1);
                    //EXIT
                    if (s1 == "exit")
                    {
                        // The same guard repeats for every tree button: return without running the
                        // handler, so later buttons wait until the next frame.
                        if (main_menu_mode == false)
                        {
                            button3d_scripts[i].TempResetPressedState();
                            return;
                        }

                        ProcessPurposeExit();
                    }
                        // "PLAY" (in tree)
                    else
                    if (s1 == "play")
                    {
                        if (main_menu_mode == false)
                        {
                            button3d_scripts[i].TempResetPressedState();
                            return;
                        }

                        sound_control.PlaySound("button_tree_press", Vector3.zero, null);
                        ProcessPurposePlay();
                    }
                        // "OPTIONS" (in tree)
                    else
                    if (s1 == "options")
                    {
                        if (main_menu_mode == false)
                        {
                            button3d_scripts[i].TempResetPressedState();
                            return;
                        }

                        sound_control.PlaySound("button_tree_press", Vector3.zero, null);
                        ProcessPurposeOptions();
                    }
                        // "HELP" (in tree)
                    else
                    if (s1 == "help")
                    {
                        if (main_menu_mode == false)
                        {
                            button3d_scripts[i].TempResetPressedState();
                            return;
                        }

                        sound_control.PlaySound("button_tree_press", Vector3.zero, null);
                        ProcessPurposeHelp();
                    }
                        // "HIGH SCORES" (in tree)
                    else
                    if (s1 == "highscores")
                    {
                        if (main_menu_mode == false)
                        {
                            button3d_scripts[i].TempResetPressedState();
                            return;
                        }

                        sound_control.PlaySound("button_tree_press", Vector3.zero, null);
                        ProcessPurposeHighScores();
                    }
                        // "CHANGE PLAYERS" (in tree)
                    else
                    if (s1 == "change players")
                    {
                        if (main_menu_mode == false)
                        {
                            button3d_scripts[i].TempResetPressedState();
                            return;
                        }

                        sound_control.PlaySound("button_tree_press", Vector3.zero, null);
                        ProcessPurposeChangePlayers();
                    }
                        // "PLAY" (on map)
                    else
                    if (s1 == "map play")
                    {
                        sound_control.PlaySound("button_press", Vector3.zero, null);
                        // Called by name after map_play_unpress_timeout, so the button's press can
                        // play out first.
                        Invoke("ProcessPurposeMapPlay", map_play_unpress_timeout);
                    }
                        // "INTRO" (on map)
                    else
                    if (s1 == "map intro")
                    {
                        sound_control.PlaySound("button_press", Vector3.zero, null);
                        Invoke("ProcessPurposeMapIntro", map_play_unpress_timeout);
                    }
                    else
                    if (s1 == "map intro end")
                    {
                        sound_control.PlaySound("button_press", Vector3.zero, null);
                        Invoke("ProcessPurposeMapIntroEnd", map_play_unpress_timeout);
                    }
                        // "MAP RIGHT"
                    else
                    if (s1 == "map right")
                    {
                        // Map arrow buttons do nothing until StopFairyRally allows scrolling.
                        if (allow_scroll != false)
                        {
                            ProcessPurposeMapRight();
                        }
                    }
                        // "MAP LEFT"
                    else
                    if (s1 == "map left")
                    {
                        if (allow_scroll != false)
                        {
                            ProcessPurposeMapLeft();
                        }
                    }
                        // "MAP BACK"
                    else
                    if (s1 == "map back")
                    {
                        sound_control.PlaySound("button_press", Vector3.zero, null);
                        ProcessPurposeMapBack();
                    }
                        // "MAP ARTEFACTS"
                    else
                    if (s1 == "map artefacts")
                    {
                        sound_control.PlaySound("button_press", Vector3.zero, null);
                        ProcessPurposeMapArtefacts();
                    }
                        // "MAP REWARDS"
                    else
                    if (s1 == "map rewards")
                    {
                        sound_control.PlaySound("button_press", Vector3.zero, null);
                        ProcessPurposeMapRewards();
                    }
                        // "REWARDS EXIT"
                    else
                    if (s1 == "rewards exit")
                    {
                        sound_control.PlaySound("button_press", Vector3.zero, null);
                        ProcessPurposeRewardsExit();
                    }
                        // "ARTEFACTS EXIT"
                    else
                    if (s1 == "artefacts exit")
                    {
                        sound_control.PlaySound("button_press", Vector3.zero, null);
                        ProcessPurposeArtefactsExit();
                    }                  
                }
                // Runs for every pressed button, recognised or not, so the press is consumed.
                button3d_scripts[i].TempResetPressedState();
            }
        }
    }

    /// <summary>
    /// Static helper that clears all four entry flags at once.
    /// </summary>
    public static void ClearEnteredFlags()
    {
        entered_from_game = false;
        entered_from_game_into_artefacts = false;
        entered_from_game_into_rewards = false;
        entered_from_game_into_menu = false;
    }
    
    /// <summary>
    /// Waits for the end of the first frame, then opens the name window in welcome mode over a
    /// blurred background. It also turns on and stores high quality, and arms need_start_test for
    /// the first accepted name.
    /// </summary>
    IEnumerator BlurMenuAtStartUp()
    {
        yield return new WaitForEndOfFrame();
		
		ShowMenu(target_3, true);
        type_in_your_name_window_show = true;

        welcome_type_in_your_name_mode = true;      

		GameSettings.FlagHQ = true;
		InsertHighScore.SetOptionsHQ(true);
		
		need_start_test = true;
    }
    
    //---------------------------------------------------------------------------    
    //Awake()    
    //---------------------------------------------------------------------------    
    void Awake()
    {
    	// Awake caches the splash object, copies cheat_mode_on into the static flag, and loads the
    	// last active player before the greeting is prepared.
    	splash_go = GameObject.Find("Splash");
    	
    	cheat_mode = cheat_mode_on;
    	if (!InsertHighScore.already_launched)
    	{
        	// On a first launch the OS account name is read. Everything up to and including the
        	// first backslash is dropped and at most six characters are kept, so "DOMAIN\someuser"
        	// becomes "someus". Without a backslash IndexOf returns -1 and the whole name is kept.
        	user_name = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
        	int k = user_name.IndexOf("\\");
			user_name = user_name.Substring(k + 1);
	        if (user_name.Length > 6)
	        {
	            user_name = user_name.Substring(0, 6);
	        }
    	}   
		
		current_player = InsertHighScore.GetLastActivePlayer();

		//HELLO label init
        gfont_username_go = GameObject.Find("GFont_Hello");
        if (gfont_username_go != null)
        {
            gfh = gfont_username_go.GetComponent(typeof(GText)) as GText;
            if (gfh != null)
            {
                // The greeting is preset only when the stored already-launched flag is set.
                if (InsertHighScore.GetAlreadyLaunchedFlag())
                    gfh.gword = "Hello, " + current_player + "!";
            }
        	else
        	{
        		Debug.Log("GFont_Hello script is null");
        	}
        }
    }
	
	//loading screen stuff
    [SerializeField]
    private GameObject loading_screen;
    /// <summary>
    /// Loading screen instance. Whether it exists selects the phase in DrawFadeWithLoading.
    /// </summary>
    private GameObject created_loading_screen;
    [SerializeField]
    private float black_screen_speed_appear;
    [SerializeField]
    private float black_screen_speed_disappear;
    private float fade_alpha;
    private Texture fade_texture;
    public float pause_after_fade;
    private float pause_loading;
    /// <summary>
    /// -1 means no volumes are saved. OnGUI saves them when a fade first reaches full black, and
    /// DrawFadeWithLoading restores them and sets -1 again when its fade ends.
    /// </summary>
    private float save_sound_volume = -1;
    private float save_music_volume = -1;
    
    /// <summary>
    /// Runs in two phases. Before the loading screen exists, alpha rises by
    /// black_screen_speed_appear per second and audio is scaled by 1 - alpha; with saved music at
    /// 0.8 and alpha 0.25 the music is set to 60. Once the screen exists, alpha falls and audio is
    /// scaled by alpha until full volume is restored at 0.
    /// </summary>
    void DrawFadeWithLoading()
    {
        Color cl = Color.black;
        if (created_loading_screen == null)
        {
            //выключить музыку
            if (save_music_volume != -1)
            {
                music_control.SetMusicAndSoundVolume((save_music_volume - save_music_volume * fade_alpha) * 100, (save_sound_volume - save_sound_volume * fade_alpha) * 100);
            }

            fade_alpha += black_screen_speed_appear * Time.deltaTime;
            if (fade_alpha > 1.0f)
            {
	            fade_alpha = 1;
	            Vector3 kuda = new Vector3(0f, 200f, 0f);
	            // The loading screen is placed at a second position once the last level reached is
	            // 2 or more.
	            if (InsertHighScore.GetLastLevelEasy() >= 2)
	            {
	                kuda = new Vector3(.5f, 200f, -1241f);
	            }
	            // Created on the pass where alpha passes 1, which ends the rising phase. The fairy
	            // is removed at the same time.
	            created_loading_screen = (GameObject)Instantiate(loading_screen, kuda, Quaternion.identity);
	            
	            RemoveFairy();
            }
            // Reset on every pass of the rising phase, so OnGUI's countdown only starts once the
            // loading screen exists.
            pause_loading = pause_after_fade;
        }
        else
        {
            fade_alpha -= black_screen_speed_disappear * Time.deltaTime;
            //музыку включить
            if (save_music_volume != -1)
            {
                music_control.SetMusicAndSoundVolume(save_music_volume * fade_alpha * 100, save_sound_volume * fade_alpha * 100);
            }
            
            // At 0 the saved volumes are applied in full and the -1 markers are restored.
            if (fade_alpha < 0)
            {
                fade_alpha = 0;
                if (save_music_volume != -1)
                {
                    music_control.SetMusicAndSoundVolume(save_music_volume * 100, save_sound_volume * 100);
                    save_music_volume = -1;
                    save_sound_volume = -1;
                }
            }
        }
        cl.a = fade_alpha;
        // Nothing is drawn once fully transparent.
        if (fade_alpha != 0)
        {
            GUI.color = cl;
            Rect tmp_fade = new Rect(0, 0, Screen.width, Screen.height);
            GUI.DrawTexture(tmp_fade, fade_texture);
            GUI.color = Color.white;           
        }
    }
    
    //fade texture creation
    private bool show_level;

    /// <summary>
    /// Moves fade_alpha toward 0 when show_level is set and toward 1 otherwise, one unit per
    /// second, so a full fade takes one second. Alpha is clamped to 0..1, and the black overlay is
    /// drawn on every pass, even when transparent.
    /// </summary>
    void DrawFadeTexture()
    {
        Color cl = Color.black;
        if (show_level)
        {
            fade_alpha -= Time.deltaTime;
            if (fade_alpha < 0)
            {
                fade_alpha = 0;
            }
        }
        else
        {
            fade_alpha += Time.deltaTime;
            if (fade_alpha > 1)
            {
                fade_alpha = 1;
            }
        }

        cl.a = fade_alpha;
        GUI.color = cl;
        Rect tmp_fade = new Rect(0, 0, Screen.width, Screen.height);
        GUI.DrawTexture(tmp_fade, fade_texture);
        GUI.color = Color.white;
    }
    
	/// <summary>
	/// Prefab of the tutorial arrow. created_arrow is made once in LoadFairy and reused after that.
	/// </summary>
	[SerializeField]
    private GameObject arrow;//label 'ЖМЯК ТУТ АСТОРОЖНО'
    private GameObject created_arrow;//created instant of label when game object is created
    bool rewards_mode;
    bool artefacts_mode;
   	/// <summary>
   	/// Camera position to return to from the artefacts and rewards areas.
   	/// </summary>
   	Vector3 original_camera_position;
    bool change_to_artefacts_mode;
    bool change_to_rewards_mode;
    bool change_to_map_mode;
    bool change_to_main_mode;
    /// <summary>
    /// Extra time the screen stays black after a mode switch. Each switch copies it into
    /// cur_fade_pause, and OnGUI keeps fading to black until that has counted down.
    /// </summary>
    private float fade_pause;
    private float cur_fade_pause;
    
    /// <summary>
    /// Applied by OnGUI at full black. It hides map and splash, enters artefacts mode and moves
    /// this camera object to fixed x and z at its original height.
    /// </summary>
    void ChangeToArtefactsMode()
    {
        cur_fade_pause = fade_pause;
        change_to_artefacts_mode = false;
        maine_map_go.SetActiveRecursively(false);        
        splash_go.SetActiveRecursively(false);
        artefacts_mode = true;
        transform.position = new Vector3(1027f, original_camera_position.y, 129f);
        RemoveFairy();
    }
    
    /// <summary>
    /// Destroys the fairy and closes its dialogue and arrow. Nothing happens when no fairy exists.
    /// </summary>
    void RemoveFairy()
    {
        if (fairy != null)
        {
	        Destroy(fairy.gameObject);
	        dialogue_script.CloseDialogue();
	        RemoveArrow();
        }
    }

    /// <summary>
    /// Fades out the arrow's children and stops their particles, but keeps the object for reuse.
    /// arrow_show is cleared even when no arrow was created.
    /// </summary>
    void RemoveArrow()
    {
        if (created_arrow != null)
        {
            Component[] fade_cs = created_arrow.GetComponentsInChildren<FadeController>();
            foreach (FadeController item in fade_cs)
            {
                item.Hide();
            }

            Component[] particle_emitters = created_arrow.GetComponentsInChildren<ParticleEmitter>();
            foreach (ParticleEmitter item1 in particle_emitters)
            {
                item1.emit = false;
            }
        }
        arrow_show = false;
    }
    
    /// <summary>
    /// Applied at full black. It enters rewards mode, hides map and splash, and moves the camera to
    /// the rewards area at its original height and depth.
    /// </summary>
    void ChangeToRewardsMode()
    {
        cur_fade_pause = fade_pause;
        change_to_rewards_mode = false;
        rewards_mode = true;
        maine_map_go.SetActiveRecursively(false);
        splash_go.SetActiveRecursively(false);
        transform.position = new Vector3(-1025, original_camera_position.y, original_camera_position.z);
        RemoveFairy();
    }

    /// <summary>
    /// Applied at full black. It restores the splash, leaves map, artefacts and rewards modes, puts
    /// the camera back and makes the tree usable.
    /// </summary>
    void ChangeToMainMode()
    {
        if (splash_go != null)
            splash_go.SetActiveRecursively(true);
            
        cur_fade_pause = fade_pause;        
        change_to_main_mode = false;
        main_menu_mode = true; 
        rewards_mode = false;
        artefacts_mode = false;
		map_mode = false;
        maine_map_go.SetActiveRecursively(false);
        transform.position = original_camera_position;
        RemoveFairy();
    }
    /// <summary>
    /// Settings for the fairy's trip between map flags. The public effects are assigned in the
    /// scene.
    /// </summary>
    private float fairy_rally_stop_delay;
    bool rally_flag;
    private Vector3 fairy_rally_start;
    private Vector3 fairy_rally_end;
    public float fairy_rally_speed;
    public GameObject waypoint_map_fairy;
    public GameObject mouse_plane_for_lightfield_fix;
    public GameObject fairy_finish_effect;
    private GameObject fairy_fe_tmp;
    public GameObject side_level_explode_effect_;
    public static GameObject side_level_explode_effect;
    /// <summary>
    /// Moves the map fairy waypoint in a straight line from start to end, advancing t by
    /// fairy_rally_speed times deltaTime each frame; at speed 0.5 the trip takes about 2 s. On
    /// arrival it moves the current-flag state from the previous flag to the last one, plays a
    /// sound, schedules StopFairyRally and spawns the finish effect.
    /// </summary>
    IEnumerator RallyFairy()
    {
        for (float t = 0f; t < 1f; t += fairy_rally_speed * Time.deltaTime)
        {
            waypoint_map_fairy.transform.position = Vector3.Lerp(fairy_rally_start, fairy_rally_end, t);
            yield return 0;
        }

        // DontRequireReceiver lets either flag lack a ChangeCurrentFlagState handler without
        // raising an error.
        prelast_level_transform.gameObject.SendMessage("ChangeCurrentFlagState", false, SendMessageOptions.DontRequireReceiver);
        last_level_transform.gameObject.SendMessage("ChangeCurrentFlagState", true, SendMessageOptions.DontRequireReceiver);
        sound_control.PlaySound("map_level_activate", Vector3.zero, waypoint_map_fairy.transform);
        
        this.Invoke("StopFairyRally", fairy_rally_stop_delay);
        SpawnFairyExplodeEffect();
    }

    /// <summary>
    /// Switches the trail to local space and lets scrolling start.
    /// </summary>
    void StopFairyRally()
    {
        waypoint_map_fairy.particleEmitter.useWorldSpace = false;
        if (map_mode && maine_map_go.active)//если показывается локация
        {
            // When the map is visible, 20 steps of 0.1 s pre-run the particles by 2 seconds.
            for (int i = 0; i < 20; i++)
                waypoint_map_fairy.particleEmitter.Simulate(0.1f);
        }
        allow_scroll = true;
    }

    /// <summary>
    /// The effect is parented to the waypoint so it follows it. Nothing is spawned when no effect
    /// is assigned.
    /// </summary>
    void SpawnFairyExplodeEffect()
    {	
        if (fairy_finish_effect != null)
        {
            fairy_fe_tmp = Instantiate(fairy_finish_effect, waypoint_map_fairy.transform.position, Quaternion.identity) as GameObject;
            fairy_fe_tmp.transform.parent = waypoint_map_fairy.transform;
        }
        
    }
        
    //flag that GUI must be drawn
    bool map_shown;

    /// <summary>
    /// Each GUI pass first handles the fade: the loading flow when show_loading is set, otherwise
    /// the mode-switch fade. Pending switches are applied only on a pass where fade_alpha is
    /// exactly 1, a value DrawFadeTexture clamps to. Then every flagged window is drawn, scaled by
    /// CheckResolutions.k outside the editor.
    /// </summary>
    void OnGUI()
    {
        if (fairy_gui_skin != null)
        {
            GUI.skin = fairy_gui_skin;
        }
        if (fade_texture == null)
        {
            // The fade texture is loaded from Resources on first use.
            fade_texture = (Texture)Resources.Load("_GUI/tx_for_fade");
        }
        
        if (show_loading)
        {
            DrawFadeWithLoading();
            pause_loading -= Time.deltaTime;
            // Once the pause after the loading screen has run out and the fade is back at 0,
            // can_lunch lets LaunchGame finish with the saved buy_level. The pause is then
            // restarted.
            if (pause_loading < 0f)
            {
                if (fade_alpha == 0 && created_loading_screen != null)
                {// запуск
                    can_lunch = true;
                    LaunchGame(buy_level);
                    pause_loading = pause_after_fade;
                }
            }
        }
        else
        {
            // Any pending switch or remaining pause keeps the screen fading to black. show_level
            // turns true only when all of them have cleared, and then the overlay fades out.
            if (change_to_artefacts_mode || change_to_rewards_mode || change_to_map_mode || change_to_main_mode || cur_fade_pause > 0)
            {
                cur_fade_pause -= Time.deltaTime;
                if (cur_fade_pause < 0)
                {
                    cur_fade_pause = 0;
                }
                show_level = false;
            }
            else
            {
                show_level = true;
            }
            DrawFadeTexture();
            
            // Volumes are saved once per black phase, with -1 meaning not yet saved.
            if (fade_alpha == 1)
            {
                if (save_music_volume == -1)
                {
                    save_music_volume = music_control.GetMusicVolume();
                    save_sound_volume = AudioListener.volume;
                }
            	
            	if (change_to_artefacts_mode)
	            {
	                ChangeToArtefactsMode();
	            }
	            
	            if (change_to_rewards_mode)
	            {
	                ChangeToRewardsMode();
	            }
	            
	            if (change_to_main_mode)
	            {
	                ChangeToMainMode();
	            }
	            
	            // After entering map mode, the stored callback (for example DisableRewards) runs
	            // once and is cleared.
	            if (change_to_map_mode)
	            {
	                ChangeToMapMode();
	                if (func_change_menu != null)
	                {
	                	func_change_menu();
	                	func_change_menu = null;
	                }
	            }
            }
		}

        if (rewards_mode)
        {
            DoRewardsWindow(1);
        }


    	//check resolutions
    	if (!Application.isEditor)
    	{
            // Scales every following GUI call around the screen centre by the resolution factor.
            Vector2 tmp_v2 = new Vector2(CheckResolutions.k, CheckResolutions.k);
            GUIUtility.ScaleAroundPivot(tmp_v2, new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
    	}

        //---------------------------------------------------------------------------
        //Options window
        //---------------------------------------------------------------------------
        if (options_window_show)
        {
            // The options frame is drawn 116 px above windowRect's top. All controls are placed by
            // offsets from windowRect itself.
            Rect windowRect_tmp = new Rect(windowRect.x, windowRect.y - 116, windowRect.width, windowRect.height);

            GUI.Box(windowRect_tmp, "", "window");
            
            Rect tmp2 = new Rect(windowRect.x + option_title_offset.x, windowRect.y + option_title_offset.y, windowRect.width, windowRect.height);
            GUI.Label(tmp2, gt.options_window_text, "windowTitle2");            
            
            //BRIGHTNESS
            Rect tmp3 = new Rect(windowRect.x + option_title_brightness_offset.x, windowRect.y + option_title_brightness_offset.y, windowRect.width, windowRect.height);
            GUI.Label(tmp3, "brightness", "escapeOptionsLabel2");
            Rect tmp4 = new Rect(windowRect.x + option_brightness_offset.x, windowRect.y + option_brightness_offset.y, 225, 50);
            // Brightness is applied on every pass, so moving the slider previews it immediately.
            brightness_value = GUI.HorizontalSlider(tmp4, brightness_value, 0, 1);
            SetAmbientLight(brightness_value);
            
            //SOUND EFFECTS
            Rect tmp22 = new Rect(windowRect.x + option_title_sound_offset.x, windowRect.y + option_title_sound_offset.y, windowRect.width, windowRect.height);
            GUI.Label(tmp22, "sound", "escapeOptionsLabel");
            Rect tmp33 = new Rect(windowRect.x + option_sound_offset.x, windowRect.y + option_sound_offset.y, 225, 50);
            // Casting to int makes the volume sliders move in whole steps from 0 to 100.
            sound_volume = (int)GUI.HorizontalSlider(tmp33, sound_volume, 0, 100);
            
            //MUSIC
            Rect tmp222 = new Rect(windowRect.x + option_title_music_offset.x, windowRect.y + option_title_music_offset.y, 225, 50);
            GUI.Label(tmp222, "music", "escapeOptionsLabel");
            // Any difference from the last recorded volume arms the test click that Update plays
            // on mouse release.
            if (old_sound_volume != sound_volume)
            {
                boom_click = true;
            }

            Rect tmp333 = new Rect(windowRect.x + option_music_offset.x, windowRect.y + option_music_offset.y, 225, 50);
            music_volume = (int)GUI.HorizontalSlider(tmp333, music_volume, 0, 100);
            
            // GUI.changed is true when a control changed on this pass, so slider moves are applied
            // to the music control straight away.
            if (GUI.changed)
            {
            	SetAmbientLight(brightness_value);
                if (music_control != null)
                {
                    music_control.SetMusicAndSoundVolume(music_volume, sound_volume);
                }
            }
            
            //По новому тз тоглс "Fullscreen" должен управлять сразу всем тоглсом, не только win версией
            if (!CheckResolutions.No_fullscreen_flag)
            {
	            // The fullscreen toggle is drawn only when CheckResolutions.No_fullscreen_flag is
	            // false.
	            Rect tmp332 = new Rect(windowRect.x + option_toggle_offset.x, windowRect.y + option_toggle_offset.y, 225, 35);
	            fullscreen_toggle = GUI.Toggle(tmp332, fullscreen_toggle, gt.options_window_fullscreen_toggle_text);
	            CheckResolutions.toggle = fullscreen_toggle;
	            
                //обновление фуллскрина если фуллскрин тоглс был изменен
                if (fullscreen_toggle_old != fullscreen_toggle)
                {
                    // A change is stored and applied at once, not when OK is pressed.
                    InsertHighScore.SetOptionsFullscreen(fullscreen_toggle);
                    //обновить резолюшн
                    CheckResolutions.ToggleFullscreen(fullscreen_toggle);
                }
                fullscreen_toggle_old = fullscreen_toggle;
            }
            
		//show dialogues
		Rect dialogue_toggle_rect = new Rect(windowRect.x + option_dialogue_toggle_offset.x, windowRect.y + option_dialogue_toggle_offset.y, 225, 35);
		// Both toggles write straight into GameSettings. Cancel and Escape reload them from
		// storage.
		GameSettings.flag_show_dialogues = GUI.Toggle(dialogue_toggle_rect, GameSettings.flag_show_dialogues, "ShowDialogues");

		Rect hq_toggle_rect = new Rect(windowRect.x + option_hq_toggle_offset.x, windowRect.y + option_hq_toggle_offset.y, 225, 35);
		GameSettings.FlagHQ = GUI.Toggle(hq_toggle_rect, GameSettings.FlagHQ, "High Quality");

		RecalculateWindowRect();
            //BUTTONS
            //"OK"
            Rect tmp7 = new Rect(windowRect.x + option_button_1_offset.x, windowRect.y + option_button_1_offset.y, 153, 49);
            // OK stores brightness at once. OptionsOKSettings writes the rest half a second later.
            if (GUI.Button(tmp7, gt.options_window_button_ok_text))
            {                
                sound_control.PlaySound("button_press", Vector3.zero, null);
                HideMenu(target);
                main_menu_mode = true;
                InsertHighScore.SetOptionsBrightnessValue(brightness_value);
                StartCoroutine(OptionsOKSettings());
            }
            
            //"CANCEL"
            Rect tmp71 = new Rect(windowRect.x + option_button_2_offset.x, windowRect.y + option_button_2_offset.y, 153, 49);
            // Cancel calls SetMusicAndSoundVolume without arguments, then reloads brightness,
            // dialogues and HQ from storage and reapplies the brightness.
            if (GUI.Button(tmp71, "Cancel"))
            {
                sound_control.PlaySound("button_press", Vector3.zero, null);
                HideMenu(target);
                main_menu_mode = true;
                
                if (music_control != null)
                {
                    music_control.SetMusicAndSoundVolume();
                }
                
                brightness_value = InsertHighScore.GetOptionsBrightnessValue();
                
				GameSettings.flag_show_dialogues = InsertHighScore.GetOptionsShowDialogues();
				
				GameSettings.FlagHQ = InsertHighScore.GetOptionsHQ();

				SetAmbientLight(brightness_value);
            }
        }
        
        //---------------------------------------------------------------------------
        //Briefing window
        //---------------------------------------------------------------------------
        if (briefing_window_show)
        {
            // The window ids tell IMGUI the windows apart. The confirmation window uses 100 and
            // the name window uses 3, which is focused below.
            windowRect = GUILayout.Window(6, windowRect, DoBriefingWindow, "");
        }


        //---------------------------------------------------------------------------
        //High Scores window
        //---------------------------------------------------------------------------
        if (highscores_window_show)
            windowRect_5 = GUILayout.Window(7, windowRect_5, DoHighScoresWindow, "");

        
        //---------------------------------------------------------------------------
        //"Are you sure" window
        //---------------------------------------------------------------------------
        if (are_you_sure_window_show)
        {
            windowRect_2 = GUILayout.Window(100, windowRect_2, DoAreYouSureWindow, "", "yesnoWindow");
        }
        
        //---------------------------------------------------------------------------
        //Player profile window
        //---------------------------------------------------------------------------
        if (profile_window_show)
        {
            windowRect = GUILayout.Window(2, windowRect, DoPlayerProfileWindow, "", "splashChangePlayers");
        }
        
	    //---------------------------------------------------------------------------
	    //No money window
	    //---------------------------------------------------------------------------
	    if (nomoney_window_show)
	    {
	        windowRect_2 = GUILayout.Window(2, windowRect_2, DoNoMoneyWindow, "", "yesnoWindow");
	    }
        
        //---------------------------------------------------------------------------
        //Help!!! window
	    //---------------------------------------------------------------------------
        if (help_window_show)
        {
            windowRect_4 = GUILayout.Window(4, windowRect_4, DoHelpWindow, "", "helpWindow");
        }
		           
        //---------------------------------------------------------------------------
        //Artefacts Window
        //---------------------------------------------------------------------------
        if (artefacts_window_show)
        {
            windowRect = GUILayout.Window(9, windowRect, DoArtefactsWindow, "");
        }

        //---------------------------------------------------------------------------
        //Rewards Window
        //---------------------------------------------------------------------------
        if (rewards_window_show)
        {
            windowRect = GUILayout.Window(10, windowRect, DoRewardsWindow, "");
        }

        // Lower GUI.depth values draw in front, so the name window comes after this change.
        GUI.depth -= 10;
        
        if (type_in_your_name_window_show)
        {
            windowRect_3 = GUILayout.Window(3, windowRect_3, DoTypeInYourNameWindow, "", "yesnoWindow");
            // Focus is forced onto the name field for the first five passes after focus_counter
            // was reset.
            if (focus_counter < 5)
            {
				GUI.FocusWindow(3);
				GUI.BringWindowToFront(3);
                GUI.FocusControl("textfield");
                focus_counter ++;
            }
        }
    }

    /// <summary>
    /// Waits half a second after OK, then stores volumes, fullscreen, cursor, brightness, dialogues
    /// and HQ.
    /// </summary>
    IEnumerator OptionsOKSettings()
    {
        yield return new WaitForSeconds(0.5f);

        InsertHighScore.SetOptionsToDisc(sound_volume, music_volume, fullscreen_toggle, custom_cursor_toggle, brightness_value);
        InsertHighScore.SetOptionsShowDialogues(GameSettings.flag_show_dialogues);
		InsertHighScore.SetOptionsHQ(GameSettings.FlagHQ);

    }

    void UpdateScreenPosition()
    {
        // Projects the three anchors to screen space into func_rect, func_rect_2 and func_rect_3,
        // flipping y against Screen.height; 100 px on a 768 px screen becomes 668. Only a missing
        // target stops it early; target_2 and target_3 are used without checks.
        if (target == null)
            return;
        
        screen_position = Camera.main.WorldToScreenPoint(target.transform.position);        //screen space coordinates
        screen_position.y = Screen.height - screen_position.y;                                        //Unity has 0,0 at upper left, IMGUI at lower left, so compensate for that
		func_rect.x = screen_position.x;
		func_rect.y = screen_position.y;
		
		screen_position_2 = Camera.main.WorldToScreenPoint(target_2.transform.position);        //screen space coordinates
        screen_position_2.y = Screen.height - screen_position_2.y;                                        //Unity has 0,0 at upper left, IMGUI at lower left, so compensate for that
		func_rect_2.x = screen_position_2.x;
		func_rect_2.y = screen_position_2.y;
		
		screen_position_3 = Camera.main.WorldToScreenPoint(target_3.transform.position);        //screen space coordinates
        screen_position_3.y = Screen.height - screen_position_3.y;                                        //Unity has 0,0 at upper left, IMGUI at lower left, so compensate for that
		func_rect_3.x = screen_position_3.x;
		func_rect_3.y = screen_position_3.y;
    }

    /// <summary>
    /// Plays the map fader from 1 to 0 with mega_flag set, and records that the map is shown.
    /// </summary>
    void ShowMap()
    { 
        map_fader.minimum = 1;
        map_fader.maximum = 0;

        map_fader.mega_flag = true;

        map_shown = true;
        map_fader.Play();
    }

    /// <summary>
    /// Runs only when the map is shown and the fader's first colour has alpha of about 1. Calls at
    /// any other moment are ignored. It then plays from 0 to 1.
    /// </summary>
    void HideMap()
    {
        if (!map_shown)
            return;
        
        if (!Mathf.Approximately(map_fader.fade_c[0].a, 1f))
            return;
        
        map_fader.minimum = 0;
        map_fader.maximum = 1;
        
        map_shown = false;
        map_fader.Play();
    }
    
    /// <summary>
    /// Read-only view of yesno_mode for other components.
    /// </summary>
    public bool YesNoMode
    {
    	get { return yesno_mode; }
    }

    /// <summary>
    /// Passed as func_change_menu. It deactivates the artefacts scene once the fade back to the map
    /// is black and resets the hover of slot 6.
    /// </summary>
    void DisableArtefacts()
    {
        artefacts_go.SetActiveRecursively(false);
        button3d_scripts[6].FixHover();
    }

    /// <summary>
    /// Rewards counterpart of DisableArtefacts, using slot 9.
    /// </summary>
    void DisableRewards()
    {
        rewards_go.SetActiveRecursively(false);
        button3d_scripts[9].FixHover();
    }

    /// <summary>
    /// Invoked one second after Escape. It resets the hover state of every 3D button.
    /// </summary>
    void DelayedFixHover()
    {
        foreach (UIControl3D item in button3d_scripts)
        {
            item.FixHover();
        }
    }

    /// <summary>
    /// Seconds since the last ShowMenu. Update uses it so windows are not cleared during their
    /// first second.
    /// </summary>
    private float ui_timer;
    /// <summary>
    /// Makes the arrow appear as soon as a dialogue is running, even on its first screen.
    /// </summary>
    private bool need_show_arrow;
    
    /// <summary>
    /// Each frame Update clears stale windows, shows or removes the tutorial arrow, plays the
    /// volume click, submits names on Return, scrolls at screen edges and handles Escape. It then
    /// updates anchors and window rects, polls the 3D buttons and eases the map toward its scroll
    /// target.
    /// </summary>
    void Update()
    {
        //для удаления вечных окон
        ui_timer += Time.deltaTime;
        // All windows are cleared once all three window rects end above camera.pixelRect.y and at
        // least one second has passed since the last ShowMenu.
        if (windowRect.yMax < camera.pixelRect.y)
        {
            if (windowRect_2.yMax < camera.pixelRect.y)
            {
                if (windowRect_3.yMax < camera.pixelRect.y)
                {
                    if (ui_timer > 1)
                    {
                        ResetGUI();
                    }
                }
            }
        }

        // The arrow is shown once a dialogue is running and either it is past its first screen or
        // need_show_arrow is set. need_show_arrow is consumed even when no arrow exists.
        if (arrow_show == false)
        {
            if (dialog_started == true)
            {
                if (dialogue_script.CheckStartedDialogue() != 0)
                {
                    if (dialogue_script.dialogue_screen_number != 0 || need_show_arrow == true)
                    {
                        if (created_arrow != null)
                        {
                            arrow_show = true;
                            Component[] fade_cs = created_arrow.GetComponentsInChildren<FadeController>();
                            foreach (FadeController item in fade_cs)
                            {
                                item.Show();
                            }

                            Component[] particle_emitters = created_arrow.GetComponentsInChildren<ParticleEmitter>();
                            foreach (ParticleEmitter item1 in particle_emitters)
                            {
                                item1.emit = true;
                            }
                        }
                        need_show_arrow = false;
                    }
                }
            }
        }

        // When the running dialogue ends, the fairy leaves toward GetFairyPos and the arrow is
        // removed.
        if (dialog_started == true)
        {
            if (dialogue_script.CheckStartedDialogue() == 0)
            {
                if (fairy != null)
                {
                    fairy.ComeOut();
                    Vector3 pos_after_come_out = GetFairyPos();
                    fairy.pos_after_come_out = pos_after_come_out;
                }
                RemoveArrow();
                dialog_started = false;
            }
        }


       // The test click plays on the first mouse release after the sound slider moved, and the new
       // volume becomes the baseline.
       if (boom_click)
       {
          if (Input.GetMouseButtonUp(0))
          {
             boom_click = false;
             sound_control.PlaySound("block_select", Vector3.zero, null);
             old_sound_volume = sound_volume;
          }
       }
       
        // Shares this frame's delta time through Level.game_delta_time.
        Level.game_delta_time = Time.deltaTime;
        
		if (type_in_your_name_flag || welcome_type_in_your_name_mode)
		{
			// GetKey is true on every frame Return is held, so the handler runs each frame until a
			// successful entry clears the entry flags.
			if (Input.GetKey(KeyCode.Return) && profile_text_field_string.Length != 0)
			{
				ProcessEnterYourNameOk(profile_text_field_string);
			}
		}
		
        mx = Input.mousePosition.x;
        // Edge scrolling: a viewport x below 0.05 or above 0.95 counts as the left or right edge,
        // which is about 50 px on a 1000 px wide camera. Hover is shown on slots 13 and 14 even
        // while scrolling is not allowed.
        Vector3 viewportPoint = Camera.main.ScreenToViewportPoint(new Vector3(mx, Input.mousePosition.y, 10f ));
            if (viewportPoint.x < 0.05f)
            {
                button3d_scripts[13].SetHoverState(true);
                if (allow_scroll == true)
                {
						ProcessPurposeMapLeft();
                }
            }
            else
            {
                button3d_scripts[13].SetHoverState(false);
            }

            if (viewportPoint.x > 0.95f)
            {
                button3d_scripts[14].SetHoverState(true);
                if (allow_scroll == true)
                {
                        ProcessPurposeMapRight();
                }
            }
            else
            {
                button3d_scripts[14].SetHoverState(false);
            }
        // Escape schedules a hover reset. When none of tree, map or name window is active, it
        // either cancels an open confirmation and ends this frame's update, or hides the window
        // and reverts options to stored values. Artefacts, rewards and map modes are each left as
        // well.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        	Invoke("DelayedFixHover", 1f);
            if (main_menu_mode == false && map_mode == false && type_in_your_name_window_show == false)
            {
                if (yesno_mode == true && func_cancel != null)
                {
                    func_cancel();
                    return;
                }
                else
                {
                    HideMenu(target);
                    SetAmbientLight(InsertHighScore.GetOptionsBrightnessValue());
							
			GameSettings.flag_show_dialogues = InsertHighScore.GetOptionsShowDialogues();
			GameSettings.FlagHQ = InsertHighScore.GetOptionsHQ();
                    
	                if (music_control != null)
	                {
	                    music_control.SetMusicAndSoundVolume();
	                }
                    main_menu_mode = true;
                }
            }
            
            if (artefacts_mode != false)
            {
                dialogue_script.RudeHideReset();
                ProcessPurposeArtefactsExit();
            }
            // Same steps as ProcessPurposeRewardsExit.
            if (rewards_mode != false)
            {
                CheckEnteredIntoArtRew();
                dialogue_script.HideHint(2f);
                change_to_map_mode = true;
                func_change_menu = new FuncDelegate(DisableRewards);
                rewards_mode = false;
            }
            if (map_mode != false)
            {
                dialogue_script.HideHint(0.5f);
                ProcessPurposeMapBack();
            }

        }

        UpdateScreenPosition();
        RecalculateWindowRect();
        
        ShowMainMenuPage();

        if (map_mode)
        {
            // Moves x a fraction scroll_damping times deltaTime toward tmp_pos.x. At damping 5 and
            // 60 fps that is about 8% of the remaining distance per frame.
            maine_map_map_go.position = new Vector3(Mathf.Lerp(maine_map_map_go.position.x, tmp_pos.x, scroll_damping * Time.deltaTime), maine_map_map_go.position.y, maine_map_map_go.position.z);
        }
        
    }

    /// <summary>
    /// True while a yes/no confirmation is open. Escape then runs func_cancel instead of hiding
    /// windows.
    /// </summary>
    bool yesno_mode;
    
    /// <summary>
    /// Arms rally_flag when the menu was entered from the game into artefacts or rewards.
    /// </summary>
    void CheckEnteredIntoArtRew()
    {
        if (entered_from_game_into_artefacts || entered_from_game_into_rewards)
        {
            rally_flag = true;
        }
    }
    
    /// <summary>
    /// Scales white by br, so 0.5 gives ambient light (0.5, 0.5, 0.5).
    /// </summary>
    void SetAmbientLight(float br)
    {
        Color aLight;
        Color wLight = Color.white;
        aLight = new Color(wLight.r * br, Color.white.g * br, Color.white.b * br);
        RenderSettings.ambientLight = aLight;
    }
    
    void ProcessPurposeExit()
    {
        sound_control.PlaySound("button_tree_press", Vector3.zero, null);

        // Yes quits the game. Cancel hides the dialog and makes the tree usable again.
        func_yes = new FuncDelegate(ExitGame);
        func_cancel = new FuncDelegate(SetMainMenuModeTrue);
        are_you_sure_message = "Are you sure you want to leave the game?";
        ShowMenu(target_2, true);
        main_menu_mode = false;
        are_you_sure_window_show = true;
        yesno_mode = true;
    }

    /// <summary>
    /// Cancel handler for the exit dialog. It hides it with blur and leaves confirmation mode.
    /// </summary>
    void SetMainMenuModeTrue()
    {
		HideMenu(target_2);
        main_menu_mode = true;
        yesno_mode = false;
    }
    
    void ExitGame()
    {
        if (!Application.isEditor)
        {
            // Application.Quit has no effect in the editor, so there the method only returns to
            // menu mode.
            Application.Quit();
        }
        else
        {
        	main_menu_mode = true;
        	yesno_mode = false;
        }
    }
        
    /// <summary>
    /// Loads the stored options into the working fields. old_sound_volume and fullscreen_toggle_old
    /// are set to the same values, so no test click or fullscreen change fires on opening.
    /// </summary>
    void ProcessPurposeOptions()
    {
        ShowMenu(target);
        main_menu_mode = false;
        options_window_show = true;
        
        music_volume = InsertHighScore.GetOptionsMusicVolume();
        brightness_value = InsertHighScore.GetOptionsBrightnessValue();
        sound_volume = InsertHighScore.GetOptionsSoundVolume();
        old_sound_volume = sound_volume;
        fullscreen_toggle = InsertHighScore.GetOptionsFullscreen();
        fullscreen_toggle_old = fullscreen_toggle;
        custom_cursor_toggle = InsertHighScore.GetOptionsCustomCursor();
    }
    
    /// <summary>
    /// Opens the profile window with blur and locks the tree. Help and high scores below follow the
    /// same pattern.
    /// </summary>
    void ProcessPurposeChangePlayers()
    {
        ShowMenu(target);
        main_menu_mode = false;
        profile_window_show = true;        
    }
	
    void ProcessPurposeHelp()
    {
        ShowMenu(target);
        main_menu_mode = false;
        help_window_show = true;
    }
    
    void ProcessPurposeHighScores()
    {
        ShowMenu(target);
        main_menu_mode = false;
        highscores_window_show = true;
    }
    
    /// <summary>
    /// Puts the enabled or disabled normal-state texture on the artefacts and rewards buttons: the
    /// first flag picks the artefacts texture and the second the rewards texture. The textured
    /// object is the "N" child of each button's parent. Any missing reference logs a message and
    /// changes nothing.
    /// </summary>
    void SetArtefactsAndRewardsButtons(bool boobs_1, bool boobs_2)
    {
    	if (tr_rewards_button == null || tr_artefacts_button == null || tx_artefacts_n == null || tx_artefacts_n_disabled == null || tx_rewards_n == null || tx_rewards_n_disabled == null)
    	{
    		Debug.Log("FAIRYERROR: bad 'artefacts & rewards disabling button' params!");
    		return;
    	}

        Transform tmp_a = tr_artefacts_button.parent.Find("N");
        Transform tmp_r = tr_rewards_button.parent.Find("N");
        if (boobs_1)
        {
            tmp_a.renderer.material.mainTexture = tx_artefacts_n;
        }
        else
        {
            tmp_a.renderer.material.mainTexture = tx_artefacts_n_disabled;
        }
        if (boobs_2)
        {
            tmp_r.renderer.material.mainTexture = tx_rewards_n;
        }
        else
        {
            tmp_r.renderer.material.mainTexture = tx_rewards_n_disabled;
        }
    }
    
    /// <summary>
    /// true gives the new-game textures and false the continue textures, applied to the normal,
    /// hover and pressed siblings "N", "H" and "P". Any missing reference logs a message and
    /// changes nothing.
    /// </summary>
    void SetNewGameButton(bool boobs)
    {
    	if (tx_continue_n == null || tx_continue_h == null || tx_continue_p == null || tx_newgame_n == null || tx_newgame_h == null || tx_newgame_p == null || tr_newgame_button == null)
    	{
    		Debug.Log("FAIRYERROR: bad 'newgame button' params!");
    		return;
    	}
    	
    	Transform tmp_n = tr_newgame_button.parent.Find("N");
        Transform tmp_h = tr_newgame_button.parent.Find("H");
        Transform tmp_p = tr_newgame_button.parent.Find("P");
        
        if (boobs)
        {
        	tmp_n.renderer.material.mainTexture = tx_newgame_n;
        	tmp_h.renderer.material.mainTexture = tx_newgame_h;
        	tmp_p.renderer.material.mainTexture = tx_newgame_p;
        }
        else
        {
        	tmp_n.renderer.material.mainTexture = tx_continue_n;
        	tmp_h.renderer.material.mainTexture = tx_continue_h;
        	tmp_p.renderer.material.mainTexture = tx_continue_p;
        }
    }

    /// <summary>
    /// Creates the fairy if needed and brings it to 40%/60% of the screen. The dialogue starts
    /// after 0.7 s, and after 9.3 s it moves to the next phrase with the arrow.
    /// </summary>
    void StartFairyForMap()
    {
        if (fairy == null)
        {
            LoadFairy();
        }
        if (fairy != null)
        {
            Vector3 ffpos = GetFairyPos2();
            fairy.ComeIn(ffpos);
            StartCoroutine(WaitAndStartFairyDialog(0.7f, 1, 1, 6, 4, true, fairy.transform, new Vector2(0, 0)));
            StartCoroutine(WaitAndNextFrameWithArrow(9.3f));
            // Parented to the map root, so the arrow is hidden together with the map.
            created_arrow.transform.parent = maine_map_go.transform;
        }
    }

    /// <summary>
    /// Same flow with another position and dialogue number. The arrow is placed at a fixed map spot
    /// and parented to the scrolled map so it scrolls with it.
    /// </summary>
    void StartFairyForMap2()
    {
        if (fairy == null)
        {
            LoadFairy();
        }
        if (fairy != null)
        {
            Vector3 ffpos = GetFairyPos3();
            fairy.ComeIn(ffpos);
            StartCoroutine(WaitAndStartFairyDialog(0.7f, 1, 2, 5, 4, true, fairy.transform, new Vector2(0, 0)));
            need_show_arrow = true;
            created_arrow.transform.position = new Vector3(44f, 87f, -1050f);
            created_arrow.transform.parent = maine_map_map_go;
        }
    }

    /// <summary>
    /// Third map tutorial, with its own fairy position, dialogue number and arrow spot.
    /// </summary>
    void StartFairyForMap3()
    {
        if (fairy == null)
        {
            LoadFairy();
        }
        if (fairy != null)
        {
            Vector3 ffpos = GetFairyPos4();
            fairy.ComeIn(ffpos);
            StartCoroutine(WaitAndStartFairyDialog(0.7f, 1, 2, 6, 4, true, fairy.transform, new Vector2(0, 0)));
            need_show_arrow = true;
            created_arrow.transform.position = new Vector3(-302f, 87f, -1040f);
            created_arrow.transform.parent = maine_map_map_go;
        }
    }

    IEnumerator WaitAndNextFrameWithArrow(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Only advances when the player is still on the first screen; if they have already moved
        // on, nothing happens.
        if (dialogue_script.dialogue_screen_number == 0)
        {
            dialogue_script.NextPhrase();
				if (created_arrow != null)
				{
					Component[] fade_cs = created_arrow.GetComponentsInChildren<FadeController>();
					foreach (FadeController item in fade_cs)
					{
						item.Show();
					}
					
					Component[] particle_emitters = created_arrow.GetComponentsInChildren<ParticleEmitter>();
					foreach (ParticleEmitter item1 in particle_emitters)
					{
						item1.emit = true;
					}
				}
		}
    }

    //обычная карта
    void CheckArtRewButtonStates()
    {
        // Outside cheat mode, the artefacts button follows GetLastFoundArtefact's result and the
        // rewards button follows GetIfFoundGems. The textures and slots 6 and 9 are set to match.
        // Cheat mode enables both.
        bool boobs_1 = true;
        bool boobs_2 = true;
        if (!cheat_mode)
        {
            int tmp3 = 0;
            boobs_1 = InsertHighScore.GetLastFoundArtefact(out tmp3);
            boobs_2 = InsertHighScore.GetIfFoundGems();
            SetArtefactsAndRewardsButtons(boobs_1, boobs_2);
            button3d_scripts[6].enabled = boobs_1;
            button3d_scripts[9].enabled = boobs_2;
        }
        else
        {
            boobs_1 = true;
            boobs_2 = true;
            SetArtefactsAndRewardsButtons(boobs_1, boobs_2);
            button3d_scripts[6].enabled = boobs_1;
            button3d_scripts[9].enabled = boobs_2;
        }
    }

    //обновление номера пака и уровня для загрузки
    public static void UpdatePL(int k)
    {
        // Turns a global level number into the launch pack and a zero-based level in pack. If
        // level k is the third of its pack, level_to_launch becomes 2.
        GameSettings.pack_to_launch = InsertHighScore.GetPackNum(k);
        GameSettings.level_to_launch = InsertHighScore.GetLevelInPackNum(k) - 1;    	
    }

    /// <summary>
    /// Below level 2 without cheat mode, the game launches directly. Otherwise the map opens with
    /// one-time fairy tutorials, button states, a flag broadcast and a fade-driven switch to map
    /// mode.
    /// </summary>
    void ProcessPurposePlay()
    {
        UpdatePL(InsertHighScore.GetLastLevelEasy());
        if (InsertHighScore.GetLastLevelEasy() < 2 && !cheat_mode)//если  1-ый уровень
        {
            LaunchGame();
        }
        else
        {
            // Each tutorial runs once, keyed on its stored viewed flag. The second needs last
            // level above 2 and the third above 3, and each is scheduled one second later.
            if (!InsertHighScore.GetAlreadyViewedMap())
            {
                InsertHighScore.SetAlreadyViewedMap(true);
                Invoke("StartFairyForMap", 1f);
            }

            if (InsertHighScore.GetLastLevelEasy() > 2 && !InsertHighScore.GetAlreadyViewedMap2())
            {
                InsertHighScore.SetAlreadyViewedMap2(true);
                Invoke("StartFairyForMap2", 1f);
            }
            if (InsertHighScore.GetLastLevelEasy() > 3 && !InsertHighScore.GetAlreadyViewedMap3())
            {
                InsertHighScore.SetAlreadyViewedMap3(true);
                Invoke("StartFairyForMap3", 1f);
            }
            maine_map_go.SetActiveRecursively(true);
            CheckArtRewButtonStates();
            if (entered_from_game == false)
            {
                flag_go.SendMessage("Broadcast");
            }
            else
            {

                int[] level_progress_disc = new int[1];
                if (InsertHighScore.GetLevelProgress(out level_progress_disc))
                {
                    int v1 = InsertHighScore.GetLastLevel(level_progress_disc);

                    //из комнаты вернулись сразу на карту
                    if (GameSettings.pack_to_launch != 10 && GameSettings.pack_to_launch != 11 && from_intro_room == false)
                    {
                        from_intro_room = false;
                    }

                    // After packs 10 or 11 the launch target is recomputed from the last reached
                    // level.
                    if (GameSettings.pack_to_launch == 10 || GameSettings.pack_to_launch == 11)
                    {
                        UpdatePL(InsertHighScore.GetLastLevelEasy());
                    }
                }
                flag_go.SendMessage("Broadcast");
            }

            // The switch happens at full black in OnGUI. rally_flag is set as well.
            change_to_map_mode = true;
            rally_flag = true;
            main_menu_mode = false;
            Invoke("HideIntroEndButton", 0.55f);
        }
    }

    /// <summary>
    /// Deactivates the parent of slot 15 while the game is not complete. ProcessPurposePlay
    /// schedules it 0.55 s after opening the map.
    /// </summary>
    public void HideIntroEndButton()
    {
        int ls = InsertHighScore.GetLastLevelEasy();
        int _pn = InsertHighScore.GetPackNum(ls);
        int _ln = InsertHighScore.GetLevelInPackNum(ls);
        if (InsertHighScore.GetGameComplete() == false)
        {
            (button3d_scripts[15].transform.parent).gameObject.SetActiveRecursively(false);//метод хайда.
        }
    }

    //смотрим интро
    void ProcessPurposeMapIntro()
    {
        // Blocked while a map confirmation is open. Otherwise it marks intro replay mode and loads
        // the intro scene.
        if (mapmenu_mode_on)
            return;
        
        HideMap();
        watch_intro_again_mode = true;
        entered_from_game_into_artefacts = false;
        entered_from_game_into_rewards = false;
        Application.LoadLevel("_Intro_start");
    }

    /// <summary>
    /// Same as the intro handler but loads the end room scene.
    /// </summary>
    void ProcessPurposeMapIntroEnd()
    {
        if (mapmenu_mode_on)
            return;
		
        HideMap();
        
        watch_intro_again_mode = true;
        entered_from_game_into_artefacts = false;
        entered_from_game_into_rewards = false;
        Application.LoadLevel("_Room_end");
    }

    /// <summary>
    /// Blocked while a map confirmation is open. Otherwise it hides hint and map and starts the
    /// loading flow.
    /// </summary>
    void ProcessPurposeMapPlay()
    {
        if (mapmenu_mode_on)
            return;
        
        dialogue_script.HideHint(hint_hide_speed);
        HideMap();
        LaunchGame();
    }

    /// <summary>
    /// Launches with the target recomputed from the last reached level.
    /// </summary>
    void LaunchGame()
    {
        LaunchGame(false);
    }

	public static bool mapmenu_mode_on;//временный флаг для защиты от паразитных кликов, пока висят окошки подверждения
    /// <summary>
    /// Set before either intro scene loads from the map.
    /// </summary>
    public static bool watch_intro_again_mode;
    /// <summary>
    /// Works in two passes. The first call starts the loading fade and returns while can_lunch is
    /// false. OnGUI calls again once the loading screen is up and the fade is at 0, and that pass
    /// picks the scene.
    /// </summary>
    public void LaunchGame(bool _buy_level)
    {
        dialogue_script.Restart();
        fade_alpha = 0;
        show_loading = true;    	
		buy_level = _buy_level;
		
		if (!can_lunch)
		{
		    return;
		}
       
       	show_loading = false;

		// When not buying, the launch target is recomputed from the last reached level.
		if (!_buy_level)
		{
		    UpdatePL(InsertHighScore.GetLastLevelEasy());
		}
		
        // A fresh entry loads the intro once, then the game scene. Entering from the game always
        // loads the game scene.
        if (!entered_from_game && !entered_from_game_into_artefacts && !entered_from_game_into_rewards && !entered_from_game_into_menu)
        {
            if (!InsertHighScore.GetViewedIntroFlag())
            {
                InsertHighScore.SetViewedIntroFlag(true);
                Application.LoadLevel("_Intro_start");
            }
            else
            {
                entered_from_game = false;
                entered_from_game_into_artefacts = false;
			    entered_from_game_into_rewards = false;
			    entered_from_game_into_menu = false;
                Application.LoadLevel("_Game_scene");
            }
            
            // In cheat mode the game scene is also requested after the intro-or-game choice.
            if (cheat_mode != false)
            {
                Application.LoadLevel("_Game_scene");
            }
        }
        else
        {
            entered_from_game = false;
            entered_from_game_into_artefacts = false;
			entered_from_game_into_rewards = false;
			entered_from_game_into_menu = false;
            Application.LoadLevel("_Game_scene");
        }
    }
    
    /// <summary>
    /// Blocked while a map confirmation is open. Otherwise it sets the new-game button by progress
    /// and requests the switch to main mode.
    /// </summary>
    void ProcessPurposeMapBack()
    {
        if (mapmenu_mode_on)
            return;

        dialogue_script.HideHint(2f);
        int ll = InsertHighScore.GetLastLevelEasy();
        if (ll < 1)
        {
            SetNewGameButton(true);
            
        }
        else
        {
            SetNewGameButton(false);
            
        }
        entered_from_game = false;
        change_to_main_mode = true;
    }
    
    /// <summary>
    /// The fairy positions are screen fractions at depth 100 from the main camera. This one uses
    /// 40% across and 60% up.
    /// </summary>
    Vector3 GetFairyPos2()
    {
        return Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.4f, Screen.height * 0.6f, 100f));
    }

	Vector3 GetFairyPos3()
	{
		return Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.2f, Screen.height * 0.8f, 100f));
    }

    Vector3 GetFairyPos4()
    {
        return Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.3f, Screen.height * 0.8f, 100f));
    }

    /// <summary>
    /// x is 0.4w - 0.5w = -0.1w, left of the screen; on a 1024 px screen that is -102.4. The fairy
    /// therefore spawns and leaves off screen.
    /// </summary>
    Vector3 GetFairyPos()
    {
        return Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.4f - Screen.width * 0.5f, Screen.height * 0.6f, 100f));
    }

    Vector3 GetFairyPos5()
    {
        return Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width* 0.4f, Screen.height* 0.4f, 100f));
    }
    /// <summary>
    /// Spawns the fairy at the off-screen position and creates the arrow once, at a fixed world
    /// position.
    /// </summary>
    void LoadFairy()
    {
        Vector3 tmp_pos = GetFairyPos();
        GameObject go = (GameObject)Instantiate(fairy_prefab, tmp_pos, Quaternion.identity);
        fairy = go.GetComponent<Fairy>();

        go.transform.position = tmp_pos;

        if (created_arrow == null)
        {
            created_arrow = (GameObject)Instantiate(arrow, new Vector3(-6.617812f, 87.71838f, -1396.151f), Quaternion.identity);
        }
    }
    
    /// <summary>
    /// Artefacts tutorial: the fairy enters at 40%/40%, the dialogue starts after 0.5 s and moves
    /// on with the arrow after 8 s.
    /// </summary>
    void StartFairyForArtefacts()
    {
        if (fairy == null)
        {
            LoadFairy();
        }
        if (fairy != null)
        {
            Vector3 ffpos = GetFairyPos5();
            fairy.ComeIn(ffpos);
            StartCoroutine(WaitAndStartFairyDialog(.5f, 1, 1, 5, 4, true, fairy.transform, new Vector2(0, 0)));
            StartCoroutine(WaitAndNextFrameWithArrow(8.0f));
            created_arrow.transform.position = new Vector3(1016f, 115, 302);
        }
    }

    /// <summary>
    /// After _time seconds it sets the OK caption and bubble style, starts the dialogue chosen by
    /// pack, level and dialogue number, and marks it started. The target parameter hides the field
    /// of the same name here.
    /// </summary>
    IEnumerator WaitAndStartFairyDialog(float _time, int pack_num, int lev_num, int dial_num, int mode, bool show_button, Transform target, Vector2 pos)//instructed
    {
        yield return new WaitForSeconds(_time);
        dialogue_script.ChangeFairyButtonText("OK");
        dialogue_script.ChangeBubbleButtonStyle("bubbleButton3");
        dialogue_script.StartFairyDialogue(pack_num, lev_num, dial_num, mode, show_button, target, pos);//button function: OK
        dialog_started = true;
    }
    
    /// <summary>
    /// Blocked while a map confirmation is open. Otherwise it runs the one-time tutorial after 2 s,
    /// activates the artefacts scene with the last found artefact index and requests the switch.
    /// </summary>
    void ProcessPurposeMapArtefacts()
    {
        if (mapmenu_mode_on)
            return;

		if (!InsertHighScore.GetAlreadyViewedArts())
		{
			InsertHighScore.SetAlreadyViewedArts(true);
			Invoke("StartFairyForArtefacts", 2.00f);
		}

        int k = 0;
        InsertHighScore.GetLastFoundArtefact(out k);
        artefacts_go.SetActiveRecursively(true);
        artefacts_go.BroadcastMessage("StartScaleDisco", k);
        button3d_scripts[12].FixHover();
        change_to_artefacts_mode = true;
        map_mode = false;
    }

    /// <summary>
    /// Acts only in rewards mode: hides the hint, checks the entry flags and requests the switch to
    /// map mode, with DisableRewards to run after it.
    /// </summary>
    void ProcessPurposeRewardsExit()
    {
        if (rewards_mode == true)
        {
            dialogue_script.HideHint(2f);
            CheckEnteredIntoArtRew();
            change_to_map_mode = true;
            func_change_menu = new FuncDelegate(DisableRewards);
            rewards_mode = false;
            
        }
    }
    
    /// <summary>
    /// Invoked one second after leaving artefacts. The message may have no receiver.
    /// </summary>
    void DelayedFixBottlePositions()
    {
        artefacts_go.SendMessage("FixBottlePositions", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Acts only in artefacts mode. It stores the first three player artefacts, then requests the
    /// switch to the map, with DisableArtefacts to run after it.
    /// </summary>
    void ProcessPurposeArtefactsExit()
    {
        if (artefacts_mode == true)
        {
            Invoke("DelayedFixBottlePositions", 1f);
            dialogue_script.HideHint(2f);
            InsertHighScore.SetArtefacts(ArtefactsManager.player_artefacts[0], ArtefactsManager.player_artefacts[1], ArtefactsManager.player_artefacts[2]);
            CheckEnteredIntoArtRew();
            change_to_map_mode = true;
            func_change_menu = new FuncDelegate(DisableArtefacts);
            artefacts_mode = false;

        }
    }

    /// <summary>
    /// Rewards tutorial: the fairy enters at 40%/60% and the dialogue starts after 2.3 s.
    /// </summary>
    void StartFairyForRewards()
    {
        if (fairy == null)
        {
            LoadFairy();
        }


        if (fairy != null)
        {
            Vector3 ffpos = GetFairyPos2();
            fairy.ComeIn(ffpos);
            StartCoroutine(WaitAndStartFairyDialog(2.3f, 1, 1, 4, 4, true, fairy.transform, new Vector2(0, 0)));
        }
    }

    /// <summary>
    /// Blocked while a map confirmation is open. Otherwise it runs the one-time tutorial after 1 s,
    /// activates the rewards scene, asks it to check gems and requests the switch.
    /// </summary>
    void ProcessPurposeMapRewards()
    {
        if (mapmenu_mode_on)
            return;

    	if (!InsertHighScore.GetAlreadyViewedRews())
    	{
    		InsertHighScore.SetAlreadyViewedRews(true);
    		Invoke("StartFairyForRewards", 1f);
    	}
        	
        rewards_go.SetActiveRecursively(true);
        rewards_go.SendMessage("CheckGems");
        change_to_rewards_mode = true;
        button3d_scripts[10].FixHover();
        map_mode = false;                	
    }
}
