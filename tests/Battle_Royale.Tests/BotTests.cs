using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Battle_Royale.Tests
{
	// The offline bot game: a lone player, addBots on (the Start scene's setting).
	public class BotTests
	{
		const string UI = "Boot/UIRoot/", Battle = UI + "UIBattle/";

		static List<BotPlayer> Bots { get { return Boot.NetGame.Players.OfType<BotPlayer> ().ToList (); } }

		// Play, then Skip; at most that many bots join.
		static void Skip (int maxBots = 5)
		{
			Play.Fresh ();
			Boot.Starter.maxBots = maxBots;
			Play.Skip ();
		}

		// Waits a second at a time until it holds.
		static void Until (Func<bool> done, float seconds)
		{
			for (; seconds > 0 && !done (); seconds--) Play.Do ("wait 1");
			Assert.True (done ());
		}

		static float XZ (Vector3 a, Vector3 b) { return Vector2.Distance (new Vector2 (a.x, a.z), new Vector2 (b.x, b.z)); }

		// Puts the map's bot waypoints (and a car) at one place.
		static void MoveWaypoints (Vector3 to, bool car = false)
		{
			to.y = 0;
			var nodes = Boot.MapBattle.transform.Find ("BotWaypoints");
			for (int i = 0; i < nodes.childCount; i++) nodes.GetChild (i).position = to;
			if (car) Boot.MapBattle.transform.Find ("Cars/Car0").position = to;
		}

		[Fact]
		public void BotsJoinWithTheirNamesAndWalkTheLobbyWaypoints ()
		{
			Skip (1);	// one: bots that wait at the same corner push each other out of it
			Until (() => Bots.Count > 0, 25);
			var bot = Bots[0];
			Assert.Contains (bot.PlayerName, Boot.Data.Game.botSystem.Names);
			var seen = new List<Vector3> ();
			for (int i = 0; i < 20; i++, Play.Do ("wait 1")) seen.Add (bot.Character.transform.position);
			Assert.True (seen.Distinct ().Count () > 5);
			Assert.All (seen, p => Assert.True (Mathf.Abs (p.x) <= 10.5f && Mathf.Abs (p.z) <= 10.5f && Mathf.Abs (p.y) < 0.5f));
		}

		[Fact]
		public void ABotDropsAfterTheOutlineFliesToAWaypointLandsArmsAndWalksOn ()
		{
			Skip (1);
			Play.Until (Battle + "btnParachute [button]", 120);
			var bot = Bots.Single ();
			var c = bot.Character;
			Assert.True (c.Boarded);
			Play.Do ("wait 9");
			Assert.False (c.Dropped);
			Until (() => c.Dropped, 60);
			var drop = c.transform.position;
			var node = Boot.MapBattle.XZClosestPoint (drop).position;
			Until (() => c.Landed, 60);
			Assert.True (XZ (c.transform.position, node) < Mathf.Max (6f, XZ (drop, node) - 100f));
			Assert.False (bot.HasWeapon);
			Until (() => bot.HasWeapon, 16);
			// Then it walks from waypoint to waypoint.
			var nodes = Boot.MapBattle.transform.Find ("BotWaypoints");
			var reached = new HashSet<int> ();
			Until (() => {
				for (int i = 0; i < nodes.childCount; i++) if (XZ (c.transform.position, nodes.GetChild (i).position) < 7.5f) reached.Add (i);
				return reached.Count >= 2;
			}, 200);
			// The last zone (just under 20) holds a waypoint to go to wherever it is centred.
			var center = Play.Where ("Map_Battle/MapCenter");
			var empty = new List<Vector2> ();
			for (float x = -50; x <= 50; x += 2)
				for (float z = -50; z <= 50; z += 2) {
					if (x * x + z * z > Boot.Starter.zoneSpawn * Boot.Starter.zoneSpawn) continue;
					Boot.Stager.photonView.RPC ("RpcZone", PhotonTargets.All, new Vector2 (center.x + x, center.z + z), 19.99f, 0f, 0f, 0f);
					if (Boot.MapBattle.PointsInZone (Boot.Data.Game.botSystem.newTargetToZoneMinDist).Count == 0) empty.Add (new Vector2 (x, z));
				}
			Assert.Empty (empty);
		}

		[Fact]
		public void ABotSeesThePlayerAttacksAndKillsHim ()
		{
			Skip (1);
			Play.Until (Battle + "btnParachute [button]", 120);
			Play.Do ("wait 25", "click " + Battle + "btnParachute");
			Until (() => Boot.NetGame.SelfPlayer.Character.Dropped, 5);
			// The bot's waypoints next to where the player falls (it has not landed yet: it drops 10 s after the outline at the earliest).
			Assert.False (Bots.Single ().Character.Landed);
			var node = Boot.NetGame.SelfPlayer.Character.transform.position + new Vector3 (8, 0, 0);	// inside its awareness, outside its shooting distance
			MoveWaypoints (node);
			var name = Bots.Single ().PlayerName;
			Until (() => Play.Screen.Contains ("textTitle: PLAYER " + name + " KILLED YOU!"), 150);
			Assert.Contains ("textPlace: #2", Play.Screen);
			Until (() => XZ (Bots.Single ().Character.transform.position, node) < 1, 20);	// after closing in to shoot, back to its node
		}

		[Fact]
		public void ABotThatLandsOnACarIsKickedAndTheLonePlayerWins ()
		{
			Skip (1);
			Play.Until (Battle + "btnParachute [button]", 120);
			Play.Do ("wait 25", "click " + Battle + "btnParachute");
			var bot = Bots.Single ();
			var c = bot.Character;
			// A car parked right under the falling bot (late, so that the zone does not blow it up first).
			Until (() => c.Dropped && c.transform.position.y < 40, 90);
			MoveWaypoints (c.transform.position, true);
			Until (() => !Boot.NetGame.Players.Contains (bot), 40);
			Assert.False (c.gameObject.activeInHierarchy);
			Assert.Contains ("textTargets: 0", Play.Screen);
			Assert.Contains (UI + "UIVictory/container/Title: VICTORY!", Play.Screen);
		}
	}
}
