// _Game_scene (part 2): the pause menu's look and panels, the dialogue window's buttons, the music
// button under the camera, and the level restarter on key R, as the scene file would hold them;
// and the dialogues' skin, which the rooms and the menu give their dialogues too.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// GamePausedWindow (on the camera): its skin, its button size and the options' layout (as
	/// the menu's), and its three panels: the pause window (target), the yes/no question
	/// (target_2) and the options (target_3). A panel waits above the view; its "Take 001" brings
	/// it before the camera, "Take 002" takes it up again, and once all are up the window is no
	/// longer drawn (GamePausedWindow.Update).
	/// </summary>
	static void GameWindows()
	{
		Camera cam = Camera.main;
		GamePausedWindow pause = cam.GetComponent<GamePausedWindow>();
		string[] names = { "windowEscape", "windowTitle2", "escapeMenuButton", "yesnoWindow", "escapeOptions",
			"escapeOptionsLabel", "escapeOptionsLabel2" };
		GUIStyle[] styles = new GUIStyle[names.Length];
		for (int i = 0; i < names.Length; i++)
			styles[i] = new GUIStyle { name = names[i] };
		pause.fairy_gui_skin = new GUISkin { name = "fairy_gui_skin", customStyles = styles };
		pause.short_button_width = 153f;
		pause.short_button_height = 49f;
		pause.stretch_button_size = 1.5f;
		pause.option_title_offset = new Vector2(0f, -96f);
		pause.option_title_brightness_offset = new Vector2(-150f, -30f);
		pause.option_brightness_offset = new Vector2(0f, -30f);
		pause.option_title_sound_offset = new Vector2(-150f, 40f);
		pause.option_sound_offset = new Vector2(0f, 40f);
		pause.option_title_music_offset = new Vector2(-150f, 110f);
		pause.option_music_offset = new Vector2(0f, 110f);
		pause.option_toggle_offset = new Vector2(-150f, 180f);
		pause.option_dialogue_toggle_offset = new Vector2(-150f, 230f);
		pause.option_hq_toggle_offset = new Vector2(-150f, 280f);
		pause.option_button_1_offset = new Vector2(-150f, 340f);
		pause.option_button_2_offset = new Vector2(50f, 340f);
		GamePanel(pause.target);
		pause.target_2 = GamePanel(NewGamePanel("game_paused_yesno", cam.transform));
		pause.target_3 = GamePanel(NewGamePanel("game_paused_options", cam.transform));

		// The dialogue window (DialogueScript): its styles, and its close, Next and OK buttons, which
		// stand (on the 1024 by 768 layout that DialogueScript scales to the screen) low in the
		// middle, away from the 3D buttons at the top left.
		DialogueScript dialogue = cam.GetComponent<DialogueScript>();
		System.Collections.Generic.List<GUIStyle> dialogue_styles = new System.Collections.Generic.List<GUIStyle>(dialogue.fairy_gui_skin.customStyles);
		dialogue_styles.Add(new GUIStyle { name = "windowDialogue", wordWrap = true });
		dialogue_styles.Add(new GUIStyle { name = "lentaKrestik" });
		dialogue.fairy_gui_skin.customStyles = dialogue_styles.ToArray();
		dialogue.lenta_krestik_offset = new Vector2(620f, 380f);
		dialogue.next_button_offset = new Vector2(500f, 400f);
		dialogue.ok_button_offset = new Vector2(500f, 400f);

		// The music button (its mode follows the options' volumes), at the top right.
		GameObject group = ButtonGroup("game music", new Vector2(Screen.width - 40f, Screen.height - 40f));
		GameObject button = new GameObject("game music");
		button.transform.parent = group.transform;
		button.transform.localPosition = Vector3.zero;
		button.transform.localRotation = Quaternion.identity;
		button.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);
		button.AddComponent<MusicButton>();

		cam.gameObject.AddComponent<LevelRestarter>();
	}

	static Transform NewGamePanel(string name, Transform camera)
	{
		GameObject panel = new GameObject(name);
		panel.transform.parent = camera;
		panel.AddComponent<Animation>();
		return panel.transform;
	}

	/// <summary>The panel waits 600 above the view, 100 before the camera; its clips move it down and up in half a second.</summary>
	static Transform GamePanel(Transform panel)
	{
		panel.localPosition = new Vector3(0f, 600f, 100f);
		Animation animation = panel.animation;
		animation.playAutomatically = false;
		AnimationClip show = new AnimationClip { name = "Take 001", length = 0.5f };
		show.SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0f, 600f, 0.5f, 0f));
		AnimationClip hide = new AnimationClip { name = "Take 002", length = 0.5f };
		hide.SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0f, 0f, 0.5f, 600f));
		animation.AddClip(show, "Take 001");
		animation.AddClip(hide, "Take 002");
		return panel;
	}

	// ---- the bubbles and hints ----

	/// <summary>The styles of DialogueScript's bubbles (label and button) and hints, as its skin holds them.</summary>
	static GUISkin DialogueSkin()
	{
		GUISkin skin = new GUISkin { name = "dialogue_skin" };
		skin.customStyles = new GUIStyle[] {
			new GUIStyle { name = "labelBubble", wordWrap = true },
			new GUIStyle { name = "labelBubble2", wordWrap = true },
			new GUIStyle { name = "bubbleButton" },
			new GUIStyle { name = "bubbleButton2" },
			new GUIStyle { name = "bubbleButton3" },
			DialogueHintStyle("hint", 256, 96),
			DialogueHintStyle("hintMedium", 320, 128),
			DialogueHintStyle("hintBig", 400, 160),
		};
		return skin;
	}

	static GUIStyle DialogueHintStyle(string name, int width, int height)
	{
		GUIStyle style = new GUIStyle { name = name, wordWrap = true };
		style.normal.background = new Texture2D(width, height) { name = name };
		return style;
	}
}
