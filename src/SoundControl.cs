/*
 * Plays sounds by group name from a catalog read from the _sounds/sounds XML into static
 * hashtables that every SoundControl shares. A public PlaySound call picks one member sound of the
 * group in shuffled or sequential order and drops finished objects from the group's list. It then
 * enforces the group's max_channels and spawns a sound object from ResLoader. LoadSound caches the
 * clip and plays it with clamped pitch and volume. Keys containing hero also record the newest
 * hero sound, so Update can lower the volume of the others. Reset destroys tracked sound objects
 * but keeps the catalog and cached clips.
 */
using System.Collections;
using UnityEngine;

public class SoundControl : MonoBehaviour
{
    /// <summary>
    /// Static tables keyed by name. clips caches AudioClips, sound_file_data maps a sound name to
    /// its SoundItem, and group_data maps a group name to its GroupItem. group_arrays lists a
    /// group's member names, group_last_played_num holds the index played last, and group_objects
    /// holds the group's live sound GameObjects.
    /// </summary>
    private static Hashtable clips;
    private static Hashtable sound_file_data;
    private static Hashtable group_data;
    private static Hashtable group_arrays;
    private static Hashtable group_last_played_num;
    private static Hashtable group_objects;
    private static Hashtable sound_objects;
    private bool is_load;

    /// <summary>
    /// Sound objects spawned for hero keys; Update lowers their volume and clears the list once all
    /// of them are destroyed.
    /// </summary>
    private ArrayList hero_sounds = new ArrayList();

    /// <summary>
    /// File name of the newest hero sound without its last four characters; that sound keeps its
    /// volume when the others are lowered.
    /// </summary>
    private string current_hero_sound = "";

    /// <summary>
    /// Folder prefix for Resources.Load and WWW paths; it is set in LoadSoundNames and is null
    /// until that runs.
    /// </summary>
    private string sound_path;

    private bool stop_all_hero_sounds;

    /// <summary>
    /// Stops WaitWWW coroutines and destroys every object listed in sound_objects and
    /// group_objects, leaving both tables empty. The catalog, cached clips and play positions stay,
    /// so PlaySound works straight after.
    /// </summary>
    public void Reset()
    {
        base.StopCoroutine("WaitWWW");
        if (sound_objects != null)
        {
            foreach (DictionaryEntry de in sound_objects)
            {
                ArrayList ar = (ArrayList) de.Value;
                if (ar != null)
                {
                    for (int i = 0; i < ar.Count; i++)
                    {
                        Object.Destroy((GameObject) ar[i]);
                    }
                    ar.Clear();
                }
            }
            sound_objects.Clear();
        }
        if (group_objects != null)
        {
            foreach (DictionaryEntry de2 in group_objects)
            {
                ArrayList ar2 = (ArrayList) de2.Value;
                if (ar2 != null)
                {
                    for (int j = 0; j < ar2.Count; j++)
                    {
                        Object.Destroy((GameObject) ar2[j]);
                    }
                    ar2.Clear();
                }
            }
            group_objects.Clear();
        }
    }

    private void Start()
    {
        // PlaySound also calls LoadSoundNames, so a sound played before Start still finds the
        // tables.
        LoadSoundNames();
    }

