/*
 * Checks three Boot services by their results: Localization reading a tab-separated table written
 * into Resources at run time, SaveMaster writing and reading binary profiles, and Boot's pools
 * spawning and despawning by name. The save test builds its own SaveMaster instances; the others
 * reset the game with Play.Fresh and reach the services through Boot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Lang = Battle_Royale.Localization.PseudoLanguage;

namespace Battle_Royale.Tests
{
	// Localization's text table, the binary profile save, and Boot's object pools.
	public class BootServicesTests
	{
		/// <summary>
		/// Declared in the test assembly, so a ProfileData SaveMaster must refuse a saved Forged.
		/// </summary>
		[Serializable]
		public class Forged : ProfileData { }

		[Fact]
		public void LocalizationReadsOneColumnPerLanguage ()
		{
			Play.Fresh (0.1f);
			string name = "loc-test-" + Guid.NewGuid ().ToString ("N");
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", name + ".txt");
			// One row per key, then one column per language; the first row is a skipped header,
			// "only" has just the first column, and "gap" has an empty first column but a filled
			// second one.
			File.WriteAllText (file, "hello\tHeader\r\nhello\tHello\tПривет\tHola\r\ngreet\t%tag meets %tag2\r\nonly\tOnly\r\ngap\t\tПусто\r\n");
			var loc = Boot.Create<Localization> ("LocTest");
			int loaded = 0;
			// The file is deleted next, so the asserts below show that Load reads it before
			// returning.
			loc.Load (name, () => loaded++);
			File.Delete (file);
			Assert.Equal (Lang.English, loc.GetLanguage ());
			Assert.Equal ("Hello", loc.Get ("hello"));	// the first line is the header
			Assert.Equal ("A meets B", loc.Get ("greet", "A", "B"));
			loc.SetLanguage (Lang.Russian);
			Assert.Equal ("Пусто", loc.Get ("gap"));
			Assert.False (loc.Has ("only"));
			Assert.Equal ("", loc.Get ("only"));
			loc.SetLanguage (Lang.SpanishUA);	// third column, "es-eu"; its line end is cut
			Assert.Equal ("Hola", loc.Get ("hello"));
			// A missing file still calls back and keeps the previous table and language.
			loc.Load ("no-such-file", () => loaded++);
			Assert.Equal (2, loaded);
			Assert.Equal ("Hola", loc.Get ("hello"));
			var header = Resources.Load<TextAsset> ("localization").text.Split ('\n') [0].Trim ().Split ('\t').Skip (1);
			Assert.Equal (header, Boot.Localization.languages.Select (Boot.Localization.GetLocale));
		}

		[Fact]
		public void BinarySaveKeepsProfileDataAndRefusesOtherTypes ()
		{
			string file = Path.GetTempFileName ();
			SaveMaster save = new SaveMaster (), other = new SaveMaster ();
			save.Init (typeof(ProfileData), SaveFormat.Binary);
			var data = new ProfileData { guid = Guid.NewGuid (), nick = "Rambo", skin = "Hunter", money = 1234,
				skins = new List<string> { "Soldier", "Hunter" }, slots = new List<int> { 0, 1, 3 }, radios = 2, lang = Lang.German };
			save.Save (file, data);
			// Compared through JSON, since Load returns a new object.
			Assert.Equal (JsonConvert.SerializeObject (data), JsonConvert.SerializeObject (Assert.IsType<ProfileData> (save.Load (file))));
			other.Init (typeof(Forged), SaveFormat.Binary);
			other.Save (file, new Forged ());	// a type outside the game's assembly
			Assert.Null (save.Load (file));
			other.Init (typeof(ItemData), SaveFormat.Binary);
			other.Save (file, new ItemData ());	// the game's, but not the save type
			Assert.NotNull (other.Load (file));
			Assert.Null (save.Load (file));
			File.Delete (file);
			// A missing file gives null rather than throwing.
			Assert.Null (save.Load (file));
		}

		[Fact]
		public void TypedPoolDoublesAndReusesDespawned ()
		{
			Play.Fresh (0.1f);
			Boot.PreSpawn<CharPickup> ("Probe");
			var pool = Boot.Transform.Find ("Probe_Pool");
			Assert.Equal (1 + 16, pool.childCount);	// the original and CharPickup.PreSpawn copies
			var holder = new GameObject ("Holder").transform;
			var got = new List<CharPickup> ();
			// Seventeen spawns against 16 pooled copies force the pool to grow.
			for (int i = 0; i < 17; i++)
				got.Add (Boot.Spawn<CharPickup> (holder, "Probe"));
			Assert.Equal (17, got.Distinct ().Count ());
			Assert.All (got, p => Assert.True (p.gameObject.activeSelf && p.transform.parent == holder));
			Assert.Equal (1 + 32 - 17, pool.childCount);	// 16 were out: grown to 32
			var x = got [3];
			x.Despawn ();
			x.Despawn ();	// ignored: not spawned
			Assert.False (x.gameObject.activeSelf);
			Assert.Same (pool, x.transform.parent);
			// The just-despawned object is handed out first; the next spawn gets a different one.
			Assert.Same (x, Boot.Spawn<CharPickup> ("Probe"));
			Assert.NotSame (x, Boot.Spawn<CharPickup> ("Probe"));
			// A second PreSpawn for a name and a Spawn for an unknown name both throw.
			Assert.Throws<UnityException> (() => Boot.PreSpawn<CharPickup> ("Probe"));
			Assert.Throws<UnityException> (() => Boot.Spawn<CharPickup> ("Nope"));
		}

		[Fact]
		public void GameObjectPoolReusesDespawned ()
		{
			Play.Fresh (0.1f);
			var prefab = Boot.Data.Weapons.GetView ("Knife").prefab;
			var hand = new GameObject ("Hand").transform;
			// Spawn takes either the prefab or its name; a despawned copy goes back to the pool
			// named after the prefab, and Spawn(prefab) returns it.
			var a = Boot.Spawn (hand, prefab);
			var b = Boot.Spawn (hand, prefab.name);
			Assert.NotSame (a, b);
			Assert.Equal (prefab.name, a.name);	// Despawn finds its pool by this name
			Assert.True (a.activeSelf && a.transform.parent == hand);
			Boot.Despawn (a);
			Assert.False (a.activeSelf);
			Assert.Same (Boot.Transform.Find (prefab.name + "_Pool"), a.transform.parent);
			Assert.Same (a, Boot.Spawn (prefab));
		}
	}
}
