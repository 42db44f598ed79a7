using UnityEngine;

public partial class GamePausedWindow
{
	/// <summary>
	/// The pause menu's buttons are the short buttons stretched by stretch_button_size, and the
	/// windows are at least one such button wide and four of them high. Each window is centred on
	/// the screen point of its panel, as UpdateScreenPosition left it in func_rect (pause window),
	/// func_rect_2 (yes/no window) and func_rect_3 (options); OnGUI scales the windows by
	/// CheckResolutions.k about the screen centre (outside the editor), so the point is taken back
	/// through that scale first.
	/// </summary>
	private void RecalculateWindowRect()
	{
		new_button_width = short_button_width * stretch_button_size;
		new_button_height = short_button_height * stretch_button_size;
		window_width = new_button_width;
		window_height = new_button_height * 4;

		float scale = CheckResolutions.k;
		if(Application.isEditor)
		{
			scale = 1f;
		}
		float cx = Screen.width * 0.5f;
		float cy = Screen.height * 0.5f;

		windowRect = new Rect(cx + (func_rect.x - cx) / scale - window_width * 0.5f,
		                      cy + (func_rect.y - cy) / scale - window_height * 0.5f,
		                      window_width, window_height);
		windowRect_2 = new Rect(cx + (func_rect_2.x - cx) / scale - window_width * 0.5f,
		                        cy + (func_rect_2.y - cy) / scale - window_height * 0.5f,
		                        window_width, window_height);
		windowRect_3 = new Rect(cx + (func_rect_3.x - cx) / scale - window_width * 0.5f,
		                        cy + (func_rect_3.y - cy) / scale - window_height * 0.5f,
		                        window_width, window_height);
	}
}
