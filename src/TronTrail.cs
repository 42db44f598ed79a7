/*
 * Moves its parent across a grid through a queue of BaseObj.POINTs filled by AddPoint. At each
 * point reached it explodes that block through Level.ExplodeBlock and can spawn an effect. Start
 * takes the first queued point as next_point. Update waits out pause_before_start in game time,
 * then advances trail_time and consumes one point each time it reaches 1. Once the queue is empty
 * and destroy_after_end is set, it starts FadeObject once and destroys the parent after
 * pause_before_destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TronTrail : MonoBehaviour {
    private class TronTrailSection {
        public Vector3 point;
        public Vector3 upDir;
        public float time;
    }

    [SerializeField]
    private float height;
    [SerializeField]
    private float time;
    [SerializeField]
    private bool alwaysUp;
    [SerializeField]
    private float minDistance;
    [SerializeField]
    private Color startColor;
    [SerializeField]
    private Color endColor;
    [SerializeField]
    private float trail_speed;
    [SerializeField]
    private bool destroy_after_end;
    [SerializeField]
    private float pause_before_destroy;
    [SerializeField]
    private float pause_before_start;
	
    private Level level;
    [SerializeField]
    private GameObject effect;
	
    private ArrayList sections = new ArrayList();
    private ArrayList points = new ArrayList();

    private float trail_time = 0f;

    private BaseObj.POINT current_point;

    private BaseObj.POINT next_point;

    private bool fade_started;

    /// <summary>
    /// Start reads the first point only if the queue already holds one. After that, next_point
    /// advances only when a point is consumed in Update.
    /// </summary>
    public void AddPoint(BaseObj.POINT _point)
    {
        points.Add(_point);
    }

    void Start() {
        GameObject gameObj = GameObject.Find("Game");

        level = gameObj.GetComponent(typeof(Level)) as Level;

        if (points.Count > 0)
        {
            current_point.column = BaseObj.CalcColumn(transform.parent.position.x);
            current_point.row = BaseObj.CalcColumn(transform.parent.position.z);
            next_point = (BaseObj.POINT)points[0];
        }
    }

	void Update () {

        pause_before_start -= Level.game_delta_time;

        if (pause_before_start > 0)
            return;
        else
            pause_before_start = -1f;

        if (points.Count < 1)
        {
            if (destroy_after_end)
            {
                if (!fade_started)
                {
                    // The flag makes FadeObject.Play run once, while the destroy countdown below
                    // keeps ticking every frame.
                    fade_started = true;
                    var fade = GetComponent<FadeObject>();
                    if (fade != null)
                    {
                        fade.play_automatically = true;
                        fade.Play();
                    }
                }

              pause_before_destroy -=  Level.game_delta_time;
              if (pause_before_destroy <= 0)
              {
                  GameObject.Destroy(transform.parent.gameObject);
              }
            }
              return;
        }
	
        // For example, with trail_speed 4 trail_time reaches 1 after 0.25 game seconds, which
        // gives four points per second.
        trail_time += Level.game_delta_time*trail_speed;

        // The column maps to x and the row to z, both through CalcPosX, and the parent's y is
        // kept.
        Vector3 vec = new Vector3( BaseObj.CalcPosX(next_point.column), transform.parent.transform.position.y, BaseObj.CalcPosX(next_point.row));

        if (sections.Count > 0) {
            transform.parent.transform.position = vec;
        }

        if (trail_time >= 1) {

            level.ExplodeBlock(next_point.column, next_point.row, false);
			
			if(effect!=null)			
				Instantiate(effect,transform.parent.transform.position, Quaternion.identity);
			
            current_point = next_point;
            points.Remove(points[0]);

            if (points.Count > 0)
            {
                next_point = (BaseObj.POINT)points[0];
            }

            // trail_time is reset to 0 rather than reduced by 1, so time past 1 is dropped and
            // each step takes at least one frame.
            trail_time = 0;
        }

	}
}
