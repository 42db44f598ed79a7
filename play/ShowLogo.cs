// The scene _ShowLogo, as its scene file would lay it out: the studio's logo on two planes before
// the camera, the black plane that fades in over them, and ShowLogo, which loads _Splash.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The studio logo: plane_1 fades in, then the grey plane_2 with FadeGUI, then black; after delay, _Splash.</summary>
	[Scene("_ShowLogo")]
	public static void ShowLogoScene()
	{
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
		camera.AddComponent<CheckResolutions>();

		GameObject plane_1 = GamePrefabs.Quad(null, "plane_1", new Vector3(0f, 0f, 2f), new Vector3(16f, 12f, 1f), "logo");
		GameObject plane_2 = GamePrefabs.Quad(null, "plane_2", new Vector3(0f, 0f, 1f), new Vector3(16f, 12f, 1f), "logo_grey");
		GameObject black = GamePrefabs.Quad(null, "black_go", new Vector3(0f, 0f, 0f), new Vector3(16f, 12f, 1f), "black");
		FadeController fade = black.AddComponent<FadeController>();
		fade.play_automatically = false;

		GameObject logo = new GameObject("logo");
		FadeGUI fade_gui = logo.AddComponent<FadeGUI>();
		fade_gui.play_automatically = false;
		fade_gui.speed_in = 1f;
		fade_gui.speed_out = 1f;
		fade_gui.delay_in_between = 1f;
		ShowLogo show_logo = logo.AddComponent<ShowLogo>();
		show_logo.plane_1 = plane_1;
		show_logo.plane_2 = plane_2;
		show_logo.black_go = black;
		logo.AddComponent<IntroLogic>();
	}
}
