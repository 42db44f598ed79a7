/*
 * Polls the 3D buttons below this object each frame and turns a press on a map flag into a buy,
 * replay or launch request. Start publishes inspector values through static fields, then caches
 * the buttons, the MegaGUI on the main camera and the SoundControl on the Music object. A pressed
 * button whose purpose is "flag" goes to ProcessPurposeMapFlag. That method reads the MapFlagLogic
 * beside the button, then either fills MegaGUI's t_ fields and sends it a dialog message or sets
 * GameSettings and launches the level.
 */
using UnityEngine;
using System;

public class FlagsManagerLogic : MonoBehaviour {

	private MegaGUI mega_gui;

	private UIControl3D[] button3d_scripts;

	public float flag_current_scale_k_ = 0.2f;
	public float flag_current_speed_scale_ = 0.2f;

	/// <summary>
	/// Shared copies of the instance fields above, written in Start; with several instances, the
	/// last Start to run sets them.
	/// </summary>
	public static float flag_current_scale_k;
	public static float flag_current_speed_scale;

	public GameObject star_completed_level_fx;
	public static GameObject star_completed_level_fx_static;

	SoundControl sound_control;

	void Start () {

		flag_current_scale_k = flag_current_scale_k_;
		flag_current_speed_scale = flag_current_speed_scale_;

		star_completed_level_fx_static = star_completed_level_fx;

		//why here? because multiple MapFlagLogic objects have this script.
		button3d_scripts = transform.GetComponentsInChildren<UIControl3D> ();

		mega_gui = Camera.main.transform.GetComponent<MegaGUI> ();
		if (mega_gui == null) {
			Debug.Log ("#ERROR# Can't find 'MegaGUI.cs' on camera!");
		}

		var go = GameObject.Find("Music");
		sound_control = (SoundControl)go.GetComponent(typeof(SoundControl));
	}

	void Update () {
		MyUpdate();
	}

	void MyUpdate () {
		
		for (int i = 0; i<button3d_scripts.Length; i++) {
			if(button3d_scripts[i].ButtonDown()) {
				string purpose = button3d_scripts[i].purpose_in_menu;
				if (purpose != null)
					switch (purpose) {
					case "flag":{
						ProcessPurposeMapFlag ( button3d_scripts[i].transform);
						break;
						}
					}
				// Runs for every pressed button, whether or not its purpose was handled.
				button3d_scripts[i].TempResetPressedState();
			}
		}
	}

	void ProcessPurposeMapFlag(Transform t) {
		if (MegaGUI.mapmenu_mode_on)
			return;
		else {
			MapFlagLogic script = t.parent.GetComponentInChildren<MapFlagLogic> ();
			// Stored as one less than the flag's level_id; a flag with level_id 3 gives 2, and the
			// check below adds 1 back before comparing.
			int level_id = script.level_id-1;
			int pack_id = script.pack_id;

			// An unpurchased flag whose parent name lacks "_s" is ignored.
			if (script.Purchased == false) {
				
				if (t.parent.name.Contains("_s")) { //побочный уровень. покупается за коронки
					mega_gui.t_flag = t.parent;
					mega_gui.t_price =  script.price;
                    mega_gui.t_mf = script;
                    mega_gui.t_levid = level_id;
					mega_gui.t_packid = pack_id;
					Debug.Log ("нажали на флаг побочного уровня! "+level_id);

					if (script.ready == false)
						mega_gui.gameObject.SendMessage ("BuyLevelAreYouSureShow");
					else {
						MegaGUI.pack_to_replay = pack_id;
						MegaGUI.level_to_replay = level_id;
						mega_gui.gameObject.SendMessage ("ReplayLevelAreYouSureShow");
					}
				}
			} else {
                sound_control.PlaySound("map_green_press", Vector3.zero, null);
                Debug.Log ("нажали на флаг!" + level_id);
				mega_gui.t_flag = t.parent;
				mega_gui.t_levid = level_id;
				mega_gui.t_packid = pack_id;
				if (!t.parent.name.Contains("_s")) {
					
					int last_level = InsertHighScore.GetLastLevelEasy ();
					int pack_id_to_check = InsertHighScore.GetPackNum (last_level);
					int level_id_to_check = InsertHighScore.GetLevelInPackNum (last_level);

					// Unless this flag is the last level reported by InsertHighScore, it is only
					// offered as a replay, and only when ready; otherwise the level launches
					// directly.
					if (level_id_to_check != (level_id + 1) || pack_id_to_check != pack_id) {
						if (script.ready == true) {
							MegaGUI.pack_to_replay = pack_id;
							MegaGUI.level_to_replay = level_id;
							mega_gui.gameObject.SendMessage ("ReplayLevelAreYouSureShow");
						}
						
					} else {
						GameSettings.pack_to_launch = pack_id;
						GameSettings.level_to_launch = level_id;
						mega_gui.LaunchGame (true);
					}
	              
				} else {
					GameSettings.pack_to_launch = pack_id;
					GameSettings.level_to_launch = level_id;
					Debug.Log ("GameSettings.pack_to_launch " + GameSettings.pack_to_launch + "GameSettings.level_to_launch" + GameSettings.level_to_launch);
					mega_gui.LaunchGame (true);
				}
			}
		}
	}

	void Broadcast () {
		// Send the message to the current GameObject and its children.
		this.gameObject.BroadcastMessage ("CheckState");
	}
}
