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

		/// <summary>
		/// Any string can be set as the tag here, while Unity throws when the tag is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			is_prefab = Engine.building_prefab;
			own_transform = new Transform();
			own_transform.gameObject = this;
			components.Add(own_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return own_transform; } }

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

		internal bool active_raw { set { is_active = value; } }

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.SetActiveRecursively(state);
			active = state;
		}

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
			List<Component> found = new List<Component>();
			CollectInChildren(type, found);
			// As Unity's, the array is of the asked type, so that a caller may cast it to that type's array.
			if (!typeof(Component).IsAssignableFrom(type))
				return found.ToArray();
			Component[] typed = (Component[])Array.CreateInstance(type, found.Count);
			found.CopyTo(typed);
			return typed;
		}

		void CollectInChildren(Type type, List<Component> found)
		{
			if (is_active)
				found.AddRange(GetComponents(type));
			foreach (Transform child in transform.children)
				child.gameObject.CollectInChildren(type, found);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		internal Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		internal GUIText guiText { get { return GetComponent<GUIText>(); } }

		public void SendMessage(string method_name) { SendMessage(method_name, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method_name, object value) { SendMessage(method_name, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method_name, SendMessageOptions options) { SendMessage(method_name, null, options); }

		public void SendMessage(string method_name, object value, SendMessageOptions options)
		{
			bool received = Messages.Send(this, method_name, value, value != null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method_name + " has no receiver on " + name);
		}

		public void BroadcastMessage(string method_name) { BroadcastMessage(method_name, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method_name, object value) { BroadcastMessage(method_name, value, SendMessageOptions.RequireReceiver); }

		internal void BroadcastMessage(string method_name, object value, SendMessageOptions options)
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

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects())
				if (go.is_active && go.tag == tag)
					return go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array here, whereas Unity throws.
		/// </summary>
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
		public ParticleEmitter particleEmitter { get { return gameObject.particleEmitter; } }
		public GUIText guiText { get { return gameObject.guiText; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string method_name, object value) { gameObject.SendMessage(method_name, value); }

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
