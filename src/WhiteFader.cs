using UnityEngine;
public class WhiteFader : MonoBehaviour
{
  /// <summary>
  /// fade_texture is switched each frame between the white texture while fading in and the other
  /// texture while fading out.
  /// </summary>
  Texture fade_texture;
  Texture fade_texture_1;
  Texture fade_texture_2;
  public float white_screen_speed_appear = 0.25f;
  bool k = true;
  float fade_alpha = 1.0f;
  void DrawFadeWhiteTexture()
  {
    if (fade_texture_1 == null)
      fade_texture_1 = (Texture)Resources.Load("_GUI/tx_white_for_fade");
    if (fade_texture_2 == null)
      fade_texture_2 = (Texture)Resources.Load("_GUI/tx_for_fade");
    // k true fades the overlay from opaque to clear; FadeOn reverses it. At 0.25 per second a full
    // fade takes 4 seconds. OnGUI runs once per GUI event, so only the frame's one repaint steps.
    float step = Event.current.type == EventType.Repaint ? white_screen_speed_appear * Time.deltaTime : 0f;
    if (k)
    {
      fade_texture = fade_texture_1;
      fade_alpha -= step;
      if (fade_alpha < 0)
        fade_alpha = 0;
    }
    else
    {
      fade_texture = fade_texture_2;
      fade_alpha += step;
      if (fade_alpha > 1.0f)
        fade_alpha = 1.0f;
    }
    Color gui_color = Color.white;
    gui_color.a = fade_alpha;
    // Nothing is drawn once fully clear. GUI.color is reset so later GUI drawing is not tinted.
    if (fade_alpha != 0)
    {
      GUI.color = gui_color;
      Rect tmp_rect = new Rect(0.0f, 0.0f, Screen.width, Screen.height);
      GUI.DrawTexture(tmp_rect, fade_texture);
      GUI.color = Color.white;
    }
  }
  private void Start()
  {
    fade_texture_1 = (Texture)Resources.Load("_GUI/tx_white_for_fade");
    fade_texture_2 = (Texture)Resources.Load("_GUI/tx_for_fade");
  }
  void FadeOn()
  {
    k = false;
  }
  void OnGUI()
  {
    DrawFadeWhiteTexture();
  }
}
