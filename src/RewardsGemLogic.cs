/*
 * Holds two integers, id and type, set in the inspector.
 */
using UnityEngine;

public class RewardsGemLogic : MonoBehaviour {

	public int id;
	public int type;
}
