/*
 * Sets every state of the legacy Animation component to animation_speed at start; nothing happens
 * without one.
 */
using UnityEngine;

public class SetAnimSpeed : MonoBehaviour {

        public float animation_speed = 1f;

	void Start () {
                if (animation != null) {
                        foreach (AnimationState state in animation) {
                                state.speed = animation_speed;
                        }
                }
	}
	

}
