/*
 * Makes a drivable, damageable vehicle that is synchronised through Photon and can be targeted as
 * an ITarget. To enter, a client owning the view announces its character at once; otherwise it
 * requests ownership and announces in OnOwnershipTransfered. RpcCarSetChar records or clears the
 * occupant on every client. The view owner streams health and wheel rotations, and TakeDamage
 * proceeds only on the master, which broadcasts RpcHealth and, at zero, RpcDeath. Only the client
 * whose own character is inside steers through FixedUpdate.
 */
using Photon;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class Car : Photon.PunBehaviour, IPunObservable, ITarget
    {
        [SerializeField]
        private int maxHealth = 1000;
        [SerializeField]
        private Transform uiPos;
        [SerializeField]
        private Transform getOutPos;

        /// <summary>
        /// Minimum speed for a collision to damage a character.
        /// </summary>
        [SerializeField]
        private float hitSpeedKPH = 20;
        /// <summary>
        /// Fraction of the victim's max health dealt per hit; for example, 100 at 0.5 deals 50.
        /// </summary>
        [Range(0f, 1f)]
        [SerializeField]
        private float hitHealthMul = 0.5f;
        /// <summary>
        /// Per-victim cooldown in seconds between hits.
        /// </summary>
        [SerializeField]
        private float hitTimeout = 1f;

        private CarController controller;
        private CarAudio carAudio;
        private Character character;
        private UIGetIn uiGetIn;
        private UICarInfo uiCarInfo;
        private int health;
        private bool dead;

        private float zoneTime;

        /// <summary>
        /// Maps a victim's view id to the PhotonNetwork.time before which that victim can't be hit
        /// again; each client keeps its own copy.
        /// </summary>
        private Dictionary<int, double> timeouts = new Dictionary<int, double>();

        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check.
        /// </summary>
        public event CarHandler OnStateChanged = a => { };

        public Transform UIPos
        {
            get { return uiPos; }
        }
        public Transform GetOutPos
        {
            get { return getOutPos; }
        }
        public Character Character
        {
            get { return character; }
        }
        public bool HasChar
        {
            get { return character != null; }
        }
        public bool LackChar
        {
            get { return character == null; }
        }
        public UIGetIn UIGetIn
        {
            get { return uiGetIn; }
        }
        public UICarInfo UICarInfo
        {
            get { return uiCarInfo; }
        }
        public int Health
        {
            get { return health; }
        }
        public int MaxHealth
        {
            get { return maxHealth; }
        }

        public bool IsCharacter
        {
            get { return false; }
        }

        /// <summary>
        /// Skipped when Boot.NotOk; otherwise it spawns the get-in and info indicators bound to
        /// this car and starts at full health.
        /// </summary>
        private void Awake()
        {
            if (Boot.NotOk) return;

            controller = GetComponent<CarController>();
            carAudio = GetComponent<CarAudio>();
            uiGetIn = Boot.Spawn<UIGetIn>(Boot.UIRoot.Indicators.transform);
            uiGetIn.SetCar(this);
            uiCarInfo = Boot.Spawn<UICarInfo>(Boot.UIRoot.Indicators.transform);
            uiCarInfo.SetCar(this);
            health = maxHealth;

            uiCarInfo.SetHealth((float)health / (float)maxHealth);
        }
        private void OnDestroy()
        {
            if (Boot.NotOk) return;

            uiGetIn.SetCar(null);
            uiGetIn.Despawn();
            uiGetIn = null;
            uiCarInfo.Despawn();
            uiCarInfo = null;
        }

        /// <summary>
        /// Values must be read in the same order they are written: health as an int, front wheels
        /// as a Vector3, rear wheels as a float.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if(stream.isWriting)
            {
                stream.SendNext(health);
                stream.SendNext(controller.FrontWheelsRot);
                stream.SendNext(controller.RearWheelsRot);
            }
            else
            {
                health = (int)stream.ReceiveNext();
                controller.SetFrontWheelsRot((Vector3)stream.ReceiveNext());
                controller.SetRearWheelsRot((float)stream.ReceiveNext());
            }
        }

        public bool IsMine
        {
            get { return photonView.isMine; }
        }
        public bool NotMine
        {
            get { return !IsMine; }
        }

        public bool IsMeInCar
        {
            get { return HasChar && IsMine; }
        }
        public bool NotMeInCar
        {
            get { return !IsMeInCar; }
        }

        /// <summary>
        /// Without ownership, the announcement waits until OnOwnershipTransfered confirms the
        /// transfer.
        /// </summary>
        public void GetIn()
        {
            if (IsMine)
            {
                NetSetSelfChar();
            }
            else
            {
                photonView.RequestOwnership();
            }
        }
        public void GetOut()
        {
            // A view id of -1 tells RpcCarSetChar to clear the occupant.
            photonView.RPC("RpcCarSetChar", PhotonTargets.All, -1);
        }

        private void NetSetSelfChar()
        {
            photonView.RPC("RpcCarSetChar", PhotonTargets.All, Boot.NetGame.SelfPlayer.Character.ViewId);
        }

        /// <summary>
        /// On exit, only the client owning the character calls OnGetOutCar, and controller input is
        /// reset everywhere. On entry, the owning client calls OnGetInCar and, if it also owns the
        /// car, shows the car's health in the player HUD. OnStateChanged fires in both cases.
        /// </summary>
        [PunRPC]
        public void RpcCarSetChar(int charViewId)
        {
            if (charViewId == -1)
            {
                if (character != null && character.IsMine)
                {
                    character.OnGetOutCar(this);
                }
                character = null;

                controller.ResetAccelInput();
                controller.ResetRevs();
            }
            else
            {
                var view = Utils.FindView(charViewId);
                character = view.GetComponent<Character>();

                if (character.IsMine)
                {
                    character.OnGetInCar(this);

                    if (IsMeInCar)
                    {
                        Boot.UIRoot.Player.SetHealth((float)health / (float)maxHealth);
                    }
                }
            }

            OnStateChanged(this);
        }

        /// <summary>
        /// Fires for any view's transfer, so it acts only when this car's view is now owned here.
        /// </summary>
        public override void OnOwnershipTransfered(object[] viewAndPlayers)
        {
            if (viewAndPlayers[0] as PhotonView == photonView && IsMine)
            {
                NetSetSelfChar();
            }
        }

        /// <summary>
        /// Checks once per second; outside the zone it applies ZHealth with no attacker. Every
        /// client calls TakeDamage, but only the master proceeds.
        /// </summary>
        private void UpdateZone()
        {
            if (zoneTime >= 0)
            {
                zoneTime -= Time.deltaTime;
                return;
            }

            zoneTime = 1f;

            if (!Boot.Stager.IsInZone(transform.position))
            {
                TakeDamage(null, Boot.Stager.ZHealth);
            }
        }

        private void Update()
        {
            UpdateZone();
        }

        /// <summary>
        /// Ignores slow impacts and anything that isn't a character. It resolves the collider using
        /// the driver's view id, or -1 when empty, and respects the per-victim cooldown.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            if (controller.SpeedKPH < hitSpeedKPH) return;

            int id = LackChar ? -1 : character.ViewId;

            ITarget target = Utils.FindTarget(id, collision.collider);
            if (target == null)
                return;

            if (target.Type != TargetType.Character)
                return;

            double timeout = 0;
            timeouts.TryGetValue(target.ViewId, out timeout);

            if (timeout > PhotonNetwork.time) return;

            NetCarHit(target);
        }
        /// <summary>
        /// Damage is the floor of the victim's max health times hitHealthMul; the attacker is the
        /// driver's view id, or -1 when empty.
        /// </summary>
        public void NetCarHit(ITarget target)
        {
            timeouts[target.ViewId] = PhotonNetwork.time + hitTimeout;

            photonView.RPC("RpcCarHit", PhotonTargets.All, target.ViewId, Mathf.FloorToInt(target.MaxHealth * hitHealthMul), HasChar && character != null ? character.ViewId : -1);
        }
        /// <summary>
        /// Runs on every client, resolving the victim and, for ids of 0 and above, the attacker
        /// before passing the damage to the victim.
        /// </summary>
        [PunRPC]
        public void RpcCarHit(int victimId, int damage, int attackerId)
        {
            var viewVict = Utils.FindView(victimId);
            var victim = viewVict.GetComponent<ITarget>();
            PhotonView viewAtt = Utils.FindView(attackerId);
            IAttacker attacker = null;
            if (attackerId >= 0)
            {
                attacker = viewAtt.GetComponent<IAttacker>();
            }

            victim.TakeDamage(attacker, damage);
        }

        private void FixedUpdate()
        {
            // Only the client whose own character is the occupant drives the car.
            if (LackChar || Boot.NetGame.SelfPlayer.Character != character) return;
            if (IsDead) return;

            controller.Move(Boot.UIRoot.Stick.Input.x, Boot.UIRoot.Stick.Input.y, Boot.UIRoot.Stick.Input.y, 0f);
        }
        public void Point()
        {
            uiCarInfo.StartShow();
        }

        public int OwnerId
        {
            get { return photonView.ownerId; }
        }
        public int ViewId
        {
            get { return photonView.viewID; }
        }
        public bool IsBot
        {
            get { return false; }
        }
        public bool IsDead
        {
            get { return dead; }
        }
        /// <summary>
        /// Only occupied cars count as hostile, so bots ignore empty ones.
        /// </summary>
        public bool IsHostile
        {
            get { return HasChar; }
        }
        /// <summary>
        /// Health never drops below zero; for example, 30 health hit for 50 becomes 0. At zero the
        /// car is marked dead, the occupant ejected and RpcDeath sent with the attacker's view id
        /// for bots, the owner id for players, or -1 for zone damage.
        /// </summary>
        public void TakeDamage(IAttacker attacker, int damage)
        {
            if (!PhotonNetwork.isMasterClient) return;
            if (IsDead) return;

            health = Mathf.Max(0, health - damage);

            photonView.RPC("RpcHealth", PhotonTargets.All, health);

            if (health == 0)
            {
                dead = true;
                GetOut();
                photonView.RPC("RpcDeath", PhotonTargets.All, attacker != null ? attacker.IsBot ? attacker.ViewId : attacker.OwnerId : -1);
            }
        }
        [PunRPC]
        public void RpcHealth(int val)
        {
            health = val;
            uiCarInfo.SetHealth((float)health / (float)maxHealth);

            if (IsMeInCar)
            {
                Boot.UIRoot.Player.SetHealth((float)health / (float)maxHealth);
            }
        }
        /// <summary>
        /// Every client hides the car, spawns an explosion at its position and disables its get-in
        /// prompt.
        /// </summary>
        [PunRPC]
        public void RpcDeath(int killer)
        {
            dead = true;
            gameObject.SetActive(false);
            Boot.Data.Game.SpawnExplosion(transform.position, Vector3.up);
            uiGetIn.SetEnabled(false);
        }

        public TargetType Type
        {
            get { return TargetType.Car; }
        }

        /// <summary>
        /// Explicit implementation that maps ITarget.transform to the component's own transform.
        /// </summary>
        Transform ITarget.transform
        {
            get { return transform; }
        }
    }
}
