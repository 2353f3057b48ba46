// Stand-in for Unity's player executable: loads the Start scene, runs frames on the simulated
// clock and takes the host's commands (wait, click, press, release, drag, type, hold, key, screen,
// where, demo, quit) from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Battle_Royale;

public static class Player
{
	public static void Main ()
	{
		Start ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			if (line.Trim () == "quit")
				break;
			string output = Execute (line);
			if (output.Length > 0)
				Console.Write (output);
		}
	}

	/// <summary>Loads the Start scene as Unity's player does and runs its first frame.</summary>
	public static void Start ()
	{
		// As a new process: the game's static fields (Settings.Inst, the store controller...) start unset.
		foreach (var t in typeof (Boot).Assembly.GetTypes ())
			foreach (var f in t.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly && !t.ContainsGenericParameters)
					f.SetValue (null, null);
		EngineLoop.Reset ();
		PhotonNetwork.Reset ();
		EngineLoop.LoadScene (Battle_Royale.Constants.StartSceneName);
		EngineLoop.Frame ();
	}

	/// <summary>Runs one command line; returns what it prints (screen, where, errors).</summary>
	public static string Execute (string line)
	{
		string[] a = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0 || a [0].StartsWith ("#"))
			return "";
		switch (a [0]) {
		case "wait":
			EngineLoop.Run (Num (a [1]));
			return "";
		case "click":
			return Pointer (a [1], true, true, true);
		case "press":
			return Pointer (a [1], true, false, false);
		case "release":
			return Pointer (a [1], false, true, false);
		case "drag":
			return Drag (a [1], Num (a [2]), Num (a [3]));
		case "type":
			var field = Find (a [1])?.GetComponent<InputField> ();
			if (field == null)
				return "no input field " + a [1] + "\n";
			field.text = line.Trim ().Substring (line.Trim ().IndexOf (a [1], 4) + a [1].Length).Trim ();
			EngineLoop.Frame ();
			return "";
		case "hold":
			var held = Key (a [1]);
			Input.SetKey (held, true);
			EngineLoop.Run (Num (a [2]));
			Input.SetKey (held, false);
			EngineLoop.Frame ();
			return "";
		case "key":
			var pressed = Key (a [1]);
			Input.SetKey (pressed, true);
			EngineLoop.Frame ();
			Input.SetKey (pressed, false);
			EngineLoop.Frame ();
			return "";
		case "screen":
			return Screen ();
		case "where":
			var g = Find (a [1]);
			if (g == null)
				return "no object " + a [1] + "\n";
			var p = g.transform.position;
			return string.Format (CultureInfo.InvariantCulture, "{0}: ({1:0.##}, {2:0.##}, {3:0.##}) {4}\n", a [1], p.x, p.y, p.z, g.activeInHierarchy ? "active" : "inactive");
		case "demo":
			return Demo ();
		default:
			return "unknown command " + a [0] + "\n";
		}
	}

	// Scripts that no scene of the game holds, started as a host would: the Demo scene (LowPolyRocks, MB examples,
	// an Animator with IdleRandomAnimation) loaded additively, TestPools and the language buttons made under the
	// running Boot from their prefabs; prints what they change.
	static string Demo ()
	{
		var sb = new StringBuilder ();
		SceneManager.LoadScene ("Demo", LoadSceneMode.Additive);
		EngineLoop.Run (1f);
		foreach (var n in new[] { "Camera", "Clouds", "Mover" })
			sb.Append (Execute ("where Demo/" + n));
		sb.AppendFormat (CultureInfo.InvariantCulture, "Demo/Sun: rotation {0}\nDemo/Fire: light intensity {1:0.##}\nDemo/Idle: idle after each entry",
			Find ("Demo/Sun").transform.eulerAngles, Find ("Demo/Fire").GetComponent<Light> ().intensity);
		var anim = Find ("Demo/Idle").GetComponent<Animator> ();
		for (int i = 0; i < 6; i++) {
			anim.SetTrigger ("Idle");
			sb.Append (' ').Append (anim.GetInteger ("idle"));
		}
		var pools = Boot.Create<TestPools> ().transform;
		foreach (char k in "TUIO") {
			Execute ("key " + k);
			sb.Append ("\nkey ").Append (k).Append (": Boot/TestPools holds");
			for (int i = 0; i < pools.childCount; i++)
				sb.Append (' ').Append (pools.GetChild (i).name);
		}
		var ui = Boot.UIRoot.transform;
		Boot.Create<UILanguage> (ui);
		UnityEngine.Object.Instantiate (Resources.Load<GameObject> ("UILanguageObject"), ui, false).name = "UILanguageObject";
		foreach (var b in new[] { "UILanguageObject", "UILanguage/btnEn", "UILanguage/btnRu", "UILanguage/btnEn" }) {
			sb.Append ("\nclick ").Append (b).Append (Execute ("click Boot/UIRoot/" + b)).Append (": language ").Append (Boot.Data.Profile.lang)
				.Append (", Play label ").Append (Find ("Boot/UIRoot/UIMain/btnPlay/btnPlayText").GetComponent<Text> ().text);
		}
		return sb.Append ('\n').ToString ();
	}

	static float Num (string s)
	{
		return float.Parse (s, CultureInfo.InvariantCulture);
	}

	static KeyCode Key (string s)
	{
		return (KeyCode)Enum.Parse (typeof(KeyCode), s, true);
	}

	static GameObject Find (string path)
	{
		return EngineLoop.Find (path);
	}

	static bool Live (GameObject g, Component c)
	{
		return g != null && g.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled);
	}

	/// <summary>
	/// Handlers run only on this object's own enabled components, with no raycast, and a click
	/// needs no earlier press. Unity's EventSystem sends pointer events to the object under the
	/// pointer, or to its nearest ancestor that has a handler.
	/// </summary>
	static string Pointer (string path, bool down, bool up, bool click)
	{
		var g = Find (path);
		if (g == null || !g.activeInHierarchy)
			return "not active: " + path + "\n";
		var data = new PointerEventData ();
		if (down)
			foreach (var h in g.GetComponents<IPointerDownHandler> ())
				if (Live (g, h as Component))
					h.OnPointerDown (data);
		if (up)
			foreach (var h in g.GetComponents<IPointerUpHandler> ())
				if (Live (g, h as Component))
					h.OnPointerUp (data);
		if (click)
			foreach (var h in g.GetComponents<IPointerClickHandler> ())
				if (Live (g, h as Component))
					h.OnPointerClick (data);
		EngineLoop.Frame ();
		return "";
	}

	/// <summary>
	/// Here the drag begins at once and handlers run even on disabled components; Unity waits until
	/// the pointer passes the drag threshold and skips disabled behaviours.
	/// </summary>
	static string Drag (string path, float dx, float dy)
	{
		var g = Find (path);
		if (g == null || !g.activeInHierarchy)
			return "not active: " + path + "\n";
		const int steps = 5;
		var start = (Vector2)g.transform.position;
		var data = new PointerEventData { position = start };
		foreach (var h in g.GetComponents<IBeginDragHandler> ())
			h.OnBeginDrag (data);
		for (int i = 0; i < steps; i++) {
			data.position += new Vector2 (dx / steps, dy / steps);
			foreach (var h in g.GetComponents<IDragHandler> ())
				h.OnDrag (data);
			EngineLoop.Frame ();
		}
		foreach (var h in g.GetComponents<IEndDragHandler> ())
			h.OnEndDrag (data);
		EngineLoop.Frame ();
		return "";
	}

	/// <summary>The visible UI: active Texts, InputFields, Image fills, sliders and active buttons.</summary>
	public static string Screen ()
	{
		var sb = new StringBuilder ();
		foreach (var root in EngineLoop.Roots ())
			Print (root, root.name, sb);
		return sb.ToString ();
	}

	static void Print (GameObject g, string path, StringBuilder sb)
	{
		if (!g.activeSelf)
			return;
		foreach (var c in g.GetComponents<Component> ()) {
			if (c is Behaviour && !((Behaviour)c).enabled)
				continue;
			if (c is Text)
				sb.Append (path).Append (": ").Append (((Text)c).text).Append ('\n');
			else if (c is InputField)
				sb.Append (path).Append (" [input]: ").Append (((InputField)c).text).Append ('\n');
			else if (c is Image && ((Image)c).fillAmount < 1f)
				sb.Append (path).Append (string.Format (CultureInfo.InvariantCulture, " [fill]: {0:0.##}\n", ((Image)c).fillAmount));
			else if (c is Slider)
				sb.Append (path).Append (string.Format (CultureInfo.InvariantCulture, " [slider]: {0:0.##}\n", ((Slider)c).value));
			else if (c is ButtonAdvanced)
				sb.Append (path).Append (" [button]\n");
		}
		for (int i = 0; i < g.transform.childCount; i++) {
			var child = g.transform.GetChild (i).gameObject;
			Print (child, path + "/" + child.name, sb);
		}
	}
}
