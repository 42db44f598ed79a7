// The download screen, as its scene file would lay it out: two planes that cycle the game's
// screenshots and the 3D buttons "exit" (back to _Splash) and "download" (opens the download page).
// No script loads it; `load _Download` reaches it.
using UnityEngine;

public static partial class Scenes
{
	[Scene("_Download")]
	public static void Download()
	{
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();

		// The buttons' sounds play on the sound object (registered for every scene).
		new GameObject("Music").AddComponent<SoundControl>();

		GameObject screens = new GameObject("DownloadController");
		DownloadController dc = screens.AddComponent<DownloadController>();
		dc.screens_1 = new Texture[] { new Texture2D(512, 384) { name = "screen_1a" }, new Texture2D(512, 384) { name = "screen_1b" }, new Texture2D(512, 384) { name = "screen_1c" } };
		dc.screens_2 = new Texture[] { new Texture2D(512, 384) { name = "screen_2a" }, new Texture2D(512, 384) { name = "screen_2b" } };
		GameObject plane_1 = GamePrefabs.Quad(screens, "screen_plane_1");
		plane_1.transform.position = new Vector3(-2f, 1f, 0f);
		GameObject plane_2 = GamePrefabs.Quad(screens, "screen_plane_2");
		plane_2.transform.position = new Vector3(2f, 1f, 0f);
		dc.screen_plane_1 = plane_1.renderer;
		dc.screen_plane_2 = plane_2.renderer;
		dc.button3d_scripts = new UIControl3D[]
		{
			FxArt.Button3D("button_exit", new Vector3(-2f, -2f, 0f), "exit").GetComponentInChildren<UIControl3D>(),
			FxArt.Button3D("button_download", new Vector3(2f, -2f, 0f), "download").GetComponentInChildren<UIControl3D>()
		};
	}
}
