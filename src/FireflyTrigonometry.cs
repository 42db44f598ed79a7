/*
 * Moves the object along two sine waves whose phases advance by a fixed step each frame and wrap
 * at 2π, keeping only the starting z.
 */
using UnityEngine;

public class FireflyTrigonometry : MonoBehaviour {
	
	private float startpos_z;
	public float speed_kx = 0.0125f; // Скоростта на тригонометричната функция!
	public float speed_ky = 0.0125f; // Скоростта на тригонометричната функция!
	private float pos_x;
	private float pos_y;
	private float cx;
	private float cy;
	public float mod_x;	// Амплитуде 
	public float mod_y = 1000; // Амплитуде
	private float k = 0.5f;
	
	private void Start() 
	{
		startpos_z = transform.position.z;
	}

	private void Update() 
	{
		cx += speed_kx;
	    if (cx >= (2 * Mathf.PI))  
		{
       		cx = 0;
    	}
		
    	cy += speed_ky;
    	if (cy >= (2 * Mathf.PI))  
		{
        	cy = 0;
    	}	
		
		// Position is absolute, not offset from the start: mod_y 1000, deltaTime 0.02 and k 0.5
		// give a peak of 10 units.
		pos_y = mod_y * Mathf.Sin(cy) * Time.deltaTime * k;
		pos_x = mod_x * Mathf.Sin(cx) * Time.deltaTime * k;
		
		transform.position = new Vector3(pos_x, pos_y, startpos_z);
	}
}
