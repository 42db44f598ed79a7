// Stand-in for the Unity engine (not Unity's code): the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform parent_transform;

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parent_transform; }
			set { SetParent(value, true); }
		}

		internal void SetParent(Transform new_parent, bool world_position_stays)
		{
			if (ReferenceEquals(new_parent, parent_transform))
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (parent_transform != null)
				parent_transform.children.Remove(this);
			parent_transform = new_parent;
			if (new_parent != null)
			{
				new_parent.children.Add(this);
				if (new_parent.gameObject.is_prefab && !gameObject.is_prefab)
					Engine.MakePrefabTree(gameObject);
			}
			if (world_position_stays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = new_parent == null ? Vector3.one : new_parent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parent_transform != null)
					t = t.parent_transform;
				return t;
			}
		}

		/// <summary>
		/// Enumerates a copy of the child list, so children reparented inside the loop are each
		/// still visited once here; Unity walks its live children by index, where such changes can
		/// skip some.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
					if (child.gameObject.name == part)
					{
						next = child;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public Vector3 position
		{
			get { return parent_transform == null ? localPosition : parent_transform.TransformPoint(localPosition); }
			set { localPosition = parent_transform == null ? value : parent_transform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent_transform == null ? localRotation : parent_transform.rotation * localRotation; }
			set { localRotation = parent_transform == null ? value : Quaternion.Inverse(parent_transform.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return parent_transform == null ? localScale : Vector3.Scale(parent_transform.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parent_transform == null ? local : parent_transform.localToWorldMatrix * local;
			}
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

		public void Rotate(Vector3 euler_angles) { localRotation = localRotation * Quaternion.Euler(euler_angles); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		internal override void AfterClone(Object original, Func<object, object> map)
		{
			children = new List<Transform>();
		}
	}
}
