using UnityEngine;

public class CubeTest : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Unity calls OnMouseDown only for objects that have a collider.
	/// </summary>
	void OnMouseDown () {
		
		Debug.Log("cube pressed");
		
	}
	}
