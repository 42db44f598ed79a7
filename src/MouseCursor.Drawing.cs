using UnityEngine;

public partial class MouseCursor
{
	/// <summary>
	/// The cursor follows the mouse over the scene's main camera and starts as the normal
	/// picture.
	/// </summary>
	void Start()
	{
		target_camera = Camera.main;
		current_tx = normalCursor;
		mousePos = Input.mousePosition;
		cursorPos = mousePos;
	}

	/// <summary>
	/// The cursor picture is scaled as the rest of the GUI, by the resolution scale k of
	/// CheckResolutions.
	/// </summary>
	void UpdateCursorScale()
	{
		k = CheckResolutions.k;
	}

	/// <summary>
	/// Draws the picture of the current cursor at the mouse, in HQ mode only (otherwise the system
	/// cursor is shown, see Update), over every other GUI. The picture is scaled by k as the rest of
	/// the GUI; an animated cursor is a strip of frames, and cur_anim_counter moves the strip so that
	/// only the current frame shows in the cursor's rect.
	/// </summary>
	void OnGUI()
	{
		if(target_camera == null || !is_enabled || !GameSettings.FlagHQ || current_tx == null)
		{
			return;
		}
		
		GUI.depth = -1000;
		
		cur_rect = new Rect(cursorPos.x - cursor_picture_offset.x * k, Screen.height - cursorPos.y - cursor_picture_offset.y * k, cursor_width * k, cursor_height * k);
		
		GUI.BeginGroup(cur_rect);
		GUI.DrawTexture(new Rect(cur_anim_counter * k, 0, current_tx.width * k, current_tx.height * k), current_tx);
		GUI.EndGroup();
	}
}
