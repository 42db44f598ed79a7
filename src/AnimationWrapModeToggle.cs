/*
 * Sets this object's legacy animation to loop when the object awakes.
 */
using UnityEngine;

public class AnimationWrapModeToggle : MonoBehaviour {

	void Awake () {
		animation.wrapMode = WrapMode.Loop;
	}
}
