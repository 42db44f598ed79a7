using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A level of the game scene played by a player made in the menu; the board is driven by the mouse.</summary>
public abstract class HeroLevelTest : GameTest
{
	protected Level level;

	protected Hero hero { get { return Level.hero_script; } }

	/// <summary>
	/// A player made in the menu (its default progress, level 1-1 open), with the given progress
	/// if any, and the game started after the given level of the pack.
	/// </summary>
	protected void StartGame(int pack, int level_before, string progress = null)
	{
		MegaGUI.current_player = "Anna";
		PlayerPrefs.SetString("PlayersList", "Anna");
		PlayerPrefs.SetString("Active", "Anna");
		InsertHighScore.SetDefaultGameProgress();
		int[] open = new int[InsertHighScore.level_count];
		open[0] = 1;
		InsertHighScore.SetLevelProgress(open);
		if (progress != null)
			PlayerPrefs.SetString("LevelProgress@Anna", progress);
		// Nothing left over from a game played before in this process.
		Level.ai_take_hero_life = false;
		Level.rain_started = false;
		Level.play_girl_voice = false;
		Level.magic_mode = false;
		Level.reset_magic_mode = false;
		GameLoop.num_mana_button = -1;
		GameLoop.reset_level = false;
		GameLoop.need_set_fade_pause = false;
		GameLoop.end_game = false;
		GameLoop.go_to_main_menu = false;
		GamePausedWindow.game_paused_window_show = false;
		GameSettings.pack_to_launch = pack;
		GameSettings.level_to_launch = level_before;
		Load("_Game_scene");
		level = GameObject.Find("Game").GetComponent<Level>();
	}

	/// <summary>Waits until every block has landed and the hero stands.</summary>
	protected void Settle()
	{
		FramesUntil(() => !level.CheckFlyingBlock() && !Level.disable_mouse_reaction, 600, "the blocks land");
		Frames(60);
	}

	protected static Vector3 CellPoint(int column, int row)
	{
		return Camera.main.WorldToScreenPoint(new Vector3(BaseObj.CalcPosX(column), 0f, BaseObj.CalcPosY(row)));
	}

	/// <summary>The mouse goes to the cell, and stays a few frames, as a player's would.</summary>
	protected void Hover(int column, int row)
	{
		Vector3 p = CellPoint(column, row);
		Command("mouse " + p.x + " " + p.y);
		Frames(3);
	}

	protected void ClickCell(int column, int row)
	{
		Hover(column, row);
		Vector3 p = CellPoint(column, row);
		Command("click " + p.x + " " + p.y);
	}

	/// <summary>Waits until no block moves, waits to explode, fades or falls.</summary>
	protected void Still()
	{
		FramesUntil(() => level.moving_object == null && !level.blocks_array.Concat(level.second_blocks_array)
			.Any(b => b.moving_object != null || b.for_explode || b.NeedDelete || b.Falling)
			&& !Engine.SceneObjects().Any(o => o.GetComponent<Rocket>() != null || o.GetComponent<ChainMoveEffect>() != null),
			900, "the board is still");
	}

	/// <summary>Selects the block at (from) and sends it to the empty cell (to), as a player clicks.</summary>
	protected void Move(int from_column, int from_row, int to_column, int to_row)
	{
		Block block = BlockAt(from_column, from_row);
		ClickCell(from_column, from_row);
		Hover(to_column, to_row);
		ClickCell(to_column, to_row);
		Assert.NotNull(block.moving_object);
		Still();
		Frames(10);
	}

	/// <summary>The player clicks the hero (unless it is selected), then the cell; the hero walks there.</summary>
	protected void Walk(int column, int row)
	{
		// First the mouse leaves what it was on (an item or a character that selected the hero
		// while hovered lets it go).
		Hover(column, row);
		if (level.selected_object != hero.gameObject)
			ClickCell(hero.column, hero.row);
		Assert.Equal(hero.gameObject, level.selected_object);
		Hover(column, row);
		ClickCell(column, row);
		Assert.Equal(hero.gameObject, level.moving_object);
		FramesUntil(() => level.moving_object == null, 600, "the hero arrives");
		Frames(30);
	}

	/// <summary>The block on the first layer of the cell, or null.</summary>
	protected Block BlockAt(int column, int row)
	{
		return level.FindBlock(column, row, 1);
	}

	protected string Type(int column, int row)
	{
		Block b = BlockAt(column, row);
		return b == null ? "-" : b.block_type.ToString();
	}

	protected bool Said(string sound)
	{
		return log.ToString().Contains("[sound] " + sound + " ");
	}
}
