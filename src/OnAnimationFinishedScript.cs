/*
 * Waits for the "Take 001" clip to pass event_time, or to reach zero when play_back is set. It
 * then activates target once, plays the fade components and emits the target's particles. That
 * event or Escape sets change_to_room_mode, and OnGUI then fades a full-screen black texture in.
 * Once that texture is fully opaque, LoadRoom schedules LoadNextScene after load_timeout.
 */
using UnityEngine;

public class OnAnimationFinishedScript : MonoBehaviour {

	// temp variables
	bool flag = true;

	public Transform target;

	public float event_time = 31.5f; // in seconds!!

	public float load_timeout = 0f;

	public string next_scene_name = "_Room";

	[SerializeField]
	private bool play_back = false;

	FadeObject fo;
	FadeScale fs;

	bool change_to_room_mode;

	/// <summary>
	/// Starts at 1 so the scene opens black and fades in.
	/// </summary>
	float fade_alpha = 1f;

	/// <summary>
	/// Set by LoadRoom and counted down in OnGUI, keeping the screen black while the scene load
	/// waits.
	/// </summary>
	float cur_fade_pause;
	float fade_pause = 1f;

	void Start () {
		
		Screen.showCursor = false;

		fs = (FadeScale)gameObject.GetComponent(typeof(FadeScale));
		fo = (FadeObject)gameObject.GetComponent(typeof(FadeObject));
	}
	
	// Update is called once per frame
	void Update () {
		if (( play_back == false && animation["Take 001"].time >event_time) ||
		    ( play_back == true && animation["Take 001"].time <=0)) {
			if (flag == true) {
				Debug.Log(""+animation["Take 001"].time);
				flag = false;
				if (target != null) {
					target.gameObject.SetActiveRecursively(true);
					if (fs != null)
						fs.Play();
					if (fo != null)
						fo.Play();
					target.particleEmitter.Emit();
					Debug.Log ("AAAAAAAA!");
					// Set only when target exists; with no target, only Escape starts the switch.
					change_to_room_mode = true;
				} else
					Debug.Log (this.GetType().ToString()+ "target==null");
			}
		}

		if (Input.GetKeyDown (KeyCode.Escape)) {
			change_to_room_mode = true;
		}

	}

	void LoadRoom() {

		cur_fade_pause = fade_pause;
		// Cleared so LoadRoom is not called again on the next OnGUI.
		change_to_room_mode = false;

		Invoke ("LoadNextScene", load_timeout);

	}

	void LoadNextScene() {
		if (MegaGUI.watch_intro_again_mode) {
			MegaGUI.entered_from_game = true;
			MegaGUI.entered_from_game_into_menu = false;
		} 
			Application.LoadLevel (next_scene_name);
	}

	bool show_level=true;
	Texture fade_texture;

	void DrawFadeTexture() {
		if (show_level) {
			fade_alpha -= Time.deltaTime;
			if(fade_alpha < 0)
				fade_alpha=0;
		} else {
			fade_alpha += Time.deltaTime;
			if(fade_alpha > 1)
				fade_alpha=1;
		}
		
		Color c = Color.black;
		c.a=fade_alpha;
		
		GUI.color = c;
		Rect r = new Rect(0, 0, Screen.width, Screen.height);
		GUI.DrawTexture (r, fade_texture);
		GUI.color = Color.white;
	}
	
	void OnGUI() {
		
		if (fade_texture == null) {
			fade_texture = (Texture)Resources.Load("_GUI/tx_for_fade");
		}
		
		//показываем уровень, или выходим из игры
		//если show_level = false то идет сверху-вниз.
		//одновременно не может быть и show_level и change level (change true значит что change level тру)
			if (change_to_room_mode || cur_fade_pause>0) {
				
				cur_fade_pause -= Time.deltaTime;
				if(cur_fade_pause < 0)
					cur_fade_pause = 0;
				
				show_level=false;
			} else {
 				show_level=true;
			}
		
		DrawFadeTexture ();
		
		// The exact comparison holds because DrawFadeTexture clamps fade_alpha to 1.
		if (fade_alpha == 1 && change_to_room_mode == true) {
				LoadRoom ();
		}
	}
}
