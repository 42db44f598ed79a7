// The scenes _Room and _Room_end, as their scene files would lay them out: Emmy's room, where she
// and the fairy talk in bubbles (SequentialDialogueLogic) before the game starts, and again at
// its end.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The room after the intro: five phrases (pack 1, level 1, dialogue 9), then the first level.</summary>
	[Scene("_Room")]
	public static void Room()
	{
		GameObject camera = BuildRoom("_Game_scene", 1, 9, new float[] { 4f, 4f, 4f, 4f, 4f }, new int[] { 10, 20, 24, 28, 31 });
		camera.GetComponent<SequentialDialogueLogic>().start_delay = 1.5f;
		AnimatedTextureWatcher watcher = GameObject.FindWithTag("map_girl").AddComponent<AnimatedTextureWatcher>();
		watcher.frames = new Texture[] { new Texture2D(1024, 256) { name = "girl_room_1" }, new Texture2D(1024, 256) { name = "girl_room_2" } };
	}

	/// <summary>The room at the end: four phrases (pack 1, level 2, dialogue 9); the game counts as complete; then the ending.</summary>
	[Scene("_Room_end")]
	public static void RoomEnd()
	{
		GameObject camera = BuildRoom("_Intro_end", 2, 9, new float[] { 2f, 4f, 4f, 4f }, new int[] { 8, 12, 12, 15 });
		SequentialDialogueLogic logic = camera.GetComponent<SequentialDialogueLogic>();
		logic.is_room_end = true;
		logic.next_level_name = "_Intro_end";
		camera.AddComponent<RoomEndGameCompleteSetter>();
	}

	/// <summary>
	/// The camera (RoomLogic, the dialogue and its faders), the sound and text holders, the room's
	/// music, the girl and the points the bubbles stand at: even phrases are Emmy's, odd ones the
	/// fairy's. The last phrase closes the dialogue and the next scene follows.
	/// </summary>
	static GameObject BuildRoom(string next_scene_name, int level_with_dialogues, int dialogue, float[] delays, int[] girl_frames)
	{
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
		camera.AddComponent<CheckResolutions>();
		camera.AddComponent<RoomLogic>().next_scene_name = next_scene_name;
		camera.AddComponent<FadeGUI>();
		camera.AddComponent<DialogueScript>().fairy_gui_skin = DialogueSkin();
		camera.AddComponent<WhiteFader>();

		GameGlobal();

		GameObject music = new GameObject("Music");
		music.AddComponent<AudioListener>();
		music.AddComponent<SoundControl>();
		AudioSource intro = music.AddComponent<AudioSource>();
		intro.clip = GamePrefabs.BlankClip("intro_music", 60f);
		intro.playOnAwake = false;
		AudioSource menu = music.AddComponent<AudioSource>();
		menu.clip = GamePrefabs.BlankClip("menu_music", 90f);
		menu.playOnAwake = false;
		menu.loop = true;
		music.AddComponent<RoomMusic>();

		GameObject girl = GamePrefabs.Quad(new GameObject("room"), "girl");
		girl.tag = "map_girl";
		girl.transform.position = new Vector3(-2f, -1f, 10f);
		girl.renderer.material.mainTexture = new Texture2D(1024, 256) { name = "girl_room" };
		AnimatedTexture girl_anim = girl.AddComponent<AnimatedTexture>();
		girl_anim.frame_size_x = 64;
		girl_anim.frame_size_y = 64;
		girl_anim.total_cells = 16;
		girl_anim.fps = 15;
		girl_anim.loop = true;

		GameObject fairy = new GameObject("fairy_point");
		fairy.transform.position = new Vector3(2f, 2f, 10f);

		int n = delays.Length;
		SequentialDialogueLogic logic = camera.AddComponent<SequentialDialogueLogic>();
		logic.pack_with_dialogues = 1;
		logic.level_with_dialogues = level_with_dialogues;
		logic.bubble_transforms = new Transform[n];
		logic.bubble_modes = new int[n];
		logic.bubble_dialogues = new int[n];
		for (int i = 0; i < n; i++)
		{
			logic.bubble_transforms[i] = i % 2 == 0 ? girl.transform : fairy.transform;
			logic.bubble_modes[i] = i % 2 == 0 ? 3 : 4;
			logic.bubble_dialogues[i] = dialogue;
		}
		logic.bubble_delays = delays;
		logic.girl_animation_frames_per_dialogue = girl_frames;
		logic.next_level_phrase_number = n - 1;
		logic.delay_before_loading_next_scene = 3f;
		return camera;
	}
}
