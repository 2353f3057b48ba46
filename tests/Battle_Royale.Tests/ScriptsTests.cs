/*
 * Checks scripts that scenes and prefabs hold, and the save library. The pool test creates
 * TestPools through Boot.Create and drives it with keys. The demo tests read the text that the
 * Player's demo command prints, then sample the demo objects over time. The SaveMaster test runs
 * without starting the game. It uses its own folder and captured log to check round trips in XML,
 * JSON and binary, and the null results with warnings for bad input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Battle_Royale.Tests
{
	// The scripts that scenes and prefabs hold (started by the Player's demo command) and the save library.
	public class ScriptsTests
	{
		/// <summary>
		/// Names of the direct children, in order.
		/// </summary>
		static string[] Children (Transform t)
		{
			return Enumerable.Range (0, t.childCount).Select (i => t.GetChild (i).name).ToArray ();
		}

		[Fact]
		public void TestPoolsSpawnsOnTAndDespawnsOnUIO ()
		{
			Play.Fresh ();
			var pools = Boot.Create<TestPools> ().transform;
			Play.Do ("key T");
			Assert.Equal (new[] { "FX_Impact", "FX_Blood", "FX_Blood" }, Children (pools));
			// Taken before despawning, because the child list shrinks as objects go back to their
			// pools.
			var spawned = Enumerable.Range (0, 3).Select (i => pools.GetChild (i)).ToArray ();
			Play.Do ("key U", "key I");
			Assert.Equal (new[] { "FX_Blood" }, Children (pools));
			// A despawned impact sits inactive at the origin under a pool named after it.
			Assert.Equal ("Boot/FX_Impact_Pool/FX_Impact: (0, 0, 0) inactive\n", Play.Do ("where Boot/FX_Impact_Pool/FX_Impact"));
			Play.Do ("key O");
			Assert.Empty (Children (pools));
			// After O, every spawned object is inactive and parented to a pool whose name is its
			// own name plus "_Pool".
			Assert.All (spawned, t => Assert.Equal ((false, t.name + "_Pool"), (t.gameObject.activeSelf, t.parent.name)));
		}

		[Fact]
		public void DemoSceneMovesTurnsFlickersSwingsLabelsAndPicksIdles ()
		{
			Play.Fresh ();
			string output = Play.Do ("demo");
			Assert.Contains ("Demo/Camera: (1, 0.5, 2) active\n", output);	// one second at its speeds
			Assert.Contains ("Demo/Clouds: (-1, 0, 0.5) active\n", output);
			// The regex accepts rotations from 9.90 to 10.09 and from 4.90 to 5.09, to allow for
			// float error.
			Assert.Matches (@"Demo/Sun: rotation \((9\.9\d|10\.0\d), (4\.9\d|5\.0\d), ", output);
			Assert.Matches (@"Demo/Idle: idle after each entry 3 3 [0-2] 3 3 [0-2]\n", output);
			Assert.Contains ("objects can share a material and be batched by Unity's static/dynamic batching", Play.Log);
			Assert.Contains ("Mesh Renderer objects have been baked into a skinned mesh", Play.Log);
			Assert.Contains ("Output has been set to 'bakeMeshAssetsInPlace' on the Mesh Baker", Play.Log);
			var fire = EngineLoop.Find ("Demo/Fire").GetComponent<Light> ();
			var mover = EngineLoop.Find ("Demo/Mover").transform;
			var intensities = new HashSet<float> ();
			// Over two seconds, the fire light stays within 1.5 to 2.5 and takes more than ten
			// distinct values. Mover's height follows 5 * sin(Time.time) at x and z of 5.
			for (int i = 0; i < 20; i++) {
				Play.Do ("wait 0.1");
				Assert.InRange (fire.intensity, 1.5f, 2.5f);
				intensities.Add (fire.intensity);
				Assert.Equal (new Vector3 (5f, 5f * Mathf.Sin (Time.time), 5f), mover.position);
			}
			Assert.True (intensities.Count > 10);
			var anim = EngineLoop.Find ("Demo/Idle").GetComponent<Animator> ();
			var randoms = new HashSet<int> ();
			// Every third trigger sets a random idle from 0 to 2, and the others set 3. Ten random
			// picks must include more than one value.
			for (int i = 1; i <= 30; i++) {
				anim.SetTrigger ("Idle");
				if (i % 3 == 0)
					randoms.Add (anim.GetInteger ("idle"));
				else
					Assert.Equal (3, anim.GetInteger ("idle"));
			}
			Assert.True (randoms.Count > 1 && randoms.All (v => v >= 0 && v < 3));
		}

		[Fact]
		public void LanguageButtonsSwitchTheLanguage ()
		{
			Play.Fresh ();
			string output = Play.Do ("demo");
			Assert.Contains ("click UILanguageObject: language Russian, Play label ИГРАТЬ\n"
				+ "click UILanguage/btnEn: language English, Play label PLAY\n"
				+ "click UILanguage/btnRu: language Russian, Play label ИГРАТЬ\n"
				+ "click UILanguage/btnEn: language English, Play label PLAY\n", output);
		}

		[Fact]
		public void SaveMasterRoundTripsXmlAndJsonAndGivesNullWithAWarningForBadFiles ()
		{
			// No game is started here, so the test makes its own folder and log writer.
			string dir = Path.Combine (Path.GetTempPath (), "br-save-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (dir);
			var log = new StringWriter ();
			Console.SetOut (log);
			var data = new ProfileData { guid = Guid.NewGuid (), nick = "Rambo", skin = "Criminal", money = 710, radios = 3,
				skins = new List<string> { "Soldier", "Criminal" }, slots = new List<int> { 0, 2 }, lang = Localization.PseudoLanguage.German };
			// For each text format: a round trip, then null for a missing file and for a corrupted
			// one.
			foreach (var format in new[] { SaveFormat.XML, SaveFormat.JSON }) {
				var save = new SaveMaster ();
				save.Init (typeof(ProfileData), format);
				string file = Path.Combine (dir, format + ".save");
				save.Save (file, data);
				var back = (ProfileData)save.Load (file);
				Assert.Equal ((data.guid, data.nick, data.skin, data.money, data.radios, data.lang), (back.guid, back.nick, back.skin, back.money, back.radios, back.lang));
				Assert.Equal (data.skins, back.skins);
				Assert.Equal (data.slots, back.slots);
				Assert.Null (save.Load (Path.Combine (dir, "missing.save")));
				File.WriteAllText (file, "<broken {");
				Assert.Null (save.Load (file));
			}
			var item = new SaveMaster ();
			// A binary ItemData file loaded by a ProfileData SaveMaster gives null and a type
			// warning.
			item.Init (typeof(ItemData), SaveFormat.Binary);
			item.Save (Path.Combine (dir, "item.save"), new ItemData { name = "Medkit", amount = 2 });
			var profile = new SaveMaster ();
			profile.Init (typeof(ProfileData), SaveFormat.Binary);
			Assert.Null (profile.Load (Path.Combine (dir, "item.save")));
			Assert.Contains ("Warning: Loaded ISaveData is not of Save Type: Battle_Royale.ProfileData", log.ToString ());
			// Five warnings: a missing file and a broken file for each of two formats, plus the
			// type mismatch.
			Assert.Equal (5, log.ToString ().Split ("Warning: ").Length - 1);
		}
	}
}
