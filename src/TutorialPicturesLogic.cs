using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Holds tutorial images assigned in the Inspector; it has no logic of its own.
/// </summary>
public class TutorialPicturesLogic : MonoBehaviour {
	public Texture2D[] pictures;

	// Use this for initialization
	void Start () {}
	// Update is called once per frame
	void Update () {}
}
