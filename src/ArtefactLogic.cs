/*
 * Runs an artefact through a cycle of spawned child prefabs. MAIN waits a random 5 to 10 seconds
 * and moves to STATIC, and STATIC waits for its animation to finish and returns to MAIN. OPEN
 * waits for its animation and then goes to NONE, which records the artefact as found and ends the
 * level. Each ChangeState first stops the pending timer and destroys the previous prefabs. Update
 * also selects the hero when the mouse is over the artefact's cell and a path to it exists, and
 * deselects the hero once the mouse leaves.
 */
using UnityEngine;
using System.Collections;

public class ArtefactLogic:MonoBehaviour
{
	public enum ARTEFACT_STATE
	{
		NONE = 0,
		MAIN = 1,
		STATIC = 2,
		OPEN = 3
	}
	
	[SerializeField] private GameObject artefact_main;
	private GameObject create_artefact_main;
	[SerializeField] private GameObject artefact_static;
	private GameObject create_artefact_static;
	[SerializeField] private GameObject artefact_open;
	private GameObject create_artefact_open;
	
	private Component[] current_animations;
	private bool wait_end_and_next_state;
	
	/// <summary>
	/// The number of times the watched animation must finish before the state moves on; each extra
	/// cycle replays every animation. Both the OPEN and STATIC branches reset it to 1.
	/// </summary>
	private int anim_cicles_count = 1;
	
	private Level level;
	private bool select_girl;
	
	private Block block;
	
	private ARTEFACT_STATE current_state;
	private ARTEFACT_STATE next_state;
	
	void Start() 
	{	
		GameObject go = GameObject.Find("Game");
		level = (Level)go.GetComponent(typeof(Level));
		
		block = GetComponent<Block>();
		
		ChangeState(ARTEFACT_STATE.MAIN);
	}
	
	void Update()
	{
		// The mouse counts as over the artefact when its cell equals the block's cell, and only
		// outside magic mode.
		if (!Level.magic_mode && (level.mouse_point.column == block.column && level.mouse_point.row == block.row))
		{
			if (!Level.disable_mouse_reaction && !Level.paused && level.selected_object == null)
			{
				// Both map entries for this cell are set to 0 only for the CalcPath query and then
				// set to 1, not to any earlier value, whether or not a path was found.
				level.pathfinding_map[block.column, block.row] = 0;
        		level.pathfinding_map_for_hero[block.column, block.row] = 0;
				if (level.CalcPath(out level.path_final_vector, out level.path_final, Level.hero_script.column, Level.hero_script.row, block.column, block.row, false) && level.selected_object == null)
            	{
					// select_girl records that this hover selected the hero, so the else branch
					// deselects the hero only in that case.
					select_girl = true;
					Level.hero_script.OnMouseDown();
				}				
				level.pathfinding_map[block.column, block.row] = 1;
        		level.pathfinding_map_for_hero[block.column, block.row] = 1;
			}
		}
		else if (select_girl)
		{
			Level.hero_script.SetSelectedFalse();
			select_girl = false;
		}
		
		WaitEndAndChangeState();
	}
	
	private void WaitEndAndChangeState()
	{
		// Only the STATIC and OPEN branches set wait_end_and_next_state, so in MAIN the timer
		// coroutine drives the change instead.
		if (current_animations == null || current_animations.Length == 0 || !wait_end_and_next_state)
			return;
		
		// Only the first AnimatedTexture found decides when a cycle ends.
		if ((current_animations[0] as AnimatedTexture).IsFinished())
		{
			anim_cicles_count --;
			if (anim_cicles_count <= 0)
			{
				anim_cicles_count = 1;
				wait_end_and_next_state = false;
				ChangeState(next_state);
			}
			else
			{
				for (int i = 0; i < current_animations.Length; i ++)
					(current_animations[i] as AnimatedTexture).Play();
			}
		}
	}
	
	/// <summary>
	/// Started by name from MAIN so ReleasePrefabs can stop it by name. When
	/// GameLoop.stop_all_coroutines is set, the wait ends without changing state.
	/// </summary>
	IEnumerator WaitTimeAndNextState(float time)
	{
        yield return new WaitForSeconds(time);
		if (!GameLoop.stop_all_coroutines)
			ChangeState(next_state);
	}
			
	public void ChangeState(ARTEFACT_STATE _state)
	{
		// current_state starts at NONE, the enum's zero value, so ChangeState(NONE) before any
		// other state is ignored.
		if (current_state == _state)
			return;
		
		current_state = _state;
		// next_state defaults to the new state; every branch but NONE then overrides it.
		next_state = _state;
		
		ReleasePrefabs();

		switch (_state)
		{
			case ARTEFACT_STATE.MAIN :
				create_artefact_main = (GameObject)Instantiate(artefact_main, transform.position, Quaternion.identity);
				create_artefact_main.transform.parent = transform;
				next_state = ARTEFACT_STATE.STATIC;
				// The float overload of Random.Range includes both ends, so the wait is 5 to 10
				// seconds.
				StartCoroutine("WaitTimeAndNextState", Random.Range(5f, 10f));
				
				break;
			case ARTEFACT_STATE.OPEN :
				create_artefact_open = (GameObject)Instantiate(artefact_open, transform.position, Quaternion.identity);
				create_artefact_open.transform.parent = transform;
				next_state = ARTEFACT_STATE.NONE;
				current_animations = create_artefact_open.GetComponentsInChildren<AnimatedTexture>();
				wait_end_and_next_state = true;
				anim_cicles_count = 1;
				Level.sound_control.PlaySound("take_artefact", transform.position, null);
				break;
			case ARTEFACT_STATE.STATIC :
				create_artefact_static = (GameObject)Instantiate(artefact_static, transform.position, Quaternion.identity);
				create_artefact_static.transform.parent = transform;
				next_state = ARTEFACT_STATE.MAIN;
				current_animations = create_artefact_static.GetComponentsInChildren<AnimatedTexture>();
				wait_end_and_next_state = true;
				anim_cicles_count = 1;
				break;
			
			case ARTEFACT_STATE.NONE :
				create_artefact_main = (GameObject)Instantiate(artefact_main, transform.position, Quaternion.identity);
				create_artefact_main.transform.parent = transform;
				Block block = GetComponent<Block>();
				if (block != null)
				{
					// Object types 144 to 158 map to artefact slots 0 to 14; any other type
					// records nothing, but the level still ends.
					int n = block.object_type - 144;
					if (n >= 0 && n <= 14)
					{
						Level.artefacts[n] = true;
					    InsertHighScore.SetLastFoundArtefact(n);
					}
				}
				
				MegaGUI.entered_from_game_into_artefacts = true;
				level.StartDialog(Level.DilaogLogic.GO_TO_EXIT);
				level.SaveFindingArtefacts();
				Level.end_level = true;
				break;
		}
	}
	
	private void ReleasePrefabs()
	{
		// The string overload only stops coroutines started by name, as MAIN starts this one.
		StopCoroutine("WaitTimeAndNextState");
		if (create_artefact_main != null)
			Destroy(create_artefact_main);
		
		if (create_artefact_open != null)
			Destroy(create_artefact_open);
		
		if (create_artefact_static != null)
			Destroy(create_artefact_static);
	}
}
