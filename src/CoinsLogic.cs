/*
 * Shows the coin count from InsertHighScore on this object's GText, one fixed-update wait after
 * _OnEnable runs, but only once Start has fetched the GText.
 */
using UnityEngine;
using System.Collections;

public class CoinsLogic : MonoBehaviour {
	GText gtext;
	bool started;
	int coinz = 0;
	
	void Start () {
		started = true;
		gtext = gameObject.GetComponent<GText>();
	}
	
	void _OnEnable () {
		if (!started) {
			return;
		}
		coinz = InsertHighScore.GetCoins();
		StartCoroutine(ShowCoins());
	}
	
	
    IEnumerator ShowCoins()
    {
        yield return new WaitForFixedUpdate();
        gtext.RewriteText(coinz.ToString());
    }
}
