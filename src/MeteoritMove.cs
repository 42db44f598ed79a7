/*
 * Moves an object along a diagonal toward the point it was placed at, counting a distance down by
 * speed times Level.game_delta_time each frame. When the distance runs out, it stops child
 * particle emitters, starts child fades and schedules its own destruction. A main object then asks
 * the Level to explode the meteorite cell, while others may spawn an effect and explode a block.
 * The cell is the column and row given to SetPoint, which must be called before impact; both stay
 * 0 if it never is. Speed, distance and, for non-main objects, scale are randomised in Start.
 */
using UnityEngine;
using System.Collections;

public class MeteoritMove : MonoBehaviour {
	private int column;
	private int row;
	
	[SerializeField] bool is_main;
	
	[SerializeField] GameObject effect;
	GameObject create_effect;
	[SerializeField] GameObject rain_effect;
	
	Vector3 start_position;
	Level level;
	public bool play_sound = true;
	
	bool effect_started;
	
	[SerializeField] bool destroy_block;
	public bool dont_have_tile;
	
	public bool random_speed = true;
	[SerializeField] float speed_min = 10.0f;	
	[SerializeField] float speed_max = 20.0f;	
	
	float speed = 10.0f;
	
	[SerializeField] bool random_distance = true;	

	[SerializeField] float distance_min = 500.0f;	
	[SerializeField] float distance_max = 600.0f;	
	float distance = 500.0f;
	
	[SerializeField] float min_scale = 0.3f;	
	[SerializeField] float destroy_time = 3.0f;	
	[SerializeField] float speed_disappear = 5.0f;	
	// Use this for initialization
	void Start () {
		GameObject game = GameObject.Find("Game");
		level = (Level)game.GetComponent(typeof(Level));

		if(random_speed)
		{
			SetSpeed(Random.Range(speed_min,speed_max));
		}
		
		start_position = transform.position;
		
		if(random_distance)
			SetDistance(Random.Range(distance_min,distance_max));
		
		if(!is_main)
		{
			// Only secondary pieces are scaled, uniformly between min_scale and full size.
			float new_size = Random.Range(min_scale,1.0f);
			transform.localScale = new Vector3(new_size,new_size,new_size);
		}
		else if(play_sound)
		{
			Level.sound_control.PlaySound("magic_apply_bomb_fly", transform.position, null);
		}
	}
	
	// Update is called once per frame
	void Update () {
		distance -= speed * Level.game_delta_time;
		
		// With dont_have_tile set the distance is not clamped and keeps going negative, so the
		// object carries on past its start point instead of stopping on it.
		if(distance < 0 && !dont_have_tile) distance = 0;
		
		if(distance <= 0 && !effect_started)
		{
			foreach(ParticleEmitter ps in GetComponentsInChildren(typeof(ParticleEmitter))) 
			{
				ps.emit = false;				
			}
			foreach(FadeObject ps in GetComponentsInChildren(typeof(FadeObject))) 
			{
				// An inverted range is swapped and given speed_disappear; a fade already ordered
				// keeps its own speed.
				if(ps.maximum<ps.minimum)
				{
					float temp = ps.maximum;
					ps.maximum = ps.minimum;
					ps.minimum = temp;
					ps.speed = speed_disappear;
				}
				ps.play_automatically = true;
				ps.Play();
			}
			StartCoroutine(WaitAndDestroy(destroy_time));
			effect_started = true;
			if(is_main)
			{

				// column and row come from SetPoint; this runs once per object because
				// effect_started is set just above.
				level.ExplodeMeteorit(column,row);
				if(play_sound)
				{
					Level.sound_control.PlaySound("magic_apply_bomb", transform.position, null);
				}
				
			}
			else
			{
				if(!dont_have_tile)
				{
					if(create_effect == null && effect != null)
					{
						create_effect = (GameObject)Instantiate(effect,transform.position,Quaternion.identity);
						create_effect.transform.parent = transform;
					}

					if(destroy_block)
					{
						level.ExplodeBlock(column,row,true);
						level.SmallShake(1);
					}
				}
			}
			// A rain effect is spawned at the world origin only while Level.rain_started is still
			// false.
			if(rain_effect != null && !Level.rain_started)
			{
				Instantiate(rain_effect,Vector3.zero,Quaternion.identity);					
			}
		}
		
		if(!destroy_block)
		{
			// The offset shrinks to zero at impact; with distance 300 the object sits at (x - 300,
			// y + 300), so it falls down and to the right onto start_position.
			transform.position = new Vector3( start_position.x - distance,start_position.y + distance,start_position.z);
		}
		else
		{
			// Block-destroying pieces fall more steeply, moving a third of the distance in x and z
			// for each unit in y.
			transform.position = new Vector3( start_position.x - distance / 3,start_position.y + distance, start_position.z - distance / 3 );
		}
	}
	
	IEnumerator WaitAndDestroy( float _time)
	{
		yield return new WaitForSeconds(_time);
		if(gameObject != null)
		{
			Destroy(gameObject);
		}
	}	
	
	public void SetSpeed(float _speed)
	{
		speed = _speed;
	}
	
	public void SetDistance(float _distance)
	{
		// The lift applied here is overwritten on the next Update, which rebuilds the position
		// from start_position and this distance.
		distance = _distance;
		
		transform.position = new Vector3( transform.position.x,transform.position.y + distance,transform.position.z);
		
	}
	
	public void SetPoint(int _col,int _row)
	{
		column = _col;
		row = _row;
	}
}
