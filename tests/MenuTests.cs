using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>From the studio logo to the main menu (_ShowLogo, _Splash): one test a job of the menu.</summary>
public class MenuTests : GameTest
{
	MegaGUI menu;

	/// <summary>As the player starts: the logos scene works out the screen, then the menu comes.</summary>
	void StartMenu()
	{
		Load("_Publisher_Logos");
		Load("_Splash");
		menu = Camera.main.GetComponent<MegaGUI>();
		Frames(40);
	}

	/// <summary>A fresh player: the welcome window takes the name.</summary>
	void FirstPlayer(string name)
	{
		StartMenu();
		TypeName(name);
		Press("OK");
		Frames(90);
	}

	void TypeName(string name)
	{
		GuiRecord field = GUI.drawn.Last(r => r.kind == "TextField");
		for (int i = 0; i < field.text.Length; i++)
			Command("key backspace");
		Command("type " + name);
	}

	void Press(string text)
	{
		Command("press " + text);
	}

	void Click(string name)
	{
		Command("click " + name);
		Frames(40);
	}

	/// <summary>Clicks the middle of a control drawn last frame (GUI rects count y from the top).</summary>
	void ClickAt(GuiRecord r, float along = 0.5f)
	{
		Command(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", r.rect.x + r.rect.width * along, Screen.height - (r.rect.y + r.rect.height / 2f)));
	}

	GuiRecord Window(string style)
	{
		return GUI.drawn.LastOrDefault(r => (r.kind == "Window" || r.kind == "Box") && r.style == style);
	}

	T Field<T>(string name)
	{
		return (T)typeof(MegaGUI).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(menu);
	}

	[Fact]
	public void StudioLogoFadesItsPlanesThenLoadsTheMenu()
	{
		Load("_ShowLogo");
		Material plane_1 = GameObject.Find("plane_1").renderer.material;
		Material plane_2 = GameObject.Find("plane_2").renderer.material;
		Material black = GameObject.Find("black_go").renderer.material;
		float delay = GameObject.Find("logo").GetComponent<ShowLogo>().delay;
		float first = 0f, grey = 0f, dark = 0f;
		while (Application.loadedLevelName == "_ShowLogo" && Time.time < 10f)
		{
			first = Math.Max(first, plane_1.GetColor("_Color").a);
			grey = Math.Max(grey, plane_2.GetColor("_Color").a);
			dark = Math.Max(dark, black.GetColor("_Color").a);
			Frames(1);
		}

		Assert.Equal(1f, first);
		Assert.Equal(1f, grey);
		Assert.Equal(1f, dark);
		Assert.Equal("_Splash", Application.loadedLevelName);
		Assert.InRange(Time.time, delay, delay + 0.1f);
	}

	[Fact]
	public void ScreenModeAndGuiScaleComeFromTheDesktopAndTheOptions()
	{
		FirstPlayer("Anna");

		// The desktop (1920x1080 here) is kept for later starts; HQ full screen uses all of it, and the
		// 1024x768 layout is scaled by 1080/768 in a camera rect in the middle.
		Assert.Equal(1920, PlayerPrefs.GetInt("MaxResolutionW"));
		Assert.Equal(1080, PlayerPrefs.GetInt("MaxResolutionH"));
		Assert.True(Screen.fullScreen);
		Assert.Equal(1920, Screen.width);
		Assert.Equal(1080f / 768f, CheckResolutions.k, 4);
		Assert.Equal(new Rect(240f, 0f, 1440f, 1080f), Camera.main.pixelRect);

		// The options' full screen toggle: a window is never scaled up, so it is 1024x768.
		Click("options");
		Press("Full screen");
		Frames(2);
		Assert.False(Screen.fullScreen);
		Assert.Equal(1024, Screen.width);
		Assert.Equal(768, Screen.height);
		Assert.Equal(1f, CheckResolutions.k);
		Assert.Equal(new Rect(0f, 0f, 1024f, 768f), Camera.main.pixelRect);
		Assert.Equal(0, PlayerPrefs.GetInt("FullScreen"));
	}

	[Fact]
	public void EachMenuButtonOpensItsWindowAndTheWindowLeavesWithItsPanel()
	{
		FirstPlayer("Anna");
		var windows = new[]
		{
			new { button = "options", style = "window", close = "OK" },
			new { button = "help", style = "helpWindow", close = "Close" },
			new { button = "highscores", style = "window", close = "OK" },
			new { button = "change players", style = "splashChangePlayers", close = "OK" },
		};
		foreach (var w in windows)
		{
			Click(w.button);
			GuiRecord window = Window(w.style);
			Assert.True(window != null, w.button + " opens its window\n" + Tail());
			Assert.True(window.rect.y >= 0f && window.rect.yMax <= Screen.height, w.button + "'s window is on the screen");
			Assert.False(Field<bool>("main_menu_mode"));

			Press(w.close);
			Frames(90);
			Assert.True(Window(w.style) == null, w.button + "'s window has gone with its panel");
			Assert.True(Field<bool>("main_menu_mode"));
			Assert.Equal(600f, menu.target.localPosition.y);
		}
	}

	[Fact]
	public void FirstLaunchAsksANameInTheWelcomeWindow()
	{
		StartMenu();

		// Nothing can be cancelled and nothing else answers until there is a player.
		Assert.Equal("yesnoWindow", Window("yesnoWindow").style);
		Assert.True(Drawn("Enter Your Name"));
		Assert.False(GUI.drawn.Last(r => r.text == "Cancel").enabled);
		Click("options");
		Assert.Null(Window("window"));

		// An empty name keeps OK disabled; a long one is cut to ten letters.
		TypeName("");
		Assert.False(GUI.drawn.Last(r => r.text == "OK").enabled);
		Command("type Maximilian the Great");
		Assert.Equal("Maximilian", GUI.drawn.Last(r => r.kind == "TextField").text);
		Press("OK");
		Frames(90);

		Assert.Equal("Maximilian", PlayerPrefs.GetString("PlayersList"));
		Assert.Equal("Maximilian", PlayerPrefs.GetString("Active"));
		Assert.Equal("1|0|0", PlayerPrefs.GetString("LevelProgress@Maximilian").Substring(0, 5));
		Assert.Equal("Hello, Maximilian!", GameObject.Find("GFont_Hello").GetComponent<GText>().gword);
		Assert.Null(Window("yesnoWindow"));
		Assert.True(Field<bool>("main_menu_mode"));
	}

	[Fact]
	public void ProfilesAreAddedSelectedAndDeleted()
	{
		FirstPlayer("Anna");
		PlayerPrefs.SetInt("PlayerCoins@Anna", 37);
		GText coins = GameObject.Find("coins").GetComponent<GText>();
		Click("change players");

		// New: the name window; the name of a player who exists keeps OK disabled.
		Press("New");
		Frames(40);
		TypeName("Anna");
		Assert.False(GUI.drawn.Last(r => r.text == "OK").enabled);
		TypeName("Bob");
		Press("OK");
		Frames(40);
		Assert.Equal("Anna|Bob", PlayerPrefs.GetString("PlayersList"));
		Assert.Equal("Bob", PlayerPrefs.GetString("Active"));
		Assert.Equal("playerSlotSelected", GUI.drawn.Last(r => r.kind == "Button" && r.text == "Bob").style);
		Assert.Equal("0", coins.gword);

		// Cancel: Return after it makes no player of the name that was typed.
		Press("New");
		Frames(40);
		TypeName("Carl");
		Press("Cancel");
		Frames(40);
		Command("key Return");
		Assert.Equal("Anna|Bob", PlayerPrefs.GetString("PlayersList"));

		// Select: a click on a slot makes that player the active one, with her coins.
		Press("Anna");
		Frames(2);
		Assert.Equal("Anna", PlayerPrefs.GetString("Active"));
		Assert.Equal("37", coins.gword);
		Assert.Equal("playerSlotSelected", GUI.drawn.Last(r => r.kind == "Button" && r.text == "Anna").style);

		// Delete Anna: her cross, then Yes; the first player left becomes the active one.
		ClickAt(GUI.drawn.First(r => r.style == "buttonKrestik"));
		Frames(40);
		Assert.True(Drawn("delete player Anna?"));
		Press("Yes");
		Frames(40);
		Assert.Equal("Bob", PlayerPrefs.GetString("PlayersList"));
		Assert.Equal("Bob", PlayerPrefs.GetString("Active"));
		Assert.False(PlayerPrefs.HasKey("LevelProgress@Anna"));
		Assert.Equal("Hello, Bob!", GameObject.Find("GFont_Hello").GetComponent<GText>().gword);
		Assert.Equal("0", coins.gword);
		Assert.False(GUI.drawn.Last(r => r.style == "buttonKrestik").enabled);
	}

	[Fact]
	public void ProfilesAreReadBackAtTheNextStart()
	{
		FirstPlayer("Anna");
		Click("change players");
		Press("New");
		Frames(40);
		TypeName("Bob");
		Press("OK");
		Frames(40);
		Press("Anna");
		Press("OK");
		Frames(90);
		Command("quit");

		Engine.Reset();
		StartMenu();
		Assert.Null(Window("yesnoWindow"));
		Assert.Equal("Hello, Anna!", GameObject.Find("GFont_Hello").GetComponent<GText>().gword);
		Click("change players");
		Assert.Equal("playerSlotSelected", GUI.drawn.Last(r => r.text == "Anna").style);
		Assert.Equal("playerSlot", GUI.drawn.Last(r => r.text == "Bob").style);
	}

	[Fact]
	public void OptionsOkSavesThemAndCancelRestoresThem()
	{
		FirstPlayer("Anna");
		Click("options");
		GuiRecord[] sliders = GUI.drawn.Where(r => r.kind == "Slider").ToArray();
		ClickAt(sliders[0], 0.25f);
		ClickAt(sliders[1], 0.5f);
		ClickAt(sliders[2], 0.75f);
		Press("ShowDialogues");
		// HQ off: the full screen is 1280x720 now and the windows move there.
		Press("High Quality");
		Frames(2);
		Assert.Equal(1280, Screen.width);
		Assert.Equal(0.25f, RenderSettings.ambientLight.r, 2);
		Assert.InRange(AudioListener.volume, 0.48f, 0.5f);
		Press("OK");
		Frames(60);

		Assert.Equal(0.25f, PlayerPrefs.GetFloat("BrightnessValue"), 2);
		Assert.InRange(PlayerPrefs.GetFloat("SoundVolume"), 48f, 50f);
		Assert.InRange(PlayerPrefs.GetFloat("MusicVolume"), 73f, 75f);
		Assert.Equal(0, PlayerPrefs.GetInt("ShowDialogues@Anna"));
		Assert.Equal(0, PlayerPrefs.GetInt("HQ"));

		// Cancel: what was moved goes back to what OK saved.
		Click("options");
		sliders = GUI.drawn.Where(r => r.kind == "Slider").ToArray();
		ClickAt(sliders[0], 0.9f);
		ClickAt(sliders[1], 0.9f);
		ClickAt(sliders[2], 0.9f);
		Press("ShowDialogues");
		Press("Cancel");
		Frames(60);
		Assert.Equal(0.25f, RenderSettings.ambientLight.r, 2);
		Assert.InRange(AudioListener.volume, 0.48f, 0.5f);
		Assert.InRange(GameObject.Find("music").audio.volume, 0.73f, 0.75f);
		Assert.False(GameSettings.flag_show_dialogues);
		Assert.False(GameSettings.FlagHQ);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("BrightnessValue"), 2);
	}

