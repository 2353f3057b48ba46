using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Battle_Royale.Tests
{
	/// <summary>Starts the game in-process as the Player does and drives it with the Player's commands.</summary>
	public static class Play
	{
		public const int ServerPort = 5080;
		static HttpListener server;
		static StringWriter log;

		/// <summary>A new persistent data folder: the next start has no profile and no PlayerPrefs.</summary>
		public static void NewProfile ()
		{
			string dir = Path.Combine (Path.GetTempPath (), "br-tests-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (dir);
			Environment.SetEnvironmentVariable ("PERSISTENT_DATA_PATH", dir);
			File.Delete (Constants.ProfileFilename);	// the game fixes the profile's path once per process
		}

		/// <summary>Serves the minimum version (null: no server) on the port the Start scene names.</summary>
		public static void Server (string minVersion)
		{
			if (server != null)
				server.Close ();
			server = minVersion == null ? null : VersionServer.Start (ServerPort, minVersion);
		}

		/// <summary>Starts the game from the Start scene, keeping the profile folder, and runs S seconds.</summary>
		public static void Start (float seconds = 2f, string minVersion = "1.0.0")
		{
			Server (minVersion);
			log = new StringWriter ();
			Console.SetOut (log);
			global::Player.Start ();
			EngineLoop.Run (seconds);
		}

		/// <summary>A fresh profile, then Start.</summary>
		public static void Fresh (float seconds = 2f)
		{
			NewProfile ();
			Start (seconds);
		}

		/// <summary>Runs the Player's command lines; returns what they printed.</summary>
		public static string Do (params string[] lines)
		{
			string output = "";
			foreach (var line in lines)
				output += global::Player.Execute (line);
			return output;
		}

		/// <summary>Play, then Skip: the match starts at once.</summary>
		public static void Skip ()
		{
			Do ("click Boot/UIRoot/UIMain/btnPlay", "click Boot/UIRoot/UIMain/btnSkip", "wait 3");
		}

		/// <summary>Skip, then the parachute over the middle of the zone, until landed.</summary>
		public static void Drop ()
		{
			Skip ();
			Until ("Boot/UIRoot/UIBattle/btnParachute [button]", 120);
			Do ("wait 25", "click Boot/UIRoot/UIBattle/btnParachute");
			Until ("Boot/UIRoot/UIBattle/btnJumpBig [button]", 60);
			Do ("wait 2");
		}

		/// <summary>Waits a second (or a step) at a time, as a player does, until the screen shows the text; returns the screen.</summary>
		public static string Until (string text, float seconds, float step = 1)
		{
			for (; seconds > 0 && !Screen.Contains (text); seconds -= step)
				Do ("wait " + step.ToString (CultureInfo.InvariantCulture));
			Assert.Contains (text, Screen);
			return Screen;
		}

		/// <summary>The world position that the Player's `where` prints for an active object.</summary>
		public static Vector3 Where (string path)
		{
			var m = Regex.Match (Do ("where " + path), @"\((\S+), (\S+), (\S+)\) active");
			Assert.True (m.Success, path + " is not active");
			Func<int, float> f = i => float.Parse (m.Groups [i].Value, CultureInfo.InvariantCulture);
			return new Vector3 (f (1), f (2), f (3));
		}

		public static bool Active (string path)
		{
			return Do ("where " + path).EndsWith (" active\n");
		}

		public static string Screen { get { return global::Player.Screen (); } }

		public static string Log { get { return log.ToString (); } }
	}
}
