// Stand-in for Unity's engine (UnityEngine): the object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string m_Name = "";
		internal bool destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public override string ToString () => name + " (" + GetType ().FullName + ")";

		static bool Alive (Object o) => (object)o != null && !o.destroyed;

		public static implicit operator bool (Object o) => Alive (o);

		public static bool operator == (Object a, Object b)
		{
			if ((object)a == null) return !Alive (b);
			if ((object)b == null) return !Alive (a);
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) => !(a == b);

		// Without a parent the clone keeps the original's world pose; with one, worldPositionStays as Unity.
		public static T Instantiate<T> (T original) where T : Object => (T)Cloner.Clone (original, null, true);

		public static T Instantiate<T> (T original, Transform parent, bool worldPositionStays = false) where T : Object
			=> (T)Cloner.Clone (original, parent, worldPositionStays);

		public static void Destroy (Object obj, float t = 0f)
		{
			if (obj) EngineLoop.Destroy (obj, t);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			// Any target is moved by way of its root, so a child object carries its whole
			// hierarchy along; Unity's DontDestroyOnLoad only works on root objects and leaves
			// others in place with a warning.
			var g = target as GameObject ?? ((Component)target).gameObject;
			g.transform.root.gameObject.scene = EngineLoop.DontDestroyScene;
		}

		// Components of type T on objects active in the hierarchy.
		public static T[] FindObjectsOfType<T> () where T : Object
		{
			var list = new List<T> ();
			// Only components on active objects are gathered, so FindObjectsOfType<GameObject>
			// returns an empty array here, whereas Unity also finds GameObjects.
			foreach (var g in EngineLoop.roots.ToArray ())
				g.Collect (list, false, false);
			return list.ToArray ();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component> ();
		internal bool m_Active = true;
		internal bool asset;	// a Resources template, or a clone being built: never active in the hierarchy
		internal string scene;	// for roots
		/// <summary>
		/// A plain field, so any value is kept; Unity's layer setter rejects values outside 0..31
		/// with an error.
		/// </summary>
		public int layer;

		public Transform transform { get; private set; }

		public GameObject gameObject => this;

		public GameObject (string name) : this (name, true) { }

		internal GameObject (string name, bool register)
		{
			this.name = name;
			SetTransform (new Transform ());
			if (register) EngineLoop.AddRoot (this);
		}

		void SetTransform (Transform t)
		{
			t.gameObject = this;
			if (transform != null) {
				t.Replace (transform);
				transform.destroyed = true;
				comps [0] = t;
			} else comps.Add (t);
			transform = t;
		}

		public bool activeSelf => m_Active;

		public bool activeInHierarchy {
			get {
				if (!m_Active || destroyed) return false;
				var p = transform.m_Parent;
				return p != null ? p.gameObject.activeInHierarchy : !asset;
			}
		}

		public void SetActive (bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			Life.Changed (this, was);
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof(T));

		public Component AddComponent (Type type)
		{
			var c = Add (type);
			if (activeInHierarchy) Life.Wake (c);
			return c;
		}

		// Creates the component without lifecycle; a RectTransform replaces the Transform.
		internal Component Add (Type type)
		{
			if (typeof(Transform).IsAssignableFrom (type)) {
				if (type != transform.GetType ()) SetTransform (new RectTransform ());
				return transform;
			}
			var prev = Component.building;
			Component.building = this;
			try {
				var c = (Component)Activator.CreateInstance (type, true);
				c.gameObject = this;
				comps.Add (c);
				EngineLoop.comps.Add (c);
				return c;
			} finally {
				Component.building = prev;
			}
		}

		public T GetComponent<T> ()
		{
			foreach (var c in comps)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}

		public Component GetComponent (Type type)
		{
			foreach (var c in comps)
				if (type.IsInstanceOfType (c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T> ()
		{
			var list = new List<T> ();
			foreach (var c in comps)
				if (c is T t && !c.destroyed) list.Add (t);
			return list.ToArray ();
		}

		public T GetComponentInChildren<T> (bool includeInactive = false)
		{
			var list = new List<T> ();
			Collect (list, includeInactive, true);
			return list.Count > 0 ? list [0] : default(T);
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false)
		{
			var list = new List<T> ();
			Collect (list, includeInactive, false);
			return list.ToArray ();
		}

		public void GetComponentsInChildren<T> (List<T> results)
		{
			results.Clear ();
			Collect (results, false, false);
		}

		internal void Collect<T> (List<T> list, bool inactive, bool first)
		{
			if (inactive || activeInHierarchy) Walk (list, inactive, first);
		}

		bool Walk<T> (List<T> list, bool inactive, bool first)
		{
			foreach (var c in comps)
				if (c is T t && !c.destroyed) {
					list.Add (t);
					if (first) return true;
				}
			foreach (var ch in transform.children)
				if ((inactive || ch.gameObject.m_Active) && ch.gameObject.Walk (list, inactive, first)) return true;
			return false;
		}

		// Calls the method on every MonoBehaviour of an active object (private methods too).
		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool any = false;
			foreach (var c in comps.ToArray ())
				if (c is MonoBehaviour && !c.destroyed && Life.Send (c, methodName, value)) any = true;
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		[ThreadStatic] internal static GameObject building;
		internal int state;	// 0 new, 1 in Awake, 2 awake

		public GameObject gameObject { get; internal set; }

		public Component () { gameObject = building; }

		public Transform transform => gameObject.transform;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal virtual bool On => true;

		public T GetComponent<T> () => gameObject.GetComponent<T> ();

		public Component GetComponent (Type type) => gameObject.GetComponent (type);

		public T[] GetComponents<T> () => gameObject.GetComponents<T> ();

		public T GetComponentInChildren<T> (bool includeInactive = false) => gameObject.GetComponentInChildren<T> (includeInactive);

		public T[] GetComponentsInChildren<T> (bool includeInactive = false) => gameObject.GetComponentsInChildren<T> (includeInactive);

		public void GetComponentsInChildren<T> (List<T> results) => gameObject.GetComponentsInChildren (results);

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
			=> gameObject.SendMessage (methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		internal override bool On => m_Enabled;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (state == 2 && gameObject.activeInHierarchy) Life.Call (this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine) => EngineLoop.StartCoroutine (this, routine, null);

		public Coroutine StartCoroutine (string methodName, object value = null)
		{
			var m = Life.Method (GetType (), methodName, value != null);
			if (m == null) {
				Debug.LogError ("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var r = (IEnumerator)m.Invoke (this, m.GetParameters ().Length == 0 ? null : new[] { value });
			return EngineLoop.StartCoroutine (this, r, methodName);
		}

		public void StopCoroutine (Coroutine routine)
		{
			if (routine != null) routine.done = true;
		}

		public void StopCoroutine (string methodName)
		{
			foreach (var co in EngineLoop.coroutines)
				if (co.owner == (object)this && co.method == methodName) co.done = true;
		}

		public void StopAllCoroutines ()
		{
			foreach (var co in EngineLoop.coroutines)
				if (co.owner == (object)this) co.done = true;
		}

		public void Invoke (string methodName, float time) => EngineLoop.Invoke (this, methodName, time);
	}
}
