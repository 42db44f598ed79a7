using UnityEngine;

public class FadeShadowNexus : MonoBehaviour 
{
	private static bool shadow_enabled = false;
	/// <summary>
	/// Static and separate from the other shadow class, so these shadows fade on their own shared
	/// alpha.
	/// </summary>
	private static Color shadow_color;
	// The alpha is shared, so only the first instance to update in a frame steps it.
	private static float step_time = -1f;
	
	private void Start()
	{
		renderer.material.color = shadow_color;
	}

	private void Update()
	{
		float delta = step_time != Time.time ? Level.game_delta_time : 0f;
		step_time = Time.time;
		if(shadow_enabled)
		{
			// One unit per game second, clamped to 0..1, so a full fade in or out takes one
			// second.
			shadow_color.a += delta;
			if(shadow_color.a > 1.0f)
				shadow_color.a = 1.0f;
		}
		else
		{
			shadow_color.a -= delta;
			if(shadow_color.a < 0)
				shadow_color.a = 0;
		}
		renderer.material.color = shadow_color;
	}
	
	public static bool ShadowEnable
	{
		get
		{
			return shadow_enabled;
		}
		set
		{
			if(shadow_enabled != value) {
				shadow_enabled = value;
			}
		}
	}
}
