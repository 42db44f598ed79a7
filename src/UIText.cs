/*
 * UIControl subclass adding nothing, so it keeps UIControl's Start and Update.
 */
using UnityEngine;

public class UIText:UIControl
{
	public UIText()
	{
	}
	
}
