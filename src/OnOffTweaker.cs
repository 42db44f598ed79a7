/*
 * While random is set, toggles the renderer on and off on a timer. SetRenderer(bool) forces a
 * state, and TweakOnOff enables or disables the component.
 */
using UnityEngine;

public class OnOffTweaker : MonoBehaviour 
{

    private void TweakOnOff( bool boobs )
    {
        enabled = boobs;
    }

    private void SetRenderer()
    {
        renderer_enabled = !renderer_enabled;
        renderer.active = renderer_enabled;
    }

    public void SetRenderer( bool boobs )
    {
        renderer_enabled = boobs;
        renderer.active = boobs;
    }

    void Update()
    {
        if ( random == true )
        {
            // Once more than delay seconds have passed, one toggle is scheduled delay seconds
            // later. Invoke calls the parameterless SetRenderer by name.
            if ( ( Time.time - time_passed ) > delay )
            {
                time_passed = Time.time;
                Invoke( "SetRenderer", delay );
            }
        }
    }

    bool renderer_enabled = false;

    public float delay = 2.0f;
	public bool random = true;
    float time_passed;
}
