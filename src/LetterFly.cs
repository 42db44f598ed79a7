using UnityEngine;

public class LetterFly : MonoBehaviour {
	
	//Буквам ставим скрипт полета, чтобы они летели к конечной цели
	//(чтобы вернулись на запланированные места в последнем викторе)
	public Vector3 target_pos;
	
	public float fly_speed = 1f;
	public float rotate_speed = 1f;
	
	bool flag = true;
	
	float t1, t2;
	
	Vector3 original_scale;
	
	// Use this for initialization
	void Awake () {
		t1 = 0;
		t2 = 0;
		
		original_scale = transform.localScale;
		flag = true;
	}
	
	//переменная отвечает за позицию конечной цели в вьювпорте
	public Vector3 target_pos_viewport;
	float s;
	// Update is called once per frame
	void Update () {
	
		// The target is rebuilt from the stored screen point at a fixed depth of 300 every frame,
		// so it follows camera movement.
		target_pos = Camera.main.ScreenToWorldPoint(new Vector3(target_pos_viewport.x, target_pos_viewport.y, 300));
		
		// Lerping by a fixed fraction each frame gives an ease-out whose speed depends on frame
		// rate; the letter never lands exactly on the target.
		transform.position = Vector3.Lerp(transform.position, target_pos, fly_speed);
		
		
	
		// Within 50 units spinning stops and Z rotation eases back to 0 as t1 grows. t1 is never
		// reset.
		if ( Vector3.Distance(transform.position, target_pos) < 50 ) {
					
				t1 += 1f*Time.deltaTime;
				transform.eulerAngles = new Vector3( transform.eulerAngles.x, transform.eulerAngles.y, Mathf.Lerp(transform.eulerAngles.z, 0f, t1) );
		}else {
			transform.Rotate(0, 0, rotate_speed);
		}
		
		 
	}
	
}