    private void LoadSoundNames()
    {
        // Tables are static, so a second call from PlaySound must not rebuild them. The flag is per
        // instance: each scene's own SoundControl reads the XML again.
        if (is_load)
        {
            return;
        }
        is_load = true;
        // Replacing the static tables discards what an earlier instance loaded, including its
        // cached clips and its list of live group objects, which Reset can then no longer reach.
        sound_file_data = new Hashtable();
        group_data = new Hashtable();
        clips = new Hashtable();
        sound_objects = new Hashtable();
        group_arrays = new Hashtable();
        group_last_played_num = new Hashtable();
        group_objects = new Hashtable();
        SoundData sd = XmlSoundLoader.LoadSounds("_sounds/sounds");
        sound_path = "_sounds/";
        for (int i = 0; i < sd.Sounds.Length; i++)
        {
            // A repeated name keeps its first entry. The Hashtable indexer returns null for a
            // missing key instead of throwing.
            if (sound_file_data[sd.Sounds[i].name] == null)
            {
                sound_file_data.Add(sd.Sounds[i].name, sd.Sounds[i]);
            }
        }
        for (int j = 0; j < sd.Groups.Length; j++)
        {
            if (group_data[sd.Groups[j].name] == null)
            {
                group_data.Add(sd.Groups[j].name, sd.Groups[j]);
                // Play positions start at 0, so a sequential group's first play uses index 1.
                group_last_played_num.Add(sd.Groups[j].name, 0);
            }
        }
        // Member lists come from enumerating a Hashtable, so the names inside a group follow the
        // table's enumeration order, not the XML order, and sequential play uses that order.
        foreach (DictionaryEntry de in sound_file_data)
        {
            if (((SoundItem) de.Value).group_name != null)
            {
                ArrayList new_array = (ArrayList) group_arrays[((SoundItem) de.Value).group_name];
                if (new_array == null)
                {
                    new_array = new ArrayList();
                    new_array.Add(((SoundItem) de.Value).name);
                    group_arrays.Add(((SoundItem) de.Value).group_name, new_array);
                }
                else
                {
                    new_array.Add(((SoundItem) de.Value).name);
                }
            }
        }
    }

    /// <summary>
    /// Downloads the file with WWW from sound_path plus the full name, then caches and plays it
    /// with the same clamping as LoadSound. The extension is taken as the last four characters, so
    /// a name shorter than four characters makes Remove throw. Files ending in .ogg are read
    /// through oggVorbis, all others through audioClip.
    /// </summary>
    private IEnumerator WaitWWW(string _key, string _name, AudioSource _source, GroupItem _group_item)
    {
        WWW www = new WWW(sound_path + _name);
        yield return www;

        // This check runs after the download, so a clip cached for the key in the meantime is
        // kept.
        if (clips[_key] == null)
        {
            string extension = _name.Remove(0, _name.Length - 4);
            if (extension == ".ogg")
            {
                clips[_key] = www.oggVorbis;
            }
            else
            {
                clips[_key] = www.audioClip;
            }
        }

        // The source may be destroyed during the download; Unity's null check then skips playback,
        // but the clip stays cached.
        if (_source != null)
        {
            _source.clip = (AudioClip) clips[_key];
            _source.loop = _group_item.loop;
            float pitch = _group_item.pitch + Random.Range(-_group_item.pitch_randomization, _group_item.pitch_randomization);
            if (pitch < 0.5f)
            {
                pitch = 0.5f;
            }
            if (pitch > 2f)
            {
                pitch = 2f;
            }
            _source.pitch = pitch;
            float volume = _group_item.volume + Random.Range(-_group_item.volume_randomization, _group_item.volume_randomization);
            if (volume < 0f)
            {
                volume = 0f;
            }
            if (volume > 1f)
            {
                volume = 1f;
            }
            _source.volume = volume;
            _source.rolloffFactor = -0.1f;
            _source.Play();
        }
    }

    /// <summary>
    /// Loads and caches the clip for _key on first use, then sets up and plays _source from the
    /// group's settings. Resources.Load takes a path without an extension, so the last four
    /// characters are cut: step.wav becomes _sounds/step. A failed load caches null, so the next
    /// call tries again.
    /// </summary>
    private void LoadSound(string _key, string _name, AudioSource _source, GroupItem _group_item)
    {
        if (clips[_key] == null)
        {
            _name = _name.Remove(_name.Length - 4);
            AudioClip clip = (AudioClip) Resources.Load(this.sound_path + _name);
            clips[_key] = clip;
        }

        if (_source != null)
        {
            _source.clip = (AudioClip) clips[_key];
            _source.loop = _group_item.loop;
            // Pitch is the group pitch plus a random offset, clamped to 0.5 to 2. For example,
            // pitch 1.8 with randomization 0.4 draws from 1.4 to 2.2, and any draw above 2 plays
            // at 2.
            float pitch = _group_item.pitch + Random.Range(-_group_item.pitch_randomization, _group_item.pitch_randomization);
            if (pitch < 0.5f)
            {
                pitch = 0.5f;
            }
            if (pitch > 2f)
            {
                pitch = 2f;
            }
            _source.pitch = pitch;
            // Volume works the same way within 0 to 1: volume 0.9 with randomization 0.3 can draw
            // up to 1.2, which plays at 1.
            float volume = _group_item.volume + Random.Range(-_group_item.volume_randomization, _group_item.volume_randomization);
            if (volume < 0f)
            {
                volume = 0f;
            }
            if (volume > 1f)
            {
                volume = 1f;
            }
            _source.volume = volume;

            _source.rolloffFactor = -0.1f;
            _source.Play();
        }
    }

