using UnityEngine;

public partial class GamePausedWindow
{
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
