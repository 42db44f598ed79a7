using UnityEngine;

public class MoveMeRight : MonoBehaviour {

	public float speed;
	
	// Update is called once per frame
	void Update () {
		
		// Despite the name, a positive speed moves the object along negative x.
		transform.Translate(-speed * Time.deltaTime,0,0);
	}
}
