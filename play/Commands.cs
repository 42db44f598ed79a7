// The console's commands: each one drives the engine stand-in as a player or a scene designer would.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The console's command set. Run splits off the first word and Execute dispatches it. Most input
/// commands queue input and then call Feed, so the frames that consume the input run before the
/// next line is read.
/// </summary>
public class Commands
{
	/// <summary>
	/// Receives every reply and error message; the engine's own reports go to Engine.Output
	/// instead.
	/// </summary>
	readonly TextWriter output;

	public Commands(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>
	/// Parses with the invariant culture, so "0.5" means one half whatever the machine's locale. A
	/// bad number throws FormatException, which Run reports.
	/// </summary>
	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>Runs frames until the queued input has been fed, and one more so that the release is seen.</summary>
	static void Feed()
	{
		// Stops as soon as a quit is requested, so input that quits ends the feed instead of
		// running further frames.
		while (Input.HasQueuedInput && !Engine.quit_requested)
			Engine.Frame();
		if (!Engine.quit_requested)
			Engine.Frame();
	}

	public void Run(string line)
	{
		// Splits into at most two parts, the command word and the rest as typed, so "type hello
		// world" keeps its inner spaces.
		string[] words = line.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines beginning with # do nothing, so a script can carry comments.
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		string rest = words.Length > 1 ? words[1].Trim() : "";
		try
		{
			// Any exception is printed with the command name, and the console goes on with the
			// next line. This covers a missing argument (IndexOutOfRangeException from args) and a
			// bad number.
			Execute(words[0], rest);
		}
		catch (Exception e)
		{
			output.WriteLine("[console] " + words[0] + ": " + e.Message);
		}
	}

	void Execute(string command, string rest)
	{
		// args is the rest split on spaces, for commands that take several words; commands that
		// take a name or a text use rest whole.
		string[] args = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (command)
		{
			case "frames":
				Engine.Frames(int.Parse(args[0]));
				break;
			case "seconds":
				// Seconds become whole frames at the fixed step, rounded to the nearest frame. For
				// example, with a step of 0.02, "seconds 1.5" runs 75 frames.
				Engine.Frames((int)Math.Round(Number(args[0]) / Time.step));
				break;
			case "mouse":
				Input.SetMousePosition(Number(args[0]), Number(args[1]));
				Feed();
				break;
			case "click":
			case "rclick":
				// Both share Click; button 0 is the left button and 1 the right.
				Click(rest, command == "click" ? 0 : 1);
				break;
			case "key":
				Input.QueueKey(Input.KeyFromName(rest));
				Feed();
				break;
			case "type":
				Input.QueueText(rest);
				Feed();
				break;
			case "press":
				Press(rest);
				break;
			case "gui":
				// Prints the records that GUI.drawn holds, one per line.
				foreach (GuiRecord r in GUI.drawn)
					output.WriteLine(r);
				break;
			case "objects":
				Objects(rest);
				break;
			case "prefs":
				foreach (var p in PlayerPrefs.All())
					output.WriteLine(p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
				break;
			case "load":
				Application.LoadLevel(rest);
				// One frame runs so that a load the engine handles at the end of a frame has
				// happened before the next command.
				Engine.Frame();
				break;
			case "add":
				Add(args[0], args[1]);
				break;
			case "set":
				// Everything after the third word is the value, rejoined with single spaces. For
				// example, "set Player Mover speed 2" gives object Player, component Mover, field
				// speed and value "2"; a vector value may be "1 2 3".
				Set(args[0], args[1], args[2], string.Join(" ", args.Skip(3).ToArray()));
				break;
			case "quit":
				Application.Quit();
				// The frame lets the engine send OnApplicationQuit and save the player prefs at
				// its end.
				Engine.Frame();
				break;
			default:
				output.WriteLine("[console] unknown command " + command);
				break;
		}
	}

	/// <summary>The object of that name in the scene, inactive ones included.</summary>
	public static GameObject FindObject(string name)
	{
		// GameObject.Find is tried first. The scan below also reaches inactive objects; with
		// duplicate names it gives the first in scene order.
		GameObject go = GameObject.Find(name);
		if (go != null)
			return go;
		return Engine.SceneObjects().FirstOrDefault(o => o.name == name);
	}

	/// <summary>The object's point on the screen: the middle of its collider, else its position.</summary>
	public static Vector3 ScreenPointOf(GameObject go)
	{
		Vector3 world = go.collider != null ? go.collider.bounds.center : go.transform.position;
		Camera cam = Camera.main;
		// Without a main camera the point is (0, 0, 0), so a click by name lands at the screen's
		// lower left corner.
		return cam == null ? Vector3.zero : cam.WorldToScreenPoint(world);
	}

	void Click(string target, int button)
	{
		string[] args = target.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float x, y;
		// Exactly two numbers mean a screen point. Any other text is an object name looked up
		// whole, so "click Start Button" finds an object called "Start Button".
		if (args.Length == 2 && float.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			&& float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			Input.QueueClick(x, y, button);
		}
		else
		{
			GameObject go = FindObject(target);
			if (go == null)
			{
				output.WriteLine("[console] no object named " + target);
				return;
			}
			Vector3 p = ScreenPointOf(go);
			// The point is printed rounded to whole pixels, so a script's log shows where the
			// click went.
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "[console] click {0} at {1:F0} {2:F0}", target, p.x, p.y));
			Input.QueueClick(p.x, p.y, button);
		}
		Feed();
	}

