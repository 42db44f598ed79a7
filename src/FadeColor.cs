/*
 * Fades one shader colour of this object's material from the colour it starts with, through
 * medium, to maximum. When one_shot is off, it instead ping-pongs between that start colour and
 * maximum. Update calls Fade only while unpaused. Fade first waits delay_before_start, then uses
 * x1, advanced by speed per second, as the lerp factor. Play restarts the sequence from the start
 * colour.
 */
using UnityEngine;

public class FadeColor : MonoBehaviour
{	
	public string color_name_in_shader = "_Color";
	public Color medium  = Color.yellow;
	public Color maximum = Color.black;
	public float speed 	 = 1;

	public bool  one_shot 			   = true;
	public bool  play_automatically	   = true;
	
	Time tim;
	Color v;
	
	Color minimum;
	float x1;
	public float delay_before_start;
	public float delay_in_between;
	public bool flipflop = true;
	
	float old_time;
	float old_time2;
	
	bool first_iteration_after_delay = true;
	bool paused;
	bool flipflop_state;
	

	void Start()
	{
		minimum = renderer.material.GetColor(color_name_in_shader);
		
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
	
	void Fade()
	{			
		if (old_time > delay_before_start)
		{
			if (one_shot == false)
			{
				v = Color.Lerp(minimum, maximum, Mathf.PingPong(x1, 1));
			}
			else
			{
				if (flipflop_state)
				{
					v = Color.Lerp(minimum, medium, x1);
					
					// Color.Lerp clamps its factor, so v equals medium once x1 reaches 1; with
					// speed 1 that takes about one second. After that, x1 restarts for the second
					// leg once delay_in_between has passed.
					if (v == medium)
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
						if (first_iteration_after_delay)
						{
							x1 = 0;
							first_iteration_after_delay = false;
						}
						v = Color.Lerp(medium, maximum, x1);						
					}
					else
					{
						old_time2 += Time.deltaTime;
					}
				}
			}

			renderer.material.SetColor(color_name_in_shader, v);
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
		
		Debug.Log("a "+v+" oldtime2 "+old_time2+" x1"+x1);
	}
}
