/*
 * Every tenth frame renders this object's camera, copies a 128 by 128 block of its target texture,
 * blurs it with a 3 by 3 kernel weighted 1-2-1, 2-4-2, 1-2-1, and loads the result into tex
 * through a PNG round trip.
 */
using UnityEngine;

public class GaussianBlur : MonoBehaviour {
  public Texture2D tex;
  int counter;
  private void UpdateBlur()
  {
    camera.Render();
    Texture2D SourceBlurTexture = new Texture2D(128, 128);
    Texture2D OutBlurTexture = new Texture2D(128, 128);
    // ReadPixels copies from the active render texture, so the camera's target must be made active
    // first and released after.
    RenderTexture.active = camera.targetTexture;
    SourceBlurTexture.ReadPixels(new Rect(0, 0, 128, 128), 0, 0);
    RenderTexture.active = null;
    Color[] pixels = new Color[9];
    for (int x = 1; x < 128 - 1; x++)
      for (int y = 1; y < 128 - 1; y++)
      {
        pixels[0] = SourceBlurTexture.GetPixel(x - 1, y - 1);
        pixels[1] = SourceBlurTexture.GetPixel(x, y - 1);
        pixels[2] = SourceBlurTexture.GetPixel(x + 1, y - 1);
        pixels[3] = SourceBlurTexture.GetPixel(x - 1, y);
        pixels[4] = SourceBlurTexture.GetPixel(x, y);
        pixels[5] = SourceBlurTexture.GetPixel(x + 1, y);
        pixels[6] = SourceBlurTexture.GetPixel(x - 1, y + 1);
        pixels[7] = SourceBlurTexture.GetPixel(x, y + 1);
        pixels[8] = SourceBlurTexture.GetPixel(x + 1, y + 1);
        Color tempcolor = pixels[0] * 1 + pixels[1] * 2 + pixels[2] * 1 + pixels[3] * 2 + pixels[4] * 4 + pixels[5] * 2 + pixels[6] * 1 + pixels[7] * 2 + pixels[8] * 1;
        // Weights sum to 16, so a flat area keeps its colour: nine pixels of 0.5 give 8 / 16 =
        // 0.5.
        tempcolor /= 16;
        OutBlurTexture.SetPixel(x, y, tempcolor);
      }
    OutBlurTexture.Apply();
    tex.LoadImage(OutBlurTexture.EncodeToPNG());
    // Both work textures are made anew each time, so they go at once.
    Destroy(SourceBlurTexture);
    Destroy(OutBlurTexture);
  }
  void Update()
  {
    if (counter % 10 == 0)
    {
      UpdateBlur();
      Debug.Log(counter);
    }
    counter++;
  }
}
