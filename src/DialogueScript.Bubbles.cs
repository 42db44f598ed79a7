using UnityEngine;
using System.Collections;

public partial class DialogueScript : BaseObj {

	// dialogue_number of a dialogue whose phrase is given as text (the fourteen-argument
	// StartDialogue): it is not 0, so CheckStartedDialogue reports it as started.
	const int FREE_TEXT_DIALOGUE = -1;

	// Sound played when the button closes a free-text dialogue.
	string close_sound;
	Transform close_sound_parent;
	bool close_sound_stereo;

	// How many messages were queued when the message now written was the newest one.
	int message_shown_count;

	/// <summary>
	/// Its own Awake would hide MonoBehaviourEx's, which fills transform, so the set-up is all here.
	/// </summary>
	void Start () {
		// f is the FadeGUI set up on this object in the scene; the fairy dialogue gets a fader of
		// its own with the same settings, so TempHide (the pause menu) fades only the window.
		f = GetComponent(typeof(FadeGUI)) as FadeGUI;
		fairy_personal_fader = gameObject.AddComponent(typeof(FadeGUI)) as FadeGUI;
		CopyFadeSettings();

		// A script on this object may have chosen the bubble styles in its own Start already
		// (SequentialDialogueLogic); only styles not chosen get the plain ones.
		if(bubble_style == ""){
			bubble_style = "labelBubble";
		}
		if(bubble_button_style == null){
			bubble_button_style = "bubbleButton";
		}

		// The texts and the letters of the game's font come from the "GlobalGo" object, the sounds
		// from "Music", as for GamePausedWindow and GText.
		global = GameObject.Find("GlobalGo");
		gte = global.GetComponent(typeof(TextTmp)) as TextTmp;
		gt = gte.game_text;
		font_handler = global.GetComponent(typeof(GFontXmlConfigHandler)) as GFontXmlConfigHandler;

		GameObject music_go = GameObject.Find("Music");
		sound_control = (SoundControl)music_go.GetComponent(typeof(SoundControl));

		// "#name#" in a phrase is the active player's name, kept in PlayerPrefs.
		user_name = InsertHighScore.GetLastActivePlayer();

		dialogue_button_width = button_width;
		dialogue_button_height = button_height;

		fairy_button_text_default = gt.dialogue_button_next_text;
		fairy_button_text = fairy_button_text_default;

		// Each size of hint has its style in the skin and is as big as that style's picture.
		if(fairy_gui_skin != null){
			hint_style_normal = fairy_gui_skin.GetStyle("hint");
			hint_style_medium = fairy_gui_skin.GetStyle("hintMedium");
			hint_style_big = fairy_gui_skin.GetStyle("hintBig");
			hint_width_normal = hint_style_normal.normal.background.width;
			hint_height_normal = hint_style_normal.normal.background.height;
			hint_width_medium = hint_style_medium.normal.background.width;
			hint_height_medium = hint_style_medium.normal.background.height;
			hint_width_big = hint_style_big.normal.background.width;
			hint_height_big = hint_style_big.normal.background.height;
			hint_style = hint_style_normal;
		}

		// Messages are written in the middle of the screen by a GText of their own that hangs
		// before this camera.
		message_width = bubble_width;
		message_height = bubble_height;
		message_rect_base = new Rect((Screen.width - message_width)*0.5f, (Screen.height - message_height)*0.5f, message_width, message_height);

		go_message = new GameObject("message");
		go_message.transform.parent = transform;
		script_message = go_message.AddComponent(typeof(GText)) as GText;
		script_message.InitGText(true, 0, "", false, false, font_handler.gfont_letter);
	}

	void Update () {
		// A closed dialogue counts as started until the fader it is drawn with has faded it out;
		// then it is reset. A dialogue started again meanwhile has is_enabled set and is left alone.
		if(closing_dialogue && !is_enabled){
			FadeGUI fader = f;
			if(dialogue_fairy_started){
				fader = fairy_personal_fader;
			}
			if(fader.gui_alpha == 0){
				Restart();
			}
		}

		// The newest queued message is written, for its own time; CloseMessage then drops it and the
		// one before it, if any, is written again. A message queued meanwhile is written at once.
		if(message_list.Count > 0 && (!message_show || message_list.Count != message_shown_count)){
			MessageStruct ms = (MessageStruct)message_list[message_list.Count-1];
			message_show = true;
			message_shown_count = message_list.Count;
			go_message.SetActiveRecursively(true);

			// The text starts at the left of its rect, 300 before the camera as LetterFly keeps
			// letters. GText lays the letters along the text's -x, so the text is turned to face
			// the camera from the front, as the bubble texts are (CreateMiniBubble).
			Vector3 screen_pos = new Vector3(ms.rect.x, Screen.height - (ms.rect.y + ms.rect.height*0.5f), 300);
			go_message.transform.position = camera.ScreenToWorldPoint(screen_pos);
			go_message.transform.eulerAngles = new Vector3(-transform.eulerAngles.x, transform.eulerAngles.y + 180, 0);

			// The letters are laid out at scale 1 and the whole text is scaled afterwards.
			script_message.ScaleText(1);
			script_message.RewriteText(ms.text);
			script_message.ScaleText(ms.scale_factor);

			CancelInvoke("CloseMessage");
			CloseMessageWithTimer(ms.time);
		}
	}

