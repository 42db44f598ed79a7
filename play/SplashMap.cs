// The map, the artefacts room and the rewards room of _Splash, as the scene file would lay them
// out. Each lies where MegaGUI moves the menu camera for it (ChangeToMapMode, ChangeToArtefactsMode,
// ChangeToRewardsMode), 300 before the camera and facing it; x is across the screen, y up it.
using UnityEngine;

public static partial class Scenes
{
	static readonly Vector3 map_camera_offset = new Vector3(0.5f, 0f, -1241f);

	/// <summary>The map, the artefacts room and the rewards room, as part of _Splash (Scenes.Splash).</summary>
	static void BuildSplashMapAndRooms(GameObject menu_camera)
	{
		MegaGUI menu = menu_camera.GetComponent<MegaGUI>();
		Vector3 camera_position = menu_camera.transform.position;
		Quaternion rotation = menu_camera.transform.rotation;

		DialogueScript dialogue = menu_camera.GetComponent<DialogueScript>();
		if (dialogue.fairy_gui_skin == null)
			dialogue.fairy_gui_skin = DialogueSkin();

		GameObject map = new GameObject("maine_map_go");
		SplashMap(menu, map);
		PlaceRoom(map, camera_position + map_camera_offset, rotation);

		GameObject artefacts = new GameObject("artefacts_go");
		ArtefactsRoom(menu, dialogue, artefacts);
		PlaceRoom(artefacts, new Vector3(1027f, camera_position.y, 129f), rotation);

		GameObject rewards = new GameObject("rewards_go");
		RewardsRoom(menu, rewards);
		PlaceRoom(rewards, new Vector3(-1025f, camera_position.y, camera_position.z), rotation);
	}

	/// <summary>A room is laid out around the origin, then set in the middle of the camera's view from there.</summary>
	static void PlaceRoom(GameObject room, Vector3 camera_position, Quaternion rotation)
	{
		room.transform.position = camera_position + rotation * new Vector3(0f, 0f, 300f);
		room.transform.rotation = rotation;
	}

	/// <summary>A map or room button (SplashButton) at its fixed index in MegaGUI.button3d_gos; z is toward the camera.</summary>
	static GameObject MapButton(MegaGUI menu, int index, Transform parent, string purpose, float x, float y)
	{
		GameObject button = SplashButton(parent, purpose, new Vector3(x, y, -2f));
		menu.button3d_gos[index] = button;
		return button;
	}

	// ---- the map ----

