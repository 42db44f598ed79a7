/*
 * Holds mouse map scrolling settings: 400 per axis, top and bottom edges on, left and right off, a
 * start limit of 300 and damping 0.5; Start does nothing.
 */
using UnityEngine;

public class MouseMapScroll : MonoBehaviour
{
  public float scrollSpeedX = 400.0f;
  public float scrollSpeedY = 400.0f;
  private float mx;
  private float my;
  private float mrot_y;
  public bool is_enabled = true;
  public bool top_scrolling_enabled = true;
  public bool bottom_scrolling_enabled = true;
  public bool left_scrolling_enabled;
  public bool right_scrolling_enabled;
  public float level_start_scroll_limit = 300;
  public float level_end_scroll_limit;
  private float scroll_damping = 0.5f;
  private Vector3 tmp_pos;
  private float deltapos_x;
  private float deltapos_z;
  void Start()
  {
  }
}
