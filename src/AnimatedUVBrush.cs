/*
 * All setup is in SetStartParam, which must be called from outside because Start is empty; it
 * caches the mesh and its vertices, then calls SetSpriteAnimation.
 */
using UnityEngine; 

public partial class AnimatedUVBrush : MonoBehaviour 
{
    public int col_number;
	public int row_number;
	public int total_cells = 16;
	public int row_count = 4;
	public int col_count = 4;
	public int fps;
	private Vector2 offset;
	private MeshFilter mf;
	private Mesh mesh;
	private Vector3[] verts;		
	private int old_fps;
	
	void Start ()
	{		
	}	
	
	public void SetStartParam ()
	{
		mf = GetComponent(typeof(MeshFilter)) as MeshFilter;
		// Reading mf.mesh gives this object its own mesh instance rather than the shared one.
		mesh = mf.mesh;
		verts = mesh.vertices;		
		
		SetSpriteAnimation(col_count, row_count, row_number, col_number, total_cells, fps);
	}
}
