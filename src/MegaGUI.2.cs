using UnityEngine;

public partial class MegaGUI
{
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
