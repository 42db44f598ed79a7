/*
 * Draws a full-screen black fade in OnGUI. Its alpha drops by one per second to reveal the scene.
 * After Escape sets change_to_splash_mode, it rises back to 1, and at that point
 * ChangeToSplashMode loads the next scene.
 */
using UnityEngine;

public class RoomLogic : MonoBehaviour
{
	public float fade_alpha = 1f;
	float cur_fade_pause;
	float fade_pause = 1;
	bool show_level = true;
	public string next_scene_name = "_Splash";
	Texture fade_texture;
	#region stuff
	
	bool change_to_splash_mode;
	
	#endregion
	void Start()
	{
	}
	
	void DrawFadeTexture()
	{
		Color c = Color.black;
		
		if(show_level)
		{
			fade_alpha-=Time.deltaTime;
			if(fade_alpha<0)
			{
				fade_alpha = 0f;
			}
		}
		else if(!show_level)
		{
			fade_alpha+=Time.deltaTime;
			if(fade_alpha>1)
			{
				fade_alpha = 1f;
			}
		}
		
		c.a = fade_alpha;
		GUI.color = c;
	
		Rect drawRect = new Rect(0, 0, Screen.width,Screen.height);
		
		GUI.DrawTexture(drawRect, fade_texture);
		GUI.color = Color.white;
	}
	
	void OnGUI()
	{
		Level.game_delta_time = Time.deltaTime;
		if(fade_texture==null)
			fade_texture = Resources.Load("_GUI/tx_for_fade") as Texture;
		
		// After a scene change starts, cur_fade_pause keeps the screen fading to black for
		// fade_pause more seconds.
		if(change_to_splash_mode || cur_fade_pause>0)
		{
			cur_fade_pause-=Time.deltaTime;
			if(cur_fade_pause<0)
			{
				cur_fade_pause = 0f;
			}
			show_level = false;
		}
		else
		{
			show_level = true;
		}
		DrawFadeTexture();
		if(fade_alpha==1 && change_to_splash_mode)
		{
			ChangeToSplashMode();
		}
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			change_to_splash_mode = true;
		}
	}
	
	void ChangeToSplashMode()
	{
		cur_fade_pause = fade_pause;
		change_to_splash_mode = false;
		// When replaying the intro, any room other than the one leading to _Intro_end goes to
		// _Splash with the map flags set, instead of to next_scene_name.
		if(MegaGUI.watch_intro_again_mode && next_scene_name!="_Intro_end")
		{
			MegaGUI.watch_intro_again_mode = false;
			MegaGUI.entered_from_game = true;
			Debug.Log("go to map!");
			MegaGUI.from_intro_room = true;
			Application.LoadLevel("_Splash");
		}
		else
		{
			Application.LoadLevel(next_scene_name);
		}
	}
	
	
}
