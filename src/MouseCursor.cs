/*
 * Tracks the mouse over a target camera and keeps the cursor texture selected through CursorID.
 * IDs 1 to 4 are animated frame strips advanced by AnimateCursor, while 0, 5 and 6 are static.
 * Update does nothing until target_camera is non-null and is_enabled is true. In the
 * GameSettings.FlagHQ mode it hides the system cursor, updates scaling, advances the animation and
 * applies any queued cursor change; otherwise it shows the system cursor. Either way MoveMouse
 * then reads the camera viewport and swaps in the scroll icons when the pointer touches the top or
 * bottom edge.
 */
using UnityEngine;

public partial class MouseCursor : MonoBehaviour {
	/// <summary>
	/// The constructor takes its flags in the order top, bottom, left, right, top_left,
	/// bottom_right, top_right, bottom_left, which pairs opposites rather than going round the
	/// compass.
	/// </summary>
	public struct BoolDirection8{
		public bool top;
		public bool bottom;
		public bool left;
		public bool right;
		public bool top_left;
		public bool bottom_right;
		public bool top_right;
		public bool bottom_left;
		public BoolDirection8(	bool top_value,
								bool bottom_value,
								bool left_value,
								bool right_value,
								bool top_left_value,
								bool bottom_right_value,
								bool top_right_value,
								bool bottom_left_value
								){
			top = top_value;
			bottom = bottom_value;
			left = left_value;
			right = right_value;
			top_left = top_left_value;
			bottom_right = bottom_right_value;
			top_right = top_right_value;
			bottom_left = bottom_left_value;
		}
	}
	public Texture2D normalCursor;
	public Texture2D leftCursor;
	public Texture2D rightCursor;
	public Texture2D upCursor;
	public Texture2D downCursor;
	public Texture2D topleftCursor;
	public Texture2D toprightCursor;
	public Texture2D bottomrightCursor;
	public Texture2D bottomleftCursor;
	
	private float 	rect_x;
	private float 	rect_y;
	private Vector3 lastPosition;
	private Vector3 mousePos;
	private Vector3 cursorPos;
	public GUISkin 		my_skin;
	private GUIStyle 	cursor_style;
	
	private Camera target_camera;
	private GameObject go;
	
	/// <summary>
	/// Copied into cursor_picture_offset on every MoveMouse call.
	/// </summary>
	public Vector2	cursor_picture_middle_offset;
	
	private Vector2	cursor_picture_top_offset;
	private Vector2	cursor_picture_bottom_offset;
	private Vector2	cursor_picture_left_offset;
	private Vector2	cursor_picture_right_offset;
	private Vector2	cursor_picture_top_left_offset;
	private Vector2	cursor_picture_top_right_offset;
	private Vector2	cursor_picture_bottom_left_offset;
	private Vector2	cursor_picture_bottom_right_offset;

	private Vector2	cursor_picture_offset;
	private BoolDirection8 cursor_enabled;
	public bool		cursor_enabled_top;
	public bool		cursor_enabled_bottom;
	public bool		cursor_enabled_left;
	public bool		cursor_enabled_right;
	public bool		cursor_enabled_top_left;
	public bool		cursor_enabled_bottom_right;
	public bool		cursor_enabled_top_right;
	public bool		cursor_enabled_bottom_left;
	public float 	k;
	
	public int cursor_width;
	public int cursor_height;
		
	private GameObject che;
	private CheckResolutions check_res;
	private MouseMapScroll2 ms2;
	
	public	Transform	cube_1;
	public	Transform	cube_2;
	public	Transform	cube_3;
	
	float animate_cursor_time;
	float frame_num, cur_anim_counter;
	
	public Texture2D tx_cur_magic;
	public Texture2D tx_cur_push;
	public Texture2D tx_cur_static;
	public Texture2D tx_cur_up;
	public Texture2D tx_cur_no;
	public Texture2D tx_cur_speak;
	Texture2D current_tx;
	
	bool is_animating_cursor;
	bool wait_id_0_and_set_next_cursor;
	int cursor_id; 
	int next_cursor_id;
	int draw_count;
	public float cursor_delay;
	int camera_x;
	
	public	Texture2D		can_scroll_top;
	public	Texture2D		can_scroll_bottom;
	
	public	Texture2D		icon_scroll_top;
	public	Texture2D		icon_scroll_bottom;
	
	Texture2D		current_icon_scroll_top;
	Texture2D		current_icon_scroll_bottom;
	
	public bool		can_scroll_top_show;
	public bool		can_scroll_bottom_show;
	
	Rect bottom_center_rect_1;
	Rect bottom_center_rect_2;
	Rect top_center_rect;
	
	public float grey_cursor_precision;
	
