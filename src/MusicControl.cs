/*
 * Loads a music prefab as a child object and sorts its AudioSources into music, voice, day
 * ambience and night ambience tracks. Start() loads the serialized prefab and starts a coroutine
 * that counts finished music loops in two static counters shared by every instance. The PlayVoice
 * setter uses those counters to decide when the voice track may start. Update() fades the voice
 * track in and out and cross-fades between the day and night ambience after the delay set by
 * ToggleNightMode. Volume setters apply the option values and pause or resume tracks when a volume
 * reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class MusicControl : MonoBehaviour 
{
    /// <summary>
    /// Countdown before an ambience cross-fade starts; both the night and day directions share it,
    /// so a new ToggleNightMode call restarts it.
    /// </summary>
    private float wait_night_mode_time;

    void Start() 
    {
        // When dont_set_in_start is set, nothing is loaded here and no loop-counting coroutine
        // starts; a later SetMusic call has to supply the music.
        if ( dont_set_in_start == false )
        {
            // from_start stops SetMusic from treating the already assigned music_object as a
            // repeat request, and skips its reset to day ambience.
            from_start = true;
            SetMusic( music_object );
            from_start = false;

            // Assumes SetMusic found a "music" source; the coroutine counts one cycle per clip
            // length.
            StartCoroutine(WaitMusicEnd( music.clip.length ));
            // Integer Random.Range excludes the upper bound, so the first voice cycle is 0 to 3.
            voice_start_cicle = Random.Range( 0, 4 );
        }
    }

    void Update()
    {
        if ( start_voice && voice != null )
        {
            // Fades the voice in at voice_speed volume units per second and caps it at the music
            // volume, so it never plays louder than the music.
            float change = voice.volume + voice_speed * Time.deltaTime;
            if ( change > music.volume )
            {
                change = music.volume;
                start_voice = false;
            }
            voice.volume = change;
        }
        if ( finish_voice && voice != null )
        {
            // The fade-out ends by stopping the source at zero, so a later fade-in must call Play
            // again.
            float change = voice.volume - voice_speed * Time.deltaTime;
            if ( change < 0 )
            {
                change = 0;
                finish_voice = false;
                voice.Stop();
            }
            voice.volume = change;
        }


        // Night cross-fade: once the countdown ends, day ambience falls and night ambience rises
        // at change_ambience_speed per unit of Level.game_delta_time.
        if ( wait_for_night_mode )
        {
            if ( ambient != null && ambient_night != null )
            {
                wait_night_mode_time -= Level.game_delta_time;
                if ( wait_night_mode_time <= 0 )
                {
                    if ( ambient_night.isPlaying == false )
                    {
                        ambient_night.Play();
                    }

                    wait_night_mode_time = 0;
                    // With the default rate of 0.1, a full swap from volume 1 to 0 takes 10 units
                    // of game time.
                    float change = ambient.volume - Level.game_delta_time * change_ambience_speed;
                    if ( change < 0 )
                    {
                        change = 0;
                    }

                    ambient.volume = change;

                    change = ambient_night.volume + Level.game_delta_time * change_ambience_speed;
                    if ( change > 1 )
                    {
                        change = 1;
                    }

                    ambient_night.volume = change;

                    // The clamps above make these exact comparisons reachable, so the transition
                    // ends and the silent day track is paused.
                    if ( ambient.volume == 0 && ambient_night.volume == 1 )
                    {
                        wait_for_night_mode = false;
                        night_mode = true;
                        ambient.Pause();
                    }
                }
            }
            else
            {
                // If either ambience source is missing, the request is dropped and the day
                // ambience is restored to full volume.
                if ( ambient != null ) ambient.volume = 1;
                wait_for_night_mode = false;
            }

        }
        // Mirror of the night branch: day ambience rises, night ambience falls, and the night
        // track is paused at the end.
        if ( wait_for_day_mode )
        {
            if ( ambient != null && ambient_night != null )
            {
                wait_night_mode_time -= Level.game_delta_time;
                if ( wait_night_mode_time <= 0 )
                {
                    if ( ambient.isPlaying == false )
                    {
                        ambient.Play();
                    }

                    wait_night_mode_time = 0;
                    float change = ambient.volume + Level.game_delta_time * change_ambience_speed;
                    if ( change > 1 )
                    {
                        change = 1;
                    }

                    ambient.volume = change;

                    change = ambient_night.volume - Level.game_delta_time * change_ambience_speed;
                    if ( change < 0 )
                    {
                        change = 0;
                    }

                    ambient_night.volume = change;

                    if ( ambient.volume == 1 && ambient_night.volume == 0 )
                    {
                        wait_for_day_mode = false;
                        night_mode = false;
                        ambient_night.Pause();
                    }
                }
            }
            else
            {
                if ( ambient != null ) ambient.volume = 1;
                wait_for_day_mode = false;
            }
        }
    }

	/// <summary>
	/// Re-arms itself after every wait, so it runs for the object's lifetime and re-reads the clip
	/// length each cycle. WaitForSeconds uses scaled time.
	/// </summary>
	IEnumerator WaitMusicEnd( float _time )
    {
		yield return new WaitForSeconds( _time );
        // When the voice's chosen cycle is reached, the next one is re-rolled to 3 or 4, then the
        // counter advances past it.
        if ( voice_start_cicle == music_count_cicles )
        {
            voice_start_cicle = Random.Range( 3, 5 );
        }
        ++music_count_cicles;
        StartCoroutine(WaitMusicEnd( music.clip.length ));
    }

    /// <summary>
    /// Arms a delayed cross-fade toward night or day, cancelling the opposite one. A fade already
    /// under way continues from the current volumes. Without both ambience sources the call does
    /// nothing.
    /// </summary>
    public void ToggleNightMode( bool _is_night_mode, float _time )
    {
        if ( _is_night_mode )
        {
            if ( ambient != null && ambient_night != null )
            {
                wait_night_mode_time = _time;

                wait_for_night_mode = true;
                wait_for_day_mode = false;
            }
        }
        else
        {
            if ( ambient != null && ambient_night != null )
            {
                wait_night_mode_time = _time;

                wait_for_night_mode = false;
                wait_for_day_mode = true;
            }
        }
    }

    /// <summary>
    /// Jumps straight to the night state with no fade, pausing the day ambience.
    /// </summary>
    public void StartWithNightMode()
    {
        if ( ambient != null && ambient_night != null )
        {
            ambient.volume = 0;
            ambient_night.volume = 1;
            ambient.Pause();
            if ( ambient_night.isPlaying == false )
            {
                ambient_night.Play();
            }
            night_mode = true;
        }
    }

    /// <summary>
    /// Null is ignored. Passing the prefab that is already loaded does not reload it; it only snaps
    /// the ambience back to day.
    /// </summary>
    public void SetMusic( GameObject _music ) 
    {
        if ( _music == null )
        {
            return;
        }

        if ( music_object == _music && from_start == false )
        {
            if ( ambient != null && ambient_night != null )
            {
                ambient.volume = 1;
                ambient_night.volume = 0;
                ambient_night.Stop();
            }
            ToggleNightMode( false, 0 );
            return;
        }

        // Any previously spawned prefab is destroyed before the new one is created as a child at
        // this object's position.
        music_object = _music;

        if ( music_prefab != null )
        {
            Destroy( music_prefab );
        }

        music_prefab = (GameObject)Instantiate( _music, transform.position, Quaternion.identity );
        music_prefab.transform.parent = transform;

        AudioSource [] musics = music_prefab.GetComponentsInChildren<AudioSource>();
        foreach( AudioSource m in musics )
        {
            // Each source is assigned by substrings of its clip name. A clip name can match more
            // than one track, and a later match overwrites an earlier one.
            if( m.clip.name.Contains("music") ) 
            {
                music = m;
            }
            if( m.clip.name.Contains("voice") ) 
            {
                voice = m;
            }
            if( m.clip.name.Contains("ambience") ) 
            {
                ambient = m;
            }
            if( m.clip.name.Contains("night") ) 
            {
                ambient_night = m;
            }
        }

        if ( music != null )
        {
            // ignoreListenerVolume keeps music and voice independent of AudioListener.volume,
            // which carries the sound-effects option.
            music.ignoreListenerVolume = true;
        }

        if ( voice != null )
        {
            voice.ignoreListenerVolume = true;
        }

        // Applies the saved option volumes and starts or pauses the tracks to match them.
        SetMusicAndSoundVolume();

        // A runtime music change resets the ambience to day. The delayed toggle clears any pending
        // night fade.
        if ( from_start == false && ambient != null && ambient_night != null )
        {
            ambient.volume = 1;
            ambient_night.volume = 0;
            ambient_night.Stop();
            ToggleNightMode( false, 0 );
        }
    }

    /// <summary>
    /// The getter reports only the music track; the setter applies the value to all four sources.
    /// </summary>
    public bool Loop
    {
        get
        {
            if ( music == null )
            {
                return false;
            }
            return music.loop;
        }

        set
        {
            if ( music != null )
            {
                music.loop = value;
            }

            if ( voice != null )
            {
                voice.loop = value;
            }

            if ( ambient != null )
            {
                ambient.loop = value;
            }

            if ( ambient_night != null )
            {
                ambient_night.loop = value;
            }
        }
    }

    public bool IsPlaying()
    {
        if ( music == null )
        {
            return false;
        }
        return music.isPlaying;
    }

    public bool PlayVoice
    {
        get
        {
            return is_play_voice;
        }

        set
        {
            // The voice may only switch on during the loop cycle chosen for it; any other time, a
            // request to turn it on becomes a request to turn it off.
            if ( voice_start_cicle != music_count_cicles )
            {
                value = false;
            }
            // Requests that change nothing, and a request to switch on while the music is muted,
            // are ignored.
            if ( voice == null || value == is_play_voice || music == null || ( value && music.volume == 0 ) )
            {
                return;
            }
            // Starting the voice resets both shared counters to 0. The next WaitMusicEnd then
            // re-rolls the voice cycle to 3 or 4 loops later.
            if ( value )
            {
                music_count_cicles = 0;
                voice_start_cicle = 0;
            }
            is_play_voice = value;
            if ( is_play_voice == true )
            {
                voice.ignoreListenerVolume = true;
                // The voice starts silent and Update fades it in. Its sample position is copied
                // from the music after Play so the two tracks stay in sync.
                voice.volume = 0;
                start_voice = true;
                finish_voice = false;
                voice.Play();
                voice.timeSamples = music.timeSamples;
            }
            else
            {
                // Switching off only sets the fade-out flag; Update stops the source once it
                // reaches zero.
                finish_voice = true;
                start_voice = false;
            }
        }
    }

    public float GetMusicVolume()
    {
        if ( music == null )
        {
            return 0;
        }
        return music.volume;
    }

    public void SetMusicAndSoundVolume()
    {
        if ( music != null )
        {
            // Option values are on a 0 to 100 scale and are divided by 100 to get the 0 to 1
            // AudioSource volume.
            music.volume = InsertHighScore.GetOptionsMusicVolume() / 100;
        }
        if ( voice != null )
        {
            voice.volume = music.volume;
        }
        AudioListener.volume = InsertHighScore.GetOptionsSoundVolume() / 100;

        // Only the ambience track for the current mode is paused or resumed: it is paused when the
        // sound volume is zero and started again if it has stopped.
        if ( night_mode == false && ambient != null )
        {
            if ( AudioListener.volume == 0 )
            {
                ambient.Pause();
            }
            else if ( ambient.isPlaying == false )
            {
                ambient.Play();
            }
        }

        if ( night_mode == true && ambient_night != null )
        {
            if ( AudioListener.volume == 0 )
            {
                ambient_night.Pause();
            }
            else if ( ambient_night.isPlaying == false )
            {
                ambient_night.Play();
            }
        }


        // Muting the music also switches the voice off through PlayVoice, which fades it out.
        if ( music != null && music.volume == 0 )
        {
            music.Pause();
            PlayVoice = false;
        }
        else
        if ( music != null && music.clip != null && music.isPlaying == false )
        {
            music.Play();
        }
    }

    /// <summary>
    /// Same as the parameterless overload, but it takes the volumes directly, on the same 0 to 100
    /// scale. It does nothing while the audio listener is paused.
    /// </summary>
    public void SetMusicAndSoundVolume( float _music_volume, float _sound_volume )
    {
        if ( AudioListener.pause == true )
        {
            return;
        }

        if ( music != null )
        {
            music.volume = _music_volume / 100;
        }
        if ( voice != null )
        {
            voice.volume = music.volume;
        }
        AudioListener.volume = _sound_volume / 100;

        if ( night_mode == false && ambient != null )
        {
            if ( AudioListener.volume == 0 )
            {
                ambient.Pause();
            }
            else if ( ambient.isPlaying == false )
            {
                ambient.Play();
            }
        }

        if ( night_mode == true && ambient_night != null )
        {
            if ( AudioListener.volume == 0 )
            {
                ambient_night.Pause();
            }
            else if ( ambient_night.isPlaying == false )
            {
                ambient_night.Play();
            }
        }

        // Unlike the other overload, this one pauses the voice in place instead of fading it out,
        // and replays it on resume if PlayVoice is still set.
        if ( music != null && music.volume == 0 )
        {
            music.Pause();
            if ( voice != null )
            {
                voice.Pause();
            }
        }
        else
        if ( music != null && music.clip != null && music.isPlaying == false )
        {
            music.Play();
            if ( PlayVoice && voice != null )
            {
                voice.Play();
            }
        }
    }

    void OnApplicationPause( bool pause )
    {
        // Pausing the app pauses all audio through the listener. That also makes the two-argument
        // volume setter return early until the app resumes.
        AudioListener.pause = pause;
    }

    [SerializeField]
    private GameObject music_object;
    private GameObject music_prefab;
    private AudioSource music;
    private AudioSource voice;
    private AudioSource ambient;
    private AudioSource ambient_night;

    [SerializeField]
    private float voice_speed = 1;
    private bool start_voice = false;
    private bool finish_voice = false;
    private bool from_start = false;
    private bool night_mode = false;
    private bool wait_for_night_mode = false;
    private bool wait_for_day_mode = false;
    /// <summary>
    /// Ambience cross-fade rate per unit of Level.game_delta_time.
    /// </summary>
    private float change_ambience_speed = 0.1f;
    public bool dont_set_in_start = false;

    /// <summary>
    /// Static, so all instances share the voice schedule and the loop count.
    /// </summary>
    private static int voice_start_cicle = 0;
    private static int music_count_cicles = 0;

    private bool is_play_voice;
}