	/// <summary>
	/// maine_map_go (faded in and out by its FadeObjectWithChildren): the scrolled maine_map_map_go
	/// with the map picture, the flags under flag_go and the fairy that flies between them, and the
	/// map's buttons, which stay in place.
	/// </summary>
	static void SplashMap(MegaGUI menu, GameObject map)
	{
		GameObject map_map = new GameObject("maine_map_map_go");
		map_map.transform.parent = map.transform;
		GamePrefabs.Quad(map_map, "map", new Vector3(0f, 0f, 5f), new Vector3(1300f, 346f, 1f), "map");

		GameObject flags = new GameObject("flag_go");
		flags.transform.parent = map_map.transform;
		Texture2D[] looks = MapFlagTextures();
		// The main line: 6 packs of 10 levels along a winding road.
		for (int i = 0; i < 60; i++)
		{
			MapFlag(flags.transform, looks, "flag_" + (i / 10 + 1) + "_" + (i % 10 + 1), i / 10 + 1, i % 10 + 1,
				-590f + i * 20f, 55f * Mathf.Sin(i * 0.45f) - 10f);
		}
		// Pack 7: the levels behind the secret doors, and pack 8's last one.
		for (int level = 1; level <= 5; level++)
			MapFlag(flags.transform, looks, "flag_7_" + level, 7, level, -500f + level * 150f, -110f);
		MapFlag(flags.transform, looks, "flag_8_10", 8, 10, 560f, 110f);
		// Pack 8: the side levels, bought for coins once the level they wait for is reached.
		for (int level = 1; level <= 9; level++)
		{
			MapFlagLogic side = MapFlag(flags.transform, looks, "flag_8_" + level + "_s", 8, level, -520f + level * 110f, 110f);
			side.wait_pack_to_appear_if_is_side_level = (level + 1) / 2;
			side.wait_level_to_appear_if_is_side_level = level % 2 == 1 ? 4 : 8;
			side.price = 20 + 10 * level;
		}
		flags.AddComponent<FlagsManagerLogic>().star_completed_level_fx = MapEffect("star_completed_level_fx");

		GameObject fairy = new GameObject("waypoint_map_fairy");
		fairy.transform.parent = map_map.transform;
		fairy.transform.localPosition = new Vector3(-590f, 0f, -3f);
		fairy.AddComponent<ParticleEmitter>();
		menu.waypoint_map_fairy = fairy;

		menu.tr_artefacts_button = MapButton(menu, 6, map.transform, "map artefacts", -60f, -150f).transform;
		MapButton(menu, 7, map.transform, "map play", 170f, -150f);
		MapButton(menu, 8, map.transform, "map intro", -170f, -150f);
		menu.tr_rewards_button = MapButton(menu, 9, map.transform, "map rewards", 60f, -150f).transform;
		MapButton(menu, 11, map.transform, "map back", 170f, 150f);
		MapButton(menu, 13, map.transform, "map left", -205f, 0f);
		MapButton(menu, 14, map.transform, "map right", 205f, 0f);
		MapButton(menu, 15, map.transform, "map intro end", -170f, 150f);
		menu.tx_artefacts_n = new Texture2D(128, 32) { name = "map_artefacts_n" };
		menu.tx_artefacts_n_disabled = new Texture2D(128, 32) { name = "map_artefacts_n_disabled" };
		menu.tx_rewards_n = new Texture2D(128, 32) { name = "map_rewards_n" };
		menu.tx_rewards_n_disabled = new Texture2D(128, 32) { name = "map_rewards_n_disabled" };

		menu.scrollSpeedX = 400f;
		menu.scroll_damping = 4f;
		menu.map_arrow_scroll_limit = 400f;
		menu.fairy_rally_speed = 0.5f;
		menu.fairy_finish_effect = MapEffect("fairy_finish_effect");
		menu.side_level_explode_effect_ = MapEffect("side_level_explode_effect");
		GamePrefabs.Set(menu, "fairy_prefab", MapFairy());
		GamePrefabs.Set(menu, "arrow", MapArrow());

		// Last, so that it takes the buttons' looks as they have started (hover and pressed clear).
		FadeObjectWithChildren fader = map.AddComponent<FadeObjectWithChildren>();
		fader.flipflop = false;
		fader.play_automatically = false;
		fader.speed = 1.5f;
	}

	/// <summary>The looks of a flag: locked (red), open (green), starred, and a side level's disabled one.</summary>
	static Texture2D[] MapFlagTextures()
	{
		string[] names = { "red", "green", "star", "disabled" };
		Texture2D[] looks = new Texture2D[names.Length * 3];
		for (int i = 0; i < names.Length; i++)
		{
			looks[i * 3] = new Texture2D(32, 32) { name = "flag_" + names[i] };
			looks[i * 3 + 1] = new Texture2D(32, 32) { name = "flag_" + names[i] + "_hover" };
			looks[i * 3 + 2] = new Texture2D(32, 32) { name = "flag_" + names[i] + "_pressed" };
		}
		return looks;
	}

