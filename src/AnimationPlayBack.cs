using UnityEngine;

/*
	This class can be attached to any animated object in order to play back its animations
	in the opposite direction.
*/

public class AnimationPlayBack : MonoBehaviour
{
	/// <summary>
	/// A negative speed plays the clip backwards.
	/// </summary>
	[SerializeField] private float speed = -1;
	[SerializeField] private bool start_from_end = true;
	[SerializeField] private string animation_name = "Take 001";

	void Start()
	{
		// Starting at the clip length makes reverse playback cover the whole clip.
		if (start_from_end)
			animation[animation_name].time = animation[animation_name].length;
		animation[animation_name].speed = speed;
		animation.Play(animation_name);
	}
}
