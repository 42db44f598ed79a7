/*
 * Each OnGUI draws the CircleButtonStyle found on the same object after setting GUI.enabled to
 * false.
 */
using UnityEngine;

public class CircleGUITest : MonoBehaviour {
	
	CircleButtonStyle buttons;
	
	void Start ()
	{
		buttons = base.gameObject.GetComponent(typeof(CircleButtonStyle)) as CircleButtonStyle;
	}
	
	void OnGUI ()
	{
		GUI.enabled = false;
		
		buttons.CircleButtonOnGUI();
	}
}
