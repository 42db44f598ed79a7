using UnityEngine;

public partial class Character : BaseObj
{
	/// <summary>
	/// Clip numbers of the AnimationControl presets on the character's pictures. A picture starts
	/// with clip 1 (AnimationControl.Start), so a reaction is a later clip.
	/// </summary>
	public enum CharaterAnimState
	{
		WIN = 2,
	}

	/// <summary>
	/// Plays the clip on every AnimationControl of the character's current pictures
	/// (AnimationControl.SetAnimation, 1..8).
	/// </summary>
	public void SetAnimation(int anim_num)
	{
		foreach (AnimationControl ac in GetComponentsInChildren(typeof(AnimationControl)))
		{
			ac.SetAnimation(anim_num);
		}
	}
}
