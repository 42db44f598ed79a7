/*
 * Leaves ghost copies behind a moving object. When elapsed time, speed or distance travelled
 * passes its threshold, Update clones the whole GameObject and turns the clone into a ghost that
 * fades out, freezes on the source's current animation frame and gets an ObjectDestructor with
 * time_out 1. The clone's own copy of this component is switched by SetFadeObj from spawning to
 * fading. Nothing runs unless GameSettings.FlagHQ is set at Start.
 */
using UnityEngine;

public class TrailMotionBlur : MonoBehaviour {	
	private float cur_time_to_trail = 0f;
	public float start_alpha = 1f;

	public float alpha_speed = 1f;

	private float fade_alpha;
	
	
	public float time_to_trail = 0.05f;
	public float distance_to_trail = 6f;
	public bool check_time;
	public bool check_distance = true;
	public bool is_on = true;
	
	public float min_speed = 600;
	public bool check_speed = true;
	private bool is_fade = false;
	
	private Vector3 last_pos;
	
	private float cur_distance = 0f;

	[SerializeField] private bool rotate_object = true;
	
	private bool disable;
	
	/// <summary>
	/// This is called on a clone right after Instantiate and before the clone's Start, so that
	/// Start sees is_fade and applies start_alpha.
	/// </summary>
	public void SetFadeObj()
	{
		is_on = false;
		is_fade = true;
	}
	
	void Start () {

		if (!GameSettings.FlagHQ)
		{
			disable = true;
			return;
		}
		last_pos = transform.position;
		if(is_fade)
		{
			fade_alpha = start_alpha;
			SetAlphaForAllMaterials(start_alpha);
		}
	}
	
	void Update () {
		if(disable) return;
		if(is_fade)
		{
			// The alpha is clamped at 0 below, so once it reaches exactly 0 the materials are no
			// longer rewritten.
			if(fade_alpha != 0)
			{
				fade_alpha -= alpha_speed * Time.deltaTime;
				if(fade_alpha < 0)
					fade_alpha = 0;
				
				SetAlphaForAllMaterials(fade_alpha);
			}
		}
		if(!is_on) return;
		if(check_time)
			cur_time_to_trail += Time.deltaTime;
		
		float speed = 0;
		
		if(check_speed && Time.deltaTime!=0)
		{
			Vector3 trajectory = transform.position - last_pos;
			// Speed is in units per second. For example, moving 12 units in a 0.016 s frame gives
			// 750, which passes the default min_speed of 600.
			speed = trajectory.magnitude/Time.deltaTime;
		}
		if(check_distance)
			cur_distance += (transform.position - last_pos).magnitude;
		
		// last_pos is updated only after both the speed check and the distance check have used it,
		// so both measure the same frame's movement.
		last_pos = transform.position;
		
		if(( (check_time && cur_time_to_trail > time_to_trail)  ||
				(check_speed && speed > min_speed)) ||
				(check_distance && cur_distance > distance_to_trail) )
		{		
			// Both counters reset whichever condition fired.
			cur_time_to_trail = 0;
			cur_distance = 0;
			
			// Instantiate copies this component as well, with is_on still true, which is why the
			// clone is switched to fade mode at once.
			GameObject tempObject = (GameObject)Instantiate(gameObject, transform.position, Quaternion.identity);
			(tempObject.GetComponent(typeof(TrailMotionBlur)) as TrailMotionBlur).SetFadeObj();
			(tempObject.GetComponent(typeof(TrailMotionBlur)) as TrailMotionBlur).rotate_object = rotate_object;
			
			if(rotate_object)
				tempObject.transform.Rotate(new Vector3(270,0,0));
			else
				tempObject.transform.Rotate(new Vector3(316.649994f,45f,0f));
			
			ObjectDestructor objDestructor = (ObjectDestructor)tempObject.AddComponent("ObjectDestructor");
			objDestructor.time_out = 1f;
			
			FadeObject fade = (FadeObject)tempObject.GetComponent(typeof(FadeObject));
			
			if(fade!=null)
			{
				fade.play_automatically = true;
				fade.Play();
			}
			
			ChangeMaterial change_material = (ChangeMaterial)tempObject.GetComponent(typeof(ChangeMaterial));
			if(change_material!=null)
				change_material.automatic_change = false;
			
			MoveHero hero = (MoveHero)tempObject.GetComponent(typeof(MoveHero));
			if(hero!=null)
				hero.automatic_change = false;
			
			(tempObject.GetComponent(typeof(AnimatedTexture)) as AnimatedTexture).play_automatically = false;
			(tempObject.GetComponent(typeof(AnimatedTexture)) as AnimatedTexture).Frame = 
				(GetComponent(typeof(AnimatedTexture)) as AnimatedTexture).Frame;
			(tempObject.GetComponent(typeof(AnimatedTexture)) as AnimatedTexture).Pause();
			
		}
		
		
	}
	
	void SetAlphaForAllMaterials(float alpha)
	{
		// The alpha is written into each material's _Color and the RGB channels are kept.
		for(int i = 0; i< renderer.materials.Length; i++)
		{
			Color cAux = renderer.materials[i].GetColor("_Color");
			cAux.a = alpha;
			renderer.materials[i].SetColor("_Color",cAux);
		}
	}
	

}
