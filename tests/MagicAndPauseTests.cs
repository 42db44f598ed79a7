using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Magic, restarting, the pause window, the tutorials and the cheats of the game scene.</summary>
public class MagicAndPauseTests : HeroLevelTest
{
	static readonly string all_levels = string.Join("|", Enumerable.Repeat("1", 60).ToArray());

	static MagicButton Button(string purpose)
	{
		return GameLoop.GetMagicButtonScript(purpose);
	}

	/// <summary>Level 1-1 for a player who has been everywhere: every magic button is open; the cheat gives them mana.</summary>
	void StartWithMagic()
	{
		StartGame(1, 0, all_levels);
		Settle();
		Command("type madab");
		Frames(2);
		Assert.Equal(30, Button("game bomb").ManaCount);
	}

	int Count(int type)
	{
		return level.blocks_array.Count(b => b.block_type == type);
	}

	/// <summary>As the player starts the program: the logos scene works out the screen (and the GUI scale), then the game.</summary>
	void StartFromLogos(int pack, int level_before)
	{
		Load("_Publisher_Logos");
		StartGame(pack, level_before);
		Settle();
	}

	// ---- magic ----

	[Fact]
	public void AMagicButtonWithManaEntersMagicModeAndAClickCastsTheBomb()
	{
		StartWithMagic();
		Command("click game bomb");
		Assert.True(Level.magic_mode);
		Assert.Equal(BaseObj.MAGIC.M_BOMB, level.selected_magic);
		Assert.Equal(20, Button("game bomb").ManaCount);

		// The tiles preview the blast around the cell under the mouse, lit orange; the magic's
		// effect follows the mouse.
		Hover(14, 21);
		Assert.True(level.can_use_magic);
		Assert.Contains(level.back_tiles, t => t.column == 15 && t.row == 22 && t.for_explode);
		Frames(30);
		Assert.Contains(Engine.SceneObjects().Select(o => o.GetComponent<ChangeBackgroundEmission>()).Where(c => c != null), c => c.renderer.material.color.b < 0.1f && c.renderer.material.color.g > 0.4f && c.renderer.material.color.g < 0.6f);
		Vector3 magic = GameObject.Find("selected_magic(Clone)").transform.position;
		Hover(15, 21);
		Assert.Equal(30f, (GameObject.Find("selected_magic(Clone)").transform.position - magic).magnitude, 0);
		// The preview follows the cursor to its cell in the very frame that it comes there.
		Vector3 far = CellPoint(13, 19);
		Input.SetMousePosition(far.x, far.y);
		Frames(1);
		Assert.Contains(level.back_tiles, t => t.column == 12 && t.row == 18 && t.for_explode);
		Assert.DoesNotContain(level.back_tiles, t => t.column == 16 && t.row == 22 && t.for_explode);
		ClickCell(14, 21);
		Assert.False(Level.magic_mode);
		FramesUntil(() => BlockAt(14, 21) == null && BlockAt(14, 22) == null, 600, "the meteorite's blast");
		// The landing brings the rain.
		Assert.Contains(Engine.SceneObjects(), o => o.GetComponent<StartEmitter>() != null);
		Assert.Equal(20, Button("game bomb").ManaCount);
	}

	[Fact]
	public void ARightClickOrTheSameButtonGivesTheManaBack()
	{
		StartWithMagic();
		Command("click game chain");
		Assert.Equal(20, Button("game chain").ManaCount);
		Vector3 p = CellPoint(16, 23);
		Command("rclick " + p.x + " " + p.y);
		Assert.False(Level.magic_mode);
		Assert.Equal(30, Button("game chain").ManaCount);

		// The button takes a click again once its press has played.
		Command("click game chain");
		Frames(60);
		Command("click game chain");
		Assert.False(Level.magic_mode);
		Assert.Equal(30, Button("game chain").ManaCount);

		// Another button takes its own mana and gives the first one's back.
		Frames(60);
		Command("click game chain");
		Command("click game impuls");
		Assert.Equal(BaseObj.MAGIC.M_IMPULS, level.selected_magic);
		Assert.Equal(30, Button("game chain").ManaCount);
		Assert.Equal(20, Button("game impuls").ManaCount);
	}

