/*
 * Eases a vertical UV offset, uv_y, toward 0 when flying in or toward uv_scroll_length_y when
 * flying out. Start seeds uv_y from uv_start_y and, if play_automatically is set, schedules fly-in
 * mode after fly_in_delay. The FlyIn and FlyOut coroutines loop every frame, and each writes the
 * shared t and uv_y fields.
 */
using UnityEngine;
using System.Collections;

public partial class SunRayEffect : MonoBehaviour {
	private float uv_x, uv_y;
	public float uv_start_x, uv_start_y;
	private Vector2 uv_offset;
	public float uv_speed = 0.05f; 
	public float uv_scroll_length_x = 5f;
	public float uv_scroll_length_y = 1f;

	public float fly_speed_out = 0.25f;
	public float fly_speed_in = 0.25f;
	private float fly_error = -0.1f;

	public bool play_automatically;
	public float fly_in_delay;
	public float fly_out_delay;

	private bool fly_in_mode, fly_out_mode;
	public bool pingpong;
	private float t;
	
	void Start () {		
		uv_y = uv_start_y;

		if(play_automatically)
			StartDelayedFlyIn();

	}

	void StartDelayedFlyIn()
	{
		// Invoke finds the target method by its name string, so renaming SetFlyInModeTrue breaks
		// this call without a compile error.
		Invoke("SetFlyInModeTrue",fly_in_delay);
	}

	void StartDelayedFlyOut()
	{
		Invoke("SetFlyOutModeTrue",fly_out_delay);
	}

	void SetFlyInModeTrue()
	{
		fly_in_mode = true;
	}

	void SetFlyOutModeTrue()
	{
		fly_out_mode = true;
	}
	
	IEnumerator FlyIn()
	{
		while(true)
		{
			// Lerp by speed*deltaTime moves uv_y a small fraction of the remaining distance each
			// frame. For example, 0.25 at 60 fps gives t≈0.0042, so the motion eases out.
			t = fly_speed_in*Time.deltaTime;
			uv_y = Mathf.Lerp(uv_y, 0f, t);
			
			if(uv_y < 0f + fly_error)
			{
				fly_in_mode = false;
			}
			yield return null;
		}
	}

	IEnumerator FlyOut()
	{		
		while(true)
		{			
			t = fly_speed_out*Time.deltaTime;
			uv_y = Mathf.Lerp(uv_y, uv_scroll_length_y, t);
			
			if(uv_y > uv_scroll_length_y - fly_error)
			{
				fly_out_mode = false;

				uv_y = uv_scroll_length_y;
			}
			yield return null;
		}
	}
		
}
