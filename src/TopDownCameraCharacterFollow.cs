using UnityEngine;

/// <summary>
/// Moves the camera over its target on x and z while keeping its starting height.
/// </summary>
public class TopDownCameraCharacterFollow : MonoBehaviour {
    public Transform target;
    public float follow_damping = 0.95f;
    public float top_limit = 80.0f;
    public float right_limit = 80.0f;
    public float bottom_limit = -145.0f;
    public float left_limit = -145.0f;
    public bool limit_borders = true;

    private Vector3 current_position;
    private Vector3 wanted_position;
    private float original_camera_y;

	// Use this for initialization
	void Start () {
        // Save camera's original position - this is the position we want to be stuck to (x/z axis) while following our character
        this.current_position = transform.position;
        this.original_camera_y = current_position.y;
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (target == null)
            return;

        // Only x and z of the target are used; its height is ignored.
        wanted_position = target.position;
        
        // Camera edges pseudo-check
        if (limit_borders)
        {
            // Clamping happens before the lerp, so the camera eases to the border instead of
            // jumping there.
            if (wanted_position.x > this.right_limit)
                wanted_position.x = this.right_limit;
            if (wanted_position.x < this.left_limit)
                wanted_position.x = this.left_limit;

            if (wanted_position.z > this.top_limit)
                wanted_position.z = this.top_limit;
            if (wanted_position.z < this.bottom_limit)
                wanted_position.z = this.bottom_limit;
        }
        
        // Lerp to target position
        current_position.x = Mathf.Lerp(current_position.x, wanted_position.x, this.follow_damping * Time.deltaTime);
        // The factor is damping times frame time, for example 0.95 * 0.016 ≈ 0.015 of the gap per
        // frame at 60 fps, so the gap closes gradually.
        current_position.z = Mathf.Lerp(current_position.z, wanted_position.z, this.follow_damping * Time.deltaTime);
		
		// Use original camera's y pos
		this.transform.position = new Vector3(current_position.x, this.original_camera_y, current_position.z);        
	}
}
