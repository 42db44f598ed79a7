/*
 * Reactivates both assigned cameras' game objects whenever WakeUpFriends runs.
 */
using UnityEngine;

public class WakeUpManager : MonoBehaviour {

    public Camera cam1;
    public Camera cam2;

    void WakeUpFriends()
    {
        cam1.gameObject.active = true;
        cam2.gameObject.active = true;
    }
}
