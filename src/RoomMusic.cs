/*
 * Plays an intro track from start_intro_time seconds, then starts a menu track once the intro
 * ends. It needs at least two AudioSource components: the first is the intro, the second the menu.
 */
using UnityEngine;

public class RoomMusic : MonoBehaviour {

        private AudioSource intro;
        private AudioSource menu;
        private bool start_menu_music = false;
        private bool set_intro_time = false;

        public float start_intro_time = 20f;

	void Start () {
                Component[] subs = this.GetComponents(typeof(AudioSource));

                if (subs[0] != null)
                        intro = subs[0] as AudioSource;

                intro.Play ();
                intro.time = start_intro_time;

                if (subs[1] != null) {
                        menu = subs[1] as AudioSource;
                        menu.volume = intro.volume;
                }

	}

	void Update () {

                // Seeks again on the first frame the intro reports playing. The menu can start
                // only after that.
                if (!set_intro_time && intro.isPlaying) {
                        intro.time = start_intro_time;
                        set_intro_time = true;
                }

                if (set_intro_time && !start_menu_music && (!intro.isPlaying)) {
                        menu.Play();
                        start_menu_music = true;
                }


	}
}
