/*
 * Restores each frame the world rotation this object had at Start.
 */
using UnityEngine;

public class FreezeRotation : MonoBehaviour {
	
	Quaternion base_rotation;
	void Start () {
		base_rotation = transform.rotation;
	}
	
	void Update () {
		transform.rotation = base_rotation;
	}
}
