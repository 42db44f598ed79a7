using UnityEngine;

public class GameSettings : MonoBehaviour {
	

	private static bool flag_hq = true;
	
	public static bool flag_show_dialogues = false; 
	
	public static bool flag_stretch = false;
	
	public static int pack_to_launch = 1;
	
	
	public static int level_to_launch;
	
	public static bool FlagHQ {
		get {
		return flag_hq;
		}
		// Setting the flag also resets the full-screen resolution and toggles the camera's mouse
		// light child, if it has one.
		set {
		flag_hq = value;
		
		CheckResolutions.SetFullScreenResolution();
		//Ставим опцию графики, если HQ - все объекты в уровне включены, иначе - те, что помечены как тяжеловесные - все вырубаются
		Transform mouse_light = Camera.mainCamera.transform.Find("mouse&point_light");
		if ( mouse_light != null ) {
		mouse_light.gameObject.SetActiveRecursively(flag_hq);
		}
		}
	}
	
	
}
