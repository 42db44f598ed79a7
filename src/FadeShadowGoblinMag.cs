using UnityEngine;

public class FadeShadowGoblinMag : MonoBehaviour 
{
	/// <summary>
	/// Static, so every instance of this class shares one fade state and one alpha; toggling
	/// ShadowEnable fades all of them together.
	/// </summary>
	private static bool shadow_enabled = false;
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
			// Alpha ramps at one unit per game second, so a full fade from 0 to 1 takes one second
			// of game time.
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
