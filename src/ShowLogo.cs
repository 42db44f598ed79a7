/*
 * Runs a logo splash: the first plane fades in, then FadeGUI drives the second plane's alpha. Once
 * FadeGUI's alpha reaches 1, the black FadeController is shown after black_delay. Separately,
 * Start schedules Some after delay seconds, which loads next_scene_name.
 */
using UnityEngine;

public class ShowLogo : MonoBehaviour {

	public Texture2D tx_logo;
	public Texture2D tx_logo_grey;

	public float box_width = 1024;
	public float box_height = 768;

	public float delay = 4f;

	public string next_scene_name = "_Splash";

	private FadeGUI f = null;

	public GameObject black_go;

	public GUISkin fairy_gui_skin;

	public GameObject plane_1;
	public GameObject plane_2;
	
	private Color c_1;
	private Color c_2;
	
	private float speed_in = 1f;

	private bool grey_logo_shown = false;
	
	private float gui_alpha = 0f;
	
	private float t = 0;
	
	private bool loading_label_show = false;
	
	private FadeController fade_controller;

	public float black_delay = 0.1f;

	public GameObject loading_text;

	void Start () {

		f = this.gameObject.GetComponent (typeof(FadeGUI)) as FadeGUI;
		
		fade_controller = black_go.GetComponent<FadeController> ();
		
		// Only builds hide and lock the cursor; in the editor it stays usable.
		if (!Application.isEditor) {
			Screen.showCursor = false;
			Screen.lockCursor = true;
		}
		


		
		c_1 = plane_1.renderer.material.GetColor ("_Color");
		c_2 = plane_2.renderer.material.GetColor ("_Color");
		
		// Both planes start fully transparent but keep their own colours, which Update reapplies
		// with a changing alpha.
		plane_1.renderer.material.SetColor ("_Color", new Color (c_1.r, c_1.g, c_1.b, 0));
		plane_2.renderer.material.SetColor ("_Color", new Color (c_2.r, c_2.g, c_2.b, 0));

		Invoke ("Some", delay);

	}



	void FadeControl () {
		fade_controller.Show ();
	}

	void Update () {

		// Lerp clamps t, so gui_alpha climbs from 0 to 1 over 1/speed_in seconds (1 second at the
		// default) and then stays at 1.
		gui_alpha = Mathf.Lerp (0, 1, t);
		t += speed_in * Time.deltaTime;

		if (gui_alpha >= 1f) {
			grey_logo_shown = true;
			f.Play();

		}


		// This holds on every frame after FadeGUI's alpha reaches 1, so FadeControl is scheduled
		// again each frame.
		if (f.gui_alpha >= 1f) {
			Invoke ("FadeControl", black_delay);
		}
		
		CheckSceneFinished ();


		
		plane_1.renderer.material.SetColor ("_Color", new Color (c_1.r, c_1.g, c_1.b, gui_alpha));

		if (grey_logo_shown && f != null) {
			plane_2.renderer.material.SetColor ("_Color", new Color (c_2.r, c_2.g, c_2.b, f.gui_alpha));
		}


	}

	
	void LoadNextScene () {
		Application.LoadLevel (next_scene_name);
	}

	void CheckSceneFinished () {
		
		if (f.finished) {
			
		}
		
	}

	void Some () {
		loading_label_show = true;
		Invoke ("LoadNextScene", 0f);
	}

}
