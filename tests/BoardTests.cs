using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The board's special blocks and rules on pack 3 (Assets/Resources/_levels/pack3-level1, -level2).</summary>
public class BoardTests : HeroLevelTest
{
	/// <summary>Anna, who has played up to the given level of pack 3, starts it.</summary>
	void StartLevel(int level_in_pack)
	{
		StartGame(3, level_in_pack - 1, string.Join("|", Enumerable.Repeat("2", 20 + level_in_pack - 1).ToArray()) + "|1");
		Settle();
	}

	[Fact]
	public void BombBlastsASquareDynamiteACrossAndARocketThreeBlocks()
	{
		StartLevel(1);
		// Red to (8, 7): red, bomb, red explode, and the bomb takes the square around it, the
		// metal block (7, 8) too.
		Move(9, 5, 8, 7);
		foreach (int column in new int[] { 6, 7, 8 })
			foreach (int row in new int[] { 6, 7, 8 })
				Assert.Equal("-", Type(column, row));
		Assert.Contains("[sound] bomb_explode", log.ToString());
		Assert.Contains("[sound] metal_block_destroy", log.ToString());
		Assert.Equal("5", Type(6, 9));

		// Red to (13, 7): the dynamite takes two cells each way in a cross, not the corners.
		Move(14, 5, 13, 7);
		foreach (int column in new int[] { 10, 11, 12, 13, 14 })
			Assert.Equal("-", Type(column, 7));
		foreach (int row in new int[] { 5, 6, 8, 9 })
			Assert.Equal("-", Type(12, row));
		Assert.Equal("3", Type(13, 8));
		Assert.Contains("[sound] dynamite_explode", log.ToString());

		// Red to (12, 10): red, rocket, red explode, and the rocket's three rockets each fly to a
		// block somewhere on the board and break it.
		ClickCell(14, 10);
		ClickCell(12, 10);
		FramesUntil(() => Engine.SceneObjects().Count(o => o.GetComponent<Rocket>() != null) == 3, 300, "three rockets");
		GameObject[] targets = Engine.SceneObjects().Select(o => o.GetComponent<Rocket>()).Where(r => r != null).Select(r => r.target).ToArray();
		Assert.All(targets, t => Assert.True(t.GetComponent<Block>().rocket_select_for_destroy));
		Still();
		Assert.All(targets, t => Assert.True(t == null));
		Assert.Equal("-", Type(11, 10));
		Assert.Contains("[sound] rocket_explode", log.ToString());
	}

	[Fact]
	public void LightningStrikesEveryBlockOfItsChainsColourAndRainbowJoinsAnyChain()
	{
		StartLevel(1);
		// Yellow to (13, 12): yellow, lightning, yellow explode, and the lightning runs on to the
		// other yellows of the board.
		Move(14, 13, 13, 12);
		Assert.Contains("[sound] chain_explode", log.ToString());
		Assert.DoesNotContain(level.blocks_array, b => b.block_type == 3);

		// Blue to (13, 14): the rainbow stands in for a blue; the other blues stay.
		Move(14, 14, 13, 14);
		Assert.Contains("[sound] rainbow_explode", log.ToString());
		Assert.Equal("-", Type(12, 14));
		Assert.Equal("-", Type(11, 14));
		Assert.Equal("2", Type(8, 6));
		// The ways drawn for the two moves have faded out and gone.
		Frames(60);
		Assert.DoesNotContain(Engine.SceneObjects().Select(o => o.GetComponent<FadeScale>()).Where(f => f != null), f => f.transform.parent.name.StartsWith("way_"));
	}

	[Fact]
	public void ChestsOpenBesideAnExplosionMetalOnlySparksIceBreaksALayerAndTheUpperBlockDrops()
	{
		StartLevel(1);
		Block ice = BlockAt(7, 12);
		Assert.True(ice.double_frozen);
		// Under the mouse the bomb's look casts its shadow, smaller for the mouse so near.
		Block bomb = BlockAt(7, 7);
		Vector3 p = CellPoint(7, 7);
		Command("mouse " + p.x + " " + p.y);
		FramesUntil(() => bomb.GetComponentInChildren<ChangeShadow>() != null, 120, "its look under the mouse");
		Frames(1);
		ChangeShadow shadow = bomb.GetComponentInChildren<ChangeShadow>();
		Assert.Equal("bomb_shadow_push", shadow.renderer.sharedMaterial.name);
		Assert.True(shadow.transform.localScale.x < 0.6f);
		// The chest glows red.
		p = CellPoint(6, 13);
		Command("mouse " + p.x + " " + p.y);
		Frames(30);
		Assert.True(BlockAt(6, 13).transform.Find("body").renderer.material.GetColor("_Emission").r > 0.8f);
		// Green to (8, 12): green, double-frozen green, green.
		Move(9, 14, 8, 12);
		// The chest beside the cleared green (6, 12) breaks; the metal block beside the ice only sparks.
		Assert.Equal("-", Type(6, 13));
		Assert.Contains("[sound] wood_block_destroy", log.ToString());
		Assert.Equal("17", Type(7, 11));
		Assert.Contains("[sound] metal_block_sparks", log.ToString());
		Assert.DoesNotContain("[sound] metal_block_destroy", log.ToString());
		// The ice loses one of its two layers and the block stays.
		Assert.Same(ice, BlockAt(7, 12));
		Assert.False(ice.double_frozen);
		Assert.True(ice.frozen);
		Assert.Contains("[sound] frozen_destroy", log.ToString());
		// The purple block above the cleared green drops onto the first layer.
		Assert.Equal("5", Type(6, 12));
		Assert.Empty(level.second_blocks_array);
		Assert.Equal(0f, BlockAt(6, 12).transform.position.y);
	}

	[Fact]
	public void AHiddenCoinComesOutAndTheManaFliesToItsMagicButton()
	{
		StartLevel(1);
		MagicButton bomb = GameLoop.GetMagicButtonScript("game bomb");
		Assert.Equal(0, bomb.ManaCount);
		// Purple to (8, 9): three purples, a coin hidden under (6, 9).
		Move(9, 10, 8, 9);
		Assert.Equal(63, BlockAt(6, 9).object_type);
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
		// Red to the board's corner (4, 11): a move is left, nothing is said (the check reads the
		// cells around each red).
		Move(6, 6, 4, 11);
		Command("seconds 6");
		Assert.Equal(DialogueState.isNotStarted, Level.dialogue_script.CheckStartedDialogue());
		Assert.DoesNotContain("[exception]", log.ToString());
		// Back, and red to (8, 6) uses the last move; five seconds later the fairy says there is none.
		Move(4, 11, 6, 6);
		Move(9, 9, 8, 6);
		Assert.Equal("-", Type(6, 6));
		Command("seconds 6");
		Assert.NotEqual(DialogueState.isNotStarted, Level.dialogue_script.CheckStartedDialogue());
		Assert.Contains(GUI.drawn, r => r.text != null && r.text.Contains("no moves left"));
		// Its OK starts the level again.
		Command("press OK");
		FramesUntil(() => BlockAt(6, 6) != null && BlockAt(9, 9) != null, 900, "the level again");
	}
}
