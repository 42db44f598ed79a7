using UnityEngine;

public partial class DragObjectWithMouse
{
    /// <summary>
    /// Puts the target under the mouse: on the line of sight through the mouse point, where it
    /// crosses the height y_offset.
    /// </summary>
    public void DragLoop()
    {
        mx = Input.mousePosition.x;
        my = Input.mousePosition.y;

        // Two points under the mouse, at the camera and one unit in front of it, give the line of
        // sight for a perspective and for an orthographic camera alike.
        Vector3 near_point = used_camera.ScreenToWorldPoint(new Vector3(mx, my, 0f));
        Vector3 far_point = used_camera.ScreenToWorldPoint(new Vector3(mx, my, 1f));
        Vector3 dir = far_point - near_point;
        float t = (y_offset - near_point.y) / dir.y;

        mouse_hit = new Vector3(near_point.x + dir.x * t, y_offset, near_point.z + dir.z * t);
        target_position = mouse_hit;
        target.position = target_position;
    }
}
