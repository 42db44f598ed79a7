/*
 * Tears down and rebuilds a level, then runs its per-frame game loop. ResetLevel destroys every
 * scene object left from the previous level and clears the lists and grids. It unloads resources
 * and, when asked, reloads them and calls InitLevel, which lays out the background through
 * CreateBackTile. Update handles mouse picking on the background, pause timing, dialogue-gated
 * restart and end-of-level steps, and camera shake. It also removes flagged blocks, drops stacked
 * blocks down a layer, spawns new blocks, checks for a stalemate and looks for a reachable exit.
 * The shared grids pathfinding_map and pathfinding_map_for_hero use 1 for a blocked cell and 0 for
 * an open one, and Update expects ResetLevel to have allocated every list it walks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class Level : BaseObj
{

    /// <summary>
    /// With init_new false the level is left empty after the resources are unloaded, because
    /// InitLevel only runs when init_new is true.
    /// </summary>
    public void ResetLevel(bool init_new)
    {
        tutorial_gift = false;

        // Raycast hits in Update are compared against this collider, found as the child named
        // "Background" under the main camera, to tell which hit lies on the level floor.
        back_collider = Camera.mainCamera.transform.Find("Background").collider;
        bp = back_collider.gameObject.GetComponent<BackgroundPlane>();

        // Reallocated at the current level size, so a level of a different size gets a grid that
        // fits it; new int arrays start at zero.
        blocks_map_for_find = new int[level_size_x, level_size_y];
        dialogue_script = (DialogueScript)Camera.mainCamera.GetComponent(typeof(DialogueScript));

        Tutorial tut = (Tutorial)this.GetComponent(typeof(Tutorial));
        if (tut != null)
        {
            tut.Reset();
        }

        go_to_rewards = false;
        hero_select_door = false;
        cursor_on_selected_block = false;

        end_game_wait_dialog = false;

        dont_show_start_and_finish_dialogs = false;

        show_message_on_this_level = false;

        // The field is nulled after Destroy so a later reset does not try to destroy the same
        // effect again.
        if (created_finish_level_effect != null)
        {
            UnityEngine.Object.Destroy(created_finish_level_effect);
            created_finish_level_effect = null;
        }

        level_have_secret_door = false;
        hero_exit_in_secret_door = false;

        coins_block_array = new List<Block>();
        gems_block_array = new List<Block>();
        // The counts are zeroed in place, so the array keeps its length across levels.
        for (int i = 0; i < coins_and_gems_count_on_level.Length; i++)
        {
            coins_and_gems_count_on_level[i] = 0;
        }

        can_show_message = false;

        paused = false;

        disable_mouse_reaction = false;
        restart = false;
        exit_already_find = false;
        find_exit = false;

        this_level_score = 0;

        success_turn_count = 0;

        // Unity's bool conversion on a component is false for null or destroyed objects, so Reset
        // is skipped when there is no live way object.
        if (way)
        {
            way.Reset();
        }

        if (sky_box_1 != null)
        {
            UnityEngine.Object.Destroy(sky_box_1);
        }
        if (sky_box_2 != null)
        {
            UnityEngine.Object.Destroy(sky_box_2);
        }
        if (sky_box_3 != null)
        {
            UnityEngine.Object.Destroy(sky_box_3);
        }
        if (sky_box_4 != null)
        {
            UnityEngine.Object.Destroy(sky_box_4);
        }
        // The four fields are nulled only after all four Destroy calls, so none of them keeps
        // pointing at a destroyed object.
        sky_box_1 = null;
        sky_box_2 = null;
        sky_box_3 = null;
        sky_box_4 = null;

        if (tile_parent != null)
        {
            UnityEngine.Object.Destroy(tile_parent);
            tile_parent = null;
        }

        if (flowers_parent != null)
        {
            UnityEngine.Object.Destroy(flowers_parent);
            flowers_parent = null;
        }

        if (fences_parent != null)
        {
            UnityEngine.Object.Destroy(fences_parent);
            fences_parent = null;
        }

        // The parent arrays keep their length; only their slots are emptied, so code that indexes
        // them by position stays valid.
        if (chest_parents != null)
        {
            for (int i = 0; i < chest_parents.Length; i++)
            {
                if (chest_parents[i] != null)
                {
                    UnityEngine.Object.Destroy(chest_parents[i]);

                    chest_parents[i] = null;
                }
            }
        }

        if (block_parents != null)
        {
            for (int i = 0; i < block_parents.Length; i++)
            {
                if (block_parents[i] != null)
                {
                    UnityEngine.Object.Destroy(block_parents[i]);

                    block_parents[i] = null;
                }
            }
        }

        if (dust_parents != null)
        {
            for (int i = 0; i < dust_parents.Length; i++)
            {
                if (dust_parents[i] != null)
                {
                    UnityEngine.Object.Destroy(dust_parents[i]);

                    dust_parents[i] = null;
                }
            }
        }

        // The Character component is released before its GameObject is destroyed, giving it a
        // chance to undo what it registered while it was alive.
        if (nexus_spawn != null)
        {
            Character nexus_char = (Character)nexus_spawn.GetComponent(typeof(Character));
            if (nexus_char != null)
            {
                nexus_char.Release();
            }

            UnityEngine.Object.Destroy(nexus_spawn);
            nexus_spawn = null;
        }

        if (sound_control != null)
        {
            sound_control.Reset();
        }

        // The last chain position is read from way after its Reset, so chaining starts again from
        // the way object's reset point.
        last_chain_pos = way.GetPoint();

        selected_magic = MAGIC.M_NONE;
        magic_mode = false;

        level_complete = false;
        end_level = false;

        moving_object = null;
        selected_object = null;

        newborn_blocks = new List<BaseObj.POINT>();
        newborn_types = new List<int>();

        // The AI waits its full sleep time again before acting on the new level.
        ai_curr_sleep_time = ai_sleep_time;

        // Only the hero's script is reset here; the GameObject itself is destroyed and the hero
        // field cleared, so the next init must create a new hero.
        if (hero != null)
        {
            if (hero_script)
            {
                hero_script.Reset();
            }

            UnityEngine.Object.Destroy(hero);
            hero = null;
        }


        lock_for_key_array = new List<Block>();
        lock_for_map_array = new List<Block>();
        lock_for_gems_array = new List<Block>();

        // Each static character is released before being destroyed, as with nexus_spawn, and the
        // list is then replaced by a new empty one.
        if (static_characters != null)
        {
            for (int i = 0; i < static_characters.Count; i++)
            {
                Character temp_character = static_characters[i].GetComponent<Character>();
                if (temp_character != null)
                {
                    temp_character.Release();
                }

                UnityEngine.Object.Destroy(static_characters[i]);
                static_characters[i] = null;
            }
            static_characters.Clear();
        }
        static_characters = new List<GameObject>();

        if (tiles_destroy_after_end_list != null)
        {
            for (int i = 0; i < tiles_destroy_after_end_list.Count; i++)
            {
                if (tiles_destroy_after_end_list[i] != null)
                {
                    UnityEngine.Object.Destroy(tiles_destroy_after_end_list[i]);
                    tiles_destroy_after_end_list[i] = null;
                }
            }
            tiles_destroy_after_end_list.Clear();
        }
        tiles_destroy_after_end_list = new List<GameObject>();

        // Only the GameObjects are destroyed; clearing and replacing the list drops every entry,
        // including the current magic preview tile.
        if (tiles_for_magic != null)
        {
            for (int i = 0; i < tiles_for_magic.Count; i++)
            {
                GameObject temp_tile = tiles_for_magic[i];
                if (temp_tile != null)
                {
                    UnityEngine.Object.Destroy(temp_tile);
                    temp_tile = null;
                }
            }
            tiles_for_magic.Clear();
        }
        tiles_for_magic = new List<GameObject>();

        if (flowers_list != null)
        {
            for (int i = 0; i < flowers_list.Count; i++)
            {
                UnityEngine.Object.Destroy(flowers_list[i]);
                flowers_list[i] = null;
            }
            flowers_list.Clear();
        }
        flowers_list = new List<GameObject>();

        if (newborn_box != null)
        {
            for (int i = 0; i < newborn_box.Count; i++)
            {
                UnityEngine.Object.Destroy(newborn_box[i]);
                newborn_box[i] = null;
            }
            newborn_box.Clear();
        }
        newborn_box = new List<GameObject>();

        // Blocks on the first layer are released before their GameObjects are destroyed, while the
        // second and third layers below are only destroyed.
        if (blocks_array != null)
        {
            for (int i = 0; i < blocks_array.Count; i++)
            {
                if (blocks_array[i] != null)
                {
                    blocks_array[i].Release();
                    UnityEngine.Object.Destroy(blocks_array[i].gameObject);
                }
            }
            blocks_array.Clear();
        }
        blocks_array = new List<Block>();

        if (second_blocks_array != null)
        {
            for (int i = 0; i < second_blocks_array.Count; i++)
            {
                if (second_blocks_array[i] != null)
                {
                    UnityEngine.Object.Destroy(second_blocks_array[i].gameObject);
                }
            }
            second_blocks_array.Clear();
        }
        second_blocks_array = new List<Block>();

        if (third_blocks_array != null)
        {
            for (int i = 0; i < third_blocks_array.Count; i++)
            {
                if (third_blocks_array[i] != null)
                {
                    UnityEngine.Object.Destroy(third_blocks_array[i].gameObject);
                }
            }
            third_blocks_array.Clear();
        }
        third_blocks_array = new List<Block>();


        // BackTile is a plain object created with new in CreateBackTile, so it is released rather
        // than destroyed; its mesh lives under tile_parent or in tiles_destroy_after_end_list.
        if (back_tiles != null)
        {
            for (int i = 0; i < back_tiles.Count; i++)
            {
                back_tiles[i].Release();
            }
            back_tiles.Clear();
        }
        back_tiles = new List<BackTile>();

        // Both grids start all zero, meaning open, until CreateBackTile and block placement mark
        // cells as 1.
        pathfinding_map = new int[level_size_x, level_size_y];
        pathfinding_map.Initialize();
        pathfinding_map_for_hero = new int[level_size_x, level_size_y];
        pathfinding_map_for_hero.Initialize();

        blocks_for_explode = new List<Block>();
        already_explosed_bomb = new List<POINT>();

        // All loaded resources are freed on every reset, so an InitLevel without LoadResourses
        // first would find nothing to instantiate.
        ResLoader.UnloadAll();

        if (init_new)
        {
            ResLoader.LoadResourses();

            InitLevel();
        }

        // Runs after the level is built so blocks that should explode at once are collected before
        // the first frame.
        CheckBlockForExplode();

        // Update keeps mouse input off until no block is still appearing from far away, then
        // schedules CombineBlocks.
        check_flying_block = true;

        // Starts the five-second countdown that Update uses before asking whether any move is
        // still possible.
        wait_time_for_logic_check = 5.0f;
        need_restart_after_dialog = false;
        start_restart_dialog = false;
    }

    /// <summary>
    /// Delays the level_complete flag so end-of-level effects and the hero's exit can play out
    /// first.
    /// </summary>
    IEnumerator WaitAndLevelComplete(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        level_complete = true;
    }

    void Update()
    {
        // Right-click either asks magic mode to reset or deselects everything, using the first
        // block as the entry point for a call that affects all blocks.
        if (Input.GetMouseButtonDown(1) && blocks_array.Count > 0 && !disable_mouse_reaction)
        {
            if (magic_mode)
            {
                reset_magic_mode = true;
            }
            else if (blocks_array[0] != null)
            {
                blocks_array[0].SetSelectedFalseForAll();
            }
        }

        // While the magic tile preview exists but its magic is no longer chosen, it is taken out
        // of tiles_for_magic and faded out or destroyed. The field is not cleared here, so the
        // IsPlaying check keeps the fade from restarting on later frames.
        if(create_tile_for_magic != null)
        {
            if(selected_magic != MAGIC.M_CREATE_BACK_TILE || reset_magic_mode)
            {
                tiles_for_magic.Remove(create_tile_for_magic);

                FadeObject fade = (FadeObject)create_tile_for_magic.GetComponent(typeof(FadeObject));
                if (fade != null)
                {
                    if (!fade.IsPlaying())
                    {
                        fade.Play();
                    }
                }
                else
                {
                    UnityEngine.Object.Destroy(create_tile_for_magic);
                }
            }
        }

        // Cursor 5 is shown while magic mode is on but magic cannot be used.
        if (magic_mode && !can_use_magic)
        {
            mouse_cursor.CursorID = 5;
        }

        // game_delta_time drops to zero while paused, which freezes the earthquake and logic-check
        // timers that count down with it.
        if (paused)
        {
            game_delta_time = 0.0f;
        }
        else
        {
            game_delta_time = Time.smoothDeltaTime;
        }

        // restart waits restart_pause seconds of real frame time and then hands the reset to
        // GameLoop. The pause goes back to 1.0 afterwards, so with the default value a restart
        // fires about one second after the flag is set.
        if(restart && !paused)
        {
            restart_pause -= Time.deltaTime;
            if (restart_pause <= 0.0f)
            {
                restart_pause = 1.0f;

                GameLoop.reset_level = true;
                GameLoop.need_set_fade_pause = true;

                restart = false;
            }
        }

        // The AI may not move blocks while a restart or end of level is pending.
        if(restart || end_level)
        {
            ai_can_move_block = false;
        }
        
        // The end-game transition waits until no dialogue is running. It then triggers a restart
        // and tells GameLoop and MegaGUI to return to the menu.
        if(end_game_wait_dialog)
        {
            if(dialogue_script.CheckStartedDialogue() == 0)
            {
                end_game_wait_dialog = false;

                restart = true;
                MegaGUI.entered_from_game = false;
                MegaGUI.entered_from_game_into_menu = true;
                GameLoop.end_game = true;
            }
        }

        // Mouse and mms stay disabled while any block is still flying in. The first frame with
        // none re-enables them, stops this check and combines block meshes two seconds later.
        if(check_flying_block)
        {
            if(CheckFlyingBlock())
            {
                disable_mouse_reaction = true;
                if (mms != null)
                {
                    mms.is_enabled = false;
                }
            }
            else
            {
                disable_mouse_reaction = false;
                check_flying_block = false;
                if (mms != null)
                {
                    mms.is_enabled = true;
                }
                Invoke("CombineBlocks", 2.0f);
            }
        }

        // In the labyrinth mini game the hero is reselected on every frame when nothing is moving,
        // so the player always controls the hero.
        if (is_mini_game_labirint && moving_object == null) {
            selected_object = hero_script.gameObject;
        }

        // Created on demand below the floor at y = -1; the raycast code later moves it under the
        // cell the mouse is over.
        if (create_tile_collider == null)
        {
            create_tile_collider = (GameObject)UnityEngine.Object.Instantiate(tile_collider, new Vector3(0, -1, 0), Quaternion.identity);
        }

        if (play_girl_voice)
        {
            music_control.PlayVoice = true;
        }
        else
        {
            music_control.PlayVoice = false;
        }

        // All hits are collected because the background and an EmptyBackTile can be hit by the
        // same ray; only the first background hit is used, then the loop breaks.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray);

        // Starts as a copy of the current cell, so when the cell is frozen below, the old cell is
        // kept.
        POINT new_mouse_point = new POINT(mouse_point.column, mouse_point.row);

        for (int i = 0; i < hits.Length; i++)
        {
            if (back_collider == hits[i].collider)
            {
                // The hovered cell is frozen while the hero picks a door or the cursor sits on a
                // selected block.
                if (!hero_select_door && !cursor_on_selected_block)
                {
                    new_mouse_point.column = CalcColumn(hits[i].point.x);
                    new_mouse_point.row = CalcRow(hits[i].point.z);
                }

                create_tile_collider.transform.position = new Vector3(CalcPosX(new_mouse_point.column), -1, CalcPosY(new_mouse_point.row));

                // Records whether any hit on this ray is an EmptyBackTile; when it is, the hovered
                // cell follows the mouse exactly.
                bool empty_tile_near = false;
                for (int k = 0; k < hits.Length; k++)
                {
                    EmptyBackTile empty_tile = (EmptyBackTile)hits[k].collider.gameObject.GetComponent(typeof(EmptyBackTile));

                    if (empty_tile != null)
                    {
                        empty_tile_near = true;
                    }
                }

                // In the frozen states the tile under the stored mouse_point stays highlighted
                // instead of the one under the cursor.
                if (hero_select_door || cursor_on_selected_block)
                {
                    BackTile temp_back_tile = FindBackTile(mouse_point.column, mouse_point.row);
                    if (temp_back_tile != null)
                    {
                        temp_back_tile.is_hit = true;
                        bp.hit_back_tile = temp_back_tile;
                    }
                }
                else
                {
                    BackTile backtile = FindBackTile(new_mouse_point.column, new_mouse_point.row);
                    if (backtile != null)
                    {
                        // Near an empty tile, the tile under the cursor is highlighted at once,
                        // with no hysteresis.
                        if (empty_tile_near)
                        {
                            backtile.is_hit = true;
                            bp.hit_back_tile = backtile;
                        }
                        else if (Mathf.Abs(mouse_point.column - new_mouse_point.column) >= 2 || Mathf.Abs(mouse_point.row - new_mouse_point.row) >= 2)
                        {
                            mouse_point = new_mouse_point;
                            backtile = FindBackTile(mouse_point.column, mouse_point.row);
                            if (backtile != null)
                            {
                                backtile.is_hit = true;
                            }
                            bp.hit_back_tile = backtile;
                        }
                        else
                        {
                            // Within one cell of the stored point, the previously chosen tile
                            // keeps its highlight.
                            if (bp.hit_back_tile != null)
                                bp.hit_back_tile.is_hit = true;
                        }

                        // Next to an empty tile, mouse_point is set to the raw cell under the hit,
                        // keeping it in step with the tile just highlighted.
                        if (!hero_select_door)
                        {
                            if (empty_tile_near)
                            {
                                mouse_point.column = CalcColumn(hits[i].point.x);
                                mouse_point.row = CalcRow(hits[i].point.z);
                            }
                        }
                    }
                }

                // The world-space hit on the background is kept for use by other code.
                mouse_back_point = hits[i].point;
                break;
            }
        }

        // Cleared after the raycast, so it freezes the hovered cell on the next frame only if it
        // is set again before then.
        cursor_on_selected_block = false;

        for(int i = 0; i < back_tiles.Count; i++)
        {
            back_tiles[i].Update();
        }

        // The end of level waits for the dialogue to close. Pack 2 level 10 and pack 6 level 10
        // also make the hero leave after winning. end_level is cleared so the completion coroutine
        // starts only once.
        if(end_level && !paused)
        {
            if(dialogue_script.CheckStartedDialogue() == 0)
            {
                if ((pack_num == 2 && level_num == 10) || (pack_num == 6 && level_num == 10))
                {
                    hero_script.SetExitAfterWin();
                }
                StartCoroutine(WaitAndLevelComplete(wait_end_level));

                end_level = false;
            }
        }

        // The gems lock opens only after the current dialogue ends, and the flag is cleared so it
        // opens once.
        if(open_door_with_gems)
        {
            if(dialogue_script.CheckStartedDialogue() == 0)
            {
                int lock_num;
                OpenGemsLock(false, out lock_num);

                open_door_with_gems = false;
            }
        }

        // The shake time counts down with game_delta_time, so a pause holds it. When it runs out,
        // mms is re-enabled and the saved camera position and size are restored.
        if(earthquake)
        {
            curr_earthquake_time -= game_delta_time;
            if (curr_earthquake_time <= 0.0f)
            {
                earthquake = false;

                mms.is_enabled = true;

                Camera.mainCamera.transform.position = save_camera_pos;
                Camera.mainCamera.orthographicSize = save_camera_ortho_size;
            }

            if (game_delta_time != 0.0f && earthquake)
            {
                mms.is_enabled = false;

                // progress is sin(pi * remaining / total), which is 0 at the start and end and 1
                // at the midpoint. With a total of 2 and 1 second left it is sin(pi/2) = 1. It is
                // floored at 0.05 so the shake never fully stops.
                float progress = Mathf.Sin(3.1415926535f * curr_earthquake_time / earthquake_time);
                if (progress <= 0.05f) progress = 0.05f;

                float x_min = earthquake_move_strength_low * progress * earthquake_strength;
                float x_max = earthquake_move_strength_high * progress * earthquake_strength;
                float ortho = UnityEngine.Random.Range(earthquake_ortho_strength_low * progress * earthquake_strength,
                                                       earthquake_ortho_strength_high * progress * earthquake_strength);
                // ortho is clamped to the range -8 to -2, so the camera size is always reduced by
                // 2 to 8 units from its saved value, zooming in while shaking.
                if (ortho > -2.0f)
                {
                    ortho = -2.0f;
                }
                if (ortho < -8.0f)
                {
                    ortho = -8.0f;
                }

                // The two bounds are swapped when needed so the offset range below is built from
                // the smaller and larger value in order.
                if (x_min > x_max)
                {
                    float temp = x_max;
                    x_max = x_min;
                    x_min = temp;
                }

                // The random offset is applied to x and z only, keeping the camera height the
                // same, and always from the saved position so the shake does not drift.
                Camera.mainCamera.transform.position = save_camera_pos +
                                                       new Vector3(UnityEngine.Random.Range(-x_min, x_max),
                                                                   0,
                                                                   UnityEngine.Random.Range(-x_min, x_max));
                Camera.mainCamera.orthographicSize = save_camera_ortho_size + ortho;
            }
        }

        // The hero moves only while a moving object is set and no rotation pause is active.
        if (moving_object != null && !pause_for_rotate)
        {
            hero_script.MoveHero();
        }

        CheckBackTilesEmission();

        bool destroy_some_block = false;
        // The list is walked backwards so removing an entry does not shift the blocks still to be
        // checked.
        for(int i = blocks_array.Count - 1; i >= 0; i--)
        {
            Block destroy_block = blocks_array[i];

            if ((destroy_block != null) && destroy_block.NeedDelete)
            {
                POINT point = destroy_block.GetPoint();

                bool hidden_bonus = destroy_block.hidden_bonus_type != 0;
                int hidden_bonus_type = destroy_block.hidden_bonus_type;

                blocks_array.Remove(blocks_array[i]);
                UnityEngine.Object.Destroy(destroy_block.gameObject);

                DeleteNewborn(point);

                // A removed block frees its cell for the hero. A hidden bonus keeps the cell
                // blocked in pathfinding_map, and bonus type 18 also keeps it blocked for the
                // hero.
                pathfinding_map_for_hero[point.column, point.row] = 0;

                if (hidden_bonus)
                {
                    pathfinding_map[point.column, point.row] = 1;

                    if (hidden_bonus_type == 18)
                    {
                        pathfinding_map_for_hero[point.column, point.row] = 1;
                    }
                }
                else
                {
                    pathfinding_map[point.column, point.row] = 0;
                }

                destroy_some_block = true;
            }
        }

        // The block map is rebuilt once after all deletions instead of once per block.
        if(destroy_some_block)
        {
            CreateBlocksMap();
        }

        // A second-layer block with no first-layer block under it joins blocks_array, marks its
        // cell blocked in both grids and starts falling.
        for(int i = second_blocks_array.Count - 1; i >= 0; i--)
        {
            Block second_block = second_blocks_array[i];

            Block first_block = FindBlock(second_block.column, second_block.row, 1);
            if(first_block == null)
            {
                blocks_array.Add(second_block);
                second_blocks_array.Remove(second_blocks_array[i]);

                pathfinding_map[second_block.column, second_block.row] = 1;
                pathfinding_map_for_hero[second_block.column, second_block.row] = 1;

                second_block.Falling = true;
            }
        }

        // Runs after the second-layer pass, so a third-layer block moves down at most one layer
        // per frame, because the blocks it joins are checked again on the next frame.
        for (int i = third_blocks_array.Count - 1; i >= 0; i--)
        {
            Block third_block = third_blocks_array[i];

            Block second_block = FindBlock(third_block.column, third_block.row, 2);
            if (second_block == null)
            {
                second_blocks_array.Add(third_block);
                third_blocks_array.Remove(third_blocks_array[i]);

                third_block.Falling = true;
            }
        }

        // After any deletion, each first-layer block with nothing on layer 2 above it goes back to
        // Unity's default layer 0.
        if(destroy_some_block)
        {
            for (int i = 0; i < blocks_array.Count; i++)
            {
                if (blocks_array[i] != null)
                {
                    Block block_over = FindBlock(blocks_array[i].GetPoint(), 2);
                    if (block_over == null)
                    {
                        blocks_array[i].gameObject.layer = 0;
                    }
                }
            }
        }

        // New blocks are generated as soon as no simple blocks remain.
        if(CheckSimpleBlockCount() == 0)
        {
            generate_new = true;
        }

        // This check runs when no blocks are spawned per turn, and always on pack 4 level 9. Any
        // destruction or explosion resets the countdown to 5 seconds. After 5 quiet seconds with
        // no possible combination, the restart dialogue is requested.
        if (curr_newborn_count == 0 || (pack_num == 4 && level_num == 9))
        {
            if (check_explode_blocks || destroy_some_block)
            {
                wait_time_for_logic_check = 5.0f;
            }
            wait_time_for_logic_check -= game_delta_time;
            if (wait_time_for_logic_check <= 0.0f)
            {
                if (!ComputerCheckAvailableCombination())
                {
                    start_restart_dialog = true;
                }
                wait_time_for_logic_check = 5.0f;
            }
        }

        // The fairy appears at 28% across and 60% up the screen, 700 units deep. The dialogue
        // follows half a second later, and the flag is cleared so both start once.
        if(start_restart_dialog && !paused && hero_script.CheckFairyInGame())
        {
            if (dialogue_script.CheckStartedDialogue() == 0)
            {
                Vector3 temp_pos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.28f, Screen.height * 0.60f, 700));
                hero_script.ShowFairy(temp_pos);

                dialogue_script.ChangeFairyButtonText("OK");
                dialogue_script.ChangeBubbleButtonStyle("bubbleButton3");

                StartCoroutine(WaitAndStartRestartDialog(0.5f));

                start_restart_dialog = false;
            }
        }

        // When the restart dialogue closes, the fairy hides and the restart countdown above
        // begins.
        if(need_restart_after_dialog)
        {
            if(dialogue_script.CheckStartedDialogue() == 0)
            {
                hero_script.HideFairy();

                need_restart_after_dialog = false;
                restart = true;
            }
        }

        // The spawn count shrinks as the board fills. With newborn_count 3 and a threshold of 20,
        // 25 blocks give 2 and 45 give 1, never below 1. Update never raises it back when the
        // board empties.
        if (generate_new)
        {
            success_turn_count = 0;

            if (curr_newborn_count != 0)
            {
                if (blocks_array.Count > block_on_level_to_start_decreasing)
                {
                    curr_newborn_count = newborn_count - 1;

                    if (blocks_array.Count > block_on_level_to_start_decreasing * 2)
                    {
                        curr_newborn_count = newborn_count - 2;
                    }

                    if (curr_newborn_count <= 0)
                    {
                        curr_newborn_count = 1;
                    }
                }

                // Waiting newborns turn into real blocks before the next set of newborns is
                // placed.
                CreateBlocksFromNewborn();

                CreateNewbornBlocks(curr_newborn_count);
            }

            generate_new = false;
        }

        if(check_explode_blocks)
        {
            CheckBlockForExplode();
        }

        // Each door without a lock is briefly marked open so CalcPath can end on it, then blocked
        // again. A path found from the hero sets exit_already_find, which stops further searches.
        if(!exit_already_find)
        {
            if(destroy_some_block || check_explode_blocks)
            {
                for (int i = 0; i < blocks_array.Count; i++)
                {
                    Block block = blocks_array[i];
                    if (IsDoorBlock(block.block_type))
                    {
                        if (block.lock_for_door == null)
                        {
                            pathfinding_map[block.column, block.row] = 0;
                            if (CalcPath(out path_final_vector, out path_final, hero_script.column, hero_script.row, block.column, block.row, false))
                            {
                                exit_already_find = true;
                                find_exit = true;
                            }
                            pathfinding_map[block.column, block.row] = 1;
                        }
                    }
                }
            }
        }

        // Cleared at the end of the frame after the checks above have used it.
        check_explode_blocks = false;

        // The AI acts first, and the block map is rebuilt afterwards so the next frame sees its
        // moves.
        AILogic();
        CreateBlocksMap();
    }

    /// <summary>
    /// Runs two seconds after all flying blocks have landed. A CombineChildrenForBlock component is
    /// added to each non-null block and dust parent, and it merges that parent's children.
    /// </summary>
    void CombineBlocks()
    {
        foreach (GameObject obj in block_parents)
        {
            if (obj != null)
            {
                CombineChildrenForBlock cmb = (CombineChildrenForBlock)obj.AddComponent("CombineChildrenForBlock");
                cmb.Combine();
            }
        }

        foreach (GameObject obj in dust_parents)
        {
            if (obj != null)
            {
                CombineChildrenForBlock cmb = (CombineChildrenForBlock)obj.AddComponent("CombineChildrenForBlock");
                cmb.Combine();
            }
        }
    }

    /// <summary>
    /// The localized "Restart_dialog" entry is split on ';' and joined with newlines, so "A;B"
    /// becomes "A\nB". need_restart_after_dialog is set only after the dialogue starts, so Update
    /// waits for it to close.
    /// </summary>
    IEnumerator WaitAndStartRestartDialog(float _time)
    {
        yield return new WaitForSeconds(_time);

        string text = "";
        string[] strs = Localization.GetLocalizationDictionary()["Restart_dialog"].ToString().Split(';');

        for (int i = 0; i < strs.Length; i++)
        {
            text = text + strs[i];

            if (i < strs.Length - 1)
            {
                text = text + "\n";
            }
        }

        // When the upper bits, shifted right by 16, equal 1, the low 8 bits pick the character
        // shown with the fairy; 0x10005 gives 5, and any other upper value gives 0.
        int temp_cell_num = hero_script.character_for_fairy_type >> 16;
        int character_for_fairy_exist = 0;
        if (temp_cell_num == 1)
        {
            character_for_fairy_exist = hero_script.character_for_fairy_type & 0xFF;
        }

        dialogue_script.StartDialogue(true, text, 0, "", null, false,
                                      character_for_fairy_exist, false, GameSounds.voice_restart, -1, GameSounds.voice_restart_kate,
                                      "", null, false);
        need_restart_after_dialog = true;
    }

    /// <summary>
    /// Returns true when any first-layer block is still appearing from far away; an empty list
    /// gives false.
    /// </summary>
    public bool CheckFlyingBlock()
    {
        for (int i = 0; i < blocks_array.Count; i++)
        {
            if (blocks_array[i].appear_far)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The background is built first because CreateBackTile fills the pathfinding grids cell by
    /// cell, before characters, blocks and flowers are set up.
    /// </summary>
    void InitLevel()
    {
        InitBackground();
        InitCharacters();
        InitBlocks();
        InitFlowers();
    }

    /// <summary>
    /// Each cell is created row by row, and the child tiles are then merged by CombineChildrenEx
    /// into fewer meshes.
    /// </summary>
    void InitBackground()
    {
        if (tile_parent != null)
        {
            UnityEngine.Object.Destroy(tile_parent);
        }
        tile_parent = new GameObject("TileParent");

        for (int i = 0; i < level_size_y; i++)
        {
            for (int j = 0; j < level_size_x; j++)
            {
                CreateBackTile(j, i);
            }
        }

        CombineChildrenEx childrens = (CombineChildrenEx)tile_parent.AddComponent("CombineChildrenEx");
        childrens.Combine(true);
    }

    /// <summary>
    /// For background_map cell values: 0 means no tile, and the cell is blocked in both grids and
    /// returns before any BackTile is added. Values 1 and 2 pick that tile resource. Other values
    /// pick resource 3 + (v-3)/16, except 225 to 232, which use resource 17 and are stored as
    /// broken tiles. For example, 40 gives resource 5.
    /// </summary>
    public void CreateBackTile(int column, int row, bool magic)
    {
        GameObject obj = null;

        pathfinding_map[column, row] = 0;
        pathfinding_map_for_hero[column, row] = 0;

        if (background_map[column, row] < 3)
        {
            if (background_map[column, row] == 0)
            {
                pathfinding_map[column, row] = 1;
                pathfinding_map_for_hero[column, row] = 1;

                return;
            }

            GameObject temp_tile = ResLoader.GetResource(ResLoader.ResourceType.TILE, background_map[column, row]);

            obj = (GameObject)UnityEngine.Object.Instantiate(temp_tile, new Vector3(CalcPosX(column), 0, CalcPosY(row)), Quaternion.identity);
        }
        else
        {
            int temp = (background_map[column, row] - 3) / 16;

            if (background_map[column, row] < 225 || background_map[column, row] > 232)
            {
                GameObject temp_tile = ResLoader.GetResource(ResLoader.ResourceType.TILE, 3 + temp);

                obj = (GameObject)UnityEngine.Object.Instantiate(temp_tile, new Vector3(CalcPosX(column), 0, CalcPosY(row)), Quaternion.identity);
            }
            else
            {
                GameObject temp_tile = ResLoader.GetResource(ResLoader.ResourceType.TILE, 17);
                obj = (GameObject)UnityEngine.Object.Instantiate(temp_tile, new Vector3(CalcPosX(column), 0, CalcPosY(row)), Quaternion.identity);
            }
        }

        // A cross on the cell blocks it for pathing and also sets x_cross on its BackTile.
        if(background_map[column, row] == 0 || crosses_map[column, row] != 0)
        {
            pathfinding_map[column, row] = 1;
            pathfinding_map_for_hero[column, row] = 1;
        }

        // Regular tiles are turned 270 degrees about x to lie flat; the broken tiles in 225 to 232
        // keep their prefab rotation.
        if (background_map[column, row] < 225 || background_map[column, row] > 232)
        {
            obj.transform.Rotate(new Vector3(270, 0, 0));
        }

        if (background_map[column, row] >= 3)
        {
            AnimatedUVBrush brush = (AnimatedUVBrush)obj.GetComponent(typeof(AnimatedUVBrush));
            if (brush != null)
            {
                // The animation fps is the remainder (v-3) % 16, so value 40 gives 5.
                brush.fps = (background_map[column, row] - 3) % 16;
                brush.SetStartParam();
            }
        }

        BackTile back_tile = new BackTile(column, row);

        if(crosses_map[column, row] != 0)
        {
            back_tile.x_cross = true;
        }

        if (background_map[column, row] < 225 || background_map[column, row] > 232)
        {
            // Magic tiles and tiles in 163 to 177 stay out of the combined parent and go to
            // tiles_destroy_after_end_list. Magic tiles also get a one-shot FadeObject that starts
            // at once.
            if (!magic && !(background_map[column, row] >= 163 && background_map[column, row] <= 177))
            {
                obj.transform.parent = tile_parent.transform;
            }
            else
            {
                tiles_destroy_after_end_list.Add(obj);
                if (magic)
                {
                    FadeObject fade = (FadeObject)obj.AddComponent("FadeObject");
                    fade.maximum = 0.0f;
                    fade.minimum = 1.0f;
                    fade.speed = 2.0f;
                    fade.play_automatically = true;
                    fade.flipflop = false;
                    fade.one_shot = true;
                    fade.Play();
                }
            }
        }
        else
        {
            // A broken tile keeps its GameObject on the BackTile instead of under tile_parent.
            back_tile.broken_tile = obj;
            back_tile.broken = true;
        }
        back_tiles.Add(back_tile);
    }

    /// <summary>
    /// Used for level building, where tiles are never magic.
    /// </summary>
    public void CreateBackTile(int column, int row)
    {
        CreateBackTile(column, row, false);
    }

    void InitFlowers()
    {
    }
}
