/*
 * Pins this object each frame to the world position it had at Start.
 */
using UnityEngine;

public class FreezePosition : MonoBehaviour {
	
	Vector3 base_position;
	void Start () {
		base_position = transform.position;
	}
	
	void Update () {
		transform.position = base_position;
	}
}