	private void AnimateCursor()	
	{
		// The frame is taken from the time before this frame's delta is added; with cursor_delay
		// 0.1 and 0.25 s elapsed, frame_num is 2.5 and truncates to frame 2.
		frame_num = animate_cursor_time/cursor_delay;
		
		
		animate_cursor_time += Time.deltaTime;	
		
		
		// Frames are read as 64 pixel wide strips of the texture; once the next frame's offset
		// reaches the texture width the animation ends.
		if(64 * (int)frame_num + 1 < current_tx.width)
		{
			// For a 256 pixel wide texture frames 0 to 3 give offsets 0, -64, -128 and -192; frame
			// 4 needs 257, which is not below 256, so the animation resets.
			cur_anim_counter =  -64 * (int)frame_num;
		}
		else
		{
			cur_anim_counter = 0;
			
			animate_cursor_time = 0;
			frame_num = 0;
			
			// Returning to ID 0 also lets Update apply a queued next_cursor_id.
			CursorID = 0;
		}
	}
	
	public int CursorID
	{
		get{
			return cursor_id;		
		}
		set{
			// draw_count is cleared on every assignment, even when the value is unchanged.
			draw_count = 0;
			if(value == cursor_id) return;
			
			// While an animated cursor (1 to 4) plays, a request for anything other than 0, 5 or 6
			// is queued until the animation returns to 0; an out-of-range request is queued too
			// and becomes 0 when applied.
			if(cursor_id != 0 && cursor_id != 5 && cursor_id != 6 && !(value == 0 || value == 5 || value == 6))
			{
				wait_id_0_and_set_next_cursor = true;
				next_cursor_id = value;
				return;
			}
			
			// Values outside 0 to 6 fall back to the normal cursor.
			if(value < 0  || value > 6) value = 0;
			
			cursor_id = value;
			
			cur_anim_counter = 0;
			animate_cursor_time = 0;
			frame_num = 0;
			
			if(cursor_id == 0)
			{
				current_tx = normalCursor;
			}
			if(cursor_id == 1)
			{
				current_tx = tx_cur_push;
			}
			if(cursor_id == 2)
			{
				current_tx = tx_cur_up;
			}
			if(cursor_id == 3)
			{
				current_tx = tx_cur_magic;
			}
			if(cursor_id == 4)
			{
				current_tx = tx_cur_static;
			}
			if(cursor_id == 5)
			{
				current_tx = tx_cur_no;
			}
			if(cursor_id == 6)
			{
				current_tx = tx_cur_speak;
			}
			// IDs 0, 5 and 6 show a static texture.
			if(cursor_id >= 1 && cursor_id <= 4)
			{
				is_animating_cursor = true;
				// animate cursor
			}
			else
			{
				is_animating_cursor = false;
			}
		}
	}
	
	public	bool is_enabled;
	
	private Rect cur_rect;
	
	 void Update() {
	 		
		// MoveMouse reads target_camera, so nothing runs without it.
		if(target_camera == null)
		{
			return;
		}
		if(!is_enabled)
		{
			return;
		}
		
	 	if(!GameSettings.FlagHQ)
		{
			Screen.showCursor = true;
		}
		else
		{
	 		Screen.showCursor = false;
			
			UpdateCursorScale();
			
			if(is_animating_cursor)
			{
				AnimateCursor();
			}
			// Both the animation and this hand-off of the queued cursor happen only inside the
			// FlagHQ branch.
			if(wait_id_0_and_set_next_cursor && cursor_id == 0)
			{
				CursorID = next_cursor_id;
				wait_id_0_and_set_next_cursor = false;
			}
		}
		
		
		mousePos = Input.mousePosition;
		
		MoveMouse();
	 }
	
	private	void MoveMouse()
	{
		// Each call starts from the plain scroll textures, so the highlighted icons last only
		// while the pointer stays at an edge.
		current_icon_scroll_top = can_scroll_top;
		current_icon_scroll_bottom = can_scroll_bottom;
		
		rect_x =  target_camera.pixelWidth;
		rect_y =  target_camera.pixelHeight;
		
		// Left edge of the camera viewport in screen pixels, truncated to an int.
		camera_x = (int)(target_camera.pixelRect.x);
		
		
		cursorPos = mousePos;
		
		cursor_picture_offset = cursor_picture_middle_offset;
		
		// Screen y counts up from the bottom, so values below 2 are the bottom two pixel rows.
		if(mousePos.y < 2) 	{
			current_icon_scroll_bottom = icon_scroll_bottom;
		}
		
		// The top edge is measured against the camera's pixel height; with a height of 768 any y
		// above 767 selects the top icon.
		if(mousePos.y > rect_y - 1) 	{
			current_icon_scroll_top = icon_scroll_top;
		}
	}
	
}
