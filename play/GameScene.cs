// The scene _Game_scene, as its scene file would lay it out: the level on "Game", the camera over
// the board with its background plane and mouse light, the sound and text holders, the lights,
// the cursor, the score and the 3D buttons, one method a part.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The game: the level that GameSettings names is loaded from its XML by Level.Awake.</summary>
	[Scene("_Game_scene")]
	public static void GameScene()
	{
		GamePrefabs.Register();
		GameMusic();
		GameGlobal();
		GameLights();
		GameCamera();
		GameCursor();
		GameHud();
		GameButtons();
		GameWindows();
		// Last: Level.Awake looks up everything above and loads the level.
		GameLevel();
	}

	// ---- sound and text holders (as in the other scenes) ----

	/// <summary>"Music": the named sounds (Assets/Resources/_sounds/sounds.xml) and the level's music.</summary>
	static void GameMusic()
	{
		GameObject music = new GameObject("Music");
		music.AddComponent<AudioListener>();
		music.AddComponent<SoundControl>();
		music.AddComponent<MusicControl>();
	}

	/// <summary>"GlobalGo": the game's texts (Assets/Resources/_texts) and its three fonts (_fonts) with the letter prefab.</summary>
	static void GameGlobal()
	{
		GameObject global = new GameObject("GlobalGo");
		global.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { GamePrefabs.Mat("font_1"), GamePrefabs.Mat("font_2"), GamePrefabs.Mat("font_3") };
		global.AddComponent<TextTmp>().xml_asset = (TextAsset)Resources.Load("_texts/GameText");
		GFontXmlConfigHandler fonts = global.AddComponent<GFontXmlConfigHandler>();
		fonts.font_xml_asset = (TextAsset)Resources.Load("_fonts/font_1");
		fonts.font_texture = (Texture2D)Resources.Load("_fonts/font_1_texture");
		fonts.font_xml_asset2 = (TextAsset)Resources.Load("_fonts/font_2");
		fonts.font_texture2 = (Texture2D)Resources.Load("_fonts/font_2_texture");
		fonts.font_xml_asset3 = (TextAsset)Resources.Load("_fonts/font_3");
		fonts.font_texture3 = (Texture2D)Resources.Load("_fonts/font_3_texture");
		fonts.gfont_letter = Engine.MakePrefab("gfont_letter", go =>
		{
			go.AddComponent<MeshFilter>().sharedMesh = GamePrefabs.QuadMesh();
			go.AddComponent<MeshRenderer>().sharedMaterial = GamePrefabs.Mat("letter");
			go.AddComponent<GCharUV>();
			go.AddComponent<LetterFly>();
		});
	}

	// ---- lights ----

	static void GameLights()
	{
		GameObject sun = new GameObject("maine_base_direct_light");
		sun.transform.eulerAngles = new Vector3(50f, 225f, 0f);
		sun.AddComponent<Light>();
	}

	// ---- the camera ----

	/// <summary>
	/// The isometric orthographic camera over the board (MouseMapScroll2 puts it at x = z = 300),
	/// with the board's raycast plane "Background" and the mouse light as children, and the black
	/// camera "Camera" behind it that CheckResolutions uses.
	/// </summary>
	static void GameCamera()
	{
		GameObject black = new GameObject("Camera");
		Camera black_cam = black.AddComponent<Camera>();
		black_cam.depth = -2f;

		GameObject go = new GameObject("maine_base_camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(300f, 375f, 300f);
		go.transform.eulerAngles = new Vector3(43.35f, 225f, 0f);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 200f;
		cam.nearClipPlane = 1f;
		cam.farClipPlane = 2000f;
		go.AddComponent<MouseMapScroll2>();
		go.AddComponent<FadeGUI>();
		DialogueScript dialogue = go.AddComponent<DialogueScript>();
		dialogue.fairy_gui_skin = DialogueSkin();
		foreach (string who in new string[] { "hare_postman", "nexus", "hare", "goblin_mag", "wood", "goblin", "hero", "fairy", "scarecrow" })
			GamePrefabs.Set(dialogue, "icon_character_" + who, new Texture2D(192, 192) { name = "icon_" + who });
		dialogue.mini_bubble_template = Engine.MakePrefab("mini_bubble", bubble => GamePrefabs.Quad(bubble, "bubble"));
		// The bubbles' pictures: 0 a note's, 1 the count of the gifts a character asks for.
		dialogue.background_pictures = new Texture2D[] { new Texture2D(128, 128) { name = "bubble_0" }, new Texture2D(128, 128) { name = "bubble_1" } };
		GamePausedWindow pause = go.AddComponent<GamePausedWindow>();
		go.AddComponent<CheckResolutions>();
		go.AddComponent<TopDownCameraCharacterFollow>().enabled = false;
		// Carries the selected magic's effect under the mouse (GameLoop.CreateSelectedMagicEffect).
		go.AddComponent<DragObjectWithMouse>().used_camera = cam;

		// The board's plane at height 0: a click on it that hits no block is a click on a cell.
		GameObject background = new GameObject("Background");
		background.transform.parent = go.transform;
		background.transform.position = Vector3.zero;
		background.transform.rotation = Quaternion.identity;
		background.AddComponent<BoxCollider>().size = new Vector3(2000f, 1f, 2000f);
		BackgroundPlane plane = background.AddComponent<BackgroundPlane>();
		GamePrefabs.Set(plane, "select_highlight_effect", GamePrefabs.Effect("select_highlight_effect", false, 1f));
		GamePrefabs.Set(plane, "select_highlight_effect_2", GamePrefabs.Effect("select_highlight_effect_2", false, 1f));

		// Where the pause window shows: its clips "Take 001" (show) and "Take 002" (hide).
		GameObject window = new GameObject("game_paused_window");
		window.transform.parent = go.transform;
		window.transform.localPosition = new Vector3(0f, 0f, 100f);
		Animation clips = window.AddComponent<Animation>();
		foreach (string take in new string[] { "Take 001", "Take 002" })
			clips.AddClip(new AnimationClip { name = take, length = 0.5f }, take);
		pause.target = window.transform;

		GameObject point = new GameObject("maine_base_point_light");
		point.transform.parent = go.transform;
		point.transform.localPosition = new Vector3(0f, 0f, 100f);
		point.AddComponent<Light>();
	}

	// ---- cursor and HUD ----

	/// <summary>"customCursor": the menu's cursor, with its pictures.</summary>
	static void GameCursor()
	{
		SplashCursor();
	}

	/// <summary>The score (six digits, GameLoop) and the frame counter.</summary>
	static void GameHud()
	{
		GameObject scores = new GameObject("gfont_scores");
		Camera cam = Camera.main;
		scores.transform.position = cam.ScreenToWorldPoint(new Vector3(Screen.width - 150f, Screen.height - 30f, 50f));
		GText text = scores.AddComponent<GText>();
		text.letter_prefab = GameObject.Find("GlobalGo").GetComponent<GFontXmlConfigHandler>().gfont_letter;
		text.gword = "000000";
		text.combine_flag = false;

		GameObject fps = new GameObject("FPSText");
		fps.AddComponent<GUIText>();
		fps.AddComponent<showFPS>();
	}

	/// <summary>
	/// The 3D buttons hang before the camera: the plain ones (tag Button3d) at the top left, the
	/// eight magic buttons (tag MagicButton) down the left edge. The tagged object is the one with
	/// the collider; its parent holds the pictures and effects that the script looks up.
	/// </summary>
	static void GameButtons()
	{
		string[] plain = { "game screenshot", "game door", "game help" };
		for (int i = 0; i < plain.Length; i++)
			Button3d(plain[i], new Vector2(40f + i * 60f, Screen.height - 40f));
		string[] magic = { "game clone", "game gift", "game chain", "game teleport", "game bomb", "game earthquake", "game tile", "game impuls" };
		for (int i = 0; i < magic.Length; i++)
			MagicButton(magic[i], new Vector2(40f, Screen.height - 120f - i * 70f));
	}

	/// <summary>The button's group, at a point of the screen 50 units before the camera.</summary>
	static GameObject ButtonGroup(string name, Vector2 screen)
	{
		Camera cam = Camera.main;
		GameObject group = new GameObject(name + " group");
		group.transform.position = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 50f));
		group.transform.rotation = cam.transform.rotation;
		group.transform.parent = cam.transform;
		foreach (string picture in new string[] { "N", "H", "P" })
			GamePrefabs.Quad(group, picture);
		return group;
	}

	static GameObject ButtonCollider(GameObject group, string name, string tag)
	{
		GameObject button = new GameObject(name);
		button.tag = tag;
		button.transform.parent = group.transform;
		button.transform.localPosition = Vector3.zero;
		button.transform.localRotation = Quaternion.identity;
		button.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);
		return button;
	}

	static void Button3d(string purpose, Vector2 screen)
	{
		GameObject group = ButtonGroup(purpose, screen);
		UIControl3D control = ButtonCollider(group, purpose, "Button3d").AddComponent<UIControl3D>();
		control.purpose_in_menu = purpose;
	}

	static void MagicButton(string purpose, Vector2 screen)
	{
		GameObject group = ButtonGroup(purpose, screen);
		GamePrefabs.Quad(group, "H2");
		GamePrefabs.Quad(group, "oil");
		foreach (string fx in new string[] { "button_fx_magic_up", "button_fx_pressed_magic", "button_fx_magic_in" })
		{
			GameObject particles = new GameObject(fx);
			particles.transform.parent = group.transform;
			particles.AddComponent<ParticleEmitter>().emit = false;
			particles.AddComponent<ParticleAnimator>();
		}
		GameObject mana = new GameObject("mana");
		mana.transform.parent = group.transform;
		GamePrefabs.Quad(mana, "mana_tx");
		GameObject light = new GameObject("light");
		light.transform.parent = mana.transform;
		GamePrefabs.Quad(light, "light");
		MagicButton button = ButtonCollider(group, purpose, "MagicButton").AddComponent<MagicButton>();
		button.purpose_in_menu = purpose;
		GamePrefabs.Set(button, "hint", GamePrefabs.Effect("magic_hint", false, 0f));
	}

	// ---- the level ----

	/// <summary>
	/// "Game": the level with the prefabs that it instantiates, the game loop, the way preview and
	/// the tutorial.
	/// </summary>
	static void GameLevel()
	{
		GameObject game = new GameObject("Game");
		GameLoop loop = game.AddComponent<GameLoop>();
		GamePrefabs.Set(loop, "selected_magic", GamePrefabs.Effect("selected_magic", true, 0f));
		GamePrefabs.Set(loop, "loading_screen", GamePrefabs.Effect("loading_screen", false, 0f));

		ShowWay way = game.AddComponent<ShowWay>();
		foreach (string part in new string[] { "way_start", "way_line", "way_turn", "way_arrow" })
			GamePrefabs.Set(way, part, WayPart(part));

		Tutorial tutorial = game.AddComponent<Tutorial>();
		tutorial.arrow = Arrow("arrow");
		tutorial.arrow_hor = Arrow("arrow_hor");

		Level level = game.AddComponent<Level>();
		level.start_move_speed = 100f;
		level.acceleration_speed = 200f;
		level.braking_distance = 30f;
		level.block_appear_time_min = 0.1f;
		level.block_appear_time_max = 0.5f;
		level.tile_collider = Engine.MakePrefab("tile_collider", go =>
		{
			go.AddComponent<BoxCollider>().size = new Vector3(30f, 1f, 30f);
			go.AddComponent<EmptyBackTile>();
		});
		level.chain_light_effect = Engine.MakePrefab("chain_light_effect", go => go.AddComponent<ChainMoveEffect>());
		GamePrefabs.Set(level, "fx_chain_light_for_magic", Meteorite("fx_chain_light_for_magic", false, true));
		level.lock_for_door = GamePrefabs.Effect("lock_for_door", false, 0f);
		level.lock_for_door_1 = GamePrefabs.Effect("lock_for_door_1", false, 0f);
		level.lock_for_door_2 = GamePrefabs.Effect("lock_for_door_2", false, 0f);
		level.lock_for_door_3 = GamePrefabs.Effect("lock_for_door_3", false, 0f);
		level.tile_for_magic = GamePrefabs.Effect("tile_for_magic", false, 0f);
		GamePrefabs.Effects(level, "finish_level_effect_1", "finish_level_effect_2", "finish_level_effect_3",
			"click_effect", "magic_click_effect", "meteorit_center_effect", "meteorit_center_effect_2",
			"explode_center_bomb_effect", "explode_center_bomb_effect_2", "explode_child_bomb_effect",
			"explode_center_dynamite_effect", "explode_center_dynamite_effect_2", "explode_child_dynamite_effect",
			"magic_impuls_effect", "magic_impuls_effect_2", "earthquake_effect", "create_tile_effect", "teleport_apply_effect");
		foreach (string m in new string[] { "meteorit", "meteorit_2", "meteorit_main", "meteorit_main_2" })
			GamePrefabs.Set(level, m, Meteorite(m, m.StartsWith("meteorit_main"), false));
		foreach (string area in new string[] { "town", "village", "forest", "boss", "boss_1", "boss_2" })
			GamePrefabs.Set(level, "music_for_" + area, MusicPrefab("music_for_" + area));
	}

	/// <summary>A part of the drawn way: a fading, scaling picture.</summary>
	static GameObject WayPart(string name)
	{
		return Engine.MakePrefab(name, go =>
		{
			AnimatedTexture at = GamePrefabs.Clip(go, "part", false);
			FadeObject fade = at.gameObject.AddComponent<FadeObject>();
			fade.play_automatically = false;
			// A part on show rests above 0: ShowWay lowers its minimum to 0 when it fades it out.
			fade.minimum = 0.5f;
			at.gameObject.AddComponent<FadeScale>();
			at.gameObject.AddComponent<AnimationControl>();
		});
	}

	/// <summary>An area's music: the tune, the fairy's voice and the day and night ambience, found by clip name.</summary>
	public static GameObject MusicPrefab(string name)
	{
		return Engine.MakePrefab(name, go =>
		{
			foreach (string part in new string[] { "music", "voice", "ambience", "night" })
			{
				GameObject source = new GameObject(part);
				source.transform.parent = go.transform;
				AudioSource a = source.AddComponent<AudioSource>();
				// MusicControl tells the sources apart by these words in their clips' names.
				a.clip = GamePrefabs.BlankClip(name.Substring("music_for_".Length) + "_" + part, 60f);
				a.loop = true;
				// The fairy's voice waits for MusicControl.PlayVoice.
				a.playOnAwake = part != "voice";
			}
		});
	}
}
