// The scenes _Intro_start and _Intro_end, as their scene files would lay them out.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The intro: its animation plays, and at its end the screen fades and _Room loads.</summary>
	[Scene("_Intro_start")]
	public static void IntroStart()
	{
		BuildIntro("_Room", 31.5f, 35f);
	}

	/// <summary>The ending: the same kind of animation, after which the menu comes back.</summary>
	[Scene("_Intro_end")]
	public static void IntroEnd()
	{
		BuildIntro("_Splash", 21f, 24f);
	}

	/// <summary>
	/// A camera, the animated intro object (OnAnimationFinishedScript watches its "Take 001" and at
	/// event_time shows the target, a flash with a particle emitter, hidden until then) and the
	/// intro's music.
	/// </summary>
	static void BuildIntro(string next_scene_name, float event_time, float clip_length)
	{
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
		camera.AddComponent<CheckResolutions>();

		GameObject flash = new GameObject("intro_flash");
		flash.AddComponent<ParticleEmitter>().emit = false;
		flash.active = false;

		GameObject intro = new GameObject("intro");
		Animation animation = intro.AddComponent<Animation>();
		animation.AddClip(new AnimationClip { name = "Take 001", length = clip_length }, "Take 001");
		OnAnimationFinishedScript script = intro.AddComponent<OnAnimationFinishedScript>();
		script.target = flash.transform;
		script.event_time = event_time;
		script.next_scene_name = next_scene_name;
		intro.AddComponent<IntroLogic>();

		GameObject music = new GameObject("IntroMusic");
		music.AddComponent<AudioSource>().clip = GamePrefabs.BlankClip("intro_music", clip_length);
		music.AddComponent<IntroMusic>();
	}
}
