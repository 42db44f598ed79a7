// Stand-in for the Unity engine (not Unity's code): Instantiate's copy of an object, its children
// and components, with references inside the original pointed at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNullOrDestroyed(original))
				throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, x => x);
				copy.name = original.name + "(Clone)";
				copy.AfterClone(original, x => x);
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Component> added = new List<Component>();
			bool was = Engine.building_prefab;
			Engine.building_prefab = true;
			GameObject clone;
			try
			{
				clone = CloneTree(source, map, added);
			}
			finally
			{
				Engine.building_prefab = was;
			}
			Func<object, object> remap = x =>
			{
				object y;
				return x != null && map.TryGetValue(x, out y) ? y : x;
			};
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, remap);
					((Object)pair.Value).AfterClone((Object)pair.Key, remap);
				}
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			if (position.HasValue)
				clone.transform.position = position.Value;
			if (rotation.HasValue)
				clone.transform.rotation = rotation.Value;
			if (!was)
				Engine.Adopt(clone, added);
			object result = remap(original);
			return (Object)result;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Component> added)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			go.active_raw = source.active;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				copy.OnAttach();
				map[c] = copy;
				added.Add(copy);
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject child_copy = CloneTree(child.gameObject, map, added);
				child_copy.transform.parent = go.transform;
				child_copy.transform.localPosition = child.localPosition;
				child_copy.transform.localRotation = child.localRotation;
				child_copy.transform.localScale = child.localScale;
			}
			return go;
		}

		static Dictionary<Type, FieldInfo[]> field_cache = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (field_cache.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			// All writable instance fields are copied, private ones included, with arrays and
			// lists copied one level deep. Unity's Instantiate copies only serialized fields, so a
			// private field without SerializeField starts at its default there but keeps the
			// original's value here.
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !(t == typeof(Component) && f.Name == "game_object") && !(t == typeof(MonoBehaviour) && (f.Name == "awoken" || f.Name == "started")))
						list.Add(f);
			fields = list.ToArray();
			field_cache[type] = fields;
			return fields;
		}

		internal static void CopyFields(object from, object to, Func<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object value, Func<object, object> map)
		{
			if (value == null)
				return null;
			Array arr = value as Array;
			if (arr != null)
			{
				Array copy = (Array)arr.Clone();
				if (!arr.GetType().GetElementType().IsValueType)
					for (int i = 0; i < arr.Length; i++)
						copy.SetValue(map(arr.GetValue(i)), i);
				return copy;
			}
			Type t = value.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)value)
					copy.Add(map(o));
				return copy;
			}
			return map(value);
		}
	}
}
