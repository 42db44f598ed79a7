/*
 * Shows a 0–100 life value by stretching the object along x and blending its material's emission
 * from red to green. Both changes are applied each time LifePercent is set.
 */
using UnityEngine;

public class LifeIndicator : MonoBehaviour {

	Color curr_emission;


	private float percent = 100;
	
	public float LifePercent {
		
		get {
			return percent;
		}
		
		set {
			if (value < 0) value = 0;
			if (value > 100) value = 100;
			
			percent = value;
			// At 100 percent the x scale is 128, and at 50 it is 64. Y and z keep their current
			// values.
			transform.localScale = new Vector3(1.28f * percent,
											   transform.localScale.y,
											   transform.localScale.z);
			curr_emission = Color.Lerp(emission_red, emission_green, percent / 100f);
			renderer.material.SetColor("_Emission", curr_emission);
		}
		
	}

	void Start() {
		LifePercent = percent;
		curr_emission = Color.Lerp(emission_red, emission_green, percent / 100f);
		renderer.material.SetColor("_Emission", curr_emission);
	}

	void Update(){
	}
	
	private Color emission_red = Color.red;
	private Color emission_green = Color.green;
	
}