	[Fact]
	public void HelpTurnsThirteenPagesTheLastTheCredits()
	{
		FirstPlayer("Anna");
		Click("help");
		Assert.True(Drawn("1/13") && Drawn("Welcome") && Drawn("<help_0>"));
		Press("<");
		Assert.True(Drawn("1/13"));
		Press(">");
		Assert.True(Drawn("2/13") && Drawn("Moving Emmy") && Drawn("<help_5>"));
		for (int i = 0; i < 12; i++)
			Press(">");
		Assert.True(Drawn("13/13") && Drawn("Credits") && Drawn("Producer: ") && Drawn("<studio_logo>"));
		Press("<");
		Assert.True(Drawn("12/13") && Drawn("The map") && Drawn("<help_33>"));
	}

	[Fact]
	public void HighScoresShowEightRowsTheDefaultsThenALevelsScore()
	{
		FirstPlayer("Anna");
		Click("highscores");
		string[] rows = GUI.drawn.Where(r => r.kind == "Label" && r.text.Contains(". ")).Select(r => r.text).ToArray();
		Assert.Equal(new[] { "1. ---", "2. ---", "3. ---", "4. ---", "5. ---", "6. ---", "7. ---", "8. ---" }, rows);
		Assert.True(Drawn("10000") && Drawn("100"));
		Press("OK");
		Frames(90);

		// A level's score, as GameLoop hands it in, shows at the next visit of the menu.
		InsertHighScore.CheckHighScoreValidity(0, 2000);
		Command("quit");
		Engine.Reset();
		StartMenu();
		Click("highscores");
		Assert.True(Drawn("4. Anna") && Drawn("2000") && Drawn("5. ---") && Drawn("1800"));
		Assert.False(Drawn("100"));
	}

