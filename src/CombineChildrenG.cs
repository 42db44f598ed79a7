using UnityEngine;

/// <summary>
/// CombineChildrenForBlock for a GText: merges the letters of the text into one mesh on the text
/// object. The merge is made in the text's own space, so the text keeps its place, turn and scale
/// and GText can still move or scale it afterwards.
/// </summary>
public class CombineChildrenG : CombineChildrenForBlock {

	/// <summary>
	/// For a combiner added by code: find_controlers says whether only children whose
	/// CombineController allows it are merged (letters carry none, so false merges every letter),
	/// combine_now merges the letters that are already written.
	/// </summary>
	public void InitCombiner(bool find_controlers, bool combine_now) {
		find_combine_controlers = find_controlers;
		if(combine_now)
			CombineThemAll();
		}

	/// <summary>
	/// Combine works in world space and clears this object's transform, so the text is taken out
	/// of its parent and set to the origin for the merge, then put back. The merged letters are
	/// destroyed: GText only clears the merged mesh before it writes a new text.
	/// </summary>
	public void CombineThemAll() {
		Transform parent_keep = transform.parent;
		transform.parent = null;

		Vector3 position_keep = transform.position;
		Quaternion rotation_keep = transform.rotation;
		Vector3 scale_keep = transform.localScale;

		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;

		Combine();

		transform.localScale = scale_keep;
		transform.rotation = rotation_keep;
		transform.position = position_keep;
		transform.parent = parent_keep;

		// Combine has switched off the renderers of the letters it merged.
		foreach(Transform letter in transform){
			if(letter.renderer != null && !letter.renderer.enabled)
				Destroy(letter.gameObject);
			}
		}
	}
