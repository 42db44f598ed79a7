using UnityEngine;

/// <summary>
/// One queued message of DialogueScript.StartMessage: its text, how many seconds it shows, the
/// screen rect it is written in and the scale of its letters.
/// </summary>
public struct MessageStruct {
	public string text;
	public float time;
	public Rect rect;
	public float scale_factor;
}
