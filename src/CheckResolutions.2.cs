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
}
