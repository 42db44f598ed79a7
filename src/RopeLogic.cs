/*
 * Stretches this object's LineRenderer from the parent to the parent's "bottle_glass/bottle"
 * descendant, refreshing both ends each physics step.
 */
using UnityEngine;

public class RopeLogic : MonoBehaviour {

	LineRenderer line;
	Transform tr0, tr1, tr2;

	// Use this for initialization
	void Start () {
		line = this.gameObject.GetComponent (typeof(LineRenderer)) as LineRenderer;
	
		tr0 = transform.parent;

		tr1 = tr0.Find ("bottle_glass");
		// If either child is absent, Find returns null and the next use of tr1 throws.
		tr1 = tr1.Find ("bottle");
	}
	
	void FixedUpdate () {
		line.SetPosition(0,tr0.position);
		line.SetPosition(1,tr1.position);
	}

}
