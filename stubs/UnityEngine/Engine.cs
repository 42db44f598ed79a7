// Stand-in for the Unity engine (not Unity's code): the player loop, scene loading, object
// lifetime and message dispatch. The host (play/, the tests) drives it with Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> scene = new List<GameObject>();
		static Dictionary<string, Action> scene_builders = new Dictionary<string, Action>();
		static List<KeyValuePair<Object, float>> pending_destroy = new List<KeyValuePair<Object, float>>();
		static List<Component> pending_start = new List<Component>();
		static List<Component> deferred_awake;
		static string pending_level;
		static bool pending_additive;
		static Dictionary<string, Type> type_cache = new Dictionary<string, Type>();

		internal static bool building_prefab;

		/// <summary>Where Debug.Log, loads, sounds and URLs are reported.</summary>
		public static TextWriter Output = Console.Out;

		/// <summary>True once Application.Quit was called.</summary>
		public static bool quit_requested;

		/// <summary>The folder that Application.dataPath names and Resources reads from.</summary>
		public static string data_path = Path.GetFullPath("Assets");

		internal static void Report(string line)
		{
			Output.WriteLine(line);
		}

		/// <summary>Registers the builder of a scene: it makes the scene's objects, as the scene file would.</summary>
		public static void RegisterScene(string name, Action build)
		{
			scene_builders[name] = build;
		}

		/// <summary>Forgets every object, timer and input: a fresh player for each test.</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene.ToArray())
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			scene.Clear();
			pending_destroy.Clear();
			pending_start.Clear();
			pending_level = null;
			quit_requested = false;
			Scheduler.Reset();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Screen.Reset();
			AudioListener.volume = 1f;
			AudioListener.pause = false;
			RenderSettings.Reset();
			Application.loaded_level_name = "";
			PlayerPrefs.Reload();
			mouse_over = null;
			mouse_down_on = null;
		}

		/// <summary>Makes the prefabs: objects made inside are kept aside, out of the scene.</summary>
		public static GameObject MakePrefab(string name, Action<GameObject> fill)
		{
			bool was = building_prefab;
			building_prefab = true;
			GameObject go = new GameObject(name);
			try
			{
				if (fill != null)
					fill(go);
			}
			finally
			{
				building_prefab = was;
			}
			return go;
		}

		internal static void MakePrefabTree(GameObject go)
		{
			go.is_prefab = true;
			scene.Remove(go);
			pending_start.RemoveAll(c => c.gameObject == go);
			if (deferred_awake != null)
				deferred_awake.RemoveAll(c => c.gameObject == go);
			foreach (Transform child in go.transform.children)
				MakePrefabTree(child.gameObject);
		}

		/// <summary>Puts a clone made aside into the scene and wakes its scripts.</summary>
		internal static void Adopt(GameObject root, List<Component> added)
		{
			AdoptTree(root);
			foreach (Component c in added)
			{
				if (deferred_awake != null)
					deferred_awake.Add(c);
				else if (c.gameObject.active && !c.destroyed)
					Wake(c);
			}
		}

		static void AdoptTree(GameObject go)
		{
			go.is_prefab = false;
			scene.Add(go);
			foreach (Transform child in go.transform.children)
				AdoptTree(child.gameObject);
		}

		public static IEnumerable<GameObject> SceneObjects()
		{
			return scene.Where(go => !go.destroyed).ToArray();
		}

		internal static void Register(GameObject go)
		{
			if (!go.is_prefab)
				scene.Add(go);
		}

		internal static Type FindType(string name)
		{
			Type t;
			if (type_cache.TryGetValue(name, out t))
				return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type x in types)
					if (x.Name == name && typeof(Component).IsAssignableFrom(x))
						t = x;
				if (t != null)
					break;
			}
			type_cache[name] = t;
			return t;
		}

		// ---- lifetime messages ----

		internal static void ComponentAdded(Component c)
		{
			c.OnAttach();
			if (c.gameObject.is_prefab)
				return;
			if (deferred_awake != null)
			{
				deferred_awake.Add(c);
				return;
			}
			if (c.gameObject.active)
				Wake(c);
		}

		static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.awoken || mb.destroyed)
				return;
			mb.awoken = true;
			Messages.Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.active)
				Messages.Call(mb, "OnEnable");
			pending_start.Add(mb);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (go.is_prefab || go.destroyed || deferred_awake != null)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null)
					continue;
				if (go.active)
				{
					if (!mb.awoken)
						Wake(mb);
					else if (mb.enabled)
						Messages.Call(mb, "OnEnable");
				}
				else if (mb.awoken && mb.enabled)
					Messages.Call(mb, "OnDisable");
			}
			if (!go.active)
				Scheduler.StopAllOf(go);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !mb.gameObject.active || mb.gameObject.is_prefab)
				return;
			Messages.Call(mb, b.enabled ? "OnEnable" : "OnDisable");
		}

		internal static void ScheduleDestroy(Object obj, float at_time)
		{
			pending_destroy.Add(new KeyValuePair<Object, float>(obj, at_time));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c);
				go.destroyed = true;
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
				scene.Remove(go);
				Scheduler.StopAllOf(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
				{
					DestroyNow(comp.gameObject);
					return;
				}
				DestroyComponent(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (mb.enabled && mb.gameObject.active)
					Messages.Call(mb, "OnDisable");
				Messages.Call(mb, "OnDestroy");
				Scheduler.Stop(mb, null);
				Scheduler.CancelInvoke(mb, null);
			}
			c.destroyed = true;
		}

		// ---- scenes ----

		internal static void RequestLoad(string name, bool additive)
		{
			pending_level = name;
			pending_additive = additive;
		}

		/// <summary>Loads a scene now: the objects of the scene go, the builder makes the new ones.</summary>
		public static void LoadScene(string name, bool additive = false)
		{
			Action build;
			if (!scene_builders.TryGetValue(name, out build))
			{
				Report("[scene] no builder for scene " + name + ": not loaded");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in scene.ToArray())
					if (go.transform.parent == null)
						DestroyNow(go);
				pending_destroy.RemoveAll(p => p.Key.destroyed);
			}
			// The last level loaded, additively too.
			Application.loaded_level_name = name;
			Report("[scene] loaded " + name + (additive ? " (additive)" : ""));
			List<GameObject> before = new List<GameObject>(scene);
			deferred_awake = new List<Component>();
			List<Component> to_wake;
			try
			{
				build();
			}
			finally
			{
				to_wake = deferred_awake;
				deferred_awake = null;
			}
			foreach (Component c in to_wake)
				if (!c.gameObject.is_prefab && c.gameObject.active)
					Wake(c);
			// OnLevelWasLoaded always receives 0 in this stub, while Unity passes the index of the
			// loaded level.
			if (!additive)
				foreach (GameObject go in scene.ToArray())
					if (go.active && !go.destroyed)
						Messages.Send(go, "OnLevelWasLoaded", 0, true, true);
		}

		// ---- the frame ----

		static GameObject mouse_over;
		static GameObject mouse_down_on;

		/// <summary>One frame of the player loop.</summary>
		public static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			MouseEvents();
			foreach (Component c in pending_start.ToArray())
			{
				pending_start.Remove(c);
				MonoBehaviour mb = (MonoBehaviour)c;
				if (mb.destroyed || mb.started)
					continue;
				if (!mb.gameObject.active || !mb.enabled)
				{
					pending_start.Add(mb);
					continue;
				}
				mb.started = true;
				object r = Messages.Invoke(mb, "Start", null, false);
				if (r is IEnumerator)
					Scheduler.Start(mb, (IEnumerator)r, null);
			}
			pending_start.RemoveAll(c => ((MonoBehaviour)c).started || c.destroyed);
			ForEachActive("Update");
			Scheduler.RunInvokes();
			Scheduler.RunAfterUpdate();
			ForEachActive("LateUpdate");
			foreach (GameObject go in SceneObjects())
				if (go.active)
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed)
							c.Tick(Time.deltaTime);
			GUI.RunFrame(OnGuiBehaviours());
			Scheduler.RunEndOfFrame();
			EndOfFrame();
		}

		/// <summary>
		/// The project's script execution order (Unity's Script Execution Order settings): the
		/// Update and LateUpdate of a type listed here run after those of every other script in
		/// the frame, lower numbers first. The host fills it.
		/// </summary>
		public static readonly Dictionary<Type, int> execution_order = new Dictionary<Type, int>();

		static void ForEachActive(string message)
		{
			List<MonoBehaviour> later = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.active || go.destroyed)
					continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && execution_order.ContainsKey(mb.GetType()))
						later.Add(mb);
					else if (mb != null && mb.started && mb.enabled && !mb.destroyed && go.active)
						Messages.Call(mb, message);
				}
			}
			// Every type listed in execution_order runs after all unlisted scripts, even with a
			// negative number. In Unity's settings, a negative order runs a script before the
			// default ones.
			foreach (MonoBehaviour mb in later.OrderBy(m => execution_order[m.GetType()]))
				if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.active && !mb.gameObject.destroyed)
					Messages.Call(mb, message);
		}

		static List<MonoBehaviour> OnGuiBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				if (go.active)
					foreach (Component c in go.components)
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awoken && mb.enabled && !mb.destroyed && Messages.Has(mb.GetType(), "OnGUI"))
							list.Add(mb);
					}
			return list;
		}

		static void MouseEvents()
		{
			GameObject hit = null;
			Camera cam = Camera.main;
			if (cam != null)
			{
				float best = float.MaxValue;
				foreach (RaycastHit h in Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition)))
					if (h.distance < best && h.collider.gameObject.layer != 2)
					{
						best = h.distance;
						hit = h.collider.gameObject;
					}
			}
			if (!ReferenceEquals(hit, mouse_over))
			{
				if (mouse_over != null && !mouse_over.destroyed)
					Messages.Send(mouse_over, "OnMouseExit", null, false);
				mouse_over = hit;
				if (hit != null)
					Messages.Send(hit, "OnMouseEnter", null, false);
			}
			if (mouse_over != null && !mouse_over.destroyed)
				Messages.Send(mouse_over, "OnMouseOver", null, false);
			if (Input.GetMouseButtonDown(0) && mouse_over != null && !mouse_over.destroyed)
			{
				mouse_down_on = mouse_over;
				Messages.Send(mouse_over, "OnMouseDown", null, false);
			}
			// No OnMouseDrag is ever sent while the button is held, unlike Unity, which sends it
			// every frame of a drag.
			if (Input.GetMouseButtonUp(0) && mouse_down_on != null)
			{
				if (!mouse_down_on.destroyed)
				{
					Messages.Send(mouse_down_on, "OnMouseUp", null, false);
					if (ReferenceEquals(mouse_down_on, mouse_over))
						Messages.Send(mouse_down_on, "OnMouseUpAsButton", null, false);
				}
				mouse_down_on = null;
			}
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> p in pending_destroy.ToArray())
				if (p.Value <= Time.time)
				{
					pending_destroy.Remove(p);
					DestroyNow(p.Key);
				}
			if (pending_level != null)
			{
				string level = pending_level;
				pending_level = null;
				LoadScene(level, pending_additive);
			}
			if (quit_requested)
			{
				foreach (GameObject go in SceneObjects())
					Messages.Send(go, "OnApplicationQuit", null, false);
				PlayerPrefs.Save();
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !quit_requested; i++)
				Frame();
		}
	}

	/// <summary>Finds and calls the scripts' messages by name, as Unity does: private ones and a base class's included.</summary>
	internal static class Messages
	{
		static Dictionary<string, MethodInfo[]> cache = new Dictionary<string, MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (cache.TryGetValue(key, out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			HashSet<string> seen = new HashSet<string>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition)
					{
						string sig = string.Join(",", m.GetParameters().Select(p => p.ParameterType.FullName).ToArray());
						if (seen.Add(sig))
							list.Add(m);
					}
			found = list.ToArray();
			cache[key] = found;
			return found;
		}

		internal static bool Has(Type type, string name)
		{
			return Methods(type, name).Length > 0;
		}

		/// <summary>Picks the overload that fits the argument; one without parameters when none fits or none is given.</summary>
		static MethodInfo Pick(MethodInfo[] methods, object value, bool has_value)
		{
			MethodInfo no_params = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
					no_params = m;
				else if (has_value && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
					return m;
			}
			if (no_params != null)
				return no_params;
			if (has_value)
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && value is IConvertible && ps[0].ParameterType.IsPrimitive)
						return m;
				}
			return null;
		}

		internal static object Invoke(Component target, string name, object value, bool has_value)
		{
			MethodInfo m = Pick(Methods(target.GetType(), name), value, has_value);
			if (m == null)
				return null;
			object[] args = new object[m.GetParameters().Length];
			if (args.Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				args[0] = value != null && !pt.IsInstanceOfType(value) ? Convert.ChangeType(value, pt) : value;
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void Call(MonoBehaviour target, string name)
		{
			if (Has(target.GetType(), name))
				Invoke(target, name, null, false);
		}

		/// <summary>Sends a message to every script on the object; true when one received it.</summary>
		internal static bool Send(GameObject go, string name, object value, bool has_value, bool only_with_value = false)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				MethodInfo m = Pick(Methods(mb.GetType(), name), value, has_value);
				if (m == null)
					continue;
				received = true;
				object r = Invoke(mb, name, value, has_value);
				if (r is IEnumerator && go.active)
					Scheduler.Start(mb, (IEnumerator)r, null);
			}
			return received;
		}
	}
}
