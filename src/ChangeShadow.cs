/*
 * Shows or hides a shadow by its parent's height and shrinks it as it nears
 * Level.mouse_back_point. Update hides the shadow when dont_render is set or the parent is on the
 * other floor (below 25 is ground, 25 or above is second_floor). It re-enables the shadow only if
 * ShowShadow is set. It then scales the shadow from 1 − scale_coeff at the mouse point up to full
 * size at 300 units or more.
 */
using UnityEngine;

public partial class ChangeShadow : MonoBehaviourEx {

	public Vector3 offset;
	public float scale_coeff;
	public bool second_floor = false;

	Vector3 start_scale;

	public bool dont_render = false;

	bool show_shadow = false;

	public float coeff = 0f;

	void Update () 
	{	
		if(dont_render == false && second_floor == false && transform.parent.transform.position.y < 25f || 
		   dont_render == false && second_floor == true && transform.parent.transform.position.y >= 25f)
		{
			if(show_shadow == true)
			{
				renderer.enabled = true;
			}
		}
		else
		{
			renderer.enabled = false;
		}

		// Уменьшение тени в случае сближения её и мыши
		Vector3 vec = transform.position - Level.mouse_back_point;
		coeff = vec.magnitude;
		if(coeff > 300f)
		{
			coeff = 300f;
		}
		coeff = coeff/300f;
		coeff *= scale_coeff;
		// For example, with scale_coeff 0.5 at distance 150: 150/300 = 0.5, times 0.5 = 0.25, and
		// 1 − 0.5 + 0.25 = 0.75.
		coeff = 1f - scale_coeff + coeff;

		transform.localScale = new Vector3 (start_scale.x * coeff, start_scale.y * coeff, start_scale.z * coeff);
	}

	public bool ShowShadow
	{
		get{return show_shadow;} 
		set
		{
			show_shadow = value;
			gameObject.renderer.enabled = value;
			// Running Update at once lets the floor rules override the enable straight away.
			Update();
		}
	}
}
