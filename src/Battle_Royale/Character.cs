/*
 * Runs a networked battle-royale character, either a human player or a bot, on top of Photon PUN.
 * After spawn, Init builds the physics body, health data, skin, weapon and pickup parts, and
 * branches on who owns the character. Each frame, FrameUpdateChar or FrameUpdateBotChar collects
 * move and jump requests and drives animation and weapons. Update then runs the ground check,
 * applies forces and clears those requests. Health is authoritative only on the local human's
 * client or, for bots, on the master client; other copies receive health, skin, death and effects
 * through RPCs. Death, loot drops and car entry are also broadcast through RPCs.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Battle_Royale {

    public class Character : PhotonObj
                           , IPunObservable
                           , ITarget
                           , IAttacker {

        [SerializeField] private float mass = 10f;
        [SerializeField] private float drag = 3.0f;
        [SerializeField] private float angularDrag = 20.0f;
        /// <summary>
        /// Multiplier for the walk, run, jump and air-gravity settings. With the defaults,
        /// WalkForce is 6 * 10000 = 60000, and Update scales it by Time.deltaTime, so at 60 fps
        /// about 1000 is applied per frame.
        /// </summary>
        [SerializeField] private float forceFactor = 10000.0f;
        [SerializeField] private float walkForce = 6.0f;
        [SerializeField] private float runForce = 20.0f;
        [SerializeField] private float jumpForce = 200.0f;
        [SerializeField] private float airGravity = 5.0f;
        /// <summary>
        /// Shrinks the ground-check sphere so it does not scrape walls. With the default, the cast
        /// radius is capsule.radius * 0.9.
        /// </summary>
        [SerializeField] private float shellOffset = 0.1f;
        [SerializeField] private float groundCheckDistance = 0.01f;
        /// <summary>
        /// Longer cast distance, used only in the frame after the character leaves the ground
        /// without jumping, to find a slope to stick to.
        /// </summary>
        [SerializeField] private float stickGroundDistance = 0.5f;
        /// <summary>
        /// Surfaces steeper than this angle from vertical are not stuck to. Velocity is projected
        /// onto the surface only below it.
        /// </summary>
        [SerializeField] private float stickGroundAngle = 85f;
        /// <summary>
        /// Evaluated at Vector3.Angle(groundNormal, up), which is never negative, so only the 0..90
        /// part matters on walkable ground: flat ground gives 1, and a 90° wall gives 0 walk force.
        /// </summary>
        [SerializeField] private AnimationCurve slopeCurveModifier = new AnimationCurve (new Keyframe (-90.0f, 1.0f), new Keyframe (0.0f, 1.0f), new Keyframe (90.0f, 0.0f));
        
        [SerializeField] private bool isBot;
        /// <summary>
        /// Disabled together with the capsule while the character sits in a car, and re-enabled on
        /// leaving it.
        /// </summary>
        [SerializeField] private Collider contextCollider;
        [SerializeField] private AudioClip jumpSound;
        [SerializeField] private AudioClip groundSound;
        [SerializeField] private List<AudioClip> stepSounds;

        [SerializeField] private Player player;
        private Rigidbody body;
        private CapsuleCollider capsule;
        private CharSkin skin;
        private CharWeapon weapon;
        private CharPickup pickup;
        private PlayerData data;
        private Vector2 move;
        private float speed;
        private bool grounded;
        private bool prevGrounded;
        private Vector3 groundNormal;
        private bool doJump;
        private bool jumping;
        private UIEnemy uiEnemy;
        /// <summary>
        /// Cars whose trigger the local human character is currently inside. Each entry is
        /// subscribed to OnStateChanged and must be unsubscribed when it leaves the list.
        /// </summary>
        private List<Car> cars = new List<Car>();
        /// <summary>
        /// The car currently being driven. It is set in OnGetInCar and read by InputGetOut, and is
        /// null otherwise.
        /// </summary>
        private Car car;
        /// <summary>
        /// Health values for characters whose data lives on another client. Init starts them at
        /// int.MaxValue, so the enemy bar shows a ratio of 1 until RpcMaxHealth and RpcHealth
        /// arrive.
        /// </summary>
        private int syncMaxHealth;
        private int syncHealth;
        private bool boarded;
        private bool dropped;
        private bool landed;
        private bool dead;
        private bool inCar;
        private bool inited;

        private bool shoot;
        private bool shootAvto;
        private bool reload;

        private GameObject parachute;

        private float WalkForce => walkForce * forceFactor;
        private float RunForce => runForce * forceFactor;
        private float JumpForce => jumpForce * forceFactor;
        private float AirGravity => airGravity * forceFactor;

        public AudioClip JumpSound => jumpSound;
        public AudioClip GroundSound => groundSound;
        public List<AudioClip> StepSounds => stepSounds;
        public Player Player => player;
        public CapsuleCollider Capsule => capsule;
        public CharSkin Skin => skin;
        public CharWeapon Weapon => weapon;
        public CharPickup Pickup => pickup;
        public PlayerData Data => data;
        public float Speed => speed;

        public bool Boarded => boarded;
        public void SetBoarded() => boarded = true;
        public bool Dropped => dropped;
        public void SetDropped() => dropped = true;
        public bool Landed => landed;
        public bool IsDead => dead;
        public bool NotDead => !dead;
        public bool IsBot => isBot;
        public bool NotBot => !isBot;
        /// <summary>
        /// True only for bots on a client that is not the master client.
        /// </summary>
        public bool IsMasterBot => IsBot && IsMaster;
        public bool NotMasterBot => IsBot && !IsMaster;
        /// <summary>
        /// Bots are excluded from both IsMine and NotMine, so for a bot both are false. Guards
        /// below that use NotMine therefore treat bots as their own case.
        /// </summary>
        public override bool IsMine => base.IsMine && !IsBot;
        public override bool NotMine => base.NotMine && !IsBot;
        public bool InCar => inCar;

        public void SetShoot(bool shootBool) => shoot = shootBool;
        public void SetShootAvto(bool shootAvtoBool) => shootAvto = shootAvtoBool;

        public void SetReload(bool reloadBool) => reload = reloadBool;
        
        public GameObject Parachute => parachute;

        public BotPlayer PlayerBot => player as BotPlayer;


        /// <summary>
        /// Skipped in offline bot games. The writer sends six values and the reader must take them
        /// back in the same order and with the same types, otherwise every later cast fails or
        /// reads the wrong field.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
            if (Boot.NetGame.IsOfflineBotGame) {
                return;
            }

            if (stream.isWriting) {
                stream.SendNext(speed);
                stream.SendNext(grounded);
                stream.SendNext(doJump);
                stream.SendNext(Skin.Shoot);
                stream.SendNext(Skin.AvtoShoot);
                stream.SendNext(Skin.Reload);
            } else {
                speed = (float)stream.ReceiveNext();
                grounded = (bool)stream.ReceiveNext();
                doJump = (bool)stream.ReceiveNext();
                Skin.SetShoot((bool)stream.ReceiveNext());
                Skin.SetAvtoShoot((bool)stream.ReceiveNext());
                Skin.SetReloadVal((bool)stream.ReceiveNext());
                // Remote copies animate from the received values, because their own physics does
                // not produce speed or grounded state.
                UpdateSkin();
            }
        }

        protected override void OnPhotonSpawn() {
            inited = false;
            Boot.NetGame.OnCharSpawned(this);
        }

        /// <summary>
        /// Starting with an empty handler lets RpcDeath invoke OnDeath without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event CharHandler OnDeath = (a, b) => { };                

        /// <summary>
        /// Sets up the body and state for three cases: a bot, the local human, and a remote human.
        /// Remote humans get a kinematic body because NotMine is true for them, while bots keep a
        /// simulated body on every client. The skin is spawned before the branches because SetSkin
        /// needs it, and the parachute is looked up only after a skin has been applied.
        /// </summary>
        public void Init(Player _player) {
            player = _player;
            // init body first for using simple timers and etc in late init
            body = GetComponent<Rigidbody>();
            capsule = GetComponent<CapsuleCollider>();
            capsule.enabled = true;
            // Re-enabled here because leaving through a car or a despawn may have left it
            // disabled.
            contextCollider.enabled = true;
            capsule.isTrigger = false;
            body.mass = mass;
            body.drag = drag;
            body.angularDrag = angularDrag;
            body.useGravity = true;
            body.isKinematic = NotMine;
            body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            move = Vector2.zero;
            doJump = false;
            grounded = true;
            prevGrounded = true;
            groundNormal = Vector3.up;
            dead = false;
            boarded = false;
            dropped = false;
            landed = false;
            inCar = false;
            skin = Boot.Spawn<CharSkin>(transform);

            // The master client builds the bot's data and broadcasts its skin and max health as
            // buffered RPCs, so clients that join later still receive them. Other clients show the
            // default skin until that buffered RpcSetSkin arrives.
            if (IsBot) {
                if (IsMaster) {
                    data = ObjectCopier.Clone(Boot.Data.Game.startPlayer);
                    data.SetHealth(data.maxHealth);
                    data.SetMedKits(0);
                    var skin = PlayerBot.SpecialValues.Skin;
                    SetSkin(skin);
                    photonView.RPC ("RpcSetSkin", PhotonTargets.AllBufferedViaServer, skin);
                    photonView.RPC ("RpcMaxHealth", PhotonTargets.AllBufferedViaServer, data.maxHealth);
                    photonView.RPC("RpcHealth", PhotonTargets.AllViaServer, data.Health);
                    // All slots are locked first, so only the slots named in the bot's weapon set
                    // become usable.
                    data.slots.ForEach (slot => {
                        slot.locked = true;
                    });
                    PlayerBot.SpecialValues.WeaponSet.Cells.ForEach(w=>{
                        var weapon = Boot.Data.Weapons.GetWeapon(w.Name);
                        // The slot index comes from the weapon's slot enum. For example, a weapon
                        // whose slot value is 2 unlocks data.slots[2]. Two weapons mapped to the
                        // same slot overwrite each other, and the later one wins.
                        var slot = data.slots[(int)weapon.slot];
                        slot.locked = false;
                        slot.ammo = w.Ammo;
                        slot.weapon = w.Name;
                        slot.type = weapon.slot;
                    });
                    
                    
                    
                } else {
                    SetSkin(Boot.Data.Game.defaultSkin);
                }
                
                // Even on the master client, a bot's health bar is driven by the synced values,
                // because IsMine is false for bots and RpcHealth therefore updates them.
                syncHealth = int.MaxValue;
                syncMaxHealth = int.MaxValue;
                uiEnemy = Boot.Spawn<UIEnemy>(Boot.UIRoot.Indicators.transform);
                uiEnemy.SetChar (this);
                UpdateUIEnemy ();
            } else if (IsMine) {
                data = ObjectCopier.Clone(Boot.Data.Game.startPlayer);
                data.SetHealth(data.maxHealth);
                data.SetMedKits(0);
                Boot.UIRoot.Player.Init();
                UpdateUIPlayer();
                photonView.RPC ("RpcMaxHealth", PhotonTargets.AllBufferedViaServer, data.maxHealth);
                photonView.RPC("RpcHealth", PhotonTargets.AllViaServer, data.Health);
                // Slots are locked or unlocked by index, following what the profile says the
                // player owns.
                data.slots.ForEachI((slot, i) => {
                    slot.locked = !Boot.Data.Profile.HasSlot (i);
                });
                Boot.UIRoot.Equipment.Init();
                SetSkin(Boot.Data.Profile.skin);
                photonView.RPC ("RpcSetSkin", PhotonTargets.AllBufferedViaServer, Boot.Data.Profile.skin);
            } else {
                syncHealth = int.MaxValue;
                syncMaxHealth = int.MaxValue;
                uiEnemy = Boot.Spawn<UIEnemy>(Boot.UIRoot.Indicators.transform);
                uiEnemy.SetChar (this);
                UpdateUIEnemy ();
                SetSkin(Boot.Data.Game.defaultSkin);
            }

            parachute = Skin.View.transform.Find("SA_Parachute").gameObject;

            weapon = Boot.Spawn<CharWeapon>(transform);
            weapon.Init(this);
            pickup = Boot.Spawn<CharPickup>(transform);
            pickup.Init(this);

            
            inited = true;

            // Only the local human clears the chat log, but the chat is shown for every character
            // that initialises.
            if (IsMine) Boot.Get<UIGameLog>().ClearChat();
            Boot.Get<UIGameLog>().ShowChat(true);

            Skin.View.GetComponent<CharAudio>().Init(StepSounds, JumpSound, GroundSound);
        }

        /// <summary>
        /// Drops car references and unsubscribes from car events before the spawned parts are
        /// released. All references are then nulled, so any late call on this instance fails fast
        /// until Init runs again.
        /// </summary>
        protected override void OnPhotonDespawn() {
            car = null;
            ClearCars ();

            parachute.SetActive(false);

            Boot.NetGame.OnCharDespawned(this);

            // despawn only if character UI should be despawened
            if (uiEnemy != null) {
                uiEnemy.SetChar(null);
                uiEnemy.Despawn ();
                uiEnemy = null;
            }
            
            // despawn all which was Spawned from character
            weapon.Despawn();
            pickup.Despawn();
            skin.Despawn();
            weapon = null;
            pickup = null;
            skin = null;
            data = null;
            capsule = null;
            body = null;
            player = null;
            inited = false;
        }
        
        

        /// <summary>
        /// Parents the character to a helicopter seat at local origin and marks it boarded. While
        /// boarded and not dropped, the frame and physics updates return early.
        /// </summary>
        public void EnterHeli(Transform seat) {
            transform.SetParent (seat, false);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            SetBoarded ();
            // fall from first person, make it so 1st person top not covered
            capsule.enabled = false;
            // Kinematic so that physics does not pull the character away from the moving seat.
            body.isKinematic = true;
        }

        /// <summary>
        /// Restores physics, moves the character to the drop point in world space and marks it
        /// dropped. The first ground hit in Update will then set landed. Other clients mirror the
        /// drop through RpcDrop.
        /// </summary>
        public void HeliDrop(Transform drop) {
            capsule.enabled = true;
            body.isKinematic = false;
            transform.SetParent (Boot.Transform, false);
            transform.SetPositionAndRotation (drop.position, drop.rotation);
            SetDropped ();

            StartCoroutine (ParachuteHiddenProc ());

            photonView.RPC ("RpcDrop", PhotonTargets.Others);
        }

        /// <summary>
        /// Shows the parachute, waits one second before the first check, then polls every half
        /// second. It hides the parachute once the skin reports ground, and that also ends the
        /// loop.
        /// </summary>
        IEnumerator ParachuteHiddenProc ()
        {
            parachute.SetActive (true);

            yield return new WaitForSeconds (1f);
            
            while (parachute.activeSelf) 
            {
                if (Skin.IsGrounded ()) {
                    parachute.SetActive (false);
                }
                yield return new WaitForSeconds (0.5f);
            }
        }

        /// <summary>
        /// Remote mirror of HeliDrop. The local owner already did the real drop. Here the character
        /// is unparented and its parachute is run, but the body stays kinematic because this copy
        /// is not simulated.
        /// </summary>
        [PunRPC]
        public void RpcDrop() {
            if (IsMine) {
                return;
            }

            parachute = Skin.View.transform.Find("SA_Parachute").gameObject;
            StartCoroutine (ParachuteHiddenProc ());
               
            transform.SetParent (Boot.Transform, false);
            body.isKinematic = true;
            capsule.enabled = true;
        }

        [PunRPC]
        public void RpcSetSkin(string _skin) {
            // Applied on remote human copies and on bots seen from non-master clients. The sender
            // already set its own skin before broadcasting.
            if (NotMine || NotMasterBot) {
                SetSkin(_skin);
            }
        }

        /// <summary>
        /// OthersBuffered excludes the sender and keeps the call for clients that join later, so
        /// they also see the current weapon.
        /// </summary>
        public void NetSetWeapon(string _weaponName) {
            photonView.RPC ("RpcSetWeapon", PhotonTargets.OthersBuffered, _weaponName);
        }

        [PunRPC]
        public void RpcSetWeapon(string _weaponName) {
            if (NotMine || NotMasterBot) {
                weapon.SetWeaponName(_weaponName);
            }
        }

        [PunRPC]
        public void RpcMaxHealth(int val) {
            // The owner's data is authoritative, so it ignores its own broadcast.
            if (IsMine) {
                return;
            }

            syncMaxHealth = val;
            UpdateUIEnemy();
        }

        [PunRPC]
        public void RpcHealth(int val) {
            if (IsMine) {
                return;
            }

            syncHealth = val;
            UpdateUIEnemy();
        }

        /// <summary>
        /// Runs on every client. The killer value is a human's owner id, a bot's shifted ViewId, or
        /// -1 when there is no attacker, for example zone damage. TakeKill on the killer's
        /// character counts the kill only on that human's own client.
        /// </summary>
        [PunRPC]
        public void RpcDeath(int killer) {
            dead = true;
            capsule.enabled = false;
            body.useGravity = false;
            skin.SetWeapon(AnimWeapon.NoWeapon);
            skin.SetDeath();
            OnDeath(this, killer);
            if (killer >= 0) {
                Boot.NetGame.Get(killer).Character.TakeKill();
            }
            Boot.NetGame.OnCharDeath(this, killer);
        }

        /// <summary>
        /// Checks medkits locally before sending the RPC. The callback runs right away and does not
        /// wait for RpcHeal to be applied.
        /// </summary>
        public void Heal(System.Action callback) {
            if (data.MedKits <= 0) {
                return;
            }
            
            photonView.RPC("RpcHeal", PhotonTargets.AllViaServer);
            
            callback();
        }

        /// <summary>
        /// Only the owning human's client applies the heal. It broadcasts full health, uses up one
        /// medkit and refreshes its own bar.
        /// </summary>
        [PunRPC]
        public void RpcHeal() {
            if (NotMine || IsBot) {
                return;
            }
            
            photonView.RPC ("RpcHealth", PhotonTargets.AllViaServer, data.maxHealth);
            
            RemoveMedKits();
            
            data.SetHealth(data.maxHealth);
            UpdateUIPlayer();
        }

        [PunRPC]
        public void RpcSendChatMessage(string message, string nick) {
            Boot.Get<UIGameLog>().SendChatMessage(nick + " : " + message + "\n");
        }

        /// <summary>
        /// A string[] converts to the object[] params array, so Photon receives the message and the
        /// sender's profile nick as two separate arguments, matching RpcSendChatMessage.
        /// </summary>
        public void SendChatMessage(string message) {
            photonView.RPC("RpcSendChatMessage",PhotonTargets.AllViaServer,new[]
            {
                message,
                Boot.Data.Profile.nick
            });
        }

        /// <summary>
        /// No upper limit is applied here. The UI is updated with the new total.
        /// </summary>
        public void AddMedKits(int val) {
            data.SetMedKits(data.MedKits + val);

            Boot.UIRoot.Player.SetMedkits(data.MedKits);
        }

        /// <summary>
        /// No lower limit here. Heal refuses to run when the count is already 0 or below.
        /// </summary>
        public void RemoveMedKits(int val = 1) {
            data.SetMedKits(data.MedKits - val);

            Boot.UIRoot.Player.SetMedkits(data.MedKits);
        }

        private void TakeKill() {
            if (NotMine || IsBot) {
                return;
            }

            (player as PlayerSelf).IncreaseKills();
        }

        /// <summary>
        /// Every client that handles a hit spawns the flesh effect at mid-capsule height, aimed
        /// toward the attacker. Only the authoritative copy (the local human, or a bot on the
        /// master client) goes on to change health. For example, 30 health minus 45 damage is
        /// clamped to 0 and triggers death.
        /// </summary>
        public void TakeDamage(IAttacker attacker, int damage) {
            if(attacker!=null){
                Boot.Data.Game.SpawnFlesh (
                    transform.position + Vector3.up * capsule.height/2f, 
                    (attacker.Pos - Pos).normalized
                );
            }
            // Remote humans stop here. Bots pass this check because NotMine is false for them and
            // are filtered by NotMasterBot below.
            if (NotMine) {
                return;
            }

            if (IsDead) {
                return;
            }
            if (NotMasterBot) {
                return;
            }

            var newHealth = Mathf.Max (0, data.Health - damage);
            data.SetHealth(newHealth);
            UpdateUIPlayer ();
            player.OnTakeDamage (attacker);

            photonView.RPC ("RpcHealth", PhotonTargets.AllViaServer, data.Health);

            if (newHealth == 0) {
                dead = true;
                // need for saved world item
                var items = new List<ItemData>();
                if (data.MedKits > 0) {
                    items.Add(new ItemData {
                        type = ItemType.Medkit,
                        amount = data.MedKits,
                        weapon = string.Empty,
                        name = "Medkits"
                    });
                }
                  
                for (var i = 0; i < Data.slots.Count; i++) {
                    var slot = Data.slots[i];
                    if (slot.Locked || slot.LackWeapon) {
                        continue;
                    }

                    items.Add (new ItemData {
                        type = ItemType.Weapon,
                        amount = slot.Clip + slot.Ammo,
                        weapon = slot.weapon,
                        name = slot.weapon
                    });
                }
                    NetPlayerDrop(items);
                
                
                // Bot attackers are identified by their shifted ViewId and humans by their owner
                // id, so RpcDeath can tell them apart. A null attacker sends -1.
                photonView.RPC ("RpcDeath", PhotonTargets.AllViaServer, attacker != null ? attacker.IsBot ? attacker.ViewId : attacker.OwnerId : -1);
                
                // Removes the body 60 seconds after death.
                StartCoroutine(DelayedDropChar());
            }
        }

        IEnumerator DelayedDropChar()
        {
            yield return new WaitForSeconds(60);
            Boot.NetGame.RemoveBody(this);
            yield return null;
        }

        /// <summary>
        /// Shot audio plays on every client, including the shooter, through the server.
        /// </summary>
        public void NetFire() {
            photonView.RPC ("RpcFire", PhotonTargets.AllViaServer);
        }

        [PunRPC]
        public void RpcFire() {
           Skin.View.GetComponent<CharAudio>().PlayShotAudio();
        }
        
        public void NetGunFlash(bool val) {
            photonView.RPC ("RpcGunFlash", PhotonTargets.AllViaServer, val);
        }

        /// <summary>
        /// Checks isPlaying before each change, so repeated calls with the same value do not
        /// restart or stop the flash twice.
        /// </summary>
        [PunRPC]
        public void RpcGunFlash(bool val) {
            if (val) {
                if (!weapon.GunFlash.isPlaying) {
                    weapon.GunFlash.Play();
                }
            } else {
                if (weapon.GunFlash.isPlaying) {
                    weapon.GunFlash.Stop();

                }
            }
        }

        [PunRPC]
        public void NetReload() {
            photonView.RPC ("RpcReload", PhotonTargets.AllViaServer);
        }

        [PunRPC]
        public void RpcReload() {
            Skin.View.GetComponent<CharAudio>().PlayReloadAudio();
        }

        /// <summary>
        /// Every client receives the ready call, but only the master client reports it to the
        /// stager.
        /// </summary>
        public void SendReady() {
            photonView.RPC ("RpcReady", PhotonTargets.AllBuffered);
        }

        [PunRPC]
        public void RpcReady() {
            if (PhotonNetwork.isMasterClient) {
                Boot.Stager.OnCharacterReady (this);
            }
        }

        /// <summary>
        /// Items are converted to an int array so they fit as an RPC argument. Only the master
        /// client creates the drop as a scene object, so exactly one drop appears.
        /// </summary>
        public void NetPlayerDrop(List<ItemData> data) {
            photonView.RPC("RpcPlayerDrop", PhotonTargets.AllBufferedViaServer, DataUtils.ItemsDataToRaw(data));
        }

        [PunRPC]
        public void RpcPlayerDrop(int[] raw) {
            if (!IsMaster) {
                return;
            }

            var go = PhotonNetwork.InstantiateSceneObject("PlayerDrop", transform.position, transform.rotation, 0, null);
            var drop = go.GetComponent<PlayerDrop>();
            drop.NetWorldItemData(raw);
        }

        /// <summary>
        /// The master client looks up the target object by view id and pushes the new item data
        /// into it.
        /// </summary>
        public void NetUpdateWorldItem(int viewId, List<ItemData> data) {
            photonView.RPC("RpcUpdateWorldItem", PhotonTargets.AllBufferedViaServer, viewId, DataUtils.ItemsDataToRaw(data));
        }

        [PunRPC]
        public void RpcUpdateWorldItem(int viewId, int[] raw) {
            if (!IsMaster) {
                return;
            }

            var view = PhotonView.Find (viewId);
            var worldObject = view.GetComponent<IWorldItem>();
            worldObject.NetWorldItemData(raw);
        }

        public void NetRadioDrop() {
            photonView.RPC("RpcRadioDrop", PhotonTargets.AllBufferedViaServer);
        }

        [PunRPC]
        public void RpcRadioDrop() {
            if (!IsMaster) {
                return;
            }

            // The crate is created far above the character and then sent the character's position
            // as its drop target.
            var go = PhotonNetwork.InstantiateSceneObject("RadioDrop", transform.position + Vector3.up * 10000f, transform.rotation, 0, null);
            var drop = go.GetComponent<RadioDrop>();
            drop.NetWorldItemData(DataUtils.ItemsDataToRaw(Boot.Data.Game.radioDrop));
            drop.NetRadioDrop(transform.position);
        }

        /// <summary>
        /// For example, 45 synced health out of 100 max shows 0.45. Before any RPC arrives,
        /// int.MaxValue divided by int.MaxValue gives 1.
        /// </summary>
        private void UpdateUIEnemy() {
            if (IsMine) {
                return;
            }
            
            uiEnemy.SetHealth((float)syncHealth / (float)syncMaxHealth);
        }
        
        private void UpdateUIPlayer ()
        {
            if (NotMine || IsBot) {
                return;
            }
            
            Boot.UIRoot.Player.SetHealth((float)data.Health / (float)data.maxHealth);
        }

        private void SetSkin(string _skin) {
            skin.SetSkin (Boot.Data.Game.GetSkin (_skin));
        }

        /// <summary>
        /// The skin is deactivated while in a car, so animation updates are skipped there.
        /// </summary>
        private void UpdateSkin() {
            if (inCar) {
                return;
            }

            skin.UpdateSkin(speed, grounded, doJump);
        }

        /// <summary>
        /// Countdown to the next zone check, in seconds.
        /// </summary>
        private float zoneTime;

        /// <summary>
        /// Runs only after landing. The timer counts frame time down from 1, and when it drops
        /// below 0 it resets and deals zone damage once if the character is outside the zone. This
        /// gives roughly one hit per second.
        /// </summary>
        private void UpdateZone() {
            if (!landed) {
                return;
            }

            if (zoneTime >= 0f) {
                zoneTime -= Time.deltaTime;
            } else {
                zoneTime = 1f;
                if(!Boot.Stager.IsInZone (transform.position)){
                    TakeDamage (null, Boot.Stager.ZHealth);
                }
            }
        }

        /// <summary>
        /// Per-frame input step for human characters. Zone damage is checked before the heli guard,
        /// but it does nothing until the character has landed. The move and jump requests set here
        /// are used and cleared by Update.
        /// </summary>
        public void FrameUpdateChar() {
            if (dead) {
                return;
            }

            if (inCar) {
                return;
            }

            if (IsMine || IsMasterBot) {
                UpdateZone();
            }

            if (boarded && !dropped) {
                return;
            }

            // Holding Z leaves the body facing its current way while the camera turns.
            if (!Input.GetKey(KeyCode.Z)) {
                transform.rotation = Quaternion.Euler(0.0f, Boot.CamChar.Horizontal, 0.0f);
            }

            // Stick input is added and normalised, so diagonal input is no stronger than straight
            // input, and zero input stays zero.
            move = (move + Boot.UIRoot.Stick.Input).normalized;

            // Jump is requested only while grounded, and at most once until Update consumes it.
            if (grounded && !doJump) {
                if (Boot.UIRoot.Battle.JumpPressed) {
                    doJump = true;
                }
            }

            speed = body.velocity.magnitude;

            UpdateSkin ();

            // Weapons and pickups stay inactive until the character lands, unless quick testing is
            // on.
            if (!landed && !Boot.Starter.quickTesting) {
                return;
            }

             weapon.UpdateWeapon ();
            pickup.UpdatePickup ();
        }

        /// <summary>
        /// Bot version of the frame step, run only on the master client. Speed comes from the
        /// caller, and move is zeroed, so Update applies no walk force to bots.
        /// </summary>
        public void FrameUpdateBotChar(float botSpeed) {
            if (NotMasterBot) {
                return;
            }

            UpdateZone();

            if (boarded && !dropped) {
                return;
            }

          
            speed =botSpeed;
            move = Vector2.zero;
            doJump = false;
            UpdateSkin ();
            weapon.UpdateWeapon ();

        }

        /// <summary>
        /// Physics step. It finds ground with a sphere cast from the capsule top, handles the first
        /// landing after a drop, and applies walk, jump and extra air gravity. It keeps the
        /// character on slopes after walking off an edge, and clears the frame's requests at the
        /// end. Forces have no effect on kinematic remote copies.
        /// </summary>
        public void Update() {
            if (dead) {
                return;
            }

            if (boarded && !dropped) {
                return;
            }

            if (inCar) {
                return;
            }

            prevGrounded = grounded;
            grounded = false;
            groundNormal = Vector3.up;
            RaycastHit hitInfo;
            // The sphere starts one capsule height above the feet and travels height plus
            // groundCheckDistance downward.
            var hit = (boarded && !dropped) ? false : Physics.SphereCast(new Vector3(transform.position.x, transform.position.y + capsule.height, transform.position.z), capsule.radius * (1f - shellOffset), Vector3.down, out hitInfo, capsule.height + groundCheckDistance, Physics.AllLayers, QueryTriggerInteraction.Ignore);
            if (hit) {
                // Only the first ground contact after a heli drop counts as landing. It switches
                // the local UI to battle and notifies the player.
                if (dropped && !landed) {
                    landed = true;
                    if (IsMine) {
                        Boot.UIRoot.SetBattle();
                    }
                    player.OnLanded ();
                }
                grounded = true;
                groundNormal = hitInfo.normal;
            }

            // Jumping stays true until the character is on the ground again. This keeps the
            // slope-stick step from cancelling a jump.
            if (!prevGrounded && grounded && jumping) {
                jumping = false;
            }

            // Input is read in the character's frame. For example, move (0,1) pushes along
            // transform.forward and move (1,0) pushes along transform.right.
            var directionRotation = transform.forward * move.y + transform.right * move.x;
            var direction = directionRotation.normalized;
            var force = WalkForce;
            var slopeFactor = slopeCurveModifier.Evaluate(Vector3.Angle(groundNormal, Vector3.up));
            if (body == null) {   
                return;
            }
            body.AddForce(direction * force * slopeFactor * Time.deltaTime, ForceMode.Force);
            if (grounded) {
                if (doJump) {
                    // Vertical velocity is cleared first, so each jump starts from the same height
                    // and is not weakened by falling or boosted by rising.
                    body.velocity = new Vector3(body.velocity.x, 0.0f, body.velocity.z);
                    body.AddForce(Vector3.up * JumpForce, ForceMode.Force);
                    jumping = true;
                }
            } else {
                body.AddForce(Vector3.down * AirGravity * Time.deltaTime, ForceMode.Force);
                // Runs only in the frame after the character leaves the ground without jumping,
                // such as walking down a step or over a crest. Projecting velocity onto the
                // surface removes the part that would launch it off.
                if (prevGrounded && !jumping) {
                    hit = Physics.SphereCast(new Vector3(transform.position.x, transform.position.y + capsule.height, transform.position.z), capsule.radius * (1f - shellOffset), Vector3.down, out hitInfo, capsule.height + stickGroundDistance, Physics.AllLayers, QueryTriggerInteraction.Ignore);
                    if (hit) {
                        if (Mathf.Abs (Vector3.Angle(hitInfo.normal, Vector3.up)) < stickGroundAngle) {
                            body.velocity = Vector3.ProjectOnPlane(body.velocity, hitInfo.normal);
                        }
                    }
                }
            }
            // Requests last one physics step, so each frame has to supply fresh input.
            move = Vector2.zero;
            doJump = false;
        }

        /// <summary>
        /// Sent to all clients, including the driver. It hides the character and turns off its
        /// physics and colliders while in the car.
        /// </summary>
        [PunRPC]
        private void RpcEnterCar() {
            inCar = true;
            body.isKinematic = true;
            capsule.enabled = false;
            contextCollider.enabled = false;
            skin.Deactivate();
        }

        /// <summary>
        /// Places the character at the car's exit point on every client and restores physics and
        /// skin. The weapon slot is selected again because the skin was deactivated.
        /// </summary>
        [PunRPC]
        private void RpcLeaveCar(Vector3 position) {
            transform.position = position;
            inCar = false;
            body.isKinematic = false;
            capsule.enabled = true;
            contextCollider.enabled = true;
            skin.Activate();
            weapon.ReselectSlot();
        }

        /// <summary>
        /// Switches the local UI and camera to the car, then broadcasts RpcEnterCar to all clients,
        /// including itself, which applies the state change.
        /// </summary>
        public void OnGetInCar(Car car) {
            Boot.UIRoot.SetCar();
            Boot.SetCamCar(car.transform);
            this.car = car;
            photonView.RPC("RpcEnterCar", PhotonTargets.All);
        }

        /// <summary>
        /// Restores the battle UI and camera before broadcasting the exit position taken from the
        /// car.
        /// </summary>
        public void OnGetOutCar(Car car) {
            Boot.UIRoot.SetBattle();
            Boot.SetCamChar(transform);
            this.car = null;
            UpdateUIPlayer ();
            photonView.RPC("RpcLeaveCar", PhotonTargets.All, car.GetOutPos.position);
        }

        public void InputGetIn(Car car)
        {
            car.GetIn();
        }

        private void ClearCars() {
            foreach (var car in cars) {
                car.OnStateChanged -= Car_OnStateChanged;
            }
            cars.Clear ();
        }
        
        public void InputGetOut()
        {
            car.GetOut();
        }

        /// <summary>
        /// The get-in prompt is shown only for nearby cars that have no driver.
        /// </summary>
        void UpdateCars() {
            for (int i = 0; i < cars.Count; i++)
            {
                cars[i].UIGetIn.SetEnabled(cars[i].LackChar);
            }
        }

        void Car_OnStateChanged(Car car) {
            UpdateCars();
        }

        /// <summary>
        /// Only the local human tracks nearby cars. attachedRigidbody lets any child collider lead
        /// back to the car, and the Contains check keeps each car subscribed only once.
        /// </summary>
        private void OnTriggerEnter(Collider other) {
            if (NotMine || IsBot) {
                return;
            }

            if (other.attachedRigidbody == null) {
                return;
            }

            var car = other.attachedRigidbody.GetComponent<Car>();
            if (car == null) {
                return;
            }

            if (cars.Contains(car)) {
                return;
            }

            car.OnStateChanged += Car_OnStateChanged;
            cars.Add(car);
            UpdateCars ();
        }

        /// <summary>
        /// Mirror of OnTriggerEnter. It unsubscribes, hides that car's prompt, then refreshes the
        /// prompts of the remaining cars.
        /// </summary>
        private void OnTriggerExit(Collider other) {
            if (NotMine || IsBot) {
                return;
            }

            if (other.attachedRigidbody == null) {
                return;
            }

            var car = other.attachedRigidbody.GetComponent<Car>();
            if (car == null) {
                return;
            }

            if (!cars.Contains(car)) {
                return;
            }

            car.OnStateChanged -= Car_OnStateChanged;
            car.UIGetIn.SetEnabled(false);
            cars.Remove(car);
            UpdateCars();
        }

        //------------------------------------------------------------
        // Vital
        //------------------------------------------------------------
        public int OwnerId => photonView.ownerId;

        /// <summary>
        /// A bot's id is its view id shifted by botFakeViewIdOffset. That shifted value is what
        /// NetHit and the death broadcast send for bots.
        /// </summary>
        public int ViewId => IsBot ? photonView.viewID + Boot.Data.Game.botSystem.botFakeViewIdOffset : photonView.viewID;

        public Vector3 Pos => transform.position;

        public bool IsHostile => true;

        /// <summary>
        /// The local human reads its own data. Every other copy, including bots on the master
        /// client, reads the synced values.
        /// </summary>
        public int Health => IsMine ? data.Health : syncHealth;

        public int MaxHealth => IsMine ? data.maxHealth : syncMaxHealth;

        public string Nickname => photonView.owner.NickName;

        public TargetType Type => TargetType.Character;

        /// <summary>
        /// Only non-local characters have an enemy indicator to show.
        /// </summary>
        public void Point() {
            uiEnemy.StartShow ();
        }

        public void NetMiss(Vector3 point, Vector3 normal) {
            photonView.RPC ("RpcMiss", PhotonTargets.All, point, normal);
        }


        [PunRPC]
        public void RpcMiss(Vector3 point, Vector3 normal) {
            Boot.Data.Game.SpawnImpact (point, normal);
        }

        /// <summary>
        /// Every client's RpcHit calls TakeDamage on the victim. That spawns hit effects
        /// everywhere, while only the victim's authoritative copy changes health.
        /// </summary>
        public void NetHit(ITarget target, int damage) {
            photonView.RPC ("RpcHit", PhotonTargets.All, target.ViewId, damage, ViewId);
        }

        [PunRPC]
        public void RpcHit(int victimId, int damage, int attackerId) {
            var victimObject = Utils.FindView (victimId);
            var victimTarget = victimObject.GetComponent<ITarget>();
            var attackerObject = Utils.FindView (attackerId);
            var attacker = attackerObject.GetComponent<IAttacker>();
            victimTarget.TakeDamage (attacker, damage);
        }

        /// <summary>
        /// Explicit interface members that expose the component's transform to ITarget and
        /// IAttacker.
        /// </summary>
        Transform ITarget.transform => transform;

        Transform IAttacker.transform => transform;

    }

}
