/*
 * Per-cell board state whose Update decides whether the cell shows a highlight and how it looks.
 * As a plain class, it updates only when its Update is called. The highlight is created lazily the
 * first time the cell is hovered with a selection, marked for explosion or marked red, and is kept
 * after that. Its ChangeBackgroundEmission is switched on when a flag holds, and off only when
 * none holds and it reports its start color. Every Update that gets past x_cross clears is_hit, so
 * a hover lasts only while is_hit is set again each frame.
 */
using UnityEngine;

public class BackTile 
{	
	public int column;
	public int row;
	public bool is_empty;
	public bool for_explode;
	public bool set_red;
	
	public bool is_hit;
	public bool tile_for_tutorial;
	
	public bool broken;
	
	public Vector3 position;
	private GameObject highlight;
	
	public GameObject broken_tile;
	
	private Level level;
	private ShowWay way;
	
	private ChangeBackgroundEmission cbe;
	
	public bool x_cross;
	
	private bool cbe_update;
	private bool last_cbe_update;
	
	/// <summary>
	/// The cell at column, row of the level on the "Game" object; its highlight is made at the
	/// cell's place on the board.
	/// </summary>
	public BackTile(int column, int row)
	{
		this.column = column;
		this.row = row;
		level = (Level)GameObject.Find("Game").GetComponent(typeof(Level));
		way = Level.way;
		position = new Vector3(BaseObj.CalcPosX(column), 0, BaseObj.CalcPosY(row));
	}
	
	public void Release()
	{
		if (highlight != null)
		{
			Object.Destroy(highlight);
			highlight = null;
		}
	}
	
	public void Update()
	{
		
		// A crossed tile skips all highlight handling and leaves its flags as they are.
		if (x_cross)
			return;
		
		if ((is_hit && level.selected_object != null) || (for_explode || set_red))
		{
			if (highlight == null)
			{
				highlight = (GameObject)Object.Instantiate(ResLoader.GetResource(ResLoader.ResourceType.TILE, 0), position, Quaternion.identity);
				cbe = highlight.GetComponentInChildren<ChangeBackgroundEmission>();
			}
			cbe_update = true;
		}
		
		if (cbe_update)
		{
			if (!is_hit || (is_hit && level.selected_object == null))
			{
				// Switching off also waits until cbe reports IsStartColor, so the effect stays on
				// until it is back at its start color.
				if (!for_explode && !set_red && highlight != null && cbe != null && cbe.IsStartColor())
				{					
					cbe_update = false;
				}
			}
		}
		
		// Component and renderer are toggled only when cbe_update changes, not every frame.
		if (last_cbe_update != cbe_update)
		{
			if (cbe_update)
			{
				cbe.enabled = true;
				cbe.renderer.enabled = true;
			}
			else
			{
				cbe.enabled = false;
				cbe.renderer.enabled = false;
			}
			
			last_cbe_update = cbe_update;
		}
		
		if (!cbe_update)
		{
			is_hit = false;
			return;
		}	
		
		if (!is_hit && !set_red && highlight != null && cbe != null)
		{
			cbe.CrossEnabled = false;
		}	
		
		// While mouse reaction is disabled, only tiles marked tile_for_tutorial react to the
		// hover.
		if (is_hit && (!Level.disable_mouse_reaction || tile_for_tutorial))
		{
			is_hit = false;
			if (cbe != null)
			{						
				if (level.selected_object == null)
				{
					cbe.MouseOverReaction = false;
				}
				else 
				{
					cbe.MouseOverReaction = true;
					cbe.PathEnable = way.CheckPath ();
					Block block = level.FindBlock(column, row, 1);
					bool door_true = false;
					if (block != null && BaseObj.IsDoorBlock(block.block_type) )
					{
						door_true = true;	
					}
					// The cross shows where the hero map holds 0, and elsewhere only if a door
					// block sits on the cell.
					cbe.CrossEnabled = level.pathfinding_map_for_hero[column, row] == 0 ? true : door_true;
					if (!cbe.PathEnable)
					{
						Level.mouse_cursor.CursorID = 5;
					}
				}
				cbe.mouse_over = true;
			}	
		}
		else
		{
			is_hit = false;
			if (cbe != null)
				cbe.mouse_over = false;	
			
			if (tile_for_tutorial)
			{
				// An unhovered tutorial tile resets way's target to -1, -1.
				way.column = -1;
				way.row = -1;
			}
		}
		
		if (cbe != null)
		{		
			// The orange and red flags on the effect follow for_explode and set_red on every pass,
			// so clearing a flag clears its color.
			if (for_explode)
			{
				cbe.set_orange = true;
			}
			else
				cbe.set_orange = false;
			
			if (set_red)
			{
				Block block = level.FindBlock(column, row, 1);
				bool door_true = false;
				if (block != null && BaseObj.IsDoorBlock(block.block_type))
				{
					door_true = true;	
				}
				cbe.CrossEnabled = level.pathfinding_map_for_hero[column, row] == 0 ? true : door_true;
				cbe.set_red = true;
			}
			else
				cbe.set_red = false;
		}
	}
	
	public void DestroyBroken()
	{
		// broken is cleared only when an AnimatedTexture was found and played, so without one the
		// call can be repeated.
		if (!broken || broken_tile == null)
			return;
		
		AnimatedTexture anim = (AnimatedTexture)broken_tile.GetComponentInChildren(typeof(AnimatedTexture));
		if (anim != null)
		{
			anim.Play();
			broken = false;
		}
	}		
}
