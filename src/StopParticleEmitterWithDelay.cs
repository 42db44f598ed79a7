/*
 * Stops new emission from the attached legacy particle emitter delay seconds after start.
 */
using UnityEngine;
using System.Collections;

public class StopParticleEmitterWithDelay : MonoBehaviour {
	
	public float delay = 0.0f;
	
	IEnumerator Start()
    {
        yield return new WaitForSeconds (delay);
		particleEmitter.emit = false;
    }
}