	/// <summary>
	/// A flag: MapFlagLogic with the renderer of its look; the pictures N, H, P; the "current" marker
	/// and its sparkles, off until the flag is the current level; and the collider that carries the
	/// flag's UIControl3D.
	/// </summary>
	static MapFlagLogic MapFlag(Transform parent, Texture2D[] looks, string name, int pack, int level, float x, float y)
	{
		GameObject flag = GamePrefabs.Quad(parent.gameObject, name, new Vector3(x, y, 0f), new Vector3(16f, 16f, 1f), "flag");
		GamePrefabs.Quad(flag, "N", Vector3.zero, Vector3.one, "flag_n");
		GameObject h = GamePrefabs.Quad(flag, "H", Vector3.zero, Vector3.one, "flag_h");
		GameObject p = GamePrefabs.Quad(flag, "P", Vector3.zero, Vector3.one, "flag_p");
		GameObject current = GamePrefabs.Quad(flag, "current", new Vector3(0f, 0f, 0.1f), new Vector3(1.5f, 1.5f, 1f), "flag_current");
		current.renderer.enabled = false;
		current.renderer.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
		GameObject sparkles = new GameObject("current_fx");
		sparkles.transform.parent = flag.transform;
		sparkles.transform.localPosition = Vector3.zero;
		sparkles.AddComponent<ParticleEmitter>().emit = false;

		GameObject collider = new GameObject("flag");
		collider.transform.parent = flag.transform;
		collider.transform.localPosition = new Vector3(0f, 0f, -1f);
		collider.AddComponent<BoxCollider>().size = new Vector3(1f, 1.3f, 1f);
		collider.AddComponent<UIControl3D>().purpose_in_menu = "flag";

		MapFlagLogic logic = flag.AddComponent<MapFlagLogic>();
		logic.pack_id = pack;
		logic.level_id = level;
		logic.H = h;
		logic.P = p;
		logic.current = current;
		logic.current_fx = sparkles.transform;
		logic.tx_red = looks[0]; logic.tx_red_hover = looks[1]; logic.tx_red_pressed = looks[2];
		logic.tx_green = looks[3]; logic.tx_green_hover = looks[4]; logic.tx_green_pressed = looks[5];
		logic.tx_star = looks[6]; logic.tx_star_hover = looks[7]; logic.tx_star_pressed = looks[8];
		logic.tx_disabled = looks[9]; logic.tx_disabled_hover = looks[10]; logic.tx_disabled_pressed = looks[11];
		return logic;
	}

	/// <summary>A one-shot sparkle effect that removes itself.</summary>
	static GameObject MapEffect(string name)
	{
		return Engine.MakePrefab(name, go =>
		{
			go.AddComponent<ParticleEmitter>();
			go.AddComponent<ObjectDestructor>().time_out = 2f;
		});
	}

	/// <summary>The fairy who explains the map and the rooms: she flies in, idles, and flies off (Fairy, fairy_for_menu).</summary>
	static GameObject MapFairy()
	{
		return Engine.MakePrefab("map_fairy", go =>
		{
			Fairy fairy = go.AddComponent<Fairy>();
			fairy.fairy_for_menu = true;
			GamePrefabs.States(fairy, "fairy_out", "fairy_left", "fairy_right", "fairy_static_1", "fairy_static_2");
			go.AddComponent<ParticleEmitter>().emit = false;
		});
	}

	/// <summary>The arrow that points at what the fairy explains: it fades in with its sparkles when shown.</summary>
	static GameObject MapArrow()
	{
		return Engine.MakePrefab("arrow", go =>
		{
			GameObject picture = GamePrefabs.Quad(go, "arrow", Vector3.zero, new Vector3(40f, 40f, 1f), "arrow");
			FadeController fade = picture.AddComponent<FadeController>();
			fade.play_automatically = false;
			fade.time_from_level = false;
			picture.AddComponent<ParticleEmitter>().emit = false;
		});
	}

	// ---- the artefacts room ----

