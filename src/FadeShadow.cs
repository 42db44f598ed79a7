using UnityEngine;

public class FadeShadow : MonoBehaviour
{	
	/// <summary>
	/// The state and colour are static, so every shadow shares one alpha. Only the first shadow to
	/// update in a frame steps it, so the fade takes the same time however many shadows there are.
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
	/// Changing this fades all shadows in or out, at a rate of one unit of alpha per second.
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