	/// <summary>Clicks the middle of the GUI control drawn last frame with that text (the topmost one).</summary>
	public static bool Press(string text, TextWriter output)
	{
		// Clickable controls win over labels, boxes, textures and windows with the same text; only
		// when none matches does any record with that text count. LastOrDefault takes the last one
		// drawn.
		GuiRecord r = GUI.drawn.LastOrDefault(c => c.text == text && c.kind != "Label" && c.kind != "Box" && c.kind != "Texture" && c.kind != "Window");
		if (r == null)
			r = GUI.drawn.LastOrDefault(c => c.text == text);
		if (r == null)
		{
			output.WriteLine("[console] no control with the text " + text);
			return false;
		}
		// GUI rects measure y downward from the top, while input positions measure it upward from
		// the bottom, so the centre's y is flipped. For example, a control at y 100 that is 40
		// high, on a 600-pixel screen, is clicked at y 600 - 120 = 480.
		Input.QueueClick(r.rect.x + r.rect.width / 2f, Screen.height - (r.rect.y + r.rect.height / 2f), 0);
		Feed();
		return true;
	}

	/// <summary>
	/// The console's own form writes failures to its output. The static form lets other callers
	/// pass their own writer and learn whether a control was found.
	/// </summary>
	void Press(string text) { Press(text, output); }

	void Objects(string name)
	{
		if (name != "")
		{
			GameObject go = FindObject(name);
			if (go == null)
			{
				output.WriteLine("[console] no object named " + name);
				return;
			}
			Describe(go, true, "");
			return;
		}
		// With no name the whole scene is printed as trees from each root object. Children are
		// reached only through their parents, so each object appears once.
		foreach (GameObject go in Engine.SceneObjects().Where(o => o.transform.parent == null))
			Tree(go, "");
	}

	void Tree(GameObject go, string indent)
	{
		Describe(go, false, indent);
		foreach (Transform child in go.transform)
			Tree(child.gameObject, indent + "  ");
	}

