/*
 * Makes an object's "_Emission" colour drift toward emission_red while the mouse is over it, and
 * back to its starting colour otherwise. The fade is frame-rate independent via
 * Level.game_delta_time. IsStartColor reports exact equality with the start colour, so it only
 * becomes true once the fade fully settles.
 */
using UnityEngine;

public class ChestEmissionRed : MonoBehaviourEx {
	
	public Color emission_red = Color.red;

	private Color standart_color;
	private Color current_color;

	private bool mouse_over;
	
	// Use this for initialization
	void Start () {
		standart_color = renderer.material.GetColor("_Emission");
		
		current_color = standart_color;
		}
	
	// Update is called once per frame
	void Update () {
		bool can_dark = true;

		FadeObject fo = (FadeObject)GetComponent(typeof(FadeObject)); 
		// While a FadeObject on the object is still fading up (not at maximum, with maximum above
		// minimum), the red highlight is held off.
		if(fo != null && !fo.IsMaximum() && fo.maximum > fo.minimum){
			can_dark = false;
			}

		if(mouse_over && can_dark != false)
			current_color = Color.Lerp(current_color, emission_red, Level.game_delta_time*5f);
		else
			current_color = Color.Lerp(current_color, standart_color, Level.game_delta_time*4f);

		renderer.material.SetColor("_Emission", current_color);
		}

	public void OnMouseOver(){
		mouse_over = true;
		}

	public void OnMouseExit(){
		mouse_over = false;
		}

	public bool IsStartColor(){
		return current_color == standart_color;
		}
}
