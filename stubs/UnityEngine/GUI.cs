// Stand-in for the Unity engine (not Unity's code): the immediate-mode GUI. OnGUI runs once for
// each input event and once to paint; every control painted is recorded with its kind, its screen
// rect (after GUI.matrix), its text and style, and answers the clicks, keys and text queued.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>One control drawn in the last frame.</summary>
	public class GuiRecord
	{
		public string kind;
		public Rect rect;
		public string text;
		public string style;
		public Color color;
		public bool enabled;

		public override string ToString()
		{
			return string.Format("{0} [{1:F0},{2:F0},{3:F0},{4:F0}] \"{5}\"{6}{7}{8}", kind, rect.x, rect.y, rect.width, rect.height, text,
				string.IsNullOrEmpty(style) ? "" : " style=" + style, color.a < 1f ? string.Format(" alpha={0:F2}", color.a) : "", enabled ? "" : " disabled");
		}
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

	public sealed partial class Event
	{
		public EventType type;
		public Vector2 mousePosition;
		public int button;
		public KeyCode keyCode;
		internal string text;

		public static Event current { get; internal set; }

		public void Use() { type = EventType.Used; }
	}

	public static partial class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin default_skin;
		static GUISkin current_skin;
		static List<Event> pending = new List<Event>();
		static Dictionary<MonoBehaviour, int> depths = new Dictionary<MonoBehaviour, int>();
		static List<GuiRecord> recording = new List<GuiRecord>();
		static string current_owner;
		static Vector2 mouse_down_at = new Vector2(-1f, -1f);
		static string keyboard_focus;
		static string next_control_name;
		static int text_field_counter;
		internal static string focus_request;

		/// <summary>What the GUI drew in the last frame.</summary>
		public static List<GuiRecord> drawn = new List<GuiRecord>();

		public static GUISkin skin
		{
			get { return current_skin ?? (current_skin = DefaultSkin); }
			set { current_skin = value ?? DefaultSkin; }
		}

		internal static GUISkin DefaultSkin
		{
			get { return default_skin ?? (default_skin = new GUISkin { name = "default" }); }
		}

		public static Color color = Color.white;
		public static bool enabled = true;
		public static bool changed;
		public static int depth;
		internal static Matrix4x4 matrix = Matrix4x4.identity;

		internal static void Reset()
		{
			pending.Clear();
			depths.Clear();
			drawn = new List<GuiRecord>();
			keyboard_focus = null;
			focus_request = null;
			mouse_down_at = new Vector2(-1f, -1f);
		}

		internal static void QueueMouse(int button, bool down)
		{
			pending.Add(new Event { type = down ? EventType.MouseDown : EventType.MouseUp, button = button });
		}

		internal static void QueueKey(KeyCode key)
		{
			pending.Add(new Event { type = EventType.KeyDown, keyCode = key });
		}

		internal static void QueueText(string text)
		{
			pending.Add(new Event { type = EventType.KeyDown, text = text });
		}

		static Vector2 GuiMouse()
		{
			Vector3 m = Input.mousePosition;
			return new Vector2(m.x, Screen.height - m.y);
		}

		/// <summary>Runs the OnGUI of every script: once for each queued event, topmost first, then to lay out and to paint.</summary>
		internal static void RunFrame(List<MonoBehaviour> behaviours)
		{
			List<Event> events = new List<Event>(pending);
			pending.Clear();
			foreach (Event e in events)
			{
				e.mousePosition = GuiMouse();
				if (e.type == EventType.MouseDown)
				{
					mouse_down_at = e.mousePosition;
					keyboard_focus = null;
				}
				foreach (MonoBehaviour mb in behaviours.OrderBy(b => Depth(b)).ToArray())
				{
					if (mb.destroyed || !mb.enabled || !mb.gameObject.active)
						continue;
					CallOnGui(mb, e);
					if (e.type == EventType.Used)
						break;
				}
			}
			// A single Layout pass runs after all the queued input events. Unity instead sends a
			// Layout event ahead of every other event it delivers to OnGUI.
			Event layout = new Event { type = EventType.Layout, mousePosition = GuiMouse() };
			foreach (MonoBehaviour mb in behaviours.OrderBy(b => Depth(b)).ToArray())
				if (!mb.destroyed && mb.enabled && mb.gameObject.active)
					CallOnGui(mb, layout);
			recording = new List<GuiRecord>();
			Event paint = new Event { type = EventType.Repaint, mousePosition = GuiMouse() };
			foreach (MonoBehaviour mb in behaviours.OrderByDescending(b => Depth(b)).ToArray())
				if (!mb.destroyed && mb.enabled && mb.gameObject.active)
					CallOnGui(mb, paint);
			drawn = recording;
			Event.current = null;
		}

		static int Depth(MonoBehaviour mb)
		{
			int d;
			return depths.TryGetValue(mb, out d) ? d : 0;
		}

		static void CallOnGui(MonoBehaviour mb, Event e)
		{
			Event.current = e;
			matrix = Matrix4x4.identity;
			color = Color.white;
			enabled = true;
			changed = false;
			depth = 0;
			current_skin = null;
			current_owner = mb.GetType().Name;
			text_field_counter = 0;
			GUILayout.BeginFrame();
			Messages.Call(mb, "OnGUI");
			depths[mb] = depth;
		}

		static bool Painting { get { return Event.current != null && Event.current.type == EventType.Repaint; } }

		/// <summary>The rect on the screen, after GUI.matrix.</summary>
		internal static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0f));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0f));
			return new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}

		static bool Inside(Rect r, Vector2 screen_point)
		{
			return ToScreen(r).Contains(screen_point);
		}

		internal static void Record(string kind, Rect r, string text, GUIStyle style)
		{
			if (!Painting)
				return;
			recording.Add(new GuiRecord
			{
				kind = kind,
				rect = ToScreen(r),
				text = text ?? "",
				style = style == null ? null : style.name,
				color = color,
				enabled = enabled
			});
		}

		static string ContentText(GUIContent c)
		{
			if (c == null)
				return "";
			if (!string.IsNullOrEmpty(c.text))
				return c.text;
			return c.image != null ? "<" + c.image.name + ">" : "";
		}

		static string TextureText(Texture t)
		{
			return t == null ? "<none>" : "<" + t.name + ">";
		}

		// ---- labels and pictures ----

		public static void Label(Rect r, string text) { Record("Label", r, text, skin.label); }
		public static void Label(Rect r, string text, GUIStyle style) { Record("Label", r, text, style); }
		public static void Label(Rect r, Texture image) { Record("Label", r, TextureText(image), skin.label); }
		public static void Label(Rect r, Texture image, GUIStyle style) { Record("Label", r, TextureText(image), style); }
		public static void Label(Rect r, GUIContent content, GUIStyle style) { Record("Label", r, ContentText(content), style); }

		public static void Box(Rect r, string text, GUIStyle style) { Record("Box", r, text, style); }
		public static void Box(Rect r, Texture image) { Record("Box", r, TextureText(image), skin.box); }

		public static void DrawTexture(Rect r, Texture image) { Record("Texture", r, TextureText(image), null); }

		// ---- controls that answer input ----

		/// <summary>True for the mouse-up of a click that went down and up inside the control.</summary>
		internal static bool Clicked(Rect r)
		{
			Event e = Event.current;
			if (e == null || !enabled || e.type != EventType.MouseUp || e.button != 0)
				return false;
			if (Inside(r, e.mousePosition) && Inside(r, mouse_down_at))
			{
				e.Use();
				changed = true;
				return true;
			}
			return false;
		}

		internal static bool PressedNow(Rect r)
		{
			Event e = Event.current;
			if (e == null || !enabled || e.type != EventType.MouseDown || e.button != 0 || !Inside(r, e.mousePosition))
				return false;
			e.Use();
			return true;
		}

		public static bool Button(Rect r, string text) { return Button(r, text, skin.button); }
		public static bool Button(Rect r, GUIContent content) { return Button(r, ContentText(content), skin.button); }
		public static bool Button(Rect r, GUIContent content, GUIStyle style) { return Button(r, ContentText(content), style); }

		public static bool Button(Rect r, string text, GUIStyle style)
		{
			Record("Button", r, text, style);
			return Clicked(r);
		}

		internal static bool RepeatButton(Rect r, string text, GUIStyle style)
		{
			Record("RepeatButton", r, text, style);
			// This returns true only on the event in which the left button goes down inside the
			// rect. Unity's RepeatButton keeps returning true every frame while the button is
			// held.
			return PressedNow(r);
		}

		public static bool Toggle(Rect r, bool value, string text) { return Toggle(r, value, text, skin.toggle); }

		internal static bool Toggle(Rect r, bool value, string text, GUIStyle style)
		{
			Record(value ? "Toggle(on)" : "Toggle(off)", r, text, style);
			return Clicked(r) ? !value : value;
		}

		/// <summary>A press inside the slider moves the value to the point pressed.</summary>
		public static float HorizontalSlider(Rect r, float value, float left, float right)
		{
			Record("Slider", r, value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture), skin.horizontalSlider);
			Event e = Event.current;
			// Only a left press sets the value here, and dragging the thumb afterwards is not
			// followed, unlike Unity's slider.
			if (e != null && enabled && e.type == EventType.MouseDown && e.button == 0 && Inside(r, e.mousePosition))
			{
				Rect s = ToScreen(r);
				float t = s.width <= 0f ? 0f : Mathf.Clamp01((e.mousePosition.x - s.x) / s.width);
				e.Use();
				changed = true;
				return left + (right - left) * t;
			}
			return value;
		}

		/// <summary>The focused field (clicked, named by FocusControl, or else the first drawn) takes the typed text; Backspace removes a letter.</summary>
		internal static string TextField(Rect r, string text, int max_length, GUIStyle style)
		{
			text = text ?? "";
			string key = next_control_name ?? (current_owner + "#textfield" + text_field_counter);
			next_control_name = null;
			text_field_counter++;
			if (focus_request != null && key == focus_request)
			{
				keyboard_focus = key;
				focus_request = null;
			}
			Record("TextField", r, text, style);
			Event e = Event.current;
			if (e == null || !enabled)
				return text;
			if (e.type == EventType.MouseDown && Inside(r, e.mousePosition))
			{
				keyboard_focus = key;
				e.Use();
			}
			else if (e.type == EventType.KeyDown && (keyboard_focus == key || keyboard_focus == null))
			{
				keyboard_focus = key;
				if (e.text != null)
					text += e.text;
				else if (e.keyCode == KeyCode.Backspace && text.Length > 0)
					text = text.Substring(0, text.Length - 1);
				else
					return text;
				if (max_length >= 0 && text.Length > max_length)
					text = text.Substring(0, max_length);
				changed = true;
				e.Use();
			}
			return text;
		}

		public static void SetNextControlName(string name) { next_control_name = name; }

		public static void FocusControl(string name)
		{
			focus_request = name;
			keyboard_focus = name;
		}

		/// <summary>
		/// These are empty bodies, so no window order is kept. Unity focuses the window, or raises
		/// it above the others.
		/// </summary>
		public static void FocusWindow(int id) { }
		public static void BringWindowToFront(int id) { }

		internal static Rect Window(int id, Rect r, WindowFunction func, string text, GUIStyle style)
		{
			Record("Window", r, text, style);
			GUILayout.BeginWindowArea(r, style);
			Matrix4x4 saved = matrix;
			matrix = matrix * Matrix4x4.TRS(new Vector3(r.x, r.y, 0f), Quaternion.identity, Vector3.one);
			try
			{
				// The window function runs at once, among the caller's own controls, and the rect
				// comes back as given. Unity runs window functions after the rest of the GUI and
				// returns the rect as moved, for example by GUI.DragWindow.
				func(id);
			}
			finally
			{
				matrix = saved;
				GUILayout.EndWindowArea();
			}
			return r;
		}

		public static void BeginGroup(Rect r)
		{
			GUILayout.PushMatrix(matrix);
			matrix = matrix * Matrix4x4.TRS(new Vector3(r.x, r.y, 0f), Quaternion.identity, Vector3.one);
		}

		public static void EndGroup() { matrix = GUILayout.PopMatrix(); }
	}

	public static partial class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot)
		{
			GUI.matrix = Matrix4x4.TRS(new Vector3(pivot.x, pivot.y, 0f), Quaternion.identity, new Vector3(scale.x, scale.y, 1f))
				* Matrix4x4.TRS(new Vector3(-pivot.x, -pivot.y, 0f), Quaternion.identity, Vector3.one) * GUI.matrix;
		}

	}

	public partial class GUIContent
	{
		internal string text = "";
		internal Texture image;

		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public partial class RectOffset
	{
		public int left, right, top, bottom;

		internal RectOffset() { }
		internal RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

		internal int horizontal { get { return left + right; } }
		internal int vertical { get { return top + bottom; } }
	}

	public partial class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public partial class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState();
		public RectOffset border = new RectOffset(), margin = new RectOffset(4, 4, 4, 4), padding = new RectOffset(2, 2, 2, 2), overflow = new RectOffset();
		internal int fontSize;
		public bool wordWrap;
		internal float fixedWidth, fixedHeight;
		internal bool stretchWidth = true;
		internal float lineHeight { get { return fontSize > 0 ? fontSize * 1.2f : 16f; } }

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active);
			onNormal = Copy(other.onNormal); onHover = Copy(other.onHover); onActive = Copy(other.onActive);
			border = Copy(other.border); margin = Copy(other.margin); padding = Copy(other.padding); overflow = Copy(other.overflow);
			fontSize = other.fontSize; wordWrap = other.wordWrap; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth;
		}

		static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { textColor = s.textColor, background = s.background }; }
		static RectOffset Copy(RectOffset o) { return new RectOffset(o.left, o.right, o.top, o.bottom); }

		internal static GUIStyle none { get { return new GUIStyle { name = "none" }; } }

		public static implicit operator GUIStyle(string style_name)
		{
			return GUI.skin.GetStyle(style_name);
		}

		/// <summary>The size of the content: a character is half the line height wide.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content == null ? "" : content.text ?? "";
			// Width and height come from a fixed rule rather than from the font's glyphs as in
			// Unity. With fontSize 0 a line is 16 high, so 10 characters with the default padding
			// of 2 on each side give 10 * 16 * 0.5 + 4 = 84 wide and 16 + 4 = 20 high.
			float w = fixedWidth > 0f ? fixedWidth : text.Length * lineHeight * 0.5f + padding.horizontal;
			float h = fixedHeight > 0f ? fixedHeight : lineHeight + padding.vertical;
			if (content != null && content.image != null && string.IsNullOrEmpty(text))
			{
				w = fixedWidth > 0f ? fixedWidth : content.image.width + padding.horizontal;
				h = fixedHeight > 0f ? fixedHeight : content.image.height + padding.vertical;
			}
			return new Vector2(w, h);
		}

		public override string ToString() { return name; }
	}

	public sealed partial class GUISkin : ScriptableObject
	{
		internal GUIStyle box = new GUIStyle { name = "box" };
		internal GUIStyle label = new GUIStyle { name = "label" };
		internal GUIStyle textField = new GUIStyle { name = "textfield" };
		internal GUIStyle button = new GUIStyle { name = "button" };
		internal GUIStyle toggle = new GUIStyle { name = "toggle" };
		internal GUIStyle window = new GUIStyle { name = "window" };
		internal GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
		public GUIStyle[] customStyles = new GUIStyle[0];
		static HashSet<string> reported = new HashSet<string>();

		IEnumerable<GUIStyle> All()
		{
			return new GUIStyle[] { box, label, textField, button, toggle, window, horizontalSlider }.Concat(customStyles);
		}

		internal GUIStyle FindStyle(string style_name)
		{
			foreach (GUIStyle s in All())
				if (s != null && string.Equals(s.name, style_name, StringComparison.OrdinalIgnoreCase))
					return s;
			return null;
		}

		/// <summary>The style of that name; a missing one is reported once and drawn plain.</summary>
		public GUIStyle GetStyle(string style_name)
		{
			GUIStyle s = FindStyle(style_name);
			if (s != null)
				return s;
			if (reported.Add(name + "/" + style_name))
				Debug.LogError("Unable to find style '" + style_name + "' in skin '" + name + "'");
			return new GUIStyle { name = style_name };
		}
	}
}
