// Stand-in for the Unity engine (not Unity's code): GameObject and its components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool is_prefab;
		bool is_active = true;
		Transform own_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			is_prefab = Engine.building_prefab;
			own_transform = new Transform();
			own_transform.gameObject = this;
			components.Add(own_transform);
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types)
				AddComponent(t);
		}

		public Transform transform { get { return own_transform; } }
		public GameObject gameObject { get { return this; } }

		public bool active
		{
			get { return is_active; }
			set
			{
				if (is_active == value)
					return;
				is_active = value;
				Engine.ActiveChanged(this);
			}
		}

		public bool activeSelf { get { return is_active; } }

		internal bool active_raw { set { is_active = value; } }

		public void SetActive(bool value) { active = value; }

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.SetActiveRecursively(state);
			active = state;
		}

		internal void MarkDontDestroy()
		{
			dont_destroy_on_load = true;
			foreach (Transform child in transform.children)
				child.gameObject.MarkDontDestroy();
		}

		public bool CompareTag(string t) { return tag == t; }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public Component AddComponent(string class_name)
		{
			Type t = Engine.FindType(class_name);
			if (t == null)
			{
				Debug.LogError("AddComponent: no class named " + class_name);
				return null;
			}
			return AddComponent(t);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string type_name)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type_name)
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return components.OfType<T>().Where(c => !c.destroyed).ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			if (is_active)
			{
				Component c = GetComponent(type);
				if (c != null)
					return c;
			}
			foreach (Transform child in transform.children)
			{
				Component c = child.gameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool include_inactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, include_inactive, found);
			// As Unity's, the array is of the asked type, so that a caller may cast it to that type's array.
			if (!typeof(Component).IsAssignableFrom(type))
				return found.ToArray();
			Component[] typed = (Component[])Array.CreateInstance(type, found.Count);
			found.CopyTo(typed);
			return typed;
		}

		void CollectInChildren(Type type, bool include_inactive, List<Component> found)
		{
			if (is_active || include_inactive)
				found.AddRange(GetComponents(type));
			foreach (Transform child in transform.children)
				child.gameObject.CollectInChildren(type, include_inactive, found);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool include_inactive) where T : Component
		{
			return GetComponentsInChildren(typeof(T), include_inactive).Cast<T>().ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public void SendMessage(string method_name) { SendMessage(method_name, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method_name, object value) { SendMessage(method_name, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method_name, SendMessageOptions options) { SendMessage(method_name, null, options); }

		public void SendMessage(string method_name, object value, SendMessageOptions options)
		{
			bool received = Messages.Send(this, method_name, value, value != null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method_name + " has no receiver on " + name);
		}

		public void SendMessageUpwards(string method_name) { SendMessageUpwards(method_name, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string method_name, object value) { SendMessageUpwards(method_name, value, SendMessageOptions.RequireReceiver); }

		public void SendMessageUpwards(string method_name, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent)
				received |= Messages.Send(t.gameObject, method_name, value, value != null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + method_name + " has no receiver on " + name);
		}

		public void BroadcastMessage(string method_name) { BroadcastMessage(method_name, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method_name, object value) { BroadcastMessage(method_name, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method_name, SendMessageOptions options) { BroadcastMessage(method_name, null, options); }

		public void BroadcastMessage(string method_name, object value, SendMessageOptions options)
		{
			bool received = Broadcast(method_name, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + method_name + " has no receiver on " + name);
		}

		bool Broadcast(string method_name, object value)
		{
			if (!is_active)
				return false;
			bool received = Messages.Send(this, method_name, value, value != null);
			foreach (Transform child in transform.children.ToArray())
				received |= child.gameObject.Broadcast(method_name, value);
			return received;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject root in Engine.SceneObjects())
					if (root.is_active && root.transform.parent == null && root.name == parts[0])
					{
						Transform t = root.transform.Find(parts[1]);
						if (t != null)
							return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects())
				if (go.is_active && go.name == name)
					return go;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects())
				if (go.is_active && go.tag == tag)
					return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().Where(go => go.is_active && go.tag == tag).ToArray();
		}
	}

	public partial class Component : Object
	{
		internal GameObject game_object;

		public GameObject gameObject
		{
			get { return game_object; }
			internal set { game_object = value; }
		}

		public Transform transform { get { return game_object == null ? null : game_object.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public bool active
		{
			get { return gameObject.active; }
			set { gameObject.active = value; }
		}

		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Animation animation { get { return gameObject.animation; } }
		public Camera camera { get { return gameObject.camera; } }
		public Collider collider { get { return gameObject.collider; } }
		public Light light { get { return gameObject.light; } }
		public ParticleEmitter particleEmitter { get { return gameObject.particleEmitter; } }
		public GUIText guiText { get { return gameObject.guiText; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type_name) { return gameObject.GetComponent(type_name); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool include_inactive) { return gameObject.GetComponentsInChildren(type, include_inactive); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool include_inactive) where T : Component { return gameObject.GetComponentsInChildren<T>(include_inactive); }

		public bool CompareTag(string t) { return gameObject.tag == t; }

		public void SendMessage(string method_name) { gameObject.SendMessage(method_name); }
		public void SendMessage(string method_name, object value) { gameObject.SendMessage(method_name, value); }
		public void SendMessage(string method_name, SendMessageOptions options) { gameObject.SendMessage(method_name, options); }
		public void SendMessage(string method_name, object value, SendMessageOptions options) { gameObject.SendMessage(method_name, value, options); }
		public void SendMessageUpwards(string method_name) { gameObject.SendMessageUpwards(method_name); }
		public void SendMessageUpwards(string method_name, object value) { gameObject.SendMessageUpwards(method_name, value); }
		public void BroadcastMessage(string method_name) { gameObject.BroadcastMessage(method_name); }
		public void BroadcastMessage(string method_name, object value) { gameObject.BroadcastMessage(method_name, value); }
		public void BroadcastMessage(string method_name, object value, SendMessageOptions options) { gameObject.BroadcastMessage(method_name, value, options); }

		/// <summary>Called by the engine when the component is added (before Awake).</summary>
		internal virtual void OnAttach() { }

		/// <summary>Called by the engine once a frame for the components that keep time (sound, animation, particles).</summary>
		internal virtual void Tick(float dt) { }
	}

	public partial class Behaviour : Component
	{
		bool is_enabled = true;

		public bool enabled
		{
			get { return is_enabled; }
			set
			{
				if (is_enabled == value)
					return;
				is_enabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}
}
