using UnityEngine;

public partial class GCharUV
{
	/// <summary>
	/// Crops the letter quad to the glyph rectangle (u, v, w, h), in 0..1 texture units: each
	/// vertex keeps its place across the quad from the UVs backed up by InitChar.
	/// </summary>
	public void SetPreciseUV(float u, float v, float w, float h)
	{
		offset = new Vector2(u, v);
		
		int len = uvs_backup.Length;
		Vector2[] uvs = new Vector2[len];
		for (int i = 0; i < len; i++)
		{
			uvs[i] = new Vector2(u + uvs_backup[i].x * w, v + uvs_backup[i].y * h);
		}
		mesh.uv = uvs;
	}
}
