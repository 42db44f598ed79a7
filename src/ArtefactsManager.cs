using UnityEngine;
using System.Collections;

/// <summary>
/// Sits on the root of the artefacts shelf. Keeps the three inventory slots that the bottles and
/// bonuses (BottleLogic) are put into, the fade speeds they share and the hints shown over them.
/// </summary>
public class ArtefactsManager : MonoBehaviour
{
	// Artefact id in each slot; -1 is an empty slot, as in InsertHighScore.GetArtefacts.
	public static int[] player_artefacts = new int[3] { -1, -1, -1 };
	
	// Artefact whose hint is shown, -1 for none.
	public static int hinted_id = -1;
	
	// Alpha per second of the fades in BottleLogic. A bonus fades out at bonus_hide_speed - 1.
	public static float bonus_show_speed = 2f;
	public static float bonus_hide_speed = 3f;
	public static float bottle_hide_speed = 2f;
	// A new artefact fades in over one second: it starts at 2 s and its sound plays at 3 s.
	public static float new_artefact_appear_speed_ = 1f;
	
	// The item lying in each slot.
	public GameObject[] bottles = new GameObject[3];
	
	public DialogueScript DialogueScript;
	
	// Hint text by artefact id.
	public string[] artefact_hints = new string[0];
	
	// Seconds from sending an item back until it hangs at its place again; the fade-outs above
	// take half a second.
	public float pushDelay = 0.5f;
	
	/// <summary>
	/// Greets an artefact that has just appeared on the shelf: it pulses its scale.
	/// </summary>
	public static void _SalutNewArtefact(Transform artefact)
	{
		BottleLogic bottle_logic = (BottleLogic)artefact.GetComponent(typeof(BottleLogic));
		bottle_logic.StartCoroutine("ScaleDisco");
	}
	
	/// <summary>
	/// When the shelf shows, each item is told whether the player has found it (_OnEnable), and
	/// goes into its saved slot. They are told a frame later, once they have all started.
	/// </summary>
	void OnEnable()
	{
		StartCoroutine(TellItemsFound());
	}
	
	IEnumerator TellItemsFound()
	{
		yield return 0;
		bool[] found;
		InsertHighScore.GetAvailableArtefacts(out found);
		foreach (BottleLogic item in GetComponentsInChildren<BottleLogic>())
		{
			item.SendMessage("_OnEnable", found[item.artefact_id]);
		}
	}
	
	/// <summary>
	/// Sent a second after the shelf is left. Every item lying in a slot hangs at its own place
	/// again, and the slot is empty. The next visit takes that place as the item's original
	/// position before it puts the item into its saved slot again.
	/// </summary>
	void FixBottlePositions()
	{
		for (int i = 0; i < bottles.Length; i++)
		{
			if (bottles[i] != null)
			{
				bottles[i].SendMessage("FixPosition");
				bottles[i] = null;
			}
		}
	}
}
