/*
 * Moves a camera rig across the ground plane when the mouse reaches an enabled screen edge. Each
 * LateUpdate it pushes a target point along or across the rig's yaw and eases the real position
 * toward that target. Pressing space, or a delayed call through WaitAndCheckSpace, instead
 * retargets onto mouse_plane under the hero. Nothing moves until SetScrollable(true) is called,
 * because is_scrollable starts false.
 */
using UnityEngine;
using System.Collections;

public class MouseMapScroll2 : MonoBehaviour
{
    /// <summary>
    /// Each value is the length of a per-frame step, not a rate. scrollSpeedX scales the sine (x)
    /// part of the yaw direction and scrollSpeedY scales the cosine (z) part.
    /// </summary>
    public float scrollSpeedX = 400;
    public float scrollSpeedY = 400;	
	
	public bool is_enabled = true;
	
	private float mx;
	private float my;
	
	private float mrot_y;
	
	private float deltapos_x;
	private float deltapos_z;
	
	private float current_position_x;
	private float wanted_position_x;
	
	private float current_position_z;
	private float wanted_position_z;
	
	/// <summary>
	/// This value is multiplied by Level.game_delta_time to give the Lerp fraction. At 2 with a
	/// delta of 0.02, the rig closes 4% of the gap each frame; a product of 1 or more snaps it to
	/// the target.
	/// </summary>
	public float scroll_damping = 2.0f;
	
	public bool top_scrolling_enabled = true;
	public bool bottom_scrolling_enabled = true;
	public bool left_scrolling_enabled = false;
	public bool right_scrolling_enabled = false;
	
	public float level_start_scroll_limit = -75;
	public float level_end_scroll_limit = 300;
	
	private Transform center_target;
	
	public Transform mouse_plane;
	
	private bool is_scrollable;
	
	void Start ()
	{		
		ResetScroll();
	}
	/// <summary>
	/// Stops only a WaitAndCheckSpace that was started by name. It then sets the current position,
	/// the wanted position and the rig all to 300,300 at the same height, so the easing has no gap
	/// left to close.
	/// </summary>
	public void ResetScroll()
	{
		StopCoroutine("WaitAndCheckSpace");
		
		current_position_x = 300.0f;
		wanted_position_x = current_position_x;
		
		current_position_z = 300.0f;
		wanted_position_z = current_position_z;
		
		transform.position = new Vector3(current_position_x,transform.position.y,current_position_z);
			
	}
	void LateUpdate ()
	{
		CheckSpace();
	}
	
	public IEnumerator WaitAndCheckSpace(float _time, bool _press)
	{
		yield return new WaitForSeconds(_time);
		CheckSpace(_press);				
	}
	void SetScrollable(bool boobs)
	{
		is_scrollable = boobs;
	}
	
