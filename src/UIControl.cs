using UnityEngine;
using System.Collections;
//base class for all user interface 
[AddComponentMenu("Scripts/UI/UIControl")]
public class UIControl:MonoBehaviour
{
		//GUI Content object for drawing
		public GUIContent ui_content;
		
		//rect
		public Rect ui_rect;
		
		//common params for Showing() and Hiding()
		 protected float s;//scale
		protected float h;
	
		
		//function  pointer for operation
		protected FuncDelegate func;
		protected delegate IEnumerator FuncDelegate();
		
		//some flags
		private bool is_visible=true;
		private bool is_enabled=true;
		private bool is_active=true;
		
		//ui scale settings
		public static float ui_scale_factor = 1.0f;
		
		
	
		//GUI content functions 
	public void GenerateUIContent(string s)
	//with text
	{
		ui_content = new GUIContent(s);
	}
	
	public void GenerateUIContent(Texture2D tx)
	//with texture
	{
		ui_content = new GUIContent(tx);
	}
	
	
	 protected void ControlOnGUI()
	//override other control's enable property
	{
		// A disabled parent GUI state draws this control disabled too, for this draw only; Enable
		// is left as it is.
		if(GUI.enabled == false)
		{
			return;
		} 
		
		// Leaves GUI.enabled as it was when the control is hidden, so the next control inherits
		// it.
		if(!Visible)
	//if not visible,do nothing
		{
			return;
		}	
			
		if(!Enable)
	//enable or disable the control
		{
			GUI.enabled = false;
		}else
		{
			GUI.enabled = true;
		}
	}
	
	protected void Start()
	{
		func=null;
	}

	
	protected void Update()
	{
		// A new coroutine starts every frame until Showing or Hiding clears func.
		if(func!=null)
		{
			StartCoroutine(func());
		}
	
		
		// Keys only work when no animation is running, so M and K cannot interrupt each other.
		if(func==null)
		{
			if(Input.GetKeyUp("m"))	Hide();
			if(Input.GetKeyUp("k"))	Show();
		}
	}
	
	public virtual IEnumerator Showing()
	{
		yield return 0;
	}
	
	public virtual IEnumerator Hiding()
	{
		yield return 0;
	}
	
	public void Show()
	{
		// Made visible at the start so the show animation can be seen; Active is set only when it
		// ends.
		Visible = true;
		s = 0;
		func = Showing;
	}
	
	public void Hide()
	{
		// Cleared at the start, while Visible stays true until Hiding ends.
		this.Active = false;
		h = 0;
		func = Hiding;
	}
	
		
		//some bool properties
		public bool Enable
		{
			get { return is_enabled; }  
			set { is_enabled = value; }
		}
		
		public bool Active
		{
			get { return is_active; }  
			set { is_active = value; }
		}
		
		public bool Visible
		{
			get { return is_visible; }  
			set { is_visible = value; }
		}
}
