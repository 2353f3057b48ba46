using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Battle_Royale.Tests
{
	public class CombatTests
	{
		const string UI = "Boot/UIRoot/", Battle = UI + "UIBattle/", Eq = UI + "UIEquipment/", Me = "Boot/Character", Car = "Map_Battle/Cars/Car0";

		static void Has (string text, bool shown = true) => Assert.True (Play.Screen.Contains (text) == shown, text + "\n" + Play.Screen);

		// The spawned (active) objects of a pool under Boot.
		static Transform[] Live (string pool)
		{
			var p = EngineLoop.Find ("Boot/" + pool + "_Pool").transform;
			return Enumerable.Range (0, p.childCount).Select (p.GetChild).Where (t => t.gameObject.activeSelf).ToArray ();
		}

		// Clicks through the menu, starts a match (with so many bots, whose shots miss) and drops over the middle of the zone.
		static void Land (params string[] menu) => Land (0, menu);

		static void Land (int bots, params string[] menu)
		{
			Play.Fresh ();
			Boot.Starter.addBots = bots > 0;
			Boot.Starter.minBots = Boot.Starter.maxBots = bots;
			Boot.Data.Game.botSystem.botAccurancy = 0;	// else a bot's gun wins a fight in three
			Play.Do (menu.Select (m => "click " + UI + m).ToArray ());
			Play.Drop ();
		}

		// Pause, Quit, Yes: back to the menu.
		static void Leave () => Play.Do ("click " + UI + "UIPause/btnPause", "click " + UI + "UIPause/pauseObj/btnQuit", "click " + UI + "UIMessageBox/btnYes", "wait 2");

		// Turns the camera (and the character with it) by drags on the rotate area.
		static void Aim (float yaw, float pitch)
		{
			for (int i = 0; i < 8; i++) {
				float dx = (yaw - Boot.CamChar.Horizontal + 540) % 360 - 180, dy = pitch - Boot.CamChar.Vertical;
				if (Mathf.Abs (dx) < 1.5f && Mathf.Abs (dy) < 1.5f) return;
				Play.Do (string.Format (CultureInfo.InvariantCulture, "drag {0}UIRotate {1:0} {2:0}", UI, dx * 2f, dy * 2f));
			}
		}

		static float Deg (float y, float x) => (float)(Math.Atan2 (y, x) * 180 / Math.PI);

		// Walks there with W, turning toward it on the way.
		static void WalkTo (float x, float z, float near = 0.5f)
		{
			for (float i = 0, last = 0; i < 80; i++) {
				var d = new Vector3 (x, 0, z) - Play.Where (Me);
				d.y = 0;
				if (d.magnitude < near) return;
				if (Math.Abs (last - d.magnitude) < 0.1f) Play.Do ("hold D 0.7");	// stuck at a car: round it
				last = d.magnitude;
				Aim (Deg (d.x, d.z), Boot.CamChar.Vertical);
				Play.Do (string.Format (CultureInfo.InvariantCulture, "hold W {0:0.00}", Mathf.Clamp (d.magnitude / 4, 0.1f, 3)), "wait 0.3");
			}
			Assert.Fail ("not reached " + x + ", " + z);
		}

		[Fact]
		public void SlotsSwitchAfterTheSwitchTimeFireAndReloadCountTheClipAndZoomToggles ()
		{
			Land ();
			const string knife = Eq + "playerSlots0/", pistol = Eq + "playerSlots1/";
			Assert.True (Play.Active (knife + "iconSelected"));
			WalkTo (-20, 2.9f, 0.3f);	// beside a car: the knife's arc reaches it
			Aim (180, Boot.CamChar.Vertical);
			Play.Do ("hold LeftControl 1", "wait 1");
			Has (UI + "UIIndicators/UICarInfo/imageHealth [fill]: 0.93\n");
			Assert.Equal ("knife_shot", EngineLoop.Find (Me + "/CharSkin/Skin_Soldier/WeaponAudioSources").GetComponent<AudioSource> ().clip.name);	// a finished swing plays no switch sound
			Play.Do ("key Alpha2", "wait 0.1");
			Assert.True (Play.Active (knife + "iconSelected"));
			Play.Do ("wait 0.5");
			Assert.False (Play.Active (knife + "iconSelected"));
			Assert.True (Play.Active (pistol + "iconSelected"));
			Aim (0, -30);	// away from the car, at the ground ahead: misses leave impacts
			Play.Do ("hold LeftControl 1");
			int clip = int.Parse (Regex.Match (Play.Screen, @"playerSlots1/textSlot: (\d+)/24\n").Groups[1].Value);
			Assert.InRange (clip, 6, 10);
			Assert.NotEmpty (Live ("FX_Impact"));
			Play.Do ("wait 0.5", "key R", "wait 2");
			Has (pistol + "textSlot: 12/" + (12 + clip) + "\n");
			Play.Do ("hold LeftControl 4", "wait 2");	// the emptied clip reloads by itself
			Has (pistol + "textSlot: 12/" + clip + "\n");
			Play.Do ("click " + knife.TrimEnd ('/'), "wait 1");
			Assert.True (Play.Active (knife + "iconSelected"));
			float fov = Boot.CamMain.Cam.fieldOfView;
			Play.Do ("click " + Battle + "btnZoom", "wait 1");
			Assert.Equal (30f, Boot.CamMain.Cam.fieldOfView, 0);
			Play.Do ("click " + Battle + "btnZoom", "wait 1");
			Assert.Equal (fov, Boot.CamMain.Cam.fieldOfView, 0);
		}

		[Fact]
		public void AimOnTheBotFiresByItselfLowersItsBarAndItsDeathDropsLootAndCountsTheKill ()
		{
			bool bar = false, won = false;
			for (int match = 0; match < 3 && !won; match++) {	// its knife may still win a match, one in fifty
				Land (1, "UIMain/btnShop", "UIShop/btnSlots", "slot/Slots3/BuyButton", "UIMessageConfirmBuy/btnYes", "UIMenuBack/btnBack", "UIMenuBack/btnBack");
				Play.Do ("key Alpha2");
				for (int i = 0; i < 400 && !(won = Play.Screen.Contains ("textVictims: 1\n")) && !Play.Screen.Contains ("UIDefeat/"); i++)
					Fight (ref bar);
			}
			Has ("textVictims: 1\n");
			Assert.True (bar);
			Assert.NotEmpty (Live ("PlayerDrop"));
			Has (UI + "UIVictory/container/textReward: " + (Boot.Data.Game.placeReward[0] + Boot.Data.Game.killReward) + "\n");	// the last one standing
		}

		// One step of a fight with the bot: first to the AK, then aimed at it: the auto-fire shoots.
		static void Fight (ref bool bar)
		{
			if (!Play.Active (Me)) { Play.Do ("wait 1"); return; }	// dead: the defeat screen follows
			var me = Play.Where (Me);
			var bot = Boot.NetGame.Players.Select (p => p.Character).FirstOrDefault (c => c != null && c.IsBot && c.NotDead && c.Landed);
			var d = bot == null ? Vector3.zero : bot.Pos - me;
			float dist = new Vector2 (d.x, d.z).magnitude;
			if (Play.Screen.Contains (Eq + "playerSlots3/textSlot: \n")) {
				d = new Vector3 (0, 0, 4) - me;	// first to the AK: its auto-fire wins
				Aim (Deg (d.x, d.z), Boot.CamChar.Vertical);
				Play.Do ("hold W 0.5");
				return;
			}
			if (bot == null) { Play.Do ("wait 1"); return; }	// not landed yet
			Aim (Deg (d.x, d.z), Deg (d.y - 3f, dist));	// from the camera's pivot, 4 above, at its chest
			Play.Do (dist > 60 ? "hold W 0.5" : "wait 0.2");
			bar = bar || Regex.IsMatch (Play.Screen, @"UIEnemy/imageHealth \[fill\]: 0\.");
		}

		[Fact]
		public void PickupsFillEmptySlotsAndASwapDropsTheOldWeapon ()
		{
			Land ("UIMain/btnShop", "UIShop/btnSlots", "slot/Slots3/BuyButton", "UIMessageConfirmBuy/btnYes", "UIMenuBack/btnBack", "UIMenuBack/btnBack");
			WalkTo (0, 4);	// the AK
			Play.Do ("wait 3");
			Has (Eq + "playerSlots3/textSlot: 30/30\n");
			WalkTo (-30, -30);	// the M4, for the same slot
			Has (Eq + "pickupSlots3 [button]");
			Play.Do ("click " + Eq + "pickupSlots3", "wait 3");
			Has (Eq + "playerSlots3/textSlot: 30/60\n");
			Play.Do ("hold S 1", "wait 1", "hold W 1", "wait 1");	// back onto the dropped AK
			Has (Eq + "pickupSlots3 [button]");
		}

		[Fact]
		public void TheMedkitHealsToFullUsesOneAndCoolsDown ()
		{
			Land ();
			WalkTo (4, 0);
			Has ("textMedkits: 1\n");
			WalkTo (-20, 2.9f, 0.3f);	// a car, to leave the zone and get hurt there
			Play.Do ("click " + UI + "UIIndicators/UIGetIn/btnGetIn", "hold W 16", "hold S 1.6", "click " + Battle + "btnGetOut");
			Assert.False (Boot.Stager.IsInZone (Play.Where (Me)));
			Play.Until ("UIPlayer/imageHealth", 1.2f, 0.1f);	// the zone hurts once a second, a frame or two over
			Has ("UIPlayer/imageHealth [fill]: 0.5\n");
			Play.Do ("click " + UI + "UIPlayer/btnMedkit");
			Has ("UIPlayer/imageHealth [fill]", false);
			Has ("textMedkits: 0\n");
			Has ("UIPlayer/btnMedkit/textTimeCDMedkits: 10\n");
			Has ("UIPlayer/btnMedkit [button]", false);
		}

		[Fact]
		public void TheRadioDropsACrateByParachuteWhoseContentsArePickedUp ()
		{
			Land ();
			var me = Play.Where (Me);
			Play.Do ("click " + Battle + "btnRadio", "wait 3");
			Has ("btnRadio", false);
			Assert.Equal (0, (int)Boot.Data.Profile.radios);
			var crate = Live ("RadioDrop").Single ();
			Assert.InRange (crate.position.y, 10, 60);
			Assert.InRange (crate.position.x, me.x - 0.5f, me.x + 0.5f);
			Assert.True (crate.Find ("Parachute").gameObject.activeSelf);
			Play.Do ("wait 10");
			Assert.Equal (0, crate.position.y, 0);
			Assert.False (crate.Find ("Parachute").gameObject.activeSelf);
			Has ("textMedkits: 2\n");
			// Left while standing on the crate (its M4 is for a locked slot); in the next match the crate is picked again.
			Leave ();
			Play.Do ("click " + UI + "UIMain/btnShop", "click " + UI + "UIShop/btnBuyRadio", "click " + UI + "UIRadio/btnYes", "click " + UI + "UIMessageConfirmBuy/btnYes", "click " + UI + "UIMenuBack/btnBack");
			Play.Drop ();
			Play.Do ("click " + Battle + "btnRadio", "wait 13");
			Assert.Same (crate, Live ("RadioDrop").Single ());
			Has ("textMedkits: 2\n");
		}

		[Fact]
		public void ACarIsDrivenLeftAndEnteredAndExplodesOutsideTheZone ()
		{
			Land ();
			WalkTo (-20, 2.9f, 0.3f);
			Play.Do ("click " + UI + "UIIndicators/UIGetIn/btnGetIn", "wait 0.5");
			Leave ();
			Play.Drop ();	// the next match, left from inside a car
			EngineLoop.Find (Car).GetComponent<PhotonView> ().ownerId = 2;	// another player's: getting in requests it
			WalkTo (-20, 2.9f, 0.3f);
			Has (UI + "UIIndicators/UIGetIn/btnGetIn [button]");
			Play.Do ("click " + UI + "UIIndicators/UIGetIn/btnGetIn", "wait 0.5");
			Has (Battle + "btnGetOut [button]");
			Assert.Equal (Boot.CamCar, Boot.CurrentCam);
			Assert.False (Play.Active (Me + "/CharSkin"));
			var at = Play.Where (Car);
			Play.Do ("hold W 3", "hold S 1");
			Assert.True (Vector3.Distance (at, Play.Where (Car)) > 20);
			Assert.Single (Boot.MapBattle.Cars.OfType<Battle_Royale.Car> (), c => c.HasChar);
			Play.Do ("click " + Battle + "btnGetOut", "wait 0.5");
			Assert.True (Play.Active (Me + "/CharSkin"));
			Assert.InRange (Vector3.Distance (Play.Where (Car), Play.Where (Me)), 1.5f, 4f);
			Assert.Equal (Boot.CamChar, Boot.CurrentCam);
			var car1 = EngineLoop.Find ("Map_Battle/Cars/Car1").transform;	// straight along x into the player at 16 m/s
			car1.SetPositionAndRotation (Play.Where (Me) - new Vector3 (10, 0, 0), Quaternion.Euler (0, 90, 0));
			car1.GetComponent<Rigidbody> ().velocity = new Vector3 (16, 0, 0);
			Play.Do ("wait 1");
			Assert.Matches (@"UIPlayer/imageHealth \[fill\]: 0\.[0-8]", Play.Screen);
			Play.Do ("click " + UI + "UIIndicators/UIGetIn/btnGetIn", "hold W 16", "wait 5");
			Assert.False (Boot.Stager.IsInZone (Play.Where (Car)));
			Assert.Matches (@"UIPlayer/imageHealth \[fill\]: 0\.[0-8]", Play.Screen);	// the car's health
			for (int i = 0; i < 30 && Play.Active (Car); i++) Play.Do ("wait 1");
			Assert.False (Play.Active (Car));
			Assert.NotEmpty (Live ("FX_Explosion"));
			Assert.True (Play.Active (Me + "/CharSkin"));
			Assert.Equal (Boot.CamChar, Boot.CurrentCam);
		}
	}
}
