/*
 * The local player's variant switches the camera and UI as its character moves through the match:
 * waiting or battle, chopper, drop, then observer. It also counts kills for the match UI. While a
 * character is bound, each frame polls battle and equipment input, updates the current camera,
 * then runs the character's frame update.
 */
using Photon;
using UnityEngine;

namespace Battle_Royale
{
	public class PlayerSelf : Player
	{
		int kills;

		public override bool IsSelf { get { return true; } }
		public int Kills { get { return kills; } }

		protected override void OnSpawn()
		{
			kills = 0;
			Boot.UIRoot.Match.SetVictims(kills);
		}

		protected override void OnSetChar()
		{
			Boot.SetCamChar(character.transform);
			// quickTesting skips the waiting screen and goes straight to the battle UI; the
			// character is reported ready either way.
			if (Boot.Starter.quickTesting) 
				Boot.UIRoot.SetBattle();
			else
				Boot.UIRoot.SetWait();
			character.SendReady();
		}

		public void EnterHeli(Transform heli, Transform seat)
		{
			character.EnterHeli(seat);
			Boot.SetCamHeli(heli);
			Boot.UIRoot.SetChopper();
		}

		public void HeliDrop(Transform drop)
		{
			character.HeliDrop(drop);
			Boot.SetCamChar(character.transform);
			Boot.UIRoot.SetDrop();
		}

		protected override void OnDropChar()
		{
			Boot.CamChar.SetTarget(null);
		}

		protected override void OnDeinit()
		{
			kills = 0;
			Boot.UIRoot.Match.SetVictims(kills);
		}

		protected override void OnDeath(int killer)
		{
			// A negative killer id skips looking up a killer for the camera to follow, but the
			// observer UI is still shown.
			if (killer >= 0)
			{
				var killerChar = Boot.NetGame.Get(killer).Character;
				Boot.CamChar.SetTarget(killerChar.transform);
				Boot.CamChar.SetTarget(killerChar.transform);
			}
			Boot.UIRoot.SetObserver();
		}

		public void IncreaseKills()
		{
			kills++;
			Boot.UIRoot.Match.SetVictims(kills);
		}

		protected override void OnFrameUpdate()
		{
			Boot.UIRoot.Battle.UpdateInput();
			Boot.UIRoot.Equipment.UpdateInput();
			Boot.CurrentCam.UpdateCam();
			character.FrameUpdateChar();
		}

		protected override void OnFixedUpdate()
		{
		}
	}
}
