using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The board's special blocks and rules on pack 3 (Assets/Resources/_levels/pack3-level1, -level2).</summary>
public class BoardTests : GameTest
{
	Level level;

	/// <summary>
	/// Anna, who has played up to the given level of pack 3, starts the game as the menu's Play
	/// does: the level after the last one done, from her progress.
	/// </summary>
	void StartLevel(int level_in_pack)
	{
		MegaGUI.current_player = "Anna";
		PlayerPrefs.SetString("PlayersList", "Anna");
		PlayerPrefs.SetString("Active", "Anna");
		int[] progress = new int[InsertHighScore.level_count];
		int current = 20 + level_in_pack - 1;
		for (int i = 0; i < current; i++)
			progress[i] = 2;
		progress[current] = 1;
		InsertHighScore.SetLevelProgress(progress);
		Level.ai_take_hero_life = false;
		GameLoop.reset_level = false;
		GameLoop.need_set_fade_pause = false;
		MegaGUI.UpdatePL(InsertHighScore.GetLastLevelEasy());
		Load("_Game_scene");
		level = GameObject.Find("Game").GetComponent<Level>();
		FramesUntil(() => !level.CheckFlyingBlock() && !Level.disable_mouse_reaction, 600, "the blocks land");
		Frames(60);
	}

	static Vector3 CellPoint(int column, int row)
	{
		return Camera.main.WorldToScreenPoint(new Vector3(BaseObj.CalcPosX(column), 0f, BaseObj.CalcPosY(row)));
	}

	void ClickCell(int column, int row)
	{
		Vector3 p = CellPoint(column, row);
		Command("mouse " + p.x + " " + p.y);
		Frames(3);
		Command("click " + p.x + " " + p.y);
	}

	/// <summary>The block on the first layer of the cell, or null.</summary>
	Block At(int column, int row)
	{
		return level.FindBlock(column, row, 1);
	}

	string Type(int column, int row)
	{
		Block b = At(column, row);
		return b == null ? "-" : b.block_type.ToString();
	}

	/// <summary>Waits until no block moves, waits to explode, fades or falls.</summary>
	void Still()
	{
		FramesUntil(() => level.moving_object == null && !level.blocks_array.Concat(level.second_blocks_array)
			.Any(b => b.moving_object != null || b.for_explode || b.NeedDelete || b.Falling)
			&& Object.FindObjectsOfType(typeof(Rocket)).Length == 0 && Object.FindObjectsOfType(typeof(ChainMoveEffect)).Length == 0,
			900, "the board is still");
		Frames(10);
	}

	/// <summary>Selects the block at (from) and sends it to the empty cell (to), as a player clicks.</summary>
	void Move(int from_column, int from_row, int to_column, int to_row)
	{
		Block block = At(from_column, from_row);
		ClickCell(from_column, from_row);
		ClickCell(to_column, to_row);
		Assert.NotNull(block.moving_object);
		Still();
	}

	[Fact]
	public void BombBlastsASquareDynamiteACrossAndARocketThreeBlocks()
	{
		StartLevel(1);
		// Red to (4, 3): red, bomb, red explode, and the bomb takes the square around it, the
		// metal block (3, 4) too.
		Move(5, 1, 4, 3);
		foreach (int column in new int[] { 2, 3, 4 })
			foreach (int row in new int[] { 2, 3, 4 })
				Assert.Equal("-", Type(column, row));
		Assert.Contains("[sound] bomb_explode", log.ToString());
		Assert.Contains("[sound] metal_block_destroy", log.ToString());
		Assert.Equal("5", Type(2, 5));

		// Red to (9, 3): the dynamite takes two cells each way in a cross, not the corners.
		Move(10, 1, 9, 3);
		foreach (int column in new int[] { 6, 7, 8, 9, 10 })
			Assert.Equal("-", Type(column, 3));
		foreach (int row in new int[] { 1, 2, 4, 5 })
			Assert.Equal("-", Type(8, row));
		Assert.Equal("3", Type(9, 4));
		Assert.Contains("[sound] dynamite_explode", log.ToString());

		// Red to (8, 6): red, rocket, red explode, and the rocket's three rockets each fly to a
		// block somewhere on the board and break it.
		ClickCell(10, 6);
		ClickCell(8, 6);
		FramesUntil(() => Object.FindObjectsOfType(typeof(Rocket)).Length == 3, 300, "three rockets");
		GameObject[] targets = Object.FindObjectsOfType(typeof(Rocket)).Cast<Rocket>().Select(r => r.target).ToArray();
		Assert.All(targets, t => Assert.True(t.GetComponent<Block>().rocket_select_for_destroy));
		Still();
		Assert.All(targets, t => Assert.True(t == null));
		Assert.Equal("-", Type(7, 6));
		Assert.Contains("[sound] rocket_explode", log.ToString());
	}

