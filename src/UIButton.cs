using UnityEngine;
using System.Collections;

public class UIButton:UIControl
{
	protected bool pressed;
		
	public UIButton(){}
	
	void Start()
	{
		base.Start();
		// The placeholder text only stands in when no content was configured.
		if(ui_content == null)
			GenerateUIContent("shit");
	}
	
	void Update()
	{
		base.Update();
	}
	
	//GUI-Button functions
	public bool ButtonOnGUI(GUIStyle ui_style)
	//set style
	{
		if(ui_style == null)
		{
			Debug.Log("style not found");
			return false;
		}
					
		ControlOnGUI();
						
		// Holds the click state for this frame only; GUI.Button is true only on the frame the
		// click is released. A hidden button is neither drawn nor clicked.
		pressed = Visible && GUI.Button(ui_rect,ui_content,ui_style);
		return pressed;
	}
	
	public bool ButtonOnGUI()
	{
		ControlOnGUI();
		
		pressed = Visible && GUI.Button(ui_rect,ui_content);
		
		if(pressed == true)
		{
			return true;
		}
							
		return false;
	}
	
	public override IEnumerator Showing()
	{
		// Runs once per frame while func points here, since Update starts a new coroutine each
		// frame; s grows about 10 per second, so the show takes about 10 seconds.
		if(s>100)
		{	
			Active = true;
			Debug.Log("Showing finished");
			func = null;
		}
		
		Debug.Log("showing "+s);
		s+=10.0f*Time.deltaTime;
		yield return 0;
	}
	
	public override IEnumerator Hiding()
	{
		// Same per-frame pattern as Showing; Hide resets h, so each hide takes the full time.
		if(h>100)
		{						
			Visible = false;
			Debug.Log("Hiding finished");
			func = null;
		}
		
		Debug.Log("hiding "+ h);
		h+=10.0f*Time.deltaTime;
		yield return 0;
	}
}
