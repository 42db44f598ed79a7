using UnityEngine;

public partial class SunRayEffect
{
	/// <summary>
	/// A raised fly-in or fly-out flag starts its coroutine (by name, so the other one can be
	/// stopped); with pingpong the rays then fly the other way after that way's delay. The rays
	/// scroll along u, wrapping after uv_scroll_length_x, and the material shows them at the
	/// offset (uv_start_x + uv_x, uv_y).
	/// </summary>
	void Update () {
		if(fly_in_mode)
		{
			fly_in_mode = false;
			StopCoroutine("FlyOut");
			StartCoroutine("FlyIn");
			if(pingpong)
				StartDelayedFlyOut();
		}
		if(fly_out_mode)
		{
			fly_out_mode = false;
			StopCoroutine("FlyIn");
			StartCoroutine("FlyOut");
			if(pingpong)
				StartDelayedFlyIn();
		}

		uv_x = Mathf.Repeat(uv_x + uv_speed*Time.deltaTime, uv_scroll_length_x);
		uv_offset = new Vector2(uv_start_x + uv_x, uv_y);
		renderer.material.mainTextureOffset = uv_offset;
	}
}