	[Fact]
	public void QuitAsksAndYesEndsTheProgram()
	{
		FirstPlayer("Anna");
		Click("exit");
		Assert.True(Drawn("Are you sure you want to leave the game?"));
		Press("No");
		Frames(90);
		Assert.False(Drawn("Are you sure you want to leave the game?"));
		Assert.True(Field<bool>("main_menu_mode"));

		// Escape answers No, as in the other yes/no windows: the panels of the other windows stay away.
		Click("exit");
		Command("key escape");
		Assert.True(Field<bool>("main_menu_mode"));
		Assert.False(menu.target.animation.isPlaying);
		Frames(90);
		Assert.False(Drawn("Are you sure you want to leave the game?"));

		Click("exit");
		Press("Yes");
		Assert.True(Engine.quit_requested);
		Assert.Contains("[quit]", log.ToString());
	}

	[Fact]
	public void PlayFadesToTheIntroForAFirstGameAndToTheGameAfter()
	{
		FirstPlayer("Anna");
		GameObject play_n = GameObject.Find("button play").transform.Find("N").gameObject;
		Assert.Equal("newgame_n", play_n.renderer.material.mainTexture.name);

		Command("click play");
		GuiRecord fade = null;
		for (int i = 0; i < 20; i++)
		{
			Frames(1);
			fade = GUI.drawn.FirstOrDefault(r => r.text == "<tx_for_fade>") ?? fade;
		}
		Assert.InRange(fade.color.a, 0.2f, 0.9f);
		// The fade leaves the music and the sounds as they are.
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(0.5f, GameObject.Find("music").audio.volume);
		FramesUntil(() => Application.loadedLevelName != "_Splash", 200, "the intro");
		Assert.Equal("_Intro_start", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("ViewedIntro@Anna"));

		// After the intro: Continue (once a level is done), then the game itself.
		PlayerPrefs.SetString("LevelProgress@Anna", "1|1|0");
		StartMenu();
		play_n = GameObject.Find("button play").transform.Find("N").gameObject;
		Assert.Equal("continue_n", play_n.renderer.material.mainTexture.name);
		Command("click play");
		FramesUntil(() => log.ToString().Contains("_Game_scene"), 200, "the game");
		Assert.Equal(1, GameSettings.pack_to_launch);
		Assert.Equal(1, GameSettings.level_to_launch);
	}