	[Fact]
	public void TheLightningStrikesEveryBlockOfTheColourTheImpulsePushes()
	{
		StartWithMagic();
		Assert.Equal(7, Count(1));
		Command("click game chain");
		ClickCell(11, 18);
		Assert.True(Said("magic_apply_chain"));
		FramesUntil(() => Count(1) == 0, 600, "every red struck");

		Command("click game impuls");
		ClickCell(14, 21);
		Assert.True(Said("magic_apply_impuls"));
		Still();
		// The blue on (14, 21) and its neighbour (14, 20) are pushed away.
		Assert.Null(BlockAt(14, 21));
		Assert.Null(BlockAt(14, 20));
	}

	[Fact]
	public void TheCloneCopiesABlockTwiceAndABonusOnce()
	{
		StartWithMagic();
		// The blue on (14, 21) gets two copies on free cells beside it.
		int blues = Count(2);
		Command("click game clone");
		ClickCell(14, 21);
		Assert.Equal(blues + 2, Count(2));

		// The gift, a bonus, gets one.
		Command("click game gift");
		Block gift = level.blocks_array.Last();
		int bonuses = Count(gift.block_type);
		Frames(60);
		Command("click game clone");
		ClickCell(gift.column, gift.row);
		Assert.Equal(bonuses + 1, Count(gift.block_type));
	}

	[Fact]
	public void TeleportMovesTheHeroTheGiftNeedsNoTarget()
	{
		StartWithMagic();
		Command("click game teleport");
		Hover(19, 13);
		Assert.True(level.can_use_magic);
		ClickCell(19, 13);
		FramesUntil(() => hero.column == 19 && hero.row == 13, 600, "the hero teleported");

		// A cell too far for the teleport can't be chosen.
		Command("click game teleport");
		Hover(26, 16);
		Assert.False(level.can_use_magic);
		Command("click game teleport");

		int blocks = level.blocks_array.Count;
		Command("click game gift");
		Assert.True(Said("magic_apply_gift"));
		Assert.Equal(blocks + 1, level.blocks_array.Count);
		Assert.True(level.blocks_array.Last().is_gift);

	}

	[Fact]
	public void TheTileIsMadeOnAnEmptyCellTheEarthquakeShakesTheBoard()
	{
		// 1-3 has a hole on (12, 14).
		StartGame(1, 2, all_levels);
		Settle();
		Command("type madab");
		Command("click game tile");
		Hover(8, 8);
		Assert.False(level.can_use_magic);
		Hover(12, 14);
		Assert.True(level.can_use_magic);
		ClickCell(12, 14);
		Assert.True(Said("magic_apply_tile"));
		Assert.NotNull(level.FindBackTile(12, 14));

		// The earthquake needs no target: it shakes the blocks and the camera at once.
		Vector3 camera = Camera.main.transform.position;
		Command("click game earthquake");
		Assert.True(Said("magic_apply_earthquake"));
		Assert.False(Level.magic_mode);
		Assert.Equal(20, Button("game earthquake").ManaCount);
		Frames(10);
		Assert.NotEqual(camera, Camera.main.transform.position);
		FramesUntil(() => Camera.main.transform.position == camera, 600, "the shake's end");

		// On 3-1 the blocks stand by the board's edge: the shake reads four cells beyond them.
		StartGame(3, 0, all_levels);
		Settle();
		Command("type madab");
		Command("click game earthquake");
		Assert.True(Said("magic_apply_earthquake"));
		Still();
		Assert.DoesNotContain("[exception]", log.ToString());
	}

	[Fact]
	public void ButtonsOpenByProgressCostLessWithTheirArtefactAndADirtyBottleLocksOne()
	{
		// A new player's first level: every button is shut.
		StartGame(1, 0);
		Settle();
		Command("type madab");
		Command("click game gift");
		Assert.False(Level.magic_mode);
		Assert.Equal(30, Button("game gift").ManaCount);

		// After 1-7 the gift opens; with its artefact (the cost one, 8) worn it costs half.
		StartGame(1, 0, "2|2|2|2|2|2|1");
		PlayerPrefs.SetString("HasArtefacts@Anna", "0|0|0|0|0|0|0|0|1|0|0|0|0|0|0");
		PlayerPrefs.SetString("PlayerArtefacts@Anna", "8|-1|-1");
		level.BeginLevel(1, 1);
		Settle();
		Command("type madab");
		Command("click game gift");
		Assert.Equal(25, Button("game gift").ManaCount);
		Command("click game chain");
		Assert.Equal(30, Button("game chain").ManaCount);

		// Played up to 2-2 and back on 1-8: the chain, open from 2-7 on, stays shut.
		StartGame(1, 7, "2|2|2|2|2|2|2|2|2|2|2|1");
		Settle();
		Command("type madab");
		Command("click game chain");
		Assert.False(Level.magic_mode);
		Assert.Equal(30, Button("game chain").ManaCount);

		// Level 1-9's bomb bottle is dirty.
		StartGame(1, 8, all_levels);
		Settle();
		Command("type madab");
		Assert.True(Button("game bomb").IsOil);
		Command("click game bomb");
		Assert.False(Level.magic_mode);
		Assert.Equal(30, Button("game bomb").ManaCount);
	}

