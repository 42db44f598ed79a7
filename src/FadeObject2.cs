/*
 * Fades the alpha of one shader colour on this object's material. In one-shot mode it rises from
 * minimum to maximum, waits delay_in_between, and falls back to minimum, where it stays while
 * Update keeps writing it. Otherwise it first climbs from its current alpha up to minimum at
 * start_speed, then ping-pongs between minimum and maximum at speed.
 */
using UnityEngine;

public class FadeObject2 : MonoBehaviour
{	
	public string color_name_in_shader = "_Color";
	public float maximum = 1.0f;
	public float speed 	 = 100;
	public float start_speed = 0.1f;

	public bool  one_shot 			   = true;
	public bool  play_automatically	   = true;
	
	Time tim;
	Color fade_c;

	public float minimum;
	float x1;
	public float delay_before_start;
	public float delay_in_between;
	public bool flipflop = true;
	
	float old_time;
	float old_time2;
	
	bool first_iteration_after_delay = true;
	bool paused;
	bool flipflop_state;

	public float GetFadeCA ()
	{
		return this.fade_c.a;
	}


	void Start()
	{
		fade_c = renderer.material.GetColor(color_name_in_shader);
		
		old_time = 0;
		
		if(play_automatically == false)
		{
			Pause();
		}
		else
		{
			// Only the cached colour is zeroed here; nothing is written to the material until the
			// delay has passed.
			fade_c.a = 0;
			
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
	
	public bool IsMinimum()
	{
		return (fade_c.a == minimum);
	}
	
	public bool IsMaximum()
	{
		return (fade_c.a == maximum);
	}
	
	void Fade()
	{			
		if (old_time > delay_before_start)
		{
			if (one_shot == false)
			{
				if (fade_c.a < minimum)
				{
					// This is a linear ramp clamped at minimum: with start_speed 0.1 and minimum
					// 0.5 it takes about five seconds from zero.
					fade_c.a += start_speed *  Time.deltaTime;

					
					if (fade_c.a > minimum)
					{
						fade_c.a = minimum;
					}
					renderer.material.SetColor(color_name_in_shader, fade_c);
				}
				else
				{
					fade_c.a = Mathf.Lerp(minimum, maximum, Mathf.PingPong(x1, 1));
					renderer.material.SetColor(color_name_in_shader, fade_c);
					
					x1 += speed * Time.deltaTime;
				}
			}
			else
			{		
				if (flipflop_state)
				{
					fade_c.a = Mathf.Lerp(minimum, maximum, x1);

					if (fade_c.a == maximum)
					{
						flipflop_state = false;
						x1 = 0;						
						old_time2 = 0;
					}
				}
				else
				{
					if (old_time2 > delay_in_between)
					{
						// x1 kept growing during the wait, so it is restarted once here to begin
						// the fall at maximum.
						if (first_iteration_after_delay)
						{
							x1 = 0;
							first_iteration_after_delay = false;
						}
						fade_c.a = Mathf.Lerp(maximum, minimum, x1);
					}
					else
					{
						old_time2 += Time.deltaTime;
					}
				}
				
				renderer.material.SetColor(color_name_in_shader, fade_c);
				x1 += speed * Time.deltaTime;
			}
		}
		else
		{
			old_time += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Sets only the cached alpha; the material changes on the next write inside Fade.
	/// </summary>
	public void ResetToMinimum()
	{
		fade_c.a = minimum;
	}
	
	public void ResetToMaximum()
	{
		fade_c.a = maximum;
	}
	
	void Update () 
	{			
		if (paused == false)
		{
			Fade();
		}
	}
}
