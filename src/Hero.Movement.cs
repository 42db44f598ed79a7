using UnityEngine;

public partial class Hero : BaseObj
{
	/// <summary>
	/// The character that comes with the fairy's restart question (Level.WaitAndStartRestartDialog): the upper 16
	/// bits hold a cell number, and only when it is 1 does the low byte give the character's type.
	/// 0 means none.
	/// </summary>
	[HideInInspector]
	public int character_for_fairy_type;

	/// <summary>
	/// Finds the level, stands on the cell where the level put the hero (girl_pos, which Update puts
	/// on the transform), keeps its animations and their base rates, lets the fairy in and begins
	/// with the entry through the door (ENTER). The fairy's tips dialog waits pause_before_start_tips
	/// of game time.
	/// </summary>
	void Start()
	{
		//find level
		GameObject game = GameObject.Find("Game");
		level = (Level)game.GetComponent(typeof(Level));

		girl_pos = transform.position;

		// Base rates for SetStaticAnimSpeed, in the same order as animated_texture.
		anim_controls = GetComponentsInChildren(typeof(AnimationControl));
		animated_texture = GetComponentsInChildren(typeof(AnimatedTexture));
		anim_fps = new int[animated_texture.Length];
		for (int i = 0; i < animated_texture.Length; i++)
		{
			anim_fps[i] = ((AnimatedTexture)animated_texture[i]).fps;
		}

		if (fairy != null)
		{
			create_fairy = (GameObject)Instantiate(fairy, girl_pos, Quaternion.identity);
		}

		curr_time_for_tips_pause = pause_before_start_tips;
		start_tips_dialog = true;

		wait_time_for_see_under_curr = UnityEngine.Random.Range(wait_time_for_see_under_min, wait_time_for_see_under_max);

		current_state = HeroAnimStates.ENTER;
		next_state = HeroAnimStates.ENTER;

		// A walk speeds up in the middle of a long segment as a moving block does (Block's rotate_acceleration and distances).
		rotate_acceleration = 1.6f;
		distance_for_start_rotate = 40f;
		distance_for_finish_rotate = 40f;
		min_distance_for_rotate = 120f;
	}

	/// <summary>
	/// Teleport by magic: the target cell is kept for TeleportHeroFinish, and TELEPORT_IN starts
	/// after a short wait, while the hero turns to the cell.
	/// </summary>
	public void TeleportHero(int _column, int _row)
	{
		teleport_pos.column = _column;
		teleport_pos.row = _row;

		StartCoroutine(WaitAndTeleport(0.5f));
	}

	/// <summary>
	/// Walks the hero one frame along path_final_vector, segment by segment as a moving block does
	/// (Block.MoveBlock): move_block_time is the 0..1 progress between the points path_count and
	/// path_count + 1. The speed comes from the level: a walk starts at start_move_speed, speeds
	/// up by acceleration_speed a second and brakes back to it within braking_distance of the last
	/// point; in the middle of a long segment it goes rotate_acceleration times faster. column and
	/// row follow the hero; on the last point the walk ends.
	/// </summary>
	public void MoveHero()
	{
		// First step of a walk: the cell the hero leaves is kept and the speed starts anew.
		if (path_count == 0 && move_block_time == 0f)
		{
			last_column = column;
			last_row = row;
			last_path_count = -1;
			move_speed = level.start_move_speed;
		}

		// A way without a segment, to a character next to the hero (its cell is dropped from the
		// way, Level.ConvertPathToVector), ends where it starts.
		if (path_final_vector == null || path_final_vector.Count < 2)
		{
			if (level.moving_object == gameObject)
			{
				FinishMove();
			}
			return;
		}

		Vector2 start_pos = path_final_vector[path_count];
		Vector2 final_pos = path_final_vector[path_count + 1];
		Vector2 last_move_pos = path_final_vector[path_final_vector.Count - 1];
		float distance = (final_pos - start_pos).magnitude;

		SetMoveDirection(final_pos - start_pos, path_count);
		last_path_count = path_count;

		Vector2 cur_pos = new Vector2(Mathf.Lerp(start_pos.x, final_pos.x, move_block_time), Mathf.Lerp(start_pos.y, final_pos.y, move_block_time));

		Vector2 temp = final_pos - cur_pos;
		Vector2 temp2 = cur_pos - start_pos;
		if (temp.magnitude > distance_for_finish_rotate && temp2.magnitude > distance_for_start_rotate && distance > min_distance_for_rotate)
		{
			acceleration = true;
		}
		else
		{
			acceleration = false;
		}

		// Known only on the last segment; -1 elsewhere keeps the MOVE state (ChangeState).
		if (path_count == path_final_vector.Count - 2)
		{
			distance_to_finish = temp.magnitude;
		}
		else
		{
			distance_to_finish = -1f;
		}

		if ((cur_pos - last_move_pos).magnitude < level.braking_distance)
		{
			move_speed -= level.acceleration_speed * Level.game_delta_time;
			if (move_speed < level.start_move_speed)
			{
				move_speed = level.start_move_speed;
			}
		}
		else
		{
			move_speed += level.acceleration_speed * Level.game_delta_time;
		}

		float rotate_speed = 1f;
		if (acceleration)
		{
			rotate_speed = rotate_acceleration;
		}

		move_block_time += rotate_speed * move_speed * Level.game_delta_time / distance;

		// Movement goes through girl_pos, which Update puts on the transform.
		girl_pos.x = cur_pos.x;
		girl_pos.z = cur_pos.y;
		column = CalcColumn(girl_pos.x);
		row = CalcRow(girl_pos.z);

		// Mathf.Lerp stops at 1, so the end of a segment is reached exactly.
		if (cur_pos.x == final_pos.x && cur_pos.y == final_pos.y)
		{
			path_count++;
			move_block_time = 0f;

			if (path_count >= path_final_vector.Count - 1)
			{
				FinishMove();
			}
		}
	}

	/// <summary>
	/// The walk ends on the way's last cell: both passability maps move with the hero as for a
	/// teleport (Level.ApplyMagic), the level no longer marks it as moving, and the cell is checked
	/// for the exit and for a block to take. A walk to a character ends with its dialogue.
	/// </summary>
	private void FinishMove()
	{
		if (path_final != null && path_final.Count > 0)
		{
			column = path_final[path_final.Count - 1].column;
			row = path_final[path_final.Count - 1].row;
		}

		level.pathfinding_map[last_column, last_row] = 0;
		level.pathfinding_map_for_hero[last_column, last_row] = 0;
		level.pathfinding_map[column, row] = 1;
		level.pathfinding_map_for_hero[column, row] = 1;

		girl_pos.x = CalcPosX(column);
		girl_pos.z = CalcPosY(row);

		if (path_final != null)
		{
			path_final.Clear();
		}
		if (path_final_vector != null)
		{
			path_final_vector.Clear();
		}
		path_count = 0;
		last_path_count = -1;
		move_block_time = 0f;
		distance_to_finish = -1f;

		level.moving_object = null;

		level.CheckHeroInExitOrOnBlock(true);

		if (Level.speak_with_character)
		{
			Level.speak_with_character = false;
			level.StartDialog();
		}
	}
}
