using UnityEngine;

/// <summary>
/// This component has no behaviour of its own.
/// </summary>
public class EmptyBackTile : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
}
