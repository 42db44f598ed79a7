/*
 * Tracks playback of a cell animation on a texture sheet. Play and Pause set the paused and end
 * flags and move the timing base. The Frame property wraps a fractional frame position into the
 * cell range. Each Update hands off to SetSpriteAnimation, then destroys the parent object once
 * end is set along with destroy_parent_after_end. Start applies the random start frame and random
 * initial pause before the first refresh.
 */
using UnityEngine;

public partial class AnimatedTexture:MonoBehaviourEx
{	
	public int frame_size_x;
	public int frame_size_y;
	public int start_frame;
	public int total_cells;
	public int fps;
	public bool loop;
	public bool play_automatically;
	public bool ping_pong;
	public float paused_before_start;
	public float paused_between_loop;
	public float random_time_between_loop;
	private float curr_random_time_between_loop;
	private bool wait_end;
	public bool reverse;
	public bool random_flag;
	private bool paused;
	private bool end;
	private float num_frame;
	private int index;
	private float start_time;
	private float between_loop_time;
	private bool loop_pause;
	private bool will_loop_pause = false;
	/// <summary>
	/// Holds the start timestamp while playing and the elapsed seconds while paused. Pause converts
	/// one way, and the three-argument Play without start_from_begin converts back; e.g. start at
	/// 10, pause at 13 stores 3, resume at 20 stores 17.
	/// </summary>
	private float begin_time;
	private bool flipflop_state;
	public bool destroy_parent_after_end;
	public int y_offset;
	public bool random_pause;
	public float random_pause_max_time;
	public bool dont_render_in_pause;
	private bool render_disabled;
	private int tex_width;
	private int tex_height;
	private Vector2 offset;
	private int last_tex_width;
	private int last_tex_height;
	private Vector2 last_offset;
	private int tex_col;
	private Vector2 tex_size;	
	private int u_index;
	private int v_index;
	
	public string mat_name;
	private float curr_index;
	
	public void Play(bool start_from_begin, bool looped)
	{
		paused = false;
		end = false;
		if (start_from_begin) 
		{		
			// Starting just under the last cell keeps the value below total_cells: with 8 cells,
			// 7.9 gives index 7 instead of wrapping to 0.
			if (reverse)
				Frame = total_cells - .1f;
			else 
				Frame = 0;			
		}
		loop = looped;	
		start_time = 0f;
		begin_time = Time.time;
		wait_end = false;
		flipflop_state = true;
	}
	
	public void Play(bool start_from_begin, bool looped, bool pingpong)
	{
		paused = false;
		end = false;
		if (start_from_begin) 
		{		
			if (reverse)
				Frame = total_cells - .1f;
			else 
				Frame = 0;
			
			begin_time = Time.time;
		}
		else
			begin_time = Time.time - begin_time;
			
		loop = looped;
		ping_pong = pingpong;
		start_time = 0f;
		flipflop_state = true;
		wait_end = false;		
	}
	
	public bool IsPlaying()
	{
		return !paused;
	}
	
	public void Pause()
	{
		// The sprite is refreshed once more before the paused flag is set.
		SetSpriteAnimation();
		paused = true;
		begin_time = Time.time - begin_time;
	}
	
	public bool IsFinished()
	{
		return end;
	}
	
	public float Frame
	{
		get{
			return num_frame;
		}
		set{
			// The zero guard avoids an integer modulo by zero. The cast applies before %, so 9.5
			// with 8 cells gives index 1 and frame 1.5.
			if (total_cells != 0)
			{
				index = (int)value % total_cells;
				num_frame = value % total_cells;
			}
			else
			{
				index = 0;
				num_frame = 0;
			}
		}
	}
	
	public int GetIndex()
	{ return index; }
	
	public int TextureFrame()
	{ return index + start_frame; }
	
	void Start ()
	{
		if (random_flag)
			Frame = Random.Range (0, total_cells);		
		if (random_pause)
			paused_before_start = Random.Range (0, random_pause_max_time);
		if (!play_automatically)
			Pause();
		flipflop_state = true;
		SetSpriteAnimation();
		start_time = 0;
		// A paused clip keeps its elapsed time there instead: none yet.
		begin_time = paused ? 0f : Time.time;
		wait_end = false;
	}
	
	void Update () 
	{
		SetSpriteAnimation();
		if (end && destroy_parent_after_end && transform.parent != null)
		{
			Destroy(transform.parent.gameObject);
		}
	}
	
	public bool WaitEnd
	{
		set
		{
			wait_end = value;
			if (wait_end)
				curr_index = num_frame - (int)num_frame / total_cells * total_cells;
		}
		get
		{
			return wait_end;
		}
	}
}
