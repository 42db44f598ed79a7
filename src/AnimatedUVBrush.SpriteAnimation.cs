using UnityEngine;

public partial class AnimatedUVBrush
{
	/// <summary>
	/// Shows one cell of a sheet of colCount by rowCount cells by writing the mesh UVs, so objects
	/// that share the material can show different cells. The cell is picked as in
	/// AnimatedTextureBrush. Each vertex is placed in the cell by where it lies across the mesh
	/// (the verts cached by SetStartParam).
	/// </summary>
	public void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
	{
		Vector2 size = new Vector2(1f / colCount, 1f / rowCount);
		offset = AnimatedTextureBrush.CellOffset(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
		
		Vector3 min = verts[0];
		Vector3 max = verts[0];
		foreach (Vector3 v in verts)
		{
			if (v.x < min.x) min.x = v.x;
			if (v.y < min.y) min.y = v.y;
			if (v.z < min.z) min.z = v.z;
			if (v.x > max.x) max.x = v.x;
			if (v.y > max.y) max.y = v.y;
			if (v.z > max.z) max.z = v.z;
		}
		Vector3 extent = max - min;
		
		Vector2[] uvs = new Vector2[verts.Length];
		for (int i = 0; i < verts.Length; i++)
		{
			// The flattest axis of the mesh is its normal and the picture lies across the other
			// two: x and y for a tile (flat in z), x and z for a mesh flat in y.
			Vector2 p;
			if (extent.z <= extent.x && extent.z <= extent.y)
				p = new Vector2((verts[i].x - min.x) / extent.x, (verts[i].y - min.y) / extent.y);
			else if (extent.y <= extent.x)
				p = new Vector2((verts[i].x - min.x) / extent.x, (verts[i].z - min.z) / extent.z);
			else
				p = new Vector2((verts[i].z - min.z) / extent.z, (verts[i].y - min.y) / extent.y);
			uvs[i] = new Vector2(offset.x + p.x * size.x, offset.y + p.y * size.y);
		}
		mesh.uv = uvs;
	}
}
