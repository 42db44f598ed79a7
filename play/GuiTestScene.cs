// The scene _GuiTest, as its scene file would lay it out: the GUI test pieces and the script tests.
// LoadScene (on an object of another scene) loads it additively and wakes its two cameras through
// the WakeUpManager on GlobalGO.
using UnityEngine;

public static partial class Scenes
{
	[Scene("_GuiTest")]
	public static void GuiTest()
	{
		// The two cameras sleep until LoadScene sends WakeUpFriends.
		GameObject camera1 = new GameObject("Camera1");
		camera1.tag = "MainCamera";
		camera1.transform.position = new Vector3(0f, 0f, -10f);
		camera1.AddComponent<Camera>();
		camera1.active = false;
		GameObject camera2 = new GameObject("Camera2");
		camera2.transform.position = new Vector3(0f, 0f, -10f);
		camera2.AddComponent<Camera>().depth = 1f;
		camera2.active = false;

		GameObject global = new GameObject("GlobalGO");
		WakeUpManager wake = global.AddComponent<WakeUpManager>();
		wake.cam1 = camera1.camera;
		wake.cam2 = camera2.camera;

		// UIControl3D finds its sound player on Music.
		new GameObject("Music").AddComponent<SoundControl>();

		// UIControl and its kinds: keys M and K hide and show them.
		new GameObject("UIControl").AddComponent<UIControl>().ui_rect = new Rect(20f, 20f, 120f, 30f);
		new GameObject("UIButton").AddComponent<UIButton>().ui_rect = new Rect(20f, 60f, 120f, 30f);
		new GameObject("UIPicture").AddComponent<UIPicture>().ui_rect = new Rect(20f, 100f, 64f, 64f);
		new GameObject("UIText").AddComponent<UIText>().ui_rect = new Rect(20f, 170f, 120f, 30f);

		// The round button: hover and press come from the alpha of its picture under the mouse.
		GameObject circle = new GameObject("CircleButton");
		CircleButtonStyle round = circle.AddComponent<CircleButtonStyle>();
		round.ui_rect = new Rect(200f, 20f, 64f, 64f);
		round.ui_skin = ScriptableObject.CreateInstance<GUISkin>();
		round.tx_button_onnormal = FxArt.Disc("tx_button_onnormal", 64);
		round.tx_button_onhover = FxArt.Disc("tx_button_onhover", 64);
		round.tx_button_onactive = FxArt.Disc("tx_button_onactive", 64);
		round.tx_button_disable = FxArt.Disc("tx_button_disable", 64);
		circle.AddComponent<CircleGUITest>();

		new GameObject("ResolutionDropDown").AddComponent<ResolutionDropDown>().SelectedListItem = -1;
		new GameObject("ProgressBar").AddComponent<SupaDupaProgressBar>();

		// A 3D button with its debug readout of the N, H and P alphas.
		GameObject button = FxArt.Button3D("button3d", new Vector3(3f, 0f, 0f), "test");
		button.transform.Find("collider").gameObject.AddComponent<DebugUIControl3D>();

		// The script tests.
		GameObject cube = GamePrefabs.Quad(null, "Cube");
		cube.AddComponent<BoxCollider>();
		cube.AddComponent<CubeTest>();
		GameObject scripts = new GameObject("Scripts");
		scripts.AddComponent<Cor>();
		scripts.AddComponent<TimeUtil>();
		// The game time that TimeUtil waits on, in a scene without a level.
		scripts.AddComponent<IntroLogic>();
	}
}

/// <summary>Placeholder art and the 3D menu button of the GUI test and download scenes.</summary>
public static class FxArt
{
	/// <summary>A square picture with an opaque disc in a clear square.</summary>
	public static Texture2D Disc(string name, int size)
	{
		Texture2D t = new Texture2D(size, size) { name = name };
		float r = size / 2f;
		for (int x = 0; x < size; x++)
			for (int y = 0; y < size; y++)
				t.SetPixel(x, y, (x + 0.5f - r) * (x + 0.5f - r) + (y + 0.5f - r) * (y + 0.5f - r) <= r * r ? Color.white : Color.clear);
		t.Apply();
		return t;
	}

	/// <summary>A 3D menu button: the N, H and P pictures and the collider child with UIControl3D.</summary>
	public static GameObject Button3D(string name, Vector3 position, string purpose)
	{
		GameObject button = new GameObject(name);
		button.transform.position = position;
		GamePrefabs.Quad(button, "N");
		GamePrefabs.Quad(button, "H");
		GamePrefabs.Quad(button, "P");
		GameObject hit = new GameObject("collider");
		hit.transform.parent = button.transform;
		hit.transform.localPosition = Vector3.zero;
		hit.AddComponent<BoxCollider>();
		hit.AddComponent<UIControl3D>().purpose_in_menu = purpose;
		return button;
	}
}
