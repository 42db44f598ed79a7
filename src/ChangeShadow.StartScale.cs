using UnityEngine;

public partial class ChangeShadow
{
	/// <summary>
	/// Keeps the scale the shadow was made with, before ShowShadow or Update first scales it: that
	/// scale is what Update shrinks toward the mouse. Kept once, since Update changes it afterwards.
	/// </summary>
	void OnEnable ()
	{
		if(start_scale == Vector3.zero)
			start_scale = transform.localScale;
	}
}
