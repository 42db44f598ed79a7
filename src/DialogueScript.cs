/*
 * Runs an immediate-mode GUI conversation between two characters, plus a fading hint label and 3D
 * "mini bubbles" attached to scene objects. A dialogue's phrases sit in a fixed-size slot inside
 * one flat text array, and StartDialogue finds that slot, reads speaker tags from the first phrase
 * and starts the faders. NextPhrase and the OnGUI buttons then walk the slot until the "##" end
 * marker. CloseDialogue fades out and unpauses the level, and Restart clears the flags. OnGUI
 * draws everything each frame, scaled from a 1024x768 reference, using two FadeGUI faders (f and
 * fairy_personal_fader) for transparency.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public partial class DialogueScript : BaseObj {

	int level_number;
	int dialogue_number;

	/// <summary>
	/// Speaker ids read from the tags of a dialogue's first phrase; they default to hare and fairy
	/// when no tag is present.
	/// </summary>
	int id_first;
	int id_second;
	Texture2D icon_id_first;
	Texture2D icon_id_second;
	/// <summary>
	/// Portrait shown beside the window, either icon_id_first or icon_id_second; OnGUI compares it
	/// by reference to decide which side to draw on.
	/// </summary>
	Texture2D icon_id_current;

	public Texture2D icon_character_hare_postman;
	public Texture2D icon_character_nexus;
	public Texture2D icon_character_hare;
	public Texture2D icon_character_goblin_mag;
	public Texture2D icon_character_wood;
	public Texture2D icon_character_goblin;
	public Texture2D icon_character_hero;
	public Texture2D icon_character_fairy;
	public Texture2D icon_character_scarecrow;
	
	bool dialogue_started=false;

	/// <summary>
	/// Layout constants for the flat phrase array: 20 entries per dialogue, 10 dialogues per level,
	/// 10 levels per pack, so one pack spans 2000 entries.
	/// </summary>
	int dialogues_per_level = 10;
	int lines_per_dialogue = 20;
	int levels_per_pack = 10;
	float temp_speed_in;
	float temp_speed_out;
	
	bool show_dialogz;
	bool dialogue_window_show=false;

	Color tmp_color;
	string dialogue_line_current="";
	
	public float icon_width=192;
	public float icon_height=192;

	TextTmp gte;
	GameText gt;
	GameObject global;
	
	CheckResolutions check_res;
	
	Rect windowRect;
	
	float bubble_width=400;
	float bubble_height=150;
	float bubble_tip_width;
	float bubble_tip_height;
	
	FadeGUI f;
	FadeGUI fairy_personal_fader;
	
	
//=====<<<<message>>>>=======
	GameObject go_message;
	GText script_message;
	SoundControl sound_control;

	GFontXmlConfigHandler font_handler;

	float window_width=200;
	float window_height=200;
	public float button_width=100;
	public float button_height=100;

	public GUISkin fairy_gui_skin;
	
	
	/// <summary>
	/// Becomes true in CloseDialogue and false only in Restart.
	/// </summary>
	bool closing_dialogue=false;
	
	
	bool dialogue_fairy_started=false;

	/// <summary>
	/// Kept in the range 0..4 by SetFairyMode.
	/// </summary>
	int dialogue_fairy_mode=0;
	
	bool dialogue_fairy_show_button=true;
	
	public float dialogue_button_fairy_offset_x;
	public float dialogue_button_fairy_offset_y;
	
	public Transform dialogue_fairy_target=null;
	Vector2 dialogue_fairy_position_2d;
	
	
	bool message_show=false;
	/// <summary>
	/// Queue of MessageStruct values; StartMessage appends and CloseMessage removes from the end.
	/// </summary>
	ArrayList message_list = new ArrayList();
	Rect bubble_rect;
	bool is_enabled=true;


	string bubble_style = "";
	string bubble_button_style;

	public Vector2 bubble_tip_top_offset = new Vector2(0,0);
	public Vector2 bubble_tip_right_offset = new Vector2(0,0);
	public Vector2 bubble_tip_bottom_offset = new Vector2(0,0);
	public Vector2 bubble_tip_left_offset = new Vector2(0,0);

	Rect hint_rect;
	GUIStyle hint_style;
	GUIStyle hint_style_normal;
	GUIStyle hint_style_medium;
	GUIStyle hint_style_big;
	float hint_width, hint_height;
	float hint_width_normal, hint_height_normal;
	float hint_width_medium, hint_height_medium;
	float hint_width_big, hint_height_big;
	Vector3 hint_position;
	string hint_line;
	bool show_hint;
	public Texture2D[] blocks;
	Texture2D hint_picture;
	float the_speed;


	Color hint_color;
	float hint_alpha;
	float bubble_delta_x;
	float bubble_delta_y;

	string fairy_button_text_default;
	string fairy_button_text;

	public Vector2 bubble_button_offset = new Vector2(0,0);
	float dialogue_button_width;
	float dialogue_button_height;

	int dialogue_start_line;
	public int dialogue_screen_number = 0;

	public float id_first_window_offset_x;
	public float id_first_window_offset_y;
	public float id_second_window_offset_x;
	public float id_second_window_offset_y;
	
	public Texture2D tx_bubble_tip_top;
	public Texture2D tx_bubble_tip_right;
	public Texture2D tx_bubble_tip_bottom;
	public Texture2D tx_bubble_tip_left;
	
	float message_width;
	float message_height;
	Rect message_rect_base;

	float old_sound_volume=0;

	bool boom_click=false;

	/// <summary>
	/// Horizontal and vertical GUI scale factors relative to a 1024x768 layout, recomputed each
	/// OnGUI call.
	/// </summary>
	float w_k;
	float h_k;
	string user_name="";

	public Vector2 lenta_krestik_offset;
	public Vector2 next_button_offset;
	public Vector2 ok_button_offset;
	
	public int GetDialoguesPerLevel(){
		return dialogues_per_level;
	}
	
	/// <summary>
	/// Reports which dialogue number is running while either a normal or a fairy dialogue is
	/// active, otherwise the DialogueState.isNotStarted sentinel.
	/// </summary>
	public int CheckStartedDialogue(){
		if(dialogue_started || dialogue_fairy_started){
			return dialogue_number;
		}else{
			return DialogueState.isNotStarted;
		}
	}
	
	public bool StartDialogue(int pack_num, int level_num, int dialogue_num) {
		
		return StartDialogue(pack_num, level_num, dialogue_num, true);
		
		
	}
	
	/// <summary>
	/// Returns false without pausing or changing the faders when any number is not positive, the
	/// slot lies past the end of the text array, or the slot's first entry is empty; _paused
	/// decides whether Level.paused is set.
	/// </summary>
	bool StartDialogue(int pack_num, int level_num, int dialogue_num, bool _paused) {
		
		bool status = true;
		
		
		if (pack_num <= 0) {
			Debug.Log("FAIRYWARNING: (" + GetType() + ") pack number can't be zero!!!");
			status = false;
			
			Debug.Log("start dialogue: "+status);
			return status;
		}
		if (level_num <= 0) {
			Debug.Log("FAIRYWARNING: (" + GetType() + ") level number can't be zero!!!");
			status = false;
			
			Debug.Log("start dialogue: "+status);
			return status;
		}
		if (dialogue_num <= 0) {
			Debug.Log("FAIRYWARNING: (" + GetType() + ") dialogue number can't be zero!!!");
			status = false;
			
			Debug.Log("start dialogue: "+status);
			return status;
		}

		level_number = level_num;
		dialogue_number = dialogue_num;


		// Offset of the dialogue's slot in the flat array; e.g. pack 1, level 2, dialogue 3 gives
		// 0 + 1*10*20 + 2*20 = 240, and pack 2, level 1, dialogue 1 gives 2000.
		dialogue_start_line = (pack_num-1) * levels_per_pack*dialogues_per_level * lines_per_dialogue;
		dialogue_start_line += ((level_number-1) * dialogues_per_level * lines_per_dialogue + (dialogue_number-1)*lines_per_dialogue);

		// Only the upper bound is checked here; the lower bound is covered by the positive-number
		// checks above.
		if (dialogue_start_line < gt.dialogue_phrases_pack1_text.Length) {
		}else{
			Debug.Log("!!!!!!!!!!!!!!!!!!!Dialogue does not exist");
			return false;
		}

		dialogue_line_current = gt.dialogue_phrases_pack1_text[dialogue_start_line];
		
		string DDebug = dialogue_line_current;
		// An empty first entry marks an unused dialogue slot.
		if (dialogue_line_current == "") {
			status = false;
			Debug.Log("start dialogue!: "+status +" dialogue_start_line "+dialogue_start_line);
			return status;
		}

		if(_paused){
			Level.paused = true;
		}
		
		is_enabled = true;

		dialogue_screen_number = 0;
		// A leading "#" skips one entry, so the dialogue starts on screen 1 and the odd parity
		// below makes the second speaker open the conversation.
		if (dialogue_line_current == "#") {
			dialogue_screen_number++;
			dialogue_line_current = gt.dialogue_phrases_pack1_text[dialogue_start_line + dialogue_screen_number];
		}
		dialogue_line_current = ReplaceNameTagInDialogueLine(dialogue_line_current);
		
		// The speaker tags must be stripped and parsed after the name substitution and before the
		// icons are looked up, because GetIconFromId reads the id fields this call sets.
		dialogue_line_current = GetPersonTagsInFirstLineInDialogue(dialogue_line_current);
		icon_id_first = GetIconFromId(id_first);
		icon_id_second = GetIconFromId(id_second);
		icon_id_current = icon_id_first;
		// Screen parity picks the speaker: even screens show the first character, odd screens the
		// second.
		if((dialogue_screen_number%2)!=0){
			icon_id_current = icon_id_second;
		}
		
		dialogue_started=true;
		dialogue_window_show=true;

		
		// Both faders are given the same range and restarted, so the window and the fairy view
		// fade together; CloseDialogue sets the reverse range.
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
		
		
		
		if (DDebug != "") {
			status = true;
		}
		
		return status;
	}
	
	/// <summary>
	/// Starts a fade from the current GUI alpha down to 0 at speed 1.2; TempShow restarts the 0/1
	/// range at double that speed.
	/// </summary>
	void TempHide(){
		f.speed_in = 1.2f;
		f.speed_out = 1.2f;
		f.flipflop = false;
		f.maximum = GUI.color.a;
		f.minimum = 0;
		f.Restart();
		f.Play();
	}
	
	
	public float DDebug(){
		
		return f.gui_alpha;
	}
	
	void TempShow(){
		f.speed_in = 2.4f;
		f.speed_out = 2.4f;
		
		f.flipflop = false;
		f.maximum = 0;
		f.minimum = 1;
		f.Restart();
		f.Play();
	}
	
	/// <summary>
	/// Maps a character constant to its inspector-assigned portrait; any unknown id yields null.
	/// </summary>
	Texture2D GetIconFromId(int id) {
		switch (id) {
		case CHARACTER_HARE_POSTMAN:
			return icon_character_hare_postman;
		case CHARACTER_NEXUS:
			return icon_character_nexus;
		case CHARACTER_HARE:
			return icon_character_hare;
		case CHARACTER_GOBLIN_MAG:
			return icon_character_goblin_mag;
		case CHARACTER_WOOD:
			return icon_character_wood;
		case CHARACTER_GOBLIN:
			return icon_character_goblin;
		case CHARACTER_HERO:
			return icon_character_hero;
		case CHARACTER_FAIRY:
			return icon_character_fairy;
		case CHARACTER_SCARECROW:
			return icon_character_hero;
		}
		return null;
	}
	
	public bool DialogueWindowShow {
		get { return dialogue_window_show; }
	}
	
	public void SetShowHint(bool boobs){
		show_hint = boobs;
	}
	
	public void SetDialogueWindowShow(bool boobs){
		dialogue_window_show = boobs;
	}
	
	/// <summary>
	/// Replaces every "#name#" placeholder with the stored user name.
	/// </summary>
	string ReplaceNameTagInDialogueLine(string line){
		if (line.Contains("#name#")) {
			line = line.Replace("#name#",user_name);
		}
		
		return line;
	}
	
	/// <summary>
	/// Reads up to two speaker tags such as "[E]" from the start of the phrase, the first for
	/// id_first and the second for id_second; e.g. "[E][L]Hi" sets hero and fairy and returns "Hi".
	/// </summary>
	string GetPersonTagsInFirstLineInDialogue(string line){
		
		if (line == "") {
			return "";
		}
		
		// Defaults stay in place for any position where no known tag is found.
		id_first = CHARACTER_HARE;
		id_second = CHARACTER_FAIRY;

		for (int i=0; i<2; i++) {
			string id = "";
			// A line shorter than three characters, also after the first tag is stripped, is read
			// whole and matches no tag.
			id = line.Substring(0,line.Length<3 ? line.Length : 3);
			
			// Replace removes every occurrence of the matched tag in the whole phrase, not only
			// the leading one.
			if (id.Contains("[E]")) {
				line = line.Replace("[E]","");
				if (i == 0) {
					id_first = CHARACTER_HERO;
				}else{
					id_second = CHARACTER_HERO;
				}
			}else if (id.Contains("[N]")) {
				line = line.Replace("[N]","");
				if (i == 0) {
					id_first = CHARACTER_NEXUS;
				}else{
					id_second = CHARACTER_NEXUS;
				}
			}else if (id.Contains("[R]")) {
				line = line.Replace("[R]","");
				if (i == 0) {
					id_first = CHARACTER_HARE;
				}else{
					id_second = CHARACTER_HARE;
				}
			}else if (id.Contains("[G]")) {
				line = line.Replace("[G]","");
				if (i == 0) {
					id_first = CHARACTER_GOBLIN;
				}else{
					id_second = CHARACTER_GOBLIN;
				}
			}else if (id.Contains("[M]")) {
				line = line.Replace("[M]","");
				if (i == 0) {
					id_first = CHARACTER_GOBLIN_MAG;
				}else{
					id_second = CHARACTER_GOBLIN_MAG;
				}
			}else if (id.Contains("[L]")) {
				line = line.Replace("[L]","");
				if (i == 0) {
					id_first = CHARACTER_FAIRY;
				}else{
					id_second = CHARACTER_FAIRY;
				}
			}else if (id.Contains("[S]")) {
				line = line.Replace("[S]","");
				if (i == 0) {
					id_first = CHARACTER_SCARECROW;
				}else{
					id_second = CHARACTER_SCARECROW;
				}
			}else if (id.Contains("[P]")) {
				line = line.Replace("[P]","");
				if (i == 0) {
					id_first = CHARACTER_HARE_POSTMAN;
				}else{
					id_second = CHARACTER_HARE_POSTMAN;
				}
			}

		}
		


		return line;
		
	}
	
	void DoDialogueWindow(int windowID) {


		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		if (icon_id_current == icon_id_first) {
			GUILayout.Label(dialogue_line_current, "label");
		}else{
			GUILayout.Label(dialogue_line_current, "label");
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
	}
	/// <summary>
	/// Does nothing unless a dialogue is running; on the "##" end marker it closes instead of
	/// advancing.
	/// </summary>
	public void NextPhrase(){
		if((!dialogue_fairy_started) && (!dialogue_started)){
			return;
		}
		if (gt.dialogue_phrases_pack1_text[dialogue_start_line + dialogue_screen_number + 1] == "##") {
			CloseDialogue();
			return;
		}
		
		dialogue_screen_number++;
		// Notifies other components on this GameObject of the phrase change; no receiver is
		// required.
		gameObject.SendMessage("OnNextPhrase", SendMessageOptions.DontRequireReceiver);

		// A "#" entry is skipped, which shifts parity; e.g. from screen 0 with "#" at screen 1,
		// the dialogue lands on screen 2 and the first speaker talks again.
		if (gt.dialogue_phrases_pack1_text[dialogue_start_line + dialogue_screen_number] == "#") {
			dialogue_screen_number++;
		}
		
		dialogue_line_current = gt.dialogue_phrases_pack1_text[dialogue_start_line + dialogue_screen_number];
		if (gt.dialogue_phrases_pack1_text[dialogue_start_line + dialogue_screen_number] != "#") {
			if ((dialogue_screen_number%2) == 0) {
				icon_id_current = icon_id_first;
			}else{
				icon_id_current = icon_id_second;
			}
		}
		dialogue_line_current = ReplaceNameTagInDialogueLine(dialogue_line_current);
	}
	/// <summary>
	/// Clears all dialogue flags and the fairy target and restores the default fairy button text,
	/// making way for a fresh StartDialogue.
	/// </summary>
	public void Restart(){
		closing_dialogue = false;
		dialogue_started=false;
		dialogue_window_show = false;
		dialogue_fairy_started = false;
		dialogue_fairy_target = null;
		fairy_button_text = fairy_button_text_default;
	}
	
	/// <summary>
	/// Copies timing and alpha settings from f onto the fairy fader so both animate identically.
	/// </summary>
	void CopyFadeSettings(){
		fairy_personal_fader.gui_alpha = f.gui_alpha;
		fairy_personal_fader.delay_before_start = f.delay_before_start;
		fairy_personal_fader.delay_in_between = f.delay_in_between;
		fairy_personal_fader.flipflop = f.flipflop;
		fairy_personal_fader.play_automatically = f.play_automatically;
		fairy_personal_fader.speed_in = f.speed_in;
		fairy_personal_fader.speed_out = f.speed_out;
		fairy_personal_fader.time_in_between = f.time_in_between;
	}
	
	/// <summary>
	/// Disables the dialogue buttons through is_enabled, fades both faders out and unpauses the
	/// level; the started flags stay set until Restart.
	/// </summary>
	public void CloseDialogue() {
		is_enabled = false;
		closing_dialogue = true;
		f.flipflop = false;
		f.maximum = 1;
		f.minimum = 0;
		f.Restart();
		f.Play();
		
		fairy_personal_fader.flipflop = false;
		fairy_personal_fader.maximum = 1;
		fairy_personal_fader.minimum = 0;
		fairy_personal_fader.Restart();
		fairy_personal_fader.Play();
		

		Level.paused = false;
	}
	public bool Dialogue_fairy_started_ {
		get { return dialogue_fairy_started; }
	}
	
	/// <summary>
	/// Modes 1 to 4 are kept; anything else falls back to 0.
	/// </summary>
	public void SetFairyMode(int mode){
		if (mode > 0 && mode < 5) {
			dialogue_fairy_mode = mode;
		}else{
			dialogue_fairy_mode = 0;
		}
	}
	
	public bool StartFairyDialogue(int pack_num, int lev_num, int dial_num, int mode, bool show_button, Vector2 pos) {
		bool status = StartFairyDialogue(pack_num, lev_num, dial_num, mode, show_button,null, pos);

		Debug.Log("start fairy dialogue: "+status);
		return status;
	}
	

	
	
	public void StartMessage(string text, float time){
		StartMessage(text, time, 1);
	}
	/// <summary>
	/// Each message copies message_rect_base as its starting rectangle and is appended to the
	/// queue.
	/// </summary>
	public void StartMessage(string text, float time, float scale_factor){
		MessageStruct ms;
		
		ms.text = text;
		ms.time = time;
		ms.rect = message_rect_base;
		ms.scale_factor = scale_factor;
		
		message_list.Add(ms);
	}
	/// <summary>
	/// Schedules CloseMessage by name through Invoke after the given number of seconds.
	/// </summary>
	public void CloseMessageWithTimer(float timer){
		Invoke("CloseMessage", timer);
	}
	
	/// <summary>
	/// Hides the message object and drops the last queued entry; ArrayList.Remove deletes the first
	/// element equal to it.
	/// </summary>
	public void CloseMessage(){
		message_show = false;
		go_message.SetActiveRecursively(false);
		
		if(message_list.Count>0){
			MessageStruct ms1 = (MessageStruct)message_list[message_list.Count-1];
			message_list.Remove(ms1);
		}
	}
	
	/// <summary>
	/// Starts the dialogue without pausing the level, then records the fairy options only if the
	/// start succeeded.
	/// </summary>
	public bool StartFairyDialogue(int pack_num, int lev_num, int dial_num, int mode, bool show_button, Transform target, Vector2 pos) {
		
		show_dialogz=true;
		bool status = StartDialogue(pack_num, lev_num, dial_num, false);
		
		if (!status) {
			return status;
		}
		
		dialogue_fairy_show_button = show_button;
		dialogue_fairy_target = target;
		dialogue_fairy_position_2d = pos;
		SetFairyMode(mode);

		dialogue_fairy_started = true;
		
		return status;
	}
	
	public void ChangeBubbleStyle(string str){
		bubble_style = str;
	}
	
	public void ChangeBubbleButtonStyle(string str){
		bubble_button_style = str;
	}
	
	public GUIStyle HintStyleMedium {
		get { return hint_style_medium; }
	}
	
	public bool Show_hint_ {
		get { return show_hint; }
	}
	
	public void ShowHint(Vector3 pos, string line, float speed){
		
		ShowHint(pos, line, speed,-1);
	}
	
	public void ChangeHintStyle(GUIStyle style){
		hint_style = style;
	}
	
	
	/// <summary>
	/// Shifts the hint right by one hint width scaled to the current screen width.
	/// </summary>
	public void FixSlotHint(){
		hint_rect.x += hint_width*w_k;
	}
	
	
	public void ShowHint(Vector3 pos, string line, float speed, int block_num){

		ShowHint(pos, line, speed, block_num,0);
		
	}
	
	/// <summary>
	/// Raises hint_alpha once per frame by the_speed times frame time and restarts itself until
	/// alpha reaches 1; starting by name lets StopCoroutine("HintShowing") end the chain.
	/// </summary>
	IEnumerator HintShowing() {

		yield return new WaitForEndOfFrame();
		float speed = the_speed;
		hint_alpha += speed*Time.deltaTime;
		yield return new WaitForEndOfFrame();
		if (hint_alpha < 1) {
			StartCoroutine("HintShowing");
		}
	}
	
	
	public void RudeHideReset(){
		StartCoroutine("MegaCor");
	}
	
	/// <summary>
	/// For about one second of game time, stops any HintShowing chain every frame, so a fade-in
	/// restarted during that period is cancelled too.
	/// </summary>
	IEnumerator MegaCor() {

		float time = 0;
		while (time < 1) {
			StopCoroutine("HintShowing");
			yield return null;
			time += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Mirror of HintShowing: once alpha drops to 0 or below, the hint is hidden and its style is
	/// reset to the normal one.
	/// </summary>
	IEnumerator HintHiding() {

		yield return new WaitForEndOfFrame();
		float speed = the_speed;
		hint_alpha -= speed*Time.deltaTime;
		yield return new WaitForEndOfFrame();
		if (hint_alpha > 0) {
			StartCoroutine("HintHiding");
		}else{
			show_hint = false;
			hint_style = hint_style_normal;
		}
	}
	
	/// <summary>
	/// Stops a running fade-in first so the two coroutines do not fight over hint_alpha.
	/// </summary>
	public void HideHint(float speed){
		StopCoroutine("HintShowing");
		the_speed = speed;
		StartCoroutine("HintHiding");
	}
	
	/// <summary>
	/// Draws the hint with hint_alpha as its transparency, then restores the previous GUI color so
	/// later drawing is unaffected.
	/// </summary>
	public void Hint(){
		hint_color = GUI.color;
		// Clamp needed because HintHiding can overshoot below zero.
		if (hint_alpha < 0) {
			hint_alpha = 0;
		}
		Color color = new Color(hint_color.r,hint_color.g,hint_color.b,hint_alpha);
		GUI.color = color;

		if (hint_picture == null) {
			GUI.Label(hint_rect, hint_line, hint_style);
		}else{
			GUI.Label(hint_rect,new GUIContent(hint_line, hint_picture), hint_style);
		}
		
		GUI.color = hint_color;
	}
	
	void M(){
		HideHint(1f);
	}
	
	public void ChangeFairyButtonText(string new_text){
		fairy_button_text = new_text;
	}
	
	public int GetDialogueScreenNumber(){
		return dialogue_screen_number;
	}
	
	/// <summary>
	/// Makes the dialogue window fully transparent at once, without waiting for a fade.
	/// </summary>
	public void FixRoom(){
		f.gui_alpha = 0;
	}
	
	/// <summary>
	/// Draws the fairy dialogue and the hint with the fairy fader's alpha, and the standard
	/// dialogue window with f's alpha, after scaling the GUI to the screen.
	/// </summary>
	void OnGUI() {
		if(fairy_gui_skin!=null){
			GUI.skin = fairy_gui_skin;
		}

		if (f != null) {
			Color c = GUI.color;
			Color co = new Color(c.r,c.g,c.b,fairy_personal_fader.gui_alpha);
			GUI.color = co;

			if (dialogue_fairy_started) {
				ShowFairyDialogue();
			}
			
			
			// e.g. a 1280x720 camera gives w_k 1.25 and h_k 0.9375.
			w_k = camera.pixelWidth/1024f;
			h_k = camera.pixelHeight/768f;
			if(show_hint){

				// The hint is scaled around its own top-left corner, and the inverse scale right
				// after undoes this before the window is drawn.
				GUIUtility.ScaleAroundPivot(new Vector2(w_k,h_k), new Vector2(hint_rect.x,hint_rect.y));
				Hint();
				GUIUtility.ScaleAroundPivot(new Vector2(1f/w_k,1f/h_k), new Vector2(hint_rect.x,hint_rect.y));
				
			}

			// The dialogue window is scaled around the screen center.
			GUIUtility.ScaleAroundPivot(new Vector2(w_k,h_k), new Vector2(Screen.width*0.5f,Screen.height*0.5f));
			Color Maxo = new Color(c.r,c.g,c.b,f.gui_alpha);
			GUI.color = Maxo;
			

			if (dialogue_window_show&&(!dialogue_fairy_started)) {
				
				// Fixed window id 567; the returned rectangle is stored back so the window keeps
				// its position and layout size between frames.
				windowRect = GUILayout.Window(567, windowRect, DoDialogueWindow, "", "windowDialogue", GUILayout.MinWidth(window_width), GUILayout.MinHeight(window_height));

				GUI.depth = -1;

				// The first speaker's portrait goes at the window's left corner and the second's
				// past its right edge, each with its own inspector offsets.
				if (icon_id_current == icon_id_first) {
					Rect r = new Rect (windowRect.x + id_first_window_offset_x, windowRect.y + id_first_window_offset_y, icon_id_current.width, icon_id_current.height);
					GUI.Box(r, icon_id_current);		
				}else{
					Rect r1 = new Rect (windowRect.x + windowRect.width + id_second_window_offset_x, windowRect.y + id_second_window_offset_y, icon_id_current.width, icon_id_current.height);
					GUI.Box(r1, icon_id_current);
				}

				
				// Buttons are inert while the dialogue is closing or the pause window is open;
				// GUI.enabled is restored to true after them.
				GUI.enabled = is_enabled;
					if(GamePausedWindow.game_paused_window_show){
						GUI.enabled = false;
					}
					
					
					Rect kr = new Rect(windowRect.x+lenta_krestik_offset.x,windowRect.y+lenta_krestik_offset.y, 72, 89);
					if(GUI.Button(kr, "", "lentaKrestik")){
						sound_control.PlaySound("button_press",Vector3.zero,null);
						CloseDialogue();
					}
				
				// The Next button shows while another phrase follows; on the last phrase it
				// becomes OK, which closes the dialogue.
				if(dialogue_started && (gt.dialogue_phrases_pack1_text[dialogue_start_line + dialogue_screen_number + 1] != "##")){
					
					Rect kr_1 = new Rect(windowRect.x+next_button_offset.x,windowRect.y+next_button_offset.y, dialogue_button_width, dialogue_button_height);
					if(GUI.Button(kr_1, gt.dialogue_button_next_text)){
						sound_control.PlaySound("button_press",Vector3.zero,null);
						NextPhrase();
					}
				}else{
					Rect kr_2 = new Rect(windowRect.x+ok_button_offset.x,windowRect.y+ok_button_offset.y, dialogue_button_width, dialogue_button_height);
					if(GUI.Button(kr_2, gt.dialogue_button_ok_text)){
						sound_control.PlaySound("button_press",Vector3.zero,null);
						CloseDialogue();
					}
				}
				GUI.enabled = true;
			}

			
			GUI.color = c;
		
		}
	}
	
	public void DialogueOff(){
		dialogue_window_show = false;
	}
	
	public void DialogueOn(){
		dialogue_window_show = true;
	}
	
	public GameObject mini_bubble_template;
	public Texture2D[] background_pictures;
	
	//CREATE BUBBLE
	//this function creates bubble phrase on the given object
	//it creates bubble based on "mini_bubble_template"
	//and attaches it to the given object
	//bubble have two parts:
	//1) bg-picture in background for message:
	//it is taken from "background_pictures"
	//the id of first background picture would be 0
	//the id of second background picture would be 1 and so on
	//so if you want to set picture num 3 you need t pass parameter "3" as background_picture_id
	//pass -1 as background_picture_id to hide the bubble background
	//about text:
	//if you want to print current message on this bg-picture you need to pass it's text as "text"
	//parameter.
	//if you don't need text you should pass "" empty string as text parameter
	//2) foreground prefab
	//it's a prefab/gameObject what you want to show on top of the bubble
	//on bubble parameters you see parameters:
	//"prefab" you need to pass your prefab to this parameter
	//good point prefab is inside a bubble so you don't need huge in sizez,
	//it will be much better to have it small as 0.5,0.5,0.5. 0.5 of 1.0f is a great scale
	//"prefab_scale" sets it's scale, use "new Vector(0.5f, 0.5f, 0.5f);" for normal size
	//"prefab_offset" it's a parameter for move prefab on bubble, if you need to move prefab a bit you
	//pass small offset in this parameter, otherwise pass "new Vector3(0,0,0);"
	
	GameObject bubble_g_temp;
	/// <summary>
	/// Instantiates the bubble template as a child of t, then optionally skins or hides its
	/// renderers, adds a scaled prefab and a GText label; problems are logged and never thrown.
	/// </summary>
	public void CreateMiniBubble(Transform t, Vector3 offset, GameObject prefab,int background_picture_id, int mini_bubble_font_id, Vector3 prefab_scale, Vector3 prefab_offset, Vector3 text_offset, string text) {

		if (t == null) {
			Debug.Log(GetType() + ": 'Transform t' parameter is null. ERROR");
			return;
		}

		GameObject mini_bubble_go = null;
		GameObject prefab_go = null;
		Texture2D background_picture = null;
		
		if (mini_bubble_template != null) {
			// Parenting makes the bubble follow t; DestroyBubble relies on finding it as a child
			// of t by its clone name.
			mini_bubble_go = Instantiate(mini_bubble_template, t.position+offset, Quaternion.identity) as GameObject;
			mini_bubble_go.transform.parent = t;
			
			if (mini_bubble_go != null) {

				// Id -1 hides the template's own renderer and every renderer under it, leaving
				// only the prefab and text visible.
				if(background_picture_id == -1){
					if(mini_bubble_go.renderer != null){
						mini_bubble_go.renderer.enabled = false;
					}

					Component[] components = mini_bubble_go.GetComponentsInChildren(typeof(Renderer));
					int lng = components.Length;
					Renderer[] renders = new Renderer[lng];
					for (int j=0; j < lng; j++) {
						renders[j] = components[j] as Renderer;
						renders[j].enabled = false;
					}
				}else if (background_pictures != null && background_picture_id < background_pictures.Length) {
					background_picture = background_pictures[background_picture_id];

					if(mini_bubble_go.renderer != null){
						mini_bubble_go.renderer.material.mainTexture = background_picture;
					}

					Component[] components = mini_bubble_go.GetComponentsInChildren(typeof(Renderer));
					int lng = components.Length;
					Renderer[] renders = new Renderer[lng];
					for (int j=0; j < lng; j++) {
						renders[j] = components[j] as Renderer;
						renders[j].material.mainTexture = background_picture;
					}
				}
				
				if (prefab != null) {
					prefab_go = Instantiate(prefab, mini_bubble_go.transform.position + prefab_offset, Quaternion.identity) as GameObject;
					prefab_go.transform.parent = mini_bubble_go.transform;
					prefab_go.transform.localScale = prefab_scale;
				}
				
				if (text != "") {
					// The label gets a fixed tilt and sits at the bubble position plus
					// text_offset.
					GameObject text_go = Instantiate(new GameObject("bubble_text"),mini_bubble_go.transform.position+text_offset,Quaternion.identity) as GameObject;
					text_go.transform.eulerAngles = new Vector3(316.65f, 45.0f, 0.0f);
					text_go.transform.parent = mini_bubble_go.transform;
					
					GText g_text = text_go.AddComponent(typeof(GText)) as GText; 
					// Only the most recent text object is remembered, and LaterBubbleRoutine acts
					// on it one second later.
					bubble_g_temp = text_go;
					
					Invoke("LaterBubbleRoutine",1);

				
					g_text.InitGText(true, mini_bubble_font_id, text, true, false, font_handler.gfont_letter);
				}
			}
		}
		
		if (mini_bubble_template == null) {
			Debug.Log(GetType() + ": mini_bubble_template==null");
		}
		
		if (background_picture == null && background_picture_id != -1) {
			Debug.Log(GetType() + ": background_picture_id error");
		}
		
		if (prefab_go == null) {
			Debug.Log(GetType() + ": [NOTE] bubble_icon null (not showing any prefab on bubble)");
		}
	}
	
	/// <summary>
	/// Adds a CombineChildrenG to the remembered text object; it returns early if that object has
	/// already been destroyed.
	/// </summary>
	void LaterBubbleRoutine(){

		if(bubble_g_temp == null){
			return;
		}
		CombineChildrenG combine_r = bubble_g_temp.AddComponent(typeof(CombineChildrenG)) as CombineChildrenG; 
		combine_r.InitCombiner(false,true);
	}
	
	//CREATE BUBBLE
	//simplified function for previous function, 
	//this just haven't "text" parameter
	//if you don't need to pass "text" use this one for shorten in code
	public void CreateMiniBubble(Transform t, Vector3 offset, GameObject prefab, int background_picture_id, int mini_bubble_font_id, Vector3 prefab_scale, Vector3 prefab_offset, Vector3 text_offset){
		CreateMiniBubble(t, offset, prefab, background_picture_id, mini_bubble_font_id, prefab_scale, prefab_offset, text_offset, "");
	}
	
	//DESTROY BUBBLE
	//this function destroys bubble that you created with "CreateMiniBubble"
	//basically when you need to delete your previous bubble
	//you need to call this function
	//just pass to it parameter "gameObject.transform" in this parameter you need to pass the same
	//transform of current object that you are using in this parameter when you create bubble
	
	public void DestroyBubble(Transform parent_go) {
		if(parent_go == null){
			Debug.Log(GetType() + ": 'Transform parent_go' parameter is null. ERROR");
			return;
		}

		// Instantiate names copies "<template name>(Clone)", so this finds a bubble made by
		// CreateMiniBubble, and only the first one found is destroyed.
		Transform go_temp = parent_go.Find(mini_bubble_template.name + "(Clone)");
		if (go_temp != null) {
			Destroy(go_temp.gameObject);
		}
		
		if (go_temp == null) {
			Debug.Log(GetType() + ": bubble for destroying was not found on this GO");
		}
		
	}
}
