/*
 * Plays a timed chain of dialogue bubbles through DialogueScript while pausing and resuming the
 * girl's sprite animation. One counter indexes the parallel arrays bubble_transforms,
 * bubble_delays, bubble_modes and bubble_dialogues. Start checks their setup and blocks the
 * sequence on any error. AllowStart runs after start_delay and opens the first dialogue.
 * Update_Handler then moves to the next phrase whenever the current bubble's delay has passed, and
 * SwitchTarget retargets the bubble. Once counter reaches next_level_phrase_number, the dialogue
 * closes and RoomLogic is told to change scene.
 */
using UnityEngine;

public class SequentialDialogueLogic : MonoBehaviour
{
	GameObject go_global;
	GameText gt;
	DialogueScript ds;
	public Transform[] bubble_transforms;
	public float[] bubble_delays;
	public int[] bubble_modes;
	public int pack_with_dialogues;
	public int level_with_dialogues;
	public int[] bubble_dialogues;
	public int[] girl_animation_frames_per_dialogue;

	TextTmp gte;

	AnimatedTexture girl_anim;



	RoomLogic room_logic;



	public float next_level_phrase_number = 8;//счет фраз начиная с нуля. (т.е 1 фразы='0')

	public float delay_before_loading_next_scene = 3;
	public string next_level_name =  "_Game_scene";

	private bool error_in_dialogue_array_values = false;
	private bool error_bad_sized_arrays = false;
	private bool error_find_get_component = false;
	private bool error_important_arrays_are_not_set = false;

	void D(string text)
	{
		Debug.Log(text);
	}
	
	void Start () {
		go_global = GameObject.Find("GlobalGo");


		GameObject girl_go = GameObject.FindGameObjectWithTag("map_girl");
		girl_anim = girl_go.GetComponent(typeof(AnimatedTexture)) as AnimatedTexture;
		if(girl_go == null)
		{
			D("girl in room wasn't found");
		}
		if(girl_anim == null)
		{
			D("no AnimatedTexture was found on girl");
		}


		girl_anim.Pause();

		gte = go_global.GetComponent(typeof(TextTmp)) as TextTmp;
		gt = gte.game_text;
		ds = gameObject.GetComponent(typeof(DialogueScript)) as DialogueScript;
		ds.ChangeBubbleStyle("labelBubble2");
		ds.ChangeBubbleButtonStyle("bubbleButton2");
		Invoke("AllowStart",start_delay);
		room_logic = Camera.main.GetComponent<RoomLogic>();

		//проверка на ошибки программиста в скрипте

		string class_name = this.GetType().ToString();
		if(go_global==null)
		{
			error_find_get_component = true;
			Debug.Log("FAIRYWARNING ("+class_name+"): go_global == null");
		}

		if(gt==null)
		{
			error_find_get_component = true;
			Debug.Log("FAIRYWARNING ("+class_name+"): gt == null");
		}

		if(ds==null)
		{
			error_find_get_component = true;
			Debug.Log("FAIRYWARNING ("+class_name+"): ds == null");
		}


		if(bubble_transforms.Length<=0)
		{
			error_important_arrays_are_not_set = true;
			Debug.Log("FAIRYWARNING ("+class_name+"): bubble transforms are not set!");
		}

		if(bubble_delays.Length<=0)
		{
			error_important_arrays_are_not_set = true;
			Debug.Log("FAIRYWARNING ("+class_name+"): bubble delayes are not set!");
		}

		if(bubble_modes.Length<=0)
		{
			error_important_arrays_are_not_set = true;
			Debug.Log("FAIRYWARNING ("+class_name+"): bubble modes are not set!");
		}

		if(bubble_dialogues.Length<=0)
		{
			error_important_arrays_are_not_set = true;
			Debug.Log("FAIRYWARNING ("+class_name+"): bubble delayes are not set!");
		}


		// All four bubble arrays must be non-empty and the same length, because one counter
		// indexes them all.
		if(bubble_transforms.Length <=0 || bubble_delays.Length <=0 || 
		   bubble_transforms.Length != bubble_delays.Length ||
		   bubble_transforms.Length != bubble_modes.Length ||
		   bubble_transforms.Length != bubble_dialogues.Length )
		{
			error_bad_sized_arrays = true;
			Debug.Log("FAIRYWARNING ("+class_name+"): bubble arrays are of different\\bad size!");
		}


		error_in_dialogue_array_values = false;
		int max_arr = bubble_dialogues.Length;
		for(int i = 0; i < max_arr; i++)
		{
			if(bubble_dialogues[i]>=1 && bubble_dialogues[i]>(ds.GetDialoguesPerLevel()-1))
			{
			}
		}
		if(error_in_dialogue_array_values)
		{
			Debug.Log("FAIRYWARNING ("+class_name+"): error_in_dialogue_array_values");
		}

		if(	error_find_get_component ||
		   error_important_arrays_are_not_set || 
		   error_in_dialogue_array_values || 
		   error_bad_sized_arrays)
		{
			error_did_happen = true;
		}
	}
	private bool error_did_happen = false;

