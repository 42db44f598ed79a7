using UnityEngine;

public class FadeShadowDoor : MonoBehaviour
{	
	/// <summary>
	/// The state is static and shared by all door shadows, but kept apart from FadeShadow. Each
	/// instance steps the shared alpha once per frame.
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
