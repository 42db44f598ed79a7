using UnityEngine;

/// <summary>
/// CombineChildrenForBlock for the parents that the level fills with plain pieces (tiles,
/// flowers, fences). These get the script by AddComponent, so no inspector sets it up: the
/// caller says whether every child is merged, or only those whose CombineController allows it.
/// </summary>
public class CombineChildrenEx : CombineChildrenForBlock {
	
	public void Combine (bool all_children) {
		find_combine_controlers = !all_children;
		Combine();
		}
	}
