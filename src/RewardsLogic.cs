/*
 * Reveals reward gems on four poles. CheckGems reads each pole's gem count and recent gain, stores
 * the counts as old, and hands them to Up. Up shows older gems, hides those beyond the count and
 * queues the new ones. Each queued gem appears through an Invoke of EnableTrue and fades in with
 * BonusShowing, and a pole's twentieth gem opens its door. DelayedCombine then asks the four gem
 * groups to combine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardsLogic:MonoBehaviour
{
	
	public GameObject lotki;
	public GameObject[] gem_groups_to_combine;
	public GameObject[] doors;

	bool flag = false;
	RewardsGemLogic	tmp_gem;

	/// <summary>
	/// Gem k of a batch, counting from 0, appears after this value plus
	/// k*counter_increment_speed*new_gem_show_delay seconds. With the defaults that is 2.0, 2.5,
	/// 3.0 s.
	/// </summary>
	float new_gem_show_delay_start = 2.0f;
	float gem_appear_speed = 3f;
	float new_gem_show_delay = 0.5f;
	public float combine_delay = 2.0f;
	public float counter_increment_speed = 1f;

	SoundControl sound_control;



	public GameObject[] gem_explode_effect;
	GameObject gem_fx_tmp;
	ArrayList gem_array_list = new ArrayList();

	Vector3 ui_pos;

	Color bonus_color;
	float bonus_alpha = 0f;

	Transform hide_target;



	int[] gems_per_pole_delta;
	int[] gems_old;
	public void Start()
	{
		GameObject music = GameObject.Find("Music");
		sound_control = music.GetComponent(typeof(SoundControl)) as SoundControl;


	}

	void Up(int[] gem_quantity_on_pole)
	{
		if(lotki == null)
		{
			Debug.Log("Lotki not set");
			return;
		}
		flag = false;

		float add = 0;

		
		RewardsGemLogic rgl;
		RewardsGemLogic[] arr = lotki.GetComponentsInChildren<RewardsGemLogic>();
		for(int i=0;i<arr.Length;i++)
		{
			rgl = arr[i];
			if(rgl.type>4)
			{
				Debug.Log(rgl.type+" type!");
			}
			// type is 1-based and ids count from 1. With 5 gems and a delta of 2, ids 4 and 5 are
			// queued as new, 1 to 3 show at once and 6 upward stay hidden.
			if(rgl.id<(gem_quantity_on_pole[rgl.type-1]+1))
			{
				if(rgl.id>(gem_quantity_on_pole[rgl.type-1]-gems_per_pole_delta[rgl.type-1]))
				{
					tmp_gem = rgl;
					rgl.renderer.enabled = false;
					bool ds = false;
					if(rgl.id==20)
					{
						
						// Only the first time a twentieth gem is reached does its door open after
						// a delay; later runs open it at once in the else branch.
						if(InsertHighScore.GetViewedGemDoor(rgl.type-1)==0)
						{
							ds = true;
							InsertHighScore.SetViewedGemDoor(rgl.type-1,1);
						}
					}

						DelayedEnableTrue(tmp_gem, new_gem_show_delay_start+(add)*new_gem_show_delay, ds);
					
					add+=counter_increment_speed;
						

					
				}
				else
				{
					rgl.renderer.enabled = true;
					if(rgl.id==20)
					{
						if(InsertHighScore.GetViewedGemDoor(rgl.type-1)!=0)
						{
							Debug.Log("I order you to open the door!");
							doors[rgl.type-1].SendMessage("SetState", true);
						}
					}


				}
			}
			else
			{
				rgl.renderer.enabled = false;
			}
			if(!flag)
			{
				flag = true;
			}
		}

		// add now equals the new-gem count times counter_increment_speed, so two new gems give a
		// combine at 2 + 2 + 2 = 6 s by default. flag is true whenever lotki has any gem.
		StartCoroutine(DelayedCombine(new_gem_show_delay_start+combine_delay+add));
	}

	void SpawnGemExplodeEffect(Transform tr, int fx_id)
	{
		if(gem_explode_effect[fx_id]!=null)
		{
			Renderer rend = tr.GetComponentInChildren<Renderer>();
			Vector3 fx_pos = rend.bounds.center;
			
			gem_fx_tmp = Instantiate(gem_explode_effect[fx_id], fx_pos, Quaternion.identity) as GameObject;
			gem_fx_tmp.transform.parent = tr;
		}
	}
	void DelayedEnableTrue(RewardsGemLogic gem, float time, bool to_open_door_or_not_to_open_door)
	{
		gem_array_list.Add(gem);
		Invoke("EnableTrue", time);
		if(to_open_door_or_not_to_open_door)
			StartCoroutine(DelayedOpenDoor(doors[gem.type-1], time+0.2f));
	}
	IEnumerator DelayedOpenDoor(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		go.SendMessage("SetState", true);
		go.SendMessage("P", true);
	}
	void EnableTrue()
	{
		// Each Invoke takes the oldest queued gem. If the rewards window is inactive, it stops all
		// coroutines and drops the queue, so the remaining invokes find it empty and return.
		if(!MegaGUI.rewards_go_.active)
		{
			StopAllCoroutines();
			gem_array_list = new ArrayList();
			return;
		}

		if(gem_array_list.Count == 0)
			return;

		RewardsGemLogic rgl = gem_array_list[0] as RewardsGemLogic;
		gem_array_list.Remove(rgl);
		SpawnGemExplodeEffect(rgl.transform, rgl.type-1);
		sound_control.PlaySound("rewards_new_gem_appear", Vector3.zero, rgl.transform);
		rgl.renderer.enabled = true;

		hide_target = rgl.transform;

		bonus_color = hide_target.renderer.material.GetColor("_Color");
		bonus_alpha = 0f;
		bonus_color.a = bonus_alpha;
		hide_target.renderer.material.SetColor("_Color", bonus_color);
		
		StartCoroutine(BonusShowing(gem_appear_speed));
	}
	/// <summary>
	/// Restarts itself each frame until alpha reaches 1, about a third of a second at speed 3.
	/// Target and colour live in fields, so a new EnableTrue redirects the fade to its own gem.
	/// </summary>
	IEnumerator BonusShowing(float speed)
	{
		bonus_alpha+=speed*Time.deltaTime;
		bonus_color.a = bonus_alpha;
		hide_target.renderer.material.SetColor("_Color", bonus_color);
		yield return new WaitForEndOfFrame();
		if(bonus_alpha<1)
		{
			StartCoroutine(BonusShowing(speed));
		}
	}

	IEnumerator DelayedCombine(float time)
	{

		yield return new WaitForSeconds(time);
		if(flag)
		{
			int i;
			for(i=0;i<4;i++)
			{
				gem_groups_to_combine[i].SendMessage("Combine", true, SendMessageOptions.DontRequireReceiver);	
			}
		}
	}


	void CheckGems()
	{
		int[] gems;
		InsertHighScore.GetGems(out gems);
		InsertHighScore.GetGemDelta(out gems_per_pole_delta);

		InsertHighScore.SetOldGems(gems[0], gems[1], gems[2], gems[3]);
		Up(gems);
	}
}
