/*
 * UIControl subclass whose empty Start and Update stand in for UIControl's.
 */
using UnityEngine;

public class UIPicture:UIControl
{
	public UIPicture(){}
	
	void Start()
	{
	}
	
	void Update()
	{
	}
}
