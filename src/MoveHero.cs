/*
 * Keeps the hero's animation and material in step with Level.hero_script.move_direction. While
 * automatic_change is on, Update compares each direction from 1 to 8 with the AnimationControl's
 * current animation. On a mismatch it sets that animation and assigns Direction. Directions 5 to 8
 * switch to mat_rotate and choose a forward or reversed texture animation from last_dir, the
 * direction held before the turn; directions 1 to 4 restore the original material. Start caches
 * the components and that material, then runs Update once so the first frame already shows the
 * right state.
 */
using UnityEngine;

public class MoveHero : MonoBehaviour {
	
	public Material mat_rotate;
	Material standart_mat;
	Material curr_mat;
	
	AnimationControl anim_control;
	AnimatedTexture anim_tex;
	
	/// <summary>
	/// Starts at 1, so assigning 1 first returns early and leaves the material untouched.
	/// </summary>
	int direction = 1;
	public int Direction {
		get {
			return direction;	
		}
		set{
			if(direction == value) return;
			
			direction = value;
			
			// When mat_rotate is null, directions 5 to 8 take the else branch and use the standard
			// material.
			if(value >= 5 && value <= 8 && mat_rotate != null)
			{
				curr_mat = mat_rotate;
				// Entering 5 from 1 records last_dir as 2, and entering 8 from 1 records it as 4;
				// other turns leave last_dir as it was.
				if(last_dir == 1 && value  == 5)
					last_dir  = 2;
				if(last_dir == 1 && value  == 8)
					last_dir  = 4;
			}
			else
			{
				// In this branch last_dir follows the new direction, including 5 to 8 when
				// mat_rotate is null.
				curr_mat = standart_mat;
				last_dir = value;
			}
			
			renderer.material = curr_mat;
			
			if(anim_tex != null)
			{	
				// For 5 to 8 the reverse flag chosen in Update just before the assignment is kept,
				// and Play restarts the animation with it.
				if(value >= 1 && value <= 4)
				{
					anim_tex.reverse = false;
					last_dir  = value;
				}
				
				anim_tex.Play();
			}
		}
	}
	
	public bool automatic_change = true;
	
	// Use this for initialization
	void Start () {
		anim_control = (AnimationControl)GetComponent(typeof(AnimationControl));
		anim_tex = (AnimatedTexture)GetComponent(typeof(AnimatedTexture));
		
		GameObject game = GameObject.Find("Game");
		
		standart_mat = renderer.material;
		curr_mat = standart_mat;
		
		// Applies the current move_direction immediately instead of waiting for the first frame.
		Update();
	}
	
	int last_dir = 1;
	// Update is called once per frame
	void Update () {
		if(automatic_change)
		{
			// Directions outside 1 to 8 match no case and change nothing.
			switch(Level.hero_script.move_direction)
			{
			case 1:
				if(anim_control.GetAnimationNum() != 1)
				{
					anim_control.SetAnimation(1);
					Direction = 1;
				}
				break;
			case 2:
				if(anim_control.GetAnimationNum() != 2)
				{
					anim_control.SetAnimation(2);
					Direction = 2;
				}
				break;
			case 3:
				if(anim_control.GetAnimationNum() != 3)
				{
					anim_control.SetAnimation(3);
					Direction = 3;
				}
				break;                
			case 4:
				if(anim_control.GetAnimationNum() != 4)
				{
					anim_control.SetAnimation(4);
					Direction = 4;
				}
				break;   
			case 5:	
				if(anim_control.GetAnimationNum() != 5)
				{
					// The turning cases differ: 5 runs forward only after 1, 6 runs reversed only
					// after 3, 7 runs reversed only after 4, and 8 runs forward only after 4.
					if(last_dir == 1)
					{
						if(anim_tex != null) anim_tex.reverse = false;
						anim_control.SetAnimation(5);
						Direction = 5;					
					}
					else {
						if(anim_tex != null) anim_tex.reverse = true;
						anim_control.SetAnimation(5);
						Direction = 5;						
					}
				}
				break;				
			case 6:					
				if(anim_control.GetAnimationNum() != 6)
				{
					if(last_dir == 3)
					{
						if(anim_tex != null) anim_tex.reverse = true;
						anim_control.SetAnimation(6);
						Direction = 6;
					}
					else {
						if(anim_tex != null) anim_tex.reverse = false;
						anim_control.SetAnimation(6);
						Direction = 6;
					}
				}
				break;				
			case 7:	
				if(anim_control.GetAnimationNum() != 7)
				{
					if(last_dir == 4)
					{
						if(anim_tex != null) anim_tex.reverse = true;
						anim_control.SetAnimation(7);
						Direction = 7;
					}
					else {
						if(anim_tex != null) anim_tex.reverse = false;
						anim_control.SetAnimation(7);
						Direction = 7;
					}
				}
				break;				
			case 8:
				if(anim_control.GetAnimationNum() != 8)
				{
					if(last_dir == 4)
					{
						if(anim_tex != null) anim_tex.reverse = false;
						anim_control.SetAnimation(8);
						Direction = 8;
					}
					else {
						if(anim_tex != null) anim_tex.reverse = true;
						anim_control.SetAnimation(8);
						Direction = 8;
					}
				}
				break;				
			}
		}
	}
}
