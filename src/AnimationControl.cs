/*
 * Stores eight presets of start frame, cell count, loop, ping-pong and fps, and copies one onto
 * the sibling AnimatedTexture before calling Play on it. With auto_change_animation set, Start
 * picks preset 1 and Update asks for the next number each time the current clip reports finished,
 * so the presets run in order and wrap from 8 back to 1. The AnimatedTexture is looked up lazily
 * on the first SetAnimation call. Update uses it only when auto_change_animation is set, and in
 * that case Start has already looked it up.
 */
using UnityEngine;

public class AnimationControl : MonoBehaviourEx
{
	/// <summary>
	/// -1 means no preset has been applied yet, so the first SetAnimation call is never skipped as
	/// a repeat.
	/// </summary>
	private int select_animation = -1;

	public int animation_1_start_frame;
	public int animation_1_cells;
	public bool animation_1_loop;
	public bool animation_1_ping_pong;
	public int animation_1_fps;
	
	public int animation_2_start_frame;
	public int animation_2_cells;
	public bool animation_2_loop;
	public bool animation_2_ping_pong;
	public int animation_2_fps;
	
	public int animation_3_start_frame;
	public int animation_3_cells;
	public bool animation_3_loop;
	public bool animation_3_ping_pong;
	public int animation_3_fps;
	
	public int animation_4_start_frame;
	public int animation_4_cells;
	public bool animation_4_loop;
	public bool animation_4_ping_pong;
	public int animation_4_fps;
	
	public int animation_5_start_frame;
	public int animation_5_cells;
	public bool animation_5_loop;
	public bool animation_5_ping_pong;
	public int animation_5_fps;
	
	public int animation_6_start_frame;
	public int animation_6_cells;
	public bool animation_6_loop;
	public bool animation_6_ping_pong;
	public int animation_6_fps;
	
	public int animation_7_start_frame;
	public int animation_7_cells;
	public bool animation_7_loop;
	public bool animation_7_ping_pong;
	public int animation_7_fps;
	
	public int animation_8_start_frame;
	public int animation_8_cells;
	public bool animation_8_loop;
	public bool animation_8_ping_pong;
	public int animation_8_fps;
	
	public bool auto_change_animation;
	public bool reset_pause_before_start;
	private AnimatedTexture anim_script;
	
	void Start () 
	{		
		if (auto_change_animation)
			SetAnimation(1);
	}
	
	void Update () 
	{
		if (auto_change_animation && anim_script.IsFinished())
		{
			SetAnimation(select_animation + 1);
		}
	}
	
	public void SetAnimation(int anim_num) //1..8
	{
		// Numbers below 1 clamp to 1, but numbers above 8 wrap to 1, which lets auto-advance go
		// from preset 8 back to preset 1.
		if (anim_num < 1)
			anim_num = 1;
		if (anim_num > 8)
			anim_num = 1;
		// Asking for the preset already applied does nothing, so the running clip is not touched.
		if (select_animation == anim_num)
			return;
		
		// The lookup runs before the preset checks, so the reference is cached even when the
		// chosen preset is rejected.
		if (anim_script == null)
		{
			anim_script = (AnimatedTexture)GetComponent(typeof(AnimatedTexture));
		}
		
		switch (anim_num)
		{
		case 1 :
			// A preset with zero cells counts as unset. The call returns with the clip and
			// select_animation unchanged, and the same check repeats in every case below.
			if (animation_1_cells == 0)
				return;
			anim_script.start_frame = animation_1_start_frame;
			anim_script.total_cells = animation_1_cells;
			anim_script.loop = animation_1_loop;
			anim_script.ping_pong = animation_1_ping_pong;
			anim_script.fps = animation_1_fps;			
			break;
		case 2 :
			if (animation_2_cells == 0)
				return;
			// Only preset 2 clears the initial pause, and only when reset_pause_before_start is
			// set.
			if (reset_pause_before_start)
				anim_script.paused_before_start = 0;
			anim_script.start_frame = animation_2_start_frame;
			anim_script.total_cells = animation_2_cells;
			anim_script.loop = animation_2_loop;
			anim_script.ping_pong = animation_2_ping_pong;
			anim_script.fps = animation_2_fps;			
			break;
		case 3 :
			if (animation_3_cells == 0)
				return;
			anim_script.start_frame = animation_3_start_frame;
			anim_script.total_cells = animation_3_cells;
			anim_script.loop = animation_3_loop;
			anim_script.ping_pong = animation_3_ping_pong;
			anim_script.fps = animation_3_fps;			
			break;
		case 4 :
			if (animation_4_cells == 0)
				return;
			anim_script.start_frame = animation_4_start_frame;
			anim_script.total_cells = animation_4_cells;
			anim_script.loop = animation_4_loop;
			anim_script.ping_pong = animation_4_ping_pong;
			anim_script.fps = animation_4_fps;			
			break;
		case 5 :
			if (animation_5_cells == 0)
				return;
			anim_script.start_frame = animation_5_start_frame;
			anim_script.total_cells = animation_5_cells;
			anim_script.loop = animation_5_loop;
			anim_script.ping_pong = animation_5_ping_pong;
			anim_script.fps = animation_5_fps;			
			break;
		case 6 :
			if (animation_6_cells == 0)
				return;
			anim_script.start_frame = animation_6_start_frame;
			anim_script.total_cells = animation_6_cells;
			anim_script.loop = animation_6_loop;
			anim_script.ping_pong = animation_6_ping_pong;
			anim_script.fps = animation_6_fps;			
			break;	
		case 7 :
			if (animation_7_cells == 0)
				return;
			anim_script.start_frame = animation_7_start_frame;
			anim_script.total_cells = animation_7_cells;
			anim_script.loop = animation_7_loop;
			anim_script.ping_pong = animation_7_ping_pong;
			anim_script.fps = animation_7_fps;			
			break;
		case 8 :
			if (animation_8_cells == 0)
				return;
			anim_script.start_frame = animation_8_start_frame;
			anim_script.total_cells = animation_8_cells;
			anim_script.loop = animation_8_loop;
			anim_script.ping_pong = animation_8_ping_pong;
			anim_script.fps = animation_8_fps;			
			break;
		}
		// select_animation changes only after a preset has actually been copied, just before Play
		// is called with the new settings.
		select_animation = anim_num;
		anim_script.Play();
	}
	
	public int GetAnimationNum()
	{
		return select_animation;
	}
	
	/// <summary>
	/// Needs an earlier SetAnimation call, since that is where anim_script is first looked up.
	/// </summary>
	public bool IsCurrentAnimationFinished()
	{
		return anim_script.IsFinished();
	}
}
