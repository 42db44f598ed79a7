/*
 * Drives a reward door with two AnimatedTexture animations: the one on the child "door" shows
 * while closed, and the one on this object shows while open. SetState picks the visible one, and
 * hovering plays sounds, particles and the current animation forward. On the last frame, Update
 * reverses a closed door's animation or pauses an open one.
 */
using UnityEngine;
using System.Collections;

public class RewardDoorLogic : MonoBehaviour {
	AnimatedTexture anim;
	AnimatedTexture anim1;
	AnimatedTexture anim2;
	SoundControl sound_control;
	public Transform fx;
	public int door_num;

	public bool closed = true;
	bool hover_once;

	/// <summary>
	/// Hover sounds and particles fire once, then stay off until 1.5 seconds after each mouse exit.
	/// </summary>
	bool allow_hover_sound = true;

	void OnMouseExit() {
		hover_once = false;
		StartCoroutine (AllowHoverSound());
	}

	void Start () {
		var go = GameObject.Find("Music");
		sound_control = (SoundControl)go.GetComponent(typeof(SoundControl));

		anim2 = gameObject.GetComponent<AnimatedTexture> ();
		anim1 = transform.Find ("door").gameObject.GetComponent<AnimatedTexture> ();
		anim = anim1;

		if (anim == null || anim2 == null) {
			Debug.Log("reward door AnimatedTexture not found!");
		}
	}

	void SetState(bool b) {
		// An argument of true opens the door.
		closed = !b;
		if (closed) {
			anim1.renderer.enabled = true;
			anim2.renderer.enabled = false;
			anim = anim1;
		} else {
			anim2.renderer.enabled = true;
			anim1.renderer.enabled = false;
			anim = anim2;
			anim.Play();
		}
	}

	IEnumerator AllowHoverSound() {
		yield return new WaitForSeconds (1.5f);
		allow_hover_sound = true;
	}

	void OnMouseEnter() {
		if (allow_hover_sound) {
			if (closed) {
				sound_control.PlaySound ("rewards_closed_door_hover", transform.position, null);
				sound_control.PlaySound ("rewards_closed_animal_"+door_num+"_hover", transform.position, null);
			} else {
				sound_control.PlaySound ("rewards_opened_animal_"+door_num+"_hover", transform.position, null);
			}

			// Without an assigned fx, particles are emitted from this object.
			if (fx == null) {
				fx = transform;
			}

			if (fx.particleEmitter != null) {
				fx.particleEmitter.Emit();
			}

			allow_hover_sound = false;
		}

		if (closed) {
			anim = anim1;
		} else {
			anim = anim2;
		}

		// Skipped at the last frame, where Update takes over.
		if (anim != null && anim.Frame != anim.total_cells-1) {
			anim.reverse = false;
			anim.Play ();
		}
	}

	void P() {
		anim.Play ();
		if (fx == null) {
			fx = transform;
		}
		if (fx.particleEmitter != null) {
			fx.particleEmitter.Emit();
		}
		sound_control.PlaySound ("rewards_opened_door_hover", Vector3.zero, transform);
	}
	
	/// <summary>
	/// Same as P but without emitting particles.
	/// </summary>
	void P2() {
		anim.Play ();
		sound_control.PlaySound ("rewards_opened_door_hover", Vector3.zero, transform);
	}

	void OnEnable() {
	}

	void Update() {
		if (anim!=null && anim.Frame == anim.total_cells-1) {
			if (closed) {
				anim.reverse = true;
				anim.Play ();
			} else {
				anim.Pause ();
			}
		}
	}
}
