// The game scene's item prefabs (second part of GamePrefabs): the doors with their locks' types,
// the keys, the map piece, coins, gems, fruit and mail that the hero takes, the artefact, the
// secret door, and the characters that talk to the hero. Each is registered under the resource
// that Level.CreateBlock / InitCharacters loads for its code (see the comments there: codes below
// 51 load their own number, higher codes the code less 18, artefacts 126, the secret door 127,
// characters the code less 248). Also what the magic needs of the tiles: a renderer on the tile
// itself, and the highlight's red cross.
using UnityEngine;

public static partial class GamePrefabs
{
	static void Items()
	{
		// Doors: 19, 70, 71 open with the key of their colour, 20 when every gem is brought,
		// 21 with the map; 127 is the secret door (code 18 on the flower 226's cell).
		Prefab("_blocks/block_19", go => Door(go, 19));
		Prefab("_blocks/block_20", go => Door(go, 20));
		Prefab("_blocks/block_21", go => Door(go, 21));
		Prefab("_blocks/block_52", go => Door(go, 70));
		Prefab("_blocks/block_53", go => Door(go, 71));
		Prefab("_blocks/block_127", go => Door(go, 18));

		// Keys 22, 72 (54), 73 (55) and the map piece 23.
		Prefab("_blocks/block_22", go => Item(go, 22));
		Prefab("_blocks/block_54", go => Item(go, 72));
		Prefab("_blocks/block_55", go => Item(go, 73));
		Prefab("_blocks/block_23", go => Item(go, 23));

		// Coins 63, 64, 65 (45, 46, 47; 45 is also the coin that a hidden bonus leaves), gems 66-69
		// (48-51).
		Prefab("_blocks/block_45", go => Item(go, 63));
		Prefab("_blocks/block_46", go => Item(go, 63));
		Prefab("_blocks/block_47", go => Item(go, 63));
		for (int i = 48; i <= 51; i++)
			Prefab("_blocks/block_" + i, go => Item(go, 66));

		// Apples 131, 132, carrot 133, chocolate 134 and mail 135 (113-117): gifts that a
		// character asks for, counted with the gems that a gem door needs (Level.OpenGemsLock).
		for (int i = 113; i <= 117; i++)
			Prefab("_blocks/block_" + i, go => Item(go, 66));

		// The artefact (144-158): its idle, shine and opening clips.
		Prefab("_blocks/block_126", Artefact);

		// Characters: the hare postman (249), the hare (251), the wood (253), the goblin (254).
		foreach (int n in new int[] { 1, 3, 5, 6 })
			Prefab("_characters/character_" + n, go => Character(go));

		// A tile that the magic makes fades in on its own (Level.CreateBackTile adds a FadeObject to
		// the tile, which fades the tile's renderer).
		for (int i = 1; i <= 17; i++)
		{
			GameObject tile = (GameObject)Resources.Load("_tiles/tile_" + i);
			tile.AddComponent<MeshFilter>().sharedMesh = QuadMesh();
			tile.AddComponent<MeshRenderer>().sharedMaterial = Mat("tile_" + i);
		}

		// The cell highlight's red cross, over a cell that the hero can't reach (the teleport's
		// preview, ChangeBackgroundEmission.CrossAppear).
		ChangeBackgroundEmission highlight = ((GameObject)Resources.Load("_tiles/tile_0")).GetComponentInChildren<ChangeBackgroundEmission>();
		Set(highlight, "cross_for_disabled", Engine.MakePrefab("cross_for_disabled", go => Quad(go, "cross")));
	}

	/// <summary>
	/// An item that the hero takes: a block without a collider. The item and the artefact react to
	/// the mouse's cell on the board (Block.Update, ArtefactLogic.Update), so a click on their cell
	/// goes to the board and sends the hero there.
	/// </summary>
	static void Item(GameObject go, int type)
	{
		Block(go, type);
		NoCollider(go);
	}

	static void NoCollider(GameObject go)
	{
		Object.DestroyImmediate(go.collider);
	}

	/// <summary>
	/// A door: a block whose main picture opens (clip 1) and closes (clip 2), as Block.DoorUpdate
	/// plays them when the cursor or the hero comes and when the hero goes in.
	/// </summary>
	static void Door(GameObject go, int type)
	{
		Block(go, type);
		Set(go.GetComponent<Block>(), "block_main", Engine.MakePrefab("door_main", door =>
		{
			AnimatedTexture at = Clip(door, "door", false);
			at.total_cells = 8;
			at.fps = 16;
			AnimationControl ac = at.gameObject.AddComponent<AnimationControl>();
			ac.animation_1_cells = 8;
			ac.animation_1_fps = 16;
			ac.animation_2_start_frame = 8;
			ac.animation_2_cells = 8;
			ac.animation_2_fps = 16;
		}));
	}

	static void Artefact(GameObject go)
	{
		Item(go, 144);
		ArtefactLogic a = go.AddComponent<ArtefactLogic>();
		Set(a, "artefact_main", Effect("artefact_main", true, 0f));
		Set(a, "artefact_static", Effect("artefact_static", false, 0f));
		Set(a, "artefact_open", Effect("artefact_open", false, 0f));
	}
}
