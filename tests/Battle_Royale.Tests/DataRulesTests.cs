/*
 * Checks the validation in WeaponsData.Init and GameData.Init on fresh copies of the game's data
 * prefabs, each changed one way, by the exception message it throws. Each theory row pairs an
 * expected message, or null for a pass, with the change. Weapon rows edit the component and its
 * JSON, which InitWeapons writes back as a new asset; game rows validate against the loaded
 * weapons. A last fact checks the real weapons data for JSON order and view links.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Battle_Royale.Tests
{
	// WeaponsData.Init and GameData.Init on copies of the game's own data, one change each.
	public class DataRulesTests
	{
		/// <summary>
		/// Instantiates a copy of the Resources prefab, so each case changes its own component and
		/// not the loaded data.
		/// </summary>
		static T Copy<T> (string prefab) where T : Component
		{
			return UnityEngine.Object.Instantiate (Resources.Load<GameObject> (prefab)).GetComponent<T> ();
		}

		/// <summary>
		/// Returns whatever Init throws, or null. The JSON is edited as a JArray and written back
		/// as a new TextAsset only when the change left the original asset in place.
		/// </summary>
		static Exception InitWeapons (Action<WeaponsData, JArray> change)
		{
			var w = Copy<WeaponsData> ("WeaponsData");
			foreach (var v in w.views)
				v.prefab = new GameObject (v.name + Guid.NewGuid ());	// a pool per prefab name
			var asset = w.weaponsJsonAsset;
			var json = JArray.Parse (asset.text);
			change (w, json);
			// Comparing as object checks reference identity; a case that replaced the asset, such
			// as setting it to null, keeps its value, so Init sees it.
			if ((object)w.weaponsJsonAsset == asset)
				w.weaponsJsonAsset = new TextAsset (json.ToString ());
			return Record.Exception (w.Init);
		}

		/// <summary>
		/// Rows use j[0] as the knife, j[1] as the pistol and views[5] as the sniper view, as their
		/// messages show.
		/// </summary>
		public static TheoryData<string, Action<WeaponsData, JArray>> Weapons = new () {
			{ null, (w, j) => {	// edges that pass; a disabled view may share an enabled view's name
				// Each value sits on an allowed edge: delay just under switch time, shot delay
				// equal to shot time, zero dispersion, clip equal to max ammo, and effective range
				// equal to max range. The rows below cross these edges, as with clip 121 for max
				// ammo 120.
				w.switchTime = 1; w.switchDelay = 0.99f; j [0] ["shotDelay"] = j [0] ["shotTime"];
				j [1] ["dispersion"] = 0; j [1] ["clip"] = j [1] ["maxAmmo"]; j [1] ["effectiveRange"] = j [1] ["maxRange"];
				w.views.Add (new WeaponView { name = "Knife", disabled = true }); } },
			{ "Invalid Weapons Switch Time \"0\"", (w, j) => w.switchTime = 0 },
			{ "Invalid Weapons Switch Delay \"1\" For Switch Time \"1\"", (w, j) => { w.switchTime = 1; w.switchDelay = 1; } },
			{ "Invalid Weapons Dispersion Distance \"0\"", (w, j) => w.dispersionDistance = 0 },
			{ "Invalid Weapons Dispersion Radius \"-1\"", (w, j) => w.dispersionRadius = -1 },
			{ "Weapon View Name Is Empty", (w, j) => w.views [0].name = "" },
			{ "Duplicate Weapon View Name \"Knife\"", (w, j) => w.views [1].name = "Knife" },
			{ "Invalid Weapon View Icon \"Knife\"", (w, j) => w.views [0].icon = null },
			{ "Invalid Weapon View Prefab \"Knife\"", (w, j) => w.views [0].prefab = null },
			{ "Invalid Weapons Json Asset", (w, j) => w.weaponsJsonAsset = null },
			{ "Weapons Json Deserialize Error: ", (w, j) => j [0] ["slot"] = "Hands" },
			{ "Weapon Name Is Empty", (w, j) => j [0] ["name"] = "" },
			{ "Duplicate Weapon Name \"Knife\"", (w, j) => j [1] ["name"] = "Knife" },
			{ "Weapon View \"Sniper\" Not Found", (w, j) => w.views [5].disabled = true },
			{ "Invalid Weapon Slot \"Knife\"", (w, j) => j [0] ["slot"] = "Unknown" },
			{ "Invalid Weapon Mode \"Knife\"", (w, j) => j [0] ["mode"] = "Unknown" },
			{ "Unsupported Weapon \"Knife\" Mode \"7\"", (w, j) => j [0] ["mode"] = 7 },
			{ "Invalid Weapon \"Knife\" Damage \"0\"", (w, j) => j [0] ["damage"] = 0 },
			{ "Invalid Weapon \"Knife\" Shot Time \"-1\"", (w, j) => j [0] ["shotTime"] = -1 },
			{ "Invalid Weapon \"Knife\" Shot Delay \"2\" For Shot Time \"1\"", (w, j) => { j [0] ["shotTime"] = 1; j [0] ["shotDelay"] = 2; } },
			{ "Invalid Weapon View Melee Animation \"Knife\"", (w, j) => w.views [0].meleeAnimation = AnimMelee.Unknown },
			{ "Invalid Weapon \"Knife\" Melee Angle \"0\"", (w, j) => j [0] ["meleeAngle"] = 0 },
			{ "Invalid Weapon \"Knife\" Max Range \"0\"", (w, j) => j [0] ["maxRange"] = 0 },
			{ "Invalid Weapon View Animation \"Pistol\"", (w, j) => w.views [1].animation = AnimWeapon.Unknown },
			{ "Invalid Weapon \"Pistol\" Max Ammo \"0\"", (w, j) => j [1] ["maxAmmo"] = 0 },
			{ "Invalid Weapon \"Pistol\" Clip \"121\" For Max Ammo \"120\"", (w, j) => j [1] ["clip"] = 121 },
			{ "Invalid Weapon \"Pistol\" Reload Time \"0\"", (w, j) => j [1] ["reloadTime"] = 0 },
			{ "Invalid Weapon \"Pistol\" Dispersion \"-1\"", (w, j) => j [1] ["dispersion"] = -1 },
			{ "Invalid Weapon \"Pistol\" Effective Range \"81\"", (w, j) => j [1] ["effectiveRange"] = 81 },
		};

		/// <summary>
		/// StartsWith, because the deserialize message goes on after its prefix.
		/// </summary>
		[Theory, MemberData (nameof (Weapons))]
		public void WeaponsInitRejectsEachBadValue (string error, Action<WeaponsData, JArray> change)
		{
			Play.Fresh (0.1f);
			var e = InitWeapons (change);
			if (error == null)
				Assert.Null (e);
			else
				Assert.StartsWith (error, Assert.IsType<UnityException> (e).Message);
		}

		/// <summary>
		/// These rows are matched exactly. The slot rows rely on five start slots with slot 2 named
		/// Shotguns, and swapping slots 3 and 4 gives a type error.
		/// </summary>
		public static TheoryData<string, Action<GameData>> Games = new () {
			{ null, g => { } },
			{ "Skin Name Is Empty", g => g.skins [1].name = "" },
			{ "Duplicate Skin Name \"Soldier\"", g => g.skins [1].name = "Soldier" },
			{ "Default Skin \"Nobody\" Not Found", g => g.defaultSkin = "Nobody" },
			{ "Start Data Skin \"Nobody\" Not Found", g => g.startProfile.skin = "Nobody" },
			{ "Start Player Health \"0\" Must Be Greater Than 0", g => g.startPlayer.maxHealth = 0 },
			{ "Start Player Slots \"4\" Must Be Equal \"5\"", g => g.startPlayer.slots.RemoveAt (4) },
			{ "Invalid Start Player Slot Name \"Rifles\" Expected \"Shotguns\"", g => g.startPlayer.slots [2].name = "Rifles" },
			{ "Invalid Start Player Slot Type \"Rifles\" Expected \"Automatics\"", g => g.startPlayer.slots.Reverse (3, 2) },
			{ "Start Slot Weapon \"Bazooka\" For Not Found For Slot \"Pistols\"", g => g.startPlayer.slots [1].weapon = "Bazooka" },
			{ "Invalid Start Weapon \"Knife\" For Slot \"Pistols\"", g => g.startPlayer.slots [1].weapon = "Knife" },
		};

		[Theory, MemberData (nameof (Games))]
		public void GameInitRejectsEachBadValue (string error, Action<GameData> change)
		{
			Play.Fresh (0.1f);
			var g = Copy<GameData> ("GameData");
			foreach (var s in g.skins)
				s.prefab = new GameObject (s.name + Guid.NewGuid ());
			g.fleshEffects.Clear (); g.impactEffects.Clear (); g.explosionEffects.Clear ();
			change (g);
			// Init checks the start slots' weapons against the loaded weapons data, so Bazooka is
			// not found and the knife is refused for the pistol slot.
			var e = Record.Exception (() => g.Init (Boot.Data.Weapons));
			if (error == null) {
				Assert.Null (e);
				// On success, GetSkin returns the very same skin object by name.
				Assert.Same (g.skins [2], g.GetSkin (g.skins [2].name));
			} else
				Assert.Equal (error, Assert.IsType<UnityException> (e).Message);
		}

		[Fact]
		public void TheGamesDataLoadsInJsonOrderWithViews ()
		{
			Play.Fresh (0.1f);
			var w = Boot.Data.Weapons;
			// weaponNames must list the JSON's names in order; lookup by name and by index gives
			// the same instance.
			Assert.Equal (JArray.Parse (w.weaponsJsonAsset.text).Select (t => (string)t ["name"]), w.weaponNames);
			for (int i = 0; i < w.weaponNames.Count; i++) {
				var weapon = w.GetWeapon (w.weaponNames [i]);
				Assert.Same (weapon, w.GetWeapon (i));
				Assert.Same (w.GetView (weapon.name), weapon.View);
			}
			Assert.Equal (0, w.GetWeapon ("Knife").shotNum);	// melee keeps its count
			Assert.Equal (1, w.GetWeapon ("Pistol").shotNum);	// firearm without one gets 1
		}
	}
}
