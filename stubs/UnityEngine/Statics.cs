// Stand-in for the Unity engine (not Unity's code): time, input, screen, application, saved
// preferences, logging, resources and physics queries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public sealed partial class Time
	{
		public const float step = 1f / 60f;
		static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			scale = 1f;
		}

		internal static void BeginFrame()
		{
			// Every frame lasts exactly one sixtieth of a second times timeScale, so runs repeat
			// frame for frame. Unity measures deltaTime from the real time that passed. In this
			// stub smoothDeltaTime also just returns deltaTime, where Unity smooths it over
			// several frames.
			deltaTime = step * scale;
			time += deltaTime;
		}
	}

	public static partial class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Queue<Action> queued = new Queue<Action>();
		static bool[] button_held = new bool[3], button_down = new bool[3], button_up = new bool[3];
		static string typed = "";
		static List<KeyCode> release_next = new List<KeyCode>();
		static List<int> release_buttons_next = new List<int>();

		public static Vector3 mousePosition { get; private set; }
		public static string inputString { get; private set; }

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); queued.Clear();
			release_next.Clear(); release_buttons_next.Clear();
			button_held = new bool[3]; button_down = new bool[3]; button_up = new bool[3];
			typed = "";
			inputString = "";
			mousePosition = Vector3.zero;
		}

		/// <summary>Host: moves the mouse (pixels, origin bottom left).</summary>
		public static void SetMousePosition(float x, float y)
		{
			queued.Enqueue(() => mousePosition = new Vector3(x, y, 0f));
		}

		/// <summary>Host: a click at a point: the button goes down in the next frame and up in the one after.</summary>
		public static void QueueClick(float x, float y, int button)
		{
			queued.Enqueue(() =>
			{
				mousePosition = new Vector3(x, y, 0f);
				button_down[button] = true;
				button_held[button] = true;
				GUI.QueueMouse(button, true);
				release_buttons_next.Add(button);
			});
			queued.Enqueue(null);
		}

		/// <summary>Host: a key pressed in the next frame and released in the one after.</summary>
		public static void QueueKey(KeyCode key)
		{
			queued.Enqueue(() =>
			{
				down.Add(key);
				held.Add(key);
				release_next.Add(key);
				GUI.QueueKey(key);
			});
			queued.Enqueue(null);
		}

		/// <summary>Host: text typed in the next frame.</summary>
		public static void QueueText(string text)
		{
			queued.Enqueue(() =>
			{
				typed = text;
				GUI.QueueText(text);
			});
			queued.Enqueue(null);
		}

		public static bool HasQueuedInput { get { return queued.Count > 0; } }

		internal static void BeginFrame()
		{
			down.Clear();
			up.Clear();
			inputString = "";
			for (int i = 0; i < 3; i++)
				button_down[i] = button_up[i] = false;
			foreach (KeyCode k in release_next)
			{
				held.Remove(k);
				up.Add(k);
			}
			release_next.Clear();
			foreach (int b in release_buttons_next)
			{
				button_held[b] = false;
				button_up[b] = true;
				GUI.QueueMouse(b, false);
			}
			release_buttons_next.Clear();
			while (queued.Count > 0)
			{
				Action a = queued.Dequeue();
				if (a == null)
					break;
				a();
			}
			inputString = typed;
			typed = "";
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(string name) { return down.Contains(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return up.Contains(KeyFromName(name)); }

		public static bool GetMouseButton(int button) { return button_held[button]; }
		public static bool GetMouseButtonDown(int button) { return button_down[button]; }
		public static bool GetMouseButtonUp(int button) { return button_up[button]; }

		/// <summary>Unity's key names: "a", "space", "escape", "return", "f2", "up", "[1]", "1"...</summary>
		public static KeyCode KeyFromName(string name)
		{
			string n = name.ToLowerInvariant();
			switch (n)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.Return;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
			}
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
				return KeyCode.Alpha0 + (n[0] - '0');
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
				if (k.ToString().ToLowerInvariant() == n)
					return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public static partial class Screen
	{
		static int screen_width, screen_height;

		public static int width { get { return screen_width; } }
		public static int height { get { return screen_height; } }
		public static bool fullScreen { get; private set; }
		public static bool showCursor { get; set; }
		public static bool lockCursor { get; set; }

		/// <summary>The desktop that the stand-in's window sits on.</summary>
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

		public static Resolution[] resolutions
		{
			get
			{
				// This list is fixed and ignores the host's display. Unity's Screen.resolutions
				// lists the modes that the monitor reports.
				int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
				Resolution[] r = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < r.Length; i++)
					r[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1] };
				return r;
			}
		}

		internal static void Reset()
		{
			screen_width = 1024;
			screen_height = 768;
			fullScreen = false;
			showCursor = true;
			lockCursor = false;
		}

		static Screen() { Reset(); }

		public static void SetResolution(int width, int height, bool full_screen)
		{
			SetResolution(width, height, full_screen, 0);
		}

		public static void SetResolution(int width, int height, bool full_screen, int preferred_refresh_rate)
		{
			// A size of zero or less makes no window: the screen keeps the size it has.
			if (width <= 0 || height <= 0)
				return;
			// The refresh rate passed in is ignored here. Unity uses preferred_refresh_rate when
			// it switches to full screen.
			screen_width = width;
			screen_height = height;
			fullScreen = full_screen;
			Engine.Report("[screen] " + width + "x" + height + (full_screen ? " full screen" : " windowed"));
		}
	}

	public static partial class Application
	{
		internal static string loaded_level_name = "";

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always LinuxPlayer in this stub, whatever the host runs on, while Unity reports the
		/// platform the player was built for. isEditor and isPlaying above are likewise fixed
		/// values.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return Engine.data_path.Replace('\\', '/').TrimEnd('/'); } }
		public static string loadedLevelName { get { return loaded_level_name; } }

		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }

		public static void Quit()
		{
			Engine.Report("[quit]");
			Engine.quit_requested = true;
		}

		public static void OpenURL(string url)
		{
			// The URL is only reported, never opened. Unity hands it to the system, which opens it
			// in a browser or another handler.
			Engine.Report("[url] " + url);
		}

		/// <summary>Writes a PNG of the screen's size; the picture is a blank placeholder (nothing is drawn).</summary>
		public static void CaptureScreenshot(string file_name)
		{
			Texture2D shot = new Texture2D(Screen.width, Screen.height);
			// As in Unity, a file that can't be written is reported, not thrown to the caller.
			try
			{
				File.WriteAllBytes(file_name, shot.EncodeToPNG());
			}
			catch (IOException e)
			{
				Engine.Report("[screenshot] not written: " + e.Message);
				return;
			}
			Engine.Report("[screenshot] " + file_name);
		}
	}

	public static partial class PlayerPrefs
	{
		static Dictionary<string, object> values;

		/// <summary>The file the preferences are kept in; the environment variable PLAYERPREFS_FILE points it elsewhere.</summary>
		public static string file_path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "game-prefs.txt");

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
					Load();
				return values;
			}
		}

		/// <summary>Forgets the values in memory; they are read again from the file.</summary>
		internal static void Reload() { values = null; }

		static void Load()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(file_path))
				return;
			foreach (string line in File.ReadAllLines(file_path, Encoding.UTF8))
			{
				string[] parts = line.Split(new char[] { '\t' }, 3);
				if (parts.Length < 3)
					continue;
				string key = Unescape(parts[1]), v = Unescape(parts[2]);
				if (parts[0] == "i")
					values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (parts[0] == "f")
					values[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else
					values[key] = v;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		internal static void Save()
		{
			string dir = Path.GetDirectoryName(file_path);
			if (!string.IsNullOrEmpty(dir))
				Directory.CreateDirectory(dir);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Values)
			{
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(file_path, sb.ToString(), Encoding.UTF8);
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		internal static int GetInt(string key, int default_value)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : default_value;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		internal static float GetFloat(string key, float default_value)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : default_value;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		internal static string GetString(string key, string default_value)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : default_value;
		}

		/// <summary>Host: every key and value, for the console's `prefs`.</summary>
		public static IEnumerable<KeyValuePair<string, object>> All() { return Values.OrderBy(p => p.Key, StringComparer.Ordinal).ToArray(); }
	}

	public static partial class Debug
	{
		public static void Log(object message) { Engine.Report("[log] " + message); }
		public static void LogError(object message) { Engine.Report("[error] " + message); }
		internal static void LogException(Exception e) { Engine.Report("[exception] " + e); }
	}

	public static partial class Resources
	{
		static Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>Host: the placeholder (prefab, material) that Load returns for this path.</summary>
		public static void Register(string path, Object obj) { registered[path] = obj; }

		public static Object Load(string path)
		{
			Object o;
			if (registered.TryGetValue(path, out o))
				return o;
			string basePath = Path.Combine(Path.Combine(Engine.data_path, "Resources"), path);
			string name = Path.GetFileName(path);
			foreach (string ext in new string[] { ".xml", ".txt", ".bytes" })
				if (File.Exists(basePath + ext))
					return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = name };
			if (File.Exists(basePath + ".png"))
			{
				Texture2D t = new Texture2D(2, 2) { name = name };
				t.LoadImage(File.ReadAllBytes(basePath + ".png"));
				return t;
			}
			foreach (string ext in new string[] { ".wav", ".ogg" })
				if (File.Exists(basePath + ext))
					return AudioClip.FromFile(basePath + ext, name);
			return null;
		}
	}

	public static partial class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return RaycastAll(ray, float.PositiveInfinity);
		}

		internal static RaycastHit[] RaycastAll(Ray ray, float distance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.active || go.layer == 2)
					continue;
				foreach (Component c in go.components)
				{
					Collider col = c as Collider;
					RaycastHit hit;
					if (col != null && !col.destroyed && col.Raycast(ray, out hit, distance))
						hits.Add(hit);
				}
			}
			// The hits come back nearest first here. Unity does not promise any order for the hits
			// of RaycastAll, so callers there sort the hits themselves.
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}

	public static partial class SystemInfo
	{
		/// <summary>
		/// A fixed text in this stub. Unity reports the name of the real graphics device.
		/// </summary>
		public static string graphicsDeviceName { get { return "Stand-in renderer (nothing is drawn)"; } }
	}

	public static partial class QualitySettings
	{
		public static int maxQueuedFrames { get; set; }
	}

	public static partial class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }

		internal static void Reset()
		{
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			fog = false;
			fogColor = Color.grey;
			fogDensity = 0.01f;
		}
	}

	public partial class TextAsset : Object
	{
		byte[] data;

		internal TextAsset(byte[] data) { this.data = data; }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }

		public byte[] bytes { get { return data; } }

		internal string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public override string ToString() { return text; }
	}

	/// <summary>Reads local files (file:// URLs) only: there is no network.</summary>
	public partial class WWW
	{
		string error;
		string local_path;

		public WWW(string url)
		{
			local_path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (!File.Exists(local_path))
				error = "Couldn't open file " + local_path;
		}

		public AudioClip audioClip { get { return error == null ? AudioClip.FromFile(local_path, Path.GetFileNameWithoutExtension(local_path)) : null; } }
		public AudioClip oggVorbis { get { return audioClip; } }
	}
}
