using UnityEngine;

[AddComponentMenu("Scripts/Debug/Debug UIControl3D")]
public class DebugUIControl3D : MonoBehaviour {
	
	private UIControl3D uic;
	
	private Transform control_h, control_p, control_n;
	
	private Material 	mat_h,
						mat_p,
						mat_n;
	
	public float alphaH;
	public float alphaN;
	public float alphaP;
	
	void Start() {
			// Expects this object's parent to have children named H, N and P, each with a
			// renderer; a missing one is logged and the readout stays idle.
			control_h = transform.parent.Find("H");
			control_n = transform.parent.Find("N");
			control_p = transform.parent.Find("P");
			
			if(control_h != null) mat_h = control_h.renderer.material;
			if(control_n != null) mat_n = control_n.renderer.material;
			if(control_p != null) mat_p = control_p.renderer.material;
			
			if(control_h == null) Debug.Log(transform.parent.gameObject.name+": H null");
			if(control_n == null) Debug.Log(transform.parent.gameObject.name+": N null");
			if(control_p == null) Debug.Log(transform.parent.gameObject.name+": P null");
	}
	
	void Update ()
	{
		if(control_h != null && control_n != null && control_p != null && mat_h != null && mat_n != null && mat_p != null){
		
			alphaH = mat_h.GetColor("_Color").a;
			alphaN = mat_n.GetColor("_Color").a;
			alphaP = mat_p.GetColor("_Color").a;
		}

	}
}
