/*
 * Caches this object's mesh, its vertices and a copy of its UV coordinates, when Start runs or
 * whenever InitChar is called again.
 */
using UnityEngine;

public partial class GCharUV : MonoBehaviour {
	
	private Vector2 offset;
	private GameObject user;
	private MeshFilter mf;
	private Mesh mesh;
	private Vector3[] verts;
	private Vector2[] uvs_backup;
	
	void Start () {
		InitChar();
	}
	
	public void InitChar(){
		user = this.gameObject;
		
		mf = user.GetComponent(typeof(MeshFilter)) as MeshFilter;
		mesh = mf.mesh;
		verts = mesh.vertices;
		
		int len = verts.Length;
		uvs_backup = new Vector2[len];
		for(int i=0; i<len; i++){
			uvs_backup[i] = mesh.uv[i];
		}
	}
}
