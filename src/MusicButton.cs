/*
 * Drives a menu button built from three sibling layers, N, H and P, that cycles music between
 * full, half and off. Each frame Update fades the layers' alpha toward the visible state (normal
 * when idle, hover while the pointer is over, pressed during a click) and disables any hidden
 * layer whose alpha has dropped to 0.05 or below. A press raises the pressed layer and lowers it
 * again through single-step coroutines. When the press finishes, StateMusicMode is decremented.
 * That setter swaps each layer's material through SetMaterial and sets the volumes on
 * Level.music_control and InsertHighScore. The mode and the maximum volumes are static, so every
 * instance shares them.
 */
using UnityEngine;
using System.Collections;

public class MusicButton : MonoBehaviour {

	[SerializeField] Material normal_mat_2;
	[SerializeField] Material normal_mat_1;
	[SerializeField] Material normal_mat_none;
	
	
	[SerializeField] Material hover_mat_2;
	[SerializeField] Material hover_mat_1;
	[SerializeField] Material hover_mat_none;
	
	[SerializeField] Material pressed_mat_2;
	[SerializeField] Material pressed_mat_1;
	[SerializeField] Material pressed_mat_none;
	
	Transform child_normal;
	Transform child_hover;
	Transform child_pressed;
	
	bool state_hover;
	bool state_pressed;
	bool state_pressed_finished;
	
	[SerializeField] float hover_speed = 22.0f;
	[SerializeField] float pressed_speed = 25.0f;
		
	/// <summary>
	/// Starts at full volume, 2, and persists for as long as the class is loaded.
	/// </summary>
	private static int state_music_mode = 2;
	
	float start_time;
	
	/// <summary>
	/// Filled in Start from the music volume and AudioListener.volume scaled by 100; each
	/// instance's Start overwrites them.
	/// </summary>
	public static float max_volume;
	public static float max_volume_sounds;
	
	// Use this for initialization
	void Start () {
		child_normal = transform.parent.Find("N");
		child_hover = transform.parent.Find("H");
		child_pressed = transform.parent.Find("P");
		
		max_volume = Level.music_control.GetMusicVolume() * 100.0f;
		max_volume_sounds = AudioListener.volume * 100.0f;
	}
	
	bool pingpong_switch;
	float delta_time;
			
	// Update is called once per frame
	void Update () {
	
		if(state_pressed)
		{
			// While pressed, the other two layers fade out at a third of hover_speed, and the
			// pressed layer runs the rise-and-fall fade.
			AdjustAlphaLerp(child_normal,0.0f,hover_speed/3);
			AdjustAlphaLerp(child_hover,0.0f,hover_speed/3);
			AdjustAlphaLerp(child_pressed,1.0f,pressed_speed,true);		
			
			if(state_pressed_finished)
			{
				state_pressed_finished = false;
				state_pressed = false;
				
			
			
				// Counting down gives 2, 1, 0, then -1, which the setter turns back into 2.
				StateMusicMode --;
			}
		}
		
		else if(state_hover)
		{
			// The hover layer fades in at full speed while the others fade out at a fifth of it.
			AdjustAlphaLerp(child_hover,1.0f,hover_speed);
			
			AdjustAlphaLerp(child_normal,0.0f,hover_speed/5);
			AdjustAlphaLerp(child_pressed,0.0f,hover_speed/5);
		}
		else
		{
			AdjustAlphaLerp(child_normal,1.0f,hover_speed/5);
			
			AdjustAlphaLerp(child_hover,0.0f,hover_speed/5);			
			AdjustAlphaLerp(child_pressed,0.0f,hover_speed/5);
		}
		
		// A layer that is not the current state is hidden once its alpha reaches 0.05 or below.
		if(!state_pressed)
		{
			TweakRenderer(child_pressed);
		}
		
		if(!state_hover)
		{
			TweakRenderer(child_hover);
		}
	}
	
	void OnMouseOver()
	{
		
		// Enabling the hover renderer makes its fade-in visible from the first frame.
		state_hover = true;
		TweakRenderer(child_hover,true);
	}
	
	void OnMouseExit()
	{
		state_hover = false;	
		// Leaving the button stops the press fade before the mode changes, and the next press
		// starts its fade from the rise again.
		state_pressed = false;
		pingpong_switch = false;
	}
	
	private void OnMouseDown()
	{
		// Clicks during a running press are ignored.
		if(!state_pressed)
		{
			state_hover = false;	
			state_pressed = true;		
			start_time = Time.time;
			
			TweakRenderer(child_pressed,true);
		}
	}
	
	void AdjustAlphaLerp(Transform alpha_target,float alpha_value,float alpha_speed)
	{
		AdjustAlphaLerp(alpha_target,alpha_value,alpha_speed,false);	
	}
	
