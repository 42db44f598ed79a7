using UnityEngine;

public class LoadScene : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Screen.lockCursor = false;
		Screen.showCursor = true;
		// Runs every frame while _GuiTest is the loaded level, so WakeUpFriends is sent again each
		// frame.
		Application.LoadLevelAdditive("_GuiTest");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Application.loadedLevelName == "_GuiTest")
		{
			GameObject _temp_go = GameObject.Find("GlobalGO");
			_temp_go.SendMessage("WakeUpFriends", SendMessageOptions.DontRequireReceiver);
		}
	}
}
