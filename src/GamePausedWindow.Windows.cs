using UnityEngine;

public partial class GamePausedWindow
{
	/// <summary>
	/// The pause menu's buttons are the short buttons stretched by stretch_button_size, and the
	/// windows are at least one such button wide and four of them high. Each window is centred on
	/// the screen point of its panel, as UpdateScreenPosition left it in func_rect (pause window),
	/// func_rect_2 (yes/no window) and func_rect_3 (options).
	/// </summary>
	private void RecalculateWindowRect()
	{
		new_button_width = short_button_width * stretch_button_size;
		new_button_height = short_button_height * stretch_button_size;
		window_width = new_button_width;
		window_height = new_button_height * 4;

		windowRect = CheckResolutions.WindowRectAt(new Vector2(func_rect.x, func_rect.y), window_width, window_height);
		windowRect_2 = CheckResolutions.WindowRectAt(new Vector2(func_rect_2.x, func_rect_2.y), window_width, window_height);
		windowRect_3 = CheckResolutions.WindowRectAt(new Vector2(func_rect_3.x, func_rect_3.y), window_width, window_height);
	}

	/// <summary>
	/// Brings back the dialogue and the hint that pausing hid (dialogue_hidden_tmp_flag,
	/// hint_hidden_tmp_flag), as Continue does, when the game goes on from the yes/no question's No
	/// or from the options.
	/// </summary>
	private void RestoreDialogue()
	{
		dialogue_script.Invoke("TempShow", 0f);
		if(dialogue_hidden_tmp_flag || hint_hidden_tmp_flag)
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

			Invoke("FixDialogueOn", 0f);
		}
	}
}
