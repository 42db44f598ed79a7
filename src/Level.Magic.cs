/*
 * Applies the player's selected magic spell to the grid cell under the mouse or the screen centre.
 * Spells can push, explode, clone, teleport or spawn blocks, working on two grids: background_map
 * marks cells that have a floor tile, and pathfinding_map marks occupied cells. Pushing a block
 * gathers free target cells and tries them in random order through CalcPath, a breadth-first
 * search. The first path found is handed to FindPathForMove through selected_object and
 * move_pos_x/move_pos_y. Exploding marks a block with for_explode and adds score, and ApplyMagic
 * clears the spell selection at the end unless an earthquake is already running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Level : BaseObj
{
	/// <summary>
	/// Runs the effect of selected_magic, then resets selected_magic, magic_mode and
	/// GameLoop.num_mana_button so the spell is used once. The earthquake case returns early when
	/// one is already running, which skips that reset.
	/// </summary>
	public void ApplyMagic()
	{
		mouse_cursor.CursorID = 3;
		switch (selected_magic)
		{
		case BaseObj.MAGIC.M_IMPULS:
			save_camera_pos = Camera.mainCamera.transform.position;
			SmallShake(start_impuls_strenght);
			ApplyImpuls(mouse_point.column, mouse_point.row);
			sound_control.PlaySound("magic_apply_impuls", new Vector3(BaseObj.CalcPosX(mouse_point.column), 0f, BaseObj.CalcPosY(mouse_point.row)), null);
			// A push strength above 1 uses the second impulse effect prefab, and a strength of 1
			// or less uses the first.
			if (start_impuls_strenght > 1)
			{
				UnityEngine.Object.Instantiate(magic_impuls_effect_2, new Vector3(BaseObj.CalcPosX(mouse_point.column), 0f, BaseObj.CalcPosY(mouse_point.row)), Quaternion.identity);
			}
			else
			{
				UnityEngine.Object.Instantiate(magic_impuls_effect, new Vector3(BaseObj.CalcPosX(mouse_point.column), 0f, BaseObj.CalcPosY(mouse_point.row)), Quaternion.identity);
			}
			break;
		case BaseObj.MAGIC.M_BOMB:
		{
			UnityEngine.Object.Instantiate(magic_click_effect, new Vector3(BaseObj.CalcPosX(mouse_point.column), 0f, BaseObj.CalcPosY(mouse_point.row)), Quaternion.identity);
			ExplodeMagicBomb(mouse_point);
			break;
		}
		case BaseObj.MAGIC.M_LIGHTNING_BOLT:
		{
			UnityEngine.Object.Instantiate(magic_click_effect, new Vector3(BaseObj.CalcPosX(mouse_point.column), 0f, BaseObj.CalcPosY(mouse_point.row)), Quaternion.identity);
			Block block = FindBlock(mouse_point.column, mouse_point.row, 1);
			save_camera_pos = Camera.mainCamera.transform.position;
			// Only block types 1 to 14 can start a chain. The clicked block also matches its own
			// type, so it receives an effect too.
			if (block != null && block.block_type >= 1 && block.block_type <= 14)
			{
				sound_control.PlaySound("magic_apply_chain", new Vector3(BaseObj.CalcPosX(mouse_point.column), 0f, BaseObj.CalcPosY(mouse_point.row)), null);
				for (int i = 0; i < blocks_array.Count; i++)
				{
					Block other = blocks_array[i];
					// Blocks already marked for_explode are skipped. Each other block of the same
					// type gets its own chain effect, which is told its target cell through
					// MeteoritMove.SetPoint.
					if (!other.for_explode && other.block_type == block.block_type)
					{
						GameObject effect = (GameObject)UnityEngine.Object.Instantiate(fx_chain_light_for_magic, other.gameObject.transform.position, Quaternion.identity);
						MeteoritMove meteoritMove = effect.GetComponent<MeteoritMove>();
						meteoritMove.SetPoint(other.column, other.row);
					}
				}
			}
			break;
		}
		case BaseObj.MAGIC.M_EARTHQUAKE:
		{
			// Returning here leaves selected_magic and magic_mode set, because the reset at the
			// end of the method is never reached.
			if (earthquake)
			{
				return;
			}
			earthquake = true;
			for (int j = 0; j < blocks_array.Count; j++)
			{
				Block block = blocks_array[j];
				// The chances are percentages: Random.Range(0, 100) returns 0 to 99, so "< 20"
				// hits 20 times in 100. A new number is drawn for each block. With artefact 5 in
				// use and artefact_earthquake_magic set, both chances double.
				int obstacleChance = 20;
				int blockChance = 10;
				if (CheckUseArtefact(5) && artefact_earthquake_magic)
				{
					obstacleChance = 40;
					blockChance = 20;
				}
				// Type 16 uses the obstacle chance and types 1 to 14 use the block chance. A block
				// that is not exploded is instead pushed with strength 2 to 4 and direction 1 to
				// 4, since the integer Range excludes its upper bound.
				if (block != null && ((block.block_type == 16 && UnityEngine.Random.Range(0, 100) < obstacleChance) || (block.block_type >= 1 && block.block_type <= 14 && UnityEngine.Random.Range(0, 100) < blockChance)))
				{
					ExplodeBlock(block, true);
				}
				else
				{
					CheckAndMoveBlock(block, UnityEngine.Random.Range(2, 5), UnityEngine.Random.Range(1, 5));
				}
			}
			if (earthquake_effect != null)
			{
				UnityEngine.Object.Instantiate(earthquake_effect, Vector3.zero, Quaternion.identity);
			}
			curr_earthquake_time = earthquake_time;
			save_camera_pos = Camera.mainCamera.transform.position;
			earthquake_strength = 1f;
			sound_control.PlaySound("magic_apply_earthquake", Vector3.zero, null);
			break;
		}
		case BaseObj.MAGIC.M_CREATE_BACK_TILE:
		{
			// This spell targets the cell from GetCurrentPointInMap, not mouse_point.
			BaseObj.POINT currentPointInMap = GetCurrentPointInMap();
			UnityEngine.Object.Instantiate(magic_click_effect, new Vector3(BaseObj.CalcPosX(currentPointInMap.column), 0f, BaseObj.CalcPosY(currentPointInMap.row)), Quaternion.identity);
			// Only a cell with no floor tile (0) gets one. The new tile value is 1 or 2, and
			// nothing else happens on a cell that already has a tile.
			if (background_map[currentPointInMap.column, currentPointInMap.row] == 0)
			{
				background_map[currentPointInMap.column, currentPointInMap.row] = UnityEngine.Random.Range(1, 3);
				CreateBackTile(currentPointInMap.column, currentPointInMap.row, true);
				if (create_tile_effect != null)
				{
					UnityEngine.Object.Instantiate(create_tile_effect, new Vector3(BaseObj.CalcPosX(currentPointInMap.column), 0f, BaseObj.CalcPosY(currentPointInMap.row)), Quaternion.identity);
				}
				sound_control.PlaySound("magic_apply_tile", new Vector3(BaseObj.CalcPosX(currentPointInMap.column), 0f, BaseObj.CalcPosY(currentPointInMap.row)), null);
				// The preview tile is taken out of tiles_for_magic. It fades out if it has a
				// FadeObject and is destroyed at once otherwise.
				if (create_tile_for_magic != null)
				{
					tiles_for_magic.Remove(create_tile_for_magic);
					FadeObject fadeObject = (FadeObject)create_tile_for_magic.GetComponent(typeof(FadeObject));
					if (fadeObject != null)
					{
						fadeObject.Play();
					}
					else
					{
						UnityEngine.Object.Destroy(create_tile_for_magic);
					}
				}
			}
			break;
		}
		case BaseObj.MAGIC.M_TELEPORT_HERO:
		{
			BaseObj.POINT currentPointInMap = GetCurrentPointInMap();
			UnityEngine.Object.Instantiate(magic_click_effect, new Vector3(BaseObj.CalcPosX(currentPointInMap.column), 0f, BaseObj.CalcPosY(currentPointInMap.row)), Quaternion.identity);
			// The target needs a floor tile, must be free in the hero's own grid and must pass
			// CanTeleportHere.
			if (background_map[currentPointInMap.column, currentPointInMap.row] > 0 && pathfinding_map_for_hero[currentPointInMap.column, currentPointInMap.row] == 0 && CanTeleportHere(currentPointInMap.column, currentPointInMap.row))
			{
				// Both occupancy grids are updated, freeing the hero's old cell and marking the
				// new one, before TeleportHero moves the hero.
				pathfinding_map[hero_script.column, hero_script.row] = 0;
				pathfinding_map[currentPointInMap.column, currentPointInMap.row] = 1;
				pathfinding_map_for_hero[hero_script.column, hero_script.row] = 0;
				pathfinding_map_for_hero[currentPointInMap.column, currentPointInMap.row] = 1;
				hero_script.TeleportHero(currentPointInMap.column, currentPointInMap.row);
				if (teleport_apply_effect != null)
				{
					GameObject effect = (GameObject)UnityEngine.Object.Instantiate(teleport_apply_effect, new Vector3(BaseObj.CalcPosX(currentPointInMap.column), 0f, BaseObj.CalcPosY(currentPointInMap.row)), Quaternion.identity);
					effect.transform.Rotate(new Vector3(270f, 0f, 0f));
				}
				sound_control.PlaySound("magic_apply_teleport", new Vector3(BaseObj.CalcPosX(currentPointInMap.column), 0f, BaseObj.CalcPosY(currentPointInMap.row)), null);
			}
			break;
		}
		case BaseObj.MAGIC.M_CLONE:
		{
			UnityEngine.Object.Instantiate(magic_click_effect, new Vector3(BaseObj.CalcPosX(mouse_point.column), 0f, BaseObj.CalcPosY(mouse_point.row)), Quaternion.identity);
			Block block = FindBlock(mouse_point.column, mouse_point.row, 1);
			if (block != null && block.block_type >= 1 && block.block_type <= 14)
			{
				List<BaseObj.POINT> neighbours = new List<BaseObj.POINT>();
				// Collects the up to four side neighbours that lie inside the level and are free
				// in pathfinding_map. Cells on the grid edge are skipped by the bounds tests.
				if (mouse_point.column > 0 && pathfinding_map[mouse_point.column - 1, mouse_point.row] == 0)
				{
					BaseObj.POINT neighbour = default(BaseObj.POINT);
					neighbour.column = mouse_point.column - 1;
					neighbour.row = mouse_point.row;
					neighbours.Add(neighbour);
				}
				if (mouse_point.column + 1 < level_size_x && pathfinding_map[mouse_point.column + 1, mouse_point.row] == 0)
				{
					BaseObj.POINT neighbour = default(BaseObj.POINT);
					neighbour.column = mouse_point.column + 1;
					neighbour.row = mouse_point.row;
					neighbours.Add(neighbour);
				}
				if (mouse_point.row > 0 && pathfinding_map[mouse_point.column, mouse_point.row - 1] == 0)
				{
					BaseObj.POINT neighbour = default(BaseObj.POINT);
					neighbour.column = mouse_point.column;
					neighbour.row = mouse_point.row - 1;
					neighbours.Add(neighbour);
				}
				if (mouse_point.row + 1 < level_size_y && pathfinding_map[mouse_point.column, mouse_point.row + 1] == 0)
				{
					BaseObj.POINT neighbour = default(BaseObj.POINT);
					neighbour.column = mouse_point.column;
					neighbour.row = mouse_point.row + 1;
					neighbours.Add(neighbour);
				}
				// Block types 10 to 14 are cloned only once; other types get clone_strenght
				// copies.
				int cloneCount = clone_strenght;
				if (block.block_type >= 10 && block.block_type <= 14)
				{
					cloneCount = 1;
				}
				// Each copy takes a random remaining neighbour and removes it, so no cell gets two
				// clones. When copies outnumber free neighbours, the extra iterations do nothing.
				for (int k = 0; k < cloneCount; k++)
				{
					if (neighbours.Count > 0)
					{
						int index = UnityEngine.Random.Range(0, neighbours.Count);
						BaseObj.POINT clonePoint = neighbours[index];
						CreateBlock(clonePoint.column, clonePoint.row, block.block_type, false, 1);
						neighbours.Remove(neighbours[index]);
						sound_control.PlaySound("magic_apply_clone", new Vector3(BaseObj.CalcPosX(mouse_point.column), 0f, BaseObj.CalcPosY(mouse_point.row)), null);
					}
				}
			}
			break;
		}
		case BaseObj.MAGIC.M_GIFT:
			// The tutorial gift is always a type 13 block at the fixed cell (29, 23), and the
			// spell state is reset right away.
			if (tutorial_gift)
			{
				Block giftBlock = CreateBlock(29, 23, 13, false, 1);
				UnityEngine.Object.Instantiate(magic_click_effect, new Vector3(BaseObj.CalcPosX(29), 0f, BaseObj.CalcPosY(23)), Quaternion.identity);
				if (giftBlock != null)
				{
					giftBlock.is_gift = true;
					sound_control.PlaySound("magic_apply_gift", Vector3.zero, null, true);
				}
				selected_magic = BaseObj.MAGIC.M_NONE;
				magic_mode = false;
				GameLoop.num_mana_button = -1;
			}
			else
			{
				int giftType = GetGiftType();
				// A negative type means the player's progress allows no gift type, so the spell is
				// cancelled without creating a block.
				if (giftType < 0)
				{
					selected_magic = BaseObj.MAGIC.M_NONE;
					magic_mode = false;
					GameLoop.num_mana_button = -1;
				}
				else
				{
					FindEmptyBlocks(true);
					// Candidate cells come from empty_back after FindEmptyBlocks(true). With no
					// candidates, no gift is made.
					if (empty_back.Count != 0)
					{
						// The search centre defaults to (12, 12). It is replaced by the cell under
						// the middle of the screen when a ray from there hits a BackgroundPlane,
						// and if several planes are hit the last one wins.
						BaseObj.POINT centerPoint = new BaseObj.POINT(12, 12);
						Camera main = Camera.main;
						Vector3 position = new Vector3(Camera.mainCamera.pixelWidth * 0.5f, Camera.mainCamera.pixelHeight * 0.5f, 0f);
						Ray ray = main.ScreenPointToRay(position);
						RaycastHit[] hits = Physics.RaycastAll(ray);
						for (int l = 0; l < hits.Length; l++)
						{
							BackgroundPlane backgroundPlane = (BackgroundPlane)hits[l].collider.gameObject.GetComponent(typeof(BackgroundPlane));
							if (backgroundPlane != null)
							{
								Vector3 point = hits[l].point;
								centerPoint.column = CalcColumn(point.x + 15f);
								centerPoint.row = CalcRow(hits[l].point.z + 15f);
							}
						}
						List<BaseObj.POINT> nearPoints = new List<BaseObj.POINT>();
						for (int m = 0; m < empty_back.Count; m++)
						{
							BaseObj.POINT emptyPoint = empty_back[m];
							// A cell is kept when it lies within 7 cells of the centre on both
							// axes, since the bounds are strict. For a centre of (12, 12) that
							// means columns and rows 5 to 19. The cell must also satisfy the last
							// test: its column is at least the centre column, or its row is at
							// least the centre row minus its column.
							if (centerPoint.column - 8 < emptyPoint.column && centerPoint.column + 8 > emptyPoint.column && centerPoint.row - 8 < emptyPoint.row && centerPoint.row + 8 > emptyPoint.row && (emptyPoint.column >= centerPoint.column - 0 || emptyPoint.row >= centerPoint.row - emptyPoint.column))
							{
								nearPoints.Add(emptyPoint);
							}
						}
						BaseObj.POINT giftPoint;
						// A cell near the view is preferred. If there is none, any empty cell on
						// the level is used.
						if (nearPoints.Count > 0)
						{
							giftPoint = nearPoints[UnityEngine.Random.Range(0, nearPoints.Count)];
						}
						else
						{
							giftPoint = empty_back[UnityEngine.Random.Range(0, empty_back.Count)];
						}
						Block giftBlock = CreateBlock(giftPoint.column, giftPoint.row, giftType, false, 1);
						if (giftBlock != null)
						{
							giftBlock.is_gift = true;
							UnityEngine.Object.Instantiate(magic_click_effect, new Vector3(BaseObj.CalcPosX(giftPoint.column), 0f, BaseObj.CalcPosY(giftPoint.row)), Quaternion.identity);
							sound_control.PlaySound("magic_apply_gift", Vector3.zero, null, true);
						}
					}
				}
			}
			break;
		case BaseObj.MAGIC.M_NONE:
			break;
		}
		selected_magic = BaseObj.MAGIC.M_NONE;
		magic_mode = false;
		GameLoop.num_mana_button = -1;
	}

	/// <summary>
	/// Picks a random special block type from 10 to 14 that the player's progress allows, or
	/// returns -1 when none is allowed. Progress is the larger of the recorded last easy level and
	/// the current pack_num and level_num, with each part raised separately.
	/// </summary>
	private int GetGiftType()
	{
		int lastLevelEasy = InsertHighScore.GetLastLevelEasy();
		int packNum = InsertHighScore.GetPackNum(lastLevelEasy);
		int levelInPackNum = InsertHighScore.GetLevelInPackNum(lastLevelEasy);
		if (packNum < pack_num)
		{
			packNum = pack_num;
		}
		if (levelInPackNum < level_num)
		{
			levelInPackNum = level_num;
		}
		bool allowType10 = false;
		bool allowType11 = false;
		bool allowType12 = false;
		bool allowType13 = false;
		bool allowType14 = false;
		int allowedCount = 0;
		// In pack 1, type 14 unlocks from level 4, type 13 from level 6 and type 10 from level 8;
		// every later pack allows all three. Example: current pack 1, level 5, with an older
		// record of pack 1, level 2, gives progress pack 1, level 5, so only type 14 is allowed.
		if ((packNum == 1 && levelInPackNum >= 4) || packNum > 1)
		{
			allowType14 = true;
			allowedCount++;
		}
		if ((packNum == 1 && levelInPackNum >= 6) || packNum > 1)
		{
			allowType13 = true;
			allowedCount++;
		}
		if ((packNum == 1 && levelInPackNum >= 8) || packNum > 1)
		{
			allowType10 = true;
			allowedCount++;
		}
		bool allowLatePackTypes = true;
		// Levels 3 and 6 of pack 8 turn off the later-pack rule for types 11 and 12.
		if (pack_num == 8 && (level_num == 3 || level_num == 6))
		{
			allowLatePackTypes = false;
		}
		// Types 11 and 12 test the current pack_num and level_num for pack 5, with type 11 from
		// level 8 and type 12 from level 3. Beyond pack 5 they use the recorded progress pack
		// instead.
		if ((pack_num == 5 && level_num >= 8) || (packNum > 5 && allowLatePackTypes))
		{
			allowType11 = true;
			allowedCount++;
		}
		if ((pack_num == 5 && level_num >= 3) || (packNum > 5 && allowLatePackTypes))
		{
			allowType12 = true;
			allowedCount++;
		}
		if (allowedCount != 0)
		{
			// Draws 10 to 14 until it hits an allowed type, so every allowed type is equally
			// likely. The loop ends because allowedCount > 0 means at least one type is allowed.
			while (true)
			{
				int roll = UnityEngine.Random.Range(10, 15);
				switch (roll)
				{
				case 10:
					if (allowType10)
					{
						return 10;
					}
					continue;
				case 11:
					if (allowType11)
					{
						return 11;
					}
					continue;
				case 12:
					if (allowType12)
					{
						return 12;
					}
					continue;
				case 13:
					if (allowType13)
					{
						return 13;
					}
					continue;
				case 14:
					if (allowType14)
					{
						return 14;
					}
					continue;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Looks up the block in the cell and forwards it. An empty cell gives null, which the other
	/// overload ignores.
	/// </summary>
	public void ExplodeBlock(int _column, int _row, bool _magic)
	{
		Block block = FindBlock(_column, _row, 1);
		ExplodeBlock(block, _magic);
	}

	/// <summary>
	/// Ignores null and blocks already marked for_explode, so each block is scored and processed
	/// once. Each accepted call adds 10 to this_level_score and runs ExplodeChests.
	/// </summary>
	public void ExplodeBlock(Block block, bool _magic)
	{
		if (block == null || block.for_explode)
		{
			return;
		}
		if (_magic)
		{
			block.magic_explode = true;
		}
		// Types 10 and 13 set off a bomb at the block's cell, with the flag passed as true for
		// type 13. The block is marked for_explode only after ExplodeBomb returns.
		if (block.block_type == 10 || block.block_type == 13)
		{
			BaseObj.POINT bombPoint = default(BaseObj.POINT);
			bombPoint.column = block.column;
			bombPoint.row = block.row;
			save_camera_pos = Camera.mainCamera.transform.position;
			ExplodeBomb(bombPoint, block.block_type == 13, false);
			block.for_explode = true;
		}
		else
		{
			block.for_explode = true;
			if (block.block_type == 12)
			{
				ExplodeRocket(block);
			}
		}
		this_level_score += 10;
		ExplodeChests();
	}

	/// <summary>
	/// Pushes blocks outward from the clicked cell in square rings, starting with the outermost
	/// ring (radius start_impuls_strenght) and moving inward. A ring's strength is start - ring +
	/// 2, so inner rings push farther. With a start of 2, ring 2 gets strength 2, ring 1 gets 3 and
	/// the centre gets 3.
	/// </summary>
	private void ApplyImpuls(int _col, int _row)
	{
		int ring = start_impuls_strenght;
		while (ring > 0)
		{
			// i is the row offset and j the column offset, so directions 1 and 2 are the top and
			// bottom rows of the square.
			for (int i = -ring; i < ring + 1; i++)
			{
				int impuls_dir = 0;
				// The top and bottom edges of a ring, including its corners, use direction 1
				// (row-ring) or 2 (row+ring). Only the side cells left over get direction 3 (left)
				// or 4 (right), so corners are never pushed twice.
				if (i == -ring || i == ring)
				{
					for (int j = -ring; j < ring + 1; j++)
					{
						if (i == -ring)
						{
							impuls_dir = 1;
						}
						else
						{
							impuls_dir = 2;
						}
						CheckAndMoveImpulsBlock(_col + j, _row + i, start_impuls_strenght - ring + 2, impuls_dir, ring);
					}
					continue;
				}
				CheckAndMoveImpulsBlock(_col - ring, _row + i, start_impuls_strenght - ring + 2, 3, ring);
				CheckAndMoveImpulsBlock(_col + ring, _row + i, start_impuls_strenght - ring + 2, 4, ring);
			}
			ring--;
		}
		// After the loop ring is 0, so the centre block is pushed with a radius of 0.
		CheckAndMoveImpulsBlock(_col, _row, start_impuls_strenght + 1, UnityEngine.Random.Range(1, 5), ring);
	}

	/// <summary>
	/// Only block types 1 to 14 and 16 are affected. A block that cannot be pushed and is not
	/// already moving explodes as magic instead.
	/// </summary>
	private void CheckAndMoveImpulsBlock(int _col, int _row, int _strenght, int _dir, int _radius)
	{
		Block block = FindBlock(_col, _row, 1);
		if (block != null && ((block.block_type >= 1 && block.block_type <= 14) || block.block_type == 16))
		{
			if (!CheckAndMoveImpulsBlock(block, _strenght, _dir, _radius) && block.moving_object == null)
			{
				ExplodeBlock(block, true);
			}
		}
	}

	/// <summary>
	/// Returns true only when a path was found and a move started. It returns false for a block
	/// that is already moving, for a cell where FindBlock with 2 finds something, or when no target
	/// cell is reachable.
	/// </summary>
	private bool CheckAndMoveImpulsBlock(Block block, int _strenght, int _dir, int _radius)
	{
		if (block.moving_object != null)
		{
			return false;
		}
		bool result = false;
		int column = block.column;
		int row = block.row;
		Block blockAbove = FindBlock(column, row, 2);
		if (blockAbove == null && block != null && ((block.block_type >= 1 && block.block_type <= 14) || block.block_type == 16))
		{
			List<BaseObj.POINT> targets = new List<BaseObj.POINT>();
			if (_dir == 1 || _dir == 2)
			{
				// Targets lie at distances strength - radius through the starting strength, and
				// the sideways band narrows by one at each step. Example with strength 3, radius 1
				// and direction 2: distance 2 spans columns -3 to +3, then distance 3 spans -2 to
				// +2.
				for (int distance = _strenght - _radius, maxDistance = _strenght; distance <= maxDistance; distance++)
				{
					int sign = -1;
					if (_dir == 2)
					{
						sign = 1;
					}
					for (int i = -_strenght; i < _strenght + 1; i++)
					{
						if (background_map[column + i, row + distance * sign] != 0 && pathfinding_map[column + i, row + distance * sign] == 0)
						{
							BaseObj.POINT target = default(BaseObj.POINT);
							target.column = column + i;
							target.row = row + distance * sign;
							targets.Add(target);
						}
					}
					_strenght--;
				}
			}
			if (_dir == 3 || _dir == 4)
			{
				for (int distance = _strenght - _radius, maxDistance = _strenght; distance <= maxDistance; distance++)
				{
					int sign = -1;
					if (_dir == 4)
					{
						sign = 1;
					}
					for (int j = -_strenght; j < _strenght + 1; j++)
					{
						if (background_map[column + distance * sign, row + j] != 0 && pathfinding_map[column + distance * sign, row + j] == 0)
						{
							BaseObj.POINT target = default(BaseObj.POINT);
							target.column = column + distance * sign;
							target.row = row + j;
							targets.Add(target);
						}
					}
					_strenght--;
				}
			}
			// Targets are tried in random order, and each unreachable one is removed. The first
			// reachable target has its path written into the block. The block is set as
			// selected_object for FindPathForMove and cleared again afterwards.
			while (targets.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, targets.Count);
				if (CalcPath(out block.path_final_vector, out block.path_final, column, row, targets[index].column, targets[index].row, true))
				{
					block.path_count = 0;
					selected_object = block.gameObject;
					move_pos_x = targets[index].column;
					move_pos_y = targets[index].row;
					FindPathForMove(false);
					selected_object = null;
					result = true;
					break;
				}
				targets.Remove(targets[index]);
			}
		}
		return result;
	}

	/// <summary>
	/// Works like the impulse push, but skips frozen and double-frozen blocks, accepts only types 1
	/// to 14, starts at distance 1 and reports no result. Example with strength 3: distance 1 spans
	/// offsets -3 to +3, distance 2 spans -2 to +2 and distance 3 spans -1 to +1.
	/// </summary>
	private void CheckAndMoveBlock(Block block, int _strenght, int _dir)
	{
		if (block.moving_object != null || block.frozen || block.double_frozen)
		{
			return;
		}
		int column = block.column;
		int row = block.row;
		Block blockAbove = FindBlock(column, row, 2);
		if (blockAbove == null && block != null && block.block_type >= 1 && block.block_type <= 14)
		{
			List<BaseObj.POINT> targets = new List<BaseObj.POINT>();
			if (_dir == 1 || _dir == 2)
			{
				for (int distance = 1, maxDistance = _strenght; distance <= maxDistance; distance++)
				{
					int sign = -1;
					if (_dir == 2)
					{
						sign = 1;
					}
					for (int i = -_strenght; i < _strenght + 1; i++)
					{
						if (background_map[column + i, row + distance * sign] != 0 && pathfinding_map[column + i, row + distance * sign] == 0)
						{
							BaseObj.POINT target = default(BaseObj.POINT);
							target.column = column + i;
							target.row = row + distance * sign;
							targets.Add(target);
						}
					}
					_strenght--;
				}
			}
			if (_dir == 3 || _dir == 4)
			{
				for (int distance = 1, maxDistance = _strenght; distance <= maxDistance; distance++)
				{
					int sign = -1;
					if (_dir == 4)
					{
						sign = 1;
					}
					for (int j = -_strenght; j < _strenght + 1; j++)
					{
						if (background_map[column + distance * sign, row + j] != 0 && pathfinding_map[column + distance * sign, row + j] == 0)
						{
							BaseObj.POINT target = default(BaseObj.POINT);
							target.column = column + distance * sign;
							target.row = row + j;
							targets.Add(target);
						}
					}
					_strenght--;
				}
			}
			while (targets.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, targets.Count);
				if (CalcPath(out block.path_final_vector, out block.path_final, column, row, targets[index].column, targets[index].row, true))
				{
					block.path_count = 0;
					selected_object = block.gameObject;
					move_pos_x = targets[index].column;
					move_pos_y = targets[index].row;
					FindPathForMove(false);
					selected_object = null;
					break;
				}
				targets.Remove(targets[index]);
			}
		}
	}

	/// <summary>
	/// Breadth-first search from the start cell to the final cell on a copy of the occupancy grid.
	/// The copy is padded with a one-cell blocked border so neighbour lookups never leave the
	/// array, which shifts all coordinates by +1. Example: cell (0, 0) is stored at (1, 1). Returns
	/// true when the target is reached.
	/// </summary>
	public bool CalcPath(out List<Vector2> _path_final_vector, out List<BaseObj.POINT> _path_final, int start_column, int start_row, int final_column, int final_row, bool fill_path)
	{
		Level.PATHARRAY[,] cells = new Level.PATHARRAY[BaseObj.level_size_x + 2, BaseObj.level_size_y + 2];
		List<BaseObj.POINT> queue = new List<BaseObj.POINT>();
		List<BaseObj.POINT> wayBack = new List<BaseObj.POINT>();
		_path_final = new List<BaseObj.POINT>();
		// The vector path stays null, and _path_final stays empty, unless fill_path is true and a
		// path is found.
		_path_final_vector = null;
		start_column++;
		start_row++;
		final_column++;
		final_row++;
		for (int i = 0; i < BaseObj.level_size_y; i++)
		{
			for (int j = 0; j < BaseObj.level_size_x; j++)
			{
				// The hero uses its own grid whenever it is the selected or moving object; every
				// other object uses pathfinding_map.
				if (hero_script.gameObject == selected_object || hero_script.gameObject == moving_object)
				{
					cells[j + 1, i + 1].block = pathfinding_map_for_hero[j, i];
				}
				else
				{
					cells[j + 1, i + 1].block = pathfinding_map[j, i];
				}
				cells[j + 1, i + 1].mark = 0;
				cells[j + 1, i + 1].p_column = 0;
				cells[j + 1, i + 1].p_row = 0;
			}
		}
		for (int k = 0; k < BaseObj.level_size_x + 2; k++)
		{
			cells[k, 0].block = 1;
			cells[k, BaseObj.level_size_y + 1].block = 1;
		}
		for (int l = 0; l < BaseObj.level_size_y + 2; l++)
		{
			cells[0, l].block = 1;
			cells[BaseObj.level_size_x + 1, l].block = 1;
		}
		// A blocked target fails at once. The start cell is never checked, so the mover's own
		// occupied cell does not stop the search.
		if (cells[final_column, final_row].block != 0)
		{
			return false;
		}
		cells[start_column, start_row].mark = 1;
		BaseObj.POINT point;
		point.column = start_column;
		point.row = start_row;
		queue.Clear();
		queue.Add(point);
		// The List is used as a FIFO queue. Cells are marked when they are queued, so each cell is
		// visited once, and the first arrival at the target is a shortest path in steps.
		while (true)
		{
			BaseObj.POINT current;
			if (queue.Count > 0)
			{
				current = queue[0];
			}
			else
			{
				return false;
			}
			queue.Remove(queue[0]);
			if (current.column == final_column && current.row == final_row)
			{
				// Follows parent links back to the start, reverses them so the path runs from
				// start to target and includes both ends, and shifts each point back by -1 into
				// grid coordinates before the path is turned into vectors.
				if (fill_path)
				{
					point.column = current.column;
					point.row = current.row;
					wayBack.Add(point);
					while (current.column != start_column || current.row != start_row)
					{
						point.column = cells[current.column, current.row].p_column;
						point.row = cells[current.column, current.row].p_row;
						wayBack.Add(point);
						current.column = point.column;
						current.row = point.row;
					}
					_path_final.Clear();
					for (int n = wayBack.Count - 1; n >= 0; n--)
					{
						_path_final.Add(wayBack[n]);
					}
					for (int m = 0; m < _path_final.Count; m++)
					{
						BaseObj.POINT step = _path_final[m];
						step.column--;
						step.row--;
						_path_final[m] = step;
					}
					wayBack.Clear();
					ConvertPathToVector(_path_final, out _path_final_vector);
				}
				return true;
			}
			// Neighbours are queued in a fixed order: row - 1, column + 1, row + 1, then column -
			// 1. That order decides which path is chosen when several are equally short.
			if (cells[current.column, current.row - 1].mark == 0 && cells[current.column, current.row - 1].block == 0)
			{
				cells[current.column, current.row - 1].mark = 1;
				cells[current.column, current.row - 1].p_column = current.column;
				cells[current.column, current.row - 1].p_row = current.row;
				point.column = current.column;
				point.row = current.row - 1;
				queue.Add(point);
			}
			if (cells[current.column + 1, current.row].mark == 0 && cells[current.column + 1, current.row].block == 0)
			{
				cells[current.column + 1, current.row].mark = 1;
				cells[current.column + 1, current.row].p_column = current.column;
				cells[current.column + 1, current.row].p_row = current.row;
				point.column = current.column + 1;
				point.row = current.row;
				queue.Add(point);
			}
			if (cells[current.column, current.row + 1].mark == 0 && cells[current.column, current.row + 1].block == 0)
			{
				cells[current.column, current.row + 1].mark = 1;
				cells[current.column, current.row + 1].p_column = current.column;
				cells[current.column, current.row + 1].p_row = current.row;
				point.column = current.column;
				point.row = current.row + 1;
				queue.Add(point);
			}
			if (cells[current.column - 1, current.row].mark == 0 && cells[current.column - 1, current.row].block == 0)
			{
				cells[current.column - 1, current.row].mark = 1;
				cells[current.column - 1, current.row].p_column = current.column;
				cells[current.column - 1, current.row].p_row = current.row;
				point.column = current.column - 1;
				point.row = current.row;
				queue.Add(point);
			}
		}
	}
}
