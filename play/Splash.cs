// The scene _Splash, as its scene file would lay it out: the menu part (the menu camera with its
// window panels, the menu tree of 3D buttons under "Splash", the sound, text and font holders, the
// coin counter, the FPS meter and the cursor). The map and its artefacts and rewards rooms are
// added by BuildSplashMapAndRooms.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// MegaGUI.button3d_gos has 16 places, the fixed indices of MegaGUI: 0-5 the menu tree (play,
	/// options, help, highscores, change players, exit), 6 map artefacts, 9 map rewards, 10 rewards
	/// exit, 12 artefacts exit, 13 map left, 14 map right, 15 map intro end, and 7, 8, 11 for map play,
	/// map intro and map back. The map's part fills 6-15.
	/// </summary>
	public const int splash_button_count = 16;
	static readonly string[] splash_menu_purposes = { "play", "options", "help", "highscores", "change players", "exit" };

	/// <summary>The menu camera's place; the window panels hang 300 before it.</summary>
	public static readonly Vector3 splash_camera_position = new Vector3(0f, 200f, -300f);

	[Scene("_Splash")]
	public static void Splash()
	{
		SplashMusic();
		GameGlobal();

		GameObject black_camera = new GameObject("Camera");
		black_camera.AddComponent<Camera>().depth = -1f;

		GameObject splash = new GameObject("Splash");
		GameObject[] menu_buttons = new GameObject[splash_menu_purposes.Length];
		for (int i = 0; i < menu_buttons.Length; i++)
			menu_buttons[i] = SplashButton(splash.transform, splash_menu_purposes[i], new Vector3(140f, 320f - 45f * i, 0f));
		SplashText("GFont_Hello", splash.transform, new Vector3(-200f, 340f, 0f), "Hello!");

		GameObject camera = SplashCamera(menu_buttons);
		GameObject coins = SplashText("coins", camera.transform, new Vector3(-200f, 150f, 300f), "0");
		coins.AddComponent<CoinsLogic>();
		splash.AddComponent<SplashLayerLogic>().go_coins = coins;
		camera.GetComponent<MegaGUI>().t_coinz = coins;

		// The blur behind the windows: a plane behind the menu, clear until a window shows.
		GameObject blur = GamePrefabs.Quad(null, "menu_window_collider", new Vector3(0f, 200f, 100f), new Vector3(500f, 400f, 1f), "menu_blur");
		blur.renderer.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
		FadeObject3 blur_fade = blur.AddComponent<FadeObject3>();
		blur_fade.play_automatically = false;
		blur_fade.flipflop = false;
		blur_fade.speed = 2f;

		GameObject fps = new GameObject("fps");
		fps.AddComponent<GUIText>();
		fps.AddComponent<showFPS>();

		SplashCursor();

		// The camera looks straight down on the menu, the map and the rooms, which lie flat under it:
		// the artefacts room lifts a dragged bottle up toward it and finds the slot under it by x and
		// z (BottleLogic), so the view is orthographic, as wide as it was 300 before the camera. The
		// menu turns with it.
		camera.camera.orthographic = true;
		camera.camera.orthographicSize = 300f * Mathf.Tan(30f * Mathf.Deg2Rad);
		Quaternion down = Quaternion.Euler(90f, 0f, 0f);
		foreach (GameObject go in new GameObject[] { camera, splash, blur })
		{
			go.transform.position = camera.transform.position + down * (go.transform.position - camera.transform.position);
			go.transform.rotation = down;
		}

		BuildSplashMapAndRooms(camera);
	}

	/// <summary>"Music": the named sounds (Assets/Resources/_sounds/sounds.xml) and the menu's music.</summary>
	static void SplashMusic()
	{
		GameObject music = new GameObject("Music");
		music.AddComponent<AudioListener>();
		music.AddComponent<SoundControl>();
		MusicControl music_control = music.AddComponent<MusicControl>();
		GamePrefabs.Set(music_control, "music_object", Engine.MakePrefab("menu_music", go =>
		{
			GameObject track = new GameObject("music");
			track.transform.parent = go.transform;
			AudioSource source = track.AddComponent<AudioSource>();
			source.clip = GamePrefabs.BlankClip("menu_music", 60f);
			source.loop = true;
		}));
	}

	/// <summary>A GText of the first font, merged into one mesh.</summary>
	static GameObject SplashText(string name, Transform parent, Vector3 local_position, string word)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = local_position;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		// Letters carry no CombineController: the combiner merges every one, as set in the inspector.
		go.AddComponent<CombineChildrenG>().InitCombiner(false, false);
		GText text = go.AddComponent<GText>();
		text.gword = word;
		text.letter_prefab = GameObject.Find("GlobalGo").GetComponent<GFontXmlConfigHandler>().gfont_letter;
		return go;
	}

	/// <summary>A 3D button: its group holds the pictures N, H, P and the collider that carries UIControl3D.</summary>
	static GameObject SplashButton(Transform parent, string purpose, Vector3 position)
	{
		GameObject group = new GameObject("button " + purpose);
		group.transform.parent = parent;
		group.transform.localPosition = position;
		foreach (string look in new string[] { "N", "H", "P" })
			GamePrefabs.Quad(group, look, Vector3.zero, new Vector3(100f, 30f, 1f), purpose + "_" + look);
		GameObject collider = new GameObject(purpose);
		collider.transform.parent = group.transform;
		collider.transform.localPosition = new Vector3(0f, 0f, -1f);
		collider.AddComponent<BoxCollider>().size = new Vector3(100f, 30f, 1f);
		collider.AddComponent<UIControl3D>().purpose_in_menu = purpose;
		return collider;
	}

	/// <summary>
	/// The menu camera: MegaGUI, the resolution check, the dialogues (with the FadeGUI they fade by),
	/// the high scores, and the three window panels as its children: target (the big windows),
	/// target_2 (yes/no) and target_3 (the name). A panel waits above the view; its "Take 001" brings
	/// it down before the camera, "Take 002" takes it up again.
	/// </summary>
	static GameObject SplashCamera(GameObject[] menu_buttons)
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = splash_camera_position;
		camera.AddComponent<Camera>();
		camera.AddComponent<CheckResolutions>();
		camera.AddComponent<FadeGUI>().play_automatically = false;
		camera.AddComponent<DialogueScript>();
		camera.AddComponent<InsertHighScore>();

		MegaGUI menu = camera.AddComponent<MegaGUI>();
		menu.target = SplashPanel("target", camera.transform, -26f);
		menu.target_2 = SplashPanel("target_2", camera.transform, 0f);
		menu.target_3 = SplashPanel("target_3", camera.transform, 0f);
		menu.fairy_gui_skin = SplashSkin();

		menu.box_width = 800f;
		menu.box_height = 650f;
		menu.are_you_sure_window_width = 500f;
		menu.are_you_sure_window_height = 300f;
		menu.short_button_width = 153f;
		menu.short_button_height = 49f;
		menu.HS_button_rect = new Rect(323f, 560f, 153f, 49f);
		menu.option_title_offset = new Vector2(0f, -96f);
		menu.option_title_brightness_offset = new Vector2(120f, -30f);
		menu.option_brightness_offset = new Vector2(380f, -30f);
		menu.option_title_sound_offset = new Vector2(120f, 40f);
		menu.option_sound_offset = new Vector2(380f, 40f);
		menu.option_title_music_offset = new Vector2(120f, 110f);
		menu.option_music_offset = new Vector2(380f, 110f);
		menu.option_toggle_offset = new Vector2(120f, 180f);
		menu.option_dialogue_toggle_offset = new Vector2(120f, 230f);
		menu.option_hq_toggle_offset = new Vector2(120f, 280f);
		menu.option_button_1_offset = new Vector2(200f, 400f);
		menu.option_button_2_offset = new Vector2(447f, 400f);

		menu.help_pictures = new Texture2D[34];
		for (int i = 0; i < menu.help_pictures.Length; i++)
			menu.help_pictures[i] = new Texture2D(128, 128) { name = "help_" + i };
		// Each help page (MegaGUI.DoHelpWindow) sets its pictures and texts in up to three rows; a
		// second picture in a row stands beside the first.
		int[] pic_rows = { 0, 1, 0, 0, 1, 2, 0, 0, 1, 2, 1, 2, 1, 2, 0, 1, 2, 0, 1, 2, 0, 0, 1, 1, 2, 0, 1, 2, 0, 1, 2 };
		int[] text_rows = { 0, 1, 0, 1, 2, 0, 1, 2, 0, 1, 2, 0, 1, 2, 0, 1, 2, 0, 1, 2, 0, 1, 0, 1, 2, 0, 1, 2, 0, 1, 2 };
		int[] beside = { 3, 7, 21 };
		menu.help_pic_rects = new Rect[31];
		menu.help_text_rects = new Rect[31];
		for (int i = 0; i < menu.help_pic_rects.Length; i++)
		{
			menu.help_pic_rects[i] = new Rect(System.Array.IndexOf(beside, i) >= 0 ? 110f : 40f, 90f + pic_rows[i] * 160f, 128f, 128f);
			menu.help_text_rects[i] = new Rect(260f, 90f + text_rows[i] * 160f, 500f, 128f);
		}
		menu.landenia_logo = new Texture2D(256, 64) { name = "studio_logo" };

		menu.button3d_gos = new GameObject[splash_button_count];
		for (int i = 0; i < menu_buttons.Length; i++)
			menu.button3d_gos[i] = menu_buttons[i];
		menu.tr_newgame_button = menu_buttons[0].transform;
		menu.tx_newgame_n = new Texture2D(128, 32) { name = "newgame_n" };
		menu.tx_newgame_h = new Texture2D(128, 32) { name = "newgame_h" };
		menu.tx_newgame_p = new Texture2D(128, 32) { name = "newgame_p" };
		menu.tx_continue_n = new Texture2D(128, 32) { name = "continue_n" };
		menu.tx_continue_h = new Texture2D(128, 32) { name = "continue_h" };
		menu.tx_continue_p = new Texture2D(128, 32) { name = "continue_p" };

		// The loading screen comes up behind the black fade when a game starts.
		GamePrefabs.Set(menu, "loading_screen", Engine.MakePrefab("loading_screen", go =>
		{
			go.AddComponent<MeshFilter>().sharedMesh = GamePrefabs.QuadMesh();
			go.AddComponent<MeshRenderer>().sharedMaterial = GamePrefabs.Mat("loading_screen");
		}));
		GamePrefabs.Set(menu, "black_screen_speed_appear", 2f);
		GamePrefabs.Set(menu, "black_screen_speed_disappear", 2f);
		menu.pause_after_fade = 0.5f;
		return camera;
	}

	static Transform SplashPanel(string name, Transform camera, float shown_y)
	{
		GameObject panel = new GameObject(name);
		panel.transform.parent = camera;
		panel.transform.localPosition = new Vector3(0f, 600f, 300f);
		Animation animation = panel.AddComponent<Animation>();
		animation.playAutomatically = false;
		AnimationClip show = new AnimationClip { name = "Take 001", length = 0.5f };
		show.SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0f, 600f, 0.5f, shown_y));
		AnimationClip hide = new AnimationClip { name = "Take 002", length = 0.5f };
		hide.SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0f, shown_y, 0.5f, 600f));
		animation.AddClip(show, "Take 001");
		animation.AddClip(hide, "Take 002");
		return panel.transform;
	}

	/// <summary>The menu's skin: the built-in styles and the ones that the menu names.</summary>
	static GUISkin SplashSkin()
	{
		string[] names = { "windowTitle", "windowTitle2", "tinyButton", "helpWindow", "yesnoWindow", "splashChangePlayers",
			"playerSlot", "playerSlotSelected", "buttonKrestik", "changeLabel", "escapeOptionsLabel", "escapeOptionsLabel2" };
		GUIStyle[] styles = new GUIStyle[names.Length];
		for (int i = 0; i < names.Length; i++)
			styles[i] = new GUIStyle { name = names[i] };
		return new GUISkin { name = "fairy_gui_skin", customStyles = styles };
	}

	/// <summary>"customCursor": the cursor pictures; the animated ones are strips of 64 pixel frames.</summary>
	static void SplashCursor()
	{
		GameObject go = new GameObject("customCursor");
		MouseCursor cursor = go.AddComponent<MouseCursor>();
		cursor.normalCursor = new Texture2D(64, 64) { name = "cursor_normal" };
		cursor.tx_cur_push = new Texture2D(256, 64) { name = "cursor_push" };
		cursor.tx_cur_up = new Texture2D(256, 64) { name = "cursor_up" };
		cursor.tx_cur_magic = new Texture2D(256, 64) { name = "cursor_magic" };
		cursor.tx_cur_static = new Texture2D(256, 64) { name = "cursor_static" };
		cursor.tx_cur_no = new Texture2D(64, 64) { name = "cursor_no" };
		cursor.tx_cur_speak = new Texture2D(64, 64) { name = "cursor_speak" };
		cursor.cursor_width = 64;
		cursor.cursor_height = 64;
		cursor.cursor_delay = 0.1f;
		cursor.is_enabled = true;
	}
}
