/*
 * Each frame, copies the Frame of the first other AnimatedTexture under the same parent onto this
 * object's own, keeping them in step.
 */
using UnityEngine;

public class SetSameFrame : MonoBehaviour {

	private Component[] anims;
	private AnimatedTexture at;

	void Start () {
		anims = transform.parent.GetComponentsInChildren<AnimatedTexture> ();
		at = GetComponent<AnimatedTexture> ();
		
	}
	
	void Update () {
		foreach (AnimatedTexture other in anims) {
			if(other != at)
			{
				at.Frame = other.Frame;
				break;
			}
		}
	}
}