    /// <summary>
    /// Loads on every call without caching and passes _name to Resources.Load without cutting its
    /// last four characters; _key is not read.
    /// </summary>
    private void PlaySound(string _key, string _name, AudioSource _source, GroupItem _group_item)
    {
        AudioClip clip = (AudioClip) Resources.Load("_sounds/" + _name);
        if (_source != null)
        {
            _source.clip = clip;
            _source.loop = _group_item.loop;
            float pitch = _group_item.pitch + Random.Range(-_group_item.pitch_randomization, _group_item.pitch_randomization);
            if (pitch < 0.500000f)
            {
                pitch = 0.500000f;
            }
            if (pitch > 2f)
            {
                pitch = 2f;
            }
            _source.pitch = pitch;
            float volume = _group_item.volume + Random.Range(-_group_item.volume_randomization, _group_item.volume_randomization);
            if (volume < 0f)
            {
                volume = 0f;
            }
            if (volume > 1f)
            {
                volume = 1f;
            }
            _source.volume = volume;
            _source.Play();
        }
    }

    /// <summary>
    /// Overloads that pass no parent and no stereo placement.
    /// </summary>
    public void PlaySound(string _key, Vector3 _pos)
    {
        PlaySound(_key, _pos, null);
    }

    public void PlaySound(string _key, Vector3 _pos, Transform _parent)
    {
        PlaySound(_key, _pos, _parent, false);
    }

    /// <summary>
    /// The flag is cleared at once, so the fade runs only on the frame after a hero PlaySound. Each
    /// such call lowers every other hero sound by 3 * deltaTime, about 0.05 at 60 frames per
    /// second.
    /// </summary>
    private void Update()
    {
        if (this.stop_all_hero_sounds)
        {
            this.stop_all_hero_sounds = false;
            bool there_are_sounds = false;
            foreach (GameObject go in this.hero_sounds)
            {
                if (go != null)
                {
                    there_are_sounds = true;
                    AudioSource aus = go.GetComponent<AudioSource>();
                    if (aus != null && aus.clip != null)
                    {
                        if (aus.clip.name != this.current_hero_sound)
                        {
                            aus.volume -= Time.deltaTime * 3;
                        }
                    }
                }
            }
            // Destroyed objects compare equal to null, so the list is emptied only when every one
            // is gone.
            if (there_are_sounds == false)
            {
                this.hero_sounds.Clear();
            }
        }
    }

