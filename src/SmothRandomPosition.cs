/*
 * Keeps the object moving around the position it had at Start, each frame adding the
 * SmoothRandom.GetVector3 result for speed, scaled per axis by range.
 */
using UnityEngine;

public class SmothRandomPosition : MonoBehaviour {

	[SerializeField]
	bool random_speed;
	[SerializeField]
	float random_speed_range;
	[SerializeField]
	float speed;
	[SerializeField]
	Vector3 range;

	Vector3 position;

	void Start () {
		if (random_speed) {
			// Each instance gets its own speed, shifted by up to plus or minus random_speed_range.
			speed += Random.Range(-random_speed_range, random_speed_range);
		}
		position = transform.position;
		// The first placement passes a random multiple of speed, not speed itself.
		transform.position = position + Vector3.Scale(SmoothRandom.GetVector3(speed * Random.Range(-speed, speed) * 10), range);
	}
	void Update () {
		transform.position = position + Vector3.Scale(SmoothRandom.GetVector3(speed), range);
	}
}
