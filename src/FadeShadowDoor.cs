using UnityEngine;

public class FadeShadowDoor : MonoBehaviour
{	
	/// <summary>
	/// The state is static and shared by all door shadows, but kept apart from FadeShadow. The
	/// first door shadow to update in a frame steps the shared alpha, once per frame.
	/// </summary>
	static bool shadow_enabled = false;
	static Color shadow_color = new Color(0, 0, 0, 0);
	static float step_time = -1f;
	
	void Start()
	{
		renderer.material.color = shadow_color;
	}
	
	void Update ()
	{
		float delta = step_time != Time.time ? Level.game_delta_time : 0f;
		step_time = Time.time;
		if (shadow_enabled) {
			shadow_color.a += delta;
			if (shadow_color.a > 1)
				shadow_color.a = 1;
		} else {
			shadow_color.a -= delta;
			if (shadow_color.a < 0)
				shadow_color.a = 0;
		}
		renderer.material.color = shadow_color;
	}
	
	/// <summary>
	/// This toggles all door shadows together. The alpha stays clamped to 0..1.
	/// </summary>
	public static bool ShadowEnable
	{
		get
		{
			return shadow_enabled;
		}
		set
		{
			if (shadow_enabled != value)
			{
				shadow_enabled = value;
			}
		}
	}
}
