// The game scene's board prefabs (a part of GamePrefabs): the ice over frozen blocks, which
// Block.Update breaks one layer at a time through its ChangeMaterialInFrozen.
using UnityEngine;

public static partial class GamePrefabs
{
	static void Board()
	{
		// The frozen blocks (codes 35-52) are the coloured block with its ice: one layer (2_x) or
		// two (3_x), on the ground (x_1) or raised (x_2).
		Block b = ((GameObject)Resources.Load("_blocks/block_1")).GetComponent<Block>();
		b.block_frozen_2_1 = Ice("block_frozen_2_1");
		b.block_frozen_2_2 = Ice("block_frozen_2_2");
		b.block_frozen_3_1 = Ice("block_frozen_3_1");
		b.block_frozen_3_2 = Ice("block_frozen_3_2");
	}

	/// <summary>
	/// The ice: a looping clip that plays its breaking clip once when hit (or when its block
	/// falls), and its glint when the cursor is over it.
	/// </summary>
	static GameObject Ice(string name)
	{
		return Engine.MakePrefab(name, go =>
		{
			AnimatedTexture at = Clip(go, "ice", true);
			ChangeMaterialInFrozen ice = at.gameObject.AddComponent<ChangeMaterialInFrozen>();
			ice.standart_mat_total_cells = at.total_cells;
			ice.standart_mat_fps = at.fps;
			ice.other_mat = Mat(name + "_break");
			ice.other_mat_total_cells = 8;
			ice.other_mat_fps = 16;
			ice.over_mat = Mat(name + "_over");
			ice.over_mat_total_cells = 8;
			ice.over_mat_fps = 16;
		});
	}
}
