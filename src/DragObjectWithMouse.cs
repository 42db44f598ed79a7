/*
 * Holds a drag target and a vertical offset equal to its height plus -11 (a target at y = 2 gives
 * -9), set in Start or SetTarget; each frame, while the component is enabled and a target exists,
 * Update calls DragLoop.
 */
using UnityEngine;

public partial class DragObjectWithMouse : MonoBehaviour
{
    public Ray target_ray = new Ray();
    public Vector3 target_position;
    public RaycastHit hit;
    public Camera used_camera;
    public Transform target;
    private float y_offset = -11;
    private float start_y_offset = -11;
    private Vector3 mouse_hit;
    public Vector3 mouse_hit_wts;
    private float mx;
    private float my;
    private float camera_x;
    private float camera_y;
    private float rect_x;
    private float rect_y;
    public bool is_enabled = true;
    private void Start()
    {
        if (target != null)
            y_offset = target.transform.position.y + start_y_offset;
    }
    public void SetTarget(Transform _target)
    {
        // Null is ignored, keeping the previous target and offset.
        if (_target != null)
        {
            target = _target;
            y_offset = target.transform.position.y + start_y_offset;
        }
    }
    void Update()
    {
        if (enabled && target != null)
            DragLoop();
}

}
