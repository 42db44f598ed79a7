using UnityEngine;

/// <summary>
/// The game's interface texts. TextTmp reads them from its XML asset with XmlSerializer
/// (GameTextUtility), one element for each public field, named as the field.
/// </summary>
public class GameText : Object {

	public string are_you_sure_window_text;
	public string are_you_sure_window_button_yes_text;
	public string are_you_sure_window_button_no_text;

	public string artefacts_window_text;
	public string artefacts_window_button_go_text;

	public string briefing_window_text;
	public string briefing_window_info_text;
	public string briefing_window_button_go_text;

	public string dialogue_button_next_text;
	public string dialogue_button_ok_text;
	// All dialogue lines: 20 for each dialogue, 10 dialogues for each level, 10 levels for each
	// pack (DialogueScript.StartDialogue). "#" skips a line, "##" ends a dialogue.
	public string[] dialogue_phrases_pack1_text;

	public string game_paused_window_text;
	public string game_paused_window_button_continue_text;
	public string game_paused_window_button_restart_level_text;
	public string game_paused_window_button_options_text;

	public string help_window_button_left_text;
	public string help_window_button_go_text;
	public string help_window_button_right_text;
	// One title for each help page, and the texts that the pages place in their rects.
	public string[] help_window_title_text2;
	public string[] help_window_info_text2;

	public string highscores_window_text;
	public string highscores_window_button_go_text;

	public string options_window_text;
	public string options_window_fullscreen_toggle_text;
	public string options_window_button_ok_text;

	public string profile_window_text;
	public string profile_window_button_new_text;
	public string profile_window_button_ok_text;

	public string type_in_your_name_window_button_ok_text;
	public string type_in_your_name_window_button_cancel_text;
}