	/// <summary>
	/// A fairy dialogue whose phrase is given as text instead of read from the game text, as the
	/// restart question (Level.WaitAndStartRestartDialog). In the order of the arguments: whether
	/// the bubble has its button, the text and the bubble mode (SetFairyMode; the bubble stands in
	/// the middle of the screen); a sound played when the dialogue opens ("" for none) with the
	/// object it follows and whether it is stereo; the character beside the fairy (0 for none),
	/// whether the voice is stereo, the fairy's voice, the character whose voice comes next (-1 for
	/// any) and that voice, which is heard instead of hers when that character is beside her; the
	/// sound played when the button closes the dialogue, as the opening one. Returns false, and
	/// starts nothing, for an empty text.
	/// </summary>
	public bool StartDialogue(bool show_button, string text, int mode,
	                          string open_sound, Transform open_sound_parent, bool open_sound_stereo,
	                          int character, bool voice_stereo, string voice, int voice_character, string character_voice,
	                          string _close_sound, Transform _close_sound_parent, bool _close_sound_stereo) {

		if (text == "") {
			Debug.Log("start dialogue: false");
			return false;
		}

		dialogue_number = FREE_TEXT_DIALOGUE;
		dialogue_screen_number = 0;
		dialogue_line_current = ReplaceNameTagInDialogueLine(text);

		dialogue_fairy_show_button = show_button;
		dialogue_fairy_target = null;
		dialogue_fairy_position_2d = new Vector2(Screen.width*0.5f, Screen.height*0.5f);
		SetFairyMode(mode);

		close_sound = _close_sound;
		close_sound_parent = _close_sound_parent;
		close_sound_stereo = _close_sound_stereo;

		is_enabled = true;
		dialogue_window_show = true;
		dialogue_fairy_started = true;

		// Both faders go from transparent to opaque, as for a dialogue from the game text.
		f.flipflop = false;
		f.maximum = 0;
		f.minimum = 1;
		f.Restart();
		f.Play();

		fairy_personal_fader.flipflop = false;
		fairy_personal_fader.maximum = 0;
		fairy_personal_fader.minimum = 1;
		fairy_personal_fader.Restart();
		fairy_personal_fader.Play();

		if (open_sound != "") {
			sound_control.PlaySound(open_sound, Vector3.zero, open_sound_parent, open_sound_stereo);
		}

		string voice_now = voice;
		if (character != 0 && (voice_character == -1 || voice_character == character)) {
			voice_now = character_voice;
		}
		if (voice_now != "") {
			sound_control.PlaySound(voice_now, Vector3.zero, null, voice_stereo);
		}

		return true;
	}

