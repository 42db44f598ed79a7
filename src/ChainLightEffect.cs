using UnityEngine;

public class ChainLightEffect : MonoBehaviour {

	private Vector3 parent_pos;
	private Vector3 child_pos;

	public GameObject chain_tile;

	void Start () 
	{

		GameObject tile = (GameObject)GameObject.Instantiate(chain_tile, Vector3.zero, Quaternion.identity);
		LineRenderer line = tile.GetComponentInChildren<LineRenderer>();

		// The line gets one vertex per 128 units of distance plus both ends, e.g. a 256-unit gap
		// gives 4 vertices at t = 0, 0.5, 1 and 1.5 (Lerp holds the last at the child end).
		float offset = (parent_pos - child_pos).magnitude;

		line.SetVertexCount((int)(offset/128f + 2f));

		for (int i = 0; i < (int)(offset/128f + 2f); i++) 
		{
			Vector3 next = Vector3.Lerp(parent_pos, child_pos, ((float)i)/(offset/128f));
			
			line.SetPosition(i, next);
		}

		Vector3 pos = child_pos - parent_pos;
		float k = pos.magnitude/512f;

		// Width grows with distance: 128 * (length / 512), so a 512-unit beam is 128 wide.
		line.SetWidth(128*k, 128*k);
	}

	void Update () {
	}

	public void SetParentAndChildPos(Vector3 _parent_pos, Vector3 _child_pos)
	{
		parent_pos = _parent_pos;
		child_pos = _child_pos;

		// The parent end is raised more than the child end, so the beam slopes slightly toward the
		// child.
		parent_pos.y += 20f;
		child_pos.y += 10f;
	}
}