	/// <summary>
	/// artefacts_go, the root (BottleLogic looks up the slots and ArtefactsManager at the root): the
	/// three slots, the seven bonuses (0-6, as Level reads them) and the eight bottles (7-14)
	/// hanging on their ropes, and the exit.
	/// </summary>
	static void ArtefactsRoom(MegaGUI menu, DialogueScript dialogue, GameObject room)
	{
		GamePrefabs.Quad(room, "shelf", new Vector3(0f, 0f, 5f), new Vector3(470f, 350f, 1f), "artefacts_shelf");
		for (int i = 0; i < 3; i++)
			GamePrefabs.Quad(room, "artefact_slot_" + (i + 1), new Vector3(-90f + 90f * i, -110f, 1f), new Vector3(50f, 50f, 1f), "artefact_slot");

		for (int id = 0; id < 7; id++)
			ArtefactBonus(room.transform, id, -180f + 60f * id, 30f);
		for (int id = 7; id < 15; id++)
			ArtefactBottle(room.transform, id, -210f + 60f * (id - 7), 120f);

		MapButton(menu, 12, room.transform, "artefacts exit", 180f, -150f);

		ArtefactsManager manager = room.AddComponent<ArtefactsManager>();
		manager.DialogueScript = dialogue;
		manager.artefact_hints = new string[] {
			"Bomb bonus: some bursting blocks leave a bomb behind.",
			"Dynamite bonus: some bursting blocks leave dynamite behind.",
			"Rocket bonus: some bursting blocks leave a rocket behind.",
			"Bomb magic: blows up the blocks around the one you pick.",
			"Teleport magic: moves Emmy to any free cell.",
			"Earthquake magic: shakes every block on the board.",
			"Impulse magic: pushes the blocks away from the one you pick.",
			"Bottle of the first magic: it costs less mana.",
			"Bottle of the second magic: it costs less mana.",
			"Bottle of the third magic: it costs less mana.",
			"Bottle of the fourth magic: it costs less mana.",
			"Bottle of the fifth magic: it costs less mana.",
			"Bottle of the sixth magic: it costs less mana.",
			"Bottle of the seventh magic: it costs less mana.",
			"Bottle of the eighth magic: it costs less mana." };
	}

