using UnityEngine;

public partial class AnimatedTextureBrush
{
	/// <summary>
	/// Shows one cell of a sheet of colCount by rowCount cells through the material's texture
	/// offset and scale. The cell is number fps (wrapped by totalCells) counted left to right and
	/// top to bottom from column colNumber, row rowNumber; rows are counted from the top.
	/// </summary>
	public void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
	{
		offset = CellOffset(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
		renderer.material.SetTextureOffset("_MainTex", offset);
		renderer.material.SetTextureScale("_MainTex", new Vector2(1f / colCount, 1f / rowCount));
	}

	/// <summary>The texture offset of that cell of the sheet.</summary>
	public static Vector2 CellOffset(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
	{
		int index = fps % totalCells;
		Vector2 size = new Vector2(1f / colCount, 1f / rowCount);
		int u_index = index % colCount;
		int v_index = index / colCount;
		// v counts from the bottom of the texture, so the row is turned over.
		return new Vector2((u_index + colNumber) * size.x, (1f - size.y) - (v_index + rowNumber) * size.y);
	}
}
