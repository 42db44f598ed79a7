/*
 * Tests the game's effect components one scene at a time. Most tests create their objects inside a
 * Build callback, using the small static helpers below: quads with set colours, 4 x 4 sprite
 * sheets, clip holders, a main camera and emitters. Each test then advances time with Frames or
 * FramesUntil and drives input through Command strings ("mouse", "key", "press", "click",
 * "seconds"). Results are read from materials, transforms, GUI.drawn records or the text in log.
 * Some tests change static or process-wide state (FadeShadow.ShadowEnable, Level.mouse_back_point,
 * ObjectController.max_count, GameSettings.FlagHQ, environment variables, the current culture) and
 * put some of it back before they end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The effect components as the prefabs and scenes carry them, and the GUI test and download scenes.</summary>
public class EffectsTests : GameTest
{
	/// <summary>A quad whose material has the colours given, as the prefabs' pictures have.</summary>
	static GameObject Quad(string name, params string[] colours)
	{
		GameObject go = GamePrefabs.Quad(null, name);
		// Each named colour starts at black on the shared material, so later readings have a known
		// start. The gem check below expects _Emission to return to exactly Color.black.
		foreach (string c in colours)
			go.renderer.sharedMaterial.SetColor(c, Color.black);
		return go;
	}

	/// <summary>The game time of a scene without a level (IntroLogic feeds it).</summary>
	static void GameTime()
	{
		new GameObject("game_time").AddComponent<IntroLogic>();
	}

	/// <summary>A sheet of 4 x 4 cells of 64 pixels, one cell a frame.</summary>
	static AnimatedTexture Sheet(string name, GameObject parent = null)
	{
		GameObject go = Quad(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		// A 256 x 256 texture cut into 64-pixel frames gives 256 / 64 = 4 cells a row and 4 rows,
		// which matches total_cells = 16. At 60 fps each engine frame moves one cell.
		go.renderer.sharedMaterial.mainTexture = new Texture2D(256, 256);
		AnimatedTexture at = go.AddComponent<AnimatedTexture>();
		at.frame_size_x = at.frame_size_y = 64;
		at.total_cells = 16;
		at.fps = 60;
		at.play_automatically = true;
		return at;
	}

	/// <summary>
	/// This reads renderer.material rather than sharedMaterial, so it sees the offset the component
	/// wrote to the object's own material.
	/// </summary>
	static Vector2 Offset(Component c)
	{
		return c.renderer.material.mainTextureOffset;
	}

	static Animation Clips(string name, params string[] clips)
	{
		Animation a = new GameObject(name).AddComponent<Animation>();
		// With playAutomatically off, no clip starts on its own; only the helper component under
		// test starts one.
		a.playAutomatically = false;
		foreach (string c in clips)
			a.AddClip(new AnimationClip { name = c, length = 2f }, c);
		return a;
	}

	static float Alpha(Component c)
	{
		return c.renderer.material.color.a;
	}

	/// <summary>
	/// LastOrDefault returns null when no Texture record carries that name. The fade test reads
	/// null as the screen fader no longer drawing.
	/// </summary>
	static GuiRecord Overlay(string texture)
	{
		return GUI.drawn.LastOrDefault(r => r.kind == "Texture" && r.text == "<" + texture + ">");
	}

	static GameObject Camera()
	{
		GameObject cam = new GameObject("Camera");
		// The tag lets code that asks for the main camera find this one. At z = -10 with no
		// rotation, it looks along +z toward objects at z = 0.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
		return cam;
	}

	void MouseOn(GameObject go)
	{
		// The object's screen point becomes a "mouse x y" command, so hover code sees the pointer
		// over that object.
		Vector3 p = Commands.ScreenPointOf(go);
		Command("mouse " + p.x + " " + p.y);
	}

	static Color Emission(Component c)
	{
		return c.renderer.material.GetColor("_Emission");
	}

	static int Vertices(Component c)
	{
		// A quad's mesh has 4 vertices, so merged counts are multiples of 4: three tiles give 12
		// and two parts give 8.
		return c.GetComponent<MeshFilter>().sharedMesh.vertices.Length;
	}

	static ParticleEmitter Emitter(string name, bool emit)
	{
		ParticleEmitter e = new GameObject(name).AddComponent<ParticleEmitter>();
		e.emit = emit;
		return e;
	}

	[Fact]
	public void SpriteSheetsPlayLoopPingPongReverseWaitAndFollowTheirControls()
	{
		// These are declared outside the Build lambda so the lambda can assign them and the
		// assertions afterwards can read them.
		AnimatedTexture loop = null, once = null, pingpong = null, reverse = null, waiting = null, delayed = null, leader = null, follower = null;
		AnimationControl control = null;
		AnimatedTextureBrush brush = null;
		AnimatedTextureWatcher watcher = null;
		Build(() =>
		{
			loop = Sheet("loop");
			loop.loop = true;
			loop.gameObject.AddComponent<AnimationRendererController>();
			once = Sheet("once");
			pingpong = Sheet("pingpong");
			pingpong.ping_pong = true;
			reverse = Sheet("reverse");
			reverse.reverse = true;
			reverse.play_automatically = false;
			waiting = Sheet("waiting");
			waiting.loop = true;
			waiting.play_automatically = false;
			delayed = Sheet("delayed");
			delayed.paused_before_start = 0.5f;
			control = Sheet("control").gameObject.AddComponent<AnimationControl>();
			control.auto_change_animation = true;
			control.animation_1_cells = 4;
			control.animation_1_fps = 60;
			control.animation_2_start_frame = 8;
			control.animation_2_cells = 4;
			control.animation_2_fps = 60;
			control.animation_2_loop = true;
			brush = Quad("brush").AddComponent<AnimatedTextureBrush>();
			brush.col_number = 1;
			brush.row_number = 2;
			watcher = loop.gameObject.AddComponent<AnimatedTextureWatcher>();
			watcher.frames = new Texture[] { new Texture2D(256, 256) { name = "row_1" }, new Texture2D(256, 256) { name = "row_2" } };
			GameObject pair = new GameObject("pair");
			leader = Sheet("leader", pair);
			leader.loop = true;
			follower = Sheet("follower", pair);
			follower.play_automatically = false;
			follower.gameObject.AddComponent<SetSameFrame>();
		});
		// One cell a frame, from Start on.
		Frames(4);
		// Cell 5 is the second of the second row from the top: v counts from the bottom.
		Assert.Equal(5, loop.GetIndex());
		// Cell 5 sits in column 5 % 4 = 1, so u = 1 * 0.25 = 0.25. It sits in row 1 from the top,
		// so v = 1 - (1 + 1) * 0.25 = 0.5.
		Assert.Equal(new Vector2(0.25f, 0.5f), Offset(loop));
		// The brush's column 1 and row 2 follow the same count: u = 0.25 and v = 1 - (2 + 1) *
		// 0.25 = 0.25.
		Assert.Equal(new Vector2(0.25f, 0.25f), Offset(brush));
		// The follower never plays itself; SetSameFrame copies the leader's cell index onto it.
		Assert.Equal(leader.GetIndex(), follower.GetIndex());
		// After 4 frames the delayed sheet is still inside its 0.5 second pause, so it shows cell
		// 0.
		Assert.Equal(0, delayed.GetIndex());
		Assert.True(loop.renderer.enabled);
		// A clip that doesn't play at once waits on its first cell.
		Assert.Equal(0, waiting.GetIndex());
		Assert.Equal(0, reverse.GetIndex());
		Assert.False(waiting.IsFinished() || reverse.IsFinished());

		// That makes 16 frames in all. The loop was at 5 after 4 frames, so it reaches 5 + 12 =
		// 17, which wraps to 17 - 16 = 1.
		Frames(12);
		Assert.Equal(1, loop.GetIndex());
		Assert.True(once.IsFinished());
		// A clip that plays once stops on its last cell, 15, and reports finished.
		Assert.Equal(15, once.GetIndex());
		Assert.False(pingpong.IsFinished());
		// The ping-pong sheet is past cell 15 and on its way back down, so its index is below 15
		// and it is not finished.
		Assert.True(pingpong.GetIndex() < 15);
		Assert.Equal(0, delayed.GetIndex());
		// Animation 1 has 4 cells at 60 fps, so it ends within the first frames.
		// auto_change_animation then switches to animation 2, which starts at cell 8.
		Assert.Equal(2, control.GetAnimationNum());
		Assert.Equal(8, control.GetComponent<AnimatedTexture>().start_frame);
		// That makes 46 frames, about 0.77 seconds. This is past the delayed sheet's 0.5 second
		// pause, and enough for the ping-pong sheet to go up 15 cells and back down to 0.
		Frames(30);
		Assert.True(delayed.GetIndex() > 0);
		Assert.True(pingpong.IsFinished());
		Assert.Equal(0, pingpong.GetIndex());
		// Animation 2 loops, so it never reports finished.
		Assert.False(control.IsCurrentAnimationFinished());

		// On its last cell the renderer is hidden.
		FramesUntil(() => loop.GetIndex() == 15, 20, "the last cell");
		Assert.False(loop.renderer.enabled);
		// Asked to wait for the end, a looping clip stops after its pass.
		loop.WaitEnd = true;
		// With WaitEnd set, the loop finishes the pass it is on and then stops. Twenty frames
		// cover more than one 16-cell pass.
		Frames(20);
		Assert.True(loop.IsFinished());

		// Reversed, a clip runs from the last cell down.
		reverse.Play();
		// The reversed clip starts at 15 and steps down once a frame, so after three frames it
		// shows 15 - 3 = 12.
		Frames(3);
		Assert.Equal(12, reverse.GetIndex());
		// Index 1 of the watcher's frames array is the texture named "row_2", and it now sits on
		// the loop's material.
		watcher.UpdateFrame(1);
		Assert.Equal("row_2", loop.renderer.material.mainTexture.name);
	}

	[Fact]
	public void LegacyAnimationHelpersPlayBackLoopSpeedUpAndQueue()
	{
		Animation back = null, loop = null, fast = null, starter = null;
		Build(() =>
		{
			back = Clips("back", "Take 001");
			back.gameObject.AddComponent<AnimationPlayBack>();
			loop = Clips("loop", "idle");
			loop.gameObject.AddComponent<AnimationWrapModeToggle>();
			fast = Clips("fast", "walk", "run");
			fast.gameObject.AddComponent<SetAnimSpeed>().animation_speed = 2f;
			starter = Clips("starter", "start");
			starter.gameObject.AddComponent<AnimStarter>();
		});
		// Sixty frames is one second. A 2-second clip played backwards from its end is then near 2
		// - 1 = 1, checked to one decimal.
		Frames(60);
		// Played backwards from its end.
		Assert.True(back.isPlaying);
		Assert.Equal(1f, back["Take 001"].time, 1);
		Assert.Equal(WrapMode.Loop, loop.wrapMode);
		Assert.Equal(2f, fast["walk"].speed);
		Assert.Equal(2f, fast["run"].speed);

		// Key A starts "start", and queues it again behind itself.
		Command("key A");
		Assert.True(starter.isPlaying);
		// The second press queues "start" behind itself rather than restarting it. That keeps it
		// playing through the first 120 frames (2 s) and lets it end within the next 120.
		Command("key A");
		Frames(120);
		Assert.True(starter.isPlaying);
		Frames(120);
		Assert.False(starter.isPlaying);
	}

	[Fact]
	public void FadesBringObjectsColoursScalesAndTheScreenInAndOut()
	{
		// The screen faders' pictures.
		string gui = Path.Combine(Path.Combine(temp_dir, "Resources"), "_GUI");
		// The screen faders load these two pictures by name from Resources/_GUI under
		// Engine.data_path, so the files must exist before Build.
		Directory.CreateDirectory(gui);
		File.WriteAllBytes(Path.Combine(gui, "tx_for_fade.png"), new Texture2D(4, 4).EncodeToPNG());
		File.WriteAllBytes(Path.Combine(gui, "tx_white_for_fade.png"), new Texture2D(4, 4).EncodeToPNG());
		Engine.data_path = temp_dir;
		FadeObject fo = null, star = null; FadeObject2 f2 = null; FadeObject4 f4 = null; FadeObjectWithChildren fw = null;
		FadeController fc = null; FadeColor colour = null; FadeScale scale = null; FadeGUI fg = null;
		FadeShadow shadow = null; FadeShadowDoor door = null;
		WhiteFader white = null;
		Build(() =>
		{
			GameTime();
			fo = Quad("fo").AddComponent<FadeObject>();
			fo.speed = 1f;
			// With this set, FadeObject removes its own object once the fade-out ends; the "all
			// out" wait below checks fo == null.
			fo.destroy_object_after_fade = true;
			f2 = Quad("f2").AddComponent<FadeObject2>();
			f2.speed = 1f;
			f4 = Quad("f4").AddComponent<FadeObject4>();
			f4.speed = 1f;
			// Without one_shot, FadeObject4 starts another fade-in after it fades out, which the
			// "in again" wait relies on.
			f4.one_shot = false;
			GameObject parent = new GameObject("fw");
			Quad("N").transform.parent = parent.transform;
			Quad("H").transform.parent = parent.transform;
			fw = parent.AddComponent<FadeObjectWithChildren>();
			fw.speed = 1f;
			fc = Quad("fc").AddComponent<FadeController>();
			fc.play_automatically = false;
			// With time_from_level off, the controller does not wait for a level's clock; it moves
			// only on Show and Hide.
			fc.time_from_level = false;
			fc.speed_appear = fc.speed_disappear = 2f;
			colour = Quad("colour").AddComponent<FadeColor>();
			colour.speed = 2f;
			scale = new GameObject("scale").AddComponent<FadeScale>();
			scale.speed = 2f;
			star = Quad("star").AddComponent<FadeObject>();
			star.play_automatically = false;
			star.speed = 2f;
			RandomStarFade stars = star.gameObject.AddComponent<RandomStarFade>();
			// Zero minimum and maximum waits let the star begin its next fade with no pause in
			// between.
			stars.min_wait_time = stars.max_wait_time = 0f;
			fg = new GameObject("fg").AddComponent<FadeGUI>();
			fg.speed_in = fg.speed_out = 2f;
			shadow = Quad("shadow1").AddComponent<FadeShadow>();
			Quad("shadow2").AddComponent<FadeShadow>();
			door = Quad("door").AddComponent<FadeShadowDoor>();
			new GameObject("black").AddComponent<BlackFader>().white_screen_speed_appear = 1f;
			white = new GameObject("white").AddComponent<WhiteFader>();
			white.white_screen_speed_appear = 1f;
		});
		// The shadow flags are static. They stay off until the faders are all in, so the shadows
		// start fading together from the same point.
		FadeShadow.ShadowEnable = FadeShadowDoor.ShadowEnable = false;
		Frames(2);
		// Two frames in, both screen faders are drawn and already below full opacity, which means
		// they are fading from opaque toward clear.
		Assert.True(Overlay("tx_for_fade").color.a < 1f && Overlay("tx_white_for_fade").color.a < 1f);

		// In, then out: FadeObject removes its object at the end.
		FramesUntil(() => fo.IsMaximum() && f2.IsMaximum() && f4.IsMaximum() && fw.IsMaximum(), 90, "all in");
		fc.Show();
		FadeShadow.ShadowEnable = FadeShadowDoor.ShadowEnable = true;
		Frames(15);
		// Two shadows step their shared alpha once a frame, as the door's one does.
		Assert.Equal(0.25f, Alpha(shadow), 1);
		Assert.Equal(0.25f, Alpha(door), 1);
		FramesUntil(() => f4.IsMinimum(), 90, "out");
		// fade_c holds the children's fade colours; an alpha under 0.01 counts as faded out.
		FramesUntil(() => fo == null && f2.IsMinimum() && fw.fade_c[0].a < 0.01f, 90, "all out");
		Assert.True(fc.IsShowing());
		fc.Hide();
		// Without mega_flag the H picture is cleared while the others fade.
		Assert.Equal(0f, fw.transform.Find("H").renderer.material.color.a);
		// A looping fade goes in again.
		FramesUntil(() => f4.IsMaximum(), 90, "in again");
		FramesUntil(() => fc.IsHidding(), 60, "hidden");

		// A colour goes to its medium, then to its maximum; a scale grows and shrinks.
		Assert.Equal(colour.maximum, colour.renderer.material.color);
		// 1.1 is the scale FadeScale is expected to end at, compared to two decimals.
		Assert.Equal(1.1f, scale.transform.localScale.x, 2);
		// The GUI fade has finished; the screen is clear.
		Assert.True(fg.finished);
		Assert.Null(Overlay("tx_for_fade"));
		Assert.Null(Overlay("tx_white_for_fade"));
		// Stars show from time to time.
		FramesUntil(() => star.CurrentAlpha > 0.5f, 120, "a star");
		FramesUntil(() => star.IsMinimum(), 120, "the star goes");

		// The white fader goes opaque again on FadeOn.
		white.gameObject.SendMessage("FadeOn");
		// Sixty frames at a speed of 1 gives the white fader a second to climb back above 0.9
		// alpha.
		Frames(60);
		Assert.True(Overlay("tx_for_fade").color.a > 0.9f);
		// The static flags go back to off so that a later test creating FadeShadow objects does
		// not inherit them switched on.
		FadeShadow.ShadowEnable = FadeShadowDoor.ShadowEnable = false;
	}

	[Fact]
	public void FadesPlayedAgainGoDownSmoothlyAfterTheirDelayInBetween()
	{
		FadeObject2 f2 = null; FadeObject3 f3 = null; FadeColor fc = null; FadeScale fs = null; FadeObjectWithChildren fw = null;
		Build(() =>
		{
			f2 = Quad("f2").AddComponent<FadeObject2>();
			f3 = Quad("f3").AddComponent<FadeObject3>();
			fc = Quad("fc").AddComponent<FadeColor>();
			fs = Quad("fs").AddComponent<FadeScale>();
			GameObject parent = new GameObject("fw");
			Quad("child").transform.parent = parent.transform;
			fw = parent.AddComponent<FadeObjectWithChildren>();
			// All five share speed 1 and a 0.5 second pause between going up and coming down.
			f2.speed = f3.speed = fc.speed = fs.speed = fw.speed = 1f;
			f2.delay_in_between = f3.delay_in_between = fc.delay_in_between = fs.delay_in_between = fw.delay_in_between = 0.5f;
			// With autoplay off, the fades start only on the Play calls below, once per pass.
			f2.play_automatically = f3.play_automatically = fc.play_automatically = fs.play_automatically = fw.play_automatically = false;
			// Fading from black to white moves the green channel from 0 to 1, and the test tracks
			// that channel.
			fc.medium = Color.black;
			fc.maximum = Color.white;
			fs.transform.localScale = Vector3.one * 1.1f;
			// They start clear, where their fades start.
			foreach (Renderer r in Engine.SceneObjects().Select(o => o.renderer).Where(r => r != null))
				r.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
		});
		Frames(1);
		// Up, a wait, down: played twice.
		Func<float>[] values =
		{
			() => f2.GetFadeCA(), () => f3.GetFadeCA(), () => fc.renderer.material.color.g, () => fs.transform.localScale.x,
			() => fw.GetComponentInChildren<Renderer>().material.color.a
		};
		// The fades are played twice, so a second Play that jumped straight back to its start
		// value would show up as one step far above 0.1.
		for (int play = 0; play < 2; play++)
		{
			f2.Play(); f3.Play(); fc.Play(); fs.Play(); fw.Play();
			float[] steps = new float[values.Length];
			// 150 frames is 2.5 seconds at sixty a second. The largest single-frame change of each
			// value is kept in steps.
			for (int i = 0; i < 150; i++)
			{
				float[] before = values.Select(v => v()).ToArray();
				Engine.Frame();
				for (int k = 0; k < values.Length; k++)
					steps[k] = Mathf.Max(steps[k], Mathf.Abs(values[k]() - before[k]));
			}
			// A largest step of at least 0.001 shows the value moved; at most 0.1 shows it never
			// jumped. A step of 1/60, about 0.017, falls inside this range.
			Assert.All(steps, s => Assert.InRange(s, 0.001f, 0.1f));
		}
	}

	[Fact]
	public void FadeObject4WritesTheColourItIsSetTo()
	{
		FadeObject4 fade = null;
		Build(() =>
		{
			GameObject go = Quad("glow");
			go.renderer.sharedMaterial.SetColor("_Color", Color.red);
			go.renderer.sharedMaterial.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.7f));
			fade = go.AddComponent<FadeObject4>();
			fade.color_name_in_shader = "_TintColor";
			// The fade waits one second before it starts. Even so, the tint's alpha already reads
			// 0 after one frame, while _Color keeps its red.
			fade.delay_before_start = 1f;
		});
		Frames(1);
		Assert.Equal(0f, fade.renderer.material.GetColor("_TintColor").a);
		Assert.Equal(Color.red, fade.renderer.material.GetColor("_Color"));
	}

	[Fact]
	public void MaterialsAnswerTheMouseMovesStatesAndShadows()
	{
		ChangeEmmisionColor gem = null; ChestEmissionRed chest = null; ChangeBackgroundEmission cell = null;
		ChangeMaterial block = null; ChangeMaterialInFrozen frozen = null; SetMaterial setter = null; ChangeShadow shadow = null;
		// These materials are made before the scene, so later checks can compare them by reference
		// with Assert.Same.
		Material fast = GamePrefabs.Mat("acceleration_r2l"), ice = GamePrefabs.Mat("ice");
		Material liquid = GamePrefabs.Mat("liquid"), fast_liquid = GamePrefabs.Mat("acceleration_r2l_liquid");
		liquid.color = Color.blue;
		// Blue and red tell the liquid material apart from its sped-up version when the second
		// material slot is read.
		fast_liquid.color = Color.red;
		Build(() =>
		{
			Camera();
			GameTime();
			gem = Quad("gem", "_Emission").AddComponent<ChangeEmmisionColor>();
			gem.gameObject.AddComponent<BoxCollider>();
			// The gem and the chest sit 6 units apart, each with a collider, so pointing at one
			// leaves the other without the mouse.
			gem.gameObject.transform.position = new Vector3(-3f, 0f, 0f);
			gem.emission_color = Color.red;
			chest = Quad("chest", "_Emission").AddComponent<ChestEmissionRed>();
			chest.gameObject.AddComponent<BoxCollider>();
			chest.gameObject.transform.position = new Vector3(3f, 0f, 0f);
			cell = Quad("cell").AddComponent<ChangeBackgroundEmission>();
			cell.emission_green = Color.green;
			cell.emission_red = Color.red;
			// The cross prefab is set on the cell by field name. Its copy appears as the child
			// "cross(Clone)", which the test looks up later.
			GamePrefabs.Set(cell, "cross_for_disabled", Engine.MakePrefab("cross", go => GamePrefabs.Quad(go, "cross")));
			AnimatedTexture sheet = Sheet("block");
			sheet.gameObject.AddComponent<AnimationControl>().animation_1_cells = 16;
			// The block carries two material slots: slot 0 is its sheet material and slot 1 is the
			// liquid.
			sheet.gameObject.renderer.sharedMaterials = new Material[] { sheet.gameObject.renderer.sharedMaterial, liquid };
			block = sheet.gameObject.AddComponent<ChangeMaterial>();
			block.mat_acceleration_r2l = fast;
			block.mat_acceleration_r2l_liquid = fast_liquid;
			frozen = Sheet("frozen").gameObject.AddComponent<ChangeMaterialInFrozen>();
			frozen.other_mat = ice;
			// Four cells at 60 fps let the ice clip finish within the 10 frames allowed below.
			frozen.other_mat_total_cells = 4;
			frozen.other_mat_fps = 60;
			setter = Quad("setter").AddComponent<SetMaterial>();
			Quad("swap").AddComponent<SwapMaterials>().OnMaterial = ice;
			GameObject carrier = new GameObject("carrier");
			GameObject picture = Quad("shadow");
			picture.transform.parent = carrier.transform;
			// The shadow picture starts at scale 2. With scale_coeff 0.5, half size comes to 2 *
			// 0.5 = 1.
			picture.transform.localScale = Vector3.one * 2f;
			shadow = picture.AddComponent<ChangeShadow>();
			shadow.scale_coeff = 0.5f;
		});
		Frames(1);

		// Hovered, the gem pulses to its emission once, and the chest reddens; off them, they go back.
		MouseOn(gem.gameObject);
		FramesUntil(() => Emission(gem) == Color.red, 60, "the gem glows");
		FramesUntil(() => gem.IsEmissionMouseOverEnd(), 60, "the pulse ends");
		Assert.Equal(Color.black, Emission(gem));
		MouseOn(chest.gameObject);
		Frames(60);
		Assert.True(Emission(chest).r > 0.9f && !chest.IsStartColor());
		// The mouse at 0, 0 lies over neither collider, so both objects head back to their start
		// colours.
		Command("mouse 0 0");
		FramesUntil(() => chest.IsStartColor(), 300, "the chest cools");

		// A cell (asleep at its colour) under the mouse shows green for a path, red and the cross for none, then goes back and sleeps.
		Assert.False(cell.enabled);
		// The cell is switched on by hand, made hovered and given a path, all at once, because it
		// starts disabled.
		cell.enabled = cell.mouse_over = cell.PathEnable = true;
		Frames(60);
		Assert.True(cell.renderer.material.color.g > 0.9f && cell.renderer.material.color.r < 0.1f);
		cell.PathEnable = false;
		cell.CrossEnabled = true;
		Frames(60);
		Assert.True(cell.renderer.material.color.r > 0.9f);
		Assert.Equal(1f, cell.transform.Find("cross(Clone)").GetComponentInChildren<Renderer>().material.color.a);
		cell.mouse_over = false;
		// Once the mouse has left, the cell returns to its colour, turns itself off and removes
		// the cross.
		FramesUntil(() => !cell.enabled, 300, "the cell back to its colour");
		Assert.Null(cell.transform.Find("cross(Clone)"));

		// A block moving along x, sped up, takes its acceleration materials, and its own again when it
		// slows down; frozen ice plays its own once.
		for (int i = 0; i < 3; i++)
		{
			// Three steps of +1 along x, one a frame, make the block's movement direction 1.
			block.transform.position += new Vector3(1f, 0f, 0f);
			Frames(1);
		}
		Assert.Equal(1, block.Direction);
		block.Acceleration = true;
		Assert.Same(fast, block.renderer.sharedMaterial);
		// When sped up, slot 0 takes the fast material and slot 1 takes the fast liquid, which is
		// red. Slowing down puts the blue liquid back.
		Assert.Equal(Color.red, block.renderer.materials[1].color);
		block.Acceleration = false;
		Assert.Equal(Color.blue, block.renderer.materials[1].color);
		frozen.SetOtherMaterial();
		Assert.Same(ice, frozen.renderer.sharedMaterial);
		FramesUntil(() => frozen.IsCurrentAnimFinished(), 10, "the ice clip ends");

		// Materials added, set, removed; swapped by message.
		setter.AddNewMaterialToEnd(ice);
		Assert.Equal(2, setter.renderer.materials.Length);
		// The colour is set on fast before it goes into slot 0; reading yellow back shows the slot
		// shows fast's colour.
		fast.color = Color.yellow;
		setter.SetNewMaterial(0, fast);
		Assert.Equal(Color.yellow, setter.renderer.materials[0].color);
		setter.RemoveLastMaterial();
		Assert.Single(setter.renderer.materials);
		// A Swap message with true puts the OnMaterial, here ice, on the renderer.
		GameObject.Find("swap").SendMessage("Swap", true);
		Assert.Same(ice, GameObject.Find("swap").renderer.sharedMaterial);

		// A shadow is full size far from the mouse and half size under it.
		Level.mouse_back_point = new Vector3(1000f, 0f, 0f);
		shadow.ShowShadow = true;
		Assert.True(shadow.renderer.enabled);
		Assert.Equal(2f, shadow.transform.localScale.x, 3);
		// With the mouse point on the shadow itself, one frame shrinks it to 2 * 0.5 = 1.
		Level.mouse_back_point = shadow.transform.position;
		Frames(1);
		Assert.Equal(1f, shadow.transform.localScale.x, 3);
	}

	[Fact]
	public void CombinersMergeChildrenAndTakeMovingPartsOut()
	{
		CombineChildrenEx tiles = null;
		CombineChildrenForBlock blocks = null;
		CombineController moving = null;
		Material apart = GamePrefabs.Mat("apart");
		Build(() =>
		{
			tiles = new GameObject("tiles").AddComponent<CombineChildrenEx>();
			for (int i = 0; i < 3; i++)
				Quad("tile").transform.parent = tiles.transform;
			blocks = new GameObject("blocks").AddComponent<CombineChildrenForBlock>();
			// auto_start is set, so the block combiner merges on its own within the first two
			// frames. The tiles merge only when Combine is called.
			GamePrefabs.Set(blocks, "auto_start", true);
			GameObject block = new GameObject("block");
			block.transform.parent = blocks.transform;
			for (int i = 0; i < 2; i++)
			{
				GameObject part = Quad("part" + i);
				part.transform.parent = block.transform;
				// The two parts sit at x = 0 and x = 2. The last one made, part1, is the one kept
				// in moving.
				part.transform.position = new Vector3(i * 2f, 0f, 0f);
				moving = part.AddComponent<CombineController>();
			}
			GamePrefabs.Set(moving, "not_combined_mat", apart);
		});
		// Three 4-vertex quads merge into one 12-vertex mesh on the parent. The child renderers
		// are switched off so they are not drawn twice.
		tiles.Combine(true);
		Assert.Equal(12, Vertices(tiles));
		Assert.All(tiles.GetComponentsInChildren<MeshFilter>().Where(f => f.gameObject != tiles.gameObject), f => Assert.False(f.renderer.enabled));
		Frames(2);
		Assert.Equal(8, Vertices(blocks));

		// A moving part leaves the merged mesh and shows on its own, then goes back; each merge
		// takes the place of the one before.
		Mesh merged = blocks.GetComponent<MeshFilter>().sharedMesh;
		// A part that is moving leaves the merge, which leaves 4 vertices. The merged mesh that
		// came before is destroyed, and Unity's == reports a destroyed object as null.
		moving.move = true;
		Frames(1);
		Assert.Equal(4, Vertices(blocks));
		Assert.True(merged == null);
		Assert.True(moving.renderer.enabled);
		// When the part shows on its own, it uses the not_combined_mat given to it.
		Assert.Same(apart, moving.renderer.sharedMaterial);
		moving.move = false;
		Frames(1);
		Assert.Equal(8, Vertices(blocks));
		Assert.False(moving.renderer.enabled);
	}

	[Fact]
	public void EmittersStartStopAndRunAhead()
	{
		ParticleEmitter rain = null, sparks = null, ahead = null;
		Build(() =>
		{
			GameObject cloud = new GameObject("cloud");
			rain = Emitter("rain", false);
			rain.transform.parent = cloud.transform;
			StartEmitter start = rain.gameObject.AddComponent<StartEmitter>();
			// The rain starts emitting at 0.5 s and stops at 1 s. Its parent, the cloud, is
			// removed at 2 s.
			GamePrefabs.Set(start, "start_emit_time", 0.5f);
			GamePrefabs.Set(start, "finish_emit_time", 1f);
			GamePrefabs.Set(start, "destroy_parent", true);
			GamePrefabs.Set(start, "destroy_parent_time", 2f);
			GamePrefabs.Set(start, "is_rain", true);
			sparks = Emitter("sparks", true);
			// The sparks emit from the start, and their emitter is switched off after 0.5 s.
			sparks.gameObject.AddComponent<StopParticleEmitterWithDelay>().delay = 0.5f;
			ahead = Emitter("ahead", true);
			ahead.gameObject.AddComponent<SimulateParticles>().timeToSimulate = 2f;
		});
		Frames(1);
		// Run ahead by two seconds: full of particles at once.
		Assert.InRange(ahead.particleCount, 95, 105);
		Assert.True(Level.rain_started);
		Assert.False(rain.emit);
		// After 36 frames, about 0.6 s, the rain has started and the sparks have stopped. The
		// sparks' particles still live after the emitter is off.
		Frames(35);
		Assert.True(rain.emit);
		Assert.False(sparks.emit);
		Assert.True(sparks.particleCount > 0);
		// After 66 frames, about 1.1 s, the rain's finish time of 1 s has passed.
		Frames(30);
		Assert.False(rain.emit);
		// After 126 frames, about 2.1 s, the cloud is gone, and the static rain flag is cleared
		// along with it.
		Frames(60);
		Assert.Null(GameObject.Find("cloud"));
		Assert.False(Level.rain_started);
	}

	[Fact]
	public void MoversDriftFollowDragAndHoldStill()
	{
		FireflyTrigonometry firefly = null; SmothRandomPosition drift = null; MoveMeRight mover = null;
		Transform parent = null, frozen = null, target = null, dragged = null; TopDownCameraCharacterFollow follow = null;
		Build(() =>
		{
			GameObject cam = Camera();
			cam.transform.position = new Vector3(0f, 100f, 0f);
			// Raised 100 units and turned 90 degrees about x, the camera looks straight down onto
			// the x-z plane.
			cam.transform.eulerAngles = new Vector3(90f, 0f, 0f);
			firefly = new GameObject("firefly").AddComponent<FireflyTrigonometry>();
			firefly.mod_x = 1000f;
			firefly.transform.position = new Vector3(0f, 0f, 7f);
			drift = new GameObject("drift").AddComponent<SmothRandomPosition>();
			drift.transform.position = new Vector3(5f, 5f, 5f);
			GamePrefabs.Set(drift, "speed", 5f);
			GamePrefabs.Set(drift, "range", new Vector3(1f, 2f, 3f));
			mover = new GameObject("mover").AddComponent<MoveMeRight>();
			// At 60 units a second, one second of frames moves the mover to x = -60.
			mover.speed = 60f;
			parent = new GameObject("parent").transform;
			frozen = new GameObject("frozen").transform;
			frozen.parent = parent;
			frozen.position = new Vector3(1f, 2f, 3f);
			// The parent moves and turns every frame, yet these two components hold the child's
			// world position and rotation where they were set.
			frozen.gameObject.AddComponent<FreezePosition>();
			frozen.gameObject.AddComponent<FreezeRotation>();
			target = new GameObject("hero").transform;
			target.position = new Vector3(200f, 0f, 40f);
			follow = cam.AddComponent<TopDownCameraCharacterFollow>();
			follow.target = target;
			follow.follow_damping = 6f;
			DragObjectWithMouse drag = new GameObject("drag").AddComponent<DragObjectWithMouse>();
			drag.used_camera = cam.camera;
			dragged = new GameObject("dragged").transform;
			// The dragged object starts at height 20; the check below expects 20 - 11 = 9.
			dragged.position = new Vector3(0f, 20f, 0f);
			drag.target = dragged;
		});
		List<Vector3> drifts = new List<Vector3>();
		// Each of the 60 frames records the drift's offset from its start point and moves and
		// turns the frozen object's parent.
		for (int i = 0; i < 60; i++)
		{
			Frames(1);
			drifts.Add(drift.transform.position - new Vector3(5f, 5f, 5f));
			parent.position += Vector3.one;
			parent.Rotate(0f, 3f, 0f);
		}
		// The firefly swings on x by its phase; the drift wanders smoothly about its place.
		Assert.Equal(1000f * Mathf.Sin(60 * 0.0125f) / 60f * 0.5f, firefly.transform.position.x, 2);
		// The firefly swings only on x, so its z stays at 7.
		Assert.Equal(7f, firefly.transform.position.z);
		// Neighbouring drift offsets differ by a little each frame, never nothing and never more
		// than 0.05, which shows the drift wanders smoothly.
		for (int i = 1; i < drifts.Count; i++)
			Assert.InRange((drifts[i] - drifts[i - 1]).magnitude, 0.0001f, 0.05f);
		// Sixty a second, along -x.
		Assert.Equal(-60f, mover.transform.position.x, 1);
		Frames(1);
		Assert.Equal(new Vector3(1f, 2f, 3f), frozen.position);
		Assert.Equal(Quaternion.identity, frozen.rotation);
		// The camera keeps its height and heads for the hero, held at the right border.
		Assert.Equal(100f, follow.transform.position.y);
		// The hero is at (200, 0, 40). After a second of damped following, x has moved past 60 but
		// is held at 80, while z approaches 40.
		Assert.True(follow.transform.position.x > 60f && follow.transform.position.x <= 80f);
		Assert.True(follow.transform.position.z > 25f && follow.transform.position.z <= 40f);
		// Dragged to the point under the mouse, 11 below its height.
		Command("mouse 512 384");
		Assert.Equal(9f, dragged.position.y, 3);
		// The camera looks straight down, so the point under this mouse position matches the
		// camera's x and z.
		Assert.Equal(follow.transform.position.x, dragged.position.x, 1);
		Assert.Equal(follow.transform.position.z, dragged.position.z, 1);
	}

	[Fact]
	public void TrailsLeaveFadingCopiesInHighQualityAndTronTrailsFadeAndGoWithoutPoints()
	{
		Build(() =>
		{
			Camera();
			AnimatedTexture hero = Sheet("hero");
			hero.gameObject.AddComponent<FadeObject>().play_automatically = false;
			hero.gameObject.AddComponent<TrailMotionBlur>();
		});
		// Without high quality, the motion-blur trail leaves no copies; the only object named
		// hero* is the hero itself.
		GameSettings.FlagHQ = false;
		for (int i = 0; i < 30; i++)
		{
			GameObject.Find("hero").transform.position += new Vector3(5f, 0f, 0f);
			Frames(1);
		}
		Assert.Single(Engine.SceneObjects().Where(o => o.name.StartsWith("hero")));

		TronTrail tron = null;
		Build(() =>
		{
			Camera();
			GameTime();
			new GameObject("Game");
			AnimatedTexture hero = Sheet("hero");
			hero.gameObject.AddComponent<FadeObject>().play_automatically = false;
			hero.gameObject.AddComponent<TrailMotionBlur>();
			GameObject rocket = new GameObject("rocket");
			tron = Quad("tron").AddComponent<TronTrail>();
			tron.transform.parent = rocket.transform;
			tron.gameObject.AddComponent<FadeObject>().play_automatically = false;
			// The tron trail waits 1.5 s, then fades, then waits 1 s, and then removes its parent,
			// the rocket.
			GamePrefabs.Set(tron, "destroy_after_end", true);
			GamePrefabs.Set(tron, "pause_before_start", 1.5f);
			GamePrefabs.Set(tron, "pause_before_destroy", 1f);
		});
		GameSettings.FlagHQ = true;
		GameObject moving = GameObject.Find("hero");
		for (int i = 0; i < 10; i++)
		{
			moving.transform.position += new Vector3(5f, 0f, 0f);
			Frames(1);
		}
		// A copy every other step of 5 (the steps add up past 6), left behind, fading; each goes
		// after a second.
		GameObject[] copies = Engine.SceneObjects().Where(o => o.name == "hero(Clone)").ToArray();
		// Ten steps of 5 pass a total of 6 on every other step, giving about five copies.
		Assert.InRange(copies.Length, 4, 5);
		Assert.True(copies.All(c => c.transform.position.x < moving.transform.position.x));
		// The copy made first has faded the longest, so its alpha is lower than the newest copy's.
		Assert.True(copies.First().renderer.material.color.a < copies.Last().renderer.material.color.a);
		// Sixty-one frames is just over a second, enough for every copy to go.
		Frames(61);
		Assert.Empty(Engine.SceneObjects().Where(o => o.name == "hero(Clone)"));
		// Small steps add up the same way: seven steps of 1 pass 6.
		for (int i = 0; i < 8; i++)
		{
			moving.transform.position += new Vector3(1f, 0f, 0f);
			Frames(1);
		}
		Assert.Single(Engine.SceneObjects().Where(o => o.name == "hero(Clone)"));

		// A tron trail without points waits, fades, then removes its rocket.
		Assert.False(tron.GetComponent<FadeObject>().IsPlaying());
		// 79 frames have passed since Build. The 1.5 second pause is 90 frames, so the fade starts
		// about 11 frames later.
		FramesUntil(() => tron.GetComponent<FadeObject>().IsPlaying(), 30, "the fade");
		// After the fade, the 1 second pause (60 frames) ends with the rocket removed.
		FramesUntil(() => GameObject.Find("rocket") == null, 70, "the rocket goes");
	}

	[Fact]
	public void LifetimesEndAfterTheirTimeAndCapTheirCopies()
	{
		// The copy counter is static and private. Setting it to 0 keeps copies left over from
		// other tests out of this test's cap.
		typeof(ObjectController).GetField("count", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, 0);
		// With a cap of 2, only two of the three sparks instantiated below remain.
		ObjectController.max_count = 2;
		GameObject spark = Engine.MakePrefab("spark", go => go.AddComponent<ObjectController>());
		AudioSource late = null, looped = null;
		Build(() =>
		{
			new GameObject("smoke").AddComponent<ObjectDestructor>().time_out = 0.5f;
			late = new GameObject("late").AddComponent<AudioSource>();
			late.gameObject.AddComponent<DestroySoundObject>();
			looped = new GameObject("looped").AddComponent<AudioSource>();
			// The looped 0.2 s clip never reaches an end, so its object is still there after the
			// one-shot clip's object has gone.
			looped.clip = GamePrefabs.BlankClip("loop", 0.2f);
			looped.loop = true;
			looped.gameObject.AddComponent<DestroySoundObject>();
		});
		for (int i = 0; i < 3; i++)
			UnityEngine.Object.Instantiate(spark);
		Frames(2);
		// The clip comes after Start; its length counts from then.
		late.clip = GamePrefabs.BlankClip("late", 0.5f);
		late.Play();
		GameObject[] sparks = Engine.SceneObjects().Where(o => o.name == "spark(Clone)").ToArray();
		Assert.Equal(2, sparks.Length);
		// After 31 frames, about 0.52 s, the 0.5 s smoke has gone. The late clip, played 29 frames
		// (about 0.48 s) ago, has not yet ended.
		Frames(29);
		Assert.Null(GameObject.Find("smoke"));
		Assert.NotNull(GameObject.Find("late"));
		// Thirty-two frames after Play is about 0.53 s, which is past the late clip's 0.5 s.
		Frames(3);
		Assert.Null(GameObject.Find("late"));
		Assert.NotNull(GameObject.Find("looped"));

		// Copies that went make room for new ones.
		foreach (GameObject s in sparks)
			UnityEngine.Object.Destroy(s);
		// This frame lets the destroys take effect and bring the count down before new copies are
		// made.
		Frames(1);
		for (int i = 0; i < 2; i++)
			UnityEngine.Object.Instantiate(spark);
		Frames(2);
		// The two destroyed sparks freed their places, so both new copies remain, still within the
		// cap of 2.
		Assert.Equal(2, Engine.SceneObjects().Count(o => o.name == "spark(Clone)"));
	}

	[Fact]
	public void BlurRaysAndBlinkersWorkOnTheirTimers()
	{
		GaussianBlur blur = null; SunRayEffect rays = null; OnOffTweaker blinker = null;
		Build(() =>
		{
			GameObject cam = Camera();
			// The camera renders into a texture, which gives the blur a picture to copy.
			cam.camera.targetTexture = new RenderTexture();
			blur = cam.AddComponent<GaussianBlur>();
			blur.tex = new Texture2D(2, 2);
			rays = Quad("rays").AddComponent<SunRayEffect>();
			rays.play_automatically = rays.pingpong = true;
			rays.uv_start_y = 1f;
			rays.fly_in_delay = 0.5f;
			rays.fly_out_delay = 2f;
			rays.fly_speed_in = rays.fly_speed_out = 2f;
			// At uv_speed 1 with a wrap length of 0.5, the scroll goes round every 30 frames.
			rays.uv_speed = 1f;
			rays.uv_scroll_length_x = 0.5f;
			blinker = Quad("blinker").AddComponent<OnOffTweaker>();
			blinker.delay = 1f;
		});
		List<Vector2> offsets = new List<Vector2>();
		List<bool> shown = new List<bool>();
		// 240 frames is 4 seconds, which makes 24 blurs at one every tenth frame.
		for (int i = 0; i < 240; i++)
		{
			Frames(1);
			offsets.Add(rays.renderer.material.mainTextureOffset);
			shown.Add(blinker.gameObject.active);
		}
		// The blur every tenth frame: the camera's picture into tex at 128 x 128.
		Assert.Equal(24, log.ToString().Split('\n').Count(l => l.StartsWith("[log] ")));
		// The blur's target is resized from 2 x 2 to 128 x 128.
		Assert.Equal(128, blur.tex.width);
		// The rays wait at their start, fly in, fly out after the delay, and scroll all along.
		Assert.Equal(1f, offsets[25].y);
		Assert.True(offsets[145].y < 0.1f);
		Assert.True(offsets[178].y > 0.5f);
		Assert.True(offsets[239].y < offsets[180].y);
		// At frame 21, uv_x is about 21 / 60 = 0.35. At frame 41 it is about 0.68, which wraps to
		// 0.18. So x rises, then drops, and stays under 0.5.
		Assert.True(offsets.Max(o => o.x) < 0.5f && offsets[20].x > offsets[10].x && offsets[40].x < offsets[20].x);
		// The blinker flips its object a delay after each delay: on at 2 s (it was), off at 3 s,
		// and its toggle queued before still switches it on again.
		Assert.True(shown[170]);
		// Frame 191 is about 3.2 s, past the blinker's switch-off at 3 s.
		Assert.False(shown[190]);
		FramesUntil(() => blinker.gameObject.active, 120, "the blinker on again");
		// Sending TweakOnOff with false turns the component off.
		blinker.SendMessage("TweakOnOff", false);
		Assert.False(blinker.enabled);
	}

	[Fact]
	public void GuiTestSceneLoadsAdditivelyWakesItsCamerasAndItsPiecesWork()
	{
		Build(() => new GameObject("Loader").AddComponent<LoadScene>());
		Frames(3);
		Assert.Contains("[scene] loaded _GuiTest (additive)", log.ToString());
		Assert.NotNull(GameObject.Find("Loader"));
		// Both cameras in the loaded scene are active once it has loaded alongside the current
		// one.
		Assert.True(GameObject.Find("Camera1").active && GameObject.Find("Camera2").active);

		// A button given its content keeps it.
		UIButton labelled = new GameObject("labelled").AddComponent<UIButton>();
		GUIContent label = new GUIContent("Play");
		labelled.ui_content = label;
		Frames(1);
		Assert.Same(label, labelled.ui_content);

		// M hides the buttons (their hide takes ten seconds), K shows them again.
		Command("key M");
		UIButton button = GameObject.Find("UIButton").GetComponent<UIButton>();
		// Pressing M takes the button out of Active at once. It stops being Visible only once the
		// ten-second hide ends, checked here at 10.5 s.
		Assert.False(button.Active);
		Command("seconds 10.5");
		Assert.False(button.Visible);
		// The round button's rectangle is no longer among the drawn records.
		Assert.DoesNotContain(GUI.drawn, r => r.rect.Equals(new Rect(200f, 20f, 64f, 64f)));
		Command("key K");
		Assert.True(button.Visible);
		// Coming back can take up to 700 frames, about 11.7 s.
		FramesUntil(() => button.Active, 700, "shown again");

		// The drop-down's box holds its toggle; it lists the resolutions and switches to the one picked.
		GuiRecord toggle = GUI.drawn.First(r => r.text == ">>");
		// The drop-down's area contains the toggle's bottom-right point, taken one pixel inside.
		Assert.True(GUI.drawn.First(r => r.kind == "Area").rect.Contains(new Vector3(toggle.rect.xMax - 1f, toggle.rect.yMax - 1f)));
		Command("press >>");
		Assert.True(Drawn("1280x720"));
		Command("press 1280x720");
		Assert.Equal(1280, Screen.width);
		Frames(1);
		Assert.True(Drawn("1280x720"));
		// Once a resolution is picked, the list closes: only the chosen entry is still drawn.
		Assert.False(Drawn("800x600"));

		// The progress bar grows while Increase is held, and Reset empties it.
		Command("press Increase");
		Assert.True(Drawn("Working 1%"));
		Command("press Reset");
		Assert.True(Drawn("Working 0%"));

		// The round button is drawn with its own style, made inactive by CircleGUITest.
		GuiRecord round = GUI.drawn.First(r => r.rect.Equals(new Rect(200f, 20f, 64f, 64f)));
		// The record for the round button is drawn disabled.
		Assert.False(round.enabled);
		// Its look follows the mouse over its opaque disc, not over the clear corners; disabled, it
		// takes its own picture.
		CircleButtonStyle circle = GameObject.Find("CircleButton").GetComponent<CircleButtonStyle>();
		// The button's style is a private field, so it is read by reflection, and its normal
		// background's name is compared.
		Func<string> look = () => ((GUIStyle)typeof(CircleButtonStyle).GetField("gs_button", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(circle)).normal.background.name;
		// The button's rectangle (200, 20, 64, 64) has its centre at (232, 52) in GUI space, which
		// runs down from the top; the mouse y is given as Screen.height minus that y.
		Command("mouse 232 " + (Screen.height - 52));
		Assert.Equal("tx_button_onhover", look());
		// (262, 22) is 30 units right of and above the centre, about 42 away. That is outside the
		// disc's radius of 32, in a clear corner.
		Command("mouse 262 " + (Screen.height - 22));
		Assert.Equal("tx_button_onnormal", look());
		circle.Enable = false;
		Frames(1);
		// Disabled, the button shows its disable picture instead of its hover or normal one.
		Assert.Equal("tx_button_disable", look());

		// The 3D button's readout follows its pictures; the cube answers a click; the script tests log.
		DebugUIControl3D readout = GameObject.Find("button3d/collider").GetComponent<DebugUIControl3D>();
		Assert.Equal(0f, readout.alphaH);
		MouseOn(readout.gameObject);
		Frames(30);
		// Hovering the 3D button for 30 frames raises its hover alpha above 0.2 and plays the menu
		// sound.
		Assert.True(readout.alphaH > 0.2f);
		Assert.Contains("[sound] button_menu_active", log.ToString());
		// One without its pressed picture finds its sound player all the same.
		GameObject bare = FxArt.Button3D("bare", new Vector3(-3f, 0f, 0f), "bare");
		UnityEngine.Object.DestroyImmediate(bare.transform.Find("P").gameObject);
		Frames(1);
		MouseOn(bare.transform.Find("collider").gameObject);
		Frames(5);
		// A second menu sound in the log shows the bare button still found its player.
		Assert.Equal(2, log.ToString().Split('\n').Count(l => l.StartsWith("[sound] button_menu_active")));
		Command("click Cube");
		Assert.Contains("cube pressed", log.ToString());
		Assert.Contains("Blabla!", log.ToString());
		Assert.Contains("shit1", log.ToString());
	}

	[Fact]
	public void DownloadScreenCyclesScreenshotsOpensThePageAndExits()
	{
		Command("load _Download");
		Renderer plane_1 = GameObject.Find("screen_plane_1").renderer, plane_2 = GameObject.Find("screen_plane_2").renderer;
		Frames(1);
		Assert.Equal("screen_1a", plane_1.material.mainTexture.name);
		Assert.Equal("screen_2a", plane_2.material.mainTexture.name);
		// The planes change in turn, a second apart, each set round again.
		string[] seen = new string[6];
		// Half a second first moves every later check to between two picture changes.
		Command("seconds 0.5");
		for (int i = 0; i < 6; i++)
		{
			Command("seconds 1");
			seen[i] = plane_1.material.mainTexture.name + " " + plane_2.material.mainTexture.name;
		}
		// The two planes change one after the other, a second apart. Each one goes through its
		// pictures in order and back to the first.
		Assert.Equal(new string[] { "screen_1b screen_2a", "screen_1b screen_2b", "screen_1c screen_2b", "screen_1c screen_2a", "screen_1a screen_2a", "screen_1a screen_2b" }, seen);

		Command("click button_download");
		// Clicking download logs that a URL was opened.
		Assert.Contains("[url] www.download-page.example", log.ToString());
		Command("click button_exit");
		// Replace makes the check pass whether the log has the scene loaded or requested.
		Assert.Contains("scene _Splash", log.ToString().Replace("loaded _Splash", "scene _Splash"));
	}

	[Fact]
	public void SpecialFolderIsMadeUnderTheApplicationDataAndScreenshotsGoToTheirFiles()
	{
		string[] names = { "XDG_CONFIG_HOME", "XDG_DESKTOP_DIR" };
		string[] before = names.Select(Environment.GetEnvironmentVariable).ToArray();
		string cwd = Environment.CurrentDirectory;
		CultureInfo culture = CultureInfo.CurrentCulture;
		// These variables point the config and desktop folders into the temporary folder, and the
		// finally block restores the old values.
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", temp_dir);
		Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Directory.CreateDirectory(Path.Combine(temp_dir, "Desktop")).FullName);
		Environment.CurrentDirectory = temp_dir;
		try
		{
			Load("_Game_scene");
			SpecialFolderManager folders = new GameObject("folders").AddComponent<SpecialFolderManager>();
			Frames(2);
			string app_data = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			// The folder is named under the application data path and ends with a directory
			// separator; the folder is created as well.
			Assert.Equal(Path.Combine(app_data, "FairyTale") + Path.DirectorySeparatorChar, folders.GetSpecialFolderPath());
			Assert.True(Directory.Exists(Path.Combine(app_data, "FairyTale")));
			Assert.DoesNotContain(":", folders.GetTimeStamp());
			// Even in a culture whose date separator is a slash, the time stamp contains no slash.
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			Assert.DoesNotContain("/", folders.GetTimeStamp());

			// F2 in the game: a screenshot beside the game and one on the desktop, a sound, a message.
			Command("key F2");
			// Searching every subfolder finds both screenshots: one in the working folder and one
			// in Desktop.
			Assert.Equal(2, Directory.GetFiles(temp_dir, "screenshot*.png", SearchOption.AllDirectories).Length);
			Assert.Single(Directory.GetFiles(Path.Combine(temp_dir, "Desktop"), "screenshot*.png"));
			Assert.Contains("[sound] screenshot", log.ToString());
			Assert.Equal("Screenshot!", GameObject.Find("message").GetComponent<GText>().gword);
		}
		finally
		{
			// The working folder, culture and environment are restored even when an assertion
			// fails.
			Environment.CurrentDirectory = cwd;
			CultureInfo.CurrentCulture = culture;
			for (int i = 0; i < names.Length; i++)
				Environment.SetEnvironmentVariable(names[i], before[i]);
		}
	}
}
