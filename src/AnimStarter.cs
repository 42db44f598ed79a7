/*
 * Queues the "start" animation clip each time the A key is pressed.
 */
using UnityEngine;

public class AnimStarter : MonoBehaviour {
	void Update () {
		if(Input.GetKeyDown(KeyCode.A)){
			animation.PlayQueued("start");
		}
	}
}
