// Stand-in for the Unity engine (not Unity's code), part of the engine stand-in: animation curves.
// A clip may carry curves of a transform's local position, as the clips of a scene file do; while
// the clip plays, Animation moves the object (or its child at the curve's path) along them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal partial struct Keyframe
	{
		internal float time;
		internal float value;

		internal Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	public partial class AnimationCurve
	{
		internal Keyframe[] keys;

		internal AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys ?? new Keyframe[0];
		}

		public static AnimationCurve Linear(float time_start, float value_start, float time_end, float value_end)
		{
			return new AnimationCurve(new Keyframe(time_start, value_start), new Keyframe(time_end, value_end));
		}

		/// <summary>The value at the time: straight lines between the keys, the end keys' values outside them.</summary>
		internal float Evaluate(float time)
		{
			if (keys.Length == 0)
				return 0f;
			if (time <= keys[0].time)
				return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					float span = b.time - a.time;
					return span <= 0f ? b.value : Mathf.Lerp(a.value, b.value, (time - a.time) / span);
				}
			return keys[keys.Length - 1].value;
		}
	}

	public partial class AnimationClip
	{
		internal class Binding
		{
			public string path;
			public Type type;
			public string property;
			public AnimationCurve curve;
		}

		internal List<Binding> bindings = new List<Binding>();

		/// <summary>Animates a property of the object at the path below the animated one ("" for itself):
		/// for a Transform, "localPosition.x", ".y" or ".z". A null curve removes the binding.</summary>
		public void SetCurve(string relative_path, Type type, string property_name, AnimationCurve curve)
		{
			bindings.RemoveAll(b => b.path == relative_path && b.type == type && b.property == property_name);
			if (curve != null)
				bindings.Add(new Binding { path = relative_path ?? "", type = type, property = property_name, curve = curve });
		}
	}

	public partial class Animation
	{
		/// <summary>Puts the animated transforms where the state's clip has them at its time (clamped to the clip).</summary>
		internal void SampleCurves(AnimationState s)
		{
			if (s.clip == null || s.clip.bindings.Count == 0)
				return;
			float t = Mathf.Clamp(s.time, 0f, s.length);
			foreach (AnimationClip.Binding b in s.clip.bindings)
			{
				if (b.type != typeof(Transform))
					continue;
				Transform target = b.path == "" ? transform : transform.Find(b.path);
				if (target == null)
					continue;
				Vector3 p = target.localPosition;
				float v = b.curve.Evaluate(t);
				if (b.property == "localPosition.x")
					p.x = v;
				else if (b.property == "localPosition.y")
					p.y = v;
				else if (b.property == "localPosition.z")
					p.z = v;
				else
					continue;
				target.localPosition = p;
			}
		}
	}
}
