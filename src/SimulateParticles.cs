/*
 * Pre-warms the legacy particle emitter on its first frame in 0.1 s steps; the default 30 s gives
 * 300 Simulate calls.
 */
using UnityEngine;
using System.Collections;

public class SimulateParticles : MonoBehaviour {
	
	public float timeToSimulate = 30;
	private float steps = 40;
	private float time_delta = 0.1f;
	
	void Awake ()
	{
		steps = timeToSimulate/time_delta;
	}
	
	IEnumerator Start () {
		for(int i = 0; i < steps; i++)
		{
			particleEmitter.Simulate(time_delta);
		}
		yield return 0;
	}
}
