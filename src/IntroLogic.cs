/*
 * Each frame, copies Unity's frame delta time into Level.game_delta_time.
 */
using UnityEngine;

public class IntroLogic : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
		Level.game_delta_time = Time.deltaTime;
	}
}