	void AdjustAlphaLerp(Transform alpha_target,float alpha_value,float alpha_speed,bool pingpong)
	{		
		// The layer's alpha is read back from its material colour each time, so the fade continues
		// from wherever it stands.
		Color curr_color = alpha_target.renderer.material.color;
		Color target_color = curr_color;
		target_color.a = alpha_value;
		
		
		
		// Pingpong starts a coroutine on every call made while pressed; each takes one step of the
		// fade from the current colour and ends.
		if(pingpong)
		{
			StartCoroutine(AdjustAlphaPingPongCor(alpha_target,curr_color,target_color,alpha_speed,start_time));
		}
		else if(curr_color != target_color)
		{
			// Each frame moves the alpha a fraction of the remaining gap; with speed 22 and a
			// delta of 0.02 that is 0.44 of the way, and Lerp caps the fraction at 1.
			Color the_color = Color.Lerp(curr_color, target_color,alpha_speed * Level.game_delta_time);
			alpha_target.renderer.material.color = the_color;
		}
	}
	
	
	IEnumerator AdjustAlphaPingPongCor(Transform alpha_target,Color c_a, Color c_b,float lerp_speed,float start_time)
	{
		
		// One step a call: the block runs once.
		{			
			// While the left button is held and the layer is already above 0.9 alpha, the step is
			// skipped, holding the pressed layer at full until release.
			if(Input.GetMouseButton(0) && c_a.a > 0.9f)
			{
			}
			else
			{			
				Color myColor = Color.magenta;
				
				float lt_a = c_a.a;
				float lt_b = c_b.a;
				
				float lerp_the_time;
				// The rise lerps toward the target alpha and, once pingpong_switch is set, the
				// fall lerps toward 0.
				if(!pingpong_switch)
				{
					lerp_the_time = Mathf.Lerp(lt_a, lt_b, Time.deltaTime * pressed_speed);
				}
				else 
				{
					lerp_the_time = Mathf.Lerp(lt_a, 0, Time.deltaTime * pressed_speed);
				}
				
				myColor = c_a;
				myColor.a = lerp_the_time;
				// The alpha is written through the "_Color" property, the one material.color
				// reads, so the next call sees this step's value.
				alpha_target.renderer.material.SetColor ("_Color",myColor);
								
				// Only the pressed layer flips the phase: above 0.9 the fall begins, and below 0.1
				// the press is marked finished for Update.
				if(alpha_target == child_pressed)
				{
					if(myColor.a > 0.9 && !pingpong_switch)
					{
						pingpong_switch = true;
						start_time = Time.time;
					}
					
					
					if(myColor.a < 0.1f && pingpong_switch)
					{
						state_pressed_finished = true;
						pingpong_switch = false;
					}
				}
				
			}
			// Yielding here ends the coroutine after one step, since nothing follows it.
			yield return 0;
		}
	}
	
	
	void TweakRenderer(Transform t,bool state)
	{
		if(t != null) 
		{
			if(t != null)
			{
				t.renderer.enabled = state;
			}
		}
	}	
	
	void TweakRenderer(Transform t)
	{
		if(t != null) 
		{
			// The same 0.05 threshold decides whether a faded layer stays drawn.
			if(t.renderer.material.GetColor("_Color").a <= 0.05f)
			{
				t.renderer.enabled = false;
			}
			else
			{
				t.renderer.enabled = true;
			}
		}
	}	
	
	public int StateMusicMode
	{
		get{
			return state_music_mode;
		}
		set
		{
			
			// Repeating the current mode skips the material and volume changes.
			if(state_music_mode == value) return;
			
			
			state_music_mode = value;
			if(state_music_mode == 0)
			{
				SetMaterial child_normal_sm = child_normal.GetComponent<SetMaterial>();
				if(child_normal_sm != null)
				{
					child_normal_sm.SetNewMaterial(0,normal_mat_none);
				}
				
				SetMaterial child_hover_sm = child_hover.GetComponent<SetMaterial>();
				if(child_hover_sm != null)
				{
					child_hover_sm.SetNewMaterial(0,hover_mat_none);
				}
				
				SetMaterial pressed_sm = child_pressed.GetComponent<SetMaterial>();
				if(pressed_sm != null)
				{
					pressed_sm.SetNewMaterial(0,pressed_mat_none);
				}
				
				Level.music_control.SetMusicAndSoundVolume(0,0);
				InsertHighScore.SetSoundAndMusicVolume(0,0);
			}
			else if(state_music_mode == 1)
			{
				SetMaterial child_normal_sm = child_normal.GetComponent<SetMaterial>();
				if(child_normal_sm != null)
				{
					child_normal_sm.SetNewMaterial(0,normal_mat_1);
				}
				
				SetMaterial child_hover_sm = child_hover.GetComponent<SetMaterial>();
				if(child_hover_sm != null)
				{
					child_hover_sm.SetNewMaterial(0,hover_mat_1);
				}
				
				SetMaterial pressed_sm = child_pressed.GetComponent<SetMaterial>();
				if(pressed_sm != null)
				{
					pressed_sm.SetNewMaterial(0,pressed_mat_1);
				}
				// Mode 1 uses half of the stored maximum music and sound volumes.
				Level.music_control.SetMusicAndSoundVolume(max_volume * 0.5f,max_volume_sounds * 0.5f);
				InsertHighScore.SetSoundAndMusicVolume(max_volume * 0.5f,max_volume_sounds * 0.5f);
			}
			else
			{
				// Any value other than 0 or 1, such as -1 after a press from 0, becomes 2,
				// restoring full volume.
				state_music_mode = 2;
				
				SetMaterial child_normal_sm = child_normal.GetComponent<SetMaterial>();
				if(child_normal_sm != null)
				{
					child_normal_sm.SetNewMaterial(0,normal_mat_2);
				}
				
				SetMaterial child_hover_sm = child_hover.GetComponent<SetMaterial>();
				if(child_hover_sm != null)
				{
					child_hover_sm.SetNewMaterial(0,hover_mat_2);
				}
				
				SetMaterial pressed_sm = child_pressed.GetComponent<SetMaterial>();
				if(pressed_sm != null)
				{
					pressed_sm.SetNewMaterial(0,pressed_mat_2);
				}
				Level.music_control.SetMusicAndSoundVolume(max_volume,max_volume_sounds);
				InsertHighScore.SetSoundAndMusicVolume(max_volume,max_volume_sounds);
			}
		}
	}
}