    /// <summary>
    /// Plays one member of the group named by _key at _pos, optionally parented to _parent, or at
    /// the main camera when _is_stereo is set. It returns silently in these cases: the listener
    /// volume is zero, the key is not a group, the group has no members, the chosen member has no
    /// SoundItem, or the channel limit is reached without delete_last_and_start_new.
    /// </summary>
    public void PlaySound(string _key, Vector3 _pos, Transform _parent, bool _is_stereo)
    {
        if (AudioListener.volume == 0f)
        {
            return;
        }
        LoadSoundNames();

        bool hero_sound = false;
        // Any key containing hero counts. The flag is set even when the call later returns early.
        if (_key.Contains("hero"))
        {
            hero_sound = true;
            this.stop_all_hero_sounds = true;
        }
        // This lookup uses the group key as passed, while LoadSound below caches under the member
        // name chosen from the group.
        AudioClip clip = (AudioClip) clips[_key];
        GroupItem group_item = (GroupItem) group_data[_key];
        if (group_item != null)
        {
            string base_key = _key;
            ArrayList names = (ArrayList) group_arrays[_key];
            if (names == null)
            {
                return;
            }
            // LoadSoundNames adds a play position for every group it puts in group_data, so this
            // unboxing finds a value.
            int last_played = (int) group_last_played_num[base_key];
            if (group_item.shuffle)
            {
                // With one member there is nothing to shuffle, and the stored index is reused.
                if (names.Count > 1)
                {
                    int tt = last_played;
                    if (group_item.repeat_same_for_shuffle)
                    {
                        tt = Random.Range(0, names.Count);
                    }
                    else
                    {
                        // Redraws until the index differs from the last one, stopping after at
                        // most 101 draws so the loop always ends.
                        for (int i = 1; tt == last_played; i++)
                        {
                            tt = Random.Range(0, names.Count);
                            if (i > 100)
                            {
                                break;
                            }
                        }
                    }
                    last_played = tt;
                }
                _key = (string) names[last_played];
            }
            else
            {
                // Sequential order advances before playing and wraps around; with three members
                // the plays go 1, 2, 0, 1.
                last_played++;
                if (last_played > names.Count - 1)
                {
                    last_played = 0;
                }
                _key = (string) names[last_played];
            }
            group_last_played_num[base_key] = last_played;
            SoundItem sound_item = (SoundItem) sound_file_data[_key];
            if (sound_item == null)
            {
                return;
            }
            ArrayList game_objects = (ArrayList) group_objects[base_key];
            if (game_objects != null)
            {
                // Walks backwards so that removing an entry does not shift entries still to be
                // checked.
                for (int j = game_objects.Count - 1; j >= 0; j--)
                {
                    // The first test catches a plain null entry, and the GameObject test below
                    // also catches destroyed objects. Objects with no DestroySoundObject, or with
                    // remove_game_object set, are dropped from the list but not destroyed here.
                    if (game_objects[j] == null)
                    {
                        game_objects.Remove(game_objects[j]);
                    }
                    else
                    {
                        GameObject go = (GameObject) game_objects[j];
                        if (go == null)
                        {
                            game_objects.Remove(game_objects[j]);
                        }
                        else
                        {
                            DestroySoundObject DSO = (DestroySoundObject) go.GetComponent(typeof (DestroySoundObject));
                            if (DSO == null)
                            {
                                game_objects.Remove(game_objects[j]);
                            }
                            else
                            {
                                if (DSO.remove_game_object == true)
                                {
                                    game_objects.Remove(game_objects[j]);
                                }
                            }
                        }
                    }
                }
            }
            // Objects are appended in play order, so index 0 is the oldest. With max_channels 2
            // and two live objects, either the oldest is destroyed or the new request is dropped.
            if (game_objects != null && game_objects.Count >= group_item.max_channels)
            {
                if (group_item.delete_last_and_start_new)
                {
                    Object.Destroy((GameObject) game_objects[0]);
                    game_objects.Remove(game_objects[0]);
                }
                else
                {
                    return;
                }
            }
            if (_is_stereo)
            {
                _pos = Camera.mainCamera.transform.position;
            }
            // The spawned object must carry an AudioSource, because the GetComponent call below
            // relies on it.
            GameObject new_sound_object = (GameObject) Instantiate(ResLoader.GetResource(ResLoader.ResourceType.SOUND, 0), _pos, Quaternion.identity);
            if (_parent != null)
            {
                new_sound_object.transform.parent = _parent;
            }
            if (game_objects != null)
            {
                game_objects.Add(new_sound_object);
            }
            else
            {
                game_objects = new ArrayList();
                game_objects.Add(new_sound_object);
                group_objects.Add(base_key, game_objects);
            }
            if (hero_sound)
            {
                this.hero_sounds.Add(new_sound_object);
                // Cuts the last four characters so the name can be compared with clip names in
                // Update.
                this.current_hero_sound = sound_item.name.Remove(sound_item.name.Length - 4);
            }
            AudioSource audio_source = (AudioSource) new_sound_object.GetComponent(typeof (AudioSource));
            // A clip cached under the passed key plays with fixed settings: no looping, pitch 0.5
            // and full volume. Otherwise LoadSound loads the clip, caches it and applies the group
            // settings.
            if (clip == null)
            {
                LoadSound(_key, sound_item.name, audio_source, group_item);
            }
            else
            {
                audio_source.clip = clip;
                audio_source.loop = false;
                audio_source.pitch = 0.5f;
                audio_source.volume = 1.0f;
                audio_source.Play();
            }
        }
    }
}
