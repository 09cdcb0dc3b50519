// Stand-in for the Unity engine: Camera (perspective projection), Ray, RaycastHit, Physics.RaycastAll, colliders and Rigidbody (no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		// The first active, enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}

		float Tan => (float)Math.Tan(fieldOfView * Math.PI / 360);
		static float Aspect => Screen.width / (float)Screen.height;

		/// <summary>
		/// The ray starts at the camera's own position here, unlike Unity, whose ScreenPointToRay
		/// starts the ray on the camera's near clip plane.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 pos)
		{
			var dir = new Vector3((2 * pos.x / Screen.width - 1) * Tan * Aspect, (2 * pos.y / Screen.height - 1) * Tan, 1);
			return new Ray(transform.position, transform.rotation * dir);
		}
		public Vector3 WorldToScreenPoint(Vector3 pos)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (pos - transform.position);
			return new Vector3((l.x / (l.z * Tan * Aspect) + 1) * 0.5f * Screen.width, (l.y / (l.z * Tan) + 1) * 0.5f * Screen.height, l.z);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		// A hit (nearest entry point) for each enabled collider on an active object; a ray starting inside a collider doesn't hit it.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Engine.colliders)
				if (c.enabled && !c.destroyed && c.gameObject.activeInHierarchy && c.Hit(ray, out float t) && t <= maxDistance)
					hits.Add(new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c });
			return hits.ToArray();
		}
	}

	public abstract class Collider : Component
	{
		static int count;
		internal readonly int id = ++count;
		[field: SerializeField] public bool enabled { get; set; } = true;
		internal abstract Vector3 WorldCenter();
		internal abstract float WorldRadius();
		internal abstract bool Hit(Ray ray, out float t);
	}

	public class BoxCollider : Collider
	{
		[field: SerializeField] public Vector3 center { get; set; }
		[field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 WorldCenter() => transform.TransformPoint(center);
		internal override float WorldRadius() => Vector3.Scale(size, transform.lossyScale).magnitude / 2;
		// Slab test in the box's own space (the affine map keeps the ray parameter).
		internal override bool Hit(Ray ray, out float t)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center, d = transform.InverseTransformVector(ray.direction), h = size / 2;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = Math.Abs(i == 0 ? h.x : i == 1 ? h.y : h.z);
				if (Math.Abs(di) < 1e-9f) { if (Math.Abs(oi) > hi) return false; continue; }
				float a = (-hi - oi) / di, b = (hi - oi) / di;
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			t = near;
			return far >= near && near >= 0;
		}
	}

	public class SphereCollider : Collider
	{
		[field: SerializeField] public Vector3 center { get; set; }
		[field: SerializeField] public float radius { get; set; } = 0.5f;

		internal override Vector3 WorldCenter() => transform.TransformPoint(center);
		internal override float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}
		internal override bool Hit(Ray ray, out float t)
		{
			Vector3 oc = ray.origin - WorldCenter();
			float r = WorldRadius(), b = Vector3.Dot(ray.direction, oc), disc = b * b - (oc.sqrMagnitude - r * r);
			t = disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
			return t >= 0;
		}
	}

	public class Rigidbody : Component
	{
		[field: SerializeField] public bool isKinematic { get; set; }
		/// <summary>
		/// AddForce ignores its argument here, unlike Unity, where it pushes a non-kinematic body
		/// through the physics simulation.
		/// </summary>
		public void AddForce(Vector3 force) { }
	}
}
