/*
 * Destroys its game object time_out seconds after Start.
 */
using UnityEngine;

public class ObjectDestructor : MonoBehaviour
{
    void Start() 
    {
        Destroy( gameObject, time_out );
    }

    public float time_out = 1.0f;
}