	[Fact]
	public void LightningStrikesEveryBlockOfItsChainsColourAndRainbowJoinsAnyChain()
	{
		StartLevel(1);
		// Yellow to (9, 8): yellow, lightning, yellow explode, and the lightning runs on to the
		// other yellows of the board.
		Move(10, 9, 9, 8);
		Assert.Contains("[sound] chain_explode", log.ToString());
		Assert.DoesNotContain(level.blocks_array, b => b.block_type == 3);

		// Blue to (9, 10): the rainbow stands in for a blue; the other blues stay.
		Move(10, 10, 9, 10);
		Assert.Contains("[sound] rainbow_explode", log.ToString());
		Assert.Equal("-", Type(8, 10));
		Assert.Equal("-", Type(7, 10));
		Assert.Equal("2", Type(4, 2));
		// The ways drawn for the two moves have faded out and gone.
		Frames(60);
		Assert.DoesNotContain(Object.FindObjectsOfType(typeof(FadeScale)).Cast<FadeScale>(), f => f.transform.parent.name.StartsWith("way_"));
	}

	[Fact]
	public void ChestsOpenBesideAnExplosionMetalOnlySparksIceBreaksALayerAndTheUpperBlockDrops()
	{
		StartLevel(1);
		Block ice = At(3, 8);
		Assert.True(ice.double_frozen);
		// Under the mouse the bomb's look casts its shadow, smaller for the mouse so near.
		Block bomb = At(3, 3);
		Vector3 p = CellPoint(3, 3);
		Command("mouse " + p.x + " " + p.y);
		FramesUntil(() => bomb.GetComponentInChildren<ChangeShadow>() != null, 120, "its look under the mouse");
		Frames(1);
		ChangeShadow shadow = bomb.GetComponentInChildren<ChangeShadow>();
		Assert.Equal("bomb_shadow_push", shadow.renderer.sharedMaterial.name);
		Assert.True(shadow.transform.localScale.x < 0.6f);
		// The chest glows red.
		p = CellPoint(2, 9);
		Command("mouse " + p.x + " " + p.y);
		Frames(30);
		Assert.True(At(2, 9).transform.Find("body").renderer.material.GetColor("_Emission").r > 0.8f);
		// Green to (4, 8): green, double-frozen green, green.
		Move(5, 10, 4, 8);
		// The chest beside the cleared green (2, 8) breaks; the metal block beside the ice only sparks.
		Assert.Equal("-", Type(2, 9));
		Assert.Contains("[sound] wood_block_destroy", log.ToString());
		Assert.Equal("17", Type(3, 7));
		Assert.Contains("[sound] metal_block_sparks", log.ToString());
		Assert.DoesNotContain("[sound] metal_block_destroy", log.ToString());
		// The ice loses one of its two layers and the block stays.
		Assert.Same(ice, At(3, 8));
		Assert.False(ice.double_frozen);
		Assert.True(ice.frozen);
		Assert.Contains("[sound] frozen_destroy", log.ToString());
		// The purple block above the cleared green drops onto the first layer.
		Assert.Equal("5", Type(2, 8));
		Assert.Empty(level.second_blocks_array);
		Assert.Equal(0f, At(2, 8).transform.position.y);
	}

	[Fact]
	public void AHiddenCoinComesOutAndTheManaFliesToItsMagicButton()
	{
		StartLevel(1);
		MagicButton bomb = GameLoop.GetMagicButtonScript("game bomb");
		Assert.Equal(0, bomb.ManaCount);
		// Purple to (4, 5): three purples, a coin hidden under (2, 5).
		Move(5, 6, 4, 5);
		Assert.Equal(63, At(2, 5).object_type);
		Assert.Single(level.blocks_array, b => b.object_type == 63);
		Assert.Contains("[sound] hidden_coin_appear", log.ToString());
		FramesUntil(() => bomb.ManaCount == 3, 300, "three mana on the bomb button");
		Frames(60);
		Assert.Equal(3, bomb.ManaCount);
	}

	[Fact]
	public void WithNoMoveLeftTheFairyOffersARestart()
	{
		StartLevel(2);
		// A move is left: nothing is said.
		Command("seconds 6");
		Assert.Equal(DialogueState.isNotStarted, Level.dialogue_script.CheckStartedDialogue());
		// Red to (4, 2) uses it; five seconds later the fairy says there is none.
		Move(5, 5, 4, 2);
		Assert.Equal("-", Type(2, 2));
		Command("seconds 6");
		Assert.NotEqual(DialogueState.isNotStarted, Level.dialogue_script.CheckStartedDialogue());
		Assert.Contains(GUI.drawn, r => r.text != null && r.text.Contains("no moves left"));
	}
}
