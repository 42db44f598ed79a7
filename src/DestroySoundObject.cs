/*
 * Destroys its game object once the AudioSource clip's length has elapsed, counting down with
 * Time.deltaTime. If no clip is present at Start, it checks again each frame until one appears.
 * Looping clips are never destroyed.
 */
using UnityEngine;

public class DestroySoundObject : MonoBehaviour
	{
	private bool wait_load_sound;
	private float clip_lenght;
	
	void Start () {
		AudioSource src = (AudioSource)GetComponent(typeof(AudioSource));
		
		if(src != null && src.clip != null){
			clip_lenght = src.clip.length;
			loop = src.loop;
			}
		else
			wait_load_sound = true;
		}
	
	// Destroy right after end of sound
	private bool loop;
	public bool remove_game_object;
	void Update () {
		if(wait_load_sound){
			AudioSource src = (AudioSource)GetComponent(typeof(AudioSource));
			
			if(src != null && src.clip != null){
				clip_lenght = src.clip.length;
				loop = src.loop;
				wait_load_sound = false;
				}
			return;
			}
		
		if(loop)
			return;
		
		clip_lenght -= Time.deltaTime;
		
		if(clip_lenght <= 0){
			Destroy(gameObject);
			// Other code can read this to learn the object was destroyed.
			remove_game_object = true;
			}
		}
	}