	// ---- restart ----

	[Fact]
	public void RestartFromThePauseWindowRebuildsTheLevelAndItsMana()
	{
		StartFromLogos(1, 0);
		Move(15, 19, 13, 18);
		Assert.Equal(80, Level.this_level_score);
		Command("type madab");
		Command("key Escape");
		Frames(40);
		Command("press Restart level");
		Frames(40);
		Assert.True(Drawn("Are sure want to restart the level?"));
		Command("press Yes");
		FramesUntil(() => Level.this_level_score == 0, 600, "the level again");
		Settle();
		Assert.False(Level.paused);
		Assert.Equal(1, BlockAt(15, 19).block_type);
		// The mana that the buttons had when the level began.
		Assert.Equal(0, Button("game bomb").ManaCount);
	}

	[Fact]
	public void KeyRLoadsTheSceneAgain()
	{
		StartGame(1, 0);
		Settle();
		Command("type madab");
		Command("key R");
		Frames(2);
		Assert.Equal(2, log.ToString().Split('\n').Count(l => l.StartsWith("[scene] loaded _Game_scene")));
		level = GameObject.Find("Game").GetComponent<Level>();
		Assert.Equal(1, level.level_num);
		Assert.Equal(0, Button("game gift").ManaCount);
	}

	// ---- the pause window ----

	[Fact]
	public void PauseContinueAndOptionsSavedAtOnce()
	{
		StartFromLogos(1, 0);
		Command("click game door");
		Assert.True(Level.paused);
		Frames(40);
		Command("press Continue");
		Assert.False(Level.paused);
		FramesUntil(() => !Drawn("Continue"), 120, "the window leaves");

		Command("key Escape");
		Frames(40);
		Command("press Options");
		Frames(40);
		// Both volumes to nothing: the music button goes silent when OK saves them.
		foreach (GuiRecord slider in GUI.drawn.Where(r => r.kind == "Slider" && (r.text == "100" || r.text == "50")).ToArray())
			Command("click " + (slider.rect.x + 1f) + " " + (Screen.height - slider.rect.y - slider.rect.height / 2f));
		Command("press OK");
		Assert.False(Level.paused);
		Assert.Equal(0f, PlayerPrefs.GetFloat("SoundVolume"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));
		MusicButton music = GameObject.Find("game music").GetComponent<MusicButton>();
		Assert.Equal(0, music.StateMusicMode);
		// The mode outlives the scene (a static): back to full for the tests after this one.
		music.StateMusicMode = 2;
	}