	void CheckSpace(bool _press = false)
	{		
		
		if(!is_scrollable) return;
		
		if(is_enabled == true)
		{
			mx = Input.mousePosition.x;
			my = Input.mousePosition.y;			
						
			mrot_y = transform.eulerAngles.y;
			if(left_scrolling_enabled==true)
			{
			if(mx < 0)
			{				
				// At a yaw of 90 degrees, sin is 1 and cos is 0. With a speed of 400, the side
				// edges shift z by 400 and the top and bottom edges shift x by 400.
				deltapos_x = Mathf.Sin(mrot_y*Mathf.Deg2Rad)*scrollSpeedX;
				deltapos_z = Mathf.Cos(mrot_y*Mathf.Deg2Rad)*scrollSpeedY;																
				
				wanted_position_x = transform.position.x-deltapos_z;
				wanted_position_z = transform.position.z+deltapos_x;
			}
			}
			if(right_scrolling_enabled==true)
			{
			if(mx > Screen.width-1)
			{
				deltapos_x = Mathf.Sin(mrot_y*Mathf.Deg2Rad)*scrollSpeedX;
				deltapos_z = Mathf.Cos(mrot_y*Mathf.Deg2Rad)*scrollSpeedY;
				
				wanted_position_x = transform.position.x + deltapos_z;
				wanted_position_z = transform.position.z - deltapos_x;
			}
			}
			if(bottom_scrolling_enabled==true)
			{
			if(my < 5)
			{				
				deltapos_x = Mathf.Sin(mrot_y*Mathf.Deg2Rad)*scrollSpeedX;
				deltapos_z = Mathf.Cos(mrot_y*Mathf.Deg2Rad)*scrollSpeedY;
				
				wanted_position_x = transform.position.x - deltapos_x;
				wanted_position_z = transform.position.z - deltapos_z;
			}
			}
			if(top_scrolling_enabled==true)
			{
			if(my > Screen.height-1)
			{
				deltapos_x = Mathf.Sin(mrot_y*Mathf.Deg2Rad)*scrollSpeedX;
				deltapos_z = Mathf.Cos(mrot_y*Mathf.Deg2Rad)*scrollSpeedY;
				
				wanted_position_x = transform.position.x + deltapos_x;
				wanted_position_z = transform.position.z + deltapos_z;
			}
			}
			// A delayed call sets _press, which skips the key test, so it retargets without a
			// fresh space press.
			if((!_press && Input.GetKeyDown("space"))||_press)
			{
				if(mouse_plane!=null)				
				{	
					if(level_start_scroll_limit!=-75||
						level_end_scroll_limit!=300)
					{
					if(Input.mousePosition.y < Camera.main.pixelRect.yMax-5.0f)
					if(Input.mousePosition.y > Camera.main.pixelRect.y+5.0f)
					{			
						Vector3 mouse_pos = Camera.main.WorldToScreenPoint(Level.hero_script.transform.position);
						mouse_pos.x = Screen.width*0.5f;						
						
						Ray mouseRay = Camera.main.ScreenPointToRay(new Vector3(mouse_pos.x,mouse_pos.y,1000.0f));				
						RaycastHit plane_hit_pos = new RaycastHit();
						
						// Only mouse_plane's own collider is tested, up to 1000 units. A miss
						// leaves any edge-scroll target as it was.
						if(mouse_plane.collider.Raycast(mouseRay, out plane_hit_pos, 1000.0f))
						{							
							// The hit point is offset by 300 on both axes, the same value
							// ResetScroll starts from.
							wanted_position_x = plane_hit_pos.point.x+300.0f;
							wanted_position_z = plane_hit_pos.point.z+300.0f;
						}
					}
					}
				}
			}
			
			if(wanted_position_x > level_start_scroll_limit)
			{
				wanted_position_x = level_start_scroll_limit;
				wanted_position_z = level_start_scroll_limit;
			}
			
			if(wanted_position_x < level_end_scroll_limit)
			{
				wanted_position_x = level_end_scroll_limit;
				wanted_position_z = level_end_scroll_limit;
			}
			
			
			
			current_position_x = Mathf.Lerp(current_position_x, wanted_position_x, scroll_damping * Level.game_delta_time);
			current_position_z = Mathf.Lerp(current_position_z, wanted_position_z, scroll_damping * Level.game_delta_time);
			
			transform.position = new Vector3(current_position_x,transform.position.y,current_position_z);
		}			
	}
	
	/// <summary>
	/// Tests two 2D segments for a proper crossing. Each segment is written as a line a*x+b*y+d=0,
	/// and the other segment's endpoints must give results of opposite sign. Touching or collinear
	/// segments return false because both products must be strictly negative.
	/// </summary>
	bool CheckIntersection(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2, out Vector2 intersection)
    {
        intersection = Vector2.zero;
 			
        Vector2 v1 = end1 - start1;
        Vector2 v2 = end2 - start2;
        
        float a1 = -v1.y;
        float b1 = v1.x;
        float d1 = -(a1 * start1.x + b1 * start1.y);
		
        float a2 = -v2.y;
        float b2 = v2.x;
        float d2 = -(a2 * start2.x + b2 * start2.y);
        
        float seg1_line2_start = a2 * start1.x + b2 * start1.y + d2;
        float seg1_line2_end = a2 * end1.x + b2 * end1.y + d2;

        float seg2_line1_start = a1 * start2.x + b1 * start2.y + d1;
        float seg2_line1_end = a1 * end2.x + b1 * end2.y + d1;
 
        if (seg1_line2_start * seg1_line2_end < 0 && seg2_line1_start * seg2_line1_end < 0)
        {
            // u is the fraction along segment 1. For (0,0)-(2,0) against (1,-1)-(1,1), the
            // endpoint values are 2 and -2, so u = 2/4 = 0.5 and the intersection is (1,0).
            float u = seg1_line2_start / (seg1_line2_start - seg1_line2_end);
            intersection = start1 + u * v1;
 
            return true;
        }
        else
        {
            return false;
        }
    }
	
}
