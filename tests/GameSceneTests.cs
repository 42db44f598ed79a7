using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game scene: a level loads from its XML and the board plays.</summary>
public class GameSceneTests : HeroLevelTest
{
	[Fact]
	public void LevelLoadsFromItsXml()
	{
		StartGame(1, 0);
		Assert.Equal(1, level.pack_num);
		Assert.Equal(1, level.level_num);
		Assert.Equal(31, BaseObj.level_size_x);
		Assert.Equal(217, level.back_tiles.Count);
		Assert.Equal(17, Level.hero_script.column);
		Assert.Equal(11, Level.hero_script.row);
		Assert.Equal("1", Type(11, 18));
		// The flower 95 on (11, 18) is a coin hidden under the block; flower 2 is a decoration.
		Assert.Equal(63, level.FindBlock(11, 18, 1).hidden_bonus_type);
		Assert.NotNull(GameObject.Find("flower_2(Clone)"));
		Assert.NotNull(GameObject.Find("skybox_1(Clone)"));
		Assert.True(RenderSettings.fog);
		Assert.Equal(0.8f, GameObject.Find("maine_base_direct_light").light.intensity, 3);
		// The fairy's voice waits until the music control lets it in.
		Frames(1);
		Assert.False(GameObject.Find("voice").audio.isPlaying);
		Settle();
		Assert.Contains("[sound] town_music (loop) on music", log.ToString());
		Assert.Contains("[sound] hero_appear", log.ToString());
		// Flower 2's brush shows one cell of its sheet of 4 by 4.
		Assert.Equal(new Vector2(0f, 0.75f), GameObject.Find("flower_2(Clone)").renderer.material.mainTextureOffset);
		// Two seconds after the landing the still blocks and their dust are merged by colour.
		Frames(70);
		Assert.True(GameObject.Find("BlockParent_1").GetComponent<MeshFilter>().mesh.vertices.Length > 0);
		Assert.True(GameObject.Find("DustParent_1").GetComponent<MeshFilter>().mesh.vertices.Length > 0);

		// Restarting the level builds it anew.
		level.BeginLevel(1, 1);
		Settle();
		Assert.Equal("1", Type(15, 19));
		Assert.Equal(217, level.back_tiles.Count);
	}

	[Fact]
	public void AfterThePacksLastLevelTheNextPackBegins()
	{
		// Pack 1 has no level 11, so the level after 1-10 is 2-1: the pack changes, the camera
		// takes the isometric angle and scrolls again.
		StartGame(1, 10);
		Assert.Equal(2, level.pack_num);
		Assert.Equal(1, level.level_num);
		Assert.True(Camera.main.GetComponent<MouseMapScroll2>().enabled);
		Assert.DoesNotContain("[exception]", log.ToString());
	}

	[Fact]
	public void BeginLevelCountsTheCoinsCollectedOnTheLevelItLoads()
	{
		StartGame(1, 1);
		// The coin hidden on 1-1 was collected before.
		InsertHighScore.SetFoundedCoinsOnLevel(1, 1, 1, 0, 0, 1);
		level.BeginLevel(1, 1);
		Assert.Equal(1, level.pack_num);
		Assert.Equal(0, level.FindBlock(11, 18, 1).hidden_bonus_type);
	}

	[Fact]
	public void SelectedBlockMovesAlongTheWayToAClickedCell()
	{
		StartGame(1, 0);
		Settle();
		ClickCell(15, 19);
		GameObject red = level.selected_object;
		Assert.Equal(level.FindBlock(15, 19, 1).gameObject, red);
		Assert.NotNull(level.showing_object);

		// The way to the cell under the mouse is found and its preview follows.
		Hover(17, 24);
		Assert.Equal(17, Level.way.column);
		Assert.True(Level.way.CheckPath());
		// The cell lights up green, as the way leads there.
		Frames(30);
		Color lit = Engine.SceneObjects().Select(o => o.GetComponent<ChangeBackgroundEmission>()).Single(c => c != null && c.mouse_over).renderer.material.color;
		Assert.True(lit.g > 0.9f && lit.r < 0.1f);

		// A right click lets the block go.
		Command("rclick " + CellPoint(17, 24).x + " " + CellPoint(17, 24).y);
		Assert.Null(level.selected_object);

		// Once its look of letting go has played, a click on a cell moves it there along the way.
		Frames(30);
		ClickCell(15, 19);
		Hover(17, 24);
		ClickCell(17, 24);
		Assert.Equal(red, red.GetComponent<Block>().moving_object);
		// On the long straight the moving look takes its acceleration material.
		FramesUntil(() => red.GetComponentInChildren<ChangeMaterial>() != null && red.GetComponentInChildren<ChangeMaterial>().renderer.material.name.Contains("acceleration"), 60, "the acceleration");
		Still();
		Assert.Equal(red, level.FindBlock(17, 24, 1).gameObject);
		Assert.Equal("-", Type(15, 19));
	}

