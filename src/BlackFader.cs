/*
 * Draws a full-screen white flash that fades out. Alpha starts at 1, and each repaint in OnGUI
 * lowers it by white_screen_speed_appear per second until it reaches 0, after which nothing is
 * drawn.
 */
using UnityEngine;

public class BlackFader : MonoBehaviour
{
    private float fade_alpha = 1.0F;
    private Texture fade_texture;
    private Texture fade_texture_2;
    /// <summary>
    /// At the default 0.25 the flash is gone after four seconds; 0 keeps it at full strength.
    /// </summary>
    public float white_screen_speed_appear = 0.25f;

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// Отображение вспышки, уменюшающейся со временем
    /// </summary>
    private void DrawFadeWhiteTexture()
    {
        // Reloads the texture if Start left the field empty.
        if (fade_texture_2 == null)
            fade_texture_2 = Resources.Load("_GUI/tx_for_fade") as Texture;

        fade_texture = fade_texture_2;

        // OnGUI can run several times in one frame, once per GUI event; only the frame's one
        // repaint subtracts here.
        if (Event.current.type == EventType.Repaint)
            fade_alpha -= white_screen_speed_appear * Time.deltaTime;

        if (fade_alpha < 0f) 
            fade_alpha = 0f;

        Color fade_texture_alpha = Color.white;
        fade_texture_alpha.a = fade_alpha;

        if (fade_alpha != 0f)
        {
            GUI.color = fade_texture_alpha;
            Rect rect = new Rect(0f, 0f, Screen.width, Screen.height);
            GUI.DrawTexture(rect, fade_texture);
            // Restores the tint so later GUI drawing in the same pass is not faded.
            GUI.color = Color.white;
        }
    }

    //---------------------------------------------------------------------------------------------
    private void Start()
    {
        fade_texture_2 = Resources.Load("_GUI/tx_for_fade") as Texture;
    }

    //---------------------------------------------------------------------------------------------
    void OnGUI()
    {
        DrawFadeWhiteTexture();
    }

}
