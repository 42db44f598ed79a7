/*
 * Stops the attached AudioSource once its playback position passes stop_time seconds.
 */
using UnityEngine;

public class IntroMusic:MonoBehaviour {
	public IntroMusic()
	{
	}
	
	public float stop_time = 29f;
	
	void Start () {
	
	}
	
	void Update () {
		if(audio.clip != null && audio.isPlaying && audio.time > stop_time)
			{audio.Stop();}
	}
}