	bool fade_music = false;
	float fade_music_time = 0;
	AudioSource music;

	public bool is_room_end = false;
	void AllowStart()
	{

		// An error from Start leaves update_allowed_flag false, so Update_Handler only ever runs
		// its music fade.
		if(error_did_happen)
		{
			return;
		}

		// music is fetched only here, so the volume fade in Update_Handler runs only when the next
		// level is _Intro_end.
		if(next_level_name == "_Intro_end")
		{
			GameObject music_go = GameObject.Find("Music");
			music = music_go.audio;

		}
		update_allowed_flag = true;
		// For the room end the first dialogue is not opened here; SwitchTarget opens it on the
		// first phrase switch.
		if(!is_room_end)
		{
			ds.StartFairyDialogue(pack_with_dialogues, level_with_dialogues, bubble_dialogues[0], bubble_modes[0], true, bubble_transforms[0], Vector2.zero);
		}
		girl_anim.Play();
	}

	void Update()
	{
		Update_Handler();
	}

	private bool room_end_dialog_started = false;

	void OnNextPhrase()
	{
		// counter advances only here. Update_Handler's NextPhrase call goes on to SwitchTarget
		// without incrementing it.
		counter++;
		SwitchTarget();
	}

	public bool interrupt_flag = false;
	void SwitchTarget()
	{

		// Resetting time_passed makes each bubble's delay count from that bubble's own start.
		time_passed = 0f;
		if(counter<bubble_transforms.Length)
		{
			if(is_room_end && !room_end_dialog_started)
			{
				room_end_dialog_started = true;
				if(is_room_end)
				{
					ds.StartFairyDialogue(pack_with_dialogues, level_with_dialogues, bubble_dialogues[0], bubble_modes[0], true, bubble_transforms[0], Vector2.zero);
				}
			}
			ds.SetFairyMode(bubble_modes[counter]);
			ds.dialogue_fairy_target = bubble_transforms[counter];
			girl_anim.Play();
		}
		if(counter >= next_level_phrase_number)
		{
			// The dialogue closes after 1.35 s, and the scene change is requested
			// delay_before_loading_next_scene + 1 s after this call, 4 s with the default delay.
			Invoke("DelayedCloseDialogue", 1.35f);
			if(interrupt_flag)
			{
				ds.FixRoom();
			}
			room_logic.Invoke("ChangeToSplashMode", delay_before_loading_next_scene+1f);
			if(!fade_music && next_level_name == "_Intro_end")
			{
				fade_music_time = delay_before_loading_next_scene;
				fade_music = true;
			}
		}
	}

	void DelayedCloseDialogue()
	{
		gameObject.SendMessage("FadeOn");
		ds.CloseDialogue();
	}
	private int ccc = 0;
	void Update_Handler()
	{
		if(fade_music && music!=null)
		{
			// The timer starts at delay_before_loading_next_scene and drops by that many units per
			// second, so volume goes from 1 to 0 in one second whatever the delay. With 3, it
			// falls by 3 per second from 3.
			fade_music_time-=Time.deltaTime*delay_before_loading_next_scene;
			if(fade_music_time<0)
			{
				fade_music_time = 0;
			}
			music.volume = fade_music_time/delay_before_loading_next_scene;
		}
		if(!update_allowed_flag)
		{
			return;
		}

		if(error_did_happen)
		{
			return;
		}
		if(Application.loadedLevelName == "_Room")
		{
			// In _Room, after frame 15 the texture offset moves and frames restart at 0, so ccc
			// adds 16. Frame 4 after the switch counts as 20 against the per-dialogue limit.
			if(counter<girl_animation_frames_per_dialogue.Length && (girl_anim.Frame+(16*ccc))>=girl_animation_frames_per_dialogue[counter])
			{
				girl_anim.Pause();
			}
			// This runs once: ccc stays 1 afterwards, so the offset change and frame reset are not
			// repeated.
			if(girl_anim.Frame == 15 && ccc == 0)
			{
				ccc = 1;
				girl_anim.GetComponent<AnimatedTextureWatcher>().UpdateFrame(ccc);
				girl_anim.renderer.material.SetTextureOffset("_MainTex", new Vector2(0, (3f/4f)));
				girl_anim.Frame = 0;
			}
		}
		else if(counter<girl_animation_frames_per_dialogue.Length && girl_anim.Frame >= girl_animation_frames_per_dialogue[counter])
		{
			girl_anim.Pause();
		}
		if(counter<bubble_transforms.Length)
		{
			if(time_passed > bubble_delays[counter])
			{
				ds.NextPhrase();
				SwitchTarget();
			}
		}
		else
		{
			// Past the last bubble the loop stops for good. The music fade above still runs
			// because it comes before this check.
			update_allowed_flag = false;
		}

		time_passed+=Time.deltaTime;
	}

	void LoadNextScene()
	{
		Application.LoadLevel(next_level_name);
	}
	private float time_passed = 0;
	private int counter = 0;

	
	public float start_delay;

	private bool update_allowed_flag = false;
}
