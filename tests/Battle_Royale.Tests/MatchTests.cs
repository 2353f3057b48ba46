/*
 * Drives whole matches through the Player's command language and checks the text screen dump, the
 * captured log and world positions. The flows covered are joining a room, the stage countdown and
 * bots, the helicopter launch, parachuting, movement, chat, the minimap, pause, a defeat by the
 * zone with its reward, and a lost connection. Each test starts from a fresh profile. Most use
 * Skip to enter a room at once, or Land to reach the ground inside the zone without bots. Long
 * phases are waited out with Play.Until, which polls the screen one step at a time up to a limit.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Battle_Royale.Tests
{
	public class MatchTests
	{
		/// <summary>
		/// Path prefixes for UI objects under the Boot UI root, and the path to the local
		/// character.
		/// </summary>
		const string UI = "Boot/UIRoot/", Battle = UI + "UIBattle/", Me = "Boot/Character";

		// Play, then Skip: the match starts at once.
		static void Skip ()
		{
			Play.Fresh ();
			Play.Skip ();
		}

		// Drops over the middle of the map, inside the zone (without bots, which could kill the player first).
		static void Land ()
		{
			Play.Fresh ();
			// Set after the game has started but before Drop clicks Play, so the match that
			// follows fills without bots.
			Boot.Starter.addBots = false;
			Play.Drop ();
		}

		[Fact]
		public void PlayRunsTheLobbySceneThenJoinsAMatch ()
		{
			Play.Fresh ();
			// One second after Play without Skip, the Skip button is offered and no random join
			// has been logged yet.
			Play.Do ("click " + UI + "UIMain/btnPlay", "wait 1");
			Assert.Contains (UI + "UIMain/btnSkip [button]", Play.Screen);
			Assert.DoesNotContain ("Joining Random Room", Play.Log);
			// Within three more seconds, the random join fails and a new room is created, which
			// then waits for players.
			Play.Do ("wait 3");
			Assert.Contains ("Photon Random Join Failed", Play.Log);
			Assert.Contains ("Photon Created Room", Play.Log);
			Assert.Contains (UI + "UIMatch/textMatch: WAITING FOR PLAYERS", Play.Screen);
			// `where` ends its line with "inactive" for an object that is switched off, so the
			// black overlay is hidden.
			Assert.EndsWith ("inactive\n", Play.Do ("where " + UI + "UIBlack"));
			Assert.Equal (Boot.CamChar, Boot.CurrentCam);
			Assert.True (Boot.NetGame.SelfPlayer.Character.IsMine);
		}

		[Fact]
		public void StagesCountDownAddBotsAndLaunchTheHelicopter ()
		{
			Skip ();
			// Right after Skip, the countdown shows 5 and there are no targets. Twenty seconds
			// later, bots have been added.
			Assert.Contains ("textMatch: WAITING FOR PLAYERS 5", Play.Screen);
			Assert.Contains ("textTargets: 0", Play.Screen);
			Play.Do ("wait 20");
			Assert.DoesNotContain ("textTargets: 0", Play.Screen);
			// Polls for up to 60 seconds for the start countdown. Eleven seconds after it reads 9,
			// the label is empty, which marks the launch.
			Play.Until ("textMatch: MATCH STARTS IN 9", 60);
			Play.Do ("wait 11");
			Assert.Contains ("textMatch: \n", Play.Screen);
			Play.Where ("Map_Battle/StageController/Zone");
			// A precision of 0 rounds both values to whole numbers, so the helicopter camera must
			// sit at height 150.
			Assert.Equal (150f, Play.Where ("Boot/CameraHelicopter").y, 0);
			Assert.Equal (Boot.CamHeli, Boot.CurrentCam);
			Assert.All (Boot.NetGame.Players, p => Assert.True (p.Character.Boarded));
			Assert.Contains (UI + "UIMatch/btnMap [button]", Play.Screen);
		}

		[Fact]
		public void TheParachuteButtonDropsThePlayerWhoLandsInBattle ()
		{
			Skip ();
			// The parachute button appears within two minutes of Skip. Three seconds after the
			// jump, the character is still above height 50 and wears the parachute.
			Play.Until (Battle + "btnParachute [button]", 120);
			Play.Do ("click " + Battle + "btnParachute", "wait 3");
			var fall = Play.Where (Me);
			Assert.True (fall.y > 50);
			Play.Where (Me + "/CharSkin/Skin_Soldier/SA_Parachute");
			Play.Until (Battle + "btnJumpBig [button]", 60);
			// Landing is detected by the big jump button appearing. At that point the height
			// rounds to 0.
			Assert.Equal (0f, Play.Where (Me).y, 0);
			Assert.Contains (UI + "UIEquipment/playerSlots1/textSlot: 12/24", Play.Screen);
			// One second after landing, the parachute object is switched off.
			Assert.EndsWith ("inactive\n", Play.Do ("wait 1", "where " + Me + "/CharSkin/Skin_Soldier/SA_Parachute"));
		}

		[Fact]
		public void KeysStickJumpAndCameraDragMoveTheCharacter ()
		{
			Land ();
			var a = Play.Where (Me);
			// Each key is held for one second, followed by a one-second wait. The character must
			// cover more than two units.
			Play.Do ("hold W 1", "wait 1");
			var b = Play.Where (Me);
			Assert.True (Vector3.Distance (a, b) > 2);
			Play.Do ("hold D 1", "wait 1");
			var c = Play.Where (Me);
			// A dot product between -0.3 and 0.3 means the D move runs roughly at right angles to
			// the W move, between about 73 and 107 degrees.
			Assert.InRange (Vector3.Dot ((b - a).normalized, (c - b).normalized), -0.3f, 0.3f);
			Play.Do ("drag " + UI + "UIRotate 300 0", "hold W 1", "wait 1");
			var d = Play.Where (Me);
			// After a 300-pixel horizontal drag on the rotate area, W moves at least about 26
			// degrees off the first direction, since the cosine stays below 0.9.
			Assert.True (Vector3.Dot ((b - a).normalized, (d - c).normalized) < 0.9f);
			Play.Do ("drag " + UI + "UIStick 0 100", "wait 1");
			Assert.True (Vector3.Distance (d, Play.Where (Me)) > 0.1f);
			// Space lifts the character above 0.3 within 0.2 seconds. After three seconds to land
			// again, the big jump button must do the same.
			Play.Do ("key Space", "wait 0.2");
			Assert.True (Play.Where (Me).y > 0.3f);
			Play.Do ("wait 3", "click " + Battle + "btnJumpBig", "wait 0.2");
			Assert.True (Play.Where (Me).y > 0.3f);
		}

		[Fact]
		public void ChatSendsNickAndMessageToTheLog ()
		{
			Skip ();
			Play.Do ("click " + UI + "UIGameLog/btnChat");
			// After the first click, the chat input is not on screen. The second click, in the
			// next command, leads to typing and sending.
			Assert.DoesNotContain ("chatPrefab", Play.Screen);
			Play.Do ("click " + UI + "UIGameLog/btnChat", "type " + UI + "UIGameLog/chatPrefab/inputChat hello all",
				"click " + UI + "UIGameLog/chatPrefab/btnSend", "wait 1");
			// The log line joins the profile nick and the message with " : ".
			Assert.Contains ("UIGameLog/textLog: " + Boot.Data.Profile.nick + " : hello all", Play.Screen);
		}

		[Fact]
		public void MiniMapShowsThePlayerAfterTheLaunch ()
		{
			Skip ();
			Assert.DoesNotContain (UI + "UIMatch/btnMap [button]", Play.Screen);
			Play.Until (UI + "UIMatch/btnMap [button]", 80);
			Play.Do ("click " + UI + "UIMatch/btnMap", "wait 1");
			const string icon = UI + "UIMatch/UIMiniMap/ViewPort/Content/personIcon";
			var a = Play.Where (icon);
			Play.Do ("wait 5");
			// The player's icon on the minimap must change position within five seconds after the
			// launch.
			Assert.NotEqual (a, Play.Where (icon));
			Play.Where (UI + "UIMatch/UIMiniMap/ViewPort/Content/battleRingIcon");
		}

		[Fact]
		public void PauseShowsSettingsAndQuitLeavesToTheMenu ()
		{
			Skip ();
			Play.Do ("click " + UI + "UIPause/btnPause");
			Assert.Contains ("UIPause/pauseObj/labelSensitivity", Play.Screen);
			Play.Do ("click " + UI + "UIPause/pauseObj/btnUnpause");
			Assert.DoesNotContain ("pauseObj", Play.Screen);
			Play.Do ("click " + UI + "UIPause/btnPause", "click " + UI + "UIPause/pauseObj/btnQuit");
			Assert.Contains ("DO YOU WANT TO QUIT?", Play.Screen);
			Play.Do ("click " + UI + "UIMessageBox/btnYes", "wait 2");
			Assert.Contains (UI + "UIMain/btnPlay [button]", Play.Screen);
			Assert.DoesNotContain ("pauseObj", Play.Screen);
		}

		[Fact]
		public void WholeMatchEndsInDefeatByTheZoneWithReward ()
		{
			Skip ();
			int money = Boot.Data.Profile.money;
			// Polls every half second until the launch, so the auto-drop wait below starts close
			// to the launch time.
			Play.Until (UI + "UIMatch/btnMap [button]", 80, 0.5f);	// the launch
			// InvariantCulture keeps a dot as the decimal mark in the wait command, whatever the
			// current culture is.
			Play.Do ("wait " + (Boot.Stager.Heli.AutoDropTime + 1).ToString (CultureInfo.InvariantCulture));
			// The press prints nothing, which shows the button command still runs after the
			// auto-drop.
			Assert.Equal ("", Play.Do ("press " + Battle + "btnParachute", "wait 1.5"));	// a second after the auto-drop, before the fall
			var fall = Play.Where (Me);
			Play.Do ("wait 1");
			var moved = Play.Where (Me) - fall;
			// Horizontal movement under five units in a second shows the character is falling, not
			// carried with the helicopter.
			Assert.True (new Vector2 (moved.x, moved.z).magnitude < 5);	// not back up to the helicopter
			Play.Until (Battle + "btnJumpBig [button]", 200);
			// The radius is taken at landing and compared at death, which shows that the zone
			// shrank meanwhile.
			float radius = Boot.Stager.ZRadius;
			// Half health while outside the zone, then death within three seconds.
			Play.Until ("UIPlayer/imageHealth [fill]: 0.5", 200);
			Assert.False (Boot.Stager.IsInZone (Play.Where (Me)));
			string screen = Play.Until ("textTitle: YOU ARE DEAD!", 3);
			Assert.True (Boot.Stager.ZRadius < radius);
			// The place is the number of enemies left plus one, and the reward is placeReward
			// indexed by that count. For example, 7 enemies left gives place #8 and
			// placeReward[7]. Doubling and leaving then add twice the reward to the starting
			// money.
			int enemies = int.Parse (Regex.Match (screen, @"textTargets: (\d+)").Groups[1].Value);
			int reward = Boot.Data.Game.placeReward[enemies];
			Assert.Contains ("textPlace: #" + (enemies + 1), screen);
			Assert.Contains ("textReward: " + reward, screen);
			Play.Do ("click " + UI + "UIDefeat/container/btnDouble");
			Assert.Contains ("textReward: " + reward * 2, Play.Screen);
			Play.Do ("click " + UI + "UIDefeat/container/btnLeave", "wait 2");
			Assert.Contains ("UIMenuMoney/textMoney: " + (money + reward * 2), Play.Screen);
			Assert.Contains (UI + "UIMain/btnPlay [button]", Play.Screen);
		}

		[Fact]
		public void LostConnectionGoesOfflineAndReconnectsToACleanMenu ()
		{
			Skip ();
			Play.Do ("wait 20");
			PhotonNetwork.SimulateConnectionLoss (3f);
			Play.Do ("wait 1");
			// One second after the simulated loss, the menu shows the offline text. Three seconds
			// later it is gone.
			Assert.Contains (UI + "UIMain/offline/offlineText", Play.Screen);
			Play.Do ("wait 3");
			Assert.DoesNotContain ("offline", Play.Screen);
			int flushes = Regex.Matches (Play.Log, "UnityAnalytics: FlushEvents").Count;
			PhotonNetwork.SimulateConnectionLoss ();	// in the menu, whose map stays: its load callback runs again
			Play.Do ("wait 2");
			// Exactly one more flush shows the menu's load callback ran once for the second loss.
			Assert.Equal (flushes + 1, Regex.Matches (Play.Log, "UnityAnalytics: FlushEvents").Count);
			Play.Skip ();
			Assert.Contains ("textTargets: 0", Play.Screen);
			Assert.Contains ("WAITING FOR PLAYERS 5", Play.Screen);
			// Rejoining gives a fresh room that holds only the own player and restarts the
			// countdown.
			Assert.Single (Boot.NetGame.Players);
		}
	}
}