	/// <summary>
	/// Draws the fairy dialogue as a speech bubble at the target (or at dialogue_fairy_position_2d
	/// without one): the phrase, the tip that points at the target and the button, which moves to
	/// the next phrase or closes a free-text dialogue. The mode gives the side of the bubble that
	/// has the tip: 1 top, 2 right, 3 bottom, 4 left, so the bubble stands below, left of, above or
	/// right of the point; mode 0 has no tip and centres the bubble on the point.
	/// </summary>
	void ShowFairyDialogue() {
		// Switched off by the pause menu (DialogueOff).
		if (!dialogue_window_show) {
			return;
		}

		Vector2 point = dialogue_fairy_position_2d;
		if (dialogue_fairy_target != null) {
			// A position given with a target moves the bubble from the target's place on screen.
			Vector3 screen_pos = camera.WorldToScreenPoint(dialogue_fairy_target.position);
			point.x += screen_pos.x;
			point.y += Screen.height - screen_pos.y;
		}

		Texture2D tip = null;
		Vector2 tip_offset = Vector2.zero;
		Vector2 side = Vector2.zero;
		switch (dialogue_fairy_mode) {
		case 1:
			tip = tx_bubble_tip_top;
			tip_offset = bubble_tip_top_offset;
			side = new Vector2(0, 1);
			break;
		case 2:
			tip = tx_bubble_tip_right;
			tip_offset = bubble_tip_right_offset;
			side = new Vector2(-1, 0);
			break;
		case 3:
			tip = tx_bubble_tip_bottom;
			tip_offset = bubble_tip_bottom_offset;
			side = new Vector2(0, -1);
			break;
		case 4:
			tip = tx_bubble_tip_left;
			tip_offset = bubble_tip_left_offset;
			side = new Vector2(1, 0);
			break;
		}

		bubble_tip_width = 0;
		bubble_tip_height = 0;
		if (tip != null) {
			bubble_tip_width = tip.width;
			bubble_tip_height = tip.height;
		}

		// The tip touches the point and the bubble touches the tip, on the side the mode gives.
		// For mode 4 the tip's left edge is at the point and the bubble starts one tip width right.
		bubble_delta_x = side.x*(bubble_tip_width + bubble_width*0.5f) - bubble_width*0.5f;
		bubble_delta_y = side.y*(bubble_tip_height + bubble_height*0.5f) - bubble_height*0.5f;
		bubble_rect = new Rect(point.x + bubble_delta_x, point.y + bubble_delta_y, bubble_width, bubble_height);

		GUI.Label(bubble_rect, dialogue_line_current, bubble_style);

		if (tip != null) {
			Rect tip_rect = new Rect(point.x + (side.x - 1)*bubble_tip_width*0.5f + tip_offset.x,
			                         point.y + (side.y - 1)*bubble_tip_height*0.5f + tip_offset.y,
			                         bubble_tip_width, bubble_tip_height);
			GUI.DrawTexture(tip_rect, tip);
		}

		if (dialogue_fairy_show_button) {
			// As in the dialogue window: inactive while closing or while the pause window shows.
			GUI.enabled = is_enabled;
			if(GamePausedWindow.game_paused_window_show){
				GUI.enabled = false;
			}

			Rect button_rect = new Rect(bubble_rect.x + dialogue_button_fairy_offset_x, bubble_rect.y + dialogue_button_fairy_offset_y, dialogue_button_width, dialogue_button_height);
			if (GUI.Button(button_rect, fairy_button_text, bubble_button_style)) {
				sound_control.PlaySound("button_press",Vector3.zero,null);
				if (dialogue_number == FREE_TEXT_DIALOGUE) {
					if (close_sound != "") {
						sound_control.PlaySound(close_sound, Vector3.zero, close_sound_parent, close_sound_stereo);
					}
					CloseDialogue();
				}else{
					NextPhrase();
				}
			}
			GUI.enabled = true;
		}
	}

	/// <summary>
	/// Shows line as a hint at the screen point of the world position pos, fading in at speed.
	/// block_num picks a picture from blocks to go with the text (-1 for none); size picks the hint's
	/// size: 0 normal, 1 medium, 2 big. The medium and big sizes bring their own style; the normal
	/// one keeps the current style, which ChangeHintStyle may have set and HintHiding sets back.
	/// </summary>
	public void ShowHint(Vector3 pos, string line, float speed, int block_num, int size) {
		// A hint that is still hiding stops, and the new one fades in from where the old one is.
		StopCoroutine("HintHiding");
		StopCoroutine("HintShowing");

		hint_position = pos;
		hint_line = line;
		the_speed = speed;

		hint_picture = null;
		if (blocks != null && block_num >= 0 && block_num < blocks.Length) {
			hint_picture = blocks[block_num];
		}

		switch (size) {
		case 1:
			hint_width = hint_width_medium;
			hint_height = hint_height_medium;
			hint_style = hint_style_medium;
			break;
		case 2:
			hint_width = hint_width_big;
			hint_height = hint_height_big;
			hint_style = hint_style_big;
			break;
		default:
			hint_width = hint_width_normal;
			hint_height = hint_height_normal;
			break;
		}

		// The hint's corner is at the point; OnGUI scales it from there.
		Vector3 screen_pos = camera.WorldToScreenPoint(hint_position);
		hint_rect = new Rect(screen_pos.x, Screen.height - screen_pos.y, hint_width, hint_height);

		show_hint = true;
		StartCoroutine("HintShowing");
	}

	//CREATE BUBBLE
	//shortest form: a bubble on the first background picture with only the prefab on it,
	//at half its size, and no text
	public void CreateMiniBubble(Transform t, Vector3 offset, GameObject prefab) {
		CreateMiniBubble(t, offset, prefab, 0, 0, new Vector3(0.5f, 0.5f, 0.5f), Vector3.zero, Vector3.zero, "");
	}

	//CREATE BUBBLE
	//the same as the form with "text", and "local_offset" places the bubble in t's own space
	//once it is attached (it follows t's turn and scale), where "offset" is in the world
	public void CreateMiniBubble(Transform t, Vector3 offset, Vector3 local_offset, GameObject prefab, int background_picture_id, int mini_bubble_font_id, Vector3 prefab_scale, Vector3 prefab_offset, Vector3 text_offset, string text) {
		CreateMiniBubble(t, offset, prefab, background_picture_id, mini_bubble_font_id, prefab_scale, prefab_offset, text_offset, text);

		if (t == null || mini_bubble_template == null) {
			return;
		}

		// The bubble just made is the last child of t with the template's name (DestroyBubble
		// finds it by the same name).
		Transform bubble = null;
		foreach (Transform child in t) {
			if (child.name == mini_bubble_template.name + "(Clone)") {
				bubble = child;
			}
		}
		if (bubble != null) {
			bubble.localPosition = local_offset;
		}
	}
}
