/*
 * Caps live instances at max_count through a shared static counter.
 */
using UnityEngine;

public class ObjectController : MonoBehaviour
{
    void Start() 
    {
        ++count;
        // A surplus instance destroys itself; its OnDestroy decrements the count again.
        if ( count > max_count )
        {
            Destroy( gameObject );
        }
    }

    void OnDestroy()
    {
        --count;
    }

    public static int max_count = 10;
    private static int count = 0;
}
