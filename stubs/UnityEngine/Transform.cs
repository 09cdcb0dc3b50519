// Stand-in for the Unity engine: Transform (local and world position, rotation and scale through the parent chain) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 local_position, local_scale = Vector3.one;
		internal Quaternion local_rotation = Quaternion.identity;
		internal Transform parent_t;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => local_position; set => local_position = value; }
		public Quaternion localRotation { get => local_rotation; set => local_rotation = Quaternion.Normalized(value); }
		public Vector3 localScale { get => local_scale; set => local_scale = value; }
		public Vector3 localEulerAngles { get => local_rotation.eulerAngles; set => local_rotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => parent_t == null ? local_position : parent_t.TransformPoint(local_position);
			set => local_position = parent_t == null ? value : parent_t.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parent_t == null ? local_rotation : parent_t.rotation * local_rotation;
			set => local_rotation = parent_t == null ? Quaternion.Normalized(value) : Quaternion.Inverse(parent_t.rotation) * Quaternion.Normalized(value);
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parent_t == null ? local_scale : Vector3.Scale(parent_t.lossyScale, local_scale);

		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

		public Transform parent { get => parent_t; set => SetParent(value); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		// Keeps the world position, rotation and (approximately) scale by default, as Unity does.
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == parent_t) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			parent_t?.children.Remove(this);
			parent_t = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				local_scale = p == null ? scale : Div(scale, p.lossyScale);
			}
			if (was != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, !was);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = local_position + local_rotation * Vector3.Scale(local_scale, p);
			return parent_t == null ? v : parent_t.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parent_t != null) p = parent_t.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(local_rotation) * (p - local_position), local_scale);
		}
		public Vector3 InverseTransformVector(Vector3 v)
		{
			if (parent_t != null) v = parent_t.InverseTransformVector(v);
			return Div(Quaternion.Inverse(local_rotation) * v, local_scale);
		}

		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
		public void LookAt(Vector3 point) => LookAt(point, Vector3.up);
		public void LookAt(Vector3 point, Vector3 worldUp)
		{
			Vector3 dir = point - position;
			if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		// Division that leaves a zero-scaled axis at 0 instead of infinity.
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		// A RectTransform added to an object takes this Transform's place, keeping parent and children.
		internal Transform Replace(Transform t)
		{
			t.gameObject = gameObject;
			t.local_position = local_position; t.local_rotation = local_rotation; t.local_scale = local_scale;
			t.parent_t = parent_t;
			if (parent_t != null) parent_t.children[parent_t.children.IndexOf(this)] = t;
			foreach (Transform c in children) { c.parent_t = t; t.children.Add(c); }
			gameObject.components[0] = t;
			gameObject.transform = t;
			destroyed = true;
			return t;
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// These values are only stored here, unlike Unity, where they size and place the rect
		/// against its parent's anchors; setting them moves nothing.
		/// </summary>
		[field: SerializeField] public Vector2 sizeDelta { get; set; }
		[field: SerializeField] public Vector2 anchoredPosition { get; set; }
	}
}
