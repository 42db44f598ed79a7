/*
 * Chooses the game's screen resolution and window size, and keeps the resulting camera dimensions
 * in static fields shared with the rest of the class. In scenes other than "_Publisher_Logos",
 * Awake applies the saved fullscreen option straight away. In that scene it first finds which
 * 1280-wide modes exist, loads or stores the maximum resolution in PlayerPrefs, and calls
 * SetFullScreenResolution. SetFullScreenResolution picks full_screen_width/height and ratio, then
 * calls ToggleFullscreen only when the size or mode differs. ToggleFullscreen sets the Screen
 * resolution and derives k and the new camera size from needed_camera_pixel_rect_width/height,
 * which must be nonzero because k divides by them.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

public partial class CheckResolutions : MonoBehaviour {

	public static bool No_fullscreen_flag;
	/// <summary>
	/// Scale from the needed camera size to the chosen resolution. ToggleFullscreen recomputes it
	/// on every call, and windowed mode caps it at 1.
	/// </summary>
	public static float k;
	public static int needed_camera_pixel_rect_width;
	public static int needed_camera_pixel_rect_height;
	public static int full_screen_width;
	public static int full_screen_height;
	/// <summary>
	/// full_screen_width / full_screen_height, set by SetFullScreenResolution. ToggleFullscreen
	/// branches on whether it is below 1.3333334, which is 1024/768.
	/// </summary>
	public static float ratio;
	public static bool toggle;
	private static float camera_width_new;
	private static float camera_height_new;
	private static bool need_set_camera_rect;
	private static string msg;
	/// <summary>
	/// column holds the width and row holds the height that were last passed to
	/// Screen.SetResolution.
	/// </summary>
	private static BaseObj.POINT current_resolution;
	private static bool fullscreen_flag;
	public static Rect pixel_rect;
	private static Camera black_camera;
	private static bool res_16_10_available;
	private static bool res_16_9_available;
	private static int max_resolution_width;
	private static int max_resolution_height;
	
	[DllImport("user32.dll", CharSet = CharSet.Auto)]
	public static extern bool GetWindowRect(IntPtr lpHwnd, ref Rectangle lpRect);
	
	[DllImport("user32.dll", CharSet = CharSet.Auto)]
	public static extern int GetSystemMetrics(int nIndex);
	
	/// <summary>
	/// Mirrors the Win32 RECT layout filled by GetWindowRect, so the field order left, top, right,
	/// bottom must not change.
	/// </summary>
	public struct Rectangle
	{
	    public int left;
	    public int top;
	    public int right;
	    public int bottom;

	    public Rectangle(int a, int b, int c, int d)
	    {
	        left = a;
	        top = b;
	        right = c;
	        bottom = d;
	    }
	
	    public int Width
	    {
	        get { return right - left; }
	    }
	
	    public int Height
	    {
	        get { return bottom - top; }
	    }
	}
	
	[DllImport("user32.dll", SetLastError = true)]
	static extern IntPtr FindWindow(string lpClassName, IntPtr lpWindowName);
	
	private static IntPtr hDC;
	
	private static Rectangle myRect;
	
	private static float available_desktop_space;
	
	/// <summary>
	/// Example for narrow screens: full screen 1280x1024 (ratio 1.25) with a needed size of
	/// 1024x768 gives k = 1.25. Fullscreen then uses 1280x1024 with a camera height of 960, while
	/// windowed caps k at 1 and opens a 1024x768 window.
	/// </summary>
	public static void ToggleFullscreen(bool boobs){
		if(Application.isEditor)
			return;
		
		need_set_camera_rect = true;
		
		fullscreen_flag = boobs;
		
		if(ratio < 1.3333334f){
			k = (float)full_screen_width / (float)needed_camera_pixel_rect_width;
			
			if(fullscreen_flag){
				current_resolution.column = full_screen_width;
				current_resolution.row = full_screen_height;
				
				Screen.SetResolution(full_screen_width, full_screen_height, true);
				
				camera_height_new = (int)(needed_camera_pixel_rect_height * k);
			}
			else{
				if(k > 1)
					k=1;
				
				current_resolution.column = (int)(needed_camera_pixel_rect_width * k);
				current_resolution.row = (int)(needed_camera_pixel_rect_height * k);
				
				Screen.SetResolution((int)(needed_camera_pixel_rect_width * k), (int)(needed_camera_pixel_rect_height * k), false);
				
				camera_height_new = (int)(needed_camera_pixel_rect_height * k);
			}
			
			camera_width_new = current_resolution.column;
		}
		
		// Example for wide screens: full screen 1280x720 with a needed size of 1024x768 gives k =
		// 0.9375, so the fullscreen camera is 960 wide.
		if(ratio >= 1.3333334f){
			k = (float)full_screen_height / (float)needed_camera_pixel_rect_height;
			
			if(fullscreen_flag){
				current_resolution.column = full_screen_width;
				current_resolution.row = full_screen_height;
				
				// A repeat call with nothing changed skips SetResolution, so the display mode is
				// not reset needlessly.
				if(Screen.width != full_screen_width || Screen.height != full_screen_height || !Screen.fullScreen)
					Screen.SetResolution(full_screen_width, full_screen_height, true);
				
				camera_width_new = (int)(needed_camera_pixel_rect_width * k);
			}
			else{
				GetAvailableDesktopSpace();
				
				// Windowed k follows available_desktop_space when FlagHQ is set or the space is
				// under 600, but never when the space is 300 or less. With 700 and FlagHQ, k =
				// 700/768 and the window becomes 933x700.
				if((GameSettings.FlagHQ || available_desktop_space < 600f) && available_desktop_space > 300f)
					k = available_desktop_space / needed_camera_pixel_rect_height;
				
				if(k > 1)
					k=1;
				
				current_resolution.column = (int)(needed_camera_pixel_rect_width * k);
				current_resolution.row = (int)(needed_camera_pixel_rect_height * k);
				
				if(Screen.width != current_resolution.column || Screen.height != current_resolution.row || Screen.fullScreen)
					Screen.SetResolution(current_resolution.column, current_resolution.row, false);
				
				camera_width_new = (int)(needed_camera_pixel_rect_width * k);
			}
			
			camera_height_new = current_resolution.row;
		}
	}
	
	void Awake(){
		_Awake();
		}
	
	void _Awake(){
		// maxQueuedFrames is left at its default only on devices whose name contains "SLI".
		if(!SystemInfo.graphicsDeviceName.Contains("SLI"))
			QualitySettings.maxQueuedFrames = 0;
			
		// The editor returns before any resolution change or camera lookup.
		if(Application.isEditor)
			return;
		
		black_camera = GameObject.Find("Camera").camera;
		
		if(Application.loadedLevelName != "_Publisher_Logos"){
			ToggleFullscreen(InsertHighScore.GetOptionsFullscreen());
			
			return;
		}
		
		// Records whether the exact 1280x800 and 1280x720 modes are offered.
		// SetFullScreenResolution only picks a mode that is listed here.
		foreach(Resolution res in Screen.resolutions){
			if(res.width == 1280 && res.height == 800)
				res_16_10_available = true;
			
			if(res.width == 1280 && res.height == 720)
				res_16_9_available = true;
		}
		
		// The first run stores the current desktop resolution, and every later run reads that
		// stored value instead of the current mode.
		if(PlayerPrefs.HasKey("MaxResolutionH")){
			max_resolution_width = PlayerPrefs.GetInt("MaxResolutionW");
			max_resolution_height = PlayerPrefs.GetInt("MaxResolutionH");
			}
		else{
			max_resolution_width = Screen.currentResolution.width;
			max_resolution_height = Screen.currentResolution.height;
			
			PlayerPrefs.SetInt("MaxResolutionW", max_resolution_width);
			PlayerPrefs.SetInt("MaxResolutionH", max_resolution_height);
		}
		
		SetFullScreenResolution();
		}
	
	/// <summary>
	/// Example: with no FlagHQ, the fullscreen option on and a maximum of 1920x1200 (ratio 1.6),
	/// this picks 1280x800 if that mode exists. 1920x1080 (about 1.78) picks 1280x720, and any
	/// other ratio picks 1024x768. When the width is 1300 or less, or the fullscreen option is off,
	/// it falls back to 800x600.
	/// </summary>
	public static void SetFullScreenResolution()
	{
		int width_old = full_screen_width;
		int height_old = full_screen_height;
		
		if(GameSettings.FlagHQ || max_resolution_height == 600){
			full_screen_width = max_resolution_width;
			full_screen_height = max_resolution_height;
		}
		else if(InsertHighScore.GetOptionsFullscreen() && max_resolution_width > 1300){
			if(res_16_10_available && (float)max_resolution_width/(float)max_resolution_height > 1.59f
														&& (float)max_resolution_width/(float)max_resolution_height < 1.61f){
				full_screen_width = 1280;
				full_screen_height = 800;
			}
			
			else if(res_16_9_available && (float)max_resolution_width/(float)max_resolution_height > 1.76f
														&& (float)max_resolution_width/(float)max_resolution_height < 1.79f){
				full_screen_width = 1280;
				full_screen_height = 720;
			}
			
			else{
				full_screen_width = 1024;
				full_screen_height = 768;
			}
		}
		else if(GameSettings.FlagHQ){
			full_screen_width = 1024;
			full_screen_height = 768;
		}
		else{
			full_screen_width = 800;
			full_screen_height = 600;
		}
		
		ratio = (float)full_screen_width / (float)full_screen_height;
		
		// ToggleFullscreen runs only when the saved fullscreen option or the chosen size differs
		// from what was last applied.
		if(fullscreen_flag != InsertHighScore.GetOptionsFullscreen() || width_old != full_screen_width || height_old != full_screen_height)
			ToggleFullscreen(InsertHighScore.GetOptionsFullscreen());
	}
}
