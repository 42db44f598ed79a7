using UnityEngine;

public partial class Hero : BaseObj
{
    /// <summary>
    /// Finds the level, stands on the cell where the level put the hero (girl_pos, which Update puts
    /// on the transform), keeps its animations and their base rates, lets the fairy in and begins
    /// with the entry through the door (ENTER). The fairy's tips dialog waits pause_before_start_tips
    /// of game time.
    /// </summary>
    void Start()
    {
        //find level
        GameObject game = GameObject.Find("Game");
        level = (Level)game.GetComponent(typeof(Level));

        girl_pos = transform.position;

        // Base rates for SetStaticAnimSpeed, in the same order as animated_texture.
        anim_controls = GetComponentsInChildren(typeof(AnimationControl));
        animated_texture = GetComponentsInChildren(typeof(AnimatedTexture));
        anim_fps = new int[animated_texture.Length];
        for (int i = 0; i < animated_texture.Length; i++)
        {
            anim_fps[i] = ((AnimatedTexture)animated_texture[i]).fps;
        }

        if (fairy != null)
        {
            create_fairy = (GameObject)Instantiate(fairy, girl_pos, Quaternion.identity);
        }

        curr_time_for_tips_pause = pause_before_start_tips;
        start_tips_dialog = true;

        wait_time_for_see_under_curr = UnityEngine.Random.Range(wait_time_for_see_under_min, wait_time_for_see_under_max);

        current_state = HeroAnimStates.ENTER;
        next_state = HeroAnimStates.ENTER;
    }
}