	/// <summary>A bonus lies on the shelf: its picture B and shadow sh; it is dragged as a whole.</summary>
	static void ArtefactBonus(Transform room, int id, float x, float y)
	{
		GameObject bonus = new GameObject("bonus_" + id);
		bonus.transform.parent = room;
		bonus.transform.localPosition = new Vector3(x, y, 0f);
		bonus.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 2f);
		GameObject picture = GamePrefabs.Quad(bonus, "B", Vector3.zero, new Vector3(40f, 40f, 1f), "bonus_" + id);
		picture.renderer.sharedMaterial.mainTexture = new Texture2D(64, 64) { name = "bonus_" + id };
		GamePrefabs.Quad(bonus, "sh", new Vector3(4f, -4f, 0.5f), new Vector3(40f, 40f, 1f), "bonus_shadow");
		BottleLogic logic = bonus.AddComponent<BottleLogic>();
		logic.is_bonus = true;
		logic.artefact_id = id;
	}

	/// <summary>
	/// A bottle hangs on a rope (rope_anim, whose clips swing it; its line runs to the glass's tip
	/// "bottle"); the bottle that is dragged to a slot is the one under "dummy".
	/// </summary>
	static void ArtefactBottle(Transform room, int id, float x, float y)
	{
		GameObject bottle = new GameObject("bottle_" + id);
		bottle.transform.parent = room;
		bottle.transform.localPosition = new Vector3(x, y, 0f);
		bottle.AddComponent<BoxCollider>().size = new Vector3(40f, 50f, 2f);

		GameObject rope_anim = new GameObject("rope_anim");
		rope_anim.transform.parent = bottle.transform;
		rope_anim.transform.localPosition = new Vector3(0f, 30f, 0f);
		Animation swing = rope_anim.AddComponent<Animation>();
		swing.playAutomatically = false;
		swing.AddClip(new AnimationClip { name = "push", length = 0.5f }, "push");
		swing.AddClip(new AnimationClip { name = "start", length = 1f }, "start");
		swing.AddClip(new AnimationClip { name = "static", length = 3f }, "static");
		GameObject glass_on_tip = GamePrefabs.Quad(rope_anim, "bottle_glass", new Vector3(0f, -30f, 0f), new Vector3(30f, 40f, 1f), "bottle_" + id);
		GamePrefabs.Quad(glass_on_tip, "sh", new Vector3(0.1f, -0.1f, 0.5f), Vector3.one, "bottle_shadow");
		GameObject tip = new GameObject("bottle");
		tip.transform.parent = glass_on_tip.transform;
		tip.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		GameObject rope = new GameObject("rope");
		rope.transform.parent = rope_anim.transform;
		rope.transform.localPosition = Vector3.zero;
		rope.AddComponent<LineRenderer>().sharedMaterial = GamePrefabs.Mat("rope");
		rope.AddComponent<RopeLogic>();

		GameObject dummy = new GameObject("dummy");
		dummy.transform.parent = bottle.transform;
		dummy.transform.localPosition = Vector3.zero;
		GameObject glass = GamePrefabs.Quad(dummy, "bottle_glass", Vector3.zero, new Vector3(30f, 40f, 1f), "bottle_" + id);
		glass.renderer.enabled = false;
		GameObject shadow = GamePrefabs.Quad(glass, "sh", new Vector3(0.1f, -0.1f, 0.5f), Vector3.one, "bottle_shadow");
		shadow.renderer.enabled = false;

		BottleLogic logic = bottle.AddComponent<BottleLogic>();
		logic.artefact_id = id;
		logic.bottle_on_tip = glass_on_tip.transform;
	}

	// ---- the rewards room ----

	/// <summary>
	/// rewards_go with RewardsLogic: the trays (lotki) with twenty gems of each of the four kinds in
	/// their rows (the groups that are combined), a door at the end of each row that opens with its
	/// twentieth gem, and the exit.
	/// </summary>
	static void RewardsRoom(MegaGUI menu, GameObject room)
	{
		GamePrefabs.Quad(room, "rewards", new Vector3(0f, 0f, 5f), new Vector3(470f, 350f, 1f), "rewards_room");
		GameObject lotki = new GameObject("lotki");
		lotki.transform.parent = room.transform;
		GameObject[] rows = new GameObject[4];
		GameObject[] doors = new GameObject[4];
		GameObject[] effects = new GameObject[4];
		for (int type = 1; type <= 4; type++)
		{
			float y = 125f - 55f * type;
			GameObject row = new GameObject("gems_" + type);
			row.transform.parent = lotki.transform;
			row.transform.localPosition = new Vector3(0f, y, 0f);
			for (int id = 1; id <= 20; id++)
			{
				GameObject gem = GamePrefabs.Quad(row, "gem_" + type + "_" + id, new Vector3(-220f + 20f * (id - 1), 0f, 0f), new Vector3(16f, 16f, 1f), "gem_" + type);
				RewardsGemLogic logic = gem.AddComponent<RewardsGemLogic>();
				logic.type = type;
				logic.id = id;
			}
			rows[type - 1] = row;
			doors[type - 1] = RewardDoor(room.transform, type, 200f, y);
			effects[type - 1] = MapEffect("gem_explode_effect_" + type);
		}

		MapButton(menu, 10, room.transform, "rewards exit", 180f, -150f);

		RewardsLogic rewards = room.AddComponent<RewardsLogic>();
		rewards.lotki = lotki;
		rewards.gem_groups_to_combine = rows;
		rewards.doors = doors;
		rewards.gem_explode_effect = effects;
	}

	/// <summary>A door: its own clip shows it open, its child "door" shows it closed.</summary>
	static GameObject RewardDoor(Transform room, int type, float x, float y)
	{
		GameObject door = GamePrefabs.Quad(room.gameObject, "door_" + type, new Vector3(x, y, 0f), new Vector3(40f, 50f, 1f), "door_open_" + type);
		door.AddComponent<BoxCollider>();
		door.renderer.enabled = false;
		RewardDoorClip(door, "door_open_" + type);
		GameObject closed = GamePrefabs.Quad(door, "door", Vector3.zero, Vector3.one, "door_closed_" + type);
		RewardDoorClip(closed, "door_closed_" + type);
		door.AddComponent<RewardDoorLogic>().door_num = type;
		return door;
	}

	static void RewardDoorClip(GameObject go, string texture)
	{
		go.renderer.sharedMaterial.mainTexture = new Texture2D(512, 128) { name = texture };
		AnimatedTexture clip = go.AddComponent<AnimatedTexture>();
		clip.frame_size_x = 64;
		clip.frame_size_y = 128;
		clip.total_cells = 8;
		clip.fps = 16;
	}
}
