using UnityEngine;

public partial class CheckResolutions
{
	/// <summary>
	/// Sets available_desktop_space, the desktop height that a window of the game may take: the
	/// height of the desktop's current resolution.
	/// </summary>
	static void GetAvailableDesktopSpace()
	{
		available_desktop_space = Screen.currentResolution.height;
	}

	/// <summary>
	/// A window of the given size centred on a point of the screen. OnGUI scales the windows by k
	/// about the screen centre (outside the editor), so the point is taken back through that scale.
	/// </summary>
	public static Rect WindowRectAt(Vector2 point, float width, float height)
	{
		float scale = Application.isEditor ? 1f : k;
		float cx = Screen.width * 0.5f;
		float cy = Screen.height * 0.5f;
		return new Rect(cx + (point.x - cx) / scale - width * 0.5f, cy + (point.y - cy) / scale - height * 0.5f, width, height);
	}
}
