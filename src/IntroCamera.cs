/*
 * Empty component listed under Scripts/Intro in Unity's component menu.
 */
using UnityEngine;
[AddComponentMenu("Scripts/Intro/IntroCamera")]
public class IntroCamera:MonoBehaviour
{
	public IntroCamera()
	{
	}
}
