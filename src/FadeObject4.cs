/*
 * Fades the alpha of a named color property on this object's material. Update calls Fade each
 * frame unless paused; Fade waits delay_before_start, rises from minimum to maximum, waits
 * delay_in_between, then falls, and repeats from the first wait unless one_shot is set. Progress
 * x1 grows by speed times frame time, so speed 1 takes about a second per direction while speed
 * 100 at 60 fps finishes in one frame.
 */
using UnityEngine;

public class FadeObject4 : MonoBehaviour {
	
	public string color_name_in_shader = "_Color";
	
	public float minimum = 0f;
	
	public float maximum = 1f;
	
	public float speed = 100f;
	
	public bool one_shot = true;
	
	public bool flipflop = true;
	
	public bool play_automatically = true;
	
	public float delay_before_start = 0;
	
	public float delay_in_between = 0;
	
	private Time tim;
	
	private float old_time = 0 ;
	
	private float old_time2 = 0 ;
	
	private bool first_iteration_after_delay = true;
	
	private bool paused;
	
	private bool flipflop_state;
	
	private Color fade_c;
	
	private float x1 = 0;
	
	public float GetFadeCA()
	{
		return fade_c.a;
	}
	
	void Start(){
		
		fade_c = renderer.material.GetColor(color_name_in_shader);
		old_time = 0;
		
		if( !play_automatically )
		{
			Pause();
		}
		else
		{
			fade_c.a = minimum;
		
			flipflop_state = flipflop;
		}
		
		
		// This runs whatever play_automatically is, so the starting alpha is minimum when flipflop
		// is set, which starts with a rise, and maximum otherwise, which starts with a fall.
		if( flipflop )
			fade_c.a = minimum;
		else
			fade_c.a = maximum;
		
		renderer.material.SetColor(color_name_in_shader, fade_c);
	}
	
	public void Play () 
	{
		x1 = 0;
		flipflop_state = flipflop;
		old_time = 0;
		
		paused = false;
	}
	
	public void Pause ()
	{
		paused = true;
	}
	
	
	public bool IsMinimum()
	{
		return(fade_c.a == minimum);
	}
	
	
	public bool IsMaximum()
	{
		return(fade_c.a == maximum);
	}
	
	/// <summary>
	/// Only stores settings; no running state is reset, and the values take effect when Start or
	/// later Fade calls read them.
	/// </summary>
	public void InitFade(
				 string color_name,
				 float min,
				 float max,
				 float speed,
				 bool one_shot,
				 bool flipflop,
				 float delay_before_start,
				 float delay_in_between,
				 bool autorun)
	{
		color_name_in_shader = color_name;
		minimum = min;
		maximum = max;
		this.speed = speed;
		this.one_shot = one_shot;
		this.flipflop = flipflop;
		this.delay_before_start = delay_before_start;
		this.delay_in_between = delay_in_between;
		play_automatically = autorun;
	}
	
	
	private void Fade(){
		if( old_time > delay_before_start )
		{
			if(flipflop_state)
			{
				
				fade_c.a = Mathf.Lerp(minimum, maximum, x1);
				if(fade_c.a == maximum)
				{
					flipflop_state = false;
					first_iteration_after_delay = true;
					x1 = 0f;

					
					old_time2 = 0;
				}
			} //end flipflopstate
			else if(old_time2 > delay_in_between)
			{
				// x1 keeps growing during the in-between wait, so it is reset here before the fall
				// begins.
				if(first_iteration_after_delay)
				{
					x1 = 0;
					first_iteration_after_delay = false;
				}
					
								
				fade_c.a = Mathf.Lerp(maximum, minimum, x1);
				// With one_shot the alpha stays at minimum and is rewritten every frame.
				if(fade_c.a == minimum && !one_shot)
				{
					flipflop_state = true;
					old_time = 0;
					x1 = 0;
				}
			}
			else old_time2 += Time.deltaTime;
			
			renderer.material.SetColor(color_name_in_shader, fade_c);
			
			x1 += speed * Time.deltaTime;
		}
		else old_time += Time.deltaTime;
   }
	
	/// <summary>
	/// Changes only the cached color; the material gets it on the next Fade call past the start
	/// delay.
	/// </summary>
	public void ResetToMinimum()
	{
		fade_c.a = minimum;
	}
	
	public void ResetToMaximum()
	{
		fade_c.a = maximum;
	}
	
	
	void Update() {
		if(!paused) Fade();
	}
}
