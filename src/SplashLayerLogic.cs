/*
 * Each time this object is enabled, sends an _OnEnable message to go_coins when one is assigned.
 */
using UnityEngine;

public class SplashLayerLogic : MonoBehaviour
{
    public GameObject go_coins;

    private void OnEnable()
    {
        if (go_coins != null)
        {
            go_coins.SendMessage("_OnEnable");
        }
    }
}
