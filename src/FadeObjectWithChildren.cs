/*
 * Fades the alpha of one shader colour across the renderers of this object and its children,
 * keeping each renderer's own RGB while giving all of them one shared alpha. Start caches each
 * renderer's colour. Fade waits delay_before_start, then in one-shot mode rises from minimum to
 * maximum, waits delay_in_between, falls, and pauses at minimum. Otherwise it ping-pongs from
 * maximum toward minimum.
 */
using UnityEngine;

public class FadeObjectWithChildren : MonoBehaviour
{	
	Component[] component_renderers_in_children;

	Renderer[] renderers_in_children;
	int renderers_count;

	public string color_name_in_shader = "_Color";
	public float maximum = 1.0f;
	public float speed 	 = 100;
	
	public bool  one_shot 			   = true;
	public bool  flipflop 			   = true;
	public bool  play_automatically	   = true;
	
	Time tim;
	public Color[] fade_c;
	
	public float minimum;
	float x1;
	public float delay_before_start;
	public float delay_in_between;
	
	float old_time;
	float old_time2;
	
	bool first_iteration_after_delay = true;
	bool paused;	
	bool flipflop_state;
	
	float alpha_value;
	
	public bool mega_flag;
	
	void Start()
	{
		// GetComponentsInChildren also returns a renderer on this object itself.
		component_renderers_in_children = gameObject.GetComponentsInChildren(typeof(Renderer));
		renderers_count = component_renderers_in_children.Length;
		renderers_in_children = new Renderer[renderers_count];
		for (int i = 0; i < renderers_count; i++)
		{renderers_in_children[i] = component_renderers_in_children[i] as Renderer;}
		
		// fade_c[] initialization
		fade_c = new Color[renderers_count];
		for (int i = 0; i < renderers_count; i++)
			fade_c[i] = renderers_in_children[i].material.GetColor(color_name_in_shader);
		
		old_time = 0;
		
		if(play_automatically == false)
		{
			Pause();
		}
		else
		{
			for (int i = 0; i < renderers_count; i++) 
			{
				fade_c[i].a = minimum;
			}
			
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
	/// Reads only the first renderer's colour; with no renderers fade_c is empty and this index
	/// throws.
	/// </summary>
	public bool IsMinimum()
	{
		return (fade_c[0].a == minimum);
	}
	
	public bool IsMaximum()
	{
		return (fade_c[0].a == maximum);
	}
	
	void Fade()
	{			
		if (old_time > delay_before_start)
		{
			if (one_shot == false)
			{
				alpha_value = Mathf.Lerp(maximum, minimum, Mathf.PingPong(x1, 1));
				for (int i = 0; i < renderers_count; i++)
				{
					fade_c[i].a = alpha_value;
				}
			}
			else
			{		
				if (flipflop_state)
				{
					alpha_value = Mathf.Lerp(minimum, maximum, x1);
					for (int i = 0; i < renderers_count; i++) 
					{
						fade_c[i].a = alpha_value;
					}
					
					if (alpha_value == maximum)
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
						if (first_iteration_after_delay)
						{
							x1 = 0;
							first_iteration_after_delay = false;
						}
						alpha_value = Mathf.Lerp(maximum, minimum, x1);
						
						for (int i = 0; i < renderers_count; i++) 
						{
							// During the fall, renderers on objects named H or P keep their alpha
							// when mega_flag is set and are set to alpha 0 when it is not. All
							// other renderers follow alpha_value.
							if ( mega_flag ){
								if ( renderers_in_children[i].gameObject.name != "H" && renderers_in_children[i].gameObject.name != "P" ){
									fade_c[i].a = alpha_value;
								}
							}
							else{
								if (renderers_in_children[i].gameObject.name == "H" || renderers_in_children[i].gameObject.name == "P") {fade_c[i].a = 0;}
								else {fade_c[i].a = alpha_value;}
							}
						}

						// Lerp clamps x1, so alpha_value settles on minimum once x1 reaches 1; the
						// component then stays paused until Play.
						if (Mathf.Approximately(alpha_value, minimum))
						{
							Pause();
						}
					}
					else
					{
						old_time2 += Time.deltaTime;
					}
				}
			}
			
			// Writes to every renderer each frame after the delay, including during the wait
			// between legs.
			for (int i = 0; i < renderers_count; i++)
			{
				renderers_in_children[i].material.SetColor(color_name_in_shader, fade_c[i]);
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
