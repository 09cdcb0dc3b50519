// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject, attributes and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; } = "";

		// Unity's null rules: a destroyed object compares equal to null and is false as a bool.
		static bool Alive(Object o) => (object)o != null && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn) return true;
			if (bn) return !Alive(a);
			if (an) return !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Engine.Destroy(obj);
		/// <summary>
		/// Any object or component's game object is marked to survive loading here, including child
		/// objects; Unity keeps only root game objects and warns for the others.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.keep_on_load = true;
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
		public static Object Instantiate(Object original) => Engine.Clone(original);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active_self = true, keep_on_load, pending;
		/// <summary>
		/// Any int is stored as the layer here, while Unity logs an error for values outside 0 to
		/// 31.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is stored as the tag here, while Unity throws when the tag is not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; internal set; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.AddObject(this);
			foreach (Type t in types) AddComponent(t);
		}

		public bool activeSelf => active_self;
		public bool activeInHierarchy => active_self && (transform.parent_t == null || transform.parent_t.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active_self == value) return;
			bool was = activeInHierarchy;
			active_self = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			if (typeof(Transform).IsAssignableFrom(t)) return t.IsInstanceOfType(transform) ? transform : transform.Replace((Transform)Activator.CreateInstance(t, true));
			var c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Register(c);
			if (c is MonoBehaviour b && !pending && activeInHierarchy) Engine.Activate(b);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return default;
		}
		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool inactive, List<T> list)
		{
			if (!inactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components) if (c is T x && !c.destroyed) list.Add(x);
			foreach (Transform child in t.children) Collect(child, inactive, list);
		}

		// "/A/B" starts at a root object; "A/B" at any object named A; a plain name searches every object. Active objects only.
		public static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || go.name != parts[0] || !go.activeInHierarchy || (rooted && go.transform.parent_t != null)) continue;
				GameObject found = Descend(go.transform, parts, 1);
				if (found != null) return found;
			}
			return null;
		}
		static GameObject Descend(Transform t, string[] parts, int i)
		{
			if (i == parts.Length) return t.gameObject;
			foreach (Transform child in t.children)
			{
				if (child.gameObject.name != parts[i] || !child.gameObject.active_self) continue;
				GameObject found = Descend(child, parts, i + 1);
				if (found != null) return found;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type t) => gameObject.GetComponent(t);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool enabled_flag = true;
		public bool enabled
		{
			get => enabled_flag;
			set { if (enabled_flag != value) { enabled_flag = value; if (this is MonoBehaviour b) Engine.EnabledChanged(b); } }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// awoken: Awake ran; on: OnEnable ran with no OnDisable since; started: Start ran.
		internal bool awoken, on, started;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this);
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// The instance is built with its non-public constructor and no engine callbacks, so
		/// neither Awake nor OnEnable runs here, unlike Unity, which calls both on creation.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, end_of_frame;
		internal int frame;        // frame of the last yield (null / WaitForSeconds resume in a later frame), or the frame whose end it waits for
		internal double until;     // scaled time a WaitForSeconds waits for
		internal Coroutine inner;  // a coroutine it waits on
	}

	internal static class Fmt
	{
		internal static string F(float v, string f) => v.ToString(f, CultureInfo.InvariantCulture);
	}
}
