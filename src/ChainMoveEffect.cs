/*
 * Moves an effect object along a queue of blocks and explodes each block as the object reaches it.
 * Callers set the start with AddStartPosition and queue blocks with AddPositionForMove. After a
 * pause, Update lerps from start_pos to the head block, explodes it through the Level found on the
 * "Game" object, and starts the next leg from that block's position. Before each later leg, the
 * farthest remaining block is moved to the front. The object destroys itself when the queue is
 * empty or its head block is gone.
 */
using UnityEngine;
using System.Collections.Generic;

using System;          // Exception
using System.Xml;      // Xml


public class ChainMoveEffect : MonoBehaviour {

	List<Block> block_for_destroy;
	float time = 0f;

	Level level;

	[SerializeField]
	float speed = 1f;

	[SerializeField]
	GameObject effect;

	[SerializeField]
	float pause_before_start = 0.5f;

	Vector3 start_pos;

	// Use this for initialization
	void Start () {
		GameObject game_obj = GameObject.Find("Game");
		level = (Level)game_obj.GetComponent(typeof(Level));
	}
	
	// Update is called once per frame
	void Update () 
	{
		pause_before_start -= Level.game_delta_time;
		if(pause_before_start > 0f) return;
		// Pinning the countdown at -1 keeps it from drifting further negative, and the check above
		// stays false from now on.
		pause_before_start = -1f;

		if (block_for_destroy != null && block_for_destroy.Count > 0)
		{	
			if(block_for_destroy[0] == null)
			{
				Destroy(gameObject);
				return;
			}

			// time is the fraction of the current leg. With speed 1 a leg takes one second of game
			// time; with speed 2 it takes half a second.
			time += Level.game_delta_time*speed ;
			transform.position = Vector3.Lerp(start_pos, block_for_destroy[0].transform.position, time);
			// Arrival is handled once time passes 1, which is the frame after Lerp has clamped the
			// object onto the block.
			if(time > 1f)
			{
				time = 0f;

				// The block's position is read before the block is handed to ExplodeBlock, and it
				// becomes the origin of the next leg.
				start_pos = block_for_destroy[0].transform.position;
				level.ExplodeBlock(block_for_destroy[0],false);
				block_for_destroy.Remove(block_for_destroy[0]);

				if(effect != null)
				{	
					GameObject.Instantiate(effect, transform.position, Quaternion.identity);
				}

				if(block_for_destroy.Count == 0)
				{
					Destroy(gameObject);
					return;
				} 
				else
				{
					if(block_for_destroy.Count > 1)
					{	
						int index = 0;
						float dist = 0;

						for(int i = 0;i < block_for_destroy.Count;i++)
						{
							Block b = block_for_destroy[i];

							// Null entries are skipped. Because dist starts at 0, index stays 0 if
							// nothing lies farther than start_pos. For example, with distances 3,
							// 10 and 5, index 1 is swapped to the front.
							if(b != null && (b.transform.position - start_pos).sqrMagnitude > dist)
							{
								dist = (b.transform.position - start_pos).sqrMagnitude;
								index = i;
							}
						}

						if(index != 0)
						{
							Block b = block_for_destroy[0];

							block_for_destroy[0] = block_for_destroy[index];
							block_for_destroy[index] = b;
						}

					}
				}
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void AddPositionForMove(Block _block)
	{
		// Null blocks are ignored. The first accepted block creates the list and resets the leg
		// fraction.
		if(_block == null) return;

		if (block_for_destroy == null) 
		{
			block_for_destroy = new List<Block> ();
			time = 0f;
		}

		block_for_destroy.Add (_block);
	}

	/// <summary>
	/// Sets both the lerp origin and the current position, so the first leg starts exactly where
	/// the effect appears.
	/// </summary>
	public void AddStartPosition(Vector3 _pos)
	{
		start_pos = _pos;
		transform.position = _pos;
	}
}
