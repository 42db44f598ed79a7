/*
 * Manages locks, path smoothing and magic-button unlocks for the level. It turns a grid path into
 * world-space waypoints with the corners cut off. It opens key, map and gem locks by rewriting the
 * lock blocks and the pathfinding maps, scanning the block layers to decide when map and gem locks
 * open. It also decides from stored progress or fixed per-level tables whether each magic button
 * is available.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Level : BaseObj
{
	/// <summary>
	/// Expects at least one point in the path, because the last element is read before any length
	/// check. Note that it may shorten the caller's list itself, not just the output.
	/// </summary>
	void ConvertPathToVector(List<POINT> _path_final, out List<Vector2> _path_final_vector)
	{
		_path_final_vector = new List<Vector2>();

		Character ch = FindCharacter(_path_final[_path_final.Count - 1], true);
		Block bl = FindBlock(_path_final[_path_final.Count - 1]);

		// If a character stands on the destination cell, or the block there has type 144, that
		// last cell is dropped so the resulting path stops one cell short.
		if(ch != null || (bl != null && bl.block_type == 144))
		{
			_path_final.Remove(_path_final[_path_final.Count - 1]);
		}

		int n;
		for (n = 0; n < _path_final.Count; n++)
		{
			Vector2 v0 = new Vector2();
			v0.x = CalcPosX(_path_final[n].column);
			v0.y = CalcPosY(_path_final[n].row);

			// The endpoints are always kept as exact cell centres; only interior cells go through
			// the corner test below.
			if(n == 0 || n == _path_final.Count - 1)
			{
				_path_final_vector.Add( v0 );
				continue;
			}

			// A cell is a corner when the step into it runs along one axis and the step out leaves
			// that axis. For example, (0,0)->(0,1)->(1,1) turns at (0,1). Straight-through cells
			// hit the final continue and add nothing.
			if(_path_final[n - 1].column == _path_final[n].column &&
			   _path_final[n + 1].column != _path_final[n].column )
				;
			else if(_path_final[n - 1].row == _path_final[n].row &&
			   _path_final[n + 1].row != _path_final[n].row)
				;
			else
				continue;

			Vector2 v1 = new Vector2();
			v1.x = CalcPosX(_path_final[n - 1].column);
			v1.y = CalcPosY(_path_final[n - 1].row);

			Vector2 v2 = new Vector2();
			v2.x = CalcPosX(_path_final[n + 1].column);
			v2.y =CalcPosY(_path_final[n + 1].row);
			Vector2 v = new Vector2();
			// The corner itself is replaced by two midpoints: halfway from the previous cell and
			// halfway toward the next cell. This rounds the turn off diagonally.
			v = v1 + (v0 - v1) * 0.5f;
			Vector2 v_ = new Vector2();
			v_ = v0 + (v2 - v0) * 0.5f;

			// With two corners in a row, the previous corner's outgoing midpoint equals this
			// corner's incoming one. The check skips that duplicate.
			if(_path_final_vector[_path_final_vector.Count - 1].x != v.x ||
			   _path_final_vector[_path_final_vector.Count - 1].y != v.y  )
				_path_final_vector.Add(v);

			_path_final_vector.Add(v_);
		}


		int i;
		// Drops the middle point of any three collinear points: same x, same y, or on the segment
		// between them. The index is not advanced after a removal, so the new triple starting at i
		// is retested and whole straight runs collapse to their ends.
		for (i = 0; i < _path_final_vector.Count - 2; )
		{
			if( (_path_final_vector[i].x == _path_final_vector[i + 1].x &&
			    	_path_final_vector[i].x == _path_final_vector[i + 2].x) ||

			    (_path_final_vector[i].y == _path_final_vector[i + 1].y &&
			     _path_final_vector[i].y == _path_final_vector[i + 2].y) ||

				IsPointOnSegment(_path_final_vector[i], _path_final_vector[i + 2], _path_final_vector[i+ 1])
			 )
			{
				_path_final_vector.Remove(_path_final_vector[i + 1]);
				continue;
			}

			i++;
		}
	}

	/// <summary>
	/// The expression is twice the signed area of the triangle formed by the three points, so zero
	/// means they are collinear. The x-range test then requires the target to lie strictly between
	/// the ends. For a vertical segment l equals r, so this returns false; the caller catches
	/// vertical runs with its x-equality test first.
	/// </summary>
	bool IsPointOnSegment(Vector2 v1, Vector2 v2, Vector2 target)
	{
		// расчитываем уравнение прямой
		float res =   v1.x * (v2.y - target.y ) - v1.y * (v2.x - target.x ) + v2.x * target.y -  target.x * v2.y;

		// проверяем, принадлежит ли точка прямой
		if(res == 0)
		{
			float r = Mathf.Max(v1.x, v2.x);
			float l = Mathf.Min(v1.x, v2.x);
			// проверяем, принадлежит ли точка отрезку
			if (target.x > l && target.x < r)
				return true;
		}
		
		return false;
	}

	public void OpenKeyLock(int _type)
	{
		// Walks the list backwards so that removing the current entry does not shift an unvisited
		// one into its slot.
		for(int i = lock_for_key_array.Count - 1; i >= 0; i--)
		{
			Block bl = lock_for_key_array[i];

			// Each key only opens locks of its matching colour; any other pairing leaves the lock
			// untouched.
			if(_type == Block.BLOCK_TYPE_22_KEY && bl.block_type == Block.BLOCK_TYPE_19_STAY1
			   || 
			   _type == Block.BLOCK_TYPE_72_KEY_RED && bl.block_type == Block.BLOCK_TYPE_70_STAY1_RED
			   ||
			   _type == Block.BLOCK_TYPE_73_KEY_BLUE && bl.block_type == Block.BLOCK_TYPE_71_STAY1_BLUE
			   )
			{
				AnimatedTexture at_t = (AnimatedTexture)(bl.lock_for_door.GetComponentInChildren(typeof(AnimatedTexture)) );
				if(at_t != null)
					at_t.Play();

				lock_for_key_array.Remove(lock_for_key_array[i]);

				bl.lock_for_door = null;
				// Writes 1 into both pathfinding maps at the lock's cell and changes its block
				// type to 18. The door sound is started through a coroutine half a second later.
				pathfinding_map[bl.column, bl.row] = 1;
				pathfinding_map_for_hero[bl.column, bl.row] = 1;
				bl.block_type = 18;

				StartCoroutine(WaitAndPlaySound(0.5f, "door_lock_destroy", bl.transform.position) );
			}
		}
	}

	public void OpenMapLock()
	{
		// Counts blocks of type 23 across all three block layers.
		int map_count = 0;
		for (int i = 0; i < blocks_array.Count ; i++)
		{
			if(blocks_array[i].block_type == 23)
				map_count++;
		}
		
		for (int i = 0; i < second_blocks_array.Count ; i++)
		{
			if(second_blocks_array[i].block_type == 23)
				map_count++;
		}
		for (int i = 0; i < third_blocks_array.Count ; i++)
		{
			if(third_blocks_array[i].block_type == 23)
				map_count++;
		}

		
		// Fires while at most one such block remains. It destroys each map lock's door object and
		// writes 0 only into the hero pathfinding map. Unlike the key and gem locks, the block
		// type and pathfinding_map are left as they are.
		if( map_count <= 1 )
		{
			int i;
			for (i = 0; i < lock_for_map_array.Count; i ++)
			{
				Destroy(lock_for_map_array[i].lock_for_door);
				pathfinding_map_for_hero[lock_for_map_array[i].column, lock_for_map_array[i].row] = 0;
			}  

			lock_for_map_array.Clear();
		}
	}

	/// <summary>Check if the level contains any key or bonus needs key
	/// </summary>
	private bool IsLevelHaveKey()
	{
		// Checks only the first two layers; third_blocks_array is not scanned. Returns on the
		// first block whose visible or hidden type is one of the four key types.
		int i;
		for (i = 0; i < blocks_array.Count ; i++)
		{
			if(blocks_array[i].block_type == Block.BLOCK_TYPE_22_KEY || 
			   blocks_array[i].block_type == Block.BLOCK_TYPE_72_KEY_RED || 
			   blocks_array[i].block_type == Block.BLOCK_TYPE_73_KEY_BLUE || 
			   blocks_array[i].block_type == Block.BLOCK_TYPE_125_KEY ||
			   blocks_array[i].hidden_bonus_type == Block.BLOCK_TYPE_22_KEY || 
			   blocks_array[i].hidden_bonus_type == Block.BLOCK_TYPE_72_KEY_RED || 
			   blocks_array[i].hidden_bonus_type == Block.BLOCK_TYPE_73_KEY_BLUE || 
			   blocks_array[i].hidden_bonus_type == Block.BLOCK_TYPE_125_KEY 
			   )
				return true;
		}

		for (i = 0; i < second_blocks_array.Count ; i++)
		{
			if(second_blocks_array[i].block_type == Block.BLOCK_TYPE_22_KEY || 
			   second_blocks_array[i].block_type == Block.BLOCK_TYPE_72_KEY_RED || 
			   second_blocks_array[i].block_type == Block.BLOCK_TYPE_73_KEY_BLUE || 
			   second_blocks_array[i].block_type == Block.BLOCK_TYPE_125_KEY ||
			   second_blocks_array[i].hidden_bonus_type == Block.BLOCK_TYPE_22_KEY || 
			   second_blocks_array[i].hidden_bonus_type == Block.BLOCK_TYPE_72_KEY_RED || 
			   second_blocks_array[i].hidden_bonus_type == Block.BLOCK_TYPE_73_KEY_BLUE || 
			   second_blocks_array[i].hidden_bonus_type == Block.BLOCK_TYPE_125_KEY 
				)
				return true;

		}

		return false;
	}

	/// <summary>
	/// Returns how many gem blocks remain. _gem_type receives the type of the first one found, or
	/// -1 if there are none. With _only_check set, nothing else changes.
	/// </summary>
	public int OpenGemsLock(bool _only_check, out int _gem_type)
	{
		int need_gems = 0;
		_gem_type = -1;

		int i;
		for (i = 0; i < blocks_array.Count ; i++)
		{
			int hidden_bonus = blocks_array[i].hidden_bonus_type;

			// In the first layer, a gem is either a visible type-66 block or a hidden bonus in the
			// ranges 66–69 or 131–135. In the other two layers only visible type-66 blocks count.
			if(blocks_array[i].block_type == Block.BLOCK_TYPE_66 ||
			   (hidden_bonus >= Block.BLOCK_TYPE_66 && hidden_bonus <= Block.BLOCK_TYPE_69) ||
			   (hidden_bonus >= Block.BLOCK_TYPE_131 && hidden_bonus <= Block.BLOCK_TYPE_135) 
			   )
			{
				need_gems++;
				if(_gem_type == -1)
				{
					// For a visible gem the reported type is its object_type; for a hidden one it
					// is the hidden bonus type itself.
					if(blocks_array[i].block_type == Block.BLOCK_TYPE_66)
						_gem_type = blocks_array[i].object_type;
					else
						_gem_type = hidden_bonus;
					
				}
			}
		}
		
		for (i = 0; i < second_blocks_array.Count ; i++)
		{
			if(second_blocks_array[i].block_type == Block.BLOCK_TYPE_66)
			{
				need_gems++;
				if(_gem_type == -1)
					_gem_type = second_blocks_array[i].object_type;
			}
		}

		for (i = 0; i < third_blocks_array.Count ; i++)
		{

			if(third_blocks_array[i].block_type == Block.BLOCK_TYPE_66)
			{
				need_gems++;
				if(_gem_type == -1)
					_gem_type = third_blocks_array[i].object_type;
			}
		}
		

		if(_only_check)
			return need_gems;

		
		// Once no gems remain, every gem lock opens the way key locks do, but null entries are
		// skipped and the sound plays immediately. The list is then cleared.
		if( need_gems <= 0 )
		{
			for (i = 0; i < lock_for_gems_array.Count; i ++)
			{
				Block bl = lock_for_gems_array[i];
				if(bl == null)
					continue;

				AnimatedTexture at_t = (AnimatedTexture)(bl.lock_for_door.GetComponentInChildren(typeof(AnimatedTexture)) );
				if(at_t != null)
					at_t.Play();

				bl.lock_for_door = null;
				pathfinding_map[bl.column, bl.row] = 1;
				pathfinding_map_for_hero[bl.column, bl.row] = 1;
				bl.block_type = 18;

				sound_control.PlaySound("door_lock_destroy", bl.transform.position);
			}  

			lock_for_gems_array.Clear();
			
		}

		return need_gems;
	}

	
	
	public void RemoveBlock(Block block)
	{
		// Release runs before the GameObject is destroyed. Only blocks_array is updated, so this
		// suits first-layer blocks.
		block.Release();
		Destroy(block.gameObject);	         		
		blocks_array.Remove(block);
	}	

	public void DestroyLevel1Blocks()
	{
		// Only sets the explode flag on every first-layer block; nothing is removed here.
		foreach(Block block in blocks_array)
		{
			block.for_explode = true;
		}
	}

	public bool EnabledMagicButton(string _purpose_in_menu)
	{
		// The cheat flag unlocks everything; otherwise packs 9 and above never allow magic
		// buttons.
		if (magic_cheat)
			return true;
		

		if(pack_num >= 9)
			return false;


		int next_level_for_play = InsertHighScore.GetLastLevelEasy();
		int max_pack_num = InsertHighScore.GetPackNum(next_level_for_play);
		int max_level_in_pack = InsertHighScore.GetLevelInPackNum(next_level_for_play);

		// Progress is the later of the stored last easy level and the level being played.
		if(max_pack_num < pack_num || (max_pack_num == pack_num && max_level_in_pack < level_num))
		{
			max_pack_num = pack_num;
			max_level_in_pack = level_num;
		}

		// Packs 7 and 8 replace progress with a fixed pack and level per level number. Levels not
		// listed keep the computed progress. For example, pack 8 level 3 counts as pack 2 level 8.
		if(pack_num == 7)
		{
			switch (level_num)
			{
			case 1: max_pack_num = 1; max_level_in_pack = 9; break;
			case 2: max_pack_num = 2; max_level_in_pack = 3; break;
			case 3: max_pack_num = 3; max_level_in_pack = 3; break;
			case 4: max_pack_num = 4; max_level_in_pack = 2; break;
			case 5: max_pack_num = 5; max_level_in_pack = 4; break;
			}
		}
		

		if(pack_num == 8 && level_num == 10)
		{
			max_pack_num = 6; max_level_in_pack = 5;
		}
		else if(pack_num == 8)
		{
			switch (level_num)
			{
			case 1: max_pack_num = 1; max_level_in_pack = 8; break;
			case 2: max_pack_num = 2; max_level_in_pack = 2; break;
			case 3: max_pack_num = 2; max_level_in_pack = 8; break;
			case 4: max_pack_num = 3; max_level_in_pack = 6; break;
			case 5: max_pack_num = 4; max_level_in_pack = 2; break;
			case 6: max_pack_num = 4; max_level_in_pack = 8; break;
			case 7: max_pack_num = 5; max_level_in_pack = 6; break;
			case 8: max_pack_num = 6; max_level_in_pack = 2; break;
			case 9: max_pack_num = 6; max_level_in_pack = 8; break;
			}
		}


		// Each button unlocks from a pack-and-level threshold. Continuing the example, pack 2
		// level 8 passes "game chain" (pack 2, level 7) but fails "game bomb", which needs pack 3.
		// Unknown strings return false.
		switch (_purpose_in_menu)
		{
		case "game clone":
			if(max_pack_num == 4 && max_level_in_pack >= 1 || max_pack_num > 4)
				return true;
			break;

		case "game gift":
			if(max_pack_num == 1 && max_level_in_pack >= 7 || max_pack_num > 1)
				return true;
			break;

		case "game chain":
			if(max_pack_num == 2 && max_level_in_pack >= 7 || max_pack_num > 2)
				return true;
			break;

		case "game teleport":
			if(max_pack_num == 4 && max_level_in_pack >= 7 || max_pack_num > 4)
				return true;
			break;

		case "game bomb":
			if(max_pack_num == 3 && max_level_in_pack >= 1 || max_pack_num > 3)
				return true;
			break;

		case "game earthquake":
			if(max_pack_num == 6 && max_level_in_pack >= 4 || max_pack_num > 6)
				return true;
			break;

		case "game tile":
			if(max_pack_num == 5 && max_level_in_pack >= 1 || max_pack_num > 5)
				return true;
			break;

		case "game impuls":
			if(max_pack_num == 5 && max_level_in_pack >= 7 || max_pack_num > 5)
				return true;
			break;
		}

		return false;
	}

	/// <summary>
	/// Numbers 1–8 map to the same purpose strings that GetMagicBlockNumber maps back, so the two
	/// switches must stay in step. Other numbers return false.
	/// </summary>
	public bool CheckAvailableMagicButton(int _number)
	{
		switch (_number)
		{
		case 1:
			return EnabledMagicButton("game clone");

		case 2:
			return EnabledMagicButton("game gift");

		case 3:
			return EnabledMagicButton("game chain");

		case 4:
			return EnabledMagicButton("game teleport");

		case 5:
			return EnabledMagicButton("game bomb");

		case 6:
			return EnabledMagicButton("game earthquake");

		case 7:
			return EnabledMagicButton("game tile");

		case 8:
			return EnabledMagicButton("game impuls");

		}

		return false;
	}

	/// <summary>
	/// Returns 0 for any string not in the list.
	/// </summary>
	public static int GetMagicBlockNumber(string _purpose_in_menu)
	{
		switch (_purpose_in_menu)
		{
		case "game clone":
			return 1;			
			
		case "game gift":
			return 2;
			
		case "game chain":
			return 3;
			
		case "game teleport":
			return 4;
			
		case "game bomb":
			return 5;
			
		case "game earthquake":
			return 6;
			
		case "game tile":
			return 7;
			
		case "game impuls":
			return 8;
		}
		
		return 0;
	}
	
}
