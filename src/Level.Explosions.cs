/*
 * Finds and resolves match chains on a grid of blocks, spreads bomb, dynamite, rocket and
 * chain-light effects, and paints preview highlights on background tiles while a spell is aimed.
 * CheckBlockForExplode drives a resolve: for each eligible seed block it flood-fills neighbours
 * through FindBlocksChain and CheckBlock, which also raise the was_bomb, was_rocket and
 * was_chain_light flags, then explodes chains of three or more, scores them and triggers the bonus
 * effects. Bomb spreading shares already_explosed_bomb and recurse_bomb_count, and
 * CheckBlockForExplode resets the counter before each ExplodeBomb it starts.
 * CheckBackTilesEmission hands the aiming preview to one SetBackTileFor method per spell; each
 * sets for_explode or set_red on BackTile objects and decides can_use_magic. Layer-1 lookups go
 * through blocks_map_for_find, which CreateBlocksMap builds.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;

public partial class Level : BaseObj {

    /// <summary>
    /// Marks the background tile at a cell for the preview. Cells without a tile, or with a nonzero
    /// crosses_map entry, stay unmarked, and unlike the bomb paths the tile is not added to
    /// back_tile_for_explode.
    /// </summary>
    private void TileForExplode(int _column, int _row) {
        BackTile back_tile = FindBackTile(_column, _row);
        if(back_tile != null && crosses_map[back_tile.column, back_tile.row] == 0) {
            back_tile.for_explode = true;
        }
    }

    /// <summary>
    /// Walks the same square or cross pattern as ExplodeBomb but only records what would be hit.
    /// Unmarked background tiles without a cross are flagged and collected in
    /// back_tile_for_explode, and a chain-light block records its position. Any bomb (10) or
    /// dynamite (13) not yet in already_explosed_bomb is followed recursively with its own radius.
    /// </summary>
    private void CheckExplodeBombPoints (POINT bomb_point, bool dynamite) {
              
        // The counter is only incremented here, so it caps the total number of calls at 100 until
        // it is set back to zero; it does not just limit the depth.
        recurse_bomb_count++;
        if (recurse_bomb_count > 100) return;
        // Recording the point before the loop keeps the bomb's own cell, met at j = 0, k = 0, from
        // being followed again.
        already_explosed_bomb.Add(bomb_point);
        int radius = bomb_radius;
        if (dynamite) radius = dynamite_radius;
        for(int j = -radius; j < (radius + 1); j++) {
            for(int k = -radius; k < (radius + 1); k++) {
                // Dynamite skips every cell that is off both the bomb's row and its column, so it
                // covers a cross: with radius 2 that is 9 cells instead of the 25 of a square.
                if (dynamite && (j != 0) && (k != 0)) continue;
                BackTile back_tile = FindBackTile(bomb_point.column + j, bomb_point.row + k);
                // The !for_explode test keeps each tile in back_tile_for_explode only once.
                if (back_tile != null && !back_tile.for_explode && crosses_map[back_tile.column, back_tile.row] == 0) {
                    back_tile.for_explode = true;
                    back_tile_for_explode.Add(back_tile);
                }
                Block block = FindBlock(bomb_point.column + j, bomb_point.row + k, 1);
                if (block != null && block.block_type == 11) {
                    was_chain_light = true;
                    chain_light_pos = block.GetPoint();
                }
                // The block under selected_object is never followed as a bomb, although the
                // chain-light check above still sees it.
                if (block != null && block.gameObject != selected_object) {
                    if ((block.block_type == 10) || (block.block_type == 13)) {
                        POINT point_new = new POINT();
                        point_new.column = bomb_point.column + j;
                        point_new.row = bomb_point.row + k;
                        bool finded = false;
                        // Linear scan of the visited points; a point stays visited until
                        // already_explosed_bomb is cleared.
                        for (int i = 0; i < already_explosed_bomb.Count; i++) {
                            POINT point = already_explosed_bomb[i];
                            if (point.column == point_new.column) {
                                if (already_explosed_bomb[i].row == point_new.row) {
                                    finded = true;
                                }
                            }
                        }

                        if (finded == false) {
                            // Type 13 makes the recursive call use the dynamite cross.
                            CheckExplodeBombPoints(point_new, block.block_type == 13);
                        }
                    }
                }
            }
        }                                 
    }

    /// <summary>
    /// Flood-fills from a cell over blocks matching type and adds their background tiles to
    /// back_tile_for_explode. from_dir names the step that reached the cell (1 = column + 1, 2 =
    /// column − 1, 3 = row − 1, 4 = row + 1), so the cell just left is not called again directly.
    /// Cells accepted by CheckNewBlockPos are added and spread from in the same way.
    /// </summary>
    private void FindBlocksChainForBack(int column, int row, int type, int from_dir) {
        // Stops once recurse_count exceeds 10000; this method never changes recurse_count itself.
        if (recurse_count > 10000) return;
        if (!BlockCanExplode(type)) return;
        if (type == 16) return;        
        // With any_type false, CheckBlock also sets was_chain_light, was_bomb and was_rocket as
        // side effects for the blocks it accepts.
        if (CheckBlock(column, row, type, false)) {           
            Block finded_block = FindBlock(column, row, 1);                
            if (finded_block != null && finded_block.gameObject != selected_object) {                    
                BackTile back_tile = FindBackTile(column, row);
                if (back_tile == null) return;
                // The coordinate check is what ends the recursion around loops in the grid:
                // from_dir only blocks the immediate step back, not a path that circles a 2 × 2
                // group.
                for (int i = 0; i < back_tile_for_explode.Count; i++) {
                    BackTile block = back_tile_for_explode[i];
                    if (back_tile.column == block.column && back_tile.row == block.row) {
                        return;
                    }
                }

                back_tile_for_explode.Add(back_tile);

                if (from_dir != 2) FindBlocksChainForBack(column + 1, row, type, 1);
                if (from_dir != 1) FindBlocksChainForBack(column - 1, row, type, 2);
                if (from_dir != 4) FindBlocksChainForBack(column, row - 1, type, 3);
                if (from_dir != 3) FindBlocksChainForBack(column, row + 1, type, 4);
            }
        }
        // If the first branch already added this tile, the duplicate scan below returns, so a cell
        // is never added twice.
        if (CheckNewBlockPos(column, row, type)) {            
            BackTile back_tile = FindBackTile(column, row);
            if (back_tile == null) return;
            for (int i = 0; i < back_tile_for_explode.Count; i++) {
                BackTile block = back_tile_for_explode[i];
                if (back_tile.column == block.column && back_tile.row == block.row) {
                    return;
                }
            }

            back_tile_for_explode.Add(back_tile);


            if (from_dir != 2) FindBlocksChainForBack(column + 1, row, type, 1);
            if (from_dir != 1) FindBlocksChainForBack(column - 1, row, type, 2);
            if (from_dir != 4) FindBlocksChainForBack(column, row - 1, type, 3);
            if (from_dir != 3) FindBlocksChainForBack(column, row + 1, type, 4);
        }
    }

    /// <summary>
    /// Runs one full resolve: ordinary chains first, then chains seeded by bonus blocks. Returns
    /// true if either pass exploded anything. killing_block_9_count and the visited-bomb list are
    /// reset once here, so both passes share them.
    /// </summary>
    public bool CheckBlockForExplode() {
        killing_block_9_count = 0;
        already_explosed_bomb.Clear();      
        bool exploded = false;      
        exploded = CheckBlockForExplode(false);   
        bool exploded_mag = CheckBlockForExplode(true);          
        if (exploded || exploded_mag) {
            // Integer Random.Range excludes 100, so 50 of the 100 outcomes (0 to 49) play the two
            // delayed sounds, about half the time, and only when the goblin mage character exists.
            if (UnityEngine.Random.Range(0, 100) < 50) {
                Character character = FindCharacter(CHARACTER_GOBLIN_MAG);
                if (character != null) {
                    StartCoroutine(WaitAndPlaySound(0.2f, "goblin_mag_complain", character.transform.position));
                    StartCoroutine(WaitAndPlaySound(0.7f, "hero_tease", hero_script.transform.position));   
                }
            }
        }  
        return exploded || exploded_mag;
    }

    /// <summary>
    /// One pass over blocks_array. With only_bonuses false, seeds are ordinary blocks and types 10,
    /// 11, 12, 13 and 14 are skipped; with true, only those five types seed. CheckBlock accepts
    /// those five types next to any seed, so bonus blocks join every neighbouring chain. Each seed
    /// gets fresh flags and a fresh chain, so chains are scored separately, and ExplodeChests runs
    /// once the pass ends.
    /// </summary>
    public bool CheckBlockForExplode(bool only_bonuses) {
        bool exploded = false;
        wait_for_explode = 0.0f;
        
        blocks_for_explode = new List<Block>();
        for (int n = 0; n < blocks_array.Count; n++) {
            Block block = blocks_array[n];
            int type = block.block_type;
            // Blocks that are still appearing, moving or already flagged cannot seed a chain.
            if (block.appear_far) continue;
            if (block.moving_object != null) continue;
            if (block.for_explode) continue;

            if (!only_bonuses) {
                // Empty body with else continue: the seed is used only when its type is none of
                // the five bonus types.
                if (
                    (type != 10) &&
                    (type != 13) &&
                    (type != 12) &&
                    (type != 11) &&
                    (type != 14)
                   ) {
                } else continue;
            } else {
                // Bonus pass: the five bonus types fall through to break and the seed is used;
                // every other type continues.
                switch (type) {
                    case 10:
                    case 13:
                    case 12:
                    case 11:
                    case 14:
                        break;
                    default: continue;
                }
            }
            
            
            // These values belong to the current seed's chain; CheckBlock sets the flags again
            // while the fill runs.
            recurse_count = 0;
            was_chain_light = false;                             
            was_bomb = false;
            was_rocket = false;
            // The seed is added directly, without CheckBlock, and the fill starts from its four
            // neighbours.
            blocks_for_explode.Add(block);
            FindBlocksChain(block.column + 1, block.row, type, 1);
            FindBlocksChain(block.column - 1, block.row, type, 2);
            FindBlocksChain(block.column, block.row - 1, type, 3);
            FindBlocksChain(block.column, block.row + 1, type, 4); 
                               
            // A chain needs at least three blocks, seed included.
            if (blocks_for_explode.Count > 2) {
                exploded = true;
                for (int j = 0; j < blocks_for_explode.Count; j++) {
                    BlockForExplode(blocks_for_explode[j]);
                }
                
                success_turn_count++;
                // Score is count × 10 × (count − 4 + success_turn_count), using the count already
                // incremented above. Three blocks on the first success give 3 × 10 × 0 = 0, four
                // give 4 × 10 × 1 = 40 and five give 5 × 10 × 2 = 100. Three blocks on a second
                // success give 3 × 10 × 1 = 30.
                this_level_score += blocks_for_explode.Count * 10 * (blocks_for_explode.Count - 4 + (success_turn_count));

                if (can_show_message) {
                    if (success_turn_count > 1) {
                        dialogue_script.StartMessage("Combo x" + success_turn_count, 1.0f, 1.0f);
                    } else {
                        // Only reached on the first success, when the combo message is not shown:
                        // four blocks show "Long line x2".
                        if (blocks_for_explode.Count > 3) {
                            dialogue_script.StartMessage("Long line x" + (blocks_for_explode.Count - 2), 1.0f, 1.0f);                        
                        }
                    }
                    
                }

                if (was_bomb) {
                    // The main camera position is stored before any bomb of this chain explodes.
                    save_camera_pos = Camera.mainCamera.transform.position;                                                        
                    for (int j = 0; j < blocks_for_explode.Count; j++) {                            
                        if (blocks_for_explode[j].block_type == 10 || 
                                blocks_for_explode[j].block_type == 13) {
                            // The counter is reset for each bomb in the chain, so each one gets
                            // its own budget of 100 ExplodeBomb calls, while already_explosed_bomb
                            // keeps growing across them.
                            recurse_bomb_count = 0;

                            ExplodeBomb(blocks_for_explode[j].GetPoint(), blocks_for_explode[j].block_type == 13, false);
                        }
                    }                        
                }

                if (was_rocket) {
                    // Every flagged rocket in blocks_array fires here, not only the rockets in
                    // this chain.
                    for (int j = 0; j < blocks_array.Count; j++) {
                        if (blocks_array[j].block_type == 12 &&
                                blocks_array[j].for_explode) {
                            ExplodeRocket(blocks_array[j]);                            
                        }
                    }
                 }

                if (was_chain_light) {
                    // chain_light_pos holds the last chain-light block seen by CheckBlock or a
                    // blast.
                    Block chain_block = FindBlock(chain_light_pos, 1);
                    GameObject effect = (GameObject)Instantiate(fx_chain_light_for_magic, chain_block.gameObject.transform.position, Quaternion.identity);                                                                
                    MeteoritMove meteorit = effect.GetComponent<MeteoritMove>();
                    meteorit.SetPoint(chain_block.column, chain_block.row);
                    meteorit.random_speed = false;
                    meteorit.play_sound = false;
                    meteorit.SetSpeed(5000f);

                    GameObject chain_effect = (GameObject)Instantiate(chain_light_effect, chain_block.gameObject.transform.position, Quaternion.identity);
                    ChainMoveEffect chain_move_effect = chain_effect.GetComponent<ChainMoveEffect>();
                    if (chain_move_effect != null) {
                        chain_move_effect.AddStartPosition(chain_block.transform.position);
                        // The chain effect moves from the chain-light block to every unflagged
                        // block of the seed's type; in the bonus pass that type is the bonus
                        // seed's own type.
                        for (int j = 0; j < blocks_array.Count; j++) {
                            if (blocks_array[j].block_type == type &&
                                blocks_array[j].for_explode == false &&
                                blocks_array[j] != chain_block &&
                                chain_block != null) {                                
                                chain_move_effect.AddPositionForMove(blocks_array[j]);
                            }
                        }
                    }                                       
                }
            }
            // Emptied after each seed, so the next seed starts a new chain.
            blocks_for_explode.Clear();
        }

        ExplodeChests();

        return exploded;
    }

    /// <summary>
    /// For each flagged block of types 1 to 14, any neighbour of type 16 or 17 in the four
    /// orthogonal cells is flagged too and timed one explode_delay after that block. A block
    /// waiting 0.3 with explode_delay 0.1 gives the neighbour 0.4. A neighbour next to several
    /// flagged blocks keeps the time from the last one in array order.
    /// </summary>
    private void ExplodeChests() {
        for (int i = 0; i < blocks_array.Count; i++) {
            Block block = blocks_array[i];
            if (block.block_type >= 1 && block.block_type <= 14 && block.for_explode) {
                Block find = FindBlock(block.column - 1, block.row, 1);
                if (find != null) {
                    if (find.block_type == 16 || find.block_type == 17) {
                        BlockForExplode(find, false);
                        find.waiting_time_for_explode = block.waiting_time_for_explode + explode_delay;
                    }
                }
                find = FindBlock(block.column + 1, block.row, 1);
                if (find != null) {
                    if (find.block_type == 16 || find.block_type == 17) {
                        BlockForExplode(find, false);
                        find.waiting_time_for_explode = block.waiting_time_for_explode + explode_delay;
                    }
                }
                find = FindBlock(block.column, block.row - 1, 1);
                if (find != null) {
                    if (find.block_type == 16 || find.block_type == 17) {
                        BlockForExplode(find, false);
                        find.waiting_time_for_explode = block.waiting_time_for_explode + explode_delay;
                    }
                }
                find = FindBlock(block.column, block.row + 1, 1);
                if (find != null) {
                    if (find.block_type == 16 || find.block_type == 17) {
                        BlockForExplode(find, false);
                        find.waiting_time_for_explode = block.waiting_time_for_explode + explode_delay;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only a type-12 block fires. It draws random indexes into blocks_array and sends a rocket at
    /// each unflagged, not yet selected block of types 1 to 14 or 16. It marks each target
    /// rocket_select_for_destroy so later draws skip it.
    /// </summary>
    private void ExplodeRocket(Block block) {
        if (block.block_type == 12) {
            int rockets = rocket_count;
            int count = 0;
            while(rockets > 0) {                
                int index = UnityEngine.Random.Range(0, blocks_array.Count);
                Block magic_block = blocks_array[index];
                if (!magic_block.rocket_select_for_destroy && !magic_block.for_explode) {
                    if ((magic_block.block_type >= 1 && magic_block.block_type <= 14) || magic_block.block_type == 16) {
                        rockets--;                        
                        magic_block.rocket_select_for_destroy = true;
                               
                        GameObject obj = null;
                        // Range(0, 2) yields 0 or 1, so each rocket prefab is chosen with equal
                        // chance.
                        if (UnityEngine.Random.Range(0, 2) == 0) {                            
                            obj = (GameObject)GameObject.Instantiate(ResLoader.small_rocket_1, block.transform.position, Quaternion.identity);
                        } else {                            
                            obj = (GameObject)GameObject.Instantiate(ResLoader.small_rocket_2, block.transform.position, Quaternion.identity);
                        }
                        
                        Rocket rocket = (Rocket)obj.GetComponent(typeof(Rocket));
                        rocket.target = magic_block.gameObject;
                    }          
                }
                // Draws that miss still count, so there are at most 101 draws, and fewer than
                // rocket_count rockets launch when few blocks qualify.
                count++;
                if (count > 100) break;
            }
        }
    }

    /// <summary>
    /// Explodes a bomb and passes every block in its pattern to BlockForExplode. It fires any
    /// rocket caught at once, records chain lights, and recurses into bombs and dynamite not yet in
    /// already_explosed_bomb. The point is listed before the loop, so the bomb's own block at the
    /// centre is exploded but not followed again.
    /// </summary>
    private void ExplodeBomb(POINT bomb_point, bool dynamite, bool magic) {
        recurse_bomb_count++;
        if (recurse_bomb_count > 100) return;
        already_explosed_bomb.Add(bomb_point);
        // Dynamite is checked last, so it overrides the magic radius when both are set.
        int radius = bomb_radius;
        if (magic) radius = bomb_radius_magic;
        if (dynamite) radius = dynamite_radius;


        SmallShake(radius);
         
        for (int j = -radius; j < (radius + 1); j++) {
            for (int k = -radius; k < (radius + 1); k++) {
                if (dynamite && (j != 0) && (k != 0)) continue;
                // Magic blasts draw only a centre meteor effect, the larger one when radius
                // exceeds 1. Ordinary bombs draw a centre effect and a child effect on every other
                // pattern cell. Dynamite picks its larger centre effect only when radius exceeds
                // 2. Effects are placed on every pattern cell, with or without a block there.
                if(magic && j == 0 && k == 0) {
                    if (radius > 1)
                        Instantiate(meteorit_center_effect_2, new Vector3(CalcPosX(bomb_point.column), 0, CalcPosY(bomb_point.row)), Quaternion.identity);
                    else
                        Instantiate(meteorit_center_effect, new Vector3(CalcPosX(bomb_point.column), 0, CalcPosY(bomb_point.row)), Quaternion.identity);
                } else if(!magic) {
                    if (!dynamite) {
                        if (j == 0 && k == 0) {
                            if (radius > 1) Instantiate(explode_center_bomb_effect_2, new Vector3(CalcPosX(bomb_point.column + j), 0, CalcPosY(bomb_point.row + k)), Quaternion.identity);
                            else Instantiate(explode_center_bomb_effect, new Vector3(CalcPosX(bomb_point.column + j), 0, CalcPosY(bomb_point.row + k)), Quaternion.identity);
                        } else {
                            Instantiate(explode_child_bomb_effect, new Vector3(CalcPosX(bomb_point.column + j), 0, CalcPosY(bomb_point.row + k)), Quaternion.identity);
                        }
                    } else {
                        if (j == 0 && k == 0) {
                            if (radius > 2) Instantiate(explode_center_dynamite_effect_2, new Vector3(CalcPosX(bomb_point.column + j), 0, CalcPosY(bomb_point.row + k)), Quaternion.identity);
                            else Instantiate(explode_center_dynamite_effect, new Vector3(CalcPosX(bomb_point.column + j), 0, CalcPosY(bomb_point.row + k)), Quaternion.identity);
                        } else {
                            Instantiate(explode_child_dynamite_effect, new Vector3(CalcPosX(bomb_point.column + j), 0, CalcPosY(bomb_point.row + k)), Quaternion.identity);
                        }
                    }
                }

                Block block = FindBlock(bomb_point.column + j, bomb_point.row + k, 1);
                if (block != null) {
                    BlockForExplode(block, false, true, magic);
                    if (block.block_type == 11) {
                        was_chain_light = true;
                        chain_light_pos = block.GetPoint();
                    }
                    if (block.block_type == 12) {
                        // A rocket caught in a blast fires immediately rather than waiting for the
                        // was_rocket pass.
                        ExplodeRocket(block);
                    }
                    if ((block.block_type == 10) || (block.block_type == 13)) {
                        POINT point_new = new POINT();
                        point_new.column = bomb_point.column + j;
                        point_new.row = bomb_point.row + k;
                        bool finded = false;
                        for(int i = 0; i < already_explosed_bomb.Count; i++) {
                            POINT point = already_explosed_bomb[i];
                            if(point.column == point_new.column) {
                                if (already_explosed_bomb[i].row == point_new.row) {
                                    finded = true;
                                }
                            }
                        }

                        if (finded == false) {
                            ExplodeBomb (point_new, block.block_type == 13, false); 
                        }                        
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns -1 when layer 1 has no block at the cell, including off-board cells, since FindBlock
    /// checks bounds.
    /// </summary>
    private int GetBlockType (int column, int row) {
        Block block = FindBlock(column, row, 1);
        if (block != null) {
            return block.block_type;
        }

        return -1;
    }

    /// <summary>
    /// Collects into blocks_for_explode the orthogonally connected blocks that CheckBlock accepts
    /// for type, using the same from_dir scheme as FindBlocksChainForBack.
    /// </summary>
    private void FindBlocksChain(int column, int row, int type, int from_dir) {
        if (recurse_count > 10000) return;
        if (!BlockCanExplode(type)) return;
        if (type == 16) return;
        if (CheckBlock(column, row, type, false)) {
            Block finded_block = FindBlock(column, row, 1);            
            // FindBlock cannot return null here, because CheckBlock returns true only after
            // finding a block.
            if (finded_block.moving_object != null) return;
            // The point check ends the fill around loops, and a path that circles back to the seed
            // stops there because the seed is already listed.
            for (int i = 0; i < blocks_for_explode.Count; i++) {
                Block block = blocks_for_explode[i];
                if (finded_block.CompareWithPoint(block.GetPoint())) return;
            }
            blocks_for_explode.Add(finded_block);            
                                    
            if (from_dir != 2) FindBlocksChain(column + 1, row, type, 1);
            if (from_dir != 1) FindBlocksChain(column - 1, row, type, 2);
            if (from_dir != 4) FindBlocksChain(column, row - 1, type, 3);
            if (from_dir != 3) FindBlocksChain(column, row + 1, type, 4);
        }
    }
    
    /// <summary>
    /// Accepts a block that exists, is not moving and is not flagged, unless any_type allows
    /// flagged ones. It must also match type or be one of the bonus types 10, 11, 12, 13 or 14. The
    /// chain-light, bomb and rocket flags are set before the type test, but only for blocks that
    /// pass the flagged and moving test.
    /// </summary>
    private bool CheckBlock(int column, int row, int type, bool any_type) {
        Block find = FindBlock(column, row, 1);
        if (find != null) {
            if ((find.for_explode && !any_type) || (find.moving_object != null)) return false;
            if (find.block_type == 11) {
                was_chain_light = true;
                chain_light_pos = find.GetPoint();
            }
            if (find.block_type == 10 || find.block_type == 13) {
                was_bomb = true;
            }
            if (find.block_type == 12) {
                was_rocket = true;
            }
            if (find.block_type == type ||
                any_type ||
                    find.block_type == 10 ||
                    find.block_type == 13 ||
                    find.block_type == 12 ||
                    find.block_type == 11 ||
                    find.block_type == 14) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Refreshes the aiming preview for the selected spell; nothing happens outside magic mode or
    /// while paused.
    /// </summary>
    private void CheckBackTilesEmission() {
        if (magic_mode == false || paused) return;

        // Create-back-tile and teleport read the cell by raycast and track it in
        // last_back_tile_point, so they return before the mouse_point comparison below.
        if (selected_magic == MAGIC.M_CREATE_BACK_TILE) {
            SetBackTileForCreateBackTile();
            return;
        }

        if (selected_magic == MAGIC.M_TELEPORT_HERO) {
            SetBackTileForTeleportHero();
            return;
        }

        // The other spells rebuild the preview only when mouse_point reaches a new cell.
        // ClearBackExplodes runs after this check, so the highlight stays while the cell is
        // unchanged.
        if (mouse_point.column == last_chain_pos.column && mouse_point.row == last_chain_pos.row) return;        
        last_chain_pos = mouse_point;

        ClearBackExplodes();

        switch (selected_magic) {
            case MAGIC.M_BOMB: SetBackTileForBomb(last_chain_pos.column, last_chain_pos.row); break;
            case MAGIC.M_LIGHTNING_BOLT: SetBackTileForLightningBolt(); break;
            case MAGIC.M_IMPULS: SetBackTileForImpuls(last_chain_pos.column, last_chain_pos.row); break;
            case MAGIC.M_CLONE: SetBackTileForClone(last_chain_pos.column, last_chain_pos.row); break;
        }
    }

    /// <summary>
    /// Cloning is allowed on a block of types 1 to 14 with at least one orthogonal neighbour cell
    /// that is on the board, empty on layer 1 and 0 in pathfinding_map. Then the tile is marked
    /// for_explode and can_use_magic becomes true; otherwise the tile turns red and the spell stays
    /// disabled.
    /// </summary>
    private void SetBackTileForClone(int _column, int _row) {
        can_use_magic = false;
        Block block = FindBlock(_column, _row, 1);
        Block block_left = FindBlock(_column - 1, _row, 1);
        Block block_right = FindBlock(_column + 1, _row, 1);
        Block block_bottom = FindBlock(_column, _row - 1, 1);
        Block block_top = FindBlock(_column, _row + 1, 1);
        if (block != null && block.block_type >= 1 && block.block_type <= 14) {
            // Each bounds test comes before its pathfinding_map index, and && stops at the first
            // false term, so edge cells never index outside the array.
            if((block_left == null && _column > 0 && pathfinding_map[_column - 1, _row] == 0) ||
                    (block_right == null && _column + 1 < level_size_x && pathfinding_map[_column + 1, _row] == 0) || 
                    (block_bottom == null && _row > 0 && pathfinding_map[_column, _row - 1] == 0) || 
                    (block_top == null && _row + 1 < level_size_y && pathfinding_map[_column, _row + 1] == 0)) {
                BackTile back_tile = FindBackTile(_column, _row);
                if (back_tile != null && !back_tile.for_explode) {
                    back_tile.for_explode = true;
                    can_use_magic = true;
                }
            } else {
                BackTile back_tile = FindBackTile(_column, _row);
                if (back_tile != null && !back_tile.for_explode) {
                    back_tile.set_red = true;
                }
            }
        } else {
            BackTile back_tile = FindBackTile(_column, _row);
            if (back_tile != null && !back_tile.for_explode) {
                back_tile.set_red = true;
            }
        }
    }

    /// <summary>
    /// Returns (-1000, -1000) when no hit carries a BackgroundPlane; otherwise it converts the
    /// first such hit in the returned array to a column and row.
    /// </summary>
    private POINT GetCurrentPointInMap() {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        POINT point = new POINT(-1000, -1000);
        for (int i = 0; i < hits.Length; i++) {
            BackgroundPlane plane = (BackgroundPlane)hits[i].collider.gameObject.GetComponent(typeof(BackgroundPlane));
            if (plane != null) {
                Vector3 point_3d = hits[i].point;
                point.column = CalcColumn(point_3d.x);
                point.row = CalcRow(hits[i].point.z);                
                break;
            }
        }
        return point;
    }

    /// <summary>
    /// Allowed only on a cell with no background tile and, when on the board, a zero crosses_map
    /// entry; an existing tile turns red. The previous ghost tile is removed from tiles_for_magic
    /// and faded with its FadeObject, or destroyed when it has none. A new tile_for_magic ghost is
    /// placed only when the spell is allowed.
    /// </summary>
    private void SetBackTileForCreateBackTile() {
        POINT point_map = GetCurrentPointInMap();

        if (point_map.column == last_back_tile_point.column && point_map.row == last_back_tile_point.row) return;
        ClearBackExplodes();
        last_back_tile_point = point_map;
        
        BackTile back_tile = FindBackTile(point_map.column, point_map.row);
        can_use_magic = true;
        if (back_tile != null && !back_tile.for_explode) {
            back_tile.set_red = true;
            can_use_magic = false;
        }

        // The bounds test keeps the crosses_map index in range; off-board points skip the cross
        // test.
        if (point_map.column >= 0 && point_map.column < level_size_x && point_map.row >= 0 && point_map.row < level_size_y) {
            if (crosses_map[point_map.column, point_map.row] != 0) {
                can_use_magic = false;
            }
        }

        if (create_tile_for_magic != null) {
            tiles_for_magic.Remove(create_tile_for_magic);
            FadeObject script = (FadeObject)create_tile_for_magic.GetComponent(typeof(FadeObject));
            if (script != null) {
                if (script.IsPlaying() == false) script.Play();
            } else {
                Destroy(create_tile_for_magic);
            }
        }
        if (back_tile == null && can_use_magic) {
            create_tile_for_magic = (GameObject)Instantiate(tile_for_magic, ConvertPointToVector(point_map.column, point_map.row), Quaternion.identity);
            tiles_for_magic.Add(create_tile_for_magic);
        }
    }

    /// <summary>
    /// Distance is strictly less than max_distance_for_teleport, measured in world space from the
    /// hero's transform to the cell's position.
    /// </summary>
    private bool CanTeleportHere(int _column, int _row) {
        Vector3 pos = ConvertPointToVector(_column, _row);
        float distance = (hero_script.transform.position - pos).magnitude;
        if(distance < max_distance_for_teleport) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Teleport is allowed on a cell that is empty or holds a block BlockCanTake accepts. The cell
    /// must also be in range, 0 in pathfinding_map_for_hero, not the hero's own cell, and have no
    /// type-18 block at column + 1 or row + 1. Allowed cells are marked for_explode and the rest
    /// turn red.
    /// </summary>
    private void SetBackTileForTeleportHero() {
        POINT point_map = GetCurrentPointInMap();
        if (point_map.column == last_back_tile_point.column && point_map.row == last_back_tile_point.row) return;
        ClearBackExplodes();
        last_back_tile_point = point_map;
        can_use_magic = false;
        Block block = FindBlock(point_map.column, point_map.row, 1);
        Block block_right = FindBlock(point_map.column + 1, point_map.row, 1);
        Block block_top = FindBlock(point_map.column, point_map.row + 1, 1);

        bool has_cannon = false;
        if ((block_right != null && block_right.block_type == 18) || (block_top != null && block_top.block_type == 18)) has_cannon = true;

        bool has_hero = false;
        if(point_map.column == hero_script.column && point_map.row == hero_script.row) {
            has_hero = true;
        }

        if (block == null || (block != null && BlockCanTake(block.block_type))) {            
            // Range is tested before pathfinding_map_for_hero is indexed, and && stops at the
            // first false term.
            if (has_cannon == false && CanTeleportHere(point_map.column, point_map.row) && pathfinding_map_for_hero[point_map.column, point_map.row] == 0 && !has_hero) {
                BackTile back_tile = FindBackTile(point_map.column, point_map.row);
                if (back_tile != null && !back_tile.for_explode) {
                    back_tile.for_explode = true;
                    can_use_magic = true;
                }
            } else {
                BackTile back_tile = FindBackTile(point_map.column, point_map.row);
                if (back_tile != null && !back_tile.for_explode) {
                    back_tile.set_red = true;
                }
            }
        } else {
            BackTile back_tile = FindBackTile(point_map.column, point_map.row);
            if (back_tile != null && !back_tile.for_explode) {
                back_tile.set_red = true;
            }
        }
    }

    /// <summary>
    /// Previews a magic bomb as a square of side 2 × bomb_radius_magic + 1. Each tile is marked
    /// before any recursion and only unmarked tiles recurse, so chains of bombs and dynamite end.
    /// Chained bombs are previewed with bomb_radius_magic as well, and the spell is always enabled.
    /// </summary>
    private void SetBackTileForBomb(int _column, int _row) {
        for (int i = -bomb_radius_magic; i < (bomb_radius_magic + 1); i++) {
            for (int j = -bomb_radius_magic; j < (bomb_radius_magic + 1); j++) {
                BackTile back_tile = FindBackTile(_column + i, _row + j);
                if (back_tile != null && !back_tile.for_explode && crosses_map[back_tile.column, back_tile.row] == 0) {
                    back_tile.for_explode = true;
                    Block block = FindBlock(_column + i, _row + j, 1);
                    if(block != null && block.block_type == 10) {
                        SetBackTileForBomb(_column + i, _row + j);
                    }
                    if (block != null && block.block_type == 13) {
                        SetBackTileForDynamite(_column + i, _row + j);
                    }
                }
            }
        }
        can_use_magic = true;
    }
    
    /// <summary>
    /// Marks a square of side 2 × start_impuls_strenght + 1 through TileForExplode and always
    /// enables the spell.
    /// </summary>
    private void SetBackTileForImpuls(int _column, int _row) {
        for (int i = -start_impuls_strenght; i < (start_impuls_strenght + 1); i++) {
            for (int j = -start_impuls_strenght; j < (start_impuls_strenght + 1); j++) {
                TileForExplode(_column + i, _row + j);                
            }
        }
        can_use_magic = true;
    }

    /// <summary>
    /// Marks the dynamite_radius cross around the cell, one column cell and one row cell per step.
    /// The centre is met twice but marked only once, and chained bombs and dynamite recurse as in
    /// SetBackTileForBomb.
    /// </summary>
    private void SetBackTileForDynamite(int _column, int _row) {
        for (int i = -dynamite_radius; i < (dynamite_radius + 1); i++) {
            BackTile back_tile = FindBackTile(_column, _row + i);
            if (back_tile != null && !back_tile.for_explode && crosses_map[back_tile.column, back_tile.row] == 0) {
                back_tile.for_explode = true;
                Block block = FindBlock(_column, _row + i, 1);
                if (block != null && block.block_type == 10) {
                    SetBackTileForBomb(_column, _row + i);
                }
                if (block != null && block.block_type == 13) {
                    SetBackTileForDynamite(_column, _row + i);
                }
            }

            back_tile = FindBackTile(_column + i, _row);
            if (back_tile != null && !back_tile.for_explode && crosses_map[back_tile.column, back_tile.row] == 0) {
                back_tile.for_explode = true;
                Block block = FindBlock(_column + i, _row, 1);
                if (block != null && block.block_type == 10) {
                    SetBackTileForBomb(_column + i, _row);
                }
                if (block != null && block.block_type == 13) {
                    SetBackTileForDynamite(_column + i, _row);
                }
            }
        }
        can_use_magic = true;
    }

    /// <summary>
    /// For a block of types 1 to 14 under last_chain_pos, marks the tile of every block of that
    /// type on the board and enables the spell; otherwise the tile turns red.
    /// </summary>
    private void SetBackTileForLightningBolt() {
        can_use_magic = false;
        Block block = FindBlock(last_chain_pos, 1);
        if (block != null && block.block_type >= 1 && block.block_type <= 14) {
            for (int i = 0; i < blocks_array.Count; i++) {
                if (blocks_array[i].block_type == block.block_type) {
                    TileForExplode(blocks_array[i].column, blocks_array[i].row);
                }
            }                    
            can_use_magic = true;
        } else {
            BackTile back_tile = FindBackTile(last_chain_pos.column, last_chain_pos.row);
            if (back_tile != null) {
                back_tile.set_red = true;
            }
        }
    }

    /// <summary>
    /// Rebuilds the cell-to-index map of blocks_array. Empty cells hold 0, which points at
    /// blocks_array[0], so FindBlock confirms that block's column and row before returning it. If
    /// blocks_array changes after this runs, a lookup can return null for a block that is at the
    /// cell.
    /// </summary>
    void CreateBlocksMap() {
        for (int i = 0; i < level_size_x; i++) {
            for (int j = 0; j < level_size_y; j++) {
                blocks_map_for_find[i, j] = 0;
            }
        }
        for (int n = 0; n < blocks_array.Count; n++) {
            blocks_map_for_find[blocks_array[n].column, blocks_array[n].row] = n;
        }
    }

    /// <summary>
    /// Layer 1 uses the map with a bounds check, while layers 2 and 3 scan their arrays for the
    /// first block at the cell. Any other layer, or no match, gives null and _index -1.
    /// </summary>
    public Block FindBlock(int _column, int _row, int layer, out int _index) {                

        switch (layer) {
            case 1: {                
                if (_column < 0 || _column >= level_size_x || _row < 0 || _row >= level_size_y) {
                    _index = -1;
                    return null;
                }                
                _index = blocks_map_for_find[_column, _row];
                if (_index < blocks_array.Count && _index >= 0 && blocks_array[_index].column == _column && blocks_array[_index].row == _row) {
                    return blocks_array[_index];
                }
                break;
            }
            case 2: {
                for (int i = 0; i < second_blocks_array.Count; i++) {
                    if (_column == second_blocks_array[i].column &&
                            _row == second_blocks_array[i].row) {
                        _index = i;
                        return second_blocks_array[i];
                    }
                }
                break;
            }
            case 3: {
                for (int i = 0; i < third_blocks_array.Count; i++) {
                    if (_column == third_blocks_array[i].column &&
                            _row == third_blocks_array[i].row) {
                        _index = i;
                        return third_blocks_array[i];
                    }
                }
                break;
            }
        }        
        _index = -1;
        return null;
    }

    /// <summary>
    /// Unlike FindBlock there is no bounds check, so column and row must lie on the board. Returns
    /// only a block of type 9.
    /// </summary>
    private Block FindBlock9(int _column, int _row) {
        int index = blocks_map_for_find[_column, _row];
        if(index < blocks_array.Count && index >= 0 && blocks_array[index].block_type == 9 && blocks_array[index].column == _column && blocks_array[index].row == _row) {
            return blocks_array[index];
        }
        return null;
    }

    /// <summary>
    /// Same lookup with the index discarded.
    /// </summary>
    public Block FindBlock(int column, int row, int layer) {
        int i;
        return FindBlock(column, row, layer, out i);
    }

    public Block FindBlock(POINT map_point, int layer) {
        return FindBlock(map_point.column, map_point.row, layer);
    }

    /// <summary>
    /// Delegates to the overload with false.
    /// </summary>
    public bool CheckHeroInExitOrOnBlock() {
        return CheckHeroInExitOrOnBlock(false);
    }
}
