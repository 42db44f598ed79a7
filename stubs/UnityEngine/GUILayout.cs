// Stand-in for the Unity engine (not Unity's code): automatic GUI layout. Controls are placed one
// after another in their group (down a vertical group, across a horizontal one) in a single pass.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GUILayoutOption
	{
		internal string kind;
		internal float value;
		internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
	}

	public static partial class GUILayoutUtility
	{
		internal static Rect last_rect;

		public static Rect GetLastRect() { return last_rect; }
	}

	public static partial class GUILayout
	{
		class Group
		{
			public Rect area;
			public bool horizontal;
			public float cursor;
			public float extent;
			public Vector2 scroll;
		}

		static Stack<Group> groups = new Stack<Group>();
		static Stack<Matrix4x4> matrices = new Stack<Matrix4x4>();
		const float spacing = 4f;

		internal static void BeginFrame()
		{
			groups.Clear();
			matrices.Clear();
			groups.Push(new Group { area = new Rect(0f, 0f, Screen.width, Screen.height) });
		}

		internal static void PushMatrix(Matrix4x4 m) { matrices.Push(m); }
		internal static Matrix4x4 PopMatrix() { return matrices.Count > 0 ? matrices.Pop() : Matrix4x4.identity; }

		static Group Top { get { if (groups.Count == 0) BeginFrame(); return groups.Peek(); } }

		static float Option(GUILayoutOption[] options, string kind, float fallback)
		{
			if (options != null)
				foreach (GUILayoutOption o in options)
					if (o.kind == kind)
						return o.value;
			return fallback;
		}

		/// <summary>Places a control of the given natural size in the current group.</summary>
		internal static Rect Place(float width, float height, GUIStyle style, GUILayoutOption[] options)
		{
			Group g = Top;
			bool stretch = style == null || style.stretchWidth;
			float w = Option(options, "width", -1f);
			if (w < 0f)
				w = !g.horizontal && stretch ? g.area.width : width;
			w = Math.Max(w, Option(options, "minwidth", 0f));
			float h = Option(options, "height", -1f);
			if (h < 0f)
				h = height;
			h = Math.Max(h, Option(options, "minheight", 0f));
			Rect r;
			if (g.horizontal)
			{
				r = new Rect(g.area.x + g.cursor - g.scroll.x, g.area.y - g.scroll.y, w, h);
				g.cursor += w + spacing;
				g.extent = Math.Max(g.extent, h);
			}
			else
			{
				r = new Rect(g.area.x - g.scroll.x, g.area.y + g.cursor - g.scroll.y, w, h);
				g.cursor += h + spacing;
				g.extent = Math.Max(g.extent, w);
			}
			GUILayoutUtility.last_rect = r;
			return r;
		}

		static Rect PlaceContent(GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			Vector2 size = style.CalcSize(content);
			return Place(size.x, size.y, style, options);
		}

		static void BeginGroup(bool horizontal, GUILayoutOption[] options)
		{
			Group parent = Top;
			float w = Option(options, "width", parent.horizontal ? 0f : parent.area.width);
			float h = Option(options, "height", 0f);
			Rect area = parent.horizontal
				? new Rect(parent.area.x + parent.cursor - parent.scroll.x, parent.area.y - parent.scroll.y, w, parent.area.height)
				: new Rect(parent.area.x - parent.scroll.x, parent.area.y + parent.cursor - parent.scroll.y, w, h);
			groups.Push(new Group { area = area, horizontal = horizontal });
		}

		static void EndGroup()
		{
			if (groups.Count <= 1)
				return;
			Group g = groups.Pop();
			Group parent = Top;
			float along = g.horizontal ? g.extent : g.cursor;
			float across = g.horizontal ? g.cursor : g.extent;
			if (parent.horizontal)
			{
				float w = Math.Max(g.area.width, across);
				parent.cursor += w + spacing;
				parent.extent = Math.Max(parent.extent, along);
			}
			else
			{
				float h = Math.Max(g.area.height, g.horizontal ? g.extent : g.cursor);
				parent.cursor += h + spacing;
				parent.extent = Math.Max(parent.extent, g.horizontal ? g.cursor : g.extent);
			}
		}

		internal static void BeginWindowArea(Rect r, GUIStyle style)
		{
			RectOffset p = style == null ? new RectOffset() : style.padding;
			groups.Push(new Group { area = new Rect(p.left + 6f, 20f + p.top, r.width - p.horizontal - 12f, r.height - 20f - p.vertical) });
		}

		internal static void EndWindowArea()
		{
			if (groups.Count > 1)
				groups.Pop();
		}

		public static GUILayoutOption Width(float w) { return new GUILayoutOption("width", w); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption("height", h); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption("minwidth", w); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption("minheight", h); }
		/// <summary>Takes no room: a single-pass layout can't know what is left over.</summary>
		public static void FlexibleSpace() { }

		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginGroup(true, options); }
		/// <summary>
		/// The style is ignored, so no background is drawn for the group, unlike Unity, which draws
		/// the group with that style.
		/// </summary>
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { BeginGroup(true, options); }
		public static void EndHorizontal() { EndGroup(); }
		public static void BeginVertical(params GUILayoutOption[] options) { BeginGroup(false, options); }
		public static void EndVertical() { EndGroup(); }

		public static void BeginArea(Rect r) { BeginArea(r, "", GUIStyle.none); }

		public static void BeginArea(Rect r, string text, GUIStyle style)
		{
			if (!string.IsNullOrEmpty(text) || (style != null && style.name != "none"))
				GUI.Record("Area", r, text, style);
			groups.Push(new Group { area = r });
		}

		public static void EndArea()
		{
			if (groups.Count > 1)
				groups.Pop();
		}

		public static Vector2 BeginScrollView(Vector2 scroll_position, params GUILayoutOption[] options)
		{
			return BeginScrollView(scroll_position, false, false, options);
		}

		/// <summary>
		/// No scroll bars are drawn, the two flags are ignored, and the position comes back
		/// unchanged. Unity clips the content to the view and returns the position as the user
		/// scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scroll_position, bool always_horizontal, bool always_vertical, params GUILayoutOption[] options)
		{
			BeginGroup(false, options);
			Top.scroll = scroll_position;
			return scroll_position;
		}

		public static void EndScrollView() { EndGroup(); }

		/// <summary>
		/// The layout options are ignored and the window keeps the given rect. Unity's
		/// GUILayout.Window sizes the window to fit its content within those options.
		/// </summary>
		public static Rect Window(int id, Rect r, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			return GUI.Window(id, r, func, text, GUI.skin.window);
		}

		public static Rect Window(int id, Rect r, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Window(id, r, func, text, style);
		}

		public static void Label(string text, params GUILayoutOption[] options) { Label(text, GUI.skin.label, options); }
		public static void Label(Texture image, params GUILayoutOption[] options) { Label(image, GUI.skin.label, options); }

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Label(PlaceContent(new GUIContent(text), style, options), text, style);
		}

		internal static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Label(PlaceContent(new GUIContent(image), style, options), image, style);
		}

		public static void Box(string text, params GUILayoutOption[] options) { Box(text, GUI.skin.box, options); }

		internal static void Box(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Box(PlaceContent(new GUIContent(text), style, options), text, style);
		}

		public static bool Button(string text, params GUILayoutOption[] options) { return Button(text, GUI.skin.button, options); }

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Button(PlaceContent(new GUIContent(text), style, options), text, style);
		}

		public static bool RepeatButton(string text, params GUILayoutOption[] options) { return RepeatButton(text, GUI.skin.button, options); }

		internal static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.RepeatButton(PlaceContent(new GUIContent(text), style, options), text, style);
		}

		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			Vector2 size = style.CalcSize(new GUIContent(text));
			return GUI.Toggle(Place(size.x + 20f, size.y, style, options), value, text, style);
		}

		public static string TextField(string text, params GUILayoutOption[] options) { return TextField(text, -1, GUI.skin.textField, options); }

		internal static string TextField(string text, int max_length, GUIStyle style, params GUILayoutOption[] options)
		{
			Vector2 size = style.CalcSize(new GUIContent(text ?? ""));
			return GUI.TextField(Place(Math.Max(size.x, 100f), size.y, style, options), text, max_length, style);
		}
	}
}
