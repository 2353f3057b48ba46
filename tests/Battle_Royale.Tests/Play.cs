using System;
using System.IO;
using System.Net;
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

		public static string Screen { get { return global::Player.Screen (); } }

		public static string Log { get { return log.ToString (); } }
	}
}
