using UnityEngine;
using System.Collections.Generic;

public partial class Level : BaseObj
	{

	// ход комьютера шаром
	void ComputerMoveBlock () 
		{

		// The AI level is forced by pack number, and it overrides any earlier value each time a
		// move is made.
		if ( pack_num == 2 )
			ai_level = 1; // указать перед сборкой, для выбранного пакета ии !!!
		if ( pack_num == 3 || (pack_num == 4 && level_num == 10) )
			ai_level = 2; // указать перед сборкой, для выбранного пакета ии !!!
		if ( pack_num == 6 )
			ai_level = 3; // указать перед сборкой, для выбранного пакета ии !!!
	
		bool win_mode = false; // выигрышная ситуация
	
		// если условия дополнительное не выполнены - ход выиграшношо шара
		if (ai_mode == 2) // 2 - defence & attack  --  1 - defence 
			{
			List<Block> can_be_win = new List<Block>(); // блоки, которые могут привести к выигрышу
			List<Block> can_be_block = new List<Block>(); // блоки, которые нужно закрыть от выигрышиных клацков

			empty_back = new List <POINT> (); // пустые клетки фона			
			for (int i=0; i<blocks_array.Count; i++) 
				{ 
				Block block = blocks_array[i]; // блок
				bool added_to_win_list = false; // не месить блок в списки
				
				// Only type 9 blocks are considered as winning candidates. Every other type is
				// ignored here.
				if ( block.block_type == 9 ) // ищем только среди камней
					{
					// СЛУЧАЙ 1
					// сначала проверяем на уровне - легко
					if ( ai_level >= 1 )
						{	
						Block neighbour01 = FindBlock9 ( block.column + 1, block.row); // блок рядом с выбранным
						Block neighbour02 = FindBlock9 ( block.column - 1, block.row); // блок рядом с выбранным
						Block neighbour03 = FindBlock9 ( block.column, block.row + 1); // блок рядом с выбранным
						Block neighbour04 = FindBlock9 ( block.column, block.row - 1); // блок рядом с выбранным
						if ( !block.for_explode )
							{
							if ( neighbour01 != null || neighbour02 != null || neighbour03 != null || neighbour04 != null )
								{
								added_to_win_list = true; // мести щаровый блок в блоки приводящие к выигрышу
								can_be_win.Add ( block);
								// The cells next to a block are indexed without bounds checks, so
								// border cells must never hold type 9 blocks.
								if ( FindBlock ( block.column + 1, block.row, 1) == null && pathfinding_map[block.column + 1, block.row] == 0)
									empty_back.Add ( new POINT ( block.column + 1, block.row ) );
								if ( FindBlock ( block.column - 1, block.row, 1) == null && pathfinding_map[block.column - 1, block.row] == 0)
									empty_back.Add ( new POINT ( block.column - 1, block.row ) );
								if ( FindBlock ( block.column, block.row + 1, 1) == null && pathfinding_map[block.column, block.row + 1] == 0)
									empty_back.Add ( new POINT ( block.column, block.row + 1 ) );
								if ( FindBlock ( block.column, block.row - 1, 1) == null && pathfinding_map[block.column, block.row - 1] == 0)
									empty_back.Add ( new POINT ( block.column, block.row - 1 ) );
								}
							}
						}
					
					// СЛУЧАЙ 2
					//если уровень исскуственного интелекта >=2
					if ( ai_level >= 2 )
						{	// добавляем диагональных соседей
						Block neighbour05 = FindBlock9 ( block.column + 1, block.row + 1); 
						Block neighbour06 = FindBlock9 ( block.column - 1, block.row - 1 );
						Block neighbour07 = FindBlock9 ( block.column - 1, block.row + 1); 
						Block neighbour08 = FindBlock9 ( block.column + 1, block.row - 1); 
						if ( !block.for_explode )
							{
							if ( neighbour05 != null || neighbour06 != null || neighbour07 != null || neighbour08 != null  )
								{
								added_to_win_list = true; // мести щаровый блок в блоки приводящие к выигрышу
								can_be_win.Add ( block);
									
								// This repeats the enclosing condition and is always true here.
								if ( neighbour05 != null || neighbour06 != null || neighbour07 != null || neighbour08 != null  )
									{
									if ( neighbour05 != null )
										{
										if ( FindBlock ( block.column + 1, block.row, 1) == null && pathfinding_map[block.column + 1, block.row] == 0)
											empty_back.Add ( new POINT ( block.column + 1, block.row ) );
										if ( FindBlock ( block.column, block.row + 1, 1) == null && pathfinding_map[block.column, block.row + 1] == 0)
											empty_back.Add ( new POINT ( block.column, block.row + 1 ) );
										}
									if ( neighbour06 != null )
										{
										if ( FindBlock ( block.column - 1, block.row, 1) == null && pathfinding_map[block.column - 1, block.row] == 0)
											empty_back.Add ( new POINT ( block.column - 1, block.row ) );
										if ( FindBlock ( block.column, block.row - 1, 1) == null && pathfinding_map[block.column, block.row - 1] == 0)
											empty_back.Add ( new POINT ( block.column, block.row - 1 ) );
										}
									if ( neighbour07 != null )
										{
										if ( FindBlock ( block.column - 1, block.row, 1) == null && pathfinding_map[block.column - 1, block.row] == 0)
											empty_back.Add ( new POINT ( block.column - 1, block.row ) );
										if ( FindBlock ( block.column, block.row + 1, 1) == null && pathfinding_map[block.column, block.row + 1] == 0)
											empty_back.Add ( new POINT ( block.column, block.row + 1 ) );
										}
									if ( neighbour08 != null )
										{
										if ( FindBlock ( block.column, block.row - 1, 1) == null && pathfinding_map[block.column, block.row - 1] == 0)
											empty_back.Add ( new POINT ( block.column , block.row - 1 ) );
										if ( FindBlock ( block.column + 1, block.row, 1) == null && pathfinding_map[block.column + 1, block.row] == 0)
											empty_back.Add ( new POINT ( block.column  + 1, block.row ) );
										}
									}
								}
							}
						}
					
					// СЛУЧАЙ 3
					// если уровень искусственного интелекта == 3
					if ( ai_level == 3 )
						{ // добавляем соседей через одного
						Block neighbour09 = FindBlock9 ( block.column + 2, block.row );
						Block neighbour10 = FindBlock9 ( block.column - 2, block.row); 
						Block neighbour11 = FindBlock9 ( block.column, block.row + 2 ); 
						Block neighbour12 = FindBlock9 ( block.column, block.row - 2 );
						if ( !block.for_explode )
							{
							if ( neighbour09 != null || neighbour10 != null || neighbour11 != null || neighbour12 != null  )
								{
								added_to_win_list = true; // мести блок в блоки приводящие к выигрышу
								can_be_win.Add ( block);
								if ( neighbour09 != null && FindBlock ( block.column + 1, block.row, 1) == null && pathfinding_map[block.column + 1, block.row] == 0)
									empty_back.Add ( new POINT ( block.column + 1, block.row ) );
								if ( neighbour10 != null && FindBlock ( block.column - 1, block.row, 1) == null && pathfinding_map[block.column - 1, block.row] == 0)
									empty_back.Add ( new POINT ( block.column - 1, block.row ) );
								if ( neighbour11 != null && FindBlock ( block.column, block.row + 1, 1) == null && pathfinding_map[block.column, block.row + 1] == 0)
									empty_back.Add ( new POINT ( block.column, block.row + 1 ) );
								if ( neighbour12 != null && FindBlock ( block.column, block.row - 1, 1) == null && pathfinding_map[block.column, block.row - 1] == 0)
									empty_back.Add ( new POINT ( block.column, block.row - 1 ) );
								}
							}
						}

					// если блок не содержится выигрышной ситуации
					if ( !added_to_win_list )
						// и если на нем нет сосулек и цепей
						if ( FindBlock ( block.GetPoint(), 2 ) == null )
							// и не заморожен
							if ( !block.frozen && !block.double_frozen ) 
								// мести его в список блоков которые необходимо закрыть
								can_be_block.Add ( block );
					}
				}

			// The win-or-block move runs only when both lists are non-empty. Each candidate is
			// tried once and then removed, so the while loop ends.
			if ( can_be_win.Count > 0 &&  can_be_block.Count > 0 )
				{
				while ( can_be_block.Count > 0 && win_mode == false )
					{
					Block some_block = can_be_block[Random.Range(0, can_be_block.Count)]; // выбираем случайны блок, рядом с которым можно разместить другой блок
					for ( int i=0; i<empty_back.Count; i++ )
						{
						POINT p = empty_back[i]; // текущая точка, для поиска пути
						// Only the first empty cell reachable by path is used. Once it is found,
						// the loop breaks whether or not a back tile exists there.
						if ( CalcPath ( out path_final_vector, out path_final, some_block.column, some_block.row, p.column, p.row ) )
							{
							BackTile back_tile = FindBackTile( p.column, p.row );// точка, куда нужно передвинуть найденный блок
							if ( back_tile != null ) // если дошли до благородной цели
								{
								// делаем клац и передвижение
								selected_object = some_block.gameObject;
								move_pos_x = p.column;
								move_pos_y = p.row;
								
								// эффект и слово магия
								GameObject p_obj = (GameObject)Instantiate ( click_effect, new Vector3 ( CalcPosX ( move_pos_x ), 0, CalcPosY ( move_pos_y ) ), Quaternion.identity);

								// FindPathForMove reads selected_object and move_pos_x/y, so these
								// must be set before the call and cleared only after it.
								FindPathForMove ( true );
								
								selected_object = null;
								win_mode = true;
								
								Character magic_kid = FindCharacter ( CHARACTER_NEXUS );
								if ( magic_kid != null ) magic_kid.SetMagicAnim();

								// вывод сообщения
								dialogue_script.StartMessage ( "Nexus turn", 1.5f, 1 );

								nexus_turn = true; // ход надо водит снеговиком !!!
								some_block.check_block_9 = true;
								some_block.block_for_girl = true;
								}
							// The loop stops after the first reachable cell, even when no back
							// tile exists there.
							break; // выходим из циккла
							}
						}
					can_be_block.Remove ( some_block );
					}
				}
			// очищаем пустые пункты 
			empty_back.Clear();
			}
	
		// ИИ нет ИЛИ ИИ ЕСТЬ (ход клацом) но не сработал
		if ( ai_mode == 1 || (ai_mode == 2 && !win_mode) )
			{
			// сначала ищем обычную комбинацию
			// сначала составляем список тех объектов, которые размешены в соседних клетках друг к другу
			// и испольщуем только эти блоки при переборке всех возможных вариантов
			// это позволит не перебирать все блоки а только возможно подходящие
			List<Block> possible_blocks = new List<Block>(); // список блоков которые могут быть полезны
			for ( int i=0; i<blocks_array.Count; i++ )
				{ 
				Block block = blocks_array[i]; // блок
				// The fallback looks only at same-type neighbours within reach for the AI level.
				// Level 2 adds diagonal neighbours and level 3 adds cells two steps away.
				Block neighbour01 = FindBlock ( block.column + 1, block.row, 1); // блок рядом с выбранным
				Block neighbour02 = FindBlock ( block.column - 1, block.row, 1); // блок рядом с выбранным
				Block neighbour03 = FindBlock ( block.column, block.row + 1, 1); // блок рядом с выбранным
				Block neighbour04 = FindBlock ( block.column, block.row - 1, 1); // блок рядом с выбранным

				Block neighbour05 = null;// блок рядом с выбранным
				Block neighbour06 = null; // блок рядом с выбранным
				Block neighbour07 = null; // блок рядом с выбранным
				Block neighbour08 = null; // блок рядом с выбранным

				// если задан более умный ИИ
				if ( ai_level >= 2 )
					{	// добавляем диагональных соседей
					neighbour05 = FindBlock ( block.column + 1, block.row + 1, 1); // блок рядом с выбранным
					neighbour06 = FindBlock ( block.column - 1, block.row - 1, 1); // блок рядом с выбранным
					neighbour07 = FindBlock ( block.column - 1, block.row + 1, 1); // блок рядом с выбранным
					neighbour08 = FindBlock ( block.column + 1, block.row - 1, 1); // блок рядом с выбранным
					}
				
				Block neighbour09 = null;
				Block neighbour10 = null; // блок рядом с выбранным
				Block neighbour11 = null; // блок рядом с выбранным
				Block neighbour12 = null; // блок рядом с выбранным

				if ( ai_level == 3 )
					{	// добавляем соседей через одного
					neighbour09 = FindBlock ( block.column + 2, block.row, 1); // блок рядом с выбранным
					neighbour10 = FindBlock ( block.column - 2, block.row, 1); // блок рядом с выбранным
					neighbour11 = FindBlock ( block.column, block.row + 2, 1); // блок рядом с выбранным
					neighbour12 = FindBlock ( block.column, block.row - 2, 1); // блок рядом с выбранным
					}

				// если блок не для взрыва, его тип 1-14 и на нем нет сосулек и цепей
				// и есть сосед того же типа
				if ( !block.for_explode && block.block_type >= 1 && block.block_type <= 14 && FindBlock ( block.GetPoint(), 2 ) == null &&
					(
						(neighbour01 != null && block.block_type == neighbour01.block_type) ||
						(neighbour02 != null && block.block_type == neighbour02.block_type) || 
						(neighbour03 != null && block.block_type == neighbour03.block_type) || 
						(neighbour04 != null && block.block_type == neighbour04.block_type) || 
						(neighbour05 != null && block.block_type == neighbour05.block_type) || 
						(neighbour06 != null && block.block_type == neighbour06.block_type) || 
						(neighbour07 != null && block.block_type == neighbour07.block_type) || 
						(neighbour08 != null && block.block_type == neighbour08.block_type) || 
						(neighbour09 != null && block.block_type == neighbour09.block_type) || 
						(neighbour10 != null && block.block_type == neighbour10.block_type) || 
						(neighbour11 != null && block.block_type == neighbour11.block_type) || 
						(neighbour12 != null && block.block_type == neighbour12.block_type)
					)
				)
						possible_blocks.Add ( block );
				}
			
			// если есть хотя бы один подходящий блок
			if ( possible_blocks.Count > 0 )
				{
				// At most 10 random picks are tried, so the turn can end with no move at all.
				int k = 0;
				while ( true )
					{
					k++;
					if ( k > 10 ) break;
					Block some_block = possible_blocks[Random.Range(0, possible_blocks.Count)]; // выбираем случайны блок, рядом с которым можно разместить другой блок

					// move_pos_x/y read below are assumed to be set by a successful
					// CheckAndMoveImpulsBlock call.
					if ( CheckAndMoveImpulsBlock( some_block, 5, Random.Range(1, 5), 5 ) )
						{
						GameObject p_obj = (GameObject)Instantiate ( click_effect, new Vector3 ( CalcPosX ( move_pos_x ), 0, CalcPosY ( move_pos_y ) ), Quaternion.identity);

						Character magic_kid = FindCharacter ( CHARACTER_NEXUS );
						if ( magic_kid != null ) magic_kid.SetMagicAnim();
							
						if ( ai_mode == 2 )
							{ // вывод сообщения
							dialogue_script.StartMessage ( "Nexus turn", 1.5f, 1 );

							nexus_turn = true; // ход надо водит снеговиком !!!
							}
						else
							{
							magic_kid = FindCharacter( CHARACTER_GOBLIN_MAG );
							if ( magic_kid != null ) 
								{
								magic_kid.SetMagicAnim();
								// вывод сообщения
								dialogue_script.StartMessage ( "Goblin Mag turn", 1.5f, 1 );
								if ( Random.Range (0, 100) < 25 )
									StartCoroutine ( WaitAndPlaySound ( 0.8f, "hero_complain", hero_script.transform.position, null ) );
								}

							magic_kid = FindCharacter( CHARACTER_SCARECROW );
							if ( magic_kid != null ) 
								{
								magic_kid.SetMagicAnim();
								// вывод сообщения
								dialogue_script.StartMessage ( "Bogey turn", 1.5f, 1 );
								}
							}
						break;
						}
					}
				}
			}
		}



	// проверка на наличие хода в компьютерном режиме
	// если есть одна комбинация
	bool ComputerCheckAvailableCombination () 
		{
		// Reaching the exit, or having mana for a magic button, always counts as a possible move.
		if ( exit_already_find || GameLoop.IsMagicButtonsHaveManaForMagic() )
			return(true);
			
		// если рождаются новые - сразу ходить
		if ( curr_newborn_count > 0 )
			{
			FindEmptyBlocks(true);
			if ( empty_back.Count > 0 ) return ( true );
			}
		
		// Index 0 stays null and is never read. The colour lists run from 1 to 14.
		List<POINT>[] array = new List<POINT> [15];
		array[1] = new List<POINT>();
		array[2] = new List<POINT>();
		array[3] = new List<POINT>();
		array[4] = new List<POINT>();
		array[5] = new List<POINT>();
		array[6] = new List<POINT>();
		array[7] = new List<POINT>();
		array[8] = new List<POINT>();
		array[9] = new List<POINT>();
		array[10] = new List<POINT>();
		array[11] = new List<POINT>();
		array[12] = new List<POINT>();
		array[13] = new List<POINT>();
		array[14] = new List<POINT>();

		// поокраске
		foreach ( Block bl in blocks_array )
			{
			int bl_type = bl.block_type;
			// Types 1–9 join only their own colour list. Types 10–14 act as wildcards and join
			// every list 1–14, so they can complete any colour.
			if ( bl_type >= 1 && bl_type <= 9 )	array [ bl_type ].Add ( bl.GetPoint() );
			if ( bl_type >= 10 && bl_type <= 14 )
				{
				for ( int i=1; i<15; i++ )
					array [ i ].Add ( bl.GetPoint() );
				}
			}

		bool combination_good = false;
		for ( int n=1; n<15; n++ )
			{
			// если есть хотябы 3 блока одного возможного варианта
			if ( array[n].Count >= 3 )
				{
				// кадый раз перебираем все блоки
				for ( int i=0; i<array[n].Count; i++ )
					{
					// выбранный блок
					POINT p = array[n][i];

					// проверяем соседние пустые клетки
					bool empty01 = pathfinding_map[p.column - 1, p.row] == 0;	// влево
					bool empty02 = pathfinding_map[p.column + 1, p.row] == 0;	// вправо
					bool empty03 = pathfinding_map[p.column , p.row - 1] == 0;	// вверх
					bool empty04 = pathfinding_map[p.column , p.row + 1] == 0;	// вниз
					
					if ( empty01 || empty02 || empty03 || empty04 )
						{
						// считаем сколько совпадений
						int coincidence_sum = 0;
						
						// перебираем остальные блоки
						for ( int j=0; j<array[n].Count; j++ )
							{
							// одинаковые пропускаем
							if ( i == j ) 
								continue;
							
							// сравниваемый блок
							POINT other = array[n][j];
							
							// два числа указывают на то чем нужно поменяться
							// сравниваем блоки - ищем путь к пустым блокам
							// если найден путь  - увеличиваем счетчик совпадений
							// если блоки находятся рядом друг к другу - тоже увеличиваем счетвик
							if 		( empty01 && CalcPath ( out path_final_vector, out path_final, other.column, other.row, p.column - 1, p.row ) || (p.column == other.column - 1 && p.row == other.row) )
								coincidence_sum ++;
							else if ( empty02 && CalcPath ( out path_final_vector, out path_final, other.column, other.row, p.column + 1, p.row ) || (p.column == other.column + 1 && p.row == other.row) )
								coincidence_sum ++;
							else if ( empty03 && CalcPath ( out path_final_vector, out path_final, other.column, other.row, p.column, p.row - 1 ) || (p.column == other.column && p.row == other.row - 1) )
								coincidence_sum ++;
							else if ( empty04 && CalcPath ( out path_final_vector, out path_final, other.column, other.row, p.column, p.row + 1 ) || (p.column == other.column && p.row == other.row + 1) )
								coincidence_sum ++;
							}

						// если проверили все и блоков одного вида достаточно
						if ( coincidence_sum >= 2 )
							{
							combination_good = true;
							break;
							}
						}
					}
				}
			if ( combination_good == true ) break;
			}
			
		// проверяем когда не нашли блоков 
		if ( combination_good == false )
			{
			POINT bi9 = new POINT(-1000,-1000); // координаты блока9

			foreach ( Block bl in blocks_array )
				{
				// блоки кроме щаров и расщелин, делаем заблочеными, для того чтобы через них не был найден путь
				if ( bl.block_type >= 1 && bl.block_type <= 14 )	
					pathfinding_map [ bl.column, bl.row ] = 0;
				if ( bl.block_type == 18 || bl.block_type == 144 )	// находим кубик9
					bi9 = bl.GetPoint();
				}
			// -1000 is the sentinel for "no type 18 or 144 block found". The fallback then leaves
			// the result false.
			if ( bi9.column != -1000 )
				{
				// The target cell is blocked in both maps during the hero path check, then set
				// back to 1 afterwards.
				pathfinding_map [ bi9.column, bi9.row ] = 0; // перед поиском блока6 (но 9) его тоже делаем заблокированным
				pathfinding_map_for_hero [ bi9.column, bi9.row ] = 0; // перед поиском блока6 (но 9) его тоже делаем заблокированным
				// проверка - находим ли гнома к блоку9
				if ( CalcPath ( out path_final_vector, out path_final, hero_script.column, hero_script.row, bi9.column, bi9.row ) )
					combination_good = true;
				pathfinding_map [ bi9.column, bi9.row ] = 1; // разблокируем обратно блок6 (но 9)
				pathfinding_map_for_hero [ bi9.column, bi9.row ] = 1; // разблокируем обратно блок6 (но 9)
				}

			// делаем все блоки опять проходимыми
			foreach ( Block bl in blocks_array )
				{
				if ( bl.block_type >= 1 && bl.block_type <= 14 )	
					pathfinding_map [ bl.column, bl.row ] = 1;
				}
			}

		return ( combination_good );
		}
	










	// проверяем размещение блоков9 рядом с девочкой, если они сделали свое дело - отним по одной жизни !!!
	public void CheckBlock9AndTakePartOfLife ()
		{
		// перед проверкой - соседние с ними блоки делаем тоже for_exlode на 9
		if ( next_9_for_girl )
			{
			for ( int i =0; i < blocks_array.Count; i++ )
				if ( blocks_array[i].for_explode && blocks_array[i].block_type == 9 )
					blocks_array[i].block_for_girl = true;
					
			next_9_for_girl = false;
			}

		// проверяем может ли девочка поднятся,
		// сначала проверияем сколько жизней в нее осталось после каскада
		Character kid = FindCharacter (CHARACTER_NEXUS);
		
		// The kid found by id 250 is used without a null check, so that character must exist
		// whenever this method runs.
		if ( kid.IsLifeZero () )
			{
			speak_character_positions = kid.GetPoint();
			// здесь получаем диалог и НАЧИНАЕМ ЕГО
			DialogData data = FindFirstDialog ( speak_character_positions );
			if ( data != null )
				{
				// Marking the dialogue end_dialog_if before StartDialog makes this the losing
				// dialogue.
				data.end_dialog_if = true;
				// если жизней нет вызываем срабатывание смертельного диалога !!!
				StartDialog ();
				} // if ( data != null )
			} // if ( kid.IsLifeZero () )
		}
		


	// поиск на задней плоскости тайла по указанным позициям 
	public BackTile FindBackTile ( int _column, int _row ) 
		{
		for ( int i=0; i<back_tiles.Count; i++ )
			{
			BackTile back_tile = back_tiles[i]; // тайл с фоновыми спрайтами и логикой
			if ( _column == back_tile.column && _row == back_tile.row )
				{
				return ( back_tile );
				}
			}
		return (null);
		}
	// заполняет массив список свободных блоков !!!
	void FindEmptyBlocks ( bool check_spawn )
		{
		empty_back = new List<POINT> (); // пустые клетки фона
		// The outer loop runs over rows and the inner loop over columns, while the maps are
		// indexed [column, row].
		for ( int i =0; i<level_size_y; i++ )
			{ 
			for ( int j=0; j<level_size_x; j++ )
				{ 
				// если местоположение тайла - пустое 
				// можно спавнить, то если проверка ставится !!!
				if ( background_map [ j, i ] != 0 && pathfinding_map [ j, i ] == 0 )
					{
					// With check_spawn set, cells flagged in nospawn_map are skipped. Without it,
					// every passable background cell counts as empty.
					if ( !check_spawn || ( check_spawn && nospawn_map [ j, i ] == 0 ) )
						{
						POINT p = new POINT ();
						p.column = j;
						p.row = i;
						empty_back.Add ( p );
						// добавляем блок в список !!!
						}
					}
				}
			}
		}
	// создаем новые блоки в пустых клетках
	void CreateNewbornBlocks ( int count )
		{
		// найти пустые клетки
		FindEmptyBlocks ( true );

		// повторяем count раз
		for ( int i =0; i<count; i++ )
			{
			if ( empty_back.Count > 0 )
				{
				// выбираем случайную клетку из списка
				int index = UnityEngine.Random.Range ( 0, empty_back.Count );
				// выбираем случайный тип блока
				int type = UnityEngine.Random.Range ( 0, all_chance ); // станартная процедура 
				int start_chance = 0;
				for ( int t=1; t<15; t++ )
					{
					// добавляем в массив
					if ( box_appear_chances [ t ] != 0 )
						{
						// Each type takes as many rolls as its chance. For example, with chances 2
						// and 3, a roll of 0..1 picks type 1 and a roll of 2..4 picks type 2.
						if ( type >= start_chance && type < (start_chance + box_appear_chances [ t ] ) )
							{
							type = t;
							break;
							}
						}
					start_chance += box_appear_chances [ t ];
					}

				// на всякий случай если что-то идет 
				// не так
				if ( type < 1 || type > 14 )
					type = UnityEngine.Random.Range ( 1, 15 ); 
					
				newborn_blocks.Add ( empty_back [ index ] );
				newborn_types.Add ( type );
				CreateBlock( empty_back [ index ].column, empty_back [ index ].row, type, true, 1 );
				// The chosen cell is removed from the list, so later iterations never spawn two
				// newborns on the same cell. When the list runs out, the loop stops early.
				empty_back.Remove ( empty_back[ index ] ); // make it busy
				}
			else break;
			}
		}
	// удаляет новорожденный шарик с массива !!!
	public void DeleteNewborn ( POINT _point )
		{
		for ( int i=0; i<newborn_blocks.Count; i++ )
			{
			POINT p = newborn_blocks [ i ];
			if ( p.column == _point.column && p.row == _point.row )
				{
				// newborn_blocks, newborn_types and newborn_box are parallel lists. The entry at
				// index i must be removed from all three in the same step, or later entries pair
				// with the wrong type or marker.
				newborn_blocks.Remove ( newborn_blocks [ i ] );
				newborn_types.RemoveAt ( i );
				Destroy ( newborn_box [ i ] );
				newborn_box.Remove ( newborn_box [ i ] );
				return;
				}
			}
		}
	// создаем из рожденных блоков настоящие блоки !!!
	void CreateBlocksFromNewborn ()
		{
		// создаем блоки из новоржденных
		for ( int i=0; i<newborn_blocks.Count; i++ )
			{
			POINT p = newborn_blocks [ i ];
			// A stored newborn becomes a real block only if its cell is still free and the hero is
			// not standing on it. The marker object is destroyed in every case.
			if ( !CheckBlock ( p.column, p.row, 0, true ) )
				{
				if ( hero_script.column != p.column || hero_script.row != p.row )
					{
					CreateBlock ( p.column, p.row, newborn_types[ i ], false, 1 );
					}
				}
			Destroy ( newborn_box[i] );
			} // for ( int i=0; i<newborn_blocks.Count; i++ )
		// All three parallel lists are cleared together, so they stay aligned for the next spawn.
		newborn_blocks.Clear (); newborn_types.Clear (); newborn_box.Clear ();
		}


	



	// определить блок на взрыв
	void BlockForExplode ( Block block, bool add_delay, bool from_bomb, bool from_meteorit )
		{
		// никогда не взрывается		
		// для бомбы и для метеорита
		if ( block.block_type == 17 )
			{
			if ( from_bomb )
				block.for_explode = true;
			else 
				block.metal_try_explode = true;
			}

		// Type 17 never explodes through this path. A bomb hit sets its explode flag before this
		// check, and any other hit only records an attempt. The early return also stops a block
		// from being scored or delayed twice.
		if ( block.for_explode || !BlockCanExplode ( block.block_type ) ) return;
		block.for_explode = true;

		// Each block marked with add_delay pushes the next block's wait back by one more
		// explode_delay. For example, with a delay of 0.1, three blocks in a row wait 0, 0.1 and
		// 0.2.
		block.waiting_time_for_explode = wait_for_explode; 
		if ( magic_mode || from_meteorit ) block.magic_explode = true;
		if ( add_delay ) { wait_for_explode += explode_delay; }
		if ( block.block_type == 9 ) killing_block_9_count ++;

		// начисляем очки за исчезновение блока !!!!
		this_level_score += 10;
		}


	// очищаем флаги взрыва и подсветки на заднем плане
	public void ClearBackExplodes ()
		{
		for ( int i=0; i<back_tiles.Count; i++ )
			{
			BackTile back_tile = back_tiles[i];
			back_tile.for_explode = false;
			back_tile.set_red = false;
			}
		}


	// проверка позиции нового (передвигаемого) блока
	bool CheckNewBlockPos ( int _column, int _row, int _type )
		{
		if ( new_block_pos_column == _column && new_block_pos_row == _row )
			{
			if ( new_block_pos_type == 11 )
				{
				was_chain_light = true;
				chain_light_pos.column = _column;
				chain_light_pos.row = _row;
				}
			if ( new_block_pos_type == 10 || new_block_pos_type == 13 )
				was_bomb = true;
			if ( new_block_pos_type == 12 )
				was_rocket = true;

			bool special_type = false; // проверяемый тип - особый блок
			if ( _type >= 10 && _type <= 14 )
				special_type = true;

			if ( special_type || new_block_pos_type == _type || new_block_pos_type == 10 || new_block_pos_type == 13 ||
				new_block_pos_type == 12 || new_block_pos_type == 11 || new_block_pos_type == 14 )
				return ( true );
			}
		return ( false );
		}


	// функция проверяет задний слой
	public void CheckBackgroundForExplode ( int _column, int _row, int _type ) 
		{
		// очищаем список взрываемых клеток на заднем плане
		back_tile_for_explode = new List<BackTile>();
		already_explosed_bomb.Clear();
		// очищаем флаги взрыва на заднем плоне
		ClearBackExplodes ();

		// The moved block's target cell and type are recorded first, because CheckNewBlockPos
		// treats that cell as holding the new type during the chain search.
		new_block_pos_column = _column;
		new_block_pos_row = _row;
		new_block_pos_type = _type;

		// перестраиваем массив блоков
		for ( int n=0; n<blocks_array.Count; n++ )
			{
			Block block = blocks_array [ n ]; 
			// и выбранные блоки не являются null И эти блоки не выбраный блок 
			if ( block != null && block.gameObject != selected_object )
				{ // для каждого блоков пытаемся найти цепь
				int type = block.block_type; // получаем тип
				_column = block.column;
				_row = block.row;
				// The recursion counter and the special flags are reset for each start block, so
				// they describe only this chain.
				recurse_count = 0;

				was_chain_light = false;
				was_bomb = false;
				was_rocket = false;

				// сначала ищем самого себя
				BackTile back_tile = FindBackTile( block.column, block.row );
				if ( back_tile != null )
					{
					back_tile_for_explode.Add ( back_tile );
					}
				
				// бесконечно проверяем, пока существует цепочка по четырем сторонам
				FindBlocksChainForBack ( _column + 1, _row, type, 1 );
				FindBlocksChainForBack ( _column - 1, _row, type, 2 );
				FindBlocksChainForBack ( _column, _row - 1, type, 3 );
				FindBlocksChainForBack ( _column, _row + 1, type, 4 );

				// проверяем размер массива
				if ( back_tile_for_explode.Count > 2 )
					{
					// итак массив для взрыва заполнен - размечаем задний план 
					for ( int i=0; i<back_tile_for_explode.Count; i++ )
						back_tile_for_explode[i].for_explode = true;

					// если была бомба - проверяем блоки на бомбу и добавляем в список "при бомбе которую исчезнут" 
					if ( was_bomb )
						{
						was_bomb = false;
						for ( int i=0; i<back_tile_for_explode.Count; i++ )
							{
							//не проверять выбранный блок в силу того что при ходе может быть затронут
							Block block_for_bomb = FindBlock ( back_tile_for_explode[i].column, back_tile_for_explode[i].row, 1 );
							
							if ( block_for_bomb != null && block_for_bomb.gameObject != selected_object )
								{
								if ( block_for_bomb.block_type == 10 || block_for_bomb.block_type == 13 ) 
									{
									recurse_bomb_count = 0;
									// A bomb on the chain sets off its area. The flag for type 13
									// passes its larger variant.
									CheckExplodeBombPoints ( block_for_bomb.GetPoint(), block_for_bomb.block_type == 13 );
									continue;
									} // if ( block_for_bomb.block_type == 10 ) 
								}

							// если выбранный блок - бомба не проверять тоже!!!
							if ( new_block_pos_type == 10 || new_block_pos_type == 13 )
								{
								if ( CheckNewBlockPos ( back_tile_for_explode[i].column, back_tile_for_explode[i].row, 10) )
									{
									recurse_bomb_count = 0;
									POINT p = new POINT ( back_tile_for_explode[i].column, back_tile_for_explode[i].row );
									CheckExplodeBombPoints ( p, new_block_pos_type == 13 );
									}
								} // if ( new_block_pos_type == 10 )
							} // for ( int i=0; i<back_tile_for_explode.Count; i++ )
						} // if ( was_bomb )

					// если цепь была из молний - проверяем все блоки на заднем плоне которые такого типа
					// заносим их в список взрываемых и устанавливаем флаг всех клеток которым на взрыв !!!
					if ( was_chain_light )
						{
						for ( int i=0; i<blocks_array.Count; i++ )
							{
							Block bl = blocks_array[i];
							if ( selected_object != bl.gameObject )
								{
								if ( bl.block_type == type )
									{
									BackTile _back = FindBackTile( bl.column, bl.row );
									if ( _back != null && !_back.for_explode )
										{
										_back.for_explode = true;
										back_tile_for_explode.Add ( _back );
										}
									}
								}
							}
						} // if ( was_chain_light )

					} // if ( back_tile_for_explode.Count > 2 )

				// очищаем список для следующего блока
				back_tile_for_explode.Clear ();

				} // if ( block != null ) 
			} // for ( int n=0; n<blocks_array.Count; n++ )


		// для камней на взрывающемся месте - убирает камни бэка
		for ( int n=0; n<back_tiles.Count; n++ )
			{ 
			BackTile block = back_tiles [ n ]; 

			if ( block != null )
				{ // для каждого блоков пытаемся найти цепь
				Block from_block = FindBlock( block.column, block.row, 1 );

				// Type 16 blocks next to any exploding coloured block are destroyed as well.
				if ( block.for_explode && from_block != null && from_block.block_type >= 1 && from_block.block_type <= 14 )
					{
					Block bl;
					// левый
					bl = FindBlock ( block.column - 1, block.row, 1 );
					if ( bl != null && bl.block_type == 16 ) TileForExplode ( bl.column, bl.row );
					// правый
					bl = FindBlock ( block.column + 1, block.row, 1 );
					if ( bl != null && bl.block_type == 16 ) TileForExplode ( bl.column, bl.row );
					// верхний
					bl = FindBlock ( block.column, block.row - 1, 1 );
					if ( bl != null && bl.block_type == 16 ) TileForExplode ( bl.column, bl.row );
					// нижний
					bl = FindBlock ( block.column, block.row + 1, 1 );
					if ( bl != null && bl.block_type == 16 ) TileForExplode ( bl.column, bl.row );
					} // if ( block.for_explode && from_block != null && from_block.block_type >= 1 && from_block.block_type <= 14 )
				} // if ( block != null )
			} // for ( int n=0; n<back_tiles.Count; n++ )

		// то же самое укажем при создании блока с новыми координатами - 
		// возможно есть смысл сделать перестроение массива с уже известными координатами
		// для этого перестроуений - а не для взяваемых блоков заднего плана
		BackTile back = FindBackTile ( new_block_pos_column, new_block_pos_row );
		if ( back != null )
			{
			Block block_block = FindBlock ( back.column, back.row, 1 );
					
			// если взрывается
			if ( back.for_explode )
				{
				Block bl;
				// левый
				bl = FindBlock ( back.column - 1, back.row, 1 );
				if ( bl != null && bl.block_type == 16 ) TileForExplode ( bl.column, bl.row );
				// правый
				bl = FindBlock ( back.column + 1, back.row, 1 );
				if ( bl != null && bl.block_type == 16 ) TileForExplode ( bl.column, bl.row );
				// верхний
				bl = FindBlock ( back.column, back.row - 1, 1 );
				if ( bl != null && bl.block_type == 16 ) TileForExplode ( bl.column, bl.row );
				// нижний
				bl = FindBlock ( back.column, back.row + 1, 1 );
				if ( bl != null && bl.block_type == 16 ) TileForExplode ( bl.column, bl.row );
				}
			}
		}
	} // public class Level 