	[Fact]
	public void MainMenuAndExitToMapAskThenGoWhereTheySay()
	{
		StartFromLogos(1, 0);
		// A level finished first: the game was entered from the one before.
		Command("type nxtli");
		FramesUntil(() => level.level_num == 2, 600, "the next level");
		Command("key Escape");
		Frames(40);
		Command("press Main Menu");
		Frames(40);
		Assert.True(Drawn("Are sure want to go to main menu?"));
		Command("press No");
		Assert.False(Level.paused);

		Command("key Escape");
		Frames(40);
		Command("press Main Menu");
		Frames(40);
		Command("press Yes");
		FramesUntil(() => Application.loadedLevelName == "_Splash", 600, "the menu");
		Assert.True(MegaGUI.entered_from_game_into_menu);
		Frames(120);
		Assert.Equal("_Splash", Application.loadedLevelName);

		// From 1-3 on, the window's way out leads to the map.
		StartFromLogos(1, 1);
		Command("type nxtli");
		FramesUntil(() => level.level_num == 3, 600, "the next level");
		Command("key Escape");
		Frames(40);
		Command("press Exit To Map");
		Frames(40);
		Assert.True(Drawn("Are sure want to go to map?"));
		Command("press Yes");
		FramesUntil(() => Application.loadedLevelName == "_Splash", 600, "the menu scene");
		Frames(120);
		Assert.True(MegaGUI.entered_from_game);
		MegaGUI menu = Camera.main.GetComponent<MegaGUI>();
		Assert.True((bool)typeof(MegaGUI).GetField("map_mode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(menu));
	}

	[Fact]
	public void ADialogueHiddenByThePauseComesBackAfterNoAndOptions()
	{
		Load("_Publisher_Logos");
		StartGame(1, 2);
		Settle();
		Walk(7, 13);
		Assert.True(Level.dialogue_script.DialogueWindowShow);
		Command("key Escape");
		Frames(40);
		Assert.False(Level.dialogue_script.DialogueWindowShow);
		Command("press Restart level");
		Frames(40);
		Command("press No");
		Frames(2);
		Assert.True(Level.dialogue_script.DialogueWindowShow);

		Command("key Escape");
		Frames(40);
		Command("press Options");
		Frames(40);
		Command("press Cancel");
		Frames(2);
		Assert.True(Level.dialogue_script.DialogueWindowShow);
		Assert.True(Drawn("A letter for you, miss! It got lost among the blocks."));
	}

	// ---- tutorials ----

	[Fact]
	public void TheSecondLevelsTutorialWaitsForTheBlockToBeMoved()
	{
		StartGame(1, 1);
		Settle();
		FramesUntil(() => Level.dialogue_script.CheckStartedDialogue() == 3, 600, "the fairy's lesson");
		Assert.True(Level.disable_mouse_reaction);
		Assert.NotNull(GameObject.Find("arrow(Clone)"));
		// Only the block that the fairy shows can be taken.
		ClickCell(9, 15);
		Assert.Null(level.selected_object);
		ClickCell(13, 19);
		Assert.Equal(BlockAt(13, 19).gameObject, level.selected_object);
		Frames(2);
		Assert.True(level.FindBackTile(16, 16).tile_for_tutorial);
		Hover(16, 16);
		ClickCell(16, 16);
		Still();
		// Three reds burst and the ice beside them breaks; the fairy says goodbye.
		Assert.Null(BlockAt(15, 16));
		Assert.False(BlockAt(16, 17).frozen);
		FramesUntil(() => !Level.disable_mouse_reaction, 900, "the lesson's end");
		Assert.False(level.FindBackTile(16, 16).tile_for_tutorial);
		Assert.DoesNotContain("[exception]", log.ToString());
	}

	[Fact]
	public void TheGiftTutorialDropsTheGiftAfterTheButtonIsUsed()
	{
		StartGame(1, 6);
		Assert.Equal(7, level.level_num);
		Settle();
		// Five blues drop beside five others as the level begins and burst: their mana fills the
		// gift's bottle for the lesson.
		FramesUntil(() => Level.dialogue_script.CheckStartedDialogue() == 1, 600, "the fairy's lesson");
		Assert.Equal(10, Button("game gift").ManaCount);
		Assert.True(Level.disable_mouse_reaction);
		Assert.NotNull(GameObject.Find("arrow_hor(Clone)"));
		// The lesson waits for the gift to be used.
		Command("seconds 8");
		Assert.True(Level.tutorial_gift);
		Assert.True(Drawn("Your gift button is full of magic now. Click it and see what falls!"));
		Command("click game gift");
		Assert.Equal(0, Button("game gift").ManaCount);
		// The tutorial's gift, a dynamite, falls on its own cell.
		Assert.True(BlockAt(29, 23).is_gift);
		Assert.Equal(13, BlockAt(29, 23).block_type);
		Frames(2);
		Assert.True(Drawn("A dynamite! Line it up with two blocks of one colour and it blasts the metal away."));
		FramesUntil(() => !Level.disable_mouse_reaction && !Level.tutorial_gift, 900, "the lesson's end");
		// With two reds it blasts the metal beside the exit.
		Move(22, 20, 27, 23);
		Assert.Null(BlockAt(29, 21));
	}

	/// <summary>
	/// A new player's first level: the fairy shows the block to move, then leads the hero to the
	/// exit, which leads to level 2 with the score and progress saved.
	/// </summary>
	[Fact]
	public void TheFirstLevelsTutorialLeadsToTheBlockThenTheHeroToTheExitAndLevelTwo()
	{
		StartGame(1, 0);
		Settle();
		FramesUntil(() => Level.dialogue_script.CheckStartedDialogue() == 2, 600, "the fairy's lesson");
		Frames(2);
		Assert.True(Drawn("The blocks stand in Emmy's way. Let me show you how to move them."));
		Assert.True(Level.disable_mouse_reaction);
		// The hero can't be taken, nor the block before the fairy has said her first phrase.
		ClickCell(17, 11);
		Assert.Null(level.selected_object);
		FramesUntil(() => BlockAt(15, 13).block_for_tutorial, 600, "the block shown");
		Assert.True(Drawn("Click the red block that the arrow points at."));
		ClickCell(15, 13);
		Assert.Equal(BlockAt(15, 13).gameObject, level.selected_object);
		Frames(2);
		Assert.True(Drawn("Now click the glowing tile. Three blocks of one colour in a row will burst!"));
		Assert.True(level.FindBackTile(19, 14).tile_for_tutorial);
		Hover(19, 14);
		ClickCell(19, 14);
		Still();
		Frames(5);
		// The four reds burst; the exit is shown, and then the hero may go.
		Assert.Null(BlockAt(19, 15));
		Assert.Equal(30, Level.this_level_score);
		Assert.True(BlockAt(22, 14).block_for_tutorial);
		Assert.True(Drawn("Well done, the way is clear! Now click Emmy."));
		Assert.True(Level.disable_mouse_reaction);
		ClickCell(17, 11);
		Assert.Equal(hero.gameObject, level.selected_object);
		Frames(2);
		Assert.True(Drawn("Click the exit door, and Emmy will walk there."));
		Hover(22, 14);
		ClickCell(22, 14);
		FramesUntil(() => !Level.disable_mouse_reaction, 900, "the lesson's end");
		Assert.Equal(22, hero.column);
		Assert.Equal(14, hero.row);
		Assert.True(BlockAt(22, 14) == null || BlockAt(22, 14).hero_in_door);
		FramesUntil(() => level.level_num == 2, 900, "level 2");
		Assert.Equal(1, level.pack_num);
		Assert.Equal(30, PlayerPrefs.GetInt("PlayerScore@Anna"));
		Assert.Equal("1|1|0|0", string.Join("|", PlayerPrefs.GetString("LevelProgress@Anna").Split('|').Take(4).ToArray()));
		// No coin was taken on the way: both of the level's coins (one hidden) are still to find.
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerCoins@Anna"));
		Assert.Equal("0|0|0|2|0|0|0|0|0", PlayerPrefs.GetString("LevelCoinsCollected|1|1@Anna"));
		// Not every coin was found: the map does not take it as the last level.
		Assert.False(PlayerPrefs.HasKey("LastPack@Anna"));
		Assert.False(PlayerPrefs.HasKey("LastLevel@Anna"));
		Assert.Equal("_Game_scene", Application.loadedLevelName);
		Assert.DoesNotContain("[exception]", log.ToString());
	}

	// ---- cheats ----

	[Fact]
	public void TypedCheatWords()
	{
		StartGame(1, 0, all_levels);
		Settle();
		Command("type madab");
		Assert.Equal(30, Button("game clone").ManaCount);
		Command("type tbmoh");
		Assert.True(Level.magic_mode);
		Assert.Equal(BaseObj.MAGIC.M_BOMB, level.selected_magic);
		Vector3 p = CellPoint(16, 23);
		Command("rclick " + p.x + " " + p.y);

		showFPS fps = GameObject.Find("FPSText").GetComponent<showFPS>();
		bool shown = fps.update_gui;
		Command("type shfps");
		Assert.NotEqual(shown, fps.update_gui);

		Command("type eabac");
		Still();
		Assert.Empty(level.blocks_array.Where(b => b.block_type >= 1 && b.block_type <= 14));

		Command("type nxtli");
		FramesUntil(() => level.level_num == 2, 600, "the next level");
	}

	[Fact]
	public void WithCheatsEnabledTheKeysWork()
	{
		StartGame(1, 0, all_levels);
		GamePrefabs.Set(GameObject.Find("Game").GetComponent<GameLoop>(), "cheat_enable", true);
		Settle();
		Command("key A");
		Assert.Equal(30, Button("game tile").ManaCount);
		Command("key G");
		Assert.Equal(BaseObj.MAGIC.M_BOMB, level.selected_magic);
		Command("key N");
		FramesUntil(() => level.level_num == 2, 600, "the next level");
		Command("key B");
		FramesUntil(() => level.level_num == 1, 600, "the level before");
		Command("key P");
		Assert.Equal(0.1f, Time.timeScale, 3);
		Command("key P");
		Command("key P");
		Command("key P");
		Assert.Equal(1f, Time.timeScale);
	}
}
