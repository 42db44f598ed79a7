/*
 * Swap(true) puts OnMaterial on the renderer and Swap(false) puts OffMaterial; nothing happens
 * without a renderer.
 */
using UnityEngine;

public class SwapMaterials : MonoBehaviour
{	
	public Material OnMaterial;
	public Material OffMaterial;
	
	void Swap(bool boobs)
	{
		if (renderer)
		{
			if(boobs)
			{
				renderer.material = OnMaterial;
			}
			else
			{
				renderer.material = OffMaterial;
			}
		}
	}
}
