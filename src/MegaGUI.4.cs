using UnityEngine;

public partial class MegaGUI
{
    /// <summary>
    /// The map's part of the start. A replay of the intro or of the ending comes back here, so the
    /// replay is over. The map and its two rooms, just found and put away, are woken for this first
    /// frame so that their scripts start (the flags, the bottles, the doors, the buttons) before the
    /// menu calls them up; at the end of the frame they are put away again, and a player back from
    /// the game goes where the game sent him.
    /// </summary>
    partial void StartMap()
    {
        watch_intro_again_mode = false;
        if (maine_map_go == null)
            return;

        fairy_rally_stop_delay = 1f;

        // The artefact just found in the game appears when the artefacts room shows (StartScaleDisco).
        if (entered_from_game_into_artefacts)
            BottleLogic.art_flag = true;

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
}
