/*
 * Logs a message with the counter ten times, for values 0 to 9, waiting two seconds after each.
 */
using UnityEngine;
using System.Collections;

public class Cor : MonoBehaviour {
	private int counter = 0;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(Blabla());
	}
	
	IEnumerator Blabla(){
		while(counter < 10){
			Debug.Log("shit"+counter);
			counter++;
			yield return new WaitForSeconds(2);	
		}
	}
}
