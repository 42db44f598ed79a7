using UnityEngine;

public partial class CheckResolutions
{
	/// <summary>
	/// The game's screens are laid out for a 1024x768 camera (the GUI, the logos and the bubbles
	/// scale from it); k is the full-screen size over this one.
	/// </summary>
	static CheckResolutions()
	{
		needed_camera_pixel_rect_width = 1024;
		needed_camera_pixel_rect_height = 768;
	}

	/// <summary>
	/// Applies what ToggleFullscreen worked out: this camera gets a rect of camera_width_new x
	/// camera_height_new in the middle of the screen (pixel_rect), and the black camera behind it
	/// fills the whole screen, so the bars on either side stay black.
	/// </summary>
	void Update()
	{
		// Nothing to apply until a full-screen size has been worked out (the logos scene does).
		if(!need_set_camera_rect || camera_width_new <= 0 || camera_height_new <= 0)
			return;
		
		need_set_camera_rect = false;
		
		pixel_rect = new Rect((Screen.width - camera_width_new) * 0.5f, (Screen.height - camera_height_new) * 0.5f, camera_width_new, camera_height_new);
		
		if(black_camera != null && black_camera != camera)
			black_camera.pixelRect = new Rect(0, 0, Screen.width, Screen.height);
		
		camera.pixelRect = pixel_rect;
	}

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
