// The scene _Publisher_Logos, as its scene file would lay it out.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The first scene: one camera that shows the publisher's logos.</summary>
	[Scene("_Publisher_Logos")]
	public static void PublisherLogos()
	{
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
		camera.AddComponent<CheckResolutions>();
		camera.AddComponent<PublisherLogoHandler>();
	}
}
