/*
 * Eases the renderer's "_Color" each frame toward green, red, orange or its starting colour, and
 * fades a cross object in or out over it. While MouseOverReaction and mouse_over are both true,
 * PathEnable chooses green with the cross fading out, or red with the cross shown when
 * CrossEnabled is set. Otherwise set_orange, then set_red, picks the colour, and the cross stays
 * only while set_red and CrossEnabled are both set. With neither flag set, the colour returns to
 * the start colour and the component then disables itself. The cross is created as a child on
 * first need and destroyed when its alpha reaches zero.
 */
using UnityEngine;

using System;          // Exception
using System.Xml;      // Xml

public class ChangeBackgroundEmission : MonoBehaviourEx {

	private bool mouse_over_reaction = true;

	public Color emission_green;
	public Color emission_red;
	public Color emission_orange;

	private Color start_color;
	private Color current_color;

	public float green_speed = 5f;
	public float red_speed = 5f;
	public float orange_speed = 5f;

	public float disappear_speed = 5f;

	private bool path_enable = false;

	public bool mouse_over = false;

	public bool set_orange = false;
	public bool set_red = false;

	[SerializeField]
	GameObject cross_for_disabled;	
	GameObject created_cross_for_disabled;
	float cross_speed_appear = 3f;
	float cross_speed_disappear = 3f;
	float cross_alpha = 0f;
	bool cross_enabled = false;
	
	// Use this for initialization
	void Start () 
	{	
		// start_color is read once. It is the rest colour and the target of the idle branch below.
		start_color = renderer.material.GetColor("_Color");
		current_color = start_color;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (mouse_over_reaction == true && mouse_over == true) {

			if (PathEnable == true) {

				// Lerp by delta times speed closes a fixed fraction of the remaining gap each
				// frame. For example, delta 0.02 with speed 5 moves 10% of the way per frame.
				current_color = Color.Lerp (current_color, emission_green, Level.game_delta_time * green_speed);
				CrossDisappear();
			}
			else {
			
				current_color = Color.Lerp (current_color, emission_red, Level.game_delta_time * red_speed);

				if(CrossEnabled == true)
				{
					CrossAppear();
				}
				else
				{
					CrossDisappear();
				}
			}
		} 
		else {

			if(set_red == true && CrossEnabled == true)
			{
				CrossAppear();
			}
			else
			{
				CrossDisappear();
			}

			if(set_orange == true)
			{
				current_color = Color.Lerp (current_color, emission_orange, Level.game_delta_time * orange_speed);
			}
			else if (set_red == true)
			{
				current_color = Color.Lerp (current_color, emission_red, Level.game_delta_time * red_speed);
			}
			else
			{
				current_color = Color.Lerp (current_color, start_color, Level.game_delta_time * disappear_speed);
				// Once the colour equals start_color the component turns itself off, and Update
				// stops running until enabled is set again.
				if (IsStartColor () == true) 
				{
					enabled = false;
				}
			}
		}

		// Written every frame, including the frame that disables the component.
		renderer.material.SetColor("_Color", current_color);
	}

	public bool MouseOverReaction
	{
		get{return mouse_over_reaction;} 
		set{mouse_over_reaction = value;}
	}

	public bool IsStartColor()
	{
		if(current_color == start_color)
		{
			return true;
		}

		return false;
	}

	public bool PathEnable
	{
		get{return path_enable;}
		set{path_enable = value;}
	}

	public bool CrossEnabled
	{
		get{return cross_enabled;}
		set{cross_enabled = value;}
	}

	void CrossAppear()
	{	
		if(created_cross_for_disabled == null)
		{
			// Created at this object's position and parented to it. Alpha restarts at 0 so the new
			// cross fades in.
			created_cross_for_disabled = (GameObject)GameObject.Instantiate(cross_for_disabled, transform.position, Quaternion.identity);			
			created_cross_for_disabled.transform.parent = transform;
			cross_alpha = 0f;
		}

		if(cross_alpha < 1f)
		{
			// Alpha rises by cross_speed_appear per second of game time and is clamped at 1. At 3
			// it reaches full opacity in about a third of a second.
			cross_alpha = cross_alpha + (cross_speed_appear * Level.game_delta_time);
			if(cross_alpha > 1f)
			{
				cross_alpha = 1f;
			}
			MeshRenderer mesh = created_cross_for_disabled.GetComponentInChildren<MeshRenderer>();
			Color new_color = mesh.material.color;
			new_color.a = cross_alpha;
			mesh.material.color = new_color;
		}
	}

	void CrossDisappear()
	{
		if(created_cross_for_disabled == null) return;

		// At zero the instance is destroyed, so the next CrossAppear creates a new one from the
		// prefab.
		cross_alpha = cross_alpha - cross_speed_disappear * Level.game_delta_time;
		if(cross_alpha <= 0f)
		{
			cross_alpha = 0f;
			Destroy(created_cross_for_disabled);
		}
		else
		{
			MeshRenderer mesh = created_cross_for_disabled.GetComponentInChildren<MeshRenderer>();
			Color new_color = mesh.material.color;
			new_color.a = cross_alpha;
			mesh.material.color = new_color;
		}
	}
}
