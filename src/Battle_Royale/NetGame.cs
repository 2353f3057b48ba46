/*
 * Drives the Photon match lifecycle: connecting, entering a room, spawning characters and bots,
 * tracking players and living enemies, paying rewards, and tearing down on leave or disconnect. Go
 * connects and loads the menu, StartGame joins or creates a room, and OnJoinedRoom loads the
 * battle map and spawns this client's character. Each spawned character is reported to
 * OnCharSpawned, which registers it. The death, despawn, disconnect and kick paths remove enemies
 * and call DoReward when none remain while this player lives. Leave and Disconnect clear the
 * collections.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Battle_Royale {

    public class NetGame : BaseObj, IPunCallbacks {

        PlayerSelf selfPlayer;
        /// <summary>
        /// Set only when a victory is shown; DoReward returns at once while it is true, and Leave
        /// or Disconnect resets it.
        /// </summary>
        private bool rewarded = false;
        Coroutine addBotsCoroutine;
        private bool _isOfflineBotGame = false;

        private List<Player> players = new List<Player>();
        private List<Player> otherPlayers = new List<Player>();
        private Dictionary<int, Player> byId = new Dictionary<int, Player>();

        /// <summary>
        /// Other players' and bots' living characters; its count is the target number shown in the
        /// match UI and used for placing.
        /// </summary>
        private List<Character> enemies = new List<Character>();

        public PlayerSelf SelfPlayer { get { return selfPlayer; } }
        public List<Player> Players { get { return players; } }
        public List<Player> OtherPlayers { get { return otherPlayers; } }
        public Player Get(int ownerId) { return byId[ownerId]; }
        int Targets { get { return enemies.Count; } }
        public bool IsOfflineBotGame { get { return _isOfflineBotGame; } }

        public void Go() {
            PhotonNetwork.autoJoinLobby = false;
            PhotonNetwork.ConnectUsingSettings(Application.version);

            UpdateNick();
            // Keeps the Photon nick in step with later profile changes; the handler is added on
            // each call to Go.
            Boot.Data.OnNickChanged += () => {
                UpdateNick();
            };

            LoadMapMenu();
        }
        void UpdateNick() {
            PhotonNetwork.playerName = Boot.Data.Profile.nick;
        }

        void LoadMapMenu() {
			Boot.LoadMapMenu(map => {
				Boot.Get<PeriodicAdShower>().CheckShow();
				Boot.Analytics.Flush();
			});
        }
        public void OnPhotonMaxCccuReached() {
            Debug.LogError("Photon Max Cccu Reached");
        }
        public void OnFailedToConnectToPhoton(DisconnectCause cause) {
            Debug.LogError("Failed To Connect To Photon " + cause);
        }
        public void OnConnectedToPhoton() {
            Debug.Log("Connected To Photon");
        }
        public void OnConnectionFail(DisconnectCause cause) {
            Debug.LogError("Photon Connection Failed " + cause);
        }
        public void OnDisconnectedFromPhoton() {
            Disconnect();
            // Clears local match state, then retries the connection after one second.
            Boot.WaitTime(1f, () => PhotonNetwork.ConnectUsingSettings(Application.version));
        }
        public void OnJoinedLobby() {
            Debug.Log("Photon Joined Lobby");
        }
        public void OnLeftLobby() {
            Debug.Log("Photon Left Lobby");
        }
        public void OnLeftRoom() {
            Debug.Log("Photon Left Room");
        }
        public void OnCreatedRoom() {
            Debug.Log("Photon Created Room " + PhotonNetwork.room.Name);
        }
        public void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
            Debug.LogError("Photon Create Room Failed " + codeAndMsg[0] + " " + codeAndMsg[1]);
        }
        public void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
            Debug.LogError("Photon Join Room Failed " + codeAndMsg[0] + " " + codeAndMsg[1]);
        }
        public void OnConnectedToMaster() {
            Debug.Log("Photon Connected to Master " + PhotonNetwork.CloudRegion);
            // Reaching the master server switches the UI to online and returns it to the main
            // menu.
            Boot.UIRoot.SetOffline(false);
            Boot.UIRoot.SetMenuMain();
        }
        
        public void StartGame() {
            _isOfflineBotGame = false;
            Boot.UIRoot.SetBlack();
            UpdateTargets();
            // Solo play creates a room with no name, letting the server assign one; OnJoinedRoom
            // then hides and closes it.
            if (Boot.Starter.playAlone) {
                Debug.Log("Creating Null Room");
                RoomOptions roomOptions = new RoomOptions();
                roomOptions.MaxPlayers = Boot.Starter.maxPlayers;
                PhotonNetwork.CreateRoom(null, roomOptions, null);
            }
            else {
                Debug.Log("Joining Random Room");
                PhotonNetwork.JoinRandomRoom();
            }
        }
        public void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
            Debug.Log("Photon Random Join Failed " + codeAndMsg[0] + " " + codeAndMsg[1]);
            Debug.Log("Creating Room");
            UpdateTargets();
            // When no room can be joined randomly, a new one is created with the configured player
            // limit.
            RoomOptions roomOptions = new RoomOptions();
            roomOptions.MaxPlayers = Boot.Starter.maxPlayers;
            PhotonNetwork.CreateRoom(null, roomOptions, null);
        }
        public void OnJoinedRoom() {
            Debug.Log("Joined Room " + PhotonNetwork.room.Name);
            if (Boot.Starter.playAlone) {
                PhotonNetwork.room.IsVisible = false;
                PhotonNetwork.room.IsOpen = false;
            }
            // Spawning waits for the battle map to load, since SpawnChar reads its spawn points.
            Boot.LoadMapBattle(map => {
                SpawnChar();
            });
        }
        public void StartAddBots() {
            _isOfflineBotGame = true;
            addBotsCoroutine = StartCoroutine(AddBots());
        }
        public void StopAddBots() {
            _isOfflineBotGame = false;
            if(addBotsCoroutine!=null) StopCoroutine(addBotsCoroutine);
        }

        IEnumerator AddBots() {
            // The int Range excludes its upper bound, so the +1 makes the bot count run from
            // minBots to maxBots inclusive.
            int count = 0, maxCount = UnityEngine.Random.Range(Boot.Starter.minBots, Boot.Starter.maxBots + 1);
            
            // Continues while the stage is before AfterFinish and not Created, relying on the
            // declared order of BattleStage values.
            while(Boot.Stager.Stage < BattleStage.AfterFinish 
                && Boot.Stager.Stage != BattleStage.Created 
                && count<maxCount) {
                PlayerSpawn point = Boot.MapBattle.PlayerSpawns.RandomElement();
                // Bots are created as room scene objects, whereas SpawnChar creates a character
                // owned by this client.
                PhotonNetwork.InstantiateSceneObject("BotCharacter", point.transform.position,
                    point.transform.rotation, 0, null);
                count++;
                float period = Boot.Data.Game.botSystem.botAddPeriod;
                // Jitters the delay uniformly between 0 and twice botAddPeriod; with 4 s, waits
                // range from 0 to 8 s, averaging 4 s.
                period += (UnityEngine.Random.value * 2 - 1) * period;
                yield return new WaitForSeconds(period);
            }
        }
        
        void SpawnChar() {
            var point = Boot.MapBattle.PlayerSpawns.RandomElement();
            PhotonNetwork.Instantiate("Character", point.transform.position,
                point.transform.rotation, 0);
        }

        public void OnCharSpawned(Character character) {
            if(character.IsMine) {
                // The first own character creates and registers the PlayerSelf and hides the black
                // screen ten frames later; later own characters, as after Respawn, are only
                // attached to it.
                if(selfPlayer == null) {
                    var playerSelf = Boot.Get<PlayerSelf>();
                    players.Add(playerSelf);
                    byId.Add(character.OwnerId, playerSelf);
                    selfPlayer = playerSelf;
                    playerSelf.SetChar(character);
                    Boot.WaitFrames(10, delegate {
                        Boot.Get<UIBlack>().Deactivate();
                        
                    } );
                }
                else {
                    selfPlayer.SetChar(character);
                }
            }
            else {
                var player = character.IsBot ? Boot.Spawn<BotPlayer>() : Boot.Spawn<Player>();
                players.Add(player);
                // Bots are keyed by view id and humans by owner id, so Get needs the matching id,
                // as KickBot uses ViewId; Add throws on a repeated id.
                byId.Add(character.IsBot?character.ViewId:character.OwnerId, player);
                otherPlayers.Add(player);
                player.SetChar(character);

                enemies.Add(character);
                UpdateTargets();
            }
        }
        public void OnCharDeath(Character character, int killer) {
            // Own death pays out at once at the current enemy count; another character's death
            // pays out only when it leaves this player alive with no targets.
            if(character.Player.IsSelf) {
                DoReward(killer);
            }
            else {
                enemies.Remove(character);
                UpdateTargets();

                if(selfPlayer.Character!=null && selfPlayer.Character.NotDead && Targets == 0) {
                    DoReward(killer);
                }
            }
        }
        public void UpdateTargets() {
			Boot.UIRoot.Match.SetTargets(Targets);
        }

        public void DoReward(int killer) {
            if(rewarded) return;
            int targets = Targets;
            // The index is the number of enemies still alive, capped at the last entry: with five
            // placeReward entries, 2 targets use entry 2 and 9 targets use entry 4.
            int index = targets >= Boot.Data.Game.placeReward.Count ? Boot.Data.Game.placeReward.Count - 1 : targets;
            int money = Boot.Data.Game.placeReward[index];
            money += Boot.Data.Game.killReward * selfPlayer.Kills;
            Boot.Data.AddMoney(money);

            // Only the victory branch sets rewarded; on defeat the place shown is remaining
            // targets plus one, so dying with 3 enemies left shows place 4.
            if(selfPlayer.Character.NotDead) {
                Boot.UIRoot.Victory.Show(money);
                rewarded = true;
            }
            else {
                string killerName = string.Empty;
                // A killer of -1 means none is known, leaving the name empty.
                if(killer >= 0) killerName = Boot.NetGame.Get(killer).PlayerName;
				Boot.UIRoot.Defeat.Show(killerName, targets + 1, money);
            }
        }

        public void OnCharDespawned(Character character) {
            if(!character.Player.IsSelf) {
                if(enemies.Contains(character)) {
                    enemies.Remove(character);
                    UpdateTargets();
                    // An emptied field during Wait or Countdown leaves the game instead of paying
                    // out; the Created stage does neither.
                    if (selfPlayer.Character != null && selfPlayer.Character.NotDead && Targets == 0
                        && Boot.Stager.Stage!= BattleStage.Created) {
                        if(Boot.Stager.Stage == BattleStage.Wait 
                            || Boot.Stager.Stage == BattleStage.Countdown) {
                            Boot.UIRoot.LeaveGame();
                        } else {
                            DoReward(-1);
                        }
                    }
                }
                otherPlayers.Remove(character.Player);
            }
            // Runs for every despawned character, own ones included.
            character.Player.DropChar();
        }

        public void RemoveBody(Character character) {
            PhotonNetwork.Destroy(character.gameObject);
        }

        public void RemoveBody() {
            PhotonNetwork.Destroy(selfPlayer.Character.gameObject);
        }

        void Respawn() {
            // The new character is reported to OnCharSpawned and attached to the existing
            // PlayerSelf.
            RemoveBody();
            SpawnChar();
        }

        public void Leave() {
            Debug.Log("Leaving Room");
            rewarded = false;
            if(Boot.Stager != null) {
                Boot.Stager.DeInitHeli();
                Boot.Stager.StopBotCoroutine();
            }
            
            foreach (var player in otherPlayers) player.Despawn();
            otherPlayers.Clear();
            players.Clear();
            // selfPlayer must still be set here, since it is dereferenced before being cleared
            // below.
            selfPlayer.Deinit();
            PhotonNetwork.LeaveRoom();
            byId.Clear();
            selfPlayer = null;
            LoadMapMenu();
            enemies.Clear();
        }
        
        public void Disconnect() {
            Debug.LogWarning("Disconnect");
            rewarded = false;
            if(Boot.Stager != null) {
                Boot.Stager.DeInitHeli();
                Boot.Stager.StopBotCoroutine();
            }
            // Same reset as Leave, but without leaving the room or deinitializing PlayerSelf, and
            // the UI is switched to offline.
            Boot.UIRoot.SetOffline(true);

			foreach (var player in otherPlayers) player.Despawn();
            otherPlayers.Clear();
            players.Clear();
            byId.Clear();
            selfPlayer = null;

			LoadMapMenu();
            enemies.Clear();
        }

        public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
            Debug.Log("Photon Player Disconnected "+otherPlayer.NickName+" "+otherPlayer.ID);
            Player deleted;
            // Looks up by Photon player id, which matches the owner-id keys of human players; bots
            // registered by view id are not found this way.
            if(!byId.TryGetValue(otherPlayer.ID, out deleted)) return;
            if(deleted.Character != null && enemies.Contains(deleted.Character)) {
                enemies.Remove(deleted.Character);
                UpdateTargets();
                if (selfPlayer.Character != null && selfPlayer.Character.NotDead && Targets == 0) {
                    DoReward(-1);
                }
            }


        }
        public void KickBot(BotPlayer bot) {
            // The bot's view id finds its entry; it is removed from enemies and players before its
            // network object is destroyed.
            Player deleted = Get(bot.Character.ViewId);
            if (deleted.Character != null) {
                enemies.Remove(deleted.Character);
                players.Remove(deleted);
                UpdateTargets();
                if (selfPlayer.Character != null && selfPlayer.Character.NotDead && Targets == 0) {
                    DoReward(-1);
                }
            }
            PhotonNetwork.Destroy(bot.Character.gameObject);
        }
        

        /// <summary>
        /// These remaining handlers only log or do nothing; IPunCallbacks requires each of them.
        /// </summary>
        public void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
            Debug.Log("Photon Master Client Switched " + newMasterClient.NickName);
        }
        public void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
            Debug.Log("Photon Player Connected " + newPlayer.NickName);
        }
        public void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer) {
            Debug.Log("Photon Player Activity Changed " + otherPlayer.NickName);
        }

        public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) {
            Debug.Log("Photon Player Properties Changed " + (playerAndUpdatedProps[0] as PhotonPlayer).NickName);
        }

        public void OnPhotonInstantiate(PhotonMessageInfo info) {
        }
        public void OnReceivedRoomListUpdate() {
        }
        public void OnLobbyStatisticsUpdate() {
        }
        public void OnUpdatedFriendList() {
        }

        public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged) {
        }

        public void OnOwnershipRequest(object[] viewAndPlayer) {
        }
        public void OnOwnershipTransfered(object[] viewAndPlayers) {
        }

        public void OnCustomAuthenticationFailed(string debugMessage) {
        }
        public void OnCustomAuthenticationResponse(System.Collections.Generic.Dictionary<string, object> data) {
        }
        public void OnWebRpcResponse(ExitGames.Client.Photon.OperationResponse response) {
        }
    }
}
