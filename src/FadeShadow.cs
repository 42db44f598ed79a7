using UnityEngine;

public class FadeShadow : MonoBehaviour
{	
	/// <summary>
	/// The state and colour are static, so every shadow shares one alpha. Each instance's Update
	/// adds the frame time again, so with N shadows the fade is N times faster.
	/// </summary>
	static bool shadow_enabled = false;
	static Color shadow_color = new Color(0, 0, 0, 0);

	void Start()
	{
		renderer.material.color = shadow_color;
	}

	void Update ()
	{
		if (shadow_enabled) {
			shadow_color.a += Level.game_delta_time;
			if (shadow_color.a > 1)
				shadow_color.a = 1;
		} else {
			shadow_color.a -= Level.game_delta_time;
			if (shadow_color.a < 0)
				shadow_color.a = 0;
		}
		renderer.material.color = shadow_color;
	}
	
	/// <summary>
	/// Changing this fades all shadows in or out, at a rate of one unit of alpha per second per
	/// instance.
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
