using UnityEngine;

public partial class MegaGUI
{
    /// <summary>
    /// The map's part of the start, in the map's own part file when the scene has the map. It runs
    /// last, once everything below is set.
    /// </summary>
    partial void StartMap();

    //---------------------------------------------------------------------------    
    //Start()    
    //---------------------------------------------------------------------------    
    /// <summary>
    /// Finds what the menu works with: the texts on "GlobalGo", the sounds and the music on "Music",
    /// the dialogues, the high scores and the 3D buttons on this camera, the blur of the windows,
    /// and the map with its artefacts and rewards rooms when the scene has them (they are found
    /// while they are active, as the scene holds them, and put away until the menu calls them up).
    /// Then the players and the high scores are read from the disc and the stored options applied.
    /// The very first launch (no player yet) opens the welcome window that asks for a name.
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
            if (button3d_gos[i] != null)
            {
                button3d_scripts[i] = (UIControl3D)button3d_gos[i].GetComponent(typeof(UIControl3D));
            }
        }

        //map, artefacts and rewards
        maine_map_go = GameObject.Find("maine_map_go");
        if (maine_map_go != null)
        {
            map_fader = (FadeObjectWithChildren)maine_map_go.GetComponent(typeof(FadeObjectWithChildren));
            GameObject map_map = GameObject.Find("maine_map_map_go");
            if (map_map != null)
            {
                maine_map_map_go = map_map.transform;
                tmp_pos = maine_map_map_go.position;
            }
            flag_go = GameObject.Find("flag_go");
        }
        if (button3d_quantity > 14 && button3d_scripts[13] != null && button3d_scripts[14] != null)
        {
            map_left_go = button3d_scripts[13].transform.parent;
            map_right_go = button3d_scripts[14].transform.parent;
        }
        artefacts_go = GameObject.Find("artefacts_go");
        rewards_go = GameObject.Find("rewards_go");
        rewards_go_ = rewards_go;
        side_level_explode_effect = side_level_explode_effect_;

        if (maine_map_go != null)
        {
            maine_map_go.SetActiveRecursively(false);
        }
        if (artefacts_go != null)
        {
            artefacts_go.SetActiveRecursively(false);
        }
        if (rewards_go != null)
        {
            rewards_go.SetActiveRecursively(false);
        }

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

        StartMap();
    }
}
