/*
 * Pulses the renderer's "_Emission" toward emission_color and back, optionally tinting the second
 * material's "_Color" the same way. A pulse runs either while the mouse hovers or as an idle
 * "sleep" animation. Update counts game time while the mouse stays still and, after a random wait,
 * may start a sleep pulse with a chance set by block_coeff. Each pulse has two halves timed by
 * sleep_anim_time: a rise from start_color to emission_color, then a fall to standart_color. When
 * the pulse is inactive the colour eases back to standart_color. Other objects poll the state
 * through the Is... methods.
 */
using UnityEngine;

using System;          // Exception
using System.Xml;      // Xml

public class ChangeEmmisionColor : MonoBehaviourEx {

	public bool mouse_over_reaction = true;
	bool mouse_over = false;
	
	public float over_speed = 3f;

	Color start_color;
	Color current_color;
	Color standart_color;
	public Color emission_color;

	Color second_current_color;
	Color second_standart_color;
	Color second_start_color;
	public Color tint_emission_color;
	
	bool play_sleep_anim = false;
	float sleep_anim_time = 0f;
	bool sleep_anim_dir = true;
	public float sleep_anim_speed = 3f;

	float sleep_time = 0f;
	public float sleep_time_range_min = 5f;
	public float sleep_time_range_max = 15f;
	float max_sleep_time;

	bool is_visible = true;
	Vector3 last_mouse_pos;

	bool is_one_path = true;
	bool second_mat_tint = false;

	public float block_coeff = 1f;

	bool one_path = false;
	bool emission_now = false;

	bool play_sleep_anim_end = false;

	// Use this for initialization
	void Start () 
	{	
		// standart_color is the rest emission and is read once. start_color is the origin of the
		// next rise and follows the current colour while idle.
		standart_color = renderer.material.GetColor("_Emission");

		current_color = standart_color;
		start_color = standart_color;

		if(renderer.materials.Length > 1)
		{
			second_standart_color = renderer.materials[1].color;
			
			second_current_color = second_standart_color;
			second_start_color = second_standart_color;
		}

		last_mouse_pos = Input.mousePosition;
		// First idle wait, drawn between sleep_time_range_min and sleep_time_range_max.
		max_sleep_time = UnityEngine.Random.Range(sleep_time_range_min, sleep_time_range_max);
	}

	// Update is called once per frame
	void Update () 
	{
		if(Visible == true && play_sleep_anim == false)
		{
			// Idle time only builds up while the object is visible and no sleep pulse is running.
			if(last_mouse_pos == Input.mousePosition)
			{
				sleep_time += Level.game_delta_time;
			}
		}

		// Any mouse movement resets the idle timer, whether or not the object is visible.
		if(last_mouse_pos != Input.mousePosition)
		{
			sleep_time = 0f;
		}
		last_mouse_pos = Input.mousePosition;

		if (sleep_time > max_sleep_time) 
		{
			sleep_time = 0f;
			max_sleep_time = UnityEngine.Random.Range(sleep_time_range_min, sleep_time_range_max);

			// Play Sleep Anim

			if(block_coeff > 1f && UnityEngine.Random.Range(0f, block_coeff) < Mathf.Sqrt(block_coeff))
			{
				// Reached only when block_coeff > 1 and a roll between 0 and block_coeff lands
				// below its square root, so the chance is about 1/sqrt(block_coeff). For example,
				// block_coeff 4 gives 2 out of 4, or 50%. At 1 or below no sleep pulse starts.
				play_sleep_anim = true;
				sleep_anim_dir = true;
			}
		}

		float speed = over_speed;
		if(play_sleep_anim == true)
		{
			speed = sleep_anim_speed;
		}

		// A hover pulse runs only while one_path is false. With OnePath on, one_path is set after
		// a pulse completes.
		if (play_sleep_anim == true || (mouse_over_reaction == true && mouse_over == true && one_path == false)) {
			
			emission_now = true;

			// Draw OnMouseOver
			if(sleep_anim_dir == true)
			{	
				play_sleep_anim_end = false;

				// Each half takes about 1/speed seconds of game time, for example a third of a
				// second at speed 3.
				sleep_anim_time += Level.game_delta_time * speed;
				if(sleep_anim_time > 1f)
				{
					sleep_anim_time = 1f;
				}

				// Lerping between fixed endpoints makes the rise a straight fade over time rather
				// than an ease.
				current_color = Color.Lerp (start_color, emission_color, sleep_anim_time);
				renderer.material.SetColor("_Emission", current_color);

				if(second_mat_tint == true && renderer.materials.Length > 1)
				{
					second_current_color = Color.Lerp (second_start_color, tint_emission_color, sleep_anim_time);	
					renderer.materials[1].SetColor("_Color", second_current_color);
				}

				// Reaching 1 switches to the falling half and restarts its timer.
				if(sleep_anim_time >= 1f)
				{
					sleep_anim_dir = false;
					sleep_anim_time = 0f;
				}
			}
			else{
				
				sleep_anim_time += Level.game_delta_time * speed;
				if(sleep_anim_time > 1f)
				{
					sleep_anim_time = 1f;	
				}

				// The fall ends at standart_color, not at start_color, so a pulse always finishes
				// at the rest colour.
				current_color = Color.Lerp (emission_color, standart_color, sleep_anim_time);
				renderer.material.SetColor("_Emission", current_color);

				if(second_mat_tint == true && renderer.materials.Length > 1)
				{
					second_current_color = Color.Lerp (tint_emission_color, second_standart_color, sleep_anim_time);	
					renderer.materials[1].SetColor("_Color", second_current_color);
				}

				if(sleep_anim_time >= 1f)
				{
					sleep_anim_dir = true;
					if(play_sleep_anim == true)
					{
						// Marks that a sleep pulse, not a hover pulse, just ended. The flag stays
						// true until the next rise begins.
						play_sleep_anim_end = true;
					}
					play_sleep_anim = false;
					sleep_anim_time = 0f;
					
					if(is_one_path == true)
					{
						// Any completed pulse, sleep pulses included, blocks further hover pulses
						// until OnMouseExit clears the flag.
						one_path = true;
					}
				}
			}
		} 
		else 
		{
            // emission_now stays true on frames where the colour is still easing back to
            // standart_color.
            emission_now = false;
			if(current_color != standart_color)
			{
				emission_now = true;
				current_color = Color.Lerp (current_color, standart_color, Level.game_delta_time * speed);
				renderer.material.SetColor("_Emission", current_color);

				if(second_mat_tint == true && renderer.materials.Length > 1)
				{
					second_current_color = Color.Lerp (second_current_color, second_standart_color, Level.game_delta_time * speed);	
					renderer.materials[1].SetColor("_Color", second_current_color);
				}
			}

			// start_color follows the current colour, so a new rise starts from wherever the
			// fade-back stopped, with no jump.
			start_color = current_color;
			sleep_anim_dir = true;
			sleep_anim_time = 0f;
		}
	}

