using UnityEngine;

/// <summary>
/// Reaching this room marks the game as complete in saved progress.
/// </summary>
public class RoomEndGameCompleteSetter : MonoBehaviour {

    // Use this for initialization
    void Start () {
        InsertHighScore.SetGameComplete();
    }
}
