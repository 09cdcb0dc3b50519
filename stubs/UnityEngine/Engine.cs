// Stand-in for the Unity engine's player loop: frames, life cycle messages, coroutines, destruction, Instantiate, scenes and triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		static readonly List<Animation> animations = new List<Animation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> to_destroy = new List<Object>();
		static readonly List<GameObject> deferred = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<long, (Collider a, Collider b)> touching = new Dictionary<long, (Collider, Collider)>();
		static int defer;
		static bool in_frame, end_of_frame;
		static string pending_scene;
		static AsyncOperation pending_async;

		public static event Action OnFrame;
		public static event Action OnReset;
		public static bool QuitRequested { get; internal set; }

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		public static void Wait(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 30); i > 0; i--) Step();
		}

		public static void Step()
		{
			in_frame = true;
			Time.Advance();
			// Each frame sends only Start and Update to behaviours; Unity also sends FixedUpdate
			// and LateUpdate.
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.on && !b.started && !b.destroyed)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
				}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.on && b.started && !b.destroyed) Call(b, "Update");
			RunCoroutines();
			if (OnFrame != null)
				foreach (Action a in OnFrame.GetInvocationList()) Guard(a);
			foreach (Animation a in animations.ToArray())
				if (!a.destroyed && a.enabled && a.gameObject.activeInHierarchy) a.Advance(Time.deltaTime);
			// Trigger messages come after Update and OnFrame and are based only on bounding
			// spheres, with no Rigidbody or isTrigger check; Unity sends them from its physics
			// step before Update, for the real collider shapes.
			Triggers();
			end_of_frame = true;
			RunCoroutines();
			end_of_frame = false;
			while (to_destroy.Count > 0)
			{
				Object[] list = to_destroy.ToArray();
				to_destroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			Sweep();
			// An async load finishes in the sixth Step after the request: over the first five
			// Steps progress reads 0.18, 0.36, 0.54, 0.72 and 0.9, then the scene loads and isDone
			// turns true. Only one async load is held, so a second request replaces the first; in
			// Unity the timing follows the real load.
			if (pending_async != null && ++pending_async.frames > 5) { AsyncOperation op = pending_async; pending_async = null; op.isDone = true; op.progress = 1f; LoadNow(op.scene); }
			else if (pending_async != null) pending_async.progress = Math.Min(0.9f, pending_async.frames * 0.18f);
			if (pending_scene != null) { string s = pending_scene; pending_scene = null; LoadNow(s); }
			Input.EndFrame();
			in_frame = false;
		}

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			foreach (Coroutine c in coroutines) c.done = true;
			objects.Clear(); behaviours.Clear(); colliders.Clear(); animations.Clear(); coroutines.Clear();
			to_destroy.Clear(); deferred.Clear(); touching.Clear();
			defer = 0; pending_scene = null; pending_async = null; in_frame = end_of_frame = false;
			Time.Reset(); Input.Reset();
			QualitySettings.SetQualityLevel(1);
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			Debug.ErrorCount = 0;
			QuitRequested = false;
			OnReset?.Invoke();
		}

		// Sends OnApplicationPause(paused) to every active behaviour, as a phone does when the app goes to the background and back.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnApplicationPause", paused);
			if (paused) PlayerPrefs.Save();
		}

		/// <summary>
		/// Only OnApplicationQuit is sent and a flag is set, and the objects stay alive; Unity then
		/// disables and destroys them, sending OnDisable and OnDestroy.
		/// </summary>
		internal static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		// ---- messages, by reflection like Unity (private methods and base classes included)
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo Method(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == args) { m = mi; break; }
			return methods[(type, name, args)] = m;
		}
		internal static object Call(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// ---- objects and life cycle
		internal static void AddObject(GameObject go)
		{
			objects.Add(go);
			if (defer > 0) { go.pending = true; deferred.Add(go); }
		}
		internal static void Register(Component c)
		{
			if (c is MonoBehaviour b) behaviours.Add(b);
			else if (c is Collider col) colliders.Add(col);
			else if (c is Animation a) animations.Add(a);
		}

		// Awake the first time the behaviour's object is active, then OnEnable when enabled.
		internal static void Activate(MonoBehaviour b)
		{
			if (b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabled_flag && !b.on && !b.destroyed && b.gameObject.activeInHierarchy) { b.on = true; Call(b, "OnEnable"); }
		}
		static void Deactivate(MonoBehaviour b)
		{
			if (b.on) { b.on = false; Call(b, "OnDisable"); }
			StopCoroutines(b);
		}
		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (b.enabled_flag) { if (b.awoken && !b.gameObject.pending) Activate(b); }
			else if (b.on) { b.on = false; Call(b, "OnDisable"); }
		}

		// go's activeInHierarchy changed: its subtree (down to objects inactive themselves) follows.
		internal static void ActiveChanged(GameObject go, bool now_active)
		{
			if (!go.pending)
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b) { if (now_active) Activate(b); else Deactivate(b); }
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.active_self) ActiveChanged(child.gameObject, now_active);
		}

		static void BeginDefer() => defer++;
		static void EndDefer()
		{
			if (--defer > 0) return;
			GameObject[] list = deferred.ToArray();
			deferred.Clear();
			foreach (GameObject go in list) go.pending = false;
			foreach (GameObject go in list)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour b) Activate(b);
		}

		// ---- destruction: at the end of the frame
		internal static void Destroy(Object obj)
		{
			if (obj == null || to_destroy.Contains(obj)) return;
			to_destroy.Add(obj);
		}
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) ActiveChanged(go, false);
				go.transform.parent_t?.children.Remove(go.transform);
				Kill(go);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b) { Deactivate(b); if (b.awoken) Call(b, "OnDestroy"); }
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}
		static void Kill(GameObject go)
		{
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour b) { StopCoroutines(b); if (b.awoken) Call(b, "OnDestroy"); }
				c.destroyed = true;
			}
			go.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
		}
		static void Sweep()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(o => o.destroyed);
			colliders.RemoveAll(o => o.destroyed);
			animations.RemoveAll(o => o.destroyed);
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Resume(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, owner)) c.done = true;
		}
		static void Resume(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			c.frame = Time.frameCount;
			c.end_of_frame = y is WaitForEndOfFrame;
			c.until = y is WaitForSeconds w ? Time.now + w.seconds : 0;
			// Any other yielded value, an AsyncOperation included, resumes on the next frame;
			// Unity waits until the AsyncOperation is done.
			c.inner = y as Coroutine;
			// WaitForEndOfFrame yielded before this frame's end resumes at it; otherwise at the next frame's end.
			if (c.end_of_frame && (!in_frame || end_of_frame)) c.frame++;
		}
		static void RunCoroutines()
		{
			int f = Time.frameCount;
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.end_of_frame != end_of_frame) continue;
				bool ready = end_of_frame ? f >= c.frame : c.inner != null ? c.inner.done : f > c.frame && Time.now >= c.until - 1e-6;
				if (ready) Resume(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- Instantiate: the hierarchy is copied first, then serialized fields, then Awake/OnEnable run on the copy
		internal static Object Clone(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			BeginDefer();
			GameObject copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			copy.transform.local_position = src.transform.position;
			copy.transform.local_rotation = src.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from)
				{
					var to = (Component)pair.Value;
					foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
					if (from is Behaviour bf) ((Behaviour)to).enabled_flag = bf.enabled_flag;
				}
			EndDefer();
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, active_self = src.active_self };
			if (src.transform is RectTransform) go.AddComponent(src.transform.GetType());
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform;
			t.local_position = src.transform.local_position; t.local_rotation = src.transform.local_rotation; t.local_scale = src.transform.local_scale;
			if (parent != null) { t.parent_t = parent; parent.children.Add(t); }
			for (int i = 1; i < src.components.Count; i++) map[src.components[i]] = go.AddComponent(src.components[i].GetType());
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		// The fields Unity would serialize: public or [SerializeField], not [NonSerialized], of a serializable type.
		static readonly Dictionary<Type, List<FieldInfo>> field_cache = new Dictionary<Type, List<FieldInfo>>();
		static List<FieldInfo> SerializedFields(Type type)
		{
			if (field_cache.TryGetValue(type, out List<FieldInfo> list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType)) list.Add(f);
			return field_cache[type] = list;
		}
		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			return t.IsSerializable && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}
		static bool Element(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(t);
		static object CopyValue(object v, Type t, Dictionary<Object, Object> map)
		{
			// A null field stays null in the copy; Unity's serializer gives a null field of a
			// serializable class a new instance.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (t.IsArray)
			{
				var a = (Array)v;
				Type e = t.GetElementType();
				Array r = Array.CreateInstance(e, a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), e, map), i);
				return r;
			}
			if (v is IList list)
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object x in list) r.Add(CopyValue(x, t.GetGenericArguments()[0], map));
				return r;
			}
			if (!t.IsClass || t == typeof(string)) return v;
			object copy = Activator.CreateInstance(v.GetType(), true);
			foreach (FieldInfo f in SerializedFields(v.GetType())) f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map));
			return copy;
		}

		// ---- scenes
		internal static bool KnownScene(string name)
		{
			if (scenes.ContainsKey(name)) return true;
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return false;
		}
		internal static void LoadScene(string name)
		{
			if (!KnownScene(name)) return;
			// Inside a frame, the load waits for the end of Step; between frames it happens at
			// once, whereas Unity always completes it in the next frame.
			if (in_frame) pending_scene = name;
			else LoadNow(name);
		}
		internal static AsyncOperation LoadSceneAsync(string name)
		{
			if (!KnownScene(name)) return null;
			return pending_async = new AsyncOperation { scene = name };
		}
		// Destroys every root object not kept by DontDestroyOnLoad, then builds the scene with Awake deferred until it is complete.
		static void LoadNow(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent_t == null && !go.keep_on_load) DestroyNow(go);
			Sweep();
			BeginDefer();
			try { scenes[name](); }
			finally { EndDefer(); }
		}

		// ---- triggers: pairs of enabled colliders on active objects whose bounding spheres overlap
		static void Triggers()
		{
			var live = new List<Collider>();
			foreach (Collider c in colliders)
				if (c.enabled && !c.destroyed && c.gameObject.activeInHierarchy) live.Add(c);
			int n = live.Count;
			float[] x = new float[n], y = new float[n], z = new float[n], r = new float[n];
			for (int i = 0; i < n; i++) { Vector3 p = live[i].WorldCenter(); x[i] = p.x; y[i] = p.y; z[i] = p.z; r[i] = live[i].WorldRadius(); }
			// A pair where no script hears triggers sends nothing (fallen fruit piles up by the hundred).
			bool[] hears = new bool[n];
			for (int i = 0; i < n; i++)
				foreach (Component c in live[i].gameObject.components)
					hears[i] |= c is MonoBehaviour && (Method(c.GetType(), "OnTriggerEnter", 1) != null || Method(c.GetType(), "OnTriggerExit", 1) != null);
			var now = new Dictionary<long, (Collider, Collider)>();
			var enter = new List<(Collider, Collider)>();
			// Sweep along x: sorted by the spheres' low x, a sphere can only meet those starting before its high x.
			float[] lo = new float[n];
			int[] order = new int[n];
			for (int i = 0; i < n; i++) { lo[i] = x[i] - r[i]; order[i] = i; }
			Array.Sort(lo, order);
			// next[m]: the first hearer at or after m in that order, so a deaf collider skips to hearers.
			int[] next = new int[n + 1];
			next[n] = n;
			for (int m = n - 1; m >= 0; m--) next[m] = hears[order[m]] ? m : next[m + 1];
			for (int k = 0; k < n; k++)
				for (int i = order[k], m = hears[i] ? k + 1 : next[k + 1]; m < n && lo[m] < x[i] + r[i]; m = hears[i] ? m + 1 : next[m + 1])
				{
					int j = order[m];
					float dx = x[i] - x[j], dy = y[i] - y[j], dz = z[i] - z[j], rr = r[i] + r[j];
					if (dx * dx + dy * dy + dz * dz >= rr * rr) continue;
					Collider a = live[i], b = live[j];
					// Colliders of one object or of an object and its descendants form one compound body.
					if (Within(a.transform, b.transform) || Within(b.transform, a.transform)) continue;
					long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
					now[key] = (a, b);
					if (!touching.ContainsKey(key)) enter.Add((a, b));
				}
			var exit = new List<(Collider, Collider)>();
			foreach (KeyValuePair<long, (Collider a, Collider b)> p in touching)
				if (!now.ContainsKey(p.Key) && Live(p.Value.a) && Live(p.Value.b)) exit.Add(p.Value);
			touching = now;
			foreach (var (a, b) in enter) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
			foreach (var (a, b) in exit) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
		}
		static bool Within(Transform t, Transform ancestor)
		{
			for (; t != null; t = t.parent_t)
				if (ReferenceEquals(t, ancestor)) return true;
			return false;
		}
		static bool Live(Collider c) => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy;
		static void Send(Collider to, string message, Collider other)
		{
			foreach (Component c in to.gameObject.components.ToArray())
				if (c is MonoBehaviour b && b.awoken && !b.destroyed) Call(b, message, other);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal int frames;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
	}
}
