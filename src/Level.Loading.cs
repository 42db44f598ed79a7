/*
 * Sets up a level from XML level data. LoadLevelFromXml stops running coroutines and applies the
 * size, spawn settings, scrolling, lighting and fog. It then builds the tile maps and spawn
 * chances, loads artefact state and places flowers, dialogs, sky boxes and bottles. It also
 * removes coins and gems the player has already collected, then starts the environment-change
 * coroutines. Those coroutines loop for as long as their *_change flags stay true, writing
 * interpolated colours and values into RenderSettings, the main directional light and the mouse
 * light.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Level : BaseObj
{
	/// <summary>
	/// Returns false only when the XML gives no data; otherwise it always finishes and returns
	/// true.
	/// </summary>
	public bool LoadLevelFromXml(TextAsset some_text)
	{
		// останавливаем все корутины для постановки нового уровня
		StopAllCoroutines();

		// загружаем инфу об уровне
		SomeInfo new_info = new SomeInfo();
		// On a null result the method returns before anything of the current level is touched,
		// except that all coroutines on this object have already been stopped.
		new_info = xmlDo.unxmlMe(new_info, some_text);
		if (new_info == null)
			return false;

		// задаем размеры контейнера уровня, получая их из xml
		BaseObj.level_size_x = new_info.levelsize_x;
		BaseObj.level_size_y = new_info.levelsize_y;

		// настройки рождения ящиков
		newborn_count = new_info.blocks_per_turn;
		block_on_level_to_start_decreasing = new_info.block_on_level_to_start_decreasing_blocks_per_turn;
		// The per-turn spawn count starts each level at the configured value;
		// block_on_level_to_start_decreasing is only stored here.
		curr_newborn_count = newborn_count;

		// мыша находим и настраиваем
		mms = (MouseMapScroll2)Camera.mainCamera.GetComponent(typeof(MouseMapScroll2));
		FindMouseCursor();
		// Cursor arrows are only configured when a cursor was found; the scroll setup below runs
		// either way.
		if (mouse_cursor != null)
		{
			// Low and high limits both equal to 1 mean the level does not scroll, so the top and
			// bottom scroll pointers are hidden.
			if (new_info.level_scroll_limit_low == 1 && new_info.level_scroll_limit_high == 1)
			{
				show_scroll_pointers = false;
				mouse_cursor.can_scroll_top_show = false;
				mouse_cursor.can_scroll_bottom_show = false;
			}
			else
			{
				show_scroll_pointers = true;
				mouse_cursor.can_scroll_top_show = true;
				mouse_cursor.can_scroll_bottom_show = true;
			}
		}

		// The same "both limits are 1" test turns scrolling off on the camera; SendMessage with
		// DontRequireReceiver does not fail when nothing handles SetScrollable.
		if (new_info.level_scroll_limit_low == 1 && new_info.level_scroll_limit_high == 1)
		{
			mms.bottom_scrolling_enabled = false;
			mms.top_scrolling_enabled = false;
			Camera.main.gameObject.SendMessage("SetScrollable", false, SendMessageOptions.DontRequireReceiver);	

		}
		else
		{
			mms.bottom_scrolling_enabled = true;
			mms.top_scrolling_enabled = true;
			Camera.main.gameObject.SendMessage("SetScrollable", true, SendMessageOptions.DontRequireReceiver);

			// Scroll limits are copied only for scrolling levels; a non-scrolling level keeps the
			// previous values in these fields.
			mms.level_start_scroll_limit = new_info.level_scroll_limit_low;
			mms.level_end_scroll_limit = new_info.level_scroll_limit_high;

			topscroll_limit = new_info.level_scroll_limit_low;
			bottomscroll_limit = new_info.level_scroll_limit_high;
		}


		// настройки окружения
		light_color = new_info.light_color;
		light_color_2 = new_info.light_color_2;
		// light_color_current must be set before SetAmbientLight, which builds the ambient colour
		// from it.
		light_color_current = light_color;

		// Ambient light is the current light colour scaled by the brightness option.
		SetAmbientLight(InsertHighScore.GetOptionsBrightnessValue());

		GameLoop gameloop = GetComponent<GameLoop>(); // ссылка на главный скрипт

		// Fog is switched off for the Mac build or when the high-quality flag is off; fog colour
		// and density below are still set in both cases.
		if ((gameloop.mac_version) || (!GameSettings.FlagHQ))
			RenderSettings.fog = false; // вырубаем туман для мака
		else
			RenderSettings.fog = true;

		RenderSettings.fogColor = new_info.fog_color;
		fog_color = new_info.fog_color;
		// Each environment value keeps a base, a second endpoint and a current value; the
		// coroutines interpolate between the base and the _2 value.
		fog_color_current = fog_color;
		RenderSettings.fogDensity = new_info.fog_density;
		fog_density = new_info.fog_density;
		fog_density_current = fog_density;
		fog_color_2 = new_info.fog_color_2;
		fog_density_2 = new_info.fog_density_2;
		sunlight_color = new_info.sunlight_color;
		sunlight_color_current = new_info.sunlight_color;
		sunlight_intensity = new_info.sunlight_intensity;
		sunlight_intensity_current = sunlight_intensity;
		maine_base_direct_light.color = sunlight_color;
		maine_base_direct_light.intensity = sunlight_intensity;
		sunlight_color_2 = new_info.sunlight_color_2;
		sunlight_intensity_2 = new_info.sunlight_intensity_2;

		// The *_change flags pick which coroutines ChangeEnvironmentStart starts, the *_pingpong
		// flags pick which variant, and the *_time values give the length of one pass in seconds.
		fog_color_change = new_info.fog_color_change;
		fog_color_pingpong = new_info.fog_color_pingpong;
		fog_density_change = new_info.fog_density_change;
		fog_density_pingpong = new_info.fog_density_pingpong;
		light_color_change = new_info.light_color_change;
		light_color_pingpong = new_info.light_color_pingpong;
		sunlight_color_change = new_info.sunlight_color_change;
		sunlight_color_pingpong = new_info.sunlight_color_pingpong;
		sunlight_intensity_change = new_info.sunlight_intensity_change;
		sunlight_intensity_pingpong = new_info.sunlight_intensity_pingpong;

		light_color_time = new_info.light_color_time;
		fog_color_time = new_info.fog_color_time;
		fog_density_time = new_info.fog_density_time;
		sunlight_color_time = new_info.sunlight_color_time;
		sunlight_intensity_time = new_info.sunlight_intensity_time;

		mouse_light_color = new_info.mouse_light_color;
		mouse_light_color_2 = new_info.mouse_light_color_2;
		mouse_light_color_change = new_info.mouse_light_color_change;
		mouse_light_color_pingpong = new_info.mouse_light_color_pingpong;
		mouse_light_color_time = new_info.mouse_light_color_time;

		mouse_light_intensity = new_info.mouse_light_intensity;
		mouse_light_intensity_2 = new_info.mouse_light_intensity_2;
		mouse_light_intensity_change = new_info.mouse_light_intensity_change;
		mouse_light_intensity_pingpong = new_info.mouse_light_intensity_pingpong;
		mouse_light_intensity_time = new_info.mouse_light_intensity_time;

		// Mouse light is set to its start values right away; its coroutines later write to it
		// directly, without any _current field.
		mouse_light.color = mouse_light_color;
		mouse_light.intensity = mouse_light_intensity;

		// задаем контейнер уровня
		background_map = new int[BaseObj.level_size_x, BaseObj.level_size_y];
		// All six maps are recreated at the new size, so nothing from the previous level stays in
		// them.
		blocks_map = new int[BaseObj.level_size_x, BaseObj.level_size_y];
		second_blocks_map = new int[BaseObj.level_size_x, BaseObj.level_size_y];
		third_blocks_map = new int[BaseObj.level_size_x, BaseObj.level_size_y];
		crosses_map = new int[BaseObj.level_size_x, BaseObj.level_size_y];
		nospawn_map = new int[BaseObj.level_size_x, BaseObj.level_size_y];

		// заполняем контейнер
		for (int i = 0; i < BaseObj.level_size_x; i++)
		for (int j = 0; j < BaseObj.level_size_y; j++)
		{
			// The XML arrays are flat and row after row: cell (i, j) sits at i + size_x * j. With
			// size_x 10, cell (3, 2) reads index 23. Each array needs at least size_x * size_y
			// entries.
			background_map[i, j] = new_info.back[i + BaseObj.level_size_x * j];
			blocks_map[i, j] = new_info.level1[i + BaseObj.level_size_x * j]; // боксы первого уровня
			second_blocks_map[i, j] = new_info.level2[i + BaseObj.level_size_x * j]; // боксы второго уровня
			third_blocks_map[i, j] = new_info.level3[i + BaseObj.level_size_x * j]; // боксы третьего уровня
			crosses_map[i, j] = new_info.crosses[i + BaseObj.level_size_x * j]; // кресты
			nospawn_map[i, j] = new_info.nospawns[i + BaseObj.level_size_x * j]; // зоны, где боксы не могут рождаться
		}

		// Slot 0 stays 0; slots 1 to 14 take block_chances[0] to [13], and all_chance is their
		// sum. Chances 5, 3 and then zeros give all_chance 8.
		box_appear_chances = new int[15];
		all_chance = 0;
		for (int i = 1; i < 15; i++) // заполняем шанс появления боксов
		{
			box_appear_chances[i] = new_info.block_chances[i - 1];
			all_chance = all_chance + box_appear_chances[i];
		}

		// найденные артефакты и их использование
		LoadFindingArtefacts();

		// The coin count below walks the block arrays as they stand after this reset.
		ResetLevel(true); // сбрасываем ценные поля уровня

		// создаем флаги и фэнзи
		if (flowers_parent != null)
			Destroy(flowers_parent); // если уже есть родительский объект, то удаляем его.

		// The old parent is destroyed first, so flowers of the previous level do not remain.
		flowers_parent = new GameObject("FlowersParent"); // создаем новый родительский объект для флагов и фэнзей.
		for (int i = 0; i < new_info.Flowers.Length; i++)
			CreateFlower(new_info.Flowers[i].myX, new_info.Flowers[i].myY, new_info.Flowers[i].myType);

		// Combine runs once, after every flower of the level has been created.
		CombineChildrenEx flowers_ex = (CombineChildrenEx)flowers_parent.AddComponent("CombineChildrenEx");
		flowers_ex.Combine(true);

		// The one-element array is replaced by the out call, which returns nine counts: 0 to 2 for
		// coin types 63 to 65, 4 to 7 for gem types 66 to 69; 3 and 8 are never counted there.
		int[] res = new int[1];
		// With false the call also fills coins_block_array and gems_block_array with the blocks
		// that hold coins or gems; those lists are used by the removal pass below.
		GetCountCoinsAndGems(out res, false); // получаем количество монет и камней на уровне и заполняем ими основной массив.
		for (int i = 0; i < 9; i++)
			coins_and_gems_count_on_level[i] = res[i];

		// Index 3 holds the total of the three coin kinds and index 8 the total of the four gem
		// kinds. Counts 2, 1, 0 give 3.
		coins_and_gems_count_on_level[3] = coins_and_gems_count_on_level[0] + coins_and_gems_count_on_level[1] + coins_and_gems_count_on_level[2];
		coins_and_gems_count_on_level[8] = coins_and_gems_count_on_level[4] + coins_and_gems_count_on_level[5] + coins_and_gems_count_on_level[6] + coins_and_gems_count_on_level[7];
		// res now holds amounts already found before; res[3] and res[8] keep the 0 from the count,
		// so the loop below skips them.
		InsertHighScore.GetFoundedCoinsOnLevel(pack_num, level_num, out res[0], out res[1], out res[2]); // получаем уже найденное количество монет на уровне и отдаем по ссылкам в массив кол-ва уже найденного.
		InsertHighScore.GetFoundedGemsOnLevel(pack_num, level_num, out res[4], out res[5], out res[6], out res[7]); // получаем уже найденное количество драгоценностей на уровне и отдаем по ссылкам в массив кол-ва уже найденного.
		for (int i = 0; i < res.Length; i++)
			if (res[i] > 0)
			{
				// Blocks are handled in list order until the found amount is used up. With res[1]
				// = 2, the first two matches of type 64 are taken out.
				int left_to_remove = res[i];
				// A visible coin is marked for deletion, a hidden coin is turned into no bonus;
				// for coins only one of the two is checked per block.
				if (i < 3)
				{
					foreach(Block new_block in coins_block_array)
					{
						if (new_block.object_type == 63 + i)
						{
							new_block.NeedDelete = true;
							left_to_remove--;
						}
						else
							if (new_block.hidden_bonus_type == 63 + i)
						{
							new_block.hidden_bonus_type = 0;
							left_to_remove--;
						}
						if (left_to_remove <= 0)
							break;
					}
				}
				// Gem index i maps to type 66 + i - 4, so i = 5 means type 67. Here both the
				// visible type and the hidden bonus are checked on the same block.
				if (i > 3 && i < 9)
				{
					foreach(Block new_block in gems_block_array)
					{
						if (new_block.object_type == 66 + i - 4)
						{
							new_block.NeedDelete = true;
							left_to_remove--;
						}
						if (new_block.hidden_bonus_type == 66 + i - 4)
						{
							new_block.hidden_bonus_type = 0;
							left_to_remove--;
						}
						if (left_to_remove <= 0)
							break;
					}
				}
			}
		// Clearing here leaves the lists empty for the next load, since GetCountCoinsAndGems only
		// appends to them.
		coins_block_array.Clear();
		gems_block_array.Clear();

		// Dialog positions come in as x and y and are stored as column and row.
		dialogs = new List<DialogData>(); // создаем массив диалогов
		for (int i = 0; i < new_info.Dialogues.Length; i++) // заполняем его данными из xml
		{
			DialogData new_dialog = new DialogData();
			new_dialog.position.column = (int)new_info.Dialogues[i].dialogue_x;
			new_dialog.position.row = (int)new_info.Dialogues[i].dialogue_y;
			new_dialog.number = new_info.Dialogues[i].dialogue_number;
			new_dialog.logic_num = new_info.Dialogues[i].logic_num;
			dialogs.Add(new_dialog);
		}

		// When a start dialog exists and the check is enabled, the character gets the configured
		// pause before the dialog.
		if ((check_dialog_if_exist) && (IsDialogExist(DilaogLogic.START_NEXUS)))
			Character.add_time_for_block = check_dialog_character.pause_before_dialog;

		// небо
		if (sky_box_1 != null)
			Destroy(sky_box_1);
		// All four sky and weather objects are destroyed first, so a level without them shows none
		// of the old ones.
		if (sky_box_2 != null)
			Destroy(sky_box_2);
		if (sky_box_3 != null)
			Destroy(sky_box_3);
		if (sky_box_4 != null)
			Destroy(sky_box_4);

		if (new_info.sky > 0)
		{
			if (sky_box_1 != null)
				Destroy(sky_box_1);
			// With high quality off, sky values 10 and 30 are skipped and no sky box is created
			// for them.
			if ((GameSettings.FlagHQ) || ((!GameSettings.FlagHQ) && ((new_info.sky != 10) && (new_info.sky != 30))))
			{
				sky_box_1 = (GameObject)UnityEngine.Object.Instantiate(ResLoader.GetResource(ResLoader.ResourceType.SKYBOX, new_info.sky), new Vector3(0, 0, 0), Quaternion.identity);
				sky_box_1.transform.parent = Camera.mainCamera.transform;
				// Each sky object is attached to the camera at a fixed forward distance, so it
				// moves together with the camera.
				sky_box_1.transform.localPosition = new Vector3(0, 0, 583);
			}
		}
		if (new_info.weather_effect_1 > 0)
		{
			if (sky_box_2 != null)
				Destroy(sky_box_2);
			sky_box_2 = (GameObject)UnityEngine.Object.Instantiate(ResLoader.GetResource(ResLoader.ResourceType.SKYBOX, new_info.weather_effect_1), new Vector3(0, 0, 0), Quaternion.identity);
			sky_box_2.transform.parent = Camera.mainCamera.transform;
			sky_box_2.transform.localPosition = new Vector3(0, 0, 583);
		}
		if (new_info.weather_effect_2 > 0)
		{
			if (sky_box_3 != null)
				Destroy(sky_box_3);
			sky_box_3 = (GameObject)UnityEngine.Object.Instantiate(ResLoader.GetResource(ResLoader.ResourceType.SKYBOX, new_info.weather_effect_2), new Vector3(0, 0, 0), Quaternion.identity);
			sky_box_3.transform.parent = Camera.mainCamera.transform;
			sky_box_3.transform.localPosition = new Vector3(0, 0, 583);
		}
		if (new_info.weather_effect_3 > 0)
		{
			if (sky_box_4 != null)
				Destroy(sky_box_4);
			// This object is not parented to the camera and stays where it was created, at world
			// origin.
			sky_box_4 = (GameObject)UnityEngine.Object.Instantiate(ResLoader.GetResource(ResLoader.ResourceType.SKYBOX, new_info.weather_effect_3), new Vector3(0, 0, 0), Quaternion.identity);
		}

		// Scroll state is reset after the new limits have been set above.
		mms.ResetScroll(); // сбрасываем таймер автоскрола.

		// грязные бутылки
		dirty_bottles[0] = new_info.bottle_dirty_1;
		// Eight dirty bottle values are copied by position into dirty_bottles.
		dirty_bottles[1] = new_info.bottle_dirty_2;
		dirty_bottles[2] = new_info.bottle_dirty_3;
		dirty_bottles[3] = new_info.bottle_dirty_4;
		dirty_bottles[4] = new_info.bottle_dirty_5;
		dirty_bottles[5] = new_info.bottle_dirty_6;
		dirty_bottles[6] = new_info.bottle_dirty_7;
		dirty_bottles[7] = new_info.bottle_dirty_8;

		GameLoop.SetMagicButtonManaCost();

		// Each value is the better one only when the artefact is both found and equipped: bomb
		// radius 2 instead of 1, dynamite 3 instead of 2, six rockets instead of three, teleport
		// distance 280 instead of 140.
		bomb_radius = (CheckUseArtefact(0) && artefact_bomb_bonus) ? 2 : 1;
		bomb_radius_magic = (CheckUseArtefact(3) && artefact_bomb_magic) ? 2 : 1;
		dynamite_radius = (CheckUseArtefact(1) && artefact_dynamite_bonus) ? 3 : 2;
		rocket_count = (CheckUseArtefact(2) && artefact_rocket_bonus) ? 6 : 3;
		max_distance_for_teleport = (CheckUseArtefact(4) && artefact_teleport_magic) ? 280 : 140;
		start_impuls_strenght = (CheckUseArtefact(6) && artefact_impuls_magic) ? 2 : 1;

		// Runs last, after StopAllCoroutines at the top, so only the new level's environment loops
		// are running.
		ChangeEnvironmentStart();

		return true;
	}

	/// <summary>
	/// Entries 0 to 6 go to single artefact flags and entries 7 to 14 to artefact_magic_cost[0] to
	/// [7]; artefacts must hold at least 15 entries.
	/// </summary>
	private void LoadFindingArtefacts() // загружает состояние найденных артефактов
	{
		// найденные артефакты
		InsertHighScore.GetAvailableArtefacts(out artefacts);
		artefact_bomb_bonus = artefacts[0];
		artefact_dynamite_bonus = artefacts[1];
		artefact_rocket_bonus = artefacts[2];
		artefact_bomb_magic = artefacts[3];
		artefact_teleport_magic = artefacts[4];
		artefact_earthquake_magic = artefacts[5];
		artefact_impuls_magic = artefacts[6];
		artefact_magic_cost[0] = artefacts[7];
		artefact_magic_cost[1] = artefacts[8];
		artefact_magic_cost[2] = artefacts[9];
		artefact_magic_cost[3] = artefacts[10];
		artefact_magic_cost[4] = artefacts[11];
		artefact_magic_cost[5] = artefacts[12];
		artefact_magic_cost[6] = artefacts[13];
		artefact_magic_cost[7] = artefacts[14];

		// использование артефактов
		InsertHighScore.GetArtefacts(out using_artefacts);
	}

	/// <summary>
	/// Stores the current found flags back through InsertHighScore.
	/// </summary>
	public void SaveFindingArtefacts()
	{
		InsertHighScore.SetAvailableArtefacts(artefacts);
	}

	/// <summary>
	/// Gives true only for a number from 0 to 14 that is found and sits in one of the three
	/// equipped slots 0 to 2 of using_artefacts. Found but not equipped gives false.
	/// </summary>
	public static bool CheckUseArtefact(int _artefact_num) // узнать, используется ли артефакт
	{
		if ((_artefact_num >= 0) && (_artefact_num <= 14))
			if (artefacts[_artefact_num])
				if ((using_artefacts[0] == _artefact_num) || (using_artefacts[1] == _artefact_num) || (using_artefacts[2] == _artefact_num))
					return true;
		return false;
	}

	/// <summary>
	/// Counts coins and gems over all three block arrays. A block adds once for a visible coin or
	/// gem and once more for a hidden bonus. With minus_started true, the lists are left unchanged.
	/// </summary>
	public void GetCountCoinsAndGems(out int[] c, bool minus_started) // получить количество монет и камней на уровне по ссылке c[]
	{
		// minus_started == false - с начала, minus_started == true - вычисляем необходимое количество драгоценностей.
		c = new int[9];
		for (int i = 0; i < c.Length; i++)
			c[i] = 0;

		foreach(Block block in blocks_array)
			if (block != null)
			{
				int otype = block.object_type;
				int htype = block.hidden_bonus_type;
				// Coin types 63 to 65 go to indexes 0 to 2; gem types 66 to 69 go to indexes 4 to
				// 7.
				if ((otype >= 63) && (otype <= 65)) // монеты
				{
					c[otype - 63]++;
					if (!minus_started)
						coins_block_array.Add(block);
				}
				if ((otype >= 66) && (otype <= 69)) // камни
				{
					c[otype - 66 + 4]++;
					if (!minus_started)
						gems_block_array.Add(block);
				}
				if ((htype >= 63) && (htype <= 65)) // монеты
				{
					c[htype - 63]++;
					if (!minus_started)
						coins_block_array.Add(block);
				}
				if ((htype >= 66) && (htype <= 69)) // камни
				{
					c[htype - 66 + 4]++;
					if (!minus_started)
						gems_block_array.Add(block);
				}
			}
		// The second and third arrays are counted exactly like the first.
		foreach(Block block in second_blocks_array)
			if (block != null)
			{
				int otype = block.object_type;
				int htype = block.hidden_bonus_type;
				if ((otype >= 63) && (otype <= 65)) // монеты
				{
					c[otype - 63]++;
					if (!minus_started)
						coins_block_array.Add(block);
				}
				if ((otype >= 66) && (otype <= 69)) // камни
				{
					c[otype - 66 + 4]++;
					if (!minus_started)
						gems_block_array.Add(block);
				}
				if ((htype >= 63) && (htype <= 65)) // монеты
				{
					c[htype - 63]++;
					if (!minus_started)
						coins_block_array.Add(block);
				}
				if ((htype >= 66) && (htype <= 69)) // камни
				{
					c[htype - 66 + 4]++;
					if (!minus_started)
						gems_block_array.Add(block);
				}
			}
		foreach(Block block in third_blocks_array)
			if (block != null)
			{
				int otype = block.object_type;
				int htype = block.hidden_bonus_type;
				if ((otype >= 63) && (otype <= 65)) // монеты
				{
					c[otype - 63]++;
					if (!minus_started)
						coins_block_array.Add(block);
				}
				if ((otype >= 66) && (otype <= 69)) // камни
				{
					c[otype - 66 + 4]++;
					if (!minus_started)
						gems_block_array.Add(block);
				}
				if ((htype >= 63) && (htype <= 65)) // монеты
				{
					c[htype - 63]++;
					if (!minus_started)
						coins_block_array.Add(block);
				}
				if ((htype >= 66) && (htype <= 69)) // камни
				{
					c[htype - 66 + 4]++;
					if (!minus_started)
						gems_block_array.Add(block);
				}
			}

		// With minus_started the result is the level total minus what is still present. Total 5 of
		// type 63 with 2 left gives c[0] = 3.
		if (minus_started)
		{
			for (int i = 0; i < c.Length; i++)
				c[i] = coins_and_gems_count_on_level[i] - c[i];
			// The totals at 3 and 8 are returned unchanged rather than as a difference.
			c[3] = coins_and_gems_count_on_level[3];
			c[8] = coins_and_gems_count_on_level[8];
		}
	}
		
	/// <summary>
	/// Each enabled value gets one coroutine: the ping-pong one or the one that swaps endpoints.
	/// Each loops until its *_change flag is false.
	/// </summary>
	private void ChangeEnvironmentStart() // старт изменений окружения
	{
		if (light_color_change)
			if (light_color_pingpong)
				StartCoroutine(PingPongLightColor());
			else
				StartCoroutine(LerpLightColor());
		if (fog_color_change)
			if (fog_color_pingpong)
				StartCoroutine(PingPongFogColor());
			else
				StartCoroutine(LerpFogColor());
		if (fog_density_change)
			if (fog_density_pingpong)
				StartCoroutine(PingPongFogDensity());
			else
				StartCoroutine(LerpFogDensity());
		if (sunlight_color_change)
			if (sunlight_color_pingpong)
				StartCoroutine(PingPongSunlightColor());
			else
				StartCoroutine(LerpSunlightColor());		
		if (sunlight_intensity_change)
			if (sunlight_intensity_pingpong)
				StartCoroutine(PingPongSunlightIntensity());
			else
				StartCoroutine(LerpSunlightIntensity());
		if (mouse_light_color_change)
			if (mouse_light_color_pingpong)
				StartCoroutine(PingPongMouseLightColor());
			else
				StartCoroutine(LerpMouseLightColor());
		if (mouse_light_intensity_change)
			if (mouse_light_intensity_pingpong)
				StartCoroutine(PingPongMouseLightIntensity());
			else
				StartCoroutine(LerpMouseLightIntensity());
	}
		
	private void SetAmbientLight(float br)
	{
		// Each channel is scaled by br: colour (1, 0.8, 0.6) with br 0.5 gives (0.5, 0.4, 0.3).
		Color ambient = new Color(light_color_current.r * br, light_color_current.g * br, light_color_current.b * br);
		RenderSettings.ambientLight = ambient;
	}

	/// ////////////////////////// меняем цвет блика
	private IEnumerator PingPongLightColor()
	{
		float lerp_time = 0;
		// The flag is checked only before each pass, so clearing it ends the loop once the current
		// pass is done.
		while (light_color_change)
		{
			lerp_time = 0;
			Color start = light_color;
			Color end = light_color_2;
			while (lerp_time < light_color_time)
			{
				// Time grows by the last frame's deltaTime, not by the 0.01 second wait, so a pass
				// lasts about light_color_time seconds.
				lerp_time = lerp_time + Time.deltaTime;
				// Within one pass lerp_time stays at or barely above the length, so PingPong
				// returns it almost unchanged. Length 2 and time 2.03 give 1.97, beat 0.985. Each
				// pass moves from start toward end, and the next one starts at start again.
				float beat = Mathf.PingPong(lerp_time, light_color_time) / light_color_time;
				Level.light_color_current = Color.Lerp(start, end, beat);
				SetAmbientLight(InsertHighScore.GetOptionsBrightnessValue());
				yield return new WaitForSeconds(0.01f);
			}
		}
	}

	private IEnumerator LerpLightColor()
	{
		float lerp_time = 0;
		while (light_color_change)
		{
			lerp_time = 0;
			Color start = light_color;
			Color end = light_color_2;
			while (lerp_time < light_color_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				float beat = Mathf.Clamp01(lerp_time / light_color_time);
				Level.light_color_current = Color.Lerp(start, end, beat);
				SetAmbientLight(InsertHighScore.GetOptionsBrightnessValue());
				yield return new WaitForSeconds(0.01f);
			}
			// Swapping the endpoints after a full pass makes the next pass run back, so the colour
			// goes back and forth.
			light_color = light_color_2;
			light_color_2 = start;
			SetAmbientLight(InsertHighScore.GetOptionsBrightnessValue());
		}
	}

	/// ////////////////////////// меняем цвет тумана
	private IEnumerator PingPongFogColor()
	{
		float lerp_time = 0;
		while (fog_color_change)
		{
			lerp_time = 0;
			Color start = fog_color;
			Color end = fog_color_2;
			while (lerp_time < fog_color_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				// Fog colour uses the same ping-pong beat as the ambient colour and writes each
				// step into RenderSettings.fogColor.
				float beat = Mathf.PingPong(lerp_time, fog_color_time) / fog_color_time;
				Level.fog_color_current = Color.Lerp(start, end, beat);
				RenderSettings.fogColor = fog_color_current;
				yield return new WaitForSeconds(0.01f);
			}
		}
	}

	private IEnumerator LerpFogColor()
	{
		float lerp_time = 0;
		while (fog_color_change)
		{
			lerp_time = 0;
			Color start = fog_color;
			Color end = fog_color_2;
			while (lerp_time < fog_color_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				float beat = Mathf.Clamp01(lerp_time / fog_color_time);
				Level.fog_color_current = Color.Lerp(start, end, beat);
				RenderSettings.fogColor = fog_color_current;
				yield return new WaitForSeconds(0.01f);
			}
			// After the last step beat is clamped to 1, so fog_color_current equals the old end,
			// and that is written again after the swap.
			fog_color = fog_color_2;
			fog_color_2 = start;
			RenderSettings.fogColor = fog_color_current;
		}
	}

	/// ////////////////////////// меняем плотность тумана
	private IEnumerator PingPongFogDensity()
	{
		float lerp_time = 0;
		while (fog_density_change)
		{
			lerp_time = 0;
			float start = fog_density;
			float end = fog_density_2;
			while (lerp_time < fog_density_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				// Fog density uses the same beat, applied with Mathf.Lerp to a float.
				float beat = Mathf.PingPong(lerp_time, fog_density_time) / fog_density_time;
				Level.fog_density_current = Mathf.Lerp(start, end, beat);
				RenderSettings.fogDensity = fog_density_current;
				yield return new WaitForSeconds(0.01f);
			}
		}
	}

	private IEnumerator LerpFogDensity()
	{
		float lerp_time = 0;
		while (fog_density_change)
		{
			lerp_time = 0;
			float start = fog_density;
			float end = fog_density_2;
			while (lerp_time < fog_density_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				float beat = Mathf.Clamp01(lerp_time / fog_density_time);
				Level.fog_density_current = Mathf.Lerp(start, end, beat);
				RenderSettings.fogDensity = fog_density_current;
				yield return new WaitForSeconds(0.01f);
			}
			// Swapping density endpoints makes the next pass go back to the old start.
			fog_density = fog_density_2;
			fog_density_2 = start;
			RenderSettings.fogDensity = fog_density_current;
		}
	}

	/// ////////////////////////// меняем цвет солнца
	private IEnumerator PingPongSunlightColor()
	{
		float lerp_time = 0;
		while (sunlight_color_change)
		{
			lerp_time = 0;
			Color start = sunlight_color;
			Color end = sunlight_color_2;
			while (lerp_time < sunlight_color_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				// Sun colour is written into the main directional light each step.
				float beat = Mathf.PingPong(lerp_time, sunlight_color_time) / sunlight_color_time;
				Level.sunlight_color_current = Color.Lerp(start, end, beat);
				maine_base_direct_light.color = sunlight_color_current;
				yield return new WaitForSeconds(0.01f);
			}
		}
	}

	private IEnumerator LerpSunlightColor()
	{
		float lerp_time = 0;
		while (sunlight_color_change)
		{
			lerp_time = 0;
			Color start = sunlight_color;
			Color end = sunlight_color_2;
			while (lerp_time < sunlight_color_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				float beat = Mathf.Clamp01(lerp_time / sunlight_color_time);
				Level.sunlight_color_current = Color.Lerp(start, end, beat);
				maine_base_direct_light.color = sunlight_color_current;
				yield return new WaitForSeconds(0.01f);
			}
			// Sun colour endpoints swap so the next pass runs back.
			sunlight_color = sunlight_color_2;
			sunlight_color_2 = start;
			maine_base_direct_light.color = sunlight_color_current;
		}
	}

	/// ////////////////////////// меняем интенсивность солнца
	private IEnumerator PingPongSunlightIntensity()
	{
		float lerp_time = 0;
		while (sunlight_intensity_change)
		{
			lerp_time = 0;
			float start = sunlight_intensity;
			float end = sunlight_intensity_2;
			while (lerp_time < sunlight_intensity_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				// Sun intensity follows the same pattern and is written into the light's
				// intensity.
				float beat = Mathf.PingPong(lerp_time, sunlight_intensity_time) / sunlight_intensity_time;
				Level.sunlight_intensity_current = Mathf.Lerp(start, end, beat);
				maine_base_direct_light.intensity = sunlight_intensity_current;
				yield return new WaitForSeconds(0.01f);
			}
		}
	}

	private IEnumerator LerpSunlightIntensity()
	{
		float lerp_time = 0;
		while (sunlight_intensity_change)
		{
			lerp_time = 0;
			float start = sunlight_intensity;
			float end = sunlight_intensity_2;
			while (lerp_time < sunlight_intensity_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				float beat = Mathf.Clamp01(lerp_time / sunlight_intensity_time);
				Level.sunlight_intensity_current = Mathf.Lerp(start, end, beat);
				maine_base_direct_light.intensity = sunlight_intensity_current;
				yield return new WaitForSeconds(0.01f);
			}
			// After the swap the light keeps the last value, which equals the old end.
			sunlight_intensity = sunlight_intensity_2;
			sunlight_intensity_2 = start;
			maine_base_direct_light.intensity = sunlight_intensity_current;
		}
	}

	/// ////////////////////////// меняем цвет света мыши
	private IEnumerator PingPongMouseLightColor()
	{
		float lerp_time = 0;
		while (mouse_light_color_change)
		{
			lerp_time = 0;
			Color start = mouse_light_color;
			Color end = mouse_light_color_2;
			while (lerp_time < mouse_light_color_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				float beat = Mathf.PingPong(lerp_time, mouse_light_color_time) / mouse_light_color_time;
				// The mouse light colour is written to the light directly; no current-value field
				// is kept.
				mouse_light.color = Color.Lerp(start, end, beat);
				yield return new WaitForSeconds(0.01f);
			}
		}
	}

	private IEnumerator LerpMouseLightColor()
	{
		float lerp_time = 0;
		while (mouse_light_color_change)
		{
			lerp_time = 0;
			Color start = mouse_light_color;
			Color end = mouse_light_color_2;
			while (lerp_time < mouse_light_color_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				float beat = Mathf.Clamp01(lerp_time / mouse_light_color_time);
				mouse_light.color = Color.Lerp(start, end, beat);
				yield return new WaitForSeconds(0.01f);
			}
			// Unlike the other Lerp loops, this one sets the light from the swapped base value,
			// which is the end that was just reached.
			mouse_light_color = mouse_light_color_2;
			mouse_light_color_2 = start;
			mouse_light.color = mouse_light_color;
		}
	}

	/// ////////////////////////// меняем интенсивность света мыши
	private IEnumerator PingPongMouseLightIntensity()
	{
		float lerp_time = 0;
		while (mouse_light_intensity_change)
		{
			lerp_time = 0;
			float start = mouse_light_intensity;
			float end = mouse_light_intensity_2;
			while (lerp_time < mouse_light_intensity_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				// Mouse light intensity follows the same per-pass ramp as the other ping-pong
				// loops.
				float beat = Mathf.PingPong(lerp_time, mouse_light_intensity_time) / mouse_light_intensity_time;
				mouse_light.intensity = Mathf.Lerp(start, end, beat);
				yield return new WaitForSeconds(0.01f);
			}
		}
	}

	private IEnumerator LerpMouseLightIntensity()
	{
		float lerp_time = 0;
		while (mouse_light_intensity_change)
		{
			lerp_time = 0;
			float start = mouse_light_intensity;
			float end = mouse_light_intensity_2;
			while (lerp_time < mouse_light_intensity_time)
			{
				lerp_time = lerp_time + Time.deltaTime;
				float beat = Mathf.Clamp01(lerp_time / mouse_light_intensity_time);
				mouse_light.intensity = Mathf.Lerp(start, end, beat);
				yield return new WaitForSeconds(0.01f);
			}
			// Intensity endpoints swap and the light is set to the new base, the value just
			// reached.
			mouse_light_intensity = mouse_light_intensity_2;
			mouse_light_intensity_2 = start;
			mouse_light.intensity = mouse_light_intensity;
		}
	}
}
