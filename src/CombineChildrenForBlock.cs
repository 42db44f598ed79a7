/*
 * Merges the meshes of child objects into one mesh on this object and hides the children's own
 * renderers. With find_combine_controlers set, only children whose CombineController has
 * NeedCombine true are merged, so a CombineController can pull a part out by calling Combine
 * again. Combine runs in Start only when auto_start is set. Each later call rebuilds the whole
 * merged mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineChildrenForBlock : MonoBehaviour {
	
	[SerializeField] bool auto_start;
		
	bool generateTriangleStrips = false;
	
	void Start () {
		if(auto_start)
			Combine();
		}

	public void Combine () {
		
		// Bring own children forward
		foreach(Transform t in transform)
			t.position += transform.position;
		 
		// Clear parent transform
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		
		List<MeshFilter> mesh_filter_list = new List<MeshFilter>();
		
		// GetComponentsInChildren also returns components on this object itself.
		if(find_combine_controlers){
			CombineController[] combine_controlers = GetComponentsInChildren<CombineController>();
		
			foreach(CombineController combine_controler in combine_controlers){
				if(combine_controler.NeedCombine){
					MeshFilter mf = combine_controler.GetComponent<MeshFilter>();
					
					if(mf != null)
						mesh_filter_list.Add(mf);
					}
				}
			}
		else{
			// search every children, doesnt matter has child combine scripts or not
			foreach(MeshFilter mf in GetComponentsInChildren<MeshFilter>())
				mesh_filter_list.Add(mf);
			}
		
		// With nothing to merge, the object's own renderer is hidden so no stale merged mesh stays
		// visible.
		if(mesh_filter_list.Count == 0){
			if(renderer != null)
				renderer.enabled = false;
			return;
			}
		
		if(GetComponent<MeshFilter>() == null)
			gameObject.AddComponent("MeshFilter");
	
		if(GetComponent<MeshRenderer>() == null)
			gameObject.AddComponent("MeshRenderer");
	
		renderer.enabled = true;
		
		CombineInstance[] combine = new CombineInstance[mesh_filter_list.Count];
	
		// i counts only filters that have a mesh, while ii walks the whole list.
		int i = 0;
		for(int ii = 0;ii < mesh_filter_list.Count;ii++){
			MeshFilter mesh_filter = mesh_filter_list[ii];
			if(mesh_filter.sharedMesh == null)
				continue;
			combine[i].mesh = mesh_filter.sharedMesh;
			combine[i++].transform = mesh_filter.transform.localToWorldMatrix;
			// Each source renderer is hidden so its part is drawn only through the merged mesh.
			mesh_filter.renderer.enabled = false;
			}
	
		// The mesh of the merge before goes, so merging again and again piles up no meshes.
		Destroy(GetComponent<MeshFilter>().mesh);
		GetComponent<MeshFilter>().mesh = new Mesh();
		GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		// The merged mesh takes the material of the first listed part, so every merged part is
		// drawn with that one material.
		renderer.material = mesh_filter_list[0].renderer.sharedMaterial;
		}
		
	[SerializeField] protected bool find_combine_controlers = true;
	}
