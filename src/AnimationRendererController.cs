/*
 * Each frame, hides the renderer while the sibling AnimatedTexture is on its first or last cell
 * and shows it otherwise; with 8 cells, indices 0 and 7 hide it.
 */
using UnityEngine;

public class AnimationRendererController : MonoBehaviourEx
{
	private AnimatedTexture animated_texture;
	void Start () 
	{
		animated_texture = GetComponent<AnimatedTexture>();
	}
	
	void Update()
	{
		if (animated_texture != null)
        {
			if ((animated_texture.GetIndex() == 0 || animated_texture.GetIndex() == animated_texture.total_cells - 1))
				renderer.enabled = false;
			else
				renderer.enabled = true;
		}
	}
}
