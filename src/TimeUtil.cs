/*
 * Waits in game time by counting down with Level.game_delta_time instead of Time.deltaTime. The
 * wait therefore follows Level's own clock. Start uses it to log once after two game seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimeUtil : MonoBehaviour {

    public Coroutine WaitForGameSeconds(float time) {
        return StartCoroutine(WaitForGameSecondsImpl(time));
    }

    IEnumerator WaitForGameSecondsImpl(float time) {
        while (time > 0) {
            time -= Level.game_delta_time;
            yield return null;
        }
    }

	void Start () {
        StartCoroutine(WaitAndLog());
	}

    IEnumerator WaitAndLog() {
        yield return WaitForGameSeconds(2);
        Debug.Log("Blabla!");	}
}
