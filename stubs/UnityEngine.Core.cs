// Stand-in for the engine (UnityEngine): objects, game objects, components, transforms, coroutine types, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }

		public static Object Instantiate(Object original) => Engine.Clone(original, null);
		public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
		// Takes effect at the end of the current frame, as the engine does.
		public static void Destroy(Object obj) => Engine.Destroy(obj);

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";
		internal Object Copy() => (Object)MemberwiseClone();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform _transform;
		string _tag = "Untagged";
		public bool activeSelf { get; internal set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			Engine.Register(this);
		}
		public Transform transform => _transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity throws when the tag is not defined
		/// in the project's tag list.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }
		public bool CompareTag(string t) => _tag == t;
		public bool activeInHierarchy => activeSelf && ((object)_transform.p == null || _transform.p.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) Engine.Refresh(this);
		}
		// T may be an interface or a base class.
		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}
		public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T));
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) => go.CompareTag(t);
		public T GetComponent<T>() => go.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour b) Engine.Sync(b); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;   // live: OnEnable delivered (active in hierarchy and enabled)
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName)
		{
			// If no parameterless method has this name, m is null and the Invoke throws; Unity
			// instead logs that the coroutine couldn't be started.
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}
		// Stops only coroutines started by that name.
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
		public void StopCoroutine(Coroutine routine) { routine.done = true; }
		public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
	}

	// World position = parent's world position + local position (parents' rotation and scale are left out).
	public class Transform : Component
	{
		internal Transform p;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Vector3 position
		{
			get { return (object)p == null ? localPosition : p.position + localPosition; }
			set { localPosition = (object)p == null ? value : value - p.position; }
		}
		public Transform parent { get { return p; } set { SetParent(value, true); } }
		public void SetParent(Transform parent) => SetParent(parent, true);
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 wp = position;
			bool was = go.activeInHierarchy;
			if ((object)p != null) p.children.Remove(this);
			p = parent == null ? null : parent;
			if ((object)p != null) p.children.Add(this);
			if (worldPositionStays) position = wp;
			if (was != go.activeInHierarchy) Engine.Refresh(go);
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator it;
		internal MonoBehaviour owner;
		internal string name;
		internal bool done;
		internal int frame;
		internal double until = -1;
		internal Coroutine inner;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
	}
}
