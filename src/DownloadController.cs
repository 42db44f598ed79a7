/*
 * Runs a menu screen with two texture slideshows and 3D buttons. Start launches the slideshow
 * coroutine only when both texture arrays have entries. Update polls every button each frame, acts
 * on its purpose_in_menu, and then clears its pressed state.
 */
using UnityEngine;
using System.Collections;

public class DownloadController : MonoBehaviour
{
	IEnumerator ScreenSlideShow ()
	{
		screen_plane_1.material.mainTexture = screens_1[id1];
		screen_plane_2.material.mainTexture = screens_2[id2];
				
		int size_of_screens_1 = screens_1.Length;
		int size_of_screens_2 = screens_2.Length;
		
		// Each plane advances once per two screen_delay waits, and the two planes are offset by
		// one delay. With three textures, id1 runs 0, 1, 2, 0.
		while (true) 
		{
			yield return new WaitForSeconds(screen_delay);
			
			id1++;
			if (id1 > size_of_screens_1 - 1) id1 = 0;
			
			screen_plane_1.material.mainTexture = screens_1[id1];
			
			yield return new WaitForSeconds(screen_delay);
			
			id2++;
			if (id2 > size_of_screens_2 - 1) id2 = 0;
			
			screen_plane_2.sharedMaterial.mainTexture = screens_2[id2];
		}
	}
	
	void Start ()
	{		
		if (screens_1 != null && screens_2 != null && screens_1.Length > 0 && screens_2.Length > 0) 
		{
			StartCoroutine("ScreenSlideShow");
		}
	}

	void Update ()
	{
		for (int i = 0; i < button3d_scripts.Length; i++) {
			if (button3d_scripts[i].ButtonDown()) {
				{
					switch (button3d_scripts[i].purpose_in_menu) {
					case "exit":
						Application.LoadLevel ("_Splash");
						break;
					case "download":
						Application.OpenURL("www.download-page.example");
						break;
					}
				}
			}		
			
			// This runs for every button, whether it was pressed or not.
			button3d_scripts[i].TempResetPressedState();
		}
	}

	public UIControl3D[] button3d_scripts;
	
	public Texture[] screens_1;	
	public Texture[] screens_2;
	public Renderer screen_plane_1;		
	public Renderer screen_plane_2;	
	
	public float screen_delay = 1f;
			
	private int id1 ;
	private int id2 ;		
}