	[Fact]
	public void CoinCounterShowsThePlayersCoins()
	{
		PlayerPrefs.SetString("PlayersList", "Anna");
		PlayerPrefs.SetString("Active", "Anna");
		PlayerPrefs.SetInt("PlayerCoins@Anna", 37);
		StartMenu();
		Assert.Equal("37", GameObject.Find("coins").GetComponent<GText>().gword);
	}

	[Fact]
	public void FpsMeterChoosesHqAfterTheFirstProfile()
	{
		StartMenu();
		PlayerPrefs.SetInt("HQ", 0);
		TypeName("Anna");
		Press("OK");
		Assert.True(showFPS.need_test);
		Frames(12 * 60);
		Assert.False(showFPS.need_test);
		Assert.Equal(1, PlayerPrefs.GetInt("HQ"));
		Assert.True(GameSettings.FlagHQ);
		Assert.StartsWith(" fps: 6", GameObject.Find("fps").GetComponent<GUIText>().text);
	}

	[Fact]
	public void CustomCursorDrawsItsPictureAtTheMouseInHqOnly()
	{
		FirstPlayer("Anna");
		Command("mouse 500 300");
		GuiRecord cursor = GUI.drawn.Last();
		Assert.Equal("<cursor_normal>", cursor.text);
		Assert.Equal(500f, cursor.rect.x, 0);
		Assert.Equal(Screen.height - 300f, cursor.rect.y, 0);
		Assert.Equal(64f * CheckResolutions.k, cursor.rect.width, 0);
		Assert.False(Screen.showCursor);

		// An animated cursor shows its strip moved to the current frame.
		Command("set customCursor MouseCursor CursorID 1");
		Frames(20);
		cursor = GUI.drawn.Last();
		Assert.Equal("<cursor_push>", cursor.text);
		Assert.True(cursor.rect.x < 500f - 60f, "the strip is moved to a later frame");

		// Without HQ the system cursor shows and nothing is drawn.
		GameSettings.FlagHQ = false;
		Frames(2);
		Assert.DoesNotContain(GUI.drawn, r => r.text.StartsWith("<cursor_"));
		Assert.True(Screen.showCursor);
	}
}
