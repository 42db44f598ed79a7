/*
 * Swaps a renderer's materials to match the direction an object moves and whether it is
 * accelerating. When automatic_change is on, Update compares the position with last frame's. A
 * change in z alone sets Direction 0, a change in x alone sets Direction 1, and a change in both
 * picks a turn clip from last_dir and the signs of the change, then sets Direction 2. Update also
 * sets the AnimatedTexture reverse flag and the AnimationControl clip. The Direction and
 * Acceleration setters choose curr_mat, curr_mat_2 and curr_mat_3, assign slot 0, copy shader and
 * properties into the higher slots, and restart the texture animation. Start must run before
 * either setter so the saved materials exist.
 */
using UnityEngine;

using System;          // Exception
using System.Xml;      // Xml

public class ChangeMaterial : BaseObj {

	int direction = 0;

	public bool automatic_change = true;

	public Material mat_rotate;
	public Material mat_acceleration_l2r;
	public Material mat_acceleration_r2l;

	public Material mat_rotate_liquid;
	public Material mat_acceleration_l2r_liquid;
	public Material mat_acceleration_r2l_liquid;

	public Material mat_rotate_liquid_2;

	private Material standart_mat;
	private Material standart_mat_2;
	private Material standart_mat_3;

	private Material curr_mat;
	private Material curr_mat_2;
	private Material curr_mat_3;

	private bool acceleration = false;

	private Vector3 last_pos;
	private int last_dir = 0;

	private AnimationControl anim_control;
	private AnimatedTexture anim_tex;

	public bool Acceleration
	{
		get{return acceleration;} 
		// Does nothing when the value is unchanged. While Direction is 2 it only stores the flag,
		// and the new materials show up at the next Direction change.
		set
		{
			if(acceleration == value) return;

			acceleration = value;

			if (Direction != 2) 
			{
				// last_dir 1 (movement along x) uses the right-to-left acceleration set. last_dir
				// 0 uses the left-to-right set.
				if(last_dir == 1)
				{
					if(acceleration == true)
					{
						curr_mat = mat_acceleration_r2l;

						// Liquid materials are optional. When one is null, curr_mat_2 keeps
						// whatever it held before.
						if(mat_acceleration_r2l_liquid != null)
						{
							curr_mat_2 = mat_acceleration_r2l_liquid;
						}

					}
					else
					{
						curr_mat = standart_mat;
						
						if(standart_mat_2 != null)
						{
							curr_mat_2 = standart_mat_2;
						}

						if(standart_mat_3 != null)
						{
							curr_mat_3 = standart_mat_3;
						}
					}
				}

				if(last_dir == 0)
				{
					if(acceleration == true)
					{
						curr_mat = mat_acceleration_l2r;

						if(mat_acceleration_l2r_liquid != null)
						{
							curr_mat_2 = mat_acceleration_l2r_liquid;
						}
					}
					else
					{
						curr_mat = standart_mat;
						
						if(standart_mat_2 != null)
						{
							curr_mat_2 = standart_mat_2;
						}

						if(standart_mat_3 != null)
						{
							curr_mat_3 = standart_mat_3;
						}
					}
				}

				renderer.material = curr_mat;
				
				// Only slot 1 is refreshed here, so slot 2 keeps its current look.
				if(renderer.materials.Length > 1)
				{
					// The slot's material is rewritten in place with the chosen shader and
					// properties rather than replaced.
					renderer.materials[1].shader = curr_mat_2.shader;
					renderer.materials[1].CopyPropertiesFromMaterial(curr_mat_2);
				}
				
				if(anim_tex != null)
				{
					anim_tex.Play();
				}
			}
		}
	}

	public int Direction
	{
		get{return direction;} 
		// 1 means movement along x and 2 means a turn. Any other value is handled as 0 and records
		// last_dir 0.
		set
		{
			if(direction == value) return;

			direction = value;

			if(value == 1)
			{
				if(acceleration == true)
				{
					curr_mat = mat_acceleration_r2l;

					if(mat_acceleration_r2l_liquid != null)
					{
						curr_mat_2 = mat_acceleration_r2l_liquid;
					}

				}
				else
				{
					curr_mat = standart_mat;
					
					if(standart_mat_2 != null)
					{
						curr_mat_2 = standart_mat_2;
					}

					if(standart_mat_3 != null)
					{
						curr_mat_3 = standart_mat_3;
					}
				}
				
				last_dir = 1;
			}
			else if(value == 2 && mat_rotate != null)
			{
				// Reached only when mat_rotate is set. A value of 2 without mat_rotate falls to
				// the last branch and uses the direction-0 materials. last_dir is not touched
				// here, so it still holds the previous straight direction.
				curr_mat = mat_rotate;

				if(mat_rotate_liquid != null)
				{
					curr_mat_2 = mat_rotate_liquid;
				}

				if(mat_rotate_liquid_2 != null)
				{
					curr_mat_3 = mat_rotate_liquid_2;
				}
			}
			else
			{
				if(acceleration == true)
				{
					curr_mat = mat_acceleration_l2r;

					if(mat_acceleration_l2r_liquid != null)
					{
						curr_mat_2 = mat_acceleration_l2r_liquid;
					}
				}
				else
				{
					curr_mat = standart_mat;

					if(standart_mat_2 != null)
					{
						curr_mat_2 = standart_mat_2;
					}

					if(standart_mat_3 != null)
					{
						curr_mat_3 = standart_mat_3;
					}
				}

				last_dir = 0;
			}

			renderer.material = curr_mat;
			if(renderer.materials.Length > 1)
			{
				renderer.materials[1].shader = curr_mat_2.shader;
				renderer.materials[1].CopyPropertiesFromMaterial(curr_mat_2);

				// Slot 2 needs curr_mat_3, which Start fills with a copy whenever there are three
				// or more slots.
				if(renderer.materials.Length > 2)
				{
					renderer.materials[2].shader = curr_mat_3.shader;
					renderer.materials[2].CopyPropertiesFromMaterial(curr_mat_3);
				}
			}

			if(anim_tex != null)
			{
				anim_tex.Play();
			}
		}
	}

