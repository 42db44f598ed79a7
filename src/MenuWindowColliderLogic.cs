/*
 * Caches this object's MeshRenderer at Start so SetRenderer can show or hide it, logging when the
 * renderer is missing.
 */
using UnityEngine;

public class MenuWindowColliderLogic : MonoBehaviour {
	
	MeshRenderer mr;

	// Use this for initialization
	void Start () {
		mr = gameObject.GetComponent(typeof(MeshRenderer)) as MeshRenderer;	
	}

	public void SetRenderer(bool boobs)
	{
		if(mr != null)
			mr.enabled = boobs;
		print("mr");
		if(mr == null)
		{
			print ("mr not found");
		}
	}
}