	[Fact]
	public void ACellWithoutAWayIsDenied()
	{
		StartGame(1, 0);
		Settle();
		// The corner (17, 17) is closed in by three blocks.
		ClickCell(14, 21);
		Hover(17, 17);
		ClickCell(17, 17);
		Assert.Null(level.moving_object);
		Assert.Contains("[sound] hero_denial", log.ToString());
		Assert.Equal("2", Type(14, 21));
	}

	[Fact]
	public void ThreeOrMoreOfAColourExplode()
	{
		StartGame(1, 0);
		Settle();
		// Red to (13, 18): reds (11, 18), (12, 18), (13, 18) and (13, 17) make a chain of four.
		Move(15, 19, 13, 18);
		// 4*10*(4-4+1) for the chain and 10 for each block.
		Assert.Equal(80, Level.this_level_score);
		Assert.Equal("-", Type(12, 18));
		Assert.Equal("-", Type(13, 17));
	}

	/// <summary>The blocks born but not yet in play, by their cell.</summary>
	string[] Marks()
	{
		return Engine.SceneObjects().Select(o => o.GetComponent<Block>()).Where(b => b != null && b.newborn)
			.Select(b => BaseObj.CalcColumn(b.transform.position.x) + "," + BaseObj.CalcRow(b.transform.position.z)).OrderBy(x => x).ToArray();
	}

	[Fact]
	public void AfterAMoveWithoutMatchNewBlocksAreBornOnTheMarkedCells()
	{
		StartGame(1, 0);
		Settle();
		int blocks = level.blocks_array.Count;
		Move(15, 19, 17, 23);
		// Two cells (blocks_per_turn) are marked, none on the last row (nospawns).
		string[] marks = Marks();
		Assert.Equal(2, marks.Length);
		Assert.DoesNotContain(marks, m => m.EndsWith(",24"));
		Assert.Equal(blocks, level.blocks_array.Count);

		Move(14, 21, 15, 22);
		FramesUntil(() => Marks().Length == 2 && !marks.Intersect(Marks()).Any(), 600, "new marks");
		Frames(120);
		foreach (string m in marks)
		{
			string[] cell = m.Split(',');
			Assert.NotEqual("-", Type(int.Parse(cell[0]), int.Parse(cell[1])));
		}
		Assert.Equal(blocks + 2, level.blocks_array.Count);
	}

	[Fact]
	public void TheComputerMovesAfterThePlayerAndItsStonesStrikeTheHero()
	{
		StartGame(2, 0);
		Settle();
		LifeIndicator hero_life = Level.hero_script.GetComponentInChildren<LifeIndicator>();
		Assert.Equal(100f, hero_life.LifePercent);

		// Blue to (7, 9) makes three blues; their mana flies to the gift button (blue, 2).
		MagicButton gift = GameLoop.GetMagicButtonScript("game gift");
		Move(11, 6, 7, 9);
		FramesUntil(() => gift.ManaCount > 0, 300, "mana on the gift button");

		// Then Nexus moves: his stone (10, 6) joins the two at (7, 8), (8, 8), and the three fly at
		// the hero, who has no life left: the fight is lost.
		Assert.True(level.ai_next_turn);
		FramesUntil(() => Level.hero_script.curr_life <= 0f, 900, "the hero struck");
		Assert.Equal(0f, hero_life.LifePercent);
		Assert.Equal("-", Type(10, 6));
		Assert.True(level.restart);
		Assert.NotEqual(DialogueState.isNotStarted, Level.dialogue_script.CheckStartedDialogue());
		Level.dialogue_script.CloseDialogue();
		FramesUntil(() => hero.curr_life == hero.max_life && BlockAt(10, 6) != null, 900, "the fight again");
		Settle();

		// A stone to the board's corner (12, 12): Nexus reads the cells around it, then strikes.
		Move(10, 6, 12, 12);
		FramesUntil(() => hero.curr_life <= 0f, 900, "the hero struck");
	}