	void Start () 
	{	
		anim_control = (AnimationControl)GetComponent(typeof(AnimationControl));	
		anim_tex = (AnimatedTexture)GetComponent(typeof(AnimatedTexture));

		// Cached after reading renderer.material, which is this object's own instance, so
		// switching back restores it. Slots 2 and 3 are rewritten in place, so their looks are
		// kept as copies.
		standart_mat = renderer.material;

		if(renderer.materials.Length > 1)
		{
			standart_mat_2 = new Material(renderer.materials[1]);
			curr_mat_2 = standart_mat_2;

			if(renderer.materials.Length > 2)
			{
				standart_mat_3 = new Material(renderer.materials[2]);
				curr_mat_3 = standart_mat_3;
			}
		}

		curr_mat = standart_mat;

		// Baseline for movement detection, so the first Update sees no motion.
		last_pos = transform.position;
	}
	
	void Update () 
	{
		if(automatic_change == true)
		{
			// Exact float comparisons: this branch needs x to be exactly unchanged. For example, z
			// going from 10 to 12 with x fixed gives a forward clip 1 and Direction 0.
			if(Mathf.Abs(transform.position.z - last_pos.z) > 0f && transform.position.x == last_pos.x)
			{
				if(transform.position.z - last_pos.z > 0f)
				{ 	
					anim_tex.reverse = false;
				}
				else
				{
					anim_tex.reverse = true;
				}

				anim_control.SetAnimation(1);
				Direction = 0;
			}
			else if(Mathf.Abs(transform.position.x - last_pos.x) > 0f && transform.position.z == last_pos.z)
			{
				if(transform.position.x - last_pos.x > 0f)
				{ 	
					anim_tex.reverse = false;
				}
				else
				{
					anim_tex.reverse = true;
				}

				anim_control.SetAnimation(1);
				Direction = 1;
			}
			else if(transform.position.x == last_pos.x && transform.position.z == last_pos.z)
			{
			}
			else
			{
				// Here x and z both changed, and the eight cases cover every sign pair for both
				// values of last_dir. For example, last_dir 1 with x rising and z falling plays
				// clip 2 reversed.
				if (last_dir == 1 && transform.position.x - last_pos.x > 0f && transform.position.z - last_pos.z < 0f)
				{
					anim_tex.reverse = true; 
					anim_control.SetAnimation(2);
				}
				else if(last_dir == 0 && transform.position.x - last_pos.x < 0f && transform.position.z - last_pos.z > 0f)
				{
					anim_tex.reverse = false; 
					anim_control.SetAnimation(2);
				}
				else if(last_dir == 0 && transform.position.x - last_pos.x > 0f && transform.position.z - last_pos.z > 0f)
				{
					anim_tex.reverse = true; 
					anim_control.SetAnimation(3);
				}
				else if(last_dir == 1 && transform.position.x - last_pos.x < 0f && transform.position.z - last_pos.z < 0f)
				{
					anim_tex.reverse = false; 
					anim_control.SetAnimation(3);
				}			
				else if(last_dir == 1 && transform.position.x - last_pos.x > 0f && transform.position.z - last_pos.z > 0f)
				{
					anim_tex.reverse = false; 
					anim_control.SetAnimation(4);
				}
				else if(last_dir == 0 && transform.position.x - last_pos.x < 0f && transform.position.z - last_pos.z < 0f)
				{
					anim_tex.reverse = true; 
					anim_control.SetAnimation(4);
				}
				else if(last_dir == 0 && transform.position.x - last_pos.x > 0f && transform.position.z - last_pos.z < 0f)
				{
					anim_tex.reverse = false; 
					anim_control.SetAnimation(5);
				}
				else if(last_dir == 1 && transform.position.x - last_pos.x < 0f && transform.position.z - last_pos.z > 0f)
				{
					anim_tex.reverse = true; 
					anim_control.SetAnimation(5);
				}
				
				// Setting Direction 2 leaves last_dir alone, so consecutive diagonal frames keep
				// referring to the last straight direction.
				Direction = 2;
			}

			// The baseline is only updated while automatic_change is on. After it is re-enabled,
			// the first frame compares against the old position.
			last_pos = transform.position;
		}
	}
}