	private void OnMouseOver()
	{
		if(mouse_over_reaction == false) return;
		mouse_over = true;
	}

	private void OnMouseExit()
	{
		if(mouse_over_reaction == false) return;
        
		mouse_over = false;
		// Leaving clears one_path, so the next hover can pulse again.
		one_path = false;
	}

	/// <summary>
	/// Lets code without a collider on this object drive the same hover handling.
	/// </summary>
	public void OnMouseOverWithoutCollider()
	{
		OnMouseOver();
	}

	public void OnMouseExitWithoutCollider()
	{
		OnMouseExit();
	}

	/// <summary>
	/// Saves the material's emission as the next rise origin, then jumps straight to
	/// emission_color.
	/// </summary>
	public void SetCurrentColorToEmission()
	{
		start_color = renderer.material.GetColor("_Emission");
		current_color = emission_color;
		renderer.material.SetColor("_Emission", current_color);
	}

	public Color GetCurrentEmissionColor()
	{
		return current_color;
	}

	public bool IsEmissionMouseOverEnd()
	{
		if(one_path == true)
		{
			return true;
		}

		return false;
	}

	public bool OnePath
	{
		get{return is_one_path;} 
		set{is_one_path = value;}
	}

	public bool IsEmissionNow()
	{
		return emission_now;
	}

	public bool IsEmissionTrue()
	{
		return play_sleep_anim_end;
	}

	public bool IsStandartTrue()
	{	
		if(standart_color == current_color)
		{
			return true;
		}
		
		return false;
	}

	public Renderer GetRenderer()
	{	
		return renderer;
	}

	public bool Visible
	{
		get{return is_visible;} 
		// Showing restores alpha 1 only on material slots 0, 3 and 4. Hiding zeroes alpha on every
		// slot.
		set
		{
			if(value == true)
			{
				SetAlphaForMaterial(renderer.material, 1f);

				if(renderer.materials.Length > 3)
				{
					SetAlphaForMaterial(renderer.materials[3], 1f);
				}

				if(renderer.materials.Length > 4)
				{
					SetAlphaForMaterial(renderer.materials[4], 1f);
				}
			}
			else
			{
				for(int i = 0;i < renderer.materials.Length;i++)
				{
					SetAlphaForMaterial(renderer.materials[i], 0f);
				}
			}

			is_visible = value;
		}
	}

	void SetAlphaForMaterial(Material mat, float alpha)
	{
		Color col = mat.GetColor("_Color");
		col.a = alpha;

		mat.SetColor("_Color", col);
	}

	public void SetAlphaForMaterial(int index, float alpha)
	{
		// Indices outside the materials array are ignored.
		if(index >= 0 && index < renderer.materials.Length)
		{
			SetAlphaForMaterial(renderer.materials[index], alpha);
		}
	}

	public void SetSecondMaterialTint(bool value)
	{	
		second_mat_tint = value;
	}
}
