/*
 * Board-wide input surface. Each frame it copies the level's mouse cell into its column and row,
 * and turns the hero to look at that cell when a non-hero object is selected or magic mode is on.
 * It also points the way display at the cell, except that while mouse reaction is disabled only
 * tutorial tiles pass through. A click either applies magic, or, when something is selected, asks
 * the level for a path to the hit tile. It then either starts the hero moving or animates a block
 * move and hands the turn to the AI.
 */
using UnityEngine;

public class BackgroundPlane : BaseObj
{
	private Level level;
	private ShowWay way;
	public BackTile hit_back_tile;
	[SerializeField] private GameObject select_highlight_effect;
	[SerializeField] private GameObject select_highlight_effect_2;
	private BackTile last_hit_back_tile;
	
	/// <summary>
	/// The far-off start values make the first cell always count as a change.
	/// </summary>
	private int last_col = -1000;
	private int last_row = -1000;
				
	void Start() 
	{	
		GameObject go = GameObject.Find("Game");
		level = (Level)go.GetComponent(typeof(Level));
		way = (ShowWay)go.GetComponent(typeof(ShowWay));
	}
	
	void Update() 
	{	
		column = level.mouse_point.column;
		row = level.mouse_point.row;
		
		if (last_col != column || last_row != row)
		{						
			// && binds tighter than ||, so this reads as (a non-hero object is selected) or magic
			// mode. last_col and last_row update only here, so a cell reached while this was false
			// still triggers a look once it turns true.
			if (level.selected_object != null && level.selected_object != Level.hero_script.gameObject || Level.magic_mode)
			{
				last_col = column;
				last_row = row;
				Vector3 pos = new Vector3(CalcPosX(column), 0,CalcPosY(row));
				Level.hero_script.SeeAtLevelPoint(pos, false, true);
			}	
		}
		
		if (last_hit_back_tile != null && last_hit_back_tile != hit_back_tile)
		{
			last_hit_back_tile = hit_back_tile;
		}
		
		if (Level.disable_mouse_reaction)
		{
			if (hit_back_tile != null && hit_back_tile.tile_for_tutorial)
			{
				way.column = column;
				way.row = row;
			}
			else
			{
				way.column = -1;
				way.row = -1;
			}
		}
		else
		{
			way.column = column;
			way.row = row;
		}
	}
	
	public void OnMouseDown()
	{
		// Clicks are ignored while an object moves, while paused, or while mouse reaction is
		// disabled, unless the hit tile is a tutorial tile.
		if (level.moving_object != null || Level.paused || (Level.disable_mouse_reaction && 
			((hit_back_tile != null && !hit_back_tile.tile_for_tutorial) || hit_back_tile == null)))
			return;
		// In magic mode the click is used up here whether or not magic can be applied.
		if (Level.magic_mode)
		{
			if (level.can_use_magic)
			{
				Level.hero_script.SetNeedPlaySelect();
				Vector3 pos = new Vector3(CalcPosX(column), 0,CalcPosY(row));
				Level.hero_script.SeeAtLevelPoint(pos, false, false);
				level.ApplyMagic();
			}
			else
			    Level.sound_control.PlaySound("magic_cant_apply", new Vector3(CalcPosX(column), 0,CalcPosY(row)), null);
			
			return;
		}	
		
		if (level.selected_object != null)
		{
			// Reads hit_back_tile, so a tile must have been hit whenever something is selected.
			level.move_pos_x = hit_back_tile.column;
			level.move_pos_y = hit_back_tile.row;
			if (level.FindPathForMove(true))
			{
				Level.mouse_cursor.CursorID = 1;
				// Pack 5 onward, and level 10 of pack 4, use the second effect; both are placed at
				// -15 on x from the cell.
				if (level.pack_num >= 5 || (level.pack_num == 4 && level.level_num == 10))
					Instantiate(select_highlight_effect_2, new Vector3(CalcPosX(column) - 15, 0 ,CalcPosY(row)), Quaternion.identity);
				else
					Instantiate(select_highlight_effect, new Vector3(CalcPosX(column) - 15, 0 ,CalcPosY(row)), Quaternion.identity);
				way.disappear_way = true;
				way.TransparencyBlocksClear();
				
				level.ClearBackExplodes();
				
				if (level.showing_object != null)
				{
					foreach (FadeObject fo in level.showing_object.GetComponentsInChildren(typeof(FadeObject)))
					{
						if (fo != null)
						{
							// Each FadeObject is set to fade from its current alpha to 0 at speed
							// 6 with no delay, with destroy_parent_after_fade on.
							fo.minimum = 0;
							fo.maximum = fo.CurrentAlpha;
							fo.delay_before_start = 0;
							fo.speed = 6;
							fo.destroy_parent_after_fade = true;
							fo.Play();
						}
					}
				}
	
				// Moving the hero only sets moving_object. Moving a block clears all selections,
				// starts the hero's block-move animation and flags the AI's turn.
				if (Level.hero_script.gameObject == level.selected_object)	
				{
					level.moving_object = level.selected_object;
					if (level.blocks_array.Count > 0 && level.blocks_array[0] != null)
						level.blocks_array[0].SetSelectedFalseForAll();
				}
				else if (level.blocks_array.Count > 0)
				{
					level.blocks_array[0].SetSelectedFalseForAll();
					Level.hero_script.SetMoveBlockAnim();
					level.ai_next_turn = true;
				}
			}	
			else
			{
				// With no path, nothing moves and the denial sound plays at the hero.
				level.moving_object = null;
				Level.sound_control.PlaySound("hero_denial", Level.hero_script.transform.position, null);	
			}
		}	
	}
}
