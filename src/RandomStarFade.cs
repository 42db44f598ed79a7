/*
 * Waits a random time, plays the attached FadeObject once, then waits until it reports its minimum
 * before drawing the next wait.
 */
using UnityEngine;

public class RandomStarFade : MonoBehaviour 
{
    void Start()
    {
        fade_obj = (FadeObject)GetComponent( typeof( FadeObject ) );
        // Float Random.Range includes both bounds, so the +1 gives a wait of 3 to 8 seconds with
        // the defaults.
        curr_time = Random.Range( min_wait_time, max_wait_time + 1 );
    }

    private FadeObject fade_obj;

	void Update()
    {
        if ( show == true )
        {
            // Play is called once per show phase; after that, later frames only check IsMinimum.
            if ( set_fade_obj == false )
            {
                fade_obj.Play();
                set_fade_obj = true;
            }
            else
            if ( fade_obj.IsMinimum() )
            {
                show = false;
            }
        }
        else
        {
            curr_time -= Time.deltaTime;
            if ( curr_time <= 0 )
            {
                curr_time = Random.Range( min_wait_time, max_wait_time + 1 );
                show = true;
                set_fade_obj = false;
            }
        }
	}

    public float max_wait_time = 7.0f;
    public float min_wait_time = 3.0f;

    private bool show = false;
    private float curr_time = 0.0f;
    private bool set_fade_obj = false;
}
