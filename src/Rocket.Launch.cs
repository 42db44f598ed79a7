using UnityEngine;

public partial class Rocket : MonoBehaviour {

        /// <summary>
        /// Takes off from where the level placed it toward the target block: the flight's ends, its
        /// height (y_dist, between min_y_distance and max_y_distance), a speed varied by up to
        /// random_speed_percent, the trail that follows it and the spinning child picture. A target
        /// to the left of the start spins the rocket the other way (back_direction).
        /// </summary>
        void Start () {
                GameObject game = GameObject.Find ("Game");
                level = (Level)game.GetComponent (typeof(Level));

                start_pos = transform.position;
                target_pos = target.transform.position;

                y_dist = Random.Range (min_y_distance, max_y_distance);
                speed = speed * (1f + Random.Range (-random_speed_percent, random_speed_percent));
                back_direction = target_pos.x < start_pos.x;

                child_renderer = GetComponentInChildren<MeshRenderer> ();
                rotate_angles = child_renderer.gameObject.transform.eulerAngles;

                create_trail = (GameObject)Instantiate (trail, transform.position, Quaternion.identity);
        }
}
