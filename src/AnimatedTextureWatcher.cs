/*
 * On request, sets the AnimatedTexture renderer's main texture to frames[i], and turns itself off
 * at Start when no AnimatedTexture is present.
 */
using UnityEngine;

public class AnimatedTextureWatcher : MonoBehaviour 
{
	private AnimatedTexture anim;
	public Texture[] frames;
	
	void Start () 
	{
		anim = (AnimatedTexture)gameObject.GetComponent(typeof(AnimatedTexture));
		if (anim == null)
			enabled = false;
	}
	
	public void UpdateFrame(int i)
	{
		anim.renderer.material.mainTexture = frames[i];
	}
}
