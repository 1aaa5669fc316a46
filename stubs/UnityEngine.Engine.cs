// Stand-in for the engine (UnityEngine): the frame loop (Engine), component life cycle, coroutines,
// Instantiate's deep clone, Destroy, Time and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FrameTime = 1f / 60f;
		public static int Frame { get; private set; }
		internal static double now;
		// Exceptions thrown by scripts; the engine logs them and goes on, so do we.
		public static readonly List<Exception> Errors = new List<Exception>();
		public static event Action OnReset;
		static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		public static IReadOnlyList<GameObject> Objects => objects;

		// One frame: input, Start of new components, Update, coroutines, then pending Destroys.
		public static void Step()
		{
			Frame++;
			now += FrameTime;
			Input.NextFrame();
			Component[] snap = comps.ToArray();
			foreach (Component c in snap)
				if (c is MonoBehaviour b && b.live && !b.started) {
					b.started = true;
					if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e, "Start");
				}
			// Only Update is sent each frame here; this loop sends no FixedUpdate or LateUpdate,
			// both of which Unity also sends.
			foreach (Component c in snap)
				if (c is MonoBehaviour b && b.live && b.started) Call(b, "Update");
			foreach (Coroutine r in routines.ToArray())
				if (!r.done && (r.inner != null ? r.inner.done : r.until >= 0 ? now + 1e-5 >= r.until : Frame > r.frame)) Advance(r);
			routines.RemoveAll(r => r.done);
			while (doomed.Count > 0) {
				Object[] d = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in d) DestroyNow(o);
			}
			comps.RemoveAll(c => c.destroyed);
			objects.RemoveAll(g => g.destroyed);
		}

		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < n; i++) Step();
		}

		// Forgets every object (they then compare equal to null), coroutine, input and time.
		public static void Reset()
		{
			foreach (GameObject g in objects) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear(); comps.Clear(); routines.Clear(); doomed.Clear(); Errors.Clear();
			Frame = 0; now = 0;
			Input.Clear();
			PlayerPrefs.Forget();
			OnReset?.Invoke();
		}

		internal static void Register(GameObject g) => objects.Add(g);

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine(e);
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo FindMethod(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
			for (Type k = t; m == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				m = k.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return methods[(t, name)] = m;
		}

		static object Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(b, null); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return null;
		}

		// Brings one behaviour's messages in line with its state: Awake when first active in the
		// hierarchy, OnEnable/OnDisable as (active and enabled) changes.
		internal static void Sync(MonoBehaviour b)
		{
			bool act = !b.destroyed && b.go.activeInHierarchy;
			if (act && !b.awoken) { b.awoken = true; Call(b, "Awake"); act = !b.destroyed && b.go.activeInHierarchy; }
			bool on = act && b._enabled;
			if (on && !b.live) { b.live = true; Call(b, "OnEnable"); }
			else if (!on && b.live) { b.live = false; Call(b, "OnDisable"); }
		}

		// Called when g's activeInHierarchy changed; inactive objects lose their coroutines.
		internal static void Refresh(GameObject g)
		{
			bool act = g.activeInHierarchy;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b) { Sync(b); if (!act) StopCoroutines(b, null); }
			foreach (Transform t in g.transform.children.ToArray())
				if (t.go.activeSelf) Refresh(t.go);
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = g;
			g.components.Add(c);
			comps.Add(c);
			foreach (FieldInfo f in SerializedFields(type))
				if (f.GetValue(c) == null && (f.FieldType.IsArray || IsList(f.FieldType)) && CopyValue(null, f.FieldType, null, 0) is object v && v != Skip)
					f.SetValue(c, v);
			if (c is MonoBehaviour b) Sync(b);
			return c;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator it, string name)
		{
			if (it == null) return null;
			if (b.destroyed || !b.go.activeInHierarchy) {
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
				return null;
			}
			Coroutine r = new Coroutine { it = it, owner = b, name = name };
			routines.Add(r);
			Advance(r);
			return r;
		}

		static void Advance(Coroutine r)
		{
			r.inner = null; r.until = -1;
			bool more;
			try { more = r.it.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more) { r.done = true; return; }
			r.frame = Frame;
			object y = r.it.Current;
			// Anything else yielded, including null or a WaitForEndOfFrame, makes the routine wait
			// for the next frame; Unity resumes after a WaitForEndOfFrame at the end of the same
			// frame.
			if (y is WaitForSeconds w) r.until = now + w.seconds;
			else if (y is IEnumerator e) r.inner = StartCoroutine(r.owner, e, null);
			else if (y is Coroutine c) r.inner = c;
		}

		internal static void StopCoroutines(MonoBehaviour b, string name)
		{
			foreach (Coroutine r in routines)
				if (ReferenceEquals(r.owner, b) && (name == null || r.name == name)) r.done = true;
		}

		// ---- Destroy ----
		internal static void Destroy(Object o)
		{
			if (o != null && !doomed.Contains(o)) doomed.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g) {
				foreach (Transform t in g.transform.children.ToArray()) DestroyNow(t.go);
				foreach (Component c in g.components.ToArray()) Kill(c);
				if ((object)g.transform.p != null) g.transform.p.children.Remove(g.transform);
				g.destroyed = true;
			}
			else if (o is Component c) {
				// Unity also refuses to destroy a Transform, but it logs an error; here the
				// request is dropped silently.
				if (c is Transform) return;
				Kill(c);
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c is MonoBehaviour b) {
				if (b.live) { b.live = false; Call(b, "OnDisable"); }
				StopCoroutines(b, null);
				if (b.awoken) Call(b, "OnDestroy");
			}
			c.destroyed = true;
		}

		// ---- Instantiate: deep clone of the tree; serialized fields copied, in-tree references remapped ----
		static readonly object Skip = new object();

		internal static Object Clone(Object original, Transform parent)
		{
			GameObject src = original is Component oc ? oc.go : original as GameObject;
			if (src == null) return original.Copy();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> pairs = new List<Component>();
			GameObject root = Shell(src, map, pairs, true);
			root.name = src.name + "(Clone)";
			if (parent == null) root.transform.localPosition = src.transform.position;
			else root.transform.SetParent(parent, false);
			for (int i = 0; i < pairs.Count; i += 2) {
				CopyFields(pairs[i], pairs[i + 1], map, 0);
				if (pairs[i] is Behaviour ob) ((Behaviour)pairs[i + 1])._enabled = ob._enabled;
			}
			root.activeSelf = src.activeSelf;
			if (root.activeInHierarchy) Refresh(root);
			return map[original];
		}

		static GameObject Shell(GameObject src, Dictionary<Object, Object> map, List<Component> pairs, bool isRoot)
		{
			GameObject g = new GameObject(src.name) { tag = src.tag };
			g.activeSelf = !isRoot && src.activeSelf;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localScale = src.transform.localScale;
			g.transform.localEulerAngles = src.transform.localEulerAngles;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				comps.Add(n);
				map[c] = n;
				pairs.Add(c); pairs.Add(n);
			}
			foreach (Transform t in src.transform.children) {
				GameObject cg = Shell(t.go, map, pairs, false);
				cg.transform.p = g.transform;
				g.transform.children.Add(cg.transform);
			}
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		// Fields the engine's serializer keeps: public (not static/readonly/[NonSerialized]) or [SerializeField].
		static FieldInfo[] SerializedFields(Type t)
		{
			if (fieldCache.TryGetValue(t, out FieldInfo[] r)) return r;
			List<FieldInfo> l = new List<FieldInfo>();
			for (Type k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) l.Add(f);
			return fieldCache[t] = l.ToArray();
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType())) {
				object v = CopyValue(f.GetValue(src), f.FieldType, map, depth);
				if (v != Skip) f.SetValue(dst, v);
			}
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		static bool IsPlainClass(Type t) => t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
			&& t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
		static bool IsElement(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlainClass(t);

		// The copy of a serialized value (Skip when the serializer would not keep the field's type);
		// null lists and arrays become empty ones.
		static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (depth > 10) return Skip;
			if (t.IsValueType || t == typeof(string)) return v;
			if (typeof(Object).IsAssignableFrom(t)) return v is Object o && map != null && map.TryGetValue(o, out Object n) ? n : v;
			if (t.IsArray) {
				Type et = t.GetElementType();
				if (t.GetArrayRank() != 1 || !IsElement(et)) return Skip;
				Array a = v as Array;
				Array na = Array.CreateInstance(et, a == null ? 0 : a.Length);
				for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
				return na;
			}
			if (IsList(t)) {
				Type et = t.GetGenericArguments()[0];
				if (!IsElement(et)) return Skip;
				IList nl = (IList)Activator.CreateInstance(t);
				if (v != null) foreach (object e in (IList)v) nl.Add(CopyValue(e, et, map, depth + 1));
				return nl;
			}
			if (!IsPlainClass(t)) return Skip;
			if (v == null) return null;
			object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, c, map, depth + 1);
			return c;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Every frame here lasts exactly FrameTime, whereas Unity's deltaTime is the measured
		/// length of the last frame, scaled by timeScale.
		/// </summary>
		public static float deltaTime => Engine.FrameTime;
		public static float time => (float)Engine.now;
	}

	/// <summary>
	/// These members are numbered from 0 upward and do not have Unity's KeyCode values, so a key
	/// stored or cast as an int will not match the engine's.
	/// </summary>
	public enum KeyCode { None, Escape, Space, Return, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	// Fed by the start program and tests; each fed event takes effect on its own following frame.
	public static class Input
	{
		static readonly Queue<(int kind, Vector3 pos, KeyCode key)> feed = new Queue<(int, Vector3, KeyCode)>();
		static bool down, held, up;
		static KeyCode key;
		public static Vector3 mousePosition { get; private set; }

		public static void FeedMouseDown(Vector3 screenPos) => feed.Enqueue((0, screenPos, KeyCode.None));
		public static void FeedMouseMove(Vector3 screenPos) => feed.Enqueue((1, screenPos, KeyCode.None));
		public static void FeedMouseUp(Vector3 screenPos) => feed.Enqueue((2, screenPos, KeyCode.None));
		public static void FeedKey(KeyCode k) => feed.Enqueue((3, Vector3.zero, k));

		/// <summary>
		/// Only the left button, 0, is modelled; buttons 1 and 2 always read false here, although
		/// Unity reports them.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKeyDown(KeyCode k) => k != KeyCode.None && key == k;

		internal static void NextFrame()
		{
			down = up = false;
			key = KeyCode.None;
			if (feed.Count == 0) return;
			var e = feed.Dequeue();
			if (e.kind == 3) { key = e.key; return; }
			mousePosition = e.pos;
			if (e.kind == 0) down = held = true;
			else if (e.kind == 2) { held = false; up = true; }
		}

		internal static void Clear()
		{
			feed.Clear();
			down = held = up = false;
			key = KeyCode.None;
			mousePosition = Vector3.zero;
		}
	}
}
