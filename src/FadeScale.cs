/*
 * Pulses this object's uniform scale as 1 + v, where v moves between minimum and maximum after
 * delay_before_start. In one-shot mode v rises linearly, waits delay_in_between, and falls back.
 * Otherwise it ping-pongs with SmoothStep easing. Play restarts the sequence, and Update steps it
 * while unpaused.
 */
using UnityEngine;

public class FadeScale : MonoBehaviour
{	
	public readonly string com = "text";
	public float minimum = 0.1f;
	public float maximum = 1;
	public float speed 	 = 1;

	public bool  one_shot 			   = true;
	public bool  play_automatically	   = true;
	public bool  flipflop 			   = true;
	
	Time tim;

	float x1;	
	public float delay_before_start;
	public float delay_in_between;

	float old_time;
	float old_time2;
	
	bool first_iteration_after_delay = true;
	bool paused;
	bool flipflop_state;
	
	float v;
	
	int effect_num = 1;
	
	void Start()
	{
		old_time = 0;
		
		if (play_automatically == false)
		{
			Pause();
		}
		else
		{
			flipflop_state = flipflop;
		}
	}
	
	public void Play()
	{
		x1 = 0;
		first_iteration_after_delay = true;
		flipflop_state = flipflop;
		
		old_time = 0;
		paused   = false;
	}
	
	public void Pause()
	{
		paused = true;
	}

	/// <summary>
	/// effect_num is 1 in all the shown code, so the ping-pong path eases with SmoothStep while the
	/// one-shot legs stay linear.
	/// </summary>
	float InterpolateFunction(float from, float to, float t, int effect)
	{
		if (effect == 1) {
			return Mathf.SmoothStep (from, to, t);
		} else {
			return Mathf.Lerp (from, to, t);
		}
	}
	
	void Fade()
	{			
		if (old_time > delay_before_start)
		{
			if (one_shot == false)
			{
				v = InterpolateFunction (minimum, maximum, Mathf.PingPong (x1, 1), effect_num);
				// With the defaults, minimum 0.1 and maximum 1, the scale moves between 1.1 and 2
				// on every axis.
				transform.localScale = new Vector3(1 + v, 1 + v, 1 + v);
			}
			else
			{		
				if (flipflop_state)
				{
					v = Mathf.Lerp(minimum, maximum, x1);
					transform.localScale = new Vector3(1 + v, 1 + v, 1 + v);
					
					if (v == maximum)
					{
						flipflop_state  = false;						
						x1 = 0;						
						old_time2 = 0;
					}
				}
				else
				{
					if (old_time2 > delay_in_between)
					{
						// x1 kept growing during the wait, so the fall restarts from maximum.
						if (first_iteration_after_delay)
						{
							x1 = 0;
							first_iteration_after_delay = false;
						}
						v = Mathf.Lerp(maximum, minimum, x1);
						transform.localScale = new Vector3(1 + v, 1 + v, 1 + v);
					}
					else
					{
						old_time2 += Time.deltaTime;
					}
				}
			}
			

			x1 += speed * Time.deltaTime;			
		}
		else
		{
			old_time += Time.deltaTime;
		}		
	}
	
	void Update () 
	{
		if (paused == false)
		{
			Fade();
		}
	}
}
