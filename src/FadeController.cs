/*
 * Fades the alpha of one shader colour on this object's material, up to max_alpha with Show or
 * down to min_alpha with Hide. Each fade starts after delay_before_start and runs at a fixed rate
 * per second. Update advances whichever direction is active, clamps at the bound, ends the fade,
 * and can then destroy the object or its parent. The time step comes from Level.game_delta_time
 * when time_from_level is set.
 */
using UnityEngine;

public class FadeController : MonoBehaviour
{	
	public string color_name_in_shader = "_Color";
	public float max_alpha = 1.0f;
	public float start_alpha = 0.0f;
	public float min_alpha   = 0.0f;
	public float speed_appear 	 = 1.0f;
	public float speed_disappear 	 = 1.0f;

	public bool  play_automatically	 = true;
	public bool  time_from_level	 = true;
	
	Color color;
	
	public float delay_before_start;
	float time_passed;
	
	public bool destroy_parent_after_fade;
	public bool destroy_object_after_fade;
	
	bool showing;
	bool hiding;
	
	void Start()
	{
		color = renderer.material.GetColor(color_name_in_shader);
		
		if(play_automatically)
		{
			// Show runs before the start alpha is written, so with play_automatically the fade
			// still begins from start_alpha.
			Show();
		}
		
		color.a = start_alpha;
		renderer.material.SetColor(color_name_in_shader, color);
	}
	
	void Update () 
	{
		float delta_time = Time.deltaTime;
		if(time_from_level)
		{
			delta_time = Level.game_delta_time;
		}

		time_passed+=delta_time;
		if(time_passed < delay_before_start)
		{
			return;
		}
		time_passed = delay_before_start + 1;	// so we only check one time for start
		
		if(showing) 
		{
			// The fade is linear: with speed_appear 1, going from 0 to a max_alpha of 1 takes
			// about one second after the delay.
			color.a += speed_appear * delta_time;			
			if(color.a > max_alpha)
			{
				color.a = max_alpha;
				showing = false;
				
				if(destroy_parent_after_fade && transform.parent != null)
					Destroy(transform.parent.gameObject);
				if(destroy_object_after_fade)
					Destroy(gameObject);				
			}			
			
			renderer.material.SetColor(color_name_in_shader, color);
		}
		
		if(hiding) 
		{
			color.a -= speed_disappear  * delta_time;			
			if(color.a < min_alpha)
			{
				color.a = min_alpha;				
				hiding = false;
				
				if(destroy_parent_after_fade && transform.parent != null)
					Destroy(transform.parent.gameObject);
				if(destroy_object_after_fade)
					Destroy(gameObject);	
				
				// The renderer is switched off only when the fade ends fully transparent and the
				// object itself, not its parent, is set to be destroyed.
				if((min_alpha == 0) && !destroy_parent_after_fade && destroy_object_after_fade) {
					renderer.enabled = false;
				}
			}			
			
			renderer.material.SetColor(color_name_in_shader, color);
		}
	}
	
	public bool IsHidding()
	{
		return (color.a == min_alpha);
	}
	
	public bool IsShowing()
	{
		return (color.a == max_alpha);
	}
	
	public void Show()
	{		
		Show(delay_before_start);
	}
	
	public void Show(float _delay)
	{
		renderer.enabled = true;
		delay_before_start = _delay;
		
		showing = true;
		hiding = false;
		time_passed = 0;
	}	
	
	public void Hide()
	{
		Hide(delay_before_start);
	}
	
	public void Hide(float _delay)
	{
		delay_before_start = _delay;
		
		showing = false;
		hiding = true;
		time_passed = 0;
	}
	
	public float CurrentAlpha
	{
		get
		{
			return color.a;
		}
	}
}
