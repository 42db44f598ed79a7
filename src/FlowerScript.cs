/*
 * Gives each flower's animation clip a random start time when the flower spawns, so flowers do not
 * sway in unison.
 */
using UnityEngine;

public class FlowerScript : MonoBehaviour {
	
	public int flower_type;
	public string anim_name = "Take 001";

	private void Start()
	{
		// Начальске анимации флоуърс
		if(animation != null && animation.isPlaying && animation[anim_name] != null)
			animation[anim_name].time = Random.Range(0, 100);
		
		// Random.Range with integers yields whole seconds from 0 to 99.
		Animation anim = (Animation)gameObject.GetComponentInChildren(typeof(Animation));		
		if(anim != null && anim[anim_name] != null)
			anim[anim_name].time = Random.Range(0, 100);
	}
}
