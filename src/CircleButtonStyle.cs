/*
 * A GUI button whose hit area follows the opaque pixels of its texture instead of its whole
 * rectangle. Start sizes ui_rect to the texture and builds one nine-slice style per state, with
 * borders that leave a single stretchable middle column. Each Update maps the mouse into texture
 * pixels, collapsing the stretched middle onto that column, and picks the normal, hover, active or
 * disabled style. CircleButtonOnGUI then draws with the chosen style and reports pressed when the
 * active style is in use.
 */
using UnityEngine;

[AddComponentMenu("Scripts/UI/CircleButtonStyle")]
public class CircleButtonStyle : UIButton {
	
	private float fAspectX;
	private float fAspectY;
	
	private Vector2 v2LocalClick;
	
	private GUIStyle gs_button;
	private GUIStyle gs_button_onnormal;
	private GUIStyle gs_button_onhover;
	private GUIStyle gs_button_onactive;
	private GUIStyle gs_button_disable;
	private GUIStyle basic_button_style;
	private GUIStyle temp_style;
	
	private int style_border_left;
	private int style_border_right;
	private int style_border_top;
	private int style_border_bottom;
	
	public Texture2D tx_button_onnormal;
	public Texture2D tx_button_onhover;
	public Texture2D tx_button_onactive;
	public Texture2D tx_button_disable;
	
	public Color color_onnormal = Color.white;
	public Color color_onhover = Color.grey;
	public Color color_onactive = Color.black;
	public Color color_disable = Color.blue;
	
	private GUIStyle gs_button_style;
	
	public GUISkin ui_skin;
	
	/// <summary>
	/// Example: a 64-pixel-wide texture gives left 32 and right 31, and a 65-wide one gives 32 and
	/// 32. In both cases left + right + 1 equals the width, leaving exactly one middle column at
	/// index left that stretches. The same rule applies to rows.
	/// </summary>
	private void CalculateStyleBorders()
	{
		// Эти отступы указывают те пиксели в стилях, цвет которых НЕ будет изменятся при изменении ui_rect

		if(tx_button_onnormal.width % 2 == 0){
			style_border_left = tx_button_onnormal.width / 2;
			style_border_right = tx_button_onnormal.width / 2 - 1;
			}
		else{
			style_border_left = tx_button_onnormal.width / 2;
			style_border_right = tx_button_onnormal.width / 2;
			}
		
		if(tx_button_onnormal.height % 2 == 0){
			style_border_top = tx_button_onnormal.height / 2;
			style_border_bottom = tx_button_onnormal.height / 2 - 1;
			}
		else{
			style_border_top = tx_button_onnormal.height / 2;
			style_border_bottom = tx_button_onnormal.height / 2;
			}
		}
	
	// Thats function create style (more than variables one)
	private GUIStyle CreateTempStyle(Texture2D state_texture, Color state_color)
	{
		// Each call builds a new GUIStyle copied from the skin's "button" style, so the four state
		// styles are separate objects even though temp_style is overwritten.
		temp_style = new GUIStyle(basic_button_style);
		
		// Края кнопки, которые будут изменены
		temp_style.border.left = style_border_left;
		temp_style.border.right = style_border_right;
		temp_style.border.top = style_border_top;
		temp_style.border.bottom = style_border_bottom;
		
		temp_style.margin.left = 0;
		temp_style.margin.right = 0;
		temp_style.margin.top = 0;
		temp_style.margin.bottom = 0;
		
		temp_style.overflow.left = 0;
		temp_style.overflow.right = 0;
		temp_style.overflow.top = 0;
		temp_style.overflow.bottom = 0;
		
		temp_style.padding.left = 6;
		temp_style.padding.right = 6;
		temp_style.padding.top = 3;
		temp_style.padding.bottom = 3;
		
		// Every sub-state gets the same texture and text colour, so the look depends only on which
		// of the four styles Update selects.
		temp_style.onNormal.background = state_texture;
		temp_style.onHover.background = state_texture;
		temp_style.onActive.background = state_texture;
		temp_style.normal.background = state_texture;
		temp_style.hover.background = state_texture;
		temp_style.active.background = state_texture;
		
		temp_style.onNormal.textColor = state_color;
		temp_style.onHover.textColor = state_color;
		temp_style.onActive.textColor = state_color;
		temp_style.normal.textColor = state_color;
		temp_style.hover.textColor = state_color;
		temp_style.active.textColor = state_color;
		
		return temp_style;
		}
	
