/*
 * Passes its grid size, cell position, cell count and fps to SetSpriteAnimation once, at Start.
 */
using UnityEngine;

public partial class AnimatedTextureBrush:MonoBehaviourEx
{		
	public int col_number;
	public int row_number;
	public int total_cells = 16;
	public int row_count = 4;
	public int col_count = 4;
	public int fps;
	private Vector2 offset;
	
	void Start ()
	{
		SetSpriteAnimation(col_count, row_count, row_number, col_number, total_cells, fps);
	}
}
