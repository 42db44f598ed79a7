using UnityEngine;

public partial class MegaGUI
{
	//---------------------------------------------------------------------------
	//Start()
	//---------------------------------------------------------------------------
	/// <summary>
	/// Finds what the menu works with: the texts on "GlobalGo", the sounds and the music on "Music",
	/// the dialogues, the high scores and the 3D buttons on this camera, the blur of the windows,
	/// and the map with its artefacts and rewards rooms (they are found while they are active, as
	/// the scene holds them, and put away until the menu calls them up). Then the players and the
	/// high scores are read from the disc and the stored options applied. The very first launch (no
	/// player yet) opens the welcome window that asks for a name.
	/// </summary>
	void Start()
	{
		glob = GameObject.Find("GlobalGo");
		gte = glob.GetComponent(typeof(TextTmp)) as TextTmp;
		gt = gte.game_text;

		GameObject music_go = GameObject.Find("Music");
		sound_control = (SoundControl)music_go.GetComponent(typeof(SoundControl));
		music_control = (MusicControl)music_go.GetComponent(typeof(MusicControl));

		dialogue_script = (DialogueScript)GetComponent(typeof(DialogueScript));
		ins = (InsertHighScore)GetComponent(typeof(InsertHighScore));

		//blur behind the windows
		menu_window_collider_go = GameObject.Find("menu_window_collider");
		if (menu_window_collider_go != null)
		{
			collider_logic = (FadeObject3)menu_window_collider_go.GetComponent(typeof(FadeObject3));
		}

		original_camera_position = transform.position;

		//3d buttons, in the order of the inspector's list (see the fixed indices in Update and the map code)
		button3d_quantity = button3d_gos.Length;
		button3d_scripts = new UIControl3D[button3d_quantity];
		for (int i = 0; i < button3d_quantity; i++)
		{
			button3d_scripts[i] = (UIControl3D)button3d_gos[i].GetComponent(typeof(UIControl3D));
		}

		//map, artefacts and rewards
		maine_map_go = GameObject.Find("maine_map_go");
		map_fader = (FadeObjectWithChildren)maine_map_go.GetComponent(typeof(FadeObjectWithChildren));
		maine_map_map_go = GameObject.Find("maine_map_map_go").transform;
		tmp_pos = maine_map_map_go.position;
		flag_go = GameObject.Find("flag_go");
		map_left_go = button3d_scripts[13].transform.parent;
		map_right_go = button3d_scripts[14].transform.parent;
		artefacts_go = GameObject.Find("artefacts_go");
		rewards_go = GameObject.Find("rewards_go");
		rewards_go_ = rewards_go;
		side_level_explode_effect = side_level_explode_effect_;

		maine_map_go.SetActiveRecursively(false);
		artefacts_go.SetActiveRecursively(false);
		rewards_go.SetActiveRecursively(false);

		//players (Awake has read the active one)
		player_list.Clear();
		string[] disc_list;
		if (InsertHighScore.GetPlayersList(out disc_list))
		{
			for (int i = 0; i < disc_list.Length; i++)
			{
				player_list.Add(disc_list[i]);
			}
		}
		current_player_num = player_list.IndexOf(current_player);

		//high scores; the first launch writes the default table and options
		if (!InsertHighScore.GetHighScoresFromDisc())
		{
			InsertHighScore.SetFirstLaunchFlag(true);
		}

		//stored options
		GameSettings.FlagHQ = InsertHighScore.GetOptionsHQ();
		GameSettings.flag_show_dialogues = InsertHighScore.GetOptionsShowDialogues();
		brightness_value = InsertHighScore.GetOptionsBrightnessValue();
		SetAmbientLight(brightness_value);

		//windows
		name_length_limit = 10;
		type_in_your_name_window_textfield_width = 300;
		// The name field offers the account's name (Awake) until the player types another.
		profile_text_field_string = user_name;
		change_players_new_rect = new Rect(box_width * 0.5f - short_button_width - 20, box_height - short_button_height - 40, short_button_width, short_button_height);
		change_players_ok_rect = new Rect(box_width * 0.5f + 20, box_height - short_button_height - 40, short_button_width, short_button_height);
		help_pic_style_name = "label";
		hint_hide_speed = 2f;
		map_play_unpress_timeout = 0.3f;
		fade_pause = 0.5f;
		RecalculateWindowRect();

		SetNewGameButton(InsertHighScore.GetLastLevelEasy() < 1);
		// The coin counter is rewritten once it has started.
		Invoke("RewriteCoins", 0f);

		if (player_list.Count == 0)
		{
			main_menu_mode = false;
			StartCoroutine(BlurMenuAtStartUp());
		}
		else
		{
			main_menu_mode = true;
		}

		// A replay of the intro or of the ending comes back here, so the replay is over.
		watch_intro_again_mode = false;
		fairy_rally_stop_delay = 1f;

		// The artefact just found in the game appears when the artefacts room shows (StartScaleDisco).
		if (entered_from_game_into_artefacts)
			BottleLogic.art_flag = true;

		// The map and its two rooms, just put away, are woken for this first frame so that their
		// scripts start (the flags, the bottles, the doors, the buttons) before the menu calls them
		// up; at the end of the frame EnterFromGame puts them away again.
		maine_map_go.SetActiveRecursively(true);
		artefacts_go.SetActiveRecursively(true);
		rewards_go.SetActiveRecursively(true);
		Invoke("EnterFromGame", 0f);
	}

