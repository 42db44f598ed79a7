using UnityEngine;

public partial class Level : BaseObj
{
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
