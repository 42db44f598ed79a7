/*
 * Draws a route from the selected object's cell to the cursor cell as a chain of start, line, turn
 * and arrow prefabs, and places a preview of the showing object at the route's end. Update
 * compares the inherited column/row and the selected object's cell with cached values, and
 * rebuilds the route from Level.CalcPath only when one of them changes. DeleteWay hands the old
 * pieces to delete_way_list, where Update fades them out with staggered delays before destroying
 * them. At the arrow cell, neighbouring blocks are faded and their colliders turned off;
 * TransparencyBlocksClear restores them. CreateClone leaves a fading copy behind when the preview
 * moves or the route is lost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShowWay : BaseObj
{
	[SerializeField]
	GameObject way_start;
	[SerializeField]
	GameObject way_line;
	[SerializeField]
	GameObject way_turn;
	[SerializeField]
	GameObject way_arrow;
	/// <summary>
	/// Looked up in Start from the "Game" object and used by every other method, so Update relies
	/// on Start having run first.
	/// </summary>
	Level level;

	/// <summary>
	/// Fade components of the pieces currently drawn, in path order; the index of each entry sets
	/// its fade delay and speed when the route disappears.
	/// </summary>
	List<FadeObject> way_list;
	/// <summary>
	/// Pieces taken over from way_list by DeleteWay; each is faded to zero and then its parent
	/// object is destroyed in Update.
	/// </summary>
	List<FadeObject> delete_way_list;
	/// <summary>
	/// Filled by CalcPath; the cells of the route, not counting the start cell, which is taken from
	/// the selected object.
	/// </summary>
	List<POINT> path_final;
	List<Vector2> path_final_vector;

	/// <summary>
	/// Cursor cell the route was last built for; setting it to -1 forces a rebuild on the next
	/// frame.
	/// </summary>
	int last_column = -1, last_row = -1;
	/// <summary>
	/// Selected object's cell at the last build, or -1/-1 when nothing was selected; a change here
	/// also forces a rebuild.
	/// </summary>
	int last_selected_block_column = -1, last_selected_block_row = -1;
	
	/// <summary>
	/// Used in the speed formula below: fade_speed * ((Count - i - 1) / (Count - 1) +
	/// fade_speed_coeff).
	/// </summary>
	public float fade_speed = 6f;
	public float fade_delay_before_start = 0.1f;
	public float fade_speed_coeff = 0.5f;

	/// <summary>
	/// When set while route building is paused, the route fades out piece by piece instead of being
	/// dropped at once; DeleteWay clears it.
	/// </summary>
	public bool disappear_way;
	/// <summary>
	/// Marks that the gradual fade for disappear_way has been started, so later frames only poll
	/// whether it has finished.
	/// </summary>
	bool play_disappear;

	/// <summary>
	/// While true, the route is not rebuilt; DeleteWay resets it to false.
	/// </summary>
	public bool move_block;

	/// <summary>
	/// Blocks currently faded toward block_transparency_in_level with colliders off; emptied by
	/// TransparencyBlocksClear.
	/// </summary>
	List<Block> transparency_blocks;
	/// <summary>
	/// Set when the hero was made transparent, so TransparencyBlocksClear knows to undo it.
	/// </summary>
	bool transparency_hero;

	[SerializeField]
	float block_transparency_in_level = 0.3f;
	[SerializeField]
	float block_transparency_speed_disappear = 5f;
	[SerializeField]
	float block_transparency_speed_appear = 2f;
	[SerializeField]
	float block_transparency_start_delay = 0.3f;
	/// <summary>
	/// Passed to the hero and to CheckEndAndSetMinMaxSpeed when transparency is restored.
	/// </summary>
	float begin_transparency_speed = 9f;
	
	/// <summary>
	/// Whether the last route search succeeded; read by CheckPath and WaitAndShowObject and decides
	/// whether a clone is left behind.
	/// </summary>
	bool path_found;

	/// <summary>
	/// Set when the hero's route ends at a character; while it is set, Update sets the cursor ID on
	/// every frame.
	/// </summary>
	bool speak_cursor;

	/// <summary>
	/// Selection that the preview was last shown for; a change hides the preview for the delay in
	/// WaitAndShowObject.
	/// </summary>
	GameObject last_selected_object;
	/// <summary>
	/// False between a selection change and the end of WaitAndShowObject; it keeps the preview
	/// hidden and blocks CreateClone.
	/// </summary>
	bool can_show_object;

	// Use this for initialization
	void Start ()
	{
		// The lists are created here, which is why Reset checks way_list and transparency_blocks
		// for null before using them.
		way_list = new List<FadeObject>();
		delete_way_list = new List<FadeObject>();
		GameObject go = GameObject.Find("Game");
		level = (Level)go.GetComponent(typeof(Level));
		
		transparency_blocks = new List<Block>();
	}

	// Update is called once per frame
	void Update ()
	{
		// удаляем блоки с разной скоростью
		if(delete_way_list.Count > 0){
			// Goes backwards so removing entry i does not shift entries that have not yet been
			// visited.
			for(int i = delete_way_list.Count - 1; i >= 0; i--){
				FadeObject fo = delete_way_list[i];
				// A minimum other than 0 marks a piece that has not started fading. The first pass
				// sets the minimum to 0 and starts the fade, and later passes only wait for
				// IsMinimum.
				if(fo.minimum != 0f){
					fo.minimum = 0f;
					fo.maximum = fo.CurrentAlpha;
					fo.delay_before_start = i*fade_delay_before_start;
					// Example with 3 pieces, fade_speed 6 and coeff 0.5: i=0 gives 6*(1+0.5)=9,
					// i=1 gives 6*(0.5+0.5)=6, i=2 gives 6*0.5=3, with delays 0, 0.1 and 0.2.
					// Pieces near the start fade sooner and faster.
					fo.speed = fade_speed * ((float)(delete_way_list.Count - i - 1)/(float)(delete_way_list.Count - 1) + fade_speed_coeff)	;
					fo.Play();
				}
				else{
					if(fo.IsMinimum()){
						// The FadeObject sits below the instantiated prefab, so destroying its
						// parent removes the whole piece.
						Destroy(delete_way_list[i].transform.parent.gameObject);
						delete_way_list.Remove(delete_way_list[i]);
					}
				}
			}
		}

		// In magic mode no route is shown; it is cleared on every frame.
		if(Level.magic_mode){
			DeleteWay();
		}
		else{
			// выбораем блоки после окончания перемещения и когда сълектор на поле,
			// если выбираем блоки, которые перемещаем, то выделение не появляется
			if(level.moving_object == null && !move_block){
				if(speak_cursor){
					Level.mouse_cursor.CursorID = 6;
				}
				// A negative column means the cursor is off the field. Resetting last_column makes
				// the route rebuild when the cursor comes back.
				if(column < 0){
					DeleteWay();
					last_column = -1;
					return;
				}
				POINT hero_point = new POINT();
				// предыдущая позиция героя
				if(level.selected_object != null){
					hero_point = ((BaseObj)level.selected_object.GetComponent(typeof(BaseObj))).GetPoint();
				}
				else{
					last_selected_object = null;
					hero_point.column = -1;
					hero_point.row = -1;
				}
				// The selected object moved or the selection changed, so the old route is dropped
				// and the rebuild is forced.
				if(hero_point.column != last_selected_block_column || hero_point.row != last_selected_block_row){
					last_selected_block_column = hero_point.column;
					last_selected_block_row = hero_point.row;
					last_column = -1;
					last_row = -1;
					DeleteWay();
				}
				
				// The route is rebuilt only when the cursor cell changes, so pieces are not
				// created again on every frame.
				if(last_column != column || last_row != row){
					DeleteWay();
					// Needs a valid selected cell; with no selection the route stays empty.
					if(hero_point.column >= 0 && hero_point.row >= 0){
						Character ch = level.FindCharacter(new POINT(column, row), true);
						Block bl = level.FindBlock(column, row, 1);
						if(level.type_showing_object == CHARACTER_HERO){
							// For the hero, the target cell's entry in pathfinding_map_for_hero is
							// changed only for this search; the same test near the end of this
							// block sets it back to 1 after CalcPath has run.
							if(ch != null || bl != null && (bl.block_type == DOOR || IsArtefact(bl.block_type))){
								// убираем данный блок из пути для героя
								level.pathfinding_map_for_hero[column, row] = 0;
							}
						}
						speak_cursor = false;
						bool selected = false;
							// The cursor is on the selected object's own cell: no route is drawn,
							// and CheckPath reports true for this case.
							if(hero_point.column == column && hero_point.row == row){
								selected = true;
							}
							if(selected == false && column != -1
							   && level.CalcPath(out path_final_vector, out path_final, hero_point.column, hero_point.row, column, row)){
								if(level.type_showing_object == CHARACTER_HERO && ch != null){
									speak_cursor = true;
								}
								// Only the POINT list is used below; the vector output is
								// discarded.
								path_final_vector.Clear();
								// For each cell, a piece is chosen from the direction to the
								// previous cell and the direction to the next cell. Example: hero
								// at (2,5), path (2,4),(3,4). At i=0, the incoming code is 1 and
								// the next code is 4, so the start piece gets (270,90,0). At i=1,
								// the cell is last, so an arrow gets incoming code 3, which is
								// (270,270,0).
								for(int i = 0; i < path_final.Count; i++){
									POINT current_point = path_final[i];
									POINT prev_point = new POINT();
									POINT next_point = new POINT();
									// An arrow ends the drawn route and the loop breaks there. It
									// is used for the last cell, for a door cell, and, for the
									// hero, for a cell whose next cell holds a character or
									// artefact.
									bool change_with_arrow = false;
									if(i > 0){
										prev_point = path_final[i-1];
									}
									else{
										prev_point = hero_point;
									}
									if(i < path_final.Count - 1){
										next_point = path_final[i+1];
									}
									else{
										// The last cell has no next cell, so next_point stays
										// default and only the arrow uses this cell.
										change_with_arrow = true;
									}
									if(level.type_showing_object == CHARACTER_HERO && level.CheckDoor(current_point)){
										change_with_arrow = true;
									}
									if(level.type_showing_object == CHARACTER_HERO && change_with_arrow == false){
										if(level.CheckCharacters(next_point) || level.CheckArtefact(next_point)){
											change_with_arrow = true;
										}
									}
	
									// Codes compare the current cell with the other one: 1 means
									// the current row is lower, 2 higher, 3 means the current
									// column is higher, 4 lower, and 0 means the cells are not
									// straight neighbours. A straight run gives the pair {1,2} or
									// {3,4}; a turn mixes one code from each pair.
									int way_line_direct = 0;
									if(current_point.column == prev_point.column && current_point.row < prev_point.row){
										way_line_direct = 1;
										// выбранный объект сверху
									}
									if(current_point.column == prev_point.column && current_point.row > prev_point.row){
										way_line_direct = 2;
										// выбранный объект снизу
									}
									if(current_point.column > prev_point.column && current_point.row == prev_point.row){
										way_line_direct = 3;
										// выбранный объект слева
									}
									if(current_point.column < prev_point.column && current_point.row == prev_point.row){
										way_line_direct = 4;
										// выбранный объект справа
									}
									
									int next_point_direct = 0;
									if(change_with_arrow == false){
										if(current_point.column == next_point.column && current_point.row < next_point.row){
											next_point_direct = 1;
											// выбранный объект сверху
										}
										if(current_point.column == next_point.column && current_point.row > next_point.row){
											next_point_direct = 2;
											// выбранный объект снизу
										}
										if(current_point.column > next_point.column && current_point.row == next_point.row){
											next_point_direct = 3;
											// выбранный объект слева
										}
										if(current_point.column < next_point.column && current_point.row == next_point.row){
											next_point_direct = 4;
											// выбранный объект справа
										}
									}
									// The first cell gets a start piece facing the next cell. If
									// the first cell itself needs an arrow, no piece is placed
									// here and the loop goes on.
									if(i == 0){
										if(change_with_arrow == false){
											GameObject go = (GameObject)Instantiate(way_start, new Vector3(CalcPosX(current_point.column), 0, CalcPosY(current_point.row)), Quaternion.identity);
	
											if(next_point_direct == 2){
												go.transform.Rotate(new Vector3(270, 180, 0));	
											}
											if(next_point_direct == 3){
												go.transform.Rotate(new Vector3(270, 270, 0));	
											}
											if(next_point_direct == 4){
												go.transform.Rotate(new Vector3(270, 90, 0));	
											}
											if(next_point_direct == 1){
												go.transform.Rotate(new Vector3(270, 0, 0));	
											}
											way_list.Add(go.GetComponentInChildren(typeof(FadeObject)) as FadeObject);
										}
									}
									else{
										if(change_with_arrow){
											// The arrow faces the incoming direction, using the
											// same rotation for each code as the start piece.
											GameObject go = (GameObject)Instantiate(way_arrow, new Vector3(CalcPosX(current_point.column), 0, CalcPosY(current_point.row)), Quaternion.identity);
												
											if(way_line_direct == 1){
												go.transform.Rotate(new Vector3(270, 0, 0));
											}
											if(way_line_direct == 2){
												go.transform.Rotate(new Vector3(270, 180, 0));
											}
											if(way_line_direct == 3){
												go.transform.Rotate(new Vector3(270, 270, 0));
											}
											if(way_line_direct == 4){
												go.transform.Rotate(new Vector3(270, 90, 0));
											}
											way_list.Add(go.GetComponentInChildren(typeof(FadeObject)) as FadeObject);

											if(level.showing_object != null){
												Component[] list = level.showing_object.GetComponentsInChildren(typeof(MeshRenderer));
												// When the selection changed since the last preview,
												// the preview is hidden and WaitAndShowObject
												// reveals it after 0.3 s. Otherwise it is shown once
												// that delay has passed.
												if(last_selected_object != level.selected_object){
													can_show_object = false;
													StartCoroutine("WaitAndShowObject", 0.3f);
													last_selected_object = level.selected_object;
													// скрываем предыдущий объект
													for(int j = 0; j < list.Length; j++){
														MeshRenderer mr = (MeshRenderer)list[j];
														mr.enabled = false;
													}
												}
												else if(can_show_object){
													// показываем объект
													for(int j = 0; j < list.Length; j++){
														MeshRenderer mr = (MeshRenderer)list[j];
														mr.enabled = true;
													}
												}
												if(level.showing_object.transform != null){
													// The preview is about to move; CreateClone leaves a
													// fading copy at the old place if the preview is
													// still fading in.
													if(path_found && can_show_object){
														CreateClone();
													}
													level.showing_object.transform.position = new Vector3(CalcPosX(current_point.column), 0, CalcPosY(current_point.row));
  													
													// включаем анимацию и прозрачность у показываемого объекта
													Component[] fade_objects = level.showing_object.GetComponentsInChildren(typeof(FadeObject));
													foreach(FadeObject fade_object in fade_objects){
														if(fade_object != null){
															// Restarts the preview's fade from its maximum
															// alpha, each time it moves to a new cell.
															fade_object.CurrentAlpha = fade_object.maximum;
															fade_object.Play();
														}
													}
													Component[] list1 = level.showing_object.GetComponentsInChildren<AnimationControl>();
													foreach (AnimationControl ac in list1){
														ac.SetAnimation(1);
														ac.reset_pause_before_start = true;
													}
													Component[] list2 = level.showing_object.GetComponentsInChildren<AnimatedTexture>();
													foreach (AnimatedTexture at in list2){
														at.paused_before_start = 0.5f;
														at.Play();
													}
												}
												
												// клетки с блоком позади объекта должны прозрачнее
												TransparencyBlocksClear();
 
												// First cell of the route; only blocks found with
												// third argument 1 are compared with it.
												POINT first_point = path_final[0];
												
												// блок с края не делаем прозрачнее
												Block bl_tr = level.FindBlock(current_point.column + 1, current_point.row + 1, 1);
												if(bl_tr != null){
													if(current_point.column + 1 != first_point.column || current_point.row + 1 != first_point.row){
														transparency_blocks.Add(bl_tr);
													}
												}
												bl_tr = level.FindBlock(current_point.column + 1, current_point.row, 1);
												if(bl_tr != null){
													if(current_point.column + 1 != first_point.column|| current_point.row != first_point.row){
														transparency_blocks.Add(bl_tr);
													}
												}
												bl_tr = level.FindBlock(current_point.column, current_point.row + 1, 1);
												if(bl_tr != null){
													if(current_point.column != first_point.column || current_point.row + 1 != first_point.row){
														transparency_blocks.Add(bl_tr);
													}
												}
												bl_tr = level.FindBlock(current_point.column + 1, current_point.row + 1, 2);
												if(bl_tr != null){
													transparency_blocks.Add(bl_tr);
												}
												bl_tr = level.FindBlock(current_point.column + 1, current_point.row, 2);
												if(bl_tr != null){
													transparency_blocks.Add(bl_tr);
												}
												bl_tr = level.FindBlock(current_point.column, current_point.row + 1, 2);
												if(bl_tr != null){
													transparency_blocks.Add(bl_tr);
												}
												bl_tr = level.FindBlock(current_point.column + 1, current_point.row + 1, 3);
												if(bl_tr != null){
													transparency_blocks.Add(bl_tr);
												}
												bl_tr = level.FindBlock(current_point.column + 1, current_point.row, 3);
												if(bl_tr != null){
													transparency_blocks.Add(bl_tr);
												}
												bl_tr = level.FindBlock(current_point.column, current_point.row + 1, 3);
												if(bl_tr != null){
													transparency_blocks.Add(bl_tr);
												}

												// Blocks with a moving_object or with fade_block set
												// keep their alpha. Colliders of blocks without a
												// moving_object stay off until
												// TransparencyBlocksClear.
												for(int k = 0; k < transparency_blocks.Count; k++){
													bl_tr = transparency_blocks[k];
													if(bl_tr.moving_object == null){
														Component[] components = bl_tr.GetComponentsInChildren<FadeObject>();
														foreach(FadeObject fade_object in components){
															if(fade_object != null && bl_tr.fade_block == false){
																fade_object.maximum = fade_object.CurrentAlpha;
																fade_object.minimum = block_transparency_in_level;
																fade_object.speed = block_transparency_speed_disappear;
																fade_object.delay_before_start = block_transparency_start_delay;
																fade_object.Play();
															}
														}
														if(bl_tr.collider != null){
															bl_tr.collider.active = false;
														}
													}
												}
												// Only the diagonal cell (column+1, row+1) is
												// checked for the hero, not the two side cells.
												if(Level.hero_script.column == current_point.column + 1 && Level.hero_script.row == current_point.row + 1){
													transparency_hero = true;
													Level.hero_script.SetTransparencyHero(true, block_transparency_in_level, block_transparency_speed_appear, block_transparency_speed_disappear, begin_transparency_speed);
												}
												// Skipped when type_showing_object is 255; outside
												// magic mode, DeleteWay calls ClearBackExplodes.
												if(level.type_showing_object != 255){
													level.CheckBackgroundForExplode(current_point.column, current_point.row, level.type_showing_object);
												}
											}
											// Nothing after the first arrow is drawn, so the route
											// stops at the first door, character or artefact.
											break;
										}
										// горизонтальная линия
										if(way_line_direct == 1 && next_point_direct == 2 || way_line_direct == 2 && next_point_direct == 1){
											GameObject go = (GameObject)Instantiate(way_line, new Vector3(CalcPosX(current_point.column), 0, CalcPosY(current_point.row)), Quaternion.identity);
											go.transform.Rotate(new Vector3(270, 0, 0));
											way_list.Add(go.GetComponentInChildren(typeof(FadeObject)) as FadeObject);

										}
										// вертикальная линия
										if(way_line_direct == 3 && next_point_direct == 4 || way_line_direct == 4 && next_point_direct == 3){
											GameObject go = (GameObject)Instantiate(way_line, new Vector3(CalcPosX(current_point.column), 0, CalcPosY(current_point.row)), Quaternion.identity);
											go.transform.Rotate(new Vector3(270, 90, 0));
											way_list.Add(go.GetComponentInChildren(typeof(FadeObject)) as FadeObject);
											
										}
										// правый верхний угол
										if(way_line_direct == 1 && next_point_direct == 3 || way_line_direct == 3 && next_point_direct == 1){
											GameObject go = (GameObject)Instantiate(way_turn, new Vector3(CalcPosX(current_point.column), 0, CalcPosY(current_point.row)), Quaternion.identity);
											go.transform.Rotate(new Vector3(270, 0, 0));
											way_list.Add(go.GetComponentInChildren(typeof(FadeObject)) as FadeObject);
											
										}
										// левый верхний угол
										if(way_line_direct == 2 && next_point_direct == 3 || way_line_direct == 3 && next_point_direct == 2){
											GameObject go = (GameObject)Instantiate(way_turn, new Vector3(CalcPosX(current_point.column), 0, CalcPosY(current_point.row)), Quaternion.identity);
											go.transform.Rotate(new Vector3(270, 270, 0));
											way_list.Add(go.GetComponentInChildren(typeof(FadeObject)) as FadeObject);
											
										}
										// левый нижний угол
										if(way_line_direct == 1 && next_point_direct == 4 || way_line_direct == 4 && next_point_direct == 1){
											GameObject go = (GameObject)Instantiate(way_turn, new Vector3(CalcPosX(current_point.column), 0, CalcPosY(current_point.row)), Quaternion.identity);
											go.transform.Rotate(new Vector3(270, 90, 0));
											way_list.Add(go.GetComponentInChildren(typeof(FadeObject)) as FadeObject);
											
										}
										// правый нижний угол
										if(way_line_direct == 2 && next_point_direct == 4 || way_line_direct == 4 && next_point_direct == 2){
											GameObject go = (GameObject)Instantiate(way_turn, new Vector3(CalcPosX(current_point.column), 0, CalcPosY(current_point.row)), Quaternion.identity);
											go.transform.Rotate(new Vector3(270, 180, 0));
											way_list.Add(go.GetComponentInChildren(typeof(FadeObject)) as FadeObject);
											
										}
									}
								}
								path_found = true;
							}
							else{
								// The search failed: a clone is left if a route was shown, the
								// preview is hidden and faded blocks are restored.
								if(path_found == true){
									CreateClone();
								}
								path_found = false;
								if(level.showing_object != null){
									Component[] list1 = level.showing_object.GetComponentsInChildren(typeof(MeshRenderer));
									foreach (MeshRenderer mr in list1){
										mr.enabled = false;
									}
									// возвращаем прозрачные блоки в нормальное состояние
									TransparencyBlocksClear();
								}
							}
						if(level.type_showing_object == CHARACTER_HERO){
							if(ch != null || bl != null && (bl.block_type == DOOR || IsArtefact(bl.block_type))){
								// возвращаем блок снова в путь для героя
								level.pathfinding_map_for_hero[column, row] = 1;
							}
						}
					}
					// Cached even when no route was found, so a failed search is not repeated
					// until the cursor moves.
					last_column = column;
					last_row = row;
				}                                                                     
			}
			else{
				// Reached while a moving object exists or move_block is set.
				if (disappear_way)
				{
					bool all_disappear = true;
					// заставляем исчезнуть блоки пути
	 				for(int i = 0; i < way_list.Count; i++){
						FadeObject fo = way_list[i];
						if(play_disappear == false){
							fo.minimum = 0f;
							fo.maximum = fo.CurrentAlpha;
							fo.delay_before_start = i*fade_delay_before_start;
							fo.speed = fade_speed * ((float)(way_list.Count - i - 1)/(float)(way_list.Count - 1) + fade_speed_coeff)	;
							fo.Play();
							all_disappear = false;
						}
						else{
							if(fo.IsMinimum() == false){
								all_disappear = false;
							}
						}
					}
					if(all_disappear)
					{
						// The pieces are already at minimum 0, so in delete_way_list they skip the
						// fade setup and are destroyed once IsMinimum holds.
						DeleteWay();
					}
					else{
						play_disappear = true;
					}
				}
				else{
					DeleteWay();
				}
			}
		}
	}

	/// <summary>
	/// Started by name, so Reset can stop it with StopCoroutine. Renderers are enabled only if a
	/// route exists when the wait ends; the fade and animations are restarted whenever a preview
	/// object exists.
	/// </summary>
	IEnumerator WaitAndShowObject(float _time)
	{
		yield return new WaitForSeconds(_time);
		can_show_object = true;
		if(level.showing_object != null && path_found){
			Component[] list = level.showing_object.GetComponentsInChildren(typeof(MeshRenderer));
			// показываем объект
			for(int j = 0; j < list.Length; j++){
				MeshRenderer mr = (MeshRenderer)list[j];
				mr.enabled = true;
			}
		}
		if(level.showing_object != null){
			// включаем анимацию и прозрачность у показываемого объекта
			Component[] fade_objects = level.showing_object.GetComponentsInChildren(typeof(FadeObject));
			foreach(FadeObject fade_object in fade_objects){
				if(fade_object != null){
					fade_object.CurrentAlpha = fade_object.maximum;
					fade_object.Play();
				}
			}
			Component[] list1 = level.showing_object.GetComponentsInChildren<AnimationControl>();
			foreach (AnimationControl ac in list1){
				ac.SetAnimation(1);
				ac.reset_pause_before_start = true;
			}
			Component[] list2 = level.showing_object.GetComponentsInChildren<AnimatedTexture>();
			foreach (AnimatedTexture at in list2){
				at.paused_before_start = 0.5f;
				at.Play();
			}
		}
	}
	
	/// <summary>
	/// True when the cursor is on the selected object's own cell; otherwise it returns the result
	/// of the last route search.
	/// </summary>
	public bool CheckPath(){
		if(level.selected_object != null){
			POINT hero_point = ((BaseObj)level.selected_object.GetComponent(typeof(BaseObj))).GetPoint();
			if(hero_point.column == column && hero_point.row == row){
				return true;
			}
		}
		return path_found;
	}
	
	/// <summary>
	/// Leaves a copy of the preview at its current place that fades to zero and removes itself
	/// through destroy_parent_after_fade.
	/// </summary>
	void CreateClone(){
		if(level.showing_object == null || Level.disable_mouse_reaction == true){
			return;
		}
		if(level.selected_object != null){
			POINT hero_point = ((BaseObj)level.selected_object.GetComponent(typeof(BaseObj))).GetPoint();
			if(hero_point.column == column && hero_point.row == row){
				return;
			}
		}
		// если объект уже в процессе затухания, второй клонировать не будем
		FadeObject sh_fade = (FadeObject)level.showing_object.GetComponentInChildren(typeof(FadeObject));
		// Alpha is read from the first FadeObject found; a clone is made only while that alpha
		// differs from its maximum.
		if(sh_fade.CurrentAlpha == sh_fade.maximum){
			return;
		}
		GameObject go = (GameObject)Instantiate(level.showing_object);
		Component[] fade_objects = go.GetComponentsInChildren(typeof(FadeObject));
		foreach(FadeObject fade_object in fade_objects){
			if(fade_object != null){
				fade_object.play_automatically = true;
				fade_object.minimum = 0f;
				// Each clone fade starts from the preview's current alpha, so the copy does not
				// flash brighter before fading.
				fade_object.maximum = sh_fade.CurrentAlpha;
				fade_object.delay_before_start = 0;
				fade_object.speed = fade_speed * fade_speed_coeff;
				fade_object.destroy_parent_after_fade = true;
				fade_object.Play();
			}
		}
		FadeScale fs = (FadeScale)go.GetComponentInChildren(typeof(FadeScale));
		Component[] AnimatedTextures = go.GetComponentsInChildren<AnimatedTexture>();
		AnimatedTexture at_step_0 = level.showing_object.GetComponentInChildren<AnimatedTexture>();
		// With a FadeScale and the preview on animation 2, the clone carries on forward from the
		// preview's frame and scales. Otherwise animation 1 runs in reverse from the preview's
		// frame, capped at 5. Example: frame 8 starts at 5, and frame 3 starts at 3.
		if(fs != null){
			AnimationControl ac_show = level.showing_object.GetComponentInChildren<AnimationControl>();
			if(ac_show != null && ac_show.GetAnimationNum() == 2){
				Component[] list1 = go.GetComponentsInChildren<AnimationControl>();
				foreach (AnimationControl ac in list1){
					ac.SetAnimation(2);
					ac.auto_change_animation = false;
				}
				foreach (AnimatedTexture at in AnimatedTextures){
					at.Frame = (int)at_step_0.Frame;
					at.paused_before_start = 0f;
					at.Play(false, true);
				}
				fs.play_automatically = true;
				fs.Play();
			}
			else{
				Component[] list1 = go.GetComponentsInChildren<AnimationControl>();
				foreach (AnimationControl ac in list1){
					ac.SetAnimation(1);
					ac.auto_change_animation = false;
				}
				foreach (AnimatedTexture at in AnimatedTextures){
					if(at_step_0.Frame > 5){
						at.Frame = 5;	
					}
					else{
						at.Frame = (int)at_step_0.Frame;
					}
					at.reverse = true;
					at.paused_before_start = 0f;
					at.Play(false, false);
				}
			}
		}
		else{
			foreach (AnimatedTexture at in AnimatedTextures){
				if(at_step_0.Frame > 5){
					at.Frame = 5;	
				}
				else{
					at.Frame = (int)at_step_0.Frame;
				}
				at.reverse = true;
				at.paused_before_start = 0f;
				at.Play(false, false);
			}
		}
		// Renderers are enabled because the preview being copied may have them turned off.
		Component[] list = go.GetComponentsInChildren(typeof(MeshRenderer));
		foreach (MeshRenderer mr in list){
			mr.enabled = true;
		}
	}
	
	/// <summary>
	/// Fades each stored block back toward alpha 1 at the appear speed and turns its collider back
	/// on. Destroyed blocks compare equal to null and are skipped. The list is then emptied and the
	/// hero's transparency is undone if it was set.
	/// </summary>
	public void TransparencyBlocksClear(){
		foreach(Block bl_tr in transparency_blocks){
			if(bl_tr != null)
			{
				Component[] components = bl_tr.GetComponentsInChildren(typeof(FadeObject));
				foreach(FadeObject fade_object in components){
					if(fade_object != null && bl_tr.fade_block == false){
						fade_object.maximum = fade_object.CurrentAlpha;
						fade_object.minimum = 1f;												
						fade_object.delay_before_start = 0f;
						fade_object.speed = block_transparency_speed_appear;
						fade_object.CheckEndAndSetMinMaxSpeed(0f, 1f, begin_transparency_speed);
						fade_object.Play();
					}
				}
				if(bl_tr.collider != null){
					bl_tr.collider.active = true;
				}
			}
		}
		transparency_blocks.Clear();
		if(transparency_hero){
			Level.hero_script.SetTransparencyHero(false, block_transparency_in_level, block_transparency_speed_appear, block_transparency_speed_disappear, begin_transparency_speed);
	 		transparency_hero = false;
		}
	}
	
	/// <summary>
	/// Pieces are not destroyed here. They are moved to delete_way_list so Update can fade them
	/// out, and the flags that pause or fade the route are reset.
	/// </summary>
	void DeleteWay(){
			speak_cursor = false;
			if(level.showing_object != null){
				Component[] list1 = level.showing_object.GetComponentsInChildren(typeof(MeshRenderer));
				foreach (MeshRenderer mr in list1){
					mr.enabled = false;
				}
				// возвращаем прозрачные блоки в нормальное состояние
				TransparencyBlocksClear();
			}
			for(int i = 0; i < way_list.Count; i++){
				delete_way_list.Add(way_list[i]);
			}
			way_list.Clear();
			disappear_way = false;
			play_disappear = false;
			move_block = false;
			if(Level.magic_mode == false){
				level.ClearBackExplodes();
			}
			// Runs on every call, including the per-frame calls in magic mode and while the cursor
			// is off the field.
			level.CloseAllOpenedDoor();
	}
	
	/// <summary>
	/// Restores faded blocks, drops the route and stops a pending reveal; the null checks cover a
	/// call made before Start.
	/// </summary>
	public void Reset(){
		if(transparency_blocks != null){
			TransparencyBlocksClear();
		}
		if(way_list != null){
			DeleteWay();
		}
		StopCoroutine("WaitAndShowObject");
	}
}
