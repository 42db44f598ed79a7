using UnityEngine;

public partial class AnimatedTexture
{
	/// <summary>
	/// Restarts the clip from its first cell with the settings the component already has.
	/// </summary>
	public void Play()
	{
		Play(true, loop, ping_pong);
	}
	
	/// <summary>
	/// Moves the clip on by fps cells a second and shows its cell of the sheet. Nothing moves while
	/// paused, after the end, during the first paused_before_start seconds after Play, or during the
	/// pause between two loops (paused_between_loop plus a random part up to
	/// random_time_between_loop). Until Play or Start sets flipflop_state, the clip only shows its
	/// cell: Start pauses a clip that doesn't play at once through here. (A ping-pong on its way
	/// back has flipflop_state false too, and moves.)
	/// </summary>
	void SetSpriteAnimation()
	{
		if (!paused && !end && (flipflop_state || ping_pong))
		{
			bool in_pause = false;
			
			if (Time.time - begin_time < paused_before_start)
			{
				in_pause = true;
			}
			else if (loop_pause)
			{
				between_loop_time += Time.deltaTime;
				if (between_loop_time < paused_between_loop + curr_random_time_between_loop)
					in_pause = true;
				else
					loop_pause = false;
			}
			
			if (!in_pause)
			{
				// A clip runs up the sheet, or down it when reversed; on the way back of a ping-pong
				// (flipflop_state false) it runs the other way.
				bool up = (flipflop_state != reverse);
				float step = fps * Time.deltaTime;
				float value = up ? num_frame + step : num_frame - step;
				
				if ((up && value >= total_cells) || (!up && value < 0))
				{
					if (ping_pong && flipflop_state)
					{
						// Turns back at the far end of the sheet.
						flipflop_state = false;
						value = up ? total_cells - .1f : 0;
					}
					else
					{
						// One pass is over. WaitEnd stops a looping clip here too.
						flipflop_state = true;
						if (loop && !wait_end)
						{
							if (ping_pong)
								value = up ? total_cells - .1f : 0;
							else
								value = up ? value - total_cells : value + total_cells;
							
							if (paused_between_loop > 0 || random_time_between_loop > 0)
							{
								loop_pause = true;
								between_loop_time = 0;
								curr_random_time_between_loop = Random.Range(0f, random_time_between_loop);
								value = reverse ? total_cells - .1f : 0;
							}
						}
						else
						{
							// The clip stays on its last cell.
							end = true;
							value = up ? total_cells - .1f : 0;
						}
					}
				}
				Frame = value;
			}
			
			if (dont_render_in_pause)
			{
				if (in_pause && !render_disabled)
				{
					renderer.enabled = false;
					render_disabled = true;
				}
				else if (!in_pause && render_disabled)
				{
					renderer.enabled = true;
					render_disabled = false;
				}
			}
		}
		
		Material mat = renderer.material;
		if (mat.mainTexture == null)
			return;
		
		tex_width = mat.mainTexture.width;
		tex_height = mat.mainTexture.height;
		if (tex_width != last_tex_width || tex_height != last_tex_height)
		{
			// Cells of frame_size_x by frame_size_y pixels, tex_col of them in a row.
			tex_col = tex_width / frame_size_x;
			tex_size = new Vector2((float)frame_size_x / tex_width, (float)frame_size_y / tex_height);
			last_tex_width = tex_width;
			last_tex_height = tex_height;
		}
		
		// Cells are read left to right and top to bottom, from y_offset pixels under the top edge;
		// v counts from the bottom of the texture.
		int cell = start_frame + index;
		u_index = cell % tex_col;
		v_index = cell / tex_col;
		offset = new Vector2(u_index * tex_size.x, 1f - (float)y_offset / tex_height - (v_index + 1) * tex_size.y);
		
		// The sheet's texture property; _MainTex unless mat_name names another.
		string tex_name = string.IsNullOrEmpty(mat_name) ? "_MainTex" : mat_name;
		mat.SetTextureOffset(tex_name, offset);
		mat.SetTextureScale(tex_name, tex_size);
	}
}
