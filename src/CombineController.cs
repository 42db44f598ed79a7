/*
 * Decides each frame whether its object can be drawn as part of a merged block mesh or must be
 * drawn on its own. The object is kept out while move is set, its Block is for_explode, its fade
 * alpha is not 1, its emission colour is changing, or ChangeEmmisionColor reports emission. The
 * NeedCombine setter swaps materials, asks the CombineChildrenForBlock two levels up to rebuild,
 * and shows this renderer only while the object is excluded.
 */
using UnityEngine;

public class CombineController : MonoBehaviourEx {
	
	bool need_combine = true;
	
	Block block = null;
	FadeObject fade = null;
	ChestEmissionRed cer = null;
	ChangeEmmisionColor cec = null;
	
	CombineChildrenForBlock ccb;
	
	Material combined_mat = null;
	[SerializeField] Material not_combined_mat = null;
	
	public bool move;
	
	// Use this for initialization
	void Start () {
		// The material present at start is remembered as the one used while merged.
		combined_mat = renderer.material;
		
		block = (Block)GetComponent(typeof(Block));
		
		// Block, FadeObject and ChestEmissionRed fall back to the parent's component, but
		// ChangeEmmisionColor is looked up only on this object.
		if(block == null)
			block = (Block)transform.parent.GetComponent(typeof(Block));
		
		fade = (FadeObject)GetComponent(typeof(FadeObject));
		
		if(fade == null)
			fade = (FadeObject)transform.parent.GetComponent(typeof(FadeObject));
		
		cer = (ChestEmissionRed)GetComponent(typeof(ChestEmissionRed));
		
		if(cer == null)
			cer = (ChestEmissionRed)transform.parent.GetComponent(typeof(ChestEmissionRed));
		
		cec = (ChangeEmmisionColor)GetComponent(typeof(ChangeEmmisionColor));
		}
	
	// Update is called once per frame
	void Update () {
		
		
		if(move || (block != null && block.for_explode
							   || fade != null && fade.CurrentAlpha != 1f
							   || cer != null && !cer.IsStartColor()
							   || cec != null && cec.IsEmissionNow()))
			{
			// The setter is called only when the value flips, because each set triggers a full
			// Combine.
			if(NeedCombine)
				NeedCombine = false;
			}
		else{
			if(!NeedCombine)
				NeedCombine = true;
			}
	}
	
	public bool NeedCombine {
		get{
			return need_combine;
			}
		
		set{
			need_combine = value;
			
			// The rebuild only happens when a grandparent exists and carries
			// CombineChildrenForBlock. Otherwise only need_combine changes.
			if(transform.parent != null && transform.parent.transform.parent != null){
				ccb = (CombineChildrenForBlock)transform.parent.transform.parent.GetComponent(typeof(CombineChildrenForBlock));
			
				if(ccb != null){
					if(combined_mat != null && not_combined_mat != null){
						if(need_combine)
							renderer.material = combined_mat;
						else
							renderer.material = not_combined_mat;
						}
				
					ccb.Combine();
				
					// A merged part is hidden because the merged mesh draws it, while an excluded
					// part draws itself.
					if(need_combine)
						renderer.enabled = false;
					else
						renderer.enabled = true;
					}
				}
			}
		}
	
	}
