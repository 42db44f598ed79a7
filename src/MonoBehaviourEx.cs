/*
 * Caches the inherited transform, renderer and audio properties into same-named fields during
 * Awake for subclasses.
 */
using UnityEngine;

public class MonoBehaviourEx : MonoBehaviour {	
	[HideInInspector]
	public Transform	transform;
	
	[HideInInspector]
	public Renderer	renderer;
	
	[HideInInspector]
	public AudioSource	audio;
	
	void Awake()
	{
		transform = base.transform;
		renderer = base.renderer;
		audio = base.audio;
	}
}
