/*
 * Fades the alpha of one shader colour on this object's material, timed by Level.game_delta_time.
 * In one-shot mode it rises from minimum to maximum, falls back to minimum, pauses, and can
 * destroy the object or its parent. Otherwise it ping-pongs from maximum toward minimum without
 * end. CheckEndAndSetMinMaxSpeed queues new bounds and a new speed, which Update applies, pausing,
 * once the alpha is back at minimum.
 */
using UnityEngine;

public class FadeObject : MonoBehaviourEx
{	
	public string color_name_in_shader = "_Color";
	public float maximum = 1.0f;
	public float speed 	 = 100;

	public bool  one_shot 			   = true;
	public bool  flipflop 			   = true;
	public bool  play_automatically	   = true;

	public bool destroy_parent_after_fade = false;
	public bool destroy_object_after_fade = false;

	Time tim;
	Color fade_c;

	public float minimum;
	float x1;
	public float delay_before_start;
		
	float old_time;
	
	bool paused;	
	bool flipflop_state;

	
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
			// With flipflop off, the one-shot fade starts at maximum and runs only the falling
			// leg.
			if (flipflop == false)
			{
				fade_c.a = maximum;
				renderer.material.SetColor(color_name_in_shader, fade_c);
			}
			else
			{
				fade_c.a = minimum;
				renderer.material.SetColor(color_name_in_shader, fade_c);
			}
			
			flipflop_state = flipflop;
		}
	}
	
	void Update () 
	{			
		if (paused == false)
		{
			Fade();
			// This runs after Fade, so the check compares this frame's alpha with the old minimum.
			// Play is needed to run again with the new values.
			if (check_end_and_set_min_max && IsMinimum()) {
				check_end_and_set_min_max = false;
				minimum = next_min;
				maximum = next_max;
				speed = next_speed;
				Pause();
			}
		}
	}
	
	public void SetFadeToMaximum()
	{
		fade_c = renderer.material.GetColor(color_name_in_shader);
		
		fade_c.a = maximum;
		renderer.material.SetColor(color_name_in_shader, fade_c);
	}
	
	public void Play()
	{		
				x1 = 0;				
				flipflop_state = flipflop;
				
				old_time = 0;
				paused   = false;
	}
	
	public bool IsPlaying() {
		return !paused;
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
	
	public float CurrentAlpha
	{
		get
		{
			return fade_c.a;
		}
		set
		{
			// Rereads the material colour so the setter keeps the current RGB and changes only the
			// alpha.
			fade_c = renderer.material.GetColor(color_name_in_shader);
			fade_c.a = value;
			renderer.material.SetColor(color_name_in_shader, fade_c);
		}
	}
	
	void Fade()
	{			
		if (old_time > delay_before_start)
		{
			if (one_shot == false)
			{
				fade_c.a = Mathf.Lerp(maximum, minimum, Mathf.PingPong(x1, 1));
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
					}
				}
				else
				{
					fade_c.a = Mathf.Lerp(maximum, minimum, x1);
					
					if (fade_c.a == minimum)
					{
						paused = true;
						
						if(destroy_parent_after_fade && transform.parent != null)
							Destroy(transform.parent.gameObject);
						if(destroy_object_after_fade)
							Destroy(gameObject);						
					}
				}
			}
			
			renderer.material.SetColor(color_name_in_shader, fade_c);
			// With the default speed 100 and a 60 fps frame, x1 goes from 0 to about 1.7 in one
			// step, so each one-shot leg ends on its second frame.
			x1 += speed * Level.game_delta_time;
		}
		else
		{
			old_time += Level.game_delta_time;
		}
	}

	bool check_end_and_set_min_max;
	float next_min;
	float next_max;
	float next_speed;
	public void CheckEndAndSetMinMaxSpeed(float min, float max, float _speed) {
		check_end_and_set_min_max = true;
		next_min = min;
		next_max = max;
		next_speed = _speed; 
	}	
}