	/// <summary>
	/// Back from the game (or from a replay of the intro) the map opens at once, as Play would open
	/// it; with a new artefact or new gems the artefacts or the rewards room opens instead, and the
	/// map follows when the room is left.
	/// </summary>
	void EnterFromGame()
	{
		maine_map_go.SetActiveRecursively(false);
		artefacts_go.SetActiveRecursively(false);
		rewards_go.SetActiveRecursively(false);

		if (!entered_from_game && !entered_from_game_into_artefacts && !entered_from_game_into_rewards)
			return;

		ProcessPurposePlay();
		if (entered_from_game_into_artefacts)
		{
			change_to_map_mode = false;
			ProcessPurposeMapArtefacts();
		}
		else if (entered_from_game_into_rewards)
		{
			change_to_map_mode = false;
			ProcessPurposeMapRewards();
		}
	}

	/// <summary>
	/// Centres each window on the screen point of the panel it belongs to, as UpdateScreenPosition
	/// left it in func_rect, func_rect_2 and func_rect_3: target carries the main windows (options,
	/// briefing, profile, artefacts, rewards, help, high scores), target_2 the yes/no window and
	/// target_3 the name window.
	/// </summary>
	void RecalculateWindowRect()
	{
		window_width = box_width;
		window_height = box_height;

		windowRect = CheckResolutions.WindowRectAt(new Vector2(func_rect.x, func_rect.y), window_width, window_height);
		windowRect_4 = windowRect;
		windowRect_5 = windowRect;
		windowRect_2 = CheckResolutions.WindowRectAt(new Vector2(func_rect_2.x, func_rect_2.y), are_you_sure_window_width, are_you_sure_window_height);
		windowRect_3 = CheckResolutions.WindowRectAt(new Vector2(func_rect_3.x, func_rect_3.y), are_you_sure_window_width, are_you_sure_window_height);
	}

	/// <summary>
	/// Runs on the black frame of the fade, as its siblings do: the splash goes, the map comes and
	/// the camera moves over it. The map lies as far from the menu as the loading screen of a map
	/// player (.5, 200, -1241) lies from the menu's one (0, 200, 0), see DrawFadeWithLoading.
	/// The "intro end" button stays hidden until the game is complete. Scrolling is allowed once
	/// the map is shown, unless the fairy flies to a new level first.
	/// </summary>
	void ChangeToMapMode()
	{
		cur_fade_pause = fade_pause;
		change_to_map_mode = false;
		map_mode = true;
		main_menu_mode = false;
		rewards_mode = false;
		artefacts_mode = false;
		splash_go.SetActiveRecursively(false);
		maine_map_go.SetActiveRecursively(true);
		HideIntroEndButton();
		transform.position = new Vector3(original_camera_position.x + .5f, original_camera_position.y, original_camera_position.z - 1241f);
		RemoveFairy();
		ShowMap();
		allow_scroll = true;
		StartFairyRally();
	}