	[Fact]
	public void StonesOfThePlayerStrikeNexusAndWinTheFight()
	{
		StartGame(2, 0);
		Settle();
		Character nexus = level.FindCharacter(250);
		Move(10, 6, 9, 8);
		FramesUntil(() => nexus.IsLifeZero(), 600, "Nexus struck");
		Assert.Equal(0f, nexus.GetComponentInChildren<LifeIndicator>().LifePercent);
		FramesUntil(() => Level.dialogue_script.CheckStartedDialogue() != DialogueState.isNotStarted, 300, "the fight's dialogue");
		Assert.True(Level.end_level);
	}

	[Fact]
	public void LightAndFogChangeOverTime()
	{
		StartGame(1, 0);
		Color fog = RenderSettings.fogColor;
		float sun = GameObject.Find("maine_base_direct_light").light.intensity;
		Command("seconds 2");
		// Half of the level's 4 s: half way from the first colours to the second.
		Assert.Equal(0.4f, RenderSettings.fogColor.r, 1);
		Assert.Equal(0.6f, GameObject.Find("maine_base_direct_light").light.intensity, 1);
		Assert.Equal(0.002f, RenderSettings.fogDensity, 3);
		Assert.NotEqual(fog, RenderSettings.fogColor);
		Assert.NotEqual(sun, GameObject.Find("maine_base_direct_light").light.intensity);
	}

	[Fact]
	public void TheHudShowsTheScoreAndItsButtonsWork()
	{
		StartGame(1, 0);
		PlayerPrefs.SetInt("PlayerScore@" + MegaGUI.current_player, 1200);
		Settle();
		GText score = GameObject.Find("gfont_scores").GetComponent<GText>();
		Assert.Equal("001200", score.gword);
		// The cursor's picture is drawn at the mouse (which one depends on what is under it).
		Command("mouse 500 300");
		GuiRecord cursor = GUI.drawn.Last();
		Assert.StartsWith("<cursor_", cursor.text);
		Assert.Equal(500f, cursor.rect.x, 0);
		Assert.Equal(Screen.height - 300f, cursor.rect.y, 0);
		Move(15, 19, 13, 18);
		Frames(2);
		Assert.Equal("001280", score.gword);

		// The fairy's hint is off on 1-1.
		Command("click game help");
		Frames(60);
		Assert.Equal(DialogueState.isNotStarted, Level.dialogue_script.CheckStartedDialogue());

		// The door button pauses the game with its window.
		Command("click game door");
		Assert.True(Level.paused);
		Assert.True(GamePausedWindow.game_paused_window_show);
		Assert.Contains(GUI.drawn, r => r.text == "Continue");
		Command("key Escape");
		Assert.False(Level.paused);

		// On 2-1 the fairy gives her hint.
		StartGame(2, 0);
		Settle();
		Command("click game help");
		FramesUntil(() => GUI.drawn.Any(r => r.text != null && r.text.Contains("dark stones")), 120, "the fairy's hint");

		// Sent to the very spot she is at, the fairy lands there.
		Transform fairy = hero.GetFairy().transform;
		Vector3 spot = fairy.position;
		hero.ShowFairy(spot);
		Frames(60);
		Assert.True(Vector3.Distance(spot, fairy.position) < 1f);
		// The hint read, she comes back to the hero; sent off and called back in the first half of
		// her flight, she comes back again.
		Command("press OK");
		Command("press OK");
		FramesUntil(() => hero.CheckFairyInGame(), 300, "the fairy back with the hero");
		hero.ShowFairy(fairy.position + new Vector3(200f, 0f, 0f));
		Frames(5);
		hero.HideFairy();
		FramesUntil(() => hero.CheckFairyInGame(), 120, "the fairy back with the hero again");
	}
}
