/*
 * On Awake, creates a GameText and fills it from the assigned XML asset, or logs that none is set.
 */
using UnityEngine;

public class TextTmp : MonoBehaviour {
	public GameText game_text;
	public TextAsset xml_asset;

	void Awake() {
		game_text = new GameText();
		if (xml_asset != null) {
			game_text = GameTextUtility.DeserializeGameText(game_text, xml_asset);
		}
		else {
			Debug.Log("No xmltext file with game text!");
		}
	}
}