	/// <summary>
	/// Runs when the map has come up. Once for each level reached, the fairy flies from the flag of
	/// the level before to the flag of the last level reached (RallyFairy), and the map does not
	/// scroll meanwhile; when she has flown there already, she waits at that flag, which shows as
	/// the current one at once.
	/// </summary>
	void StartFairyRally()
	{
		if (!rally_flag)
			return;
		rally_flag = false;

		int last_level = InsertHighScore.GetLastLevelEasy();
		last_level_transform = FindLevelFlag(last_level);
		prelast_level_transform = null;
		if (last_level > 0)
		{
			prelast_level_transform = FindLevelFlag(last_level - 1);
		}
		if (last_level_transform == null)
			return;

		if (prelast_level_transform != null && !InsertHighScore.GetFairyRallyForThisLevel(last_level))
		{
			InsertHighScore.SetFairyRallyForThisLevel(last_level, true);
			fairy_rally_start = prelast_level_transform.position;
			fairy_rally_end = last_level_transform.position;
			waypoint_map_fairy.particleEmitter.useWorldSpace = true;
			allow_scroll = false;
			StartCoroutine(RallyFairy());
		}
		else
		{
			waypoint_map_fairy.transform.position = last_level_transform.position;
			last_level_transform.gameObject.SendMessage("ChangeCurrentFlagStateRude", true);
		}
	}

	/// <summary>
	/// The flag of a level of the main line (0-based running index); side levels' flags have "_s"
	/// in their names.
	/// </summary>
	Transform FindLevelFlag(int level_index)
	{
		int pack = InsertHighScore.GetPackNum(level_index);
		int level = InsertHighScore.GetLevelInPackNum(level_index);
		foreach (MapFlagLogic flag in flag_go.GetComponentsInChildren<MapFlagLogic>())
		{
			if (flag.pack_id == pack && flag.level_id == level && !flag.name.Contains("_s"))
			{
				return flag.transform;
			}
		}
		return null;
	}

	/// <summary>
	/// Scrolls the map to show more of its left side: the target that Update damps the map toward
	/// moves right by scrollSpeedX a second, up to map_arrow_scroll_limit. At the limit the left
	/// arrow hides; leaving the right limit brings the right arrow back.
	/// </summary>
	void ProcessPurposeMapLeft()
	{
		deltapos_x = scrollSpeedX * Time.deltaTime;
		tmp_pos.x += deltapos_x;
		if (tmp_pos.x >= map_arrow_scroll_limit)
		{
			tmp_pos.x = map_arrow_scroll_limit;
			if (!tmp_map_left_flag)
			{
				tmp_map_left_flag = true;
				map_left_go.gameObject.SetActiveRecursively(false);
			}
		}
		if (tmp_map_right_flag && tmp_pos.x > -map_arrow_scroll_limit)
		{
			tmp_map_right_flag = false;
			map_right_go.gameObject.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// The mirror of ProcessPurposeMapLeft: the map moves left, down to -map_arrow_scroll_limit.
	/// </summary>
	void ProcessPurposeMapRight()
	{
		deltapos_x = scrollSpeedX * Time.deltaTime;
		tmp_pos.x -= deltapos_x;
		if (tmp_pos.x <= -map_arrow_scroll_limit)
		{
			tmp_pos.x = -map_arrow_scroll_limit;
			if (!tmp_map_right_flag)
			{
				tmp_map_right_flag = true;
				map_right_go.gameObject.SetActiveRecursively(false);
			}
		}
		if (tmp_map_left_flag && tmp_pos.x < map_arrow_scroll_limit)
		{
			tmp_map_left_flag = false;
			map_left_go.gameObject.SetActiveRecursively(true);
		}
	}
}
