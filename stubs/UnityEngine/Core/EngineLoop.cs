// Stand-in for Unity's player loop: loads a scene and runs frames on a simulated clock; lifecycle messages, coroutines, Invoke, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>Components of other stand-ins (Animator, NavMeshAgent, ...) that the loop ticks.</summary>
	internal interface IFrameTick
	{
		/// <summary>Called once a frame, after Update, while the component is active and enabled.</summary>
		void FrameTick ();
	}

	public static class Time
	{
		internal static double now;
		internal static bool inFixed;

		public static float deltaTime => inFixed ? EngineLoop.FixedStep : EngineLoop.FrameStep;
		public static float fixedDeltaTime => EngineLoop.FixedStep;
		public static float time => (float)now;
		public static float realtimeSinceStartup => (float)now;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal bool done;
		internal object wait;
		internal int frame, pass;
		internal double until;
	}

	// Messages by name (private and inherited methods too), and activation as Unity does it.
	internal static class Life
	{
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo> ();

		internal static MethodInfo Method (Type type, string name, bool arg)
		{
			var key = (type, name, arg);
			if (cache.TryGetValue (key, out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				foreach (var mi in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters ().Length <= (arg ? 1 : 0) && !mi.IsGenericMethodDefinition
						&& (m == null || mi.GetParameters ().Length > m.GetParameters ().Length)) m = mi;
			return cache [key] = m;
		}

		internal static bool Send (Component c, string name, object arg)
		{
			var m = Method (c.GetType (), name, true);
			if (m == null) return false;
			Invoke (c, m, m.GetParameters ().Length == 0 ? null : new[] { arg });
			return true;
		}

		internal static void Call (Component c, string name)
		{
			var m = Method (c.GetType (), name, false);
			if (m != null) Invoke (c, m, null);
		}

		static void Invoke (Component c, MethodInfo m, object[] args)
		{
			try {
				if (m.Invoke (c, args) is IEnumerator e && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine (e);
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException);
			}
		}

		internal static void Wake (Component c)
		{
			if (c is Transform) return;
			c.state = 1;
			Call (c, "Awake");
			c.state = 2;
			if (c.On && !c.destroyed && c.gameObject.activeInHierarchy) Call (c, "OnEnable");
		}

		internal static void Changed (GameObject g, bool was)
		{
			if (g.activeInHierarchy == was) return;
			if (was) Deactivate (g);
			else Activate (g);
		}

		static void Activate (GameObject g)
		{
			foreach (var c in g.comps.ToArray ()) {
				if (!g.activeInHierarchy) return;
				if (c.state == 0) Wake (c);
				else if (c.state == 2 && c.On && !(c is Transform)) Call (c, "OnEnable");
			}
			foreach (var ch in g.transform.children.ToArray ())
				if (ch.gameObject.m_Active && g.activeInHierarchy) Activate (ch.gameObject);
		}

		internal static void Deactivate (GameObject g)
		{
			foreach (var c in g.comps.ToArray ()) {
				if (c is MonoBehaviour mb) mb.StopAllCoroutines ();
				if (c.state == 2 && c.On && !(c is Transform)) Call (c, "OnDisable");
			}
			foreach (var ch in g.transform.children.ToArray ())
				if (ch.gameObject.m_Active) Deactivate (ch.gameObject);
		}

		// Immediate destruction: OnDisable (if active), OnDestroy (if awoken), then gone.
		internal static void DestroyNow (Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g) {
				if (g.activeInHierarchy) Deactivate (g);
				Kill (g);
				var p = g.transform.m_Parent;
				if (p != null) p.children.Remove (g.transform);
				else EngineLoop.roots.Remove (g);
			} else if (o is Component c && !(c is Transform)) {
				if (c is MonoBehaviour mb) mb.StopAllCoroutines ();
				if (c.state == 2 && c.On && c.gameObject.activeInHierarchy) Call (c, "OnDisable");
				if (c.state == 2) Call (c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.comps.Remove (c);
			} else if (!(o is Component)) o.destroyed = true;
		}

		static void Kill (GameObject g)
		{
			foreach (var c in g.comps.ToArray ()) {
				if (c.state == 2 && !(c is Transform)) Call (c, "OnDestroy");
				c.destroyed = true;
			}
			foreach (var ch in g.transform.children.ToArray ()) Kill (ch.gameObject);
			g.destroyed = true;
		}
	}

	public static class EngineLoop
	{
		internal const float FrameStep = 1f / 60f, FixedStep = 0.02f;
		internal const string DontDestroyScene = "DontDestroyOnLoad";

		/// <summary>Called at the start of each frame (Photon's message pump, ...).</summary>
		internal static readonly List<Action> FrameHooks = new List<Action> ();
		/// <summary>Called by Reset (other stand-ins clear their static state there); kept across resets.</summary>
		internal static readonly List<Action> ResetHooks = new List<Action> ();

		internal static readonly List<GameObject> roots = new List<GameObject> ();
		internal static readonly List<Component> comps = new List<Component> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<(MonoBehaviour mb, string name, double due, int frame)> invokes = new List<(MonoBehaviour, string, double, int)> ();
		static readonly List<(Object o, double due)> destroys = new List<(Object, double)> ();
		// Work running on other threads (web requests): waited for, then its completion runs at the next frame's start.
		internal static readonly List<(Task work, Action done)> posted = new List<(Task, Action)> ();
		internal static string activeScene = "";
		internal static string pendingScene;
		internal static LoadSceneMode pendingMode;
		internal static int frameCount;
		static int pass;
		static double fixedAcc;

		internal static void AddRoot (GameObject g)
		{
			if (g.scene == null) g.scene = activeScene;
			roots.Add (g);
		}

		/// <summary>Destroys everything and clears scene, clock, caches and hooks: the game can start again in-process.</summary>
		public static void Reset ()
		{
			foreach (var g in roots.ToArray ()) Life.DestroyNow (g);
			roots.Clear ();
			comps.Clear ();
			coroutines.Clear ();
			invokes.Clear ();
			destroys.Clear ();
			FrameHooks.Clear ();
			posted.Clear ();
			activeScene = "";
			pendingScene = null;
			frameCount = pass = 0;
			Time.now = fixedAcc = 0;
			Resources.Clear ();
			PlayerPrefs.Clear ();
			GUILayout.printed.Clear ();
			SceneManager.Clear ();
			foreach (var h in ResetHooks) h ();
		}

		/// <summary>Loads a scene at once (the first scene).</summary>
		public static void LoadScene (string name) => SceneManager.Load (name, LoadSceneMode.Single);

		/// <summary>Roots of every loaded scene, DontDestroyOnLoad ones too.</summary>
		public static GameObject[] Roots () => roots.ToArray ();

		/// <summary>A GameObject by path from a root, e.g. "Boot/UIRoot/UIMain/btnPlay".</summary>
		public static GameObject Find (string path)
		{
			int i = path.IndexOf ('/');
			string first = i < 0 ? path : path.Substring (0, i);
			foreach (var g in roots.ToArray ()) {
				if (g.name != first) continue;
				var t = i < 0 ? g.transform : g.transform.Find (path.Substring (i + 1));
				if (t != null) return t.gameObject;
			}
			return null;
		}

		/// <summary>Runs frames of 1/60 s for that many seconds of game time.</summary>
		public static void Run (float seconds)
		{
			for (int n = (int)Math.Round (seconds / FrameStep); n > 0; n--) Frame ();
		}

		/// <summary>One frame, in Unity's order.</summary>
		public static void Frame ()
		{
			frameCount++;
			Time.now += FrameStep;
			foreach (var p in posted.ToArray ()) {
				posted.Remove (p);
				p.work.Wait ();
				Safe (p.done);
			}
			foreach (var h in FrameHooks.ToArray ()) Safe (h);
			if (pendingScene != null) {
				var s = pendingScene;
				pendingScene = null;
				Safe (() => SceneManager.Load (s, pendingMode));
			}
			foreach (var c in comps.ToArray ())
				if (c is MonoBehaviour mb && !mb.started && mb.state == 2 && !mb.destroyed && mb.isActiveAndEnabled) {
					mb.started = true;
					Life.Call (mb, "Start");
				}
			for (fixedAcc += FrameStep; fixedAcc >= FixedStep - 1e-6; fixedAcc -= FixedStep) {
				Time.inFixed = true;
				Each ("FixedUpdate");
				Safe (() => Physics.Step (FixedStep));
				Time.inFixed = false;
			}
			Each ("Update");
			RunCoroutines (false);
			foreach (var inv in invokes.ToArray ())
				if (inv.frame < frameCount && Time.now >= inv.due - 1e-4) {
					invokes.Remove (inv);
					if (!inv.mb.destroyed) Life.Send (inv.mb, inv.name, null);
				}
			foreach (var c in comps.ToArray ())
				if (c is IFrameTick ft && !c.destroyed && c.On && c.gameObject.activeInHierarchy) Safe (ft.FrameTick);
			Each ("LateUpdate");
			Each ("OnGUI");
			RunCoroutines (true);
			foreach (var d in destroys.ToArray ())
				if (Time.now >= d.due - 1e-4) {
					destroys.Remove (d);
					Life.DestroyNow (d.o);
				}
			comps.RemoveAll (c => c.destroyed);
			coroutines.RemoveAll (c => c.done);
			Input.EndFrame ();
		}

		// Exceptions are logged and the frame goes on, as in Unity.
		static void Safe (Action a)
		{
			try {
				a ();
			} catch (Exception e) {
				Debug.LogException (e);
			}
		}

		static void Each (string message)
		{
			foreach (var c in comps.ToArray ())
				if (c is MonoBehaviour mb && mb.started && !mb.destroyed && mb.isActiveAndEnabled) Life.Call (mb, message);
		}

		internal static void Destroy (Object o, float t) => destroys.Add ((o, Time.now + t));

		internal static void Invoke (MonoBehaviour mb, string name, float t) => invokes.Add ((mb, name, Time.now + t, frameCount));

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, method = method };
			co.stack.Push (routine);
			coroutines.Add (co);
			Step (co);
			return co;
		}

		static void Step (Coroutine co)
		{
			while (!co.done) {
				var top = co.stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception e) {
					Debug.LogException (e);
					co.done = true;
					return;
				}
				if (!more) {
					co.stack.Pop ();
					co.done = co.stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested) {
					co.stack.Push (nested);
					continue;
				}
				co.wait = top.Current;
				co.frame = frameCount;
				co.pass = pass;
				if (co.wait is WaitForSeconds w) co.until = Time.now + w.seconds;
				return;
			}
		}

		// yield null / WaitForSeconds / Coroutine / AsyncOperation resume after Update of a later frame; WaitForEndOfFrame at the frame's end.
		static void RunCoroutines (bool endOfFrame)
		{
			pass++;
			foreach (var co in coroutines.ToArray ()) {
				if (co.done || co.pass == pass) continue;
				bool ready;
				if (co.wait is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame || co.frame >= frameCount) ready = false;
				else if (co.wait is WaitForSeconds) ready = Time.now >= co.until - 1e-4;
				else if (co.wait is Coroutine other) ready = other.done;
				else if (co.wait is AsyncOperation op) ready = op.isDone;
				else ready = true;
				if (ready) Step (co);
			}
		}
	}
}
