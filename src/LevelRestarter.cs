using UnityEngine;

public class LevelRestarter : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		
		//для перезагрузки уровня и возвращения настроек в исходное положение
		if(Input.GetKeyDown(KeyCode.R)) {
			// Reloading the current scene resets scene objects, but static fields such as those in
			// GameSettings keep their values.
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
}
