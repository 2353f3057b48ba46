/*
 * Runs the match flow on the master client and shows it on every client. UpdateStage advances a
 * state machine from Unknown through Created, Wait and Countdown to Battle, with DoWait and
 * DoCountdown ticking once per second and calling back into it. Stage, wait and countdown are
 * streamed to the other clients, which refresh the match text when they receive them. Awake, a
 * ready character, a disconnect or a master switch trigger an update. Entering Battle sends RPCs
 * that spawn a shrinking zone and launch the helicopter everywhere, and bots are added after a
 * delay when too few players joined.
 */
using Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class StageController : PunBehaviour, IPunObservable
	{
		BattleStage stage;
		[SerializeField]
		Transform mapCenter;
		[SerializeField]
		Transform zView;

		/// <summary>
		/// -1 until the stage sets it; stored as the configured seconds plus one, so a wait of 10
		/// is stored as 11 and the first tick shows 10.
		/// </summary>
		int wait = -1;
		Coroutine waiting;
		int countdown = -1;
		Coroutine counting;
		bool zoneSpawned;
		bool heliLaunched;

		Vector2 zCenter;
		float zRadius;
		int zHealth = 50;
		float zSpeed;


 
		float zRadiusUpSpeed;
		float zUpSpeed;
		bool upSpeedFlag = false;


		string waitText = string.Empty;
		string countdownText = string.Empty;
		Localization loc;
		StringFast str = new StringFast(64);
 
		Coroutine coroutine;
		Coroutine checkConnection;

		Helicopter heli;

		public BattleStage Stage { get { return stage; } }
		public Vector2 ZCenter { get { return zCenter; } }
		public float ZRadius { get { return zRadius; } }
		public int ZHealth { get { return zHealth; } }
		public Helicopter Heli { get { return heli; } }

		public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			// The order of the SendNext calls must match the order of ReceiveNext below.
			if (stream.isWriting)
			{
				stream.SendNext((int)stage);
				stream.SendNext(wait);
				stream.SendNext(countdown);
			}
			else
			{
				stage = (BattleStage)(int)stream.ReceiveNext();
				wait = (int)stream.ReceiveNext();
				countdown = (int)stream.ReceiveNext();

				UpdateUIMatch();
			}
		}

		public void InitLocalization(string locWaitText, string locCountdownText)
		{
			waitText = locWaitText;
			countdownText = locCountdownText;
		}

		void OnDestroy()
		{
			if (Boot.NotOk) return;
			Boot.SetStager(null);
		}

		void Awake()
		{
			if (Boot.NotOk) return;

			loc = Boot.Get<Localization>();
			waitText = loc.Get("waitText");
			countdownText = loc.Get("countdownText");

			Boot.SetStager(this);

			UpdateStage();
		}

		public void OnCharacterReady(Character character)
		{
			if (!PhotonNetwork.isMasterClient) return;

			UpdateStage();
		}

		public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
		{
			if (!PhotonNetwork.isMasterClient) return;

			UpdateStage();
		}

		public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
		{
			// A new master resumes from the streamed values: in Wait or Countdown its coroutine
			// handle is null, so the coroutine restarts from the received count.
			if (!PhotonNetwork.isMasterClient) return;
			Debug.Log("BECAME NEW MASTER CLIENT");

			UpdateStage();
		}

		void DespawnBotPlayers()
		{
			var allBotPlayers = FindObjectsOfType<BotPlayer>();
			foreach (var b in allBotPlayers)
			{
				b.Despawn();
			}
		}

		void UpdateStage()
		{
			if (!PhotonNetwork.isMasterClient) return;

			switch (stage)
			{
				// Unknown only moves to Created; a later call, such as a ready character, starts
				// the wait.
				case BattleStage.Unknown:
					stage = BattleStage.Created;
					break;

				case BattleStage.Created:
					stage = BattleStage.Wait;
					wait = Boot.Starter.wait + 1;
					waiting = StartCoroutine(DoWait());

					// Below minPlayers, existing bots are removed, bot spawning is scheduled if
					// enabled, and CheckConnect watches for enough real players to cancel it.
					if (PhotonNetwork.playerList.Length < Boot.Starter.minPlayers)
					{
						DespawnBotPlayers();

						if (Boot.Starter.addBots)
						{
							coroutine = StartCoroutine(DoBotSpawn());
						}

						checkConnection = StartCoroutine(CheckConnect());
					}

					break;

				case BattleStage.Wait:
					// A full room cuts the wait short, hides and closes the room, and starts the
					// countdown.
					if (PhotonNetwork.playerList.Length >= Boot.Starter.maxPlayers)
					{
						if (waiting != null) StopCoroutine(waiting);
						waiting = null;
						PhotonNetwork.room.IsVisible = false;
						PhotonNetwork.room.IsOpen = false;
						stage = BattleStage.Countdown;
						countdown = Boot.Starter.countdown + 1;
						counting = StartCoroutine(DoCountdown());
					}
					else
					{
						if (waiting == null) waiting = StartCoroutine(DoWait());
					}
					break;

				case BattleStage.Countdown:
					if (counting == null)
					{
						PhotonNetwork.room.IsVisible = false;
						PhotonNetwork.room.IsOpen = false;
						counting = StartCoroutine(DoCountdown());
					}
					break;
 
				case BattleStage.Battle:
					if (!zoneSpawned) SpawnZone();
					if (!heliLaunched) LaunchHeli();
					break;

				case BattleStage.Ended:
					break;

				default:
					throw new UnityException("Unsupported Stage " + stage);
			}

			UpdateUIMatch();
		}

		IEnumerator DoWait()
		{
			while (wait > 0)
			{
				wait--;
				UpdateUIMatch();
				yield return new WaitForSeconds(1f);
			}
			// A timed-out wait enters Countdown without a full room; UpdateStage's Countdown case
			// then closes the room and starts counting.
			waiting = null;
			stage = BattleStage.Countdown;
			countdown = Boot.Starter.countdown + 1;
			UpdateStage();
			yield return null;
		}

		IEnumerator DoCountdown()
		{
			while (countdown > 0)
			{
				countdown--;
				UpdateUIMatch();
				yield return new WaitForSeconds(1f);
			}
			counting = null;
			stage = BattleStage.Battle;

			// On the master, every player's OnHeliLaunched runs before UpdateStage reaches the
			// Battle case.
			Boot.NetGame.Players.ForEach(pl => pl.OnHeliLaunched());

			UpdateStage();
			yield return null;
		}

		IEnumerator DoBotSpawn()
		{
			// The integer overload of Random.Range excludes the maximum, so the delay is 12 to 19
			// seconds.
			yield return new WaitForSeconds(Random.Range(12, 20));

			StopCoroutine(checkConnection);
			PhotonNetwork.room.IsVisible = false;
			PhotonNetwork.room.IsOpen = false;

			Boot.NetGame.StartAddBots();

			yield return null;
		}

		IEnumerator CheckConnect()
		{
			while (true)
			{
				// Once enough players are present, the pending bot spawn and this checking loop
				// are both stopped.
				if (PhotonNetwork.playerList.Length >= Boot.Starter.minPlayers)
				{
					if (coroutine != null) StopCoroutine(coroutine);
					if (checkConnection != null) StopCoroutine(checkConnection);
				}
				yield return new WaitForSeconds(0.1f);
			}
		}

		public void StopBotCoroutine()
		{
			if (coroutine != null) StopCoroutine(coroutine);
			if (checkConnection != null) StopCoroutine(checkConnection);

			Boot.NetGame.StopAddBots();
		}

		void UpdateUIMatch()
		{
			switch (stage)
			{
				case BattleStage.Created:
					str.S(waitText);
					break;

				case BattleStage.Wait:
					str.S(waitText + " ").A(wait);
					break;

				case BattleStage.Countdown:
					str.S(countdownText + " ").A(countdown);
					break;

				default:
					str.Clear();
					break;
			}
			Boot.UIRoot.Match.SetMatch(str.ToString());
		}

		void SpawnZone()

		{
			// The zone center is the map center moved by a random point within zoneSpawn on the XZ
			// plane.
			var center = new Vector2(mapCenter.position.x, mapCenter.position.z) + Random.insideUnitCircle * Boot.Starter.zoneSpawn;
			// Sent to all clients so each one sets the same zone from the master's random center.
			photonView.RPC("RpcZone", PhotonTargets.All, center, Boot.Starter.zoneRadius, Boot.Starter.zoneSpeed,Boot.Starter.zoneUpSpeedRadius, Boot.Starter.zoneUpSpeed);
		}

		[PunRPC]
		void RpcZone(Vector2 center, float radius, float speed, float radiusUpSpeed, float upSpeed)
		{
			zCenter = center;
			zRadius = radius;
			zSpeed = speed;
 
			zRadiusUpSpeed = radiusUpSpeed;
			zUpSpeed = upSpeed;

			zoneSpawned = true;

			zView.position = new Vector3(center.x, zView.position.y, center.y);
			zView.gameObject.SetActive(true);

			// Checks every 0.5 s and switches to zUpSpeed once the radius falls below
			// zRadiusUpSpeed, only once.
			StartCoroutine(UpSpeedByRadius());

		}

		public bool IsInZone(Vector3 pos)
		{
			// Before a zone exists, every position counts as inside.
			if (!zoneSpawned) return true;

			return (zCenter - new Vector2(pos.x, pos.z)).magnitude <= zRadius;
		}

		void Update()
		{
			if (!zoneSpawned) return;

			{
				// Shrinking stops once the radius is below 20; the view's X and Z scale follow the
				// radius.
				if (zRadius < 20) return;
				zRadius -= zSpeed * Time.deltaTime;
				zView.localScale = new Vector3(zRadius, zView.localScale.y, zRadius);
			}
		}
		void LaunchHeli()
		{
 
			const int randRadius = 900;

			var startPoint = Utils.CirclePoint(zCenter, randRadius, Utils.RandomAngle());

			float distance = randRadius;
 
			// The start point lies 900 from the zone center, so the auto-drop time is 1.4 times
			// the flight time there, e.g. 900 / 50 * 1.4 = 25.2 s.
			float autoDrop = distance / Boot.Starter.heliSpeed * 1.4f;


			// The direction runs from the start point to the zone center.
			photonView.RPC("RpcHeli", PhotonTargets.All, new Vector3(startPoint.x, Boot.Starter.heliHeight, startPoint.y), zCenter - startPoint, Boot.Starter.heliSpeed, autoDrop );
		}

		[PunRPC]
		void RpcHeli(Vector3 start, Vector2 dir, float speed, float autoDrop)
		{
			heli = Boot.Spawn<Helicopter>();
			heli.Launch(start, dir, speed, autoDrop, autoDrop + 10f);
			heliLaunched = true;

			Boot.Get<UIMatch>().ActiveBtnMap();
		}

		public void DeInitHeli()
		{
			if (heli == null) return;
			heli.DeInit();
		}

		IEnumerator UpSpeedByRadius()
		{
			while (!upSpeedFlag)
			{
				if(zRadius < zRadiusUpSpeed)
				{ 
					zSpeed = zUpSpeed;
					upSpeedFlag = true;
				}
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
}
