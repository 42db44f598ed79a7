/*
 * Switches the renderer between three animated materials: the one it started with, other_mat and
 * over_mat. Each switch also sets the AnimatedTexture's cell count, frame rate and looping. Every
 * setter first caches the AnimatedTexture and the starting material through CheckVar. A setter
 * does nothing if its material is already current; otherwise it assigns the material and restarts
 * the animation. The standard material loops, while the other two play once.
 */
using UnityEngine;

using System;          // Exception
using System.Xml;      // Xml

public class ChangeMaterialInFrozen : MonoBehaviourEx {

	public Material other_mat;
	public int other_mat_total_cells;
	public int other_mat_fps;

	public Material over_mat;
	public int over_mat_total_cells;
	public int over_mat_fps;

	public int standart_mat_total_cells;
	public int standart_mat_fps;

	private Material standart_mat;

	AnimatedTexture anim_tex;

	// 0 - Standart
	// 1 - Second
	// 2 - Over
	int cur_mat_num = 0;  
	
	void Start () 
	{	
	}
	
	void Update () 
	{	
	}

	void CheckVar()
	{
		if(anim_tex == null)
		{
			anim_tex = (AnimatedTexture)GetComponent(typeof(AnimatedTexture));
		}
		
		if(standart_mat == null)
		{
			// Cached on the first CheckVar call, which precedes any swap, so it holds the starting
			// material.
			standart_mat = renderer.material;
		}
	}

	public void SetStandartMaterial()
	{
		CheckVar();

		// cur_mat_num starts at 0, so this does nothing until another material has been set.
		if(cur_mat_num != 0)
		{
			cur_mat_num = 0;
		
			renderer.material = standart_mat;
			anim_tex.loop = true;
			anim_tex.total_cells = standart_mat_total_cells;
			anim_tex.fps = standart_mat_fps;
			
			anim_tex.Play();
		}
	}

	public void SetOtherMaterial()
	{	
		CheckVar();
		
		if(cur_mat_num != 1)
		{
			cur_mat_num = 1;
		
			renderer.material = other_mat;
			anim_tex.loop = false;
			anim_tex.random_flag = false;

			anim_tex.total_cells = other_mat_total_cells;
			anim_tex.fps = other_mat_fps;
			
			anim_tex.Play();
		}
	}

	public void SetOverMaterial()
	{	
		CheckVar();
		
		if(cur_mat_num != 2)
		{
			cur_mat_num = 2;
		
			renderer.material = over_mat;
			anim_tex.loop = false;
			anim_tex.random_flag = false;

			anim_tex.total_cells = over_mat_total_cells;
			anim_tex.fps = over_mat_fps;
			
			anim_tex.Play();
		}
	}

	public bool IsCurrentAnimFinished()
	{
		// anim_tex is filled only by CheckVar, so a setter or GetCurrentAnim must have run before
		// this is called.
		return anim_tex.IsFinished();
	}

	public AnimatedTexture GetCurrentAnim()
	{
		CheckVar();

		return anim_tex;
	}
}