	void Describe(GameObject go, bool fields, string indent)
	{
		Vector3 p = go.transform.position;
		// One line per object: the name, an (inactive) mark, the tag unless it is Untagged, the
		// world position and the type names of every component but the Transform.
		output.WriteLine(indent + go.name + (go.active ? "" : " (inactive)") + (go.tag != "Untagged" ? " tag=" + go.tag : "")
			+ " pos=" + p + " [" + string.Join(", ", go.GetComponents(typeof(Component)).Where(c => !(c is Transform)).Select(c => c.GetType().Name).ToArray()) + "]");
		if (!fields)
			return;
		foreach (Component c in go.GetComponents(typeof(Component)))
		{
			if (c is Transform)
				continue;
			output.WriteLine(indent + "  " + c.GetType().Name + ":");
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Fields inherited from a class in the engine's assembly are skipped. Fields that
				// a script declares, or that a component type declares itself, are listed.
				if (f.DeclaringType.Assembly == typeof(GameObject).Assembly && f.DeclaringType != c.GetType())
					continue;
				object v = f.GetValue(c);
				// Only simple values are printed; references, lists and other objects are left
				// out. A null prints as an empty value.
				if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Vector3 || v is Vector2 || v is Color || v is Rect)
					output.WriteLine(indent + "    " + f.Name + " = " + Convert.ToString(v, CultureInfo.InvariantCulture));
			}
		}
	}

	void Add(string name, string component)
	{
		// A name that matches no object first makes a new empty object of that name. The reply
		// names the component as missing when AddComponent gives null.
		GameObject go = FindObject(name) ?? new GameObject(name);
		Component c = go.AddComponent(component);
		output.WriteLine(c == null ? "[console] no component " + component : "[console] added " + component + " to " + name);
	}

	/// <summary>A text read as a value of the type: a number, text, bool, enum, vector, colour or object.</summary>
	public static object Value(Type ft, string value)
	{
		// Vectors and colours as "x y z" and "r g b a".
		float[] n = ft == typeof(Vector3) || ft == typeof(Color) ? value.Split(new char[] { ' ', ',', '(', ')' }, StringSplitOptions.RemoveEmptyEntries).Select(Number).ToArray() : null;
		// Enum names match ignoring case. Commas and brackets also separate numbers, so "(1, 2,
		// 3)" reads as a vector, and a colour with three numbers gets alpha 1. Engine objects go
		// to Reference. Anything else goes through Convert.ChangeType, so "true" fills a bool and
		// "3" an int; a type it cannot convert throws, and the console prints the message.
		return ft.IsEnum ? Enum.Parse(ft, value, true)
			: ft == typeof(Vector3) ? new Vector3(n[0], n[1], n[2]) : ft == typeof(Color) ? (object)new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f)
			: typeof(UnityEngine.Object).IsAssignableFrom(ft) ? Reference(ft, value) : Convert.ChangeType(value, ft, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A reference field: the scene object of that name (or its transform or component of the type),
	/// else a blank placeholder asset of that name, as the designer would drag one in.
	/// </summary>
	static object Reference(Type type, string name)
	{
		GameObject go = FindObject(name);
		if (go != null)
			return type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : (object)go.GetComponent(type);
		if (typeof(Texture).IsAssignableFrom(type))
			return new Texture2D(64, 64) { name = name };
		if (type == typeof(Material))
			return GamePrefabs.Mat(name);
		if (type == typeof(Mesh))
			return GamePrefabs.QuadMesh();
		if (type == typeof(AudioClip))
			return GamePrefabs.BlankClip(name, 1f);
		throw new ArgumentException("no object named " + name);
	}

	void Set(string name, string component, string field, string value)
	{
		GameObject go = FindObject(name);
		if (go == null)
		{
			output.WriteLine("[console] no object named " + name);
			return;
		}
		Component c = go.GetComponent(component);
		if (c == null)
		{
			output.WriteLine("[console] no " + component + " on " + name);
			return;
		}
		// GamePrefabs.Set reads and assigns the value; the reply echoes the value text as typed.
		GamePrefabs.Set(c, field, value);
		output.WriteLine("[console] " + name + "." + component + "." + field + " = " + value);
	}
}
