/*
 * Moves a rocket from start_pos to target_pos along a raised arc and blows up its target on
 * arrival. Each Update turns a 0–1 progress into dist_factor, which drives the child renderer's
 * spin, the scale, the arc height and where the trail object sits. On arrival it winds down the
 * trail, has level explode the target's Block, spawns effect and destroys itself.
 */
using UnityEngine;

public partial class Rocket : MonoBehaviour {

        public GameObject target;
        public float speed = 300f;
        public float start_scale = 0.5f;

        [SerializeField]
        private float min_y_distance = 400f;
        [SerializeField]
        private float max_y_distance = 600f;

        [SerializeField]
        private float random_speed_percent = 0.15f;
        private Vector3 target_pos;

        private Level level;

        private float time = 0;

        private Vector3 start_pos;

        public GameObject trail;
        private GameObject create_trail;

        private Vector3 rotate_angles;

        private MeshRenderer child_renderer;

        private bool back_direction = false;

        private float y_dist;

        [SerializeField]
        private GameObject effect;

	void Update () {

                // If the target is destroyed before impact, the rocket is removed too, so nothing
                // below touches a null target.
                if (target == null) {
                        Destroy (gameObject);
                        return;
                }

                Vector3 diff = target_pos - start_pos;
                float dist = diff.magnitude;

                // speed is the fraction of the whole flight covered per unit of
                // Level.game_delta_time, so flight time does not depend on distance.
                time += speed * Level.game_delta_time;

                // Vector3.Lerp clamps time to 1, so pos stops exactly on target_pos.
                Vector3 pos = Vector3.Lerp (start_pos, target_pos, time);

                // This is 1 at launch and 0 on arrival; with 200 units left of 800, it is 0.25.
                float dist_factor = (target_pos - pos).magnitude / dist;
             
                float angle = (1 - dist_factor) * 180;

                if (back_direction)
                        child_renderer.gameObject.transform.eulerAngles = new Vector3 (rotate_angles.x, rotate_angles.y, rotate_angles.z - (1 - dist_factor) * 180);
                else
                        child_renderer.gameObject.transform.eulerAngles = new Vector3 (rotate_angles.x, rotate_angles.y, rotate_angles.z + (1 - dist_factor) * 180);


                // Scale grows from start_scale at launch to full size on arrival: with start_scale
                // 0.5 and dist_factor 0.5, scale is 1 - 0.5*0.5 = 0.75.
                transform.localScale = new Vector3 (1.0f - dist_factor * (1.0f - start_scale), 1.0f - dist_factor * (1.0f - start_scale), 1.0f - dist_factor * (1.0f - start_scale));

                        // dist_factor is reused as the arc height. Sin is 0 at both ends and peaks
                        // at y_dist halfway, so the rocket lifts off from and lands on the
                        // straight path.
                        dist_factor = y_dist * Mathf.Sin (dist_factor * Mathf.PI);

                        transform.position = new Vector3 (pos.x, pos.y + dist_factor, pos.z);
                
                Vector3 new_vec = new Vector3 (3, 0, 3);

                // Rotates the (3,0,3) trail offset by the spin angle; y is worked out first, from the
                // x not yet rotated.
                new_vec.y = new_vec.x * Mathf.Sin (angle / 180 * Mathf.PI) + new_vec.z * Mathf.Cos (angle / 180 * Mathf.PI);
                new_vec.x = new_vec.x * Mathf.Cos (angle / 180 * Mathf.PI) - new_vec.z * Mathf.Sin (angle / 180 * Mathf.PI);

                // The trail sits on opposite sides of the rocket for the two spin directions.
                if (back_direction)
                        create_trail.transform.position = transform.position + new_vec;
                else
                        create_trail.transform.position = transform.position - new_vec;

                // An exact hit happens once time reaches 1, when pos is target_pos and the arc
                // height is sin(0) = 0.
                if (transform.position == target_pos) {
                        // Stops new particles and lets the animators destroy their objects once
                        // the remaining particles die out, rather than cutting the trail off.
                        ParticleEmitter[] allChildren = create_trail.GetComponentsInChildren<ParticleEmitter> ();

                        foreach (ParticleEmitter child in allChildren) {
                                child.emit = false;
                        }

                        ParticleAnimator[] allparent = create_trail.GetComponentsInChildren<ParticleAnimator> ();
                        foreach (ParticleAnimator child in allparent) {
                                child.autodestruct = true;
                        }

                        // Only targets that carry a Block are exploded; any other target is simply
                        // reached.
                        Block b = (target.GetComponent (typeof(Block)) as Block);

                        if (b != null) {
                              level.ExplodeBlock (b, false);
                        }

                        if (effect != null)
                                Instantiate (effect, transform.position, Quaternion.identity);

			FadeObject[] allfades = create_trail.GetComponentsInChildren<FadeObject> ();
			foreach (FadeObject child in allfades) {
				child.Play ();
			}

                         
                        Destroy (gameObject);
                }


	}

}