	// Use this for initialization
	void Start () {
		base.Start();
		
		if(ui_skin != null)
			basic_button_style = ui_skin.GetStyle("button");
		else
			Debug.Log("FairyWarning: no ui_skin present on instance of CircleButtonStyle");
		
		// With fixed_size, the rect can be larger than the texture but never smaller. Without it,
		// the rect is exactly the texture size.
		if(fixed_size){
			if(ui_rect.width < tx_button_onnormal.width)
				ui_rect.width = tx_button_onnormal.width;
			if(ui_rect.height < tx_button_onnormal.height)
				ui_rect.height = tx_button_onnormal.height;
			}
		else{
			ui_rect.width = tx_button_onnormal.width;
			ui_rect.height = tx_button_onnormal.height;
			}
		
		CalculateStyleBorders();
			
		gs_button_onnormal = CreateTempStyle(tx_button_onnormal, color_onnormal);
		if(gs_button_onnormal == null)
					Debug.Log("onnormal style null");
		
		gs_button_onhover = CreateTempStyle(tx_button_onhover, color_onhover);
		if(gs_button_onhover == null)
					Debug.Log("onhover style null");
		
		gs_button_onactive = CreateTempStyle(tx_button_onactive, color_onactive);
		if(gs_button_onactive == null)
					Debug.Log("onactive style null");
		
		gs_button_disable = CreateTempStyle(tx_button_disable, color_disable);
		if(gs_button_disable == null)
					Debug.Log("ondisable style null");
		
		// The hit test reuses the style border widths so the texture sampling matches how the
		// style stretches. middle_pixel_position is the single middle column.
		gs_button = gs_button_onnormal;
		tx_button = tx_button_onnormal;
		left_button_part_width = gs_button_onnormal.border.left;
		right_button_part_width = gs_button_onnormal.border.right;
		middle_pixel_position = left_button_part_width;
		}
	
	public bool CircleButtonOnGUI()
	{
		ButtonOnGUI(gs_button);
		
		// pressed only reflects the style chosen by the last Update; a hidden button is never
		// pressed.
		if(Visible && gs_button == gs_button_onactive)
			pressed = true;
		else
			pressed = false;
		
		return pressed;
		}
	
	private float mouse_x;
	private float mouse_y;
	
	// Variables for circle detector
	private Color cTemp;
	private Texture2D tx_button;
	private int left_button_part_width;
	private int right_button_part_width;
	private int middle_pixel_position;
	private int pick_x;
	private int pick_y;
	
	public bool fixed_size;
	
	// Update is called once per frame
	void Update () {
		
		base.Update();
		
		// A disabled button shows the disable style and skips hit testing, leaving the last hover
		// or active state unused.
		if(!Enable){
			gs_button = gs_button_disable;
			
			return;
			}
		
		mouse_x = Input.mousePosition.x;
		mouse_y = Input.mousePosition.y;
		
		// x is measured from the rect's left edge.
		v2LocalClick.x = mouse_x - ui_rect.x;
		// Texture rows count from the bottom, as Input.mousePosition does, while the GUI rect counts
		// from the top of the screen; this y is measured up from the rect's bottom edge.
		v2LocalClick.y = mouse_y - Screen.height + ui_rect.y + ui_rect.height;
		
		// Contains needs GUI coordinates, so mouse y is flipped to count from the top.
		Vector3 v3ClickPos = new Vector3(mouse_x, Screen.height - mouse_y);
		if(ui_rect.Contains(v3ClickPos)){
			
			pick_x = (int)v2LocalClick.x;
			pick_y = (int)v2LocalClick.y;
			
			// Columns in the right border are shifted back onto the texture's right border columns,
			// which follow the one middle column, before sampling.
			if(pick_x >= ui_rect.width - right_button_part_width)
				pick_x = (int)(pick_x - ui_rect.width + right_button_part_width + left_button_part_width + 1);
				
				else if(pick_x > left_button_part_width - 1 && pick_x < ui_rect.width - right_button_part_width)
					pick_x = middle_pixel_position;
				
				// Example: ui_rect width 200 with a 64-wide texture (left 32, right 31). A pick_x
				// of 180 is at or beyond 169, so it maps to 180 - 200 + 31 + 32 + 1 = 44. A pick_x
				// of 100 maps to middle column 32.
				cTemp = tx_button.GetPixel(pick_x, pick_y);
				
				// Pixels with alpha of 0.2 or less count as outside the button, which is what
				// makes the clickable area round. Holding the left mouse button gives active, and
				// otherwise hover.
				if(cTemp.a > 0.2f){
					if(Input.GetMouseButton(0))
						gs_button = gs_button_onactive;
					else
						gs_button = gs_button_onhover;
					}
				
				else
					gs_button = gs_button_onnormal;

				
				}
		else
			gs_button = gs_button_onnormal;
		}
}
