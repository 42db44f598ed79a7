using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Bitmap-font text, game texts, dialogues, sounds and music.</summary>
public class TextAndSoundTests : GameTest
{
	/// <summary>A GFont XML with glyphs from the space to 'z', each 8 x 16 pixels, side by side on a 1024 x 64 sheet.</summary>
	static TextAsset FontXml()
	{
		StringBuilder xml = new StringBuilder("<Font>");
		for (int c = 32; c <= 'z'; c++)
			xml.Append("<Char code=\"" + c + "\" width=\"8\" rect=\"" + (c - 32) * 8 + " 0 8 16\" offset=\"1 0\"/>");
		return new TextAsset(xml.Append("</Font>").ToString());
	}

	/// <summary>GlobalGo with the font handler (three font materials) and the letter prefab.</summary>
	static GFontXmlConfigHandler FontHandler()
	{
		GameObject global = new GameObject("GlobalGo");
		global.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) };
		GFontXmlConfigHandler fonts = global.AddComponent<GFontXmlConfigHandler>();
		fonts.font_xml_asset = fonts.font_xml_asset2 = fonts.font_xml_asset3 = FontXml();
		fonts.font_texture = fonts.font_texture2 = fonts.font_texture3 = new Texture2D(1024, 64);
		fonts.gfont_letter = Engine.MakePrefab("letter", go =>
		{
			go.AddComponent<MeshFilter>().sharedMesh = GamePrefabs.QuadMesh();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<GCharUV>();
			go.AddComponent<LetterFly>();
		});
		return fonts;
	}

	static GText Text(string name, string word, bool combine, bool fly, GameObject letter)
	{
		GameObject go = new GameObject(name);
		GText text = go.AddComponent<GText>();
		text.InitGText(true, 0, word, combine, fly, letter);
		if (combine)
			go.AddComponent<CombineChildrenG>().InitCombiner(false, false);
		return text;
	}

	/// <summary>Writes the sounds XML and a silent WAV of each sound into the test's data folder.</summary>
	void Sounds(string xml, params string[] wavs)
	{
		string dir = Path.Combine(Path.Combine(temp_dir, "Resources"), "_sounds");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "sounds.xml"), "<Sounds>" + xml + "</Sounds>");
		foreach (string wav in wavs)
			using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, wav))))
			{
				int rate = 8000, size = rate * 2 / 2;
				w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + size); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
				w.Write(Encoding.ASCII.GetBytes("data")); w.Write(size); w.Write(new byte[size]);
			}
		Engine.data_path = temp_dir;
		ResLoader.UnloadAll();
	}

	static AudioSource[] Playing(string group)
	{
		return Engine.SceneObjects().Where(o => o.name.StartsWith("sound_object_0")).Select(o => o.audio)
			.Where(a => a.clip != null && a.clip.name.StartsWith(group)).ToArray();
	}

	/// <summary>The GameText XML: the buttons' texts and the phrases (20 lines a dialogue) given.</summary>
	static TextAsset GameTextXml(params string[] phrases)
	{
		string lines = string.Concat(phrases.Select(p => "<string>" + p + "</string>").ToArray());
		return new TextAsset("<?xml version=\"1.0\"?><GameText><dialogue_button_next_text>Next</dialogue_button_next_text>" +
			"<dialogue_button_ok_text>OK</dialogue_button_ok_text><dialogue_phrases_pack1_text>" + lines + "</dialogue_phrases_pack1_text>" +
			"<game_paused_window_text>Paused</game_paused_window_text></GameText>");
	}

	static GUIStyle Style(string name)
	{
		return new GUIStyle { name = name, normal = new GUIStyleState { background = new Texture2D(120, 40) } };
	}

	/// <summary>The game camera with its dialogues, GlobalGo with the texts and font, Music with the sounds.</summary>
	DialogueScript Dialogues(params string[] phrases)
	{
		Sounds("<Group name=\"button_press\" volume=\"1\" pitch=\"1\" max_channels=\"3\"/><Sound name=\"press.wav\" group_name=\"button_press\"/>", "press.wav");
		DialogueScript dialogues = null;
		Build(() =>
		{
			GFontXmlConfigHandler fonts = FontHandler();
			fonts.gameObject.AddComponent<TextTmp>().xml_asset = GameTextXml(phrases);
			new GameObject("Music").AddComponent<SoundControl>();
			GameObject cam = new GameObject("Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -300f);
			cam.AddComponent<FadeGUI>().play_automatically = false;
			dialogues = cam.AddComponent<DialogueScript>();
			foreach (string icon in new string[] { "hare_postman", "nexus", "hare", "goblin_mag", "wood", "goblin", "hero", "fairy", "scarecrow" })
				GamePrefabs.Set(dialogues, "icon_character_" + icon, new Texture2D(192, 192) { name = icon });
			dialogues.fairy_gui_skin = ScriptableObject.CreateInstance<GUISkin>();
			dialogues.fairy_gui_skin.customStyles = new string[] { "hint", "hintMedium", "hintBig", "windowDialogue", "lentaKrestik", "labelBubble", "bubbleButton" }.Select(Style).ToArray();
			dialogues.lenta_krestik_offset = new Vector2(300f, 0f);
			dialogues.next_button_offset = dialogues.ok_button_offset = new Vector2(0f, 200f);
			dialogues.blocks = new Texture2D[] { new Texture2D(32, 32) { name = "block_0" } };
			dialogues.mini_bubble_template = Engine.MakePrefab("bubble", go =>
			{
				go.AddComponent<MeshFilter>().sharedMesh = GamePrefabs.QuadMesh();
				go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
			});
			dialogues.background_pictures = new Texture2D[] { new Texture2D(64, 64) { name = "bubble_0" } };
		});
		Frames(2);
		return dialogues;
	}

	static string[] Phrases(params string[] lines)
	{
		string[] all = Enumerable.Repeat("", 40).ToArray();
		lines.CopyTo(all, 0);
		return all;
	}

	[Fact]
	public void GTextWritesRewritesCentresFliesAndCombinesWords()
	{
		GText plain = null, combined = null, flying = null;
		Build(() =>
		{
			GameObject cam = new GameObject("Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.transform.position = new Vector3(0f, 0f, -300f);
			GameObject letter = FontHandler().gfont_letter;
			plain = Text("plain", "AB", false, false, letter);
			combined = Text("combined", "AB", true, false, letter);
			combined.center_text = true;
			combined.transform.position = new Vector3(100f, 0f, 0f);
			flying = Text("flying", "Hi", false, true, letter);
		});
		Frames(1);

		// The glyph at 'A' - 32, scaled by the font size, its quad cropped to the glyph's rect.
		Transform a = plain.go_letters[0].transform;
		Assert.Equal(new Vector3(8f * 2.5f, 16f * 2.5f, 1f), a.localScale);
		Mesh mesh = a.GetComponent<MeshFilter>().mesh;
		Assert.Equal(('A' - 32) * 8f / 1024f, mesh.uv[0].x, 4);
		Assert.Equal((('A' - 32) * 8f + 8f) / 1024f, mesh.uv[2].x, 4);
		// The letters go along -x, each by its glyph width.
		Assert.Equal(-(0f + 1f * 0.4f * 2.5f), a.position.x, 3);
		Assert.Equal(-(8f * 0.4f * 2.5f + 1f * 0.4f * 2.5f), plain.go_letters[1].transform.position.x, 3);

		// Combined: one mesh of two quads, the letters gone, the text moved left by half its width.
		Assert.Equal(8, combined.GetComponent<MeshFilter>().mesh.vertices.Length);
		Frames(1);
		Assert.DoesNotContain(combined.go_letters, l => l != null);
		Assert.True(combined.transform.position.x < 100f);

		plain.RewriteText("CDE");
		combined.RewriteText("CDE");
		Frames(1);
		Assert.Equal(3, plain.transform.Cast<Transform>().Count());
		Assert.Equal(('C' - 32) * 8f / 1024f, plain.go_letters[0].GetComponent<MeshFilter>().mesh.uv[0].x, 4);
		Assert.Equal(12, combined.GetComponent<MeshFilter>().mesh.vertices.Length);
		Assert.DoesNotContain(combined.go_letters, l => l != null);

		// The flying letters start off their place and come to it.
		LetterFly fly = flying.go_letters[0].GetComponent<LetterFly>();
		Assert.True(Vector3.Distance(fly.transform.position, fly.target_pos) > 200f);
		Frames(120);
		Assert.True(Vector3.Distance(fly.transform.position, fly.target_pos) < 1f);
		Assert.True(fly.transform.eulerAngles.z < 1f || fly.transform.eulerAngles.z > 359f);
	}

	[Fact]
	public void TextTmpReadsTheGameTexts()
	{
		TextTmp with = null, without = null;
		Build(() =>
		{
			GameObject go = new GameObject("GlobalGo");
			with = go.AddComponent<TextTmp>();
			with.xml_asset = GameTextXml("Hello", "##");
			without = new GameObject("other").AddComponent<TextTmp>();
		});
		Assert.Equal("Next", with.game_text.dialogue_button_next_text);
		Assert.Equal("Paused", with.game_text.game_paused_window_text);
		Assert.Equal(new string[] { "Hello", "##" }, with.game_text.dialogue_phrases_pack1_text);
		Assert.Null(without.game_text.dialogue_button_next_text);
		Assert.Contains("No xmltext file with game text!", log.ToString());
	}

	[Fact]
	public void DialoguesPauseNameTheSpeakersAndCloseAndHintsMessagesAndBubblesShowAndGo()
	{
		PlayerPrefs.SetString("Active", "Kate");
		string[] phrases = Phrases("#", "[E][L]Hello #name#!", "Bye #name#.", "##");
		// Dialogue 2: a short answer after its speaker's tag.
		phrases[20] = "[E]No";
		phrases[21] = "##";
		DialogueScript dialogues = Dialogues(phrases);

		// Level 1's first dialogue: the "#" line is skipped; the hero and the fairy speak in turn.
		Assert.True(dialogues.StartDialogue(1, 1, 1));
		Assert.True(Level.paused);
		Frames(1);
		Assert.True(Drawn("Hello Kate!"));
		Assert.True(Drawn("<fairy>"));
		Command("press Next");
		Assert.True(Drawn("Bye Kate."));
		Assert.True(Drawn("<hero>"));
		Assert.False(Drawn("Next"));
		Command("press OK");
		Assert.False(Level.paused);
		FramesUntil(() => !Drawn("Bye Kate."), 120, "the dialogue fades out");
		Assert.Equal(0, dialogues.CheckStartedDialogue());

		// A fairy dialogue does not pause; its bubble's button goes on to the end.
		Assert.True(dialogues.StartFairyDialogue(1, 1, 1, 3, true, new Vector2(500f, 400f)));
		Assert.False(Level.paused);
		Frames(1);
		Assert.True(Drawn("Hello Kate!"));
		Command("press Next");
		Command("press Next");
		FramesUntil(() => dialogues.CheckStartedDialogue() == 0, 120, "the fairy dialogue closes");

		// A hint (of the medium size, with a block picture) fades in and out again.
		dialogues.ShowHint(Vector3.zero, "Push it", 2f, 0, 1);
		FramesUntil(() => GUI.drawn.Any(r => r.text == "Push it" && r.color.a >= 1f), 120, "the hint shows");
		dialogues.HideHint(2f);
		FramesUntil(() => !dialogues.Show_hint_, 120, "the hint goes");

		// Queued messages: the newest is written first, the one before it after.
		dialogues.StartMessage("one", 0.5f);
		dialogues.StartMessage("two", 0.5f);
		Frames(1);
		GText message = dialogues.GetComponentInChildren<GText>();
		Assert.Equal("two", message.gword);
		Frames(40);
		Assert.Equal("one", message.gword);
		Frames(40);
		Assert.False(message.gameObject.active);

		// A mini bubble under a character, with its text combined a second later, then gone.
		GameObject hare = new GameObject("hare");
		dialogues.CreateMiniBubble(hare.transform, new Vector3(0f, 1f, 0f), null, 0, 0, Vector3.one, Vector3.zero, Vector3.zero, "Hi");
		Transform bubble = hare.transform.Find("bubble(Clone)");
		Assert.Equal("bubble_0", bubble.renderer.material.mainTexture.name);
		Frames(70);
		Assert.Equal(8, bubble.Find("bubble_text(Clone)").GetComponent<MeshFilter>().mesh.vertices.Length);
		dialogues.DestroyBubble(hare.transform);
		Frames(1);
		Assert.Null(hare.transform.Find("bubble(Clone)"));

		// A phrase of fewer than three letters after its tag starts its dialogue too.
		Assert.True(dialogues.StartDialogue(1, 1, 2));
		Frames(1);
		Assert.True(Drawn("No"));
	}

	[Fact]
	public void SoundControlPlaysGroupsWithinLimitsDucksHeroVoicesAndRemovesFinishedSounds()
	{
		// Half-second clips; coins take turns on two channels, steps shuffle, hero voices duck older ones.
		Sounds("<Group name=\"coin\" volume=\"0.8\" volume_randomization=\"0.1\" pitch=\"1\" pitch_randomization=\"0.2\" max_channels=\"2\"/>" +
			"<Group name=\"step\" volume=\"1\" pitch=\"1\" max_channels=\"5\" shuffle=\"true\"/>" +
			"<Group name=\"hero_voice\" volume=\"1\" pitch=\"1\" max_channels=\"5\"/>" +
			"<Sound name=\"coin_1.wav\" group_name=\"coin\"/><Sound name=\"coin_2.wav\" group_name=\"coin\"/>" +
			"<Sound name=\"step_1.wav\" group_name=\"step\"/><Sound name=\"step_2.wav\" group_name=\"step\"/><Sound name=\"step_3.wav\" group_name=\"step\"/>" +
			"<Sound name=\"hero_voice_1.wav\" group_name=\"hero_voice\"/><Sound name=\"hero_voice_2.wav\" group_name=\"hero_voice\"/>",
			"coin_1.wav", "coin_2.wav", "step_1.wav", "step_2.wav", "step_3.wav", "hero_voice_1.wav", "hero_voice_2.wav");
		SoundControl sounds = null;
		Build(() => sounds = new GameObject("Music").AddComponent<SoundControl>());
		Frames(1);

		// Round robin over the group, two channels: the third coin is dropped.
		for (int i = 0; i < 3; i++)
			sounds.PlaySound("coin", Vector3.zero);
		AudioSource[] coins = Playing("coin");
		Assert.Equal(2, coins.Length);
		Assert.NotEqual(coins[0].clip.name, coins[1].clip.name);
		Assert.All(coins, a => Assert.True(a.isPlaying && a.pitch >= 0.8f && a.pitch <= 1.2f && a.volume >= 0.7f && a.volume <= 0.9f));

		// Shuffle never repeats the last one.
		string last = "";
		for (int i = 0; i < 4; i++)
		{
			sounds.PlaySound("step", Vector3.zero);
			string now = Playing("step").Last().clip.name;
			Assert.NotEqual(last, now);
			last = now;
		}

		// The newest hero voice keeps its volume, the older one fades.
		sounds.PlaySound("hero_voice", Vector3.zero);
		Frames(1);
		sounds.PlaySound("hero_voice", Vector3.zero);
		Frames(1);
		AudioSource[] voices = Playing("hero_voice");
		Assert.True(voices[0].volume < 1f);
		Assert.Equal(1f, voices[1].volume);

		// Each sound object goes when its clip is over, which frees the channels.
		Frames(40);
		Assert.Empty(Playing(""));
		sounds.PlaySound("coin", Vector3.zero);
		Assert.Single(Playing("coin"));

		// Nothing plays while the listener is silent.
		AudioListener.volume = 0f;
		sounds.PlaySound("step", Vector3.zero);
		Assert.Empty(Playing("step"));
	}

	[Fact]
	public void MusicControlSetsMusicAndVolumesAndMusicButtonStepsAndSavesThem()
	{
		PlayerPrefs.SetFloat("MusicVolume", 80f);
		PlayerPrefs.SetFloat("SoundVolume", 60f);
		GameObject forest = Scenes.MusicPrefab("music_for_forest"), town = Scenes.MusicPrefab("music_for_town");
		MusicControl music = null;
		Build(() =>
		{
			GameObject cam = new GameObject("Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
			music = new GameObject("Music").AddComponent<MusicControl>();
			GamePrefabs.Set(music, "music_object", forest);
			// The music button: its N, H and P pictures and the collider with the script.
			GameObject button = FxArt.Button3D("music_button", Vector3.zero, "");
			UnityEngine.Object.DestroyImmediate(button.GetComponentInChildren<UIControl3D>());
			button.transform.Find("collider").gameObject.AddComponent<MusicButton>();
			// The game time that the button's fades run on, in a scene without a level.
			new GameObject("game_time").AddComponent<IntroLogic>();
		});
		Level.music_control = music;
		Frames(1);

		// The level's music plays at the saved volumes; the voice waits for its cycle.
		AudioSource[] parts = music.GetComponentsInChildren<AudioSource>();
		Assert.Equal(0.8f, music.GetMusicVolume(), 3);
		Assert.Equal(0.6f, AudioListener.volume, 3);
		Assert.True(parts[0].isPlaying && parts[2].isPlaying && !parts[1].isPlaying);

		// Another room's music replaces it.
		music.SetMusic(town);
		Frames(1);
		Assert.Equal(4, music.GetComponentsInChildren<AudioSource>().Length);
		Assert.StartsWith("town", music.GetComponentsInChildren<AudioSource>()[0].clip.name);
		Assert.True(music.IsPlaying());

		// A press on the music button steps full to half to off, and saves the volumes.
		Command("click music_button");
		FramesUntil(() => PlayerPrefs.GetFloat("MusicVolume") == 40f, 300, "half volume");
		Assert.Equal(0.3f, AudioListener.volume, 3);
		// The press's flash is over: its picture fades out and is hidden.
		Frames(60);
		Assert.False(GameObject.Find("music_button/P").renderer.enabled);
		Command("click music_button");
		FramesUntil(() => PlayerPrefs.GetFloat("MusicVolume") == 0f, 300, "music off");
		Assert.False(music.IsPlaying());
		Assert.Equal(0f, PlayerPrefs.GetFloat("SoundVolume"));
		Command("click music_button");
		FramesUntil(() => PlayerPrefs.GetFloat("MusicVolume") == 80f, 300, "full volume");
		Assert.True(music.IsPlaying());
	}
}
