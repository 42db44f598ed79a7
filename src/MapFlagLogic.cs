/*
 * Drives one level flag on the map. It reads saved progress through InsertHighScore to decide
 * whether the level is ready, starred or purchased. It then picks the normal, hover and pressed
 * textures and the UIControl3D sounds. Flags whose object name contains "_s" are side levels: they
 * stay invisible and ignore raycasts until progress reaches their wait pack and level, and may
 * spawn an explosion when that happens. CheckState reads progress, starts the pulse on the last
 * reached level and ends in UpdateTexture, which hands all drawing to ChState. Separate coroutines
 * pulse the flag and fade the current-level marker in or out.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MapFlagLogic : MonoBehaviour
{
    /// <summary>
    /// True when the level can be played. CheckState sets it from saved progress and Swap sets it
    /// directly. In ChState it chooses between the usable textures and the red or disabled ones.
    /// </summary>
    public bool ready;
    public int pack_id;
    public int level_id;

    public Texture2D tx_red,
                     tx_green,
                     tx_current,
                     tx_star,
                     tx_disabled,
                     tx_disabled_hover,
                     tx_disabled_pressed,
                     tx_current_hover,
                     tx_current_pressed,
                     tx_red_hover,
                     tx_green_hover,
                     tx_red_pressed,
                     tx_green_pressed,
                     tx_star_hover,
                     tx_star_pressed;

    /// <summary>
    /// Used only by side levels: the flag appears once the last reached pack and level are at or
    /// past this pack and level.
    /// </summary>
    public int wait_pack_to_appear_if_is_side_level = 0;
    public int wait_level_to_appear_if_is_side_level = 0;

    public int price = 0;

    bool purchased;

    public bool Purchased
    {
        get
        {
            return purchased;
        }
        set
        {
            purchased = value;
        }
    }
        

    /// <summary>
    /// Set when the saved progress value for this level is 2; it selects the star textures.
    /// </summary>
    private bool star_struck = false;             // player received stars for this level

    private float original_scale = 1f;

    private UIControl3D flag_button_script;
    private GameObject star_fx_tmp;
    private GameObject side_explode_tmp;

    /// <summary>
    /// P and H are the pressed and hover objects whose renderers receive the matching textures in
    /// ChState. current is the marker faded in and out, with current_fx as its particles.
    /// </summary>
    public GameObject P, H, current;

    public Transform current_fx;

    /// <summary>
    /// Guards SpawnSideLevelExplodeEffect so the explosion spawns at most once per component.
    /// </summary>
    private bool flag = true;

    private Color tmp_flag_color;
    /// <summary>
    /// Alpha change per second in the marker fades, so each full fade takes about 2 seconds.
    /// </summary>
    private static float flag_current_speed_hide = .5f;
    private static float flag_current_speed_show = .5f;
    // Use this for initialization
    void Awake()
    {
        // Only side levels start unpurchased; every other flag counts as purchased from the start.
        if (!gameObject.name.Contains("_s"))
            Purchased = true;
        // Cached here so ScaleDisco always scales from the resting size.
        original_scale = transform.localScale.x;
        flag_button_script = transform.GetComponentInChildren<UIControl3D>();
    }

    private void CheckStarFx()
    {
        int pack;
        int level;

        // The saved last pack and level mark a level just completed. They are reset to 0 for the
        // current player so the star effect plays once.
        if (InsertHighScore.LoadLastPackAndLevel(out pack, out level))
        {
            if (pack == pack_id && level == level_id)
            {
                PlayerPrefs.SetInt("LastPack@" + MegaGUI.current_player, 0);
                PlayerPrefs.SetInt("LastLevel@" + MegaGUI.current_player, 0);
                
                if (FlagsManagerLogic.star_completed_level_fx_static != null)
                {
                    GameObject star_fx = (GameObject)Instantiate(FlagsManagerLogic.star_completed_level_fx_static, transform.position, Quaternion.identity);
                    star_fx_tmp = star_fx;
                    // Emission starts off; Invoke calls StarFxEnable one second later to turn it
                    // on.
                    star_fx_tmp.particleEmitter.emit = false;
                    Invoke("StarFxEnable", 1f);
                    star_fx.transform.parent = transform;
                }
                else
                    Debug.Log("star complete fx is null!");
            }
        }
    }

    private void StarFxEnable()
    {
        star_fx_tmp.particleEmitter.emit = true;
    }

    /// <summary>
    /// Pulses the flag's x and y between original_scale and
    /// original_scale*(1+flag_current_scale_k); z stays 1. For example, with k 0.1 the scale goes
    /// from 1 to 1.1. Time wraps back by 100 so it never grows unbounded while PingPong keeps
    /// oscillating.
    /// </summary>
    IEnumerator ScaleDisco()
    {
        yield return new WaitForFixedUpdate();
        float scale_time = 0f;
        while (true)
        {
            float k = Mathf.PingPong(scale_time, FlagsManagerLogic.flag_current_scale_k);

            transform.localScale = new Vector3(original_scale * (1f + k), original_scale * (1f + k), 1f);

            if (scale_time > 100f) scale_time -= 100f;
            yield return 0;
            scale_time += FlagsManagerLogic.flag_current_speed_scale * Time.deltaTime;
        }
    }

    private void SpawnSideLevelExplodeEffect(Transform tr)
    {
        if (MegaGUI.side_level_explode_effect != null && flag)
        {
            flag = false;
            side_explode_tmp = (GameObject)Instantiate(MegaGUI.side_level_explode_effect, tr.position, Quaternion.identity);
            side_explode_tmp.transform.parent = tr;
            // Time.time in the name makes each spawned object's name distinct.
            side_explode_tmp.name = "side_exlp" + Time.time;
        }
    }

    private void ChState()
    {
        // Ready side levels show star or green textures. The others show disabled textures with
        // muted press and hover sounds.
        if (gameObject.name.Contains("_s"))
        {
            if (ready)
            {
                if (star_struck)
                {
                    tx_current = tx_star;
                    tx_current_hover = tx_star_hover;
                    tx_current_pressed = tx_star_pressed;
                    CheckStarFx();
                }
                else
                {
                    tx_current = tx_green;
                    tx_current_hover = tx_green_hover;
                    tx_current_pressed = tx_green_pressed;
                }
                flag_button_script.sound_name_to_play = "button_map_active";
            }
            else
            {
                tx_current = tx_disabled;
                tx_current_hover = tx_disabled_hover;
                tx_current_pressed = tx_disabled_pressed;
                flag_button_script.mute = true;
                flag_button_script.sound_name_to_play = "map_green_press";
                flag_button_script.mute_hover = true;
                flag_button_script.hover_sound_name_to_play = "map_green_hover";
            }

            int last_level = InsertHighScore.GetLastLevelEasy();
            
            int last_pack = InsertHighScore.GetPackNum(last_level);
            int last_level_in_pack = InsertHighScore.GetLevelInPackNum(last_level);

            // Together the three tests mean: last pack past the wait pack, or the same pack with
            // the last level at or past the wait level. Example: waiting on pack 2 level 3, last
            // 2/2 hides the flag, while 2/3 and 3/1 show it.
            if ((last_pack > wait_pack_to_appear_if_is_side_level) ||
               ((last_pack == wait_pack_to_appear_if_is_side_level) && (last_level_in_pack > wait_level_to_appear_if_is_side_level)) ||
               ((last_pack == wait_pack_to_appear_if_is_side_level) && (last_level_in_pack == wait_level_to_appear_if_is_side_level)))
            {
                // Shown: full alpha, and a message broadcast to the children to switch to the
                // default layer.
                Color color = renderer.material.color;
                color.a = 1f;
                renderer.material.color = color;

                gameObject.BroadcastMessage("SetLayerDefault");

                // The explosion plays only when progress stands exactly on the wait level and the
                // map was entered from the game, the rewards or the artefacts.
                if ((last_pack == wait_pack_to_appear_if_is_side_level) && (last_level_in_pack == wait_level_to_appear_if_is_side_level))
                {
                    if (MegaGUI.entered_from_game ||
                       MegaGUI.entered_from_game_into_artefacts ||
                       MegaGUI.entered_from_game_into_rewards)
                        SpawnSideLevelExplodeEffect(transform);

                }
                
            }
            else
            {
                // Hidden: alpha 0, and the children are told to move to the ignore-raycast layer.
                Color color = renderer.material.color;
                color.a = 0;
                renderer.material.color = color;
                gameObject.BroadcastMessage("SetLayerIgnoreRaycast");
            }

        }
        else
        {
            // Ready normal levels use star or green textures with muted green sounds. The others
            // use red textures with an error press sound.
            if (ready)
            {
                if (star_struck)
                {
                    tx_current = tx_star;
                    tx_current_hover = tx_star_hover;
                    tx_current_pressed = tx_star_pressed;
                    CheckStarFx();
                }
                else
                {
                    tx_current = tx_green;
                    tx_current_hover = tx_green_hover;
                    tx_current_pressed = tx_green_pressed;
                }
                flag_button_script.mute = true;
                flag_button_script.sound_name_to_play = "map_green_press";
                flag_button_script.mute_hover = true;
                flag_button_script.hover_sound_name_to_play = "map_green_hover";
            }
            else
            {
                tx_current = tx_red;
                tx_current_hover = tx_red_hover;
                tx_current_pressed = tx_red_pressed;                
                flag_button_script.sound_name_to_play = "map_red_press_error";
                flag_button_script.mute_hover = true;
            }
        }
        // Every branch ends here: the flag's own renderer gets the normal texture, H the hover one
        // and P the pressed one.
        renderer.material.mainTexture = tx_current;
        H.renderer.material.mainTexture = tx_current_hover;        
        P.renderer.material.mainTexture = tx_current_pressed;

    }

    private void CheckState()
    {
        // Stops any running pulse or fade before deciding again. ScaleDisco restarts only on the
        // flag of the last reached level.
        StopAllCoroutines();
        int last_level = InsertHighScore.GetLastLevelEasy();
        int last_pack = InsertHighScore.GetPackNum(last_level);
        int last_level_in_pack = InsertHighScore.GetLevelInPackNum(last_level);
        if (last_pack == pack_id && last_level_in_pack == level_id)
            StartCoroutine("ScaleDisco");

        // check long level progress
        if (pack_id == 7 || pack_id == 8 || gameObject.name.Contains("_s"))
        {
            int[] progress = new int[1];
            int pack = 0;
            int level = 0;
            if (InsertHighScore.GetLevelProgressSide(out progress))
            {
                // Indices 0 to 4 are pack 7 levels 1 to 5, and later indices are pack 8 from level
                // 1 (index 5 is level 1, index 9 is level 5). A value of 0 means not ready, any
                // other means ready, and 2 also gives the star.
                for (int i = 0; i < progress.Length; i++)
                {
                    if (i < 5)
                    {
                        pack = 7;
                        level = i + 1;
                    }
                    else
                    {
                        pack = 8;
                        level = i - 4;
                    }

                    if (pack == pack_id && level == level_id)
                    {
                        if (progress[i] != 0)
                        {
                            ready = true;
                            if (progress[i] == 2)
                                star_struck = true;                               
                        }
                        else
                            ready = false;

                        // Textures refresh only when an entry matches this flag; with no match the
                        // flag keeps its previous look.
                        UpdateTexture();
                    }
                }
            }
            else
            {
                Debug.Log("Could not get side level progress");
            }
        }
        else
        {
            // check normal level progress
            int[] progress = new int[1];
            if (InsertHighScore.GetLevelProgress(out progress))
            {
                int last_level_index = InsertHighScore.GetLastLevelEasy();
                int last_pack_num = InsertHighScore.GetPackNum(last_level_index);
                int last_level_in_pack_num = InsertHighScore.GetLevelInPackNum(last_level_index);
                int prev_pack_num = 0;
                int prev_level_in_pack_num = 0;

                if (last_level_index > 0)
                {
                    prev_pack_num = InsertHighScore.GetPackNum(last_level_index - 1);
                    prev_level_in_pack_num = InsertHighScore.GetLevelInPackNum(last_level_index - 1);
                    
                }

                for (int i = 0; i < progress.Length; i++)
                {
                    // Any flag that reaches this loop with at least one progress entry is marked
                    // purchased.
                    Purchased = true;

                    // The main table is indexed by overall level number, which is converted to
                    // pack and level-in-pack for the match.
                    int pack = InsertHighScore.GetPackNum(i);
                    int level = InsertHighScore.GetLevelInPackNum(i);

                    if (pack == pack_id && level == level_id)
                    {
                        if (progress[i] != 0)
                        {
                            ready = true;
                            if (progress[i] == 2)
                            {
                                star_struck = true;                                
                            }
                        }
                        else
                            ready = false;

                        UpdateTexture();
                    }
                }
            }
            else
            {
                Debug.Log("could not get level progress");
            }
        }

            // disable level 10 of pack 8 and all of pack 7
            if (pack_id == 8 && (level_id == 10) || pack_id == 7)
            {
                // Runs after the progress checks, so it overrides whatever they set.
                ready = false;
                UpdateTexture();
            }
    }
    
    private void ChangeCurrentFlagStateRude(bool boobs)                                 // for restart level only
    {
        // Stops all coroutines, including ScaleDisco and any fade. It then shows or hides the
        // marker and its particles at once, with alpha 1 or 0.
        StopAllCoroutines();
        current.renderer.enabled = boobs;
        current_fx.particleEmitter.emit = boobs;
        float alpha;
        if (boobs) alpha = 1f; else alpha = 0f;
        Color col = current.renderer.material.GetColor("_Color");
        current.renderer.material.SetColor("_Color", new Color(col.r, col.g, col.b, alpha));
    }

    private void ChangeCurrentFlagState(bool make_current)
    {
        if (make_current)
        {
            // The fade runs as a coroutine while the particle emission switches at once.
            StartCoroutine(ShowFlagAsCurrent());
        }
        else
        {
            StartCoroutine(HideFlagAsCurrent());
        }
        current_fx.particleEmitter.emit = make_current;
    }

    IEnumerator ShowFlagAsCurrent()
    {
        current.renderer.enabled = true;
        tmp_flag_color = current.renderer.material.GetColor("_Color");
        // Fades up from alpha 0, keeping the marker color captured at the start. At speed 0.5 the
        // fade takes about 2 seconds.
        for (float alpha = 0;alpha < 1; alpha += flag_current_speed_show * Time.deltaTime)
        {
            current.renderer.material.SetColor("_Color", new Color(tmp_flag_color.r, tmp_flag_color.g, tmp_flag_color.b, alpha));
            yield return 0;
        }
        yield break;
    }
    IEnumerator HideFlagAsCurrent()
    {
        tmp_flag_color = current.renderer.material.GetColor("_Color");
        for (float alpha = 1; alpha > 0; alpha -= flag_current_speed_hide * Time.deltaTime)
        {
            current.renderer.material.SetColor("_Color", new Color(tmp_flag_color.r, tmp_flag_color.g, tmp_flag_color.b, alpha));
            yield return 0;
        }
        // The renderer is turned off only after the alpha reaches 0.
        current.renderer.enabled = false;
        yield break;
    }

    private void Swap(bool boobs)
    {
        // Writes the purchased field directly to match ready, then redraws.
        ready = boobs;
        purchased = ready;
        UpdateTexture();
    }

    private void UpdateTexture()
    {
        // All the texture and sound choices are made in ChState.
        ChState();
    }
}
