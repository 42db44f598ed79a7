/*
 * Runs scripted, step-by-step tutorials for pack 1 levels 1, 2 and 7, plus a one-shot fairy tip
 * dialog, by polling game state each frame and advancing tutorial_index when the player does the
 * expected action. Update counts down several flag-and-timer pairs, armed by the WaitAnd helpers,
 * against Level.game_delta_time and runs each delayed action when its timer drops below zero; only
 * the level 2 and 7 dialog starts use named coroutines instead. Arrow markers are instantiated
 * into created_arrow, faded out by ClearArrows, and destroyed in Update once the fade reaches its
 * minimum. Reset must run before start_tutorial is set, because it looks up the Level, rebuilds
 * the arrow list and clears start_tutorial itself.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {

	private Level level;

	/// <summary>
	/// Initial delay in game-time seconds before any tutorial step; Reset copies it into
	/// tutorial_1_pause_cur_time, which Tutorial1, Tutorial2 and Tutorial7 all count down.
	/// </summary>
	private float tutorial_1_pause = 4f;
	/// <summary>
	/// Step counter for the active tutorial's switch; the delayed dialog close in Update also
	/// increments it.
	/// </summary>
	private int tutorial_index;
	
	public GameObject arrow;
	public GameObject arrow_hor;
	/// <summary>
	/// Holds the spawned arrow instances; entries stay in the list while fading and are removed
	/// only by Update or Reset.
	/// </summary>
	private ArrayList created_arrow;
	
	public bool start_tutorial;
	
	/// <summary>
	/// Once set, Update stops running tutorial steps; Reset does not clear it, and only this class
	/// can write it.
	/// </summary>
	private bool dont_have_dialog_error=false;

	private float tutorial_1_pause_cur_time;

	/// <summary>
	/// One-shot request flag consumed by TutorialTips; dialog_number chooses which fairy dialog the
	/// tip shows.
	/// </summary>
	public static  bool tips=false;
	public static int dialog_number;
	private bool fairy_tips_started=false;
	private bool wait_and_start_tips_dialog=false;
	private float wait_time_for_start_fairy_dialog=0;
	/// <summary>
	/// Counts NextPhrase calls made here, so Tutorial1 can tell which phrase is on screen.
	/// </summary>
	private int frase_num=0;
	/// <summary>
	/// Block the current tutorial asks the player to move; null makes Tutorial1 and Tutorial2 look
	/// it up again.
	/// </summary>
	private Block block;

	/// <summary>
	/// Guards HideFairy so the default tutorial branches call it once per ShowFairy.
	/// </summary>
	private bool hide_fairy=false; 
	
	private bool wait_and_next_frase=false;
	private float wait_fraze_time=0;
	
	private bool wait_and_set_arrow_pos=false;
	private Vector3 new_arrow_pos;
	private bool hor_arrow;
	private float wait_time_for_set_arrow=0;
	
	private bool wait_and_clear_arrows=false;
	private float wait_time_for_clear_arrows=0;
	
	private bool wait_and_close_dialog=false;
	private float wait_time=0;
	private bool need_hide_fairy=false;
	
	private bool wait_and_move_fairy=false;
	private float wait_time_for_move_fairy=0;
	private Vector3 pos_for_move_fairy;
	
	private MagicButton magic_button;

	void Start () {
		
		Reset();
	
	}
	
	
	void Update () {
		// While this flag is set every timer freezes, because none of them is decremented.
		if (GameLoop.stop_all_coroutines) return;
		
		if (tips) {
			TutorialTips();
		}
		
		// Example: WaitAndNextFrame(6) sets 6; after six seconds of game time the value goes
		// negative and the phrase advances, but only if the dialogue is still open.
		if (wait_and_next_frase) {
			wait_fraze_time -= Level.game_delta_time;
			if (wait_fraze_time < 0) {
				wait_fraze_time = 0;
				wait_and_next_frase = false;
				if (!GameLoop.stop_all_coroutines)
				if (Level.dialogue_script.CheckStartedDialogue() != DialogueState.isNotStarted) {
					Level.dialogue_script.NextPhrase();
					frase_num++;
				}
			}
		}
		
		if (wait_and_set_arrow_pos) {
			wait_time_for_set_arrow -= Level.game_delta_time;
			if (wait_time_for_set_arrow < 0) {
				wait_time_for_set_arrow = 0;
				wait_and_set_arrow_pos = false;
				if (!GameLoop.stop_all_coroutines)
				ArrowSetPos(new_arrow_pos, hor_arrow);
			}
		}
		
		if (wait_and_move_fairy) {
			wait_time_for_move_fairy -= Level.game_delta_time;
			if (wait_time_for_move_fairy < 0) {
				wait_and_move_fairy = false;
				Level.hero_script.ShowFairy(pos_for_move_fairy);
			}
		}
		
		if (wait_and_clear_arrows) {
			wait_time_for_clear_arrows -= Level.game_delta_time;
			if (wait_time_for_clear_arrows < 0) {
				wait_time_for_clear_arrows = 0;
				wait_and_clear_arrows = false;
				ClearArrows();
			}
		}
		
		// If the player closes a tips dialog early, the fairy is hidden and the pending auto-close
		// is cancelled, so it never increments tutorial_index.
		if (fairy_tips_started) if (Level.dialogue_script.CheckStartedDialogue() == DialogueState.isNotStarted) {
			fairy_tips_started = false;
			
			Level.hero_script.HideFairy();
			
			wait_and_close_dialog = false;
		}
		
		// The auto-close advances tutorial_index by one. In Tutorial2, case 4 moves the index to 5
		// a frame after step 3; five seconds later this close moves it to 6, the default branch
		// that hides the fairy.
		if (wait_and_close_dialog) {
			wait_time -= Level.game_delta_time;
			if (wait_time < 0) {
				Level.dialogue_script.CloseDialogue();
				fairy_tips_started = false;
				if (need_hide_fairy) Level.hero_script.HideFairy();
				need_hide_fairy = false;

				tutorial_index++;
				
				wait_time = 0;
				wait_and_close_dialog = false;
			}
		}
		
		if (wait_and_start_tips_dialog) {
			wait_time_for_start_fairy_dialog -= Level.game_delta_time;
			if (wait_time_for_start_fairy_dialog < 0) {
				wait_and_start_tips_dialog = false;
				if (!GameLoop.stop_all_coroutines)
				TutorialTipsStartFairyDialog();
			}
		}
		
		
		
		
		
		if (start_tutorial)
			if (dont_have_dialog_error == false) {		//если нет ошибки - есть диалог в таблице
				
				
				
				
				
				
				
			if (level.pack_num == 1) {
				UpdateTutorialForPack1();
			}

				// Only arrows whose fade runs downward (maximum above minimum, as ClearArrows
				// arranges) are destroyed, and only once they reach the minimum; the loop runs
				// backward so removals don't skip entries.
				if (created_arrow != null)
				if (created_arrow.Count > 0) {
					for (int i = created_arrow.Count-1; i >= 0; i--) {
						FadeObject script=(FadeObject)((GameObject)created_arrow[i]).GetComponentInChildren(typeof(FadeObject));
						if (script.maximum > script.minimum)
						if (script.IsMinimum()) {
							Destroy((GameObject)created_arrow[i]);
							created_arrow.Remove(created_arrow[i]);
						}
					}
				}
				
				
				
	
			}
	}




	/// <summary>
	/// Waits until no dialog is open, then schedules the dialog for 0.5 s later and an auto-close
	/// with fairy hide at 10 s; clearing tips makes each request fire once.
	/// </summary>
	void TutorialTips() {
		
		{
			
			if (Level.dialogue_script.CheckStartedDialogue() == DialogueState.isNotStarted) {
				WaitAndStartTipsDialog(0.5f);
				WaitAndCloseDialog(10, true);
				
				Level.hero_script.ShowFairy(new Vector3(-70, 0, -100));
				hide_fairy = false;
				
				tips = false;
			}
		
		}
		
		
		
	}
	
	
	
	void WaitAndStartTipsDialog(float _wait_time) {
		wait_and_start_tips_dialog = true;
		wait_time_for_start_fairy_dialog = _wait_time;
	}
	
	/// <summary>
	/// Button text and style are set before the dialogue starts; pack 1 level 3 passes a different
	/// fourth argument from all other levels.
	/// </summary>
	void TutorialTipsStartFairyDialog() {
		Level.dialogue_script.ChangeFairyButtonText("OK");
		Level.dialogue_script.ChangeBubbleButtonStyle("bubbleButton3");
	
		if (level.pack_num == 1 && level.level_num == 3) {
			Level.dialogue_script.StartFairyDialogue(level.pack_num, level.level_num, dialog_number, 2, true, Level.hero_script.GetFairy().transform, new Vector2(0, 0));
		} else {
			Level.dialogue_script.StartFairyDialogue(level.pack_num, level.level_num, dialog_number, 4, true, Level.hero_script.GetFairy().transform, new Vector2(0, 0));
		}
		
		fairy_tips_started = true;
	}
	
	/// <summary>
	/// Levels other than 1, 2 and 7 get no tutorial steps.
	/// </summary>
	void UpdateTutorialForPack1() {
		switch (level.level_num) {
				case 1:
					Tutorial1();
					break;
				case 2:
					Tutorial2();
					break;
				case 7:
					Tutorial7();
					break;
			}
	}
	
	/// <summary>
	/// A pending auto-close is carried out at once but without incrementing tutorial_index, since
	/// the index is zeroed below anyway.
	/// </summary>
	public void Reset() {
		
		
		if (wait_and_close_dialog) {
			Level.dialogue_script.CloseDialogue();
			fairy_tips_started = false;
			if (need_hide_fairy) Level.hero_script.HideFairy();
			wait_and_close_dialog = false;
		}
		
		tips = false;
		wait_and_next_frase=false;
		wait_and_set_arrow_pos=false;
		wait_and_start_tips_dialog=false;
		wait_and_move_fairy=false;
		// Coroutines are started and stopped by name, so these strings must match the IEnumerator
		// method names exactly.
		StopCoroutine("WaitAndStartDialog");
		StopCoroutine("WaitAndStartDialog2");
		
		wait_and_clear_arrows=false;
		
		// Arrows are destroyed immediately here instead of fading out.
		if (created_arrow != null) {
			for (int i = 0; i < created_arrow.Count; i++) {
				Destroy((GameObject)created_arrow[i]);
				created_arrow[i] = null;
			}
			created_arrow.Clear();
		}
		
		tutorial_1_pause_cur_time = tutorial_1_pause;
		created_arrow = new ArrayList();
		
		// The Level reference is refreshed on every reset from the object named "Game".
		GameObject temp_scene = GameObject.Find("Game");
		level = (Level)temp_scene.GetComponent(typeof(Level));
		if (Level.dialogue_script.CheckStartedDialogue() != DialogueState.isNotStarted)
			Level.dialogue_script.CloseDialogue();
			
		tutorial_index=0;
		
		// Mouse input is released here because the tutorials lock it every frame while active.
		Level.disable_mouse_reaction = false;

		block = null;
		
		
		start_tutorial = false;
		
		frase_num = 0;
	}
	
	/// <summary>
	/// After the pause, input is locked and steps run in order: start dialogue; wait for the block
	/// to be selected; wait for it at column 19, row 14; point at the hero; wait for the hero to be
	/// selected; wait for the hero at column 22, row 14; then unlock input once the dialogue is
	/// closed.
	/// </summary>
	void Tutorial1() {
		
		tutorial_1_pause_cur_time -= Level.game_delta_time;
		if (tutorial_1_pause_cur_time > 0) return;
		
		// On first entry the block at column 15, row 13 is looked up; if none is there the error
		// flag ends the tutorial.
		if (block == null) if (tutorial_index == 0) {
			block = level.FindBlock(15, 13, 1);
			tutorial_index = 1;
			if (block == null) {
				dont_have_dialog_error = true;
				return;
			}
		}
		
		// The block becomes usable only after the first delayed phrase, which the six-second timer
		// in Update delivers.
		if (block != null) if (frase_num == 1) {
			block.block_for_tutorial = true;
		}
		
		Level.disable_mouse_reaction = true;
		
		switch (tutorial_index) {
			case 1:
				if (Level.dialogue_script.CheckStartedDialogue() == DialogueState.isNotStarted) {
						
						// A false return means the dialogue could not start, so the block and
						// mouse are released and the error flag stops further steps.
						if (!Level.dialogue_script.StartFairyDialogue(1, 1, 2, 2, false, Level.hero_script.GetFairy().transform, new Vector2(0, 0)))
						{
								dont_have_dialog_error = true;
							block.block_for_tutorial=false;
							Level.disable_mouse_reaction=false;
							return;
						}
						
					
						WaitAndNextFrame(6);
						
						WaitAndSetPosForArrow(6, new Vector3(BaseObj.CalcPosX(15) - 50, 0, BaseObj.CalcPosY(13) - 50), false);
												
						Level.hero_script.ShowFairy(Level.hero_script.transform.position - new Vector3(-20, 0, 65));
						hide_fairy = false;
						
						tutorial_index++;

				}
				break;
				

			case 2:
				if (level.selected_object == block.gameObject) {
					
						block.block_for_tutorial=false;
						
						Level.dialogue_script.NextPhrase();
						frase_num++;

						// If the player acted before the six-second phrase fired, frase_num only
						// reaches 1 here, so a second NextPhrase catches up to the phrase shown
						// otherwise.
						if (frase_num == 1) {			//костылы
							StopAllCoroutines();
							Level.dialogue_script.NextPhrase();
							frase_num++;						
						}
					
						tutorial_index++;
						BackTile temp_tile = level.FindBackTile(19, 14);
						if (temp_tile != null) {
							temp_tile.tile_for_tutorial = true;	
							// Arrow is offset 35 units back on x and z from the target tile.
							ArrowSetPos(new Vector3(temp_tile.position.x - 35, temp_tile.position.y, temp_tile.position.z - 35));
						}
				}
				break;
				
				
			case 3:
				// Polled every frame until the block occupies column 19, row 14.
				if (block.column == 19) if (block.row == 14) {

					Level.dialogue_script.NextPhrase();
					frase_num++;
					
					BackTile temp_tile = level.FindBackTile(19, 14);
					if (temp_tile != null) {
						temp_tile.tile_for_tutorial = false;	
					}
					
					tutorial_index++;
				}
				break;



			// Runs in a single frame: fades old arrows, marks the tile and block at column 22, row
			// 14, and schedules an arrow above the hero after 2 s.
			case 4:
			
				ClearArrows();
			
				BackTile temp_tile2;
				temp_tile2 = level.FindBackTile(22, 14);
				if (temp_tile2 != null) {
					temp_tile2.tile_for_tutorial = true;
				}
				
				block = level.FindBlock(22, 14, 1);
				block.block_for_tutorial = true;

				tutorial_index++;
				
				Vector3 temp_pos2;
				temp_pos2 = new Vector3(Level.hero_script.transform.position.x - 20, Level.hero_script.transform.position.y + 60, Level.hero_script.transform.position.z - 20);
				WaitAndSetPosForArrow(2, temp_pos2, false);
				break;
				
			
			// The hero becomes selectable; selecting it advances the phrase and moves the arrow
			// onto the block.
			case 5:
				Level.hero_script.hero_for_tutorial = true;
				if (level.selected_object == Level.hero_script.gameObject) {
						StopAllCoroutines();
						Level.dialogue_script.NextPhrase();
						frase_num++;
						
						tutorial_index++;
						
						Vector3 temp_pos;
						temp_pos = new Vector3(block.transform.position.x - 45, block.transform.position.y + 45, block.transform.position.z - 45);
						ArrowSetPos(temp_pos);
				}
				break;
				
				
			// Reaching the block's cell closes the dialogue and fades the arrow.
			case 6:
				if (Level.hero_script.column == 22) if (Level.hero_script.row == 14) {
					
						Level.dialogue_script.CloseDialogue();
						ClearArrows();
					
						tutorial_index++;
				}
				break;
				
				
			default:
				if (Level.dialogue_script.CheckStartedDialogue() == DialogueState.isNotStarted) {
					Level.disable_mouse_reaction = false;
					
					if (hide_fairy == false) {
						Level.hero_script.HideFairy();
						hide_fairy = true;
					}
				}
				break;
		}
		

	}
	
	/// <summary>
	/// Each helper arms a single slot; calling it again before it fires replaces both the delay and
	/// the pending value.
	/// </summary>
	void WaitAndNextFrame(float _wait_time) {
		wait_fraze_time = _wait_time;
		wait_and_next_frase = true;
	}
	
	void WaitAndSetPosForArrow(float _wait_time, Vector3 _pos, bool _hor) {
		wait_and_set_arrow_pos = true;
		new_arrow_pos = _pos;
		hor_arrow = _hor;
		wait_time_for_set_arrow = _wait_time;			
	}
	
	void WaitAndClearArrows(float _wait_time) {
		wait_and_clear_arrows = true;
		wait_time_for_clear_arrows = _wait_time;			
	}
	
	void WaitAndCloseDialog(float _wait_time, bool _hide_fairy) {
		wait_and_close_dialog = true;
		wait_time = _wait_time;
		need_hide_fairy = _hide_fairy;
	}
	
	void WaitAndMoveFairy(float _wait_time, Vector3 _pos) {
		wait_and_move_fairy = true;
		wait_time_for_move_fairy = _wait_time;
		pos_for_move_fairy = _pos;			
	}
	
	/// <summary>
	/// WaitForSeconds uses scaled real time rather than game_delta_time; the stop flag is checked
	/// again after the wait.
	/// </summary>
	private IEnumerator WaitAndStartDialog(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		
		if (GameLoop.stop_all_coroutines) yield break;
		
		Tutorial7StartFairyDialog();
	}
	
	/// <summary>
	/// For each FadeObject still fading in (maximum below minimum), the range is swapped to run
	/// from the old minimum down to 0 and replayed, which lets Update recognise and destroy it.
	/// </summary>
	void ClearArrows() {
		
		if (created_arrow==null) return;
		if (created_arrow.Count <= 0) return;
		for (int i = 0; i < created_arrow.Count; i++) {
			FadeObject[] script = (FadeObject[])((GameObject)created_arrow[i]).GetComponentsInChildren(typeof(FadeObject));
			
			for (int k = 0; k < script.Length; k++) {
				FadeObject temp_script = script[k];
				if (temp_script.maximum < temp_script.minimum) {
						temp_script.maximum = temp_script.minimum;
						temp_script.minimum = 0f;
						temp_script.play_automatically = false;
						temp_script.Play();
				}
			}
		}
	}
	
	private IEnumerator WaitAndStartDialog2(float _time) {
		yield return new WaitForSeconds(_time);
		
		if (GameLoop.stop_all_coroutines) yield break;
		
		Tutorial2StartFairyDialog();
	}
	
	void ArrowSetPos(Vector3 pos) {
		
		ArrowSetPos(pos, false);
		
	}

	/// <summary>
	/// Only one arrow is shown at a time: existing arrows start fading before the new one is
	/// created from the horizontal or vertical prefab.
	/// </summary>
	void ArrowSetPos(Vector3 _pos, bool _hor) {
		
		ClearArrows();
		
		GameObject arrow_temp;
		
		if (_hor)
			arrow_temp = (GameObject)Instantiate(arrow_hor, _pos, Quaternion.identity);
		else
			arrow_temp = (GameObject)Instantiate(arrow, _pos, Quaternion.identity);
		
		created_arrow.Add(arrow_temp);
		
	}
	
	
	
	void Tutorial2StartFairyDialog() {
		
		if (!Level.dialogue_script.StartFairyDialogue(1, 2, 3, 4, false, Level.hero_script.GetFairy().transform, new Vector2(0, 0)))
			{
				dont_have_dialog_error = true;
				block.block_for_tutorial=false;
				Level.disable_mouse_reaction=false;
				return;
			}
		
	}
	
	/// <summary>
	/// Input stays locked while tutorial_index is below 5; steps: start dialogue and arrow; wait
	/// for the block to be selected; wait for it at column 16, row 16; close after 5 s; then
	/// unlock.
	/// </summary>
	void Tutorial2() {
		
		if (tutorial_index < 5)
			Level.disable_mouse_reaction = true;
	
		tutorial_1_pause_cur_time -= Level.game_delta_time;
		if (tutorial_1_pause_cur_time > 0) return;
		
		// The lookup also resets the index to 1, restarting the early steps if block is lost.
		if (block == null) if (tutorial_index <= 3) {
			block = level.FindBlock(13, 19, 1);
			tutorial_index = 1;
			if (block == null) {
				dont_have_dialog_error = true;
				return;
			}
		}
		
		if (block != null) if (tutorial_index == 1) {
			block.block_for_tutorial = true;
		}
		
		switch (tutorial_index) {
			case 1:
				if (Level.dialogue_script.CheckStartedDialogue() == DialogueState.isNotStarted) {
					

						// Started by name so Reset can stop it with the same string.
						StartCoroutine("WaitAndStartDialog2", 0.5f);
					
						Level.hero_script.ShowFairy(Level.hero_script.transform.position - new Vector3(180, 0, 80));
						hide_fairy = false;
						
						ArrowSetPos(new Vector3(BaseObj.CalcPosX(13) - 50, 0, BaseObj.CalcPosY(19) - 50));
						
						tutorial_index++;

				}
				break;
				

			case 2:
				if (level.selected_object == block.gameObject) {
						block.block_for_tutorial=false;
						tutorial_index++;
						BackTile temp_tile = level.FindBackTile(16, 16);
						if (temp_tile != null) {
							temp_tile.tile_for_tutorial = true;	
							ArrowSetPos(new Vector3(temp_tile.position.x, temp_tile.position.y + 35, temp_tile.position.z));
						}
				}
				break;
				

			case 3:
				if (block.column == 16) if (block.row == 16) {

					Level.dialogue_script.NextPhrase();
					frase_num++;
					
					BackTile temp_tile = level.FindBackTile(16, 16);
					if (temp_tile != null) {
						temp_tile.tile_for_tutorial = false;	
					}
					
					tutorial_index++;
					
					ClearArrows();
					// Closes after 5 s without hiding the fairy; the close also advances
					// tutorial_index.
					WaitAndCloseDialog(5f, false);					
				}
				break;


			// Passes straight to step 5 on the next frame.
			case 4:
				tutorial_index ++;
				break;
				
				
			case 5:
				Level.disable_mouse_reaction = false;
				break;
				
				
			default:
				if (Level.dialogue_script.CheckStartedDialogue() == DialogueState.isNotStarted) 
				if (hide_fairy == false) {
					Level.hero_script.HideFairy();
					hide_fairy = true;
				}
				break;
		}
		

	}
	
	/// <summary>
	/// The magic button is enabled before the dialogue starts; if the dialogue is missing, input is
	/// unlocked and the error flag ends the tutorial.
	/// </summary>
	void Tutorial7StartFairyDialog() {
		magic_button.enable_in_tutorial = true;

		if (!Level.dialogue_script.StartFairyDialogue(1, 7, 1, 2, false, Level.hero_script.GetFairy().transform, new Vector2(0, 0)))
			{
				dont_have_dialog_error = true;
				Level.disable_mouse_reaction=false;
				return;
			}
		
	}
	
	/// <summary>
	/// Looks up the magic button named "game gift" each frame until found, doing nothing before
	/// then; the gift flag and input lock are held while tutorial_index is below 2.
	/// </summary>
	void Tutorial7() {
		
		if (magic_button == null) {
			magic_button = GameLoop.GetMagicButtonScript("game gift");
			if (magic_button == null) return;
			magic_button.enable_in_tutorial = false;
		}
		
		if (tutorial_index < 2) {
			Level.tutorial_gift = true;
			Level.disable_mouse_reaction = true;
		}
		
		tutorial_1_pause_cur_time -= Level.game_delta_time;
		if (tutorial_1_pause_cur_time > 0) return;
		
		switch (tutorial_index) {
			case 0:
				if (Level.dialogue_script.CheckStartedDialogue() == DialogueState.isNotStarted) {
					
					StartCoroutine("WaitAndStartDialog", 0.5f);
					
					Level.hero_script.ShowFairy(Level.hero_script.transform.position - new Vector3(350, 0, -150));
					
					// Horizontal arrow beside the button after 0.5 s, matching the dialogue's
					// start delay.
					WaitAndSetPosForArrow(0.5f, new Vector3(magic_button.transform.position.x + 30, magic_button.transform.position.y, magic_button.transform.position.z - 30), true);
					
					tutorial_index++;
				}
				break;
				
			
			case 1:
				// Advances once ManaCount falls below 4, then closes the dialogue and hides the
				// fairy 5.5 s later.
				if (magic_button.ManaCount < 4) {
					Level.dialogue_script.NextPhrase();
					WaitAndCloseDialog(5.5f, true);
					
					tutorial_index++;
					
					ClearArrows();
				}
				
				break;

			// Releases input and the gift flag; the later auto-close moves the index to 4, which
			// no case handles.
			case 2:
				tutorial_index ++;
				Level.disable_mouse_reaction = false;
				Level.tutorial_gift = false;
				break;

		}
		

	}
}
