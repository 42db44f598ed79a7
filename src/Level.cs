/*
 * Holds the state of one grid-based level: integer cell maps, block lists, effect prefabs,
 * lighting and fog parameters, AI and magic settings, with many static fields that other scripts
 * read directly. Awake finds the music, camera, light and scroll components, takes the pack and
 * level from GameSettings unless level_cheat_on is set, and calls IncrementLevel. IncrementLevel
 * searches Resources for "_levels/packP-levelL", first for the next level in the same pack and
 * then for level 1 of the next pack. It then calls BeginLevel, which loads that XML asset through
 * LoadLevelFromXml, and afterwards SetMusic, which picks a track from ai_mode and the pack and
 * level numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public partial class Level : BaseObj
{
    public GameObject hero;
    [HideInInspector]
    public static Hero hero_script;
    public GameObject chain_light_effect;
    [SerializeField]
    private GameObject fx_chain_light_for_magic;
    [HideInInspector]
    public BaseObj.MAGIC selected_magic;
    [HideInInspector]
    public bool can_use_magic;
    /// <summary>
    /// Static, so like every static field here its value is shared by all Level instances and stays
    /// set until some code resets it.
    /// </summary>
    public static bool magic_mode = false;
    
    public static bool rain_started = false;
    private List<GameObject> flowers_list;
    public float block_appear_time_min;
    public float block_appear_time_max;

    public GameObject lock_for_door;    
    public GameObject lock_for_door_1;
    public GameObject lock_for_door_2;
    public GameObject lock_for_door_3;
    
    [HideInInspector]
    public GameObject selected_object;
    [HideInInspector]
    public GameObject moving_object;
    [HideInInspector]
    public GameObject showing_object;
    [HideInInspector]
    public int type_showing_object;
    [HideInInspector]
    public int move_pos_x;
    [HideInInspector]
    public int move_pos_y;

    private int bomb_radius;
    private int bomb_radius_magic;

    private int dynamite_radius;
    
    private int clone_strenght = 2;    
    private int rocket_count;
    
    public float braking_distance;
    public float acceleration_speed;
    public float start_move_speed;
    [HideInInspector]
    public static Vector3 mouse_back_point;
    [HideInInspector]
    public POINT mouse_point;
    [HideInInspector]
    public bool check_explode_blocks;

    /// <summary>
    /// Integer grids with one value per cell, kept as separate layers; they are public so other
    /// scripts can read and write them directly.
    /// </summary>
    [HideInInspector]
    public int[,] background_map;
    [HideInInspector]
    public int[,] blocks_map;
    [HideInInspector]
    public int[,] second_blocks_map;
    [HideInInspector]
    public int[,] third_blocks_map;
    [HideInInspector]
    public int[,] crosses_map;
    [HideInInspector]
    public int[,] nospawn_map;
    [HideInInspector]
    public int[,] pathfinding_map;
    [HideInInspector]
    public int[,] pathfinding_map_for_hero;

    private int[] box_appear_chances;
    private int all_chance;
    
    [HideInInspector]
    public static bool go_to_rewards = false;

    [SerializeField]
    public GameObject finish_level_effect_1;
    [SerializeField]
    public GameObject finish_level_effect_2;
    [SerializeField]
    public GameObject finish_level_effect_3;
    public static GameObject created_finish_level_effect;


    private GameObject tile_parent;
    private GameObject flowers_parent;
    private GameObject fences_parent;
    
    private GameObject[] chest_parents;
    private static GameObject[] block_parents;
    
    private static GameObject[] dust_parents;
    
    public GameObject tile_for_magic;
    private GameObject create_tile_for_magic;
    private List<GameObject> tiles_for_magic;

    public static SoundControl sound_control;
    public static bool play_girl_voice = false;
    public static MusicControl music_control;

    private GameObject sky_box_1;
    private GameObject sky_box_2;
    private GameObject sky_box_3;
    private GameObject sky_box_4;

    [SerializeField]
    private GameObject music_for_town;
    [SerializeField]
    private GameObject music_for_village;
    [SerializeField]
    private GameObject music_for_forest;
    [SerializeField]
    private GameObject music_for_boss;
    [SerializeField]
    private GameObject music_for_boss_1;
    [SerializeField]
    private GameObject music_for_boss_2;

    /// <summary>
    /// Three block lists that sit alongside the three block grids above.
    /// </summary>
    [HideInInspector]
    public List<Block> blocks_array;
    [HideInInspector]
    public List<Block> second_blocks_array;
    [HideInInspector]
    public List<Block> third_blocks_array;
    [HideInInspector]
    public List<BackTile> back_tiles;
    private List<POINT> newborn_blocks;
    private List<int> newborn_types;
    private List<GameObject> newborn_box;
    private int curr_newborn_count;
    private int newborn_count;
    private int block_on_level_to_start_decreasing;
    private List<Block> lock_for_key_array;
    private List<Block> lock_for_map_array;
    private List<Block> lock_for_gems_array;
    private List<GameObject> static_characters;
    private GameObject nexus_spawn;

    private List<DialogData> dialogs;
    public static DialogueScript dialogue_script;    
    private bool dont_show_start_and_finish_dialogs = false;
    public static bool trial_end = false;

    private TextAsset xml_level;
    public static bool level_complete = false;
    public static bool end_level = false;

    public int pack_num = 0;
    public int level_num = 0;

    private int last_pack_num=0;

    //для мини-игры
    public static bool is_mini_game_labirint = false;
    public static int this_level_score = 0;
    //для статистики
    [HideInInspector]
    public int success_turn_count = 0;

    //если на уровне есть выход
    public static bool find_exit = false;
    public static bool exit_already_find = false;

    //bonus artefacts
    static bool artefact_bomb_bonus=true;
    static bool artefact_dynamite_bonus=true;
    static bool artefact_rocket_bonus=true;

    //mana artefacts
    static bool artefact_bomb_magic=true;
    static bool artefact_teleport_magic=true;
    static bool artefact_earthquake_magic=true;
    static bool artefact_impuls_magic=true;

    /// <summary>
    /// Both arrays are fixed at eight entries when the class is first used, and being static they
    /// keep their contents from one level load to the next.
    /// </summary>
    public static bool[] artefact_magic_cost = new bool[8];
    public static bool[] dirty_bottles = new bool[8];
    //end artefacts

    public static bool[] artefacts;
    private static int[] using_artefacts;
    [SerializeField]
    bool level_cheat_on;
    /// <summary>
    /// Nine counters, allocated once per Level instance.
    /// </summary>
    int[] coins_and_gems_count_on_level = new int[9];

    [SerializeField]
    private GameObject click_effect;
    [SerializeField]
    private GameObject magic_click_effect;
    public static bool end_game_wait_dialog;
    Light maine_base_direct_light;


    [HideInInspector]
    public float topscroll_limit;
    [HideInInspector]
    public float bottomscroll_limit;
    public static MouseMapScroll2 mms;
    public static MouseCursor mouse_cursor;
        
    /// <summary>
    /// Each lighting value is declared as a first value, a second value (the _2 fields), a time and
    /// a pair of change and pingpong flags; the same pattern repeats below for the sunlight and
    /// mouse light values.
    /// </summary>
    Color fog_color;
    float fog_density;
    Color light_color;

    Color fog_color_2;
    float fog_density_2;
    Color light_color_2;

    Color sunlight_color_2;
    float sunlight_intensity_2;

    Color sunlight_color;
    float sunlight_intensity;
    
    /// <summary>
    /// Public statics that expose the current fog, ambient, sunlight and mouse light values to
    /// other scripts.
    /// </summary>
    public static Color fog_color_current;
    public static float fog_density_current;
    public static Color light_color_current;    
    
    public static Color sunlight_color_current;
    public static float sunlight_intensity_current;
    
    public static Color mouse_light_color_current;
    public static float mouse_light_intensity_current;

    bool fog_color_change;
    bool fog_color_pingpong;

    bool fog_density_change;
    bool fog_density_pingpong;

    bool light_color_change;
    bool light_color_pingpong;

    bool sunlight_color_change;
    bool sunlight_color_pingpong;

    bool sunlight_intensity_change;
    bool sunlight_intensity_pingpong;

    float light_color_time;
    float fog_color_time;
    float fog_density_time;
    float sunlight_color_time;
    float sunlight_intensity_time;
    
    Color mouse_light_color;
    Color mouse_light_color_2;
    float mouse_light_color_time;
    bool mouse_light_color_change;
    bool mouse_light_color_pingpong;
    
    float mouse_light_intensity;
    float mouse_light_intensity_2;
    float mouse_light_intensity_time;
    bool mouse_light_intensity_change;
    bool mouse_light_intensity_pingpong;

    public static bool show_scroll_pointers = false;

    //блоки монетки
    private List<Block> coins_block_array;
    //блоки изумруды
    private List<Block> gems_block_array;

    Light mouse_light;
    public static ShowWay way;

    Collider back_collider;
    BackgroundPlane bp;

    [HideInInspector]
    private bool check_flying_block = false;
    [HideInInspector]
    public bool generate_new = false;
    [HideInInspector]
    public bool pause_for_rotate = false;
    public static bool paused = false;
    public static float game_delta_time = 0f;
    [HideInInspector]
    public bool restart = false;
    private float restart_pause = 0;

    public static bool hero_select_door = false;
    public static bool cursor_on_selected_block = false;
    public GameObject tile_collider;
    private GameObject create_tile_collider;

    /// <summary>
    /// Looks up the "customCursor" object only while mouse_cursor is still null, so once a cursor
    /// is found later calls do nothing; if the object is absent the field stays null and the next
    /// call searches again.
    /// </summary>
    void FindMouseCursor()
    {
        if (mouse_cursor == null)
        {
            GameObject obj = GameObject.Find("customCursor");
            if (obj != null)
            {
                mouse_cursor = (MouseCursor)obj.GetComponent(typeof(MouseCursor));
            }
        }
    }

    BackTile last_hit_back_tile;
    [HideInInspector]
    public static bool reset_magic_mode = false;
    /// <summary>
    /// Must run before IncrementLevel, because that call relies on music_control (through SetMusic)
    /// and on mms (when it rolls over to the next pack).
    /// </summary>
    private void Awake()
    {        
        // SoundControl and MusicControl are both read from the single object named "Music".
        GameObject s = GameObject.Find("Music");
        sound_control = (SoundControl)s.GetComponent(typeof(SoundControl));
        music_control = (MusicControl)s.GetComponent(typeof(MusicControl));

        // Keeps the camera's start position and orthographic size as they were before any level
        // setup.
        save_camera_pos = Camera.mainCamera.transform.position;
        save_camera_ortho_size = Camera.mainCamera.orthographicSize;

        maine_base_direct_light = GameObject.Find("maine_base_direct_light").light;

        
        // Searches all lights under the main camera; if more than one is named
        // "maine_base_point_light", the last one found wins, and if none is, mouse_light stays
        // null.
        Light[] lights = Camera.main.GetComponentsInChildren<Light>();
        foreach (Light l in lights)
        {
            if (l.name == "maine_base_point_light")
            {
                mouse_light = l;
            }
        }
        way=(ShowWay)this.GetComponent(typeof(ShowWay));
        // Assigned before IncrementLevel because the pack rollover branch sets mms.enabled.
        mms = (MouseMapScroll2)Camera.mainCamera.GetComponent(typeof(MouseMapScroll2));

        // With level_cheat_on set in the inspector, the pack_num and level_num values entered in
        // the inspector are used instead of GameSettings.
        if (!level_cheat_on)
        {
            level_num = GameSettings.level_to_launch;
            pack_num = GameSettings.pack_to_launch;
        }
        // IncrementLevel loads level_num + 1 when that asset exists, so with level_num 0 from
        // GameSettings the first load is level 1 of the same pack.
        IncrementLevel();
    }

    /// <summary>
    /// Written once in Awake and not changed anywhere in this class.
    /// </summary>
    Vector3 save_camera_pos;
    float save_camera_ortho_size;

    /// <summary>
    /// Returns true only when a next level was found. When neither candidate exists, pack_num and
    /// level_num are left unchanged and the current level is loaded again; for example, at pack 3
    /// level 8 with no pack3-level9 or pack4-level1, BeginLevel(3, 8) runs and false is returned.
    /// </summary>
    public bool IncrementLevel()
    {
        int temp_level_num = level_num + 1;
        bool next_level_is_valid = false;
        // Resources.Load returns null for a missing asset, which is the only existence test used
        // here.
        string level_load = "_levels/pack" + pack_num.ToString() + "-level" + temp_level_num.ToString();
        if (Resources.Load(level_load)!=null)
        {
            level_num = temp_level_num;            
            next_level_is_valid = true;
        }
        else
        {
            // Tried only when the same pack has no further level; for example, pack 2 level 9 with
            // no pack2-level10 moves to pack 3 level 1 if that asset exists.
            int temp_pack_num = pack_num + 1;
            temp_level_num = 1;
            level_load = "_levels/pack" + temp_pack_num.ToString() + "-level" + temp_level_num.ToString();
            if (Resources.Load(level_load) != null)
            {
                level_num = temp_level_num;
                pack_num = temp_pack_num;
                next_level_is_valid = true;
                is_mini_game_labirint = false;
                // Only a change of pack resets the labyrinth flag and puts the camera back at a
                // fixed rotation, with MouseMapScroll2 on and TopDownCameraCharacterFollow off;
                // moving to the next level inside the same pack leaves the camera as it is.
                Camera.mainCamera.transform.eulerAngles = new Vector3(43.35f, 225, 0);
                mms.enabled = true;
                TopDownCameraCharacterFollow tdc = (TopDownCameraCharacterFollow)Camera.mainCamera.GetComponent(typeof(TopDownCameraCharacterFollow));
                tdc.enabled = false;
            }
        }

        // Runs in every case, including when no next level was found.
        BeginLevel(pack_num, level_num);

        // Called after BeginLevel so that it sees the pack and level numbers, and ai_mode, left by
        // the load.
        SetMusic();
        

        return next_level_is_valid;
    }

    /// <summary>
    /// Picks one track per call. For ai_mode 2 the choice depends on the pack only; otherwise packs
    /// 7 and 8 are first mapped onto an earlier pack and level, and the mapped pack then chooses
    /// town, village or forest music.
    /// </summary>
    private void SetMusic()
    {
        // Boss music: pack 2 uses music_for_boss_1, pack 4 uses music_for_boss_2, and any other
        // pack uses music_for_boss.
        if (ai_mode == 2)
        {
            if (pack_num==2)
            {
                music_control.SetMusic(music_for_boss_1);
            }
            else
                if (pack_num == 4)
                {
                    music_control.SetMusic(music_for_boss_2);
                }
                else
                    music_control.SetMusic(music_for_boss);
        }
        else
        {
            int pack_n = pack_num;
            int level_n = level_num;
            //песни приписываются к 4 параметрам пак level и дополнительно пак эксепшн.
            if (pack_num==7)
            {
                switch (level_num)
                {
                    case 1: case 2:
                        pack_n = 1;
                        level_n = 9;
                        break;
                    case 3: case 4:
                        pack_n = 3;
                        level_n = 3;
                        break;
                    case 5:
                        pack_n = 5;
                        level_n = 4;
                        break;   
                }   
            }
            // For example, pack 8 level 5 maps to pack 3 level 3, giving village music with no
            // night toggle, and level 9 maps to pack 5 level 6, giving forest music.
            if (pack_num == 8)
            {
                switch (level_num)
                {
                    case 1: case 2: case 3:
                        pack_n = 1;
                        level_n = 8;
                        break;
                    case 4: case 5: case 6:
                        pack_n = 3;
                        level_n = 3;
                        break;
                    case 7: case 8: case 9: case 10:                        
                        pack_n = 5;
                        level_n = 6;
                        break;
                }
            }

            // Packs 1 and 2, including levels remapped to them, get town music; three specific
            // mapped levels also change the night mode settings after the track is set.
            if (pack_n <= 2) //пак один два
            {
                music_control.SetMusic(music_for_town);
                if (pack_n==2 && level_n==6)
                {
                    music_control.ToggleNightMode(true, 175);
                }
                if (pack_n == 2 && level_n == 7)
                {
                    music_control.ToggleNightMode(false, 25);
                    music_control.StartWithNightMode();
                    music_control.dont_set_in_start = true;
                }
                if (pack_n == 1 && level_n == 1)
                {
                    music_control.ToggleNightMode(false,5);
                    music_control.StartWithNightMode();
                    music_control.dont_set_in_start = true;
                }
            }
            else
                if (pack_n <= 4) //три четыре
                {
                    // Packs 3 and 4 get village music, and levels 6 and 7 of pack 3 get the same
                    // night mode calls as levels 6 and 7 of pack 2.
                    music_control.SetMusic(music_for_village);
                    if (pack_n == 3 && level_n == 6)
                    {
                        music_control.ToggleNightMode(true, 175);
                    }
                    if (pack_n == 3 && level_n == 7)
                    {
                        music_control.ToggleNightMode(false, 25);
                        music_control.StartWithNightMode();
                        music_control.dont_set_in_start = true;
                    }
                }
                else //пять шесть
                {
                    // Pack 5 and above, including unmapped levels of packs 7 and 8, get forest
                    // music.
                    music_control.SetMusic(music_for_forest);
                }
        }
    }

    /// <summary>
    /// Loads a level by pack and level number. The fields pack_num and level_num change only when
    /// the requested asset exists; otherwise the current fields name the asset to reload.
    /// </summary>
    public void BeginLevel(int pack,int lev)
    {
        
        
        // Records the pack passed in, before any clamping.
        if (last_pack_num!=pack)
        {
            last_pack_num = pack;            
        }
        
        // Values below 1 are raised to 1, so BeginLevel(0, 0) asks for "_levels/pack1-level1".
        if (pack<1) pack=1;
        if (lev < 1) lev = 1;
        string level_load = "_levels/pack" + pack.ToString() + "-level" + lev.ToString();

        xml_level = (TextAsset)Resources.Load(level_load);
        // TextAsset converts to bool through UnityEngine.Object, which is false when the load
        // returned null.
        if (xml_level)
        {
            pack_num = pack;
            level_num = lev;
            LoadLevelFromXml(xml_level);
        }
        else
        {
            // Fallback uses the unchanged fields rather than the clamped arguments, so a bad
            // request reloads whatever level was current.
            level_load = "_levels/pack" + pack_num.ToString() + "-level" + level_num.ToString();
            xml_level = (TextAsset)Resources.Load(level_load);
            LoadLevelFromXml(xml_level);
        }

    }

    [SerializeField]
    private float wait_time_for_move_to_hero;
    private float wait_time_for_logic_check;
    private bool need_restart_after_dialog;
    private bool start_restart_dialog;
    [SerializeField]
    private float wait_end_level;
    private List<GameObject> tiles_destroy_after_end_list;
    public static POINT secret_door_pos;
    public static bool level_have_secret_door = false;

    public static bool hero_exit_in_secret_door = false;
    private bool start_block_init = false;
    
    /// <summary>
    /// Starts at NONE for each new Level instance.
    /// </summary>
    Level.SOUND_FOR_FRUITS current_sound_for_fruits = Level.SOUND_FOR_FRUITS.NONE;

    private bool check_dialog_if_exist = false;
    private Character check_dialog_character;
    public static bool disable_mouse_reaction = false;
    private bool ai_can_move_block;
    private int ai_mode;//0-безопасный режим 1-обычный 2-хардкор
    [HideInInspector]
    public bool ai_next_turn = false;
    private bool wait_while_moving_object = false;
    private bool wait_ai_moving_object = false;
    public float ai_sleep_time = 3f;
    private float ai_curr_sleep_time = 0;
    public static bool ai_take_hero_life = false;
    [HideInInspector]
    public bool next_9_for_girl = false;
    private int ai_level;
    private int killing_block_9_count;

    [HideInInspector]
    public bool nexus_turn = false;
    private List<POINT> empty_back;
    private List<Block> blocks_for_explode;
    private int recurse_count = 0;
    private int recurse_bomb_count = 0;
    private bool was_chain_light = false;
    private bool was_bomb = false;
    private bool was_rocket = false;
    private List<POINT> already_explosed_bomb;
    /// <summary>
    /// Default of 0.2; declared next to explode_delay, which starts at zero.
    /// </summary>
    private float wait_for_explode = 0.2f;
    private float explode_delay = 0f;
    private int new_block_pos_column;
    private int new_block_pos_row;
    private int new_block_pos_type;
    //хранит координаты последней цепи
    private POINT chain_light_pos = new POINT(0, 0);
    private List<BackTile> back_tile_for_explode;

    [SerializeField]
    private GameObject meteorit_center_effect;
    [SerializeField]
    private GameObject meteorit_center_effect_2;
    [SerializeField]
    private GameObject explode_center_bomb_effect;
    [SerializeField]
    private GameObject explode_center_bomb_effect_2;
    [SerializeField]
    private GameObject explode_child_bomb_effect;
    [SerializeField]
    private GameObject explode_center_dynamite_effect;
    [SerializeField]
    private GameObject explode_center_dynamite_effect_2;
    [SerializeField]
    private GameObject explode_child_dynamite_effect;
    private POINT last_chain_pos = new POINT(0, 0);
    private POINT last_back_tile_point = new POINT(0, 0);

    private float max_distance_for_teleport;

    private int[,] blocks_map_for_find;

    public static bool speak_with_character = false;    
    private POINT speak_character_positions;

    //артефакт на уровне типа статус
    public static Block artefact_block;
    public static bool artefact_found = false;

    private bool can_show_message = false;
    private bool show_message_on_this_level = false;
    private bool open_door_with_gems = false;

    #region мета магия метеориты

    [SerializeField]
    private GameObject meteorit;
    [SerializeField]
    private GameObject meteorit_2;
    [SerializeField]
    private GameObject meteorit_main;
    [SerializeField]
    private GameObject meteorit_main_2;
    /// <summary>
    /// Serialized defaults of 2 and 4; values set in the inspector take their place.
    /// </summary>
    [SerializeField]
    private int meteorit_count_radius_1=2;
    [SerializeField]
    private int meteorit_count_radius_2=4;
    #endregion

    #region мета магия импульса
    [SerializeField]
    private GameObject magic_impuls_effect;
    [SerializeField]
    private GameObject magic_impuls_effect_2;
    #endregion

    #region мета магия землетясения
    /// <summary>
    /// The earthquake starts off with zero strength and zero elapsed time; the public durations and
    /// strength ranges default to the values below and can be set in the inspector.
    /// </summary>
    private bool earthquake = false;
    private float earthquake_strength = 0;
    public float earthquake_time = 3;
    public float shake_effect_time = 2;
    public float earthquake_move_strength_low = 0.02f;
    public float earthquake_move_strength_high = 0.05f;
    public float earthquake_ortho_strength_low = 0.2f;
    public float earthquake_ortho_strength_high = 0.5f;
    [SerializeField]
    private GameObject earthquake_effect;
    [SerializeField]
    private GameObject create_tile_effect;
    [SerializeField]
    private GameObject teleport_apply_effect;

    private float curr_earthquake_time = 0;
    #endregion

    public static bool tutorial_gift = false;

    /// <summary>
    /// Starts at zero for each Level instance.
    /// </summary>
    private int start_impuls_strenght = 0;

    //PATHFINDING

    public List<POINT> path_final = new List<POINT>();
    /// <summary>
    /// Both path lists are created empty with the instance and are public, so other scripts can
    /// read or fill them.
    /// </summary>
    public List<Vector2> path_final_vector = new List<Vector2>();

    /// <summary>
    /// Static and false by default, so it stays off until other code sets it.
    /// </summary>
    public static bool magic_cheat = false;
}
