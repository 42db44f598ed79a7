using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Level : BaseObj
{
	// персонажи, которые радуются, когда герой уходит с уровня (Hero.WaitAndStartFinishEffect)
	public const int TYPE_MAGE = CHARACTER_GOBLIN_MAG;
	public const int TYPE_MERLIN = CHARACTER_NEXUS;

	/// <summary>
	/// The mage standing on the level, or null when there is none.
	/// </summary>
	public Character mage
	{
		get
		{
			return FindCharacter(TYPE_MAGE);
		}
	}

	/// <summary>
	/// Merlin standing on the level, or null when there is none.
	/// </summary>
	public Character merlin
	{
		get
		{
			return FindCharacter(TYPE_MERLIN);
		}
	}

	/// <summary>
	/// The first of the level's static characters of this type, or null. The nexus pre-spawn is not
	/// one of them.
	/// </summary>
	public Character FindCharacter(int type)
	{
		for (int i = 0; i < static_characters.Count; i++)
		{
			if (static_characters[i] == null)
				continue;

			Character character = (Character)static_characters[i].GetComponent(typeof(Character));
			if (character != null && character.character_type == type)
				return character;
		}
		return null;
	}

	/// <summary>
	/// The character standing on the cell, or null. Without only_static the nexus pre-spawn, which
	/// leaves its cell free, counts as well.
	/// </summary>
	public Character FindCharacter(POINT point, bool only_static)
	{
		for (int i = 0; i < static_characters.Count; i++)
		{
			if (static_characters[i] == null)
				continue;

			Character character = (Character)static_characters[i].GetComponent(typeof(Character));
			if (character != null && character.CompareWithPoint(point))
				return character;
		}

		if (!only_static && nexus_spawn != null)
		{
			Character nexus_char = (Character)nexus_spawn.GetComponent(typeof(Character));
			if (nexus_char != null && nexus_char.CompareWithPoint(point))
				return nexus_char;
		}
		return null;
	}

	public Block FindBlock(POINT map_point)
	{
		return FindBlock(map_point, 1);
	}

	/// <summary>
	/// CalcPath with the way filled in, both as cells and as vectors.
	/// </summary>
	public bool CalcPath(out List<Vector2> _path_final_vector, out List<BaseObj.POINT> _path_final, int start_column, int start_row, int final_column, int final_row)
	{
		return CalcPath(out _path_final_vector, out _path_final, start_column, start_row, final_column, final_row, true);
	}

	/// <summary>
	/// Finds the way of selected_object to the cell move_pos_x, move_pos_y and starts it: the hero
	/// walks it (Hero.MoveHero, once the level marks it as moving_object), a block moves along it
	/// (Block.MoveBlock). Returns true when a way exists. A block moved as a turn (new_turn) lets new
	/// blocks be born when it arrives; a block pushed by magic does not (Block.magic_move_block).
	/// </summary>
	public bool FindPathForMove(bool new_turn)
	{
		if (selected_object == hero_script.gameObject)
		{
			POINT target = new POINT(move_pos_x, move_pos_y);
			Character ch = FindCharacter(target, true);
			Block bl = FindBlock(target, 1);

			// As ShowWay does for the way it shows: a character, an open door or an artefact keeps
			// its cell closed for the hero, so the cell is opened for the search only and the way
			// may end there. The walker stops short of a character or an artefact
			// (ConvertPathToVector) and walks into a door.
			bool open_target = ch != null || bl != null && (bl.block_type == DOOR || IsArtefact(bl.block_type));
			if (open_target)
			{
				pathfinding_map_for_hero[move_pos_x, move_pos_y] = 0;
			}
			bool found = CalcPath(out hero_script.path_final_vector, out hero_script.path_final, hero_script.column, hero_script.row, move_pos_x, move_pos_y);
			if (open_target)
			{
				pathfinding_map_for_hero[move_pos_x, move_pos_y] = 1;
			}

			// A walk to a character ends with its dialogue (Hero.MoveHero).
			speak_with_character = found && ch != null;
			if (speak_with_character)
			{
				speak_character_positions = target;
			}
			// A walk to an artefact ends with its opening (CheckHeroInExitOrOnBlock).
			artefact_block = found && bl != null && IsArtefact(bl.block_type) ? bl : null;
			return found;
		}

		Block block = (Block)selected_object.GetComponent(typeof(Block));
		if (block == null)
			return false;

		if (!CalcPath(out block.path_final_vector, out block.path_final, block.column, block.row, move_pos_x, move_pos_y))
			return false;

		// The block takes its new cell at once, so the maps and the board see it there while it
		// moves; MoveBlock only carries the picture along the way and, on arrival, checks the
		// board from its cell.
		pathfinding_map[block.column, block.row] = 0;
		pathfinding_map_for_hero[block.column, block.row] = 0;
		block.column = move_pos_x;
		block.row = move_pos_y;
		pathfinding_map[block.column, block.row] = 1;
		pathfinding_map_for_hero[block.column, block.row] = 1;

		block.path_count = 0;
		block.move_speed = block.start_move_speed;
		block.magic_move_block = !new_turn;
		block.moving_object = block.gameObject;

		return true;
	}

	/// <summary>
	/// Checks the hero's cell for an exit, a door without a lock, and for a block the hero can take.
	/// With apply set the hero goes into the door (Block.hero_in_door) or takes the block
	/// (Block.take_block), and an artefact that the hero walked to opens; without it only the
	/// answer is given.
	/// </summary>
	public bool CheckHeroInExitOrOnBlock(bool apply)
	{
		// The hero stops beside the artefact that it walked to.
		if (apply && artefact_block != null)
		{
			OpenArtefact();
		}

		Block block = FindBlock(hero_script.column, hero_script.row, 1);
		if (block == null)
			return false;

		if (IsDoorBlock(block.block_type) && block.lock_for_door == null)
		{
			if (apply)
				block.hero_in_door = true;
			return true;
		}

		if (BlockCanTake(block.block_type))
		{
			if (apply)
			{
				block.take_block = true;
				// A gem or a gift that leaves the board may open the gem doors.
				if (block.block_type == ITEM_JEVEL)
					StartCoroutine(WaitTakenAndOpenGemsLock(block));
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// A gem or a gift (block type 66) that the hero took leaves the board when its take is over;
	/// then the gem doors may open (open_door_with_gems: Update opens them once no dialogue runs,
	/// if no gem is still needed).
	/// </summary>
	IEnumerator WaitTakenAndOpenGemsLock(Block block)
	{
		while (block != null)
		{
			yield return null;
		}
		open_door_with_gems = true;
	}

	/// <summary>
	/// The hero's walk to an artefact (artefact_block, FindPathForMove) ended next to it: the
	/// artefact opens (ArtefactLogic OPEN), and when its opening is over it is recorded as found
	/// and ends the level.
	/// </summary>
	void OpenArtefact()
	{
		ArtefactLogic logic = (ArtefactLogic)artefact_block.GetComponent(typeof(ArtefactLogic));
		if (logic != null)
		{
			logic.ChangeState(ArtefactLogic.ARTEFACT_STATE.OPEN);
		}
		artefact_block = null;
	}

	// дверь без замка, в которую может войти герой
	public bool CheckDoor(POINT point)
	{
		Block block = FindBlock(point, 1);
		return block != null && IsDoorBlock(block.block_type) && block.lock_for_door == null;
	}

	public bool CheckCharacters(POINT point)
	{
		return FindCharacter(point, true) != null;
	}

	public bool CheckArtefact(POINT point)
	{
		Block block = FindBlock(point, 1);
		return block != null && IsArtefact(block.block_type);
	}

	/// <summary>
	/// Closes the doors that the cursor opened (Block.cursor_on_door) once the way is taken away. A
	/// door the hero walks to keeps its own flag and stays open.
	/// </summary>
	public void CloseAllOpenedDoor()
	{
		for (int i = 0; i < blocks_array.Count; i++)
		{
			Block block = blocks_array[i];
			if (block != null && IsDoorBlock(block.block_type))
			{
				block.cursor_on_door = false;
			}
		}
	}

	/// <summary>
	/// How many blocks of the ordinary types 1 to 14 stand on the first layer; with none left new
	/// ones are born.
	/// </summary>
	public int CheckSimpleBlockCount()
	{
		int count = 0;
		for (int i = 0; i < blocks_array.Count; i++)
		{
			if (blocks_array[i].block_type >= 1 && blocks_array[i].block_type <= 14)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Started when an exit door comes out from under a block (CreateBonusFromBlock). Once no
	/// dialogue is running, and when no gem is still needed on the level (OpenGemsLock), the
	/// dialogue of the given logic (3, GO_TO_EXIT) is shown, once a level.
	/// </summary>
	IEnumerator ShowMessageIfAllFound(int dialog_logic)
	{
		yield return null;
		while (dialogue_script.CheckStartedDialogue() != 0)
		{
			yield return null;
		}

		int gem_type;
		if (!show_message_on_this_level && OpenGemsLock(true, out gem_type) == 0)
		{
			show_message_on_this_level = true;
			StartDialog((DilaogLogic)dialog_logic);
		}
	}

	/// <summary>
	/// A dialogue can still be shown when it has not been shown yet. When the artefact of the level
	/// was already found (CreateBlock puts an exit in its place), the start and finish dialogues
	/// are not shown.
	/// </summary>
	bool CanShowDialog(DialogData dialog)
	{
		if (dialog.AlreadyShow)
			return false;

		if (dont_show_start_and_finish_dialogs &&
		    (dialog.logic_num == (int)DilaogLogic.START_NEXUS ||
		     dialog.logic_num == (int)DilaogLogic.START_FAIRY ||
		     dialog.logic_num == (int)DilaogLogic.GO_TO_EXIT))
			return false;

		return true;
	}

	/// <summary>
	/// The first dialogue on the cell that can still be shown, or null.
	/// </summary>
	public DialogData FindFirstDialog(POINT point)
	{
		for (int i = 0; i < dialogs.Count; i++)
		{
			DialogData dialog = dialogs[i];
			if (dialog.position.column == point.column && dialog.position.row == point.row && CanShowDialog(dialog))
				return dialog;
		}
		return null;
	}

	DialogData FindDialog(DilaogLogic logic)
	{
		for (int i = 0; i < dialogs.Count; i++)
		{
			DialogData dialog = dialogs[i];
			if (dialog.logic_num == (int)logic && CanShowDialog(dialog))
				return dialog;
		}
		return null;
	}

	public bool IsDialogExist(DilaogLogic logic)
	{
		return FindDialog(logic) != null;
	}

	/// <summary>
	/// Whether a dialogue waits on the cell; logic_num gets its logic, -1 when there is none.
	/// </summary>
	public bool IsDialogExist(int col, int row, out int logic_num)
	{
		DialogData dialog = FindFirstDialog(new POINT(col, row));
		if (dialog == null)
		{
			logic_num = -1;
			return false;
		}
		logic_num = dialog.logic_num;
		return true;
	}

	/// <summary>
	/// Starts the first dialogue on the cell speak_character_positions.
	/// </summary>
	public void StartDialog()
	{
		DialogData dialog = FindFirstDialog(speak_character_positions);
		if (dialog != null)
		{
			StartDialog(dialog);
		}
	}

	/// <summary>
	/// Starts the first dialogue of this logic that can still be shown.
	/// </summary>
	public void StartDialog(DilaogLogic logic)
	{
		DialogData dialog = FindDialog(logic);
		if (dialog != null)
		{
			StartDialog(dialog);
		}
	}

	/// <summary>
	/// Each dialogue is shown once. The character on the dialogue's cell learns that its dialogue
	/// began (Character.dialog_started) and takes away its hint bubble.
	/// </summary>
	void StartDialog(DialogData dialog)
	{
		dialog.AlreadyShow = true;
		if (dialogue_script.StartDialogue(pack_num, level_num, dialog.number))
		{
			Character character = FindCharacter(dialog.position, true);
			if (character != null)
			{
				character.dialog_started = true;
			}
		}
	}

	#region выбор магии

	public void ChooseLightningBoltMagic()
	{
		ChooseMagic(MAGIC.M_LIGHTNING_BOLT);
	}

	public void ChooseBombMagic()
	{
		ChooseMagic(MAGIC.M_BOMB);
	}

	/// <summary>
	/// The earthquake shakes the whole board and needs no target, so it is cast at once. If a
	/// shake is still running ApplyMagic refuses it and the spell stays chosen, to be cast by a
	/// click.
	/// </summary>
	public void ChooseEarthquake()
	{
		ChooseMagic(MAGIC.M_EARTHQUAKE);
		can_use_magic = true;
		ApplyMagic();
	}

	public void ChooseCreateBackTile()
	{
		ChooseMagic(MAGIC.M_CREATE_BACK_TILE);
	}

	public void ChooseTeleportHero()
	{
		ChooseMagic(MAGIC.M_TELEPORT_HERO);
	}

	public void ChooseImpuls()
	{
		ChooseMagic(MAGIC.M_IMPULS);
	}

	public void ChooseClone()
	{
		ChooseMagic(MAGIC.M_CLONE);
	}

	/// <summary>
	/// The gift falls near the middle of the screen and needs no target, so it is cast at once
	/// (the gift tutorial keeps the mouse off the board meanwhile).
	/// </summary>
	public void ChooseGift()
	{
		ChooseMagic(MAGIC.M_GIFT);
		can_use_magic = true;
		ApplyMagic();
	}

	/// <summary>
	/// Selects the spell and enters magic mode: the tiles preview where it applies
	/// (CheckBackTilesEmission), and a click on the board casts it (ApplyMagic). Until the
	/// preview says otherwise, the spell can't be applied.
	/// </summary>
	private void ChooseMagic(MAGIC _magic)
	{
		// the preview of a spell chosen before goes
		ClearBackExplodes();
		selected_magic = _magic;
		magic_mode = true;
		can_use_magic = false;
		// points that no cell has, so the preview is drawn for the cell under the cursor at once
		last_chain_pos = new POINT(-1000, -1000);
		last_back_tile_point = new POINT(-1000, -1000);
	}

	#endregion

	#region мета магия метеориты

	/// <summary>
	/// The bomb spell. The main meteorite falls on the cell and, when it lands, calls
	/// ExplodeMeteorit, which blasts the square of bomb_radius_magic. Small meteorites fall on
	/// random cells of that square. With the artefact's radius 2 the second prefabs are used, and
	/// meteorit_count_radius_2 small ones instead of meteorit_count_radius_1.
	/// </summary>
	public void ExplodeMagicBomb(POINT _point)
	{
		// the camera shakes of the landings start from here
		save_camera_pos = Camera.mainCamera.transform.position;

		GameObject main_prefab = meteorit_main;
		GameObject small_prefab = meteorit;
		int count = meteorit_count_radius_1;
		if (bomb_radius_magic > 1)
		{
			main_prefab = meteorit_main_2;
			small_prefab = meteorit_2;
			count = meteorit_count_radius_2;
		}

		// a meteorite is placed on the cell it lands on; MeteoritMove lifts it and lets it fall
		GameObject obj = (GameObject)Instantiate(main_prefab, ConvertPointToVector(_point), Quaternion.identity);
		MeteoritMove meteorit_move = obj.GetComponent<MeteoritMove>();
		meteorit_move.SetPoint(_point.column, _point.row);

		for (int i = 0; i < count; i++)
		{
			int column = _point.column + UnityEngine.Random.Range(-bomb_radius_magic, bomb_radius_magic + 1);
			int row = _point.row + UnityEngine.Random.Range(-bomb_radius_magic, bomb_radius_magic + 1);
			obj = (GameObject)Instantiate(small_prefab, ConvertPointToVector(column, row), Quaternion.identity);
			meteorit_move = obj.GetComponent<MeteoritMove>();
			meteorit_move.SetPoint(column, row);
			// over a cell without a tile the meteorite falls through and is destroyed
			meteorit_move.dont_have_tile = FindBackTile(column, row) == null;
		}
	}

	/// <summary>
	/// Called by the main meteorite of the bomb spell when it lands: a magic bomb blast around the
	/// cell, which chains into the bombs it hits, and then the chests next to what it cleared.
	/// </summary>
	public void ExplodeMeteorit(int _column, int _row)
	{
		// a new blast: its own budget of chained bombs and its own list of bombs already blown
		recurse_bomb_count = 0;
		already_explosed_bomb.Clear();
		ExplodeBomb(new POINT(_column, _row), false, true);
		ExplodeChests();
	}

	#endregion

	/// <summary>
	/// A short camera shake. It runs on the earthquake's shake in Update, around save_camera_pos,
	/// which the caller saves first, for shake_effect_time at the given strength. A shake that is
	/// already running keeps its longer time and its greater strength.
	/// </summary>
	public void SmallShake(int _strength)
	{
		if (!earthquake || earthquake_strength < _strength)
		{
			earthquake_strength = _strength;
		}
		if (!earthquake || curr_earthquake_time < shake_effect_time)
		{
			curr_earthquake_time = shake_effect_time;
		}
		earthquake = true;
	}

	// определить блок на взрыв: блок цепочки, каждый следующий с задержкой
	void BlockForExplode(Block block)
	{
		BlockForExplode(block, true);
	}

	// определить блок на взрыв не от бомбы и не от метеорита
	void BlockForExplode(Block block, bool add_delay)
	{
		BlockForExplode(block, add_delay, false, false);
	}
}
