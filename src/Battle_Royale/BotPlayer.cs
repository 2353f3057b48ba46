/*
 * Runs an AI-controlled player, and its behaviour runs only on the Photon master client. Each
 * frame, Update refreshes targets, turns the skin, runs the handler for the current state and
 * checks ammo, then tells the character whether its NavMeshAgent is moving. The states go from
 * Lobby, where the bot wanders between waypoints, to Heli after OnHeliLaunched, then to
 * HeliDropped when a delayed HeliDrop fires, then to GoToNode after OnLanded. From there the bot
 * moves into Attack while targets are visible and back to GoToNode when none remain. SetState runs
 * one-off entry actions, and _target is the shared Transform that steering, facing and firing all
 * read.
 */
using Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace Battle_Royale
{
    public class BotPlayer : Player
    {
        /// <summary>
        /// Current behaviour state; Update does nothing at all while this is Disabled.
        /// </summary>
        [SerializeField]
        [ShowOnly]
        private BotState _state;
        /// <summary>
        /// Where the bot steers, faces and aims: a lobby waypoint, a zone point, an attacker or the
        /// chosen enemy, depending on state.
        /// </summary>
        [SerializeField]
        [ShowOnly]
        private Transform _target;
        /// <summary>
        /// The ITarget picked by TargetByPriority; the Attack update reads its Type to choose a
        /// stopping distance.
        /// </summary>
        [SerializeField]
        [ShowOnly]
        private ITarget _targetData;
        /// <summary>
        /// Set once HeliDrop has been scheduled so that UpdateHeliState doesn't Invoke it again
        /// every frame; entering Heli clears it.
        /// </summary>
        [SerializeField]
        [ShowOnly]
        private bool _readyToLaunch;

        private NavMeshAgent _agent;
        private Helicopter _heli;
        private int _kills;
        /// <summary>
        /// Generated by the config on spawn and again in SetChar; it supplies PlayerName.
        /// </summary>
        private BotSystemData.BotSpecialValues _specialValues;

        private List<ITarget> _visibleTargets;

        /// <summary>
        /// Slot the bot wants to switch to; EquipHighestAvailableSlot writes it only when a weapon
        /// is already held.
        /// </summary>
        private SlotType _selectedSlot = SlotType.Unknown;
        /// <summary>
        /// Fire intent exposed through FireTriggered; StartFire and StopFire are the only writers.
        /// </summary>
        private bool _fire;

        /// <summary>
        /// Countdown in seconds; UpdateTarget rescans only after it runs out, then resets it to
        /// targetsRefreshRate.
        /// </summary>
        private float _targetsRefreshTimer;
        /// <summary>
        /// Countdown before the next lobby waypoint roll.
        /// </summary>
        private float _lobbyChangeTargetWait;

        public override bool IsSelf
        {
            get { return false; }
        }
        public int Kills
        {
            get { return _kills; }
        }
        public BotSystemData.BotSpecialValues SpecialValues
        {
            get { return _specialValues; }
        }

        /// <summary>
        /// Read from game data on every access rather than cached.
        /// </summary>
        private BotSystemData _config
        {
            get { return Boot.Data.Game.botSystem; }
        }
        public override string PlayerName
        {
            get { return _specialValues.Name; }
        }

        /// <summary>
        /// Proxies the character's transform, not this component's own transform.
        /// </summary>
        private Vector3 _position
        {
            get { return character.transform.position; }
            set { character.transform.position = value; }
        }
        private Quaternion _rotation
        {
            get { return character.transform.rotation; }
            set { character.transform.rotation = value; }
        }

        public bool HasWeapon
        {
            // True only when the weapon component exists, a current weapon exists and that weapon
            // has a non-empty name.
            get { return character.Weapon != null && character.Weapon.CurrentWeapon != null && !string.IsNullOrEmpty(character.Weapon.CurrentWeapon.name); }
        }
        public bool IsMelee
        {
            get { return HasWeapon && character.Weapon.CurrentWeapon.mode == WeaponMode.Melee; }
        }
        public PlayerSlot SlotInfo
        {
            // Indexes the slot list by the current weapon's slot enum, so a current weapon must
            // exist; CheckAmmo checks HasWeapon before reading it.
            get { return character.Data.slots[(int)character.Weapon.CurrentWeapon.slot]; }
        }

        public bool FireTriggered
        {
            get { return _fire; }
        }
        public SlotType SelectedSlot
        {
            get { return _selectedSlot; }
        }

        /// <summary>
        /// Non-master clients return here and skip the reset and value generation.
        /// </summary>
        protected override void OnSpawn()
        {
            if (!PhotonNetwork.isMasterClient) return;
            _kills = 0;
            _state = BotState.Disabled;
            _specialValues = _config.GenerateSpecialValues();
        }
        /// <summary>
        /// Assumes SetChar has already run, because _agent is only assigned there.
        /// </summary>
        protected override void OnDeinit()
        {
            _kills = 0;
            _state = BotState.Disabled;
            _agent.enabled = false;
            _target = null;
            if(_visibleTargets != null)
                _visibleTargets.Clear();
        }

        /// <summary>
        /// Caches the character's NavMeshAgent before SetState and starts the bot in Lobby; the
        /// Lobby entry action does nothing, so creating the list afterwards is fine.
        /// </summary>
        public override void SetChar(Character _character)
        {
            base.SetChar(_character);
            _agent = _character.GetComponent<NavMeshAgent>();
            SetState(BotState.Lobby);
            _visibleTargets = new List<ITarget>();
            _specialValues = _config.GenerateSpecialValues();
        }

        private void Update()
        {
            if (!hasChar) return;
            if (_state == BotState.Disabled) return;

            // Bot decisions are made on the master client only.
            if (!PhotonNetwork.isMasterClient) return;

            UpdateTarget();
            UpdateSkinRot();
            StatesUpdate();
            CheckAmmo();

            // Passes 0 only when the agent's velocity is exactly zero, and 1 for any movement.
            character.FrameUpdateBotChar(_agent.velocity == Vector3.zero ? 0 : 1);
        }

        /// <summary>
        /// Entry actions run on every call, so re-entering GoToNode picks a fresh random zone point
        /// each time.
        /// </summary>
        private void SetState(BotState state)
        {
            _state = state;
            switch(state)
            {
                case BotState.Lobby:
                    break;
                case BotState.Heli:
                    _readyToLaunch = false;
                    _agent.enabled = false;
                    break;
                case BotState.HeliDropped:
                    // The map point nearest in the XZ plane becomes the drift goal for
                    // UpdateHeliDroppedState.
                    _target = Boot.MapBattle.XZClosestPoint(_position);
                    break;
                case BotState.GoToNode:
                    StopFire();
                    // Stopping distance 0 lets the agent reach the point itself, so the 1 m
                    // arrival check in UpdateGoToNodeState can fire and chain to the next point.
                    _target = Boot.MapBattle.PointsInZone(Boot.Data.Game.botSystem.newTargetToZoneMinDist).RandomElement();
                    _agent.SetDestination(_target.position);
                    _agent.isStopped = false;
                    _agent.stoppingDistance = 0f;
                    break;
                case BotState.Attack:
                    // UpdateTarget assigns _target just before switching to Attack.
                    _agent.SetDestination(_target.position);
                    break;
                case BotState.Defence:
                    StopFire();
                    break;
                case BotState.Dead:
                    StopFire();
                    break;
            }
        }
        /// <summary>
        /// Only five states have a per-frame handler; Defence, Dead, Disabled and LookAround do
        /// nothing here.
        /// </summary>
        private void StatesUpdate()
        {
            if (_state == BotState.Lobby)
            {
                UpdateLobbyState();
            }
            else if (_state == BotState.Heli)
            {
                UpdateHeliState();
            }
            else if (_state == BotState.HeliDropped)
            {
                UpdateHeliDroppedState();
            }
            else if (_state == BotState.GoToNode)
            {
                UpdateGoToNodeState();
            }
            else if (_state == BotState.Attack)
            {
                UpdateAttackState();
            }
        }

        /// <summary>
        /// In Attack, the skin turns in world space toward the target on the yaw plane; otherwise
        /// it eases back to the character's own facing. Both use a rate of 12 times deltaTime.
        /// </summary>
        private void UpdateSkinRot()
        {
            if(_state == BotState.Attack)
            {
                character.Skin.transform.rotation = Quaternion.Slerp(character.Skin.transform.rotation, LookAtTargetRot(), 12f * Time.deltaTime);
            }
            else
            {
                character.Skin.transform.localRotation = Quaternion.Slerp(character.Skin.transform.localRotation, Quaternion.identity, 12f * Time.deltaTime);
            }
        }

        /// <summary>
        /// If the agent is enabled but off the NavMesh, it is disabled, and the next frame's else
        /// branch re-enables it to try again. Near a waypoint, within 2 m on the plane, the bot
        /// asks for a new one.
        /// </summary>
        private void UpdateLobbyState()
        {
            if(_agent.enabled && _target != null)
            {
                if (_agent.isOnNavMesh)
                {
                    if (Utils.PlaneDistCloser(character.transform.position, _target.position, 2f))
                    {
                        SetLobbyWaypointTarget();
                    }
                }
                else
                {
                    _agent.isStopped = true;
                    _agent.enabled = false;
                }
            }
            else
            {
                _agent.enabled = true;

                if (_agent.isOnNavMesh)
                {
                    SetLobbyWaypointTarget();
                }
                else
                {
                    _agent.enabled = false;
                }
            }
        }
        /// <summary>
        /// Waits for a heli that can parachute during the Battle stage, then schedules HeliDrop
        /// after a random delay between 10 and AutoDropTime seconds.
        /// </summary>
        private void UpdateHeliState()
        {
            _heli = Boot.Stager.Heli;
            if (_heli != null && _heli.CanParachute && !_readyToLaunch && Boot.Stager.Stage == BattleStage.Battle) 
            {
                _readyToLaunch = true;
                Invoke("HeliDrop", Random.Range(10, _heli.AutoDropTime));
            }
        }
        private void UpdateHeliDroppedState()
        {
            // Moves the bot only across the XZ plane at 15 units per second, leaving height
            // unchanged.
            var dest = Vector2.MoveTowards(_position.GetXZ(), _target.position.GetXZ(), 15 * Time.deltaTime);
            _position = new Vector3(dest.x, _position.y, dest.y);
        }
        private void UpdateGoToNodeState()
        {
            // On arrival within 1 m, re-entering GoToNode picks the next random zone point.
            if (Utils.PlaneDistCloser(character.transform.position, _target.position, 1f))
            {
                SetState(BotState.GoToNode);
            }
        }
        /// <summary>
        /// The destination is refreshed every frame so the agent follows a moving target. Stopping
        /// distance is 1.5 m against characters and 2.2 m against cars for melee, otherwise the
        /// config's shooting minimums.
        /// </summary>
        private void UpdateAttackState()
        {
            if(_target == null)
            {
                SetState(BotState.GoToNode);
                return;
            }

            _agent.SetDestination(_target.position);

            // _targetData is set here because Attack is only entered from UpdateTarget right after
            // it is assigned.
            if (_targetData.Type == TargetType.Character)
            {
                _agent.stoppingDistance = IsMelee ? 1.5f : _config.shootingCharMinDistance;
            }
            else
            {
                _agent.stoppingDistance = IsMelee ? 2.2f : _config.shootingCarMinDistance;
            }

            if(ShouldFire)
            {
                StartFire();
            }
            else
            {
                StopFire();
            }
        }

        /// <summary>
        /// Called by name through Invoke from UpdateHeliState, and ignored if the bot was disabled
        /// in the meantime; it uses the _heli cached there.
        /// </summary>
        private void HeliDrop()
        {
            if (_state == BotState.Disabled) return;
            SetState(BotState.HeliDropped);
            character.HeliDrop(_heli.CharSlot);
        }
        /// <summary>
        /// Started on landing; after a random delay it equips a weapon only if the bot is still
        /// roaming or attacking.
        /// </summary>
        private IEnumerator WaitToEquipPermission()
        {
            yield return new WaitForSeconds(Random.Range(_config.minTimeToEquip, _config.maxTimeToEquip));
            if(_state == BotState.GoToNode || _state == BotState.Attack)
            {
                EquipHighestAvailableSlot();
            }
        }

        /// <summary>
        /// While the countdown runs it is decreased and blocks rerolls, but only if a target
        /// exists. Each roll has a 15% chance to pick a new random waypoint; otherwise it waits
        /// another 0.5 to 2 s. For example, a roll of 0.1 moves on, and a roll of 0.6 waits, say,
        /// 1.3 s.
        /// </summary>
        private void SetLobbyWaypointTarget()
        {
            if(_lobbyChangeTargetWait > 0)
            {
                _lobbyChangeTargetWait -= Time.deltaTime;
                if (_target != null) return;
            }

            var tryToStopWaypoint = Random.value;
            if (tryToStopWaypoint > 0.15f)
            {
                _lobbyChangeTargetWait = Random.Range(0.5f, 2f);
                return;
            }
            else
            {
                _target = Boot.MapBattle.RandomLobbyWaypoint();
                _agent.SetDestination(_target.position);
                _agent.isStopped = false;
            }
        }

        private void UpdateTarget()
        {
            if(_targetsRefreshTimer > 0)
            {
                _targetsRefreshTimer -= Time.deltaTime;
                return;
            }

            // The timer is reset before the early returns, so bots with no weapon or in the wrong
            // state also check only once per period.
            _targetsRefreshTimer = _config.targetsRefreshRate;

            if (!HasWeapon) return;
            if (_state != BotState.GoToNode && _state != BotState.Attack) return;

            CalculateVisibleTargets();

            // In Attack the target is re-picked by priority on every refresh, and the bot falls
            // back to roaming when nothing is visible.
            if (_state == BotState.Attack)
            {
                if(_visibleTargets.Count > 0)
                {
                    _targetData = _config.TargetByPriority(_visibleTargets, character);
                    _target = _targetData.transform;
                }
                else
                {
                    _targetData = null;
                    SetState(BotState.GoToNode);
                }
            }
            else
            {
                if (_visibleTargets.Count > 0)
                {
                    _targetData = _config.TargetByPriority(_visibleTargets, character);
                    _target = _targetData.transform;
                    SetState(BotState.Attack);
                }
            }
        }
        /// <summary>
        /// Rebuilds the candidate list from players and hostile cars. Anything within awareness
        /// distance counts regardless of facing or walls; beyond it, the target must pass
        /// CheckTargetVisibility within view distance.
        /// </summary>
        private void CalculateVisibleTargets()
        {
            _visibleTargets.Clear();
            foreach (var player in Boot.NetGame.Players)
            {
                if (player == this) continue;
                if (player == null) continue;
                if (player.Character == null) continue;
                // A player inside a car is skipped; the occupied car is added as a candidate in
                // the loop below instead.
                if (player.Character.InCar) continue;
                if (player.Character.IsDead) continue;

                if (Utils.PlaneDistCloser(_position, player.Character.transform.position, _config.botAwarenessDistance))
                {
                    _visibleTargets.Add(player.Character);
                    continue;
                }
                if(CheckTargetVisibility(player.Character.transform, _config.botViewDistance))
                {
                    _visibleTargets.Add(player.Character);
                }
            }

            foreach (var car in Boot.MapBattle.Cars)
            {
                if (car == null) continue;

                if (car.IsDead) continue;
                if (!car.IsHostile) continue;
                if (Utils.PlaneDistCloser(_position, car.transform.position, _config.botCarAwarenessDistance))
                {
                    _visibleTargets.Add(car);
                    continue;
                }
                if (CheckTargetVisibility(car.transform, _config.botCarViewDistane))
                {
                    _visibleTargets.Add(car);
                }
            }
        }
        /// <summary>
        /// First rejects targets outside half the FOV from the character's forward, so a FOV of 90
        /// accepts up to 45°. It then raycasts from one unit ahead and one up, tilted upward,
        /// within viewDist on layersToShoot. The target is visible only if the first collider hit
        /// has the same name as the target's transform.
        /// </summary>
        private bool CheckTargetVisibility(Transform enemy, float viewDist)
        {
            Vector3 targetPoint = enemy.position - this._position;
            float targetAngle = Vector3.Angle(targetPoint, character.transform.forward);

            if (targetAngle > _config.botFov * 0.5f) return false;

            Debug.DrawRay(_position + character.transform.forward, targetPoint, Color.red);

            RaycastHit hit;
            if (Physics.Raycast(_position + character.transform.forward + Vector3.up, targetPoint + Vector3.up, out hit, viewDist, _config.layersToShoot))
            {
                return hit.collider.name == enemy.name;
            }

            return false;
        }

        /// <summary>
        /// Measured against the skin's forward, which UpdateSkinRot turns, and not the body's;
        /// Vector3.Angle returns 0 to 180.
        /// </summary>
        private float AngleToTarget(Transform target)
        {
            Vector3 dir = target.position - this._position;
            return Vector3.Angle(dir, character.Skin.transform.forward);
        }
        private Quaternion LookAtTargetRot()
        {
            Vector3 dirToTarget = _target.position - _position;

            // Flattening removes pitch so the skin only yaws toward the target.
            dirToTarget.y = 0f;

            return Quaternion.LookRotation(dirToTarget, Vector3.up);
        }
        public Vector3 TargetDir()
        {
            if (_target == null) return Vector3.zero;
            return _target.position - this._position;
        }

        /// <summary>
        /// Scans from the last slot down and takes the first unlocked slot that holds a weapon with
        /// ammo plus clip above 0, or a melee slot. For example, with slots melee, empty pistol and
        /// rifle with 30 rounds, the rifle wins; if every ranged slot is empty, melee does. A held
        /// weapon only records the choice in _selectedSlot, while bare hands start selecting it
        /// directly.
        /// </summary>
        private void EquipHighestAvailableSlot()
        {
            for (int i = character.Data.slots.Count - 1; i >= 0; i--)
            {
                if (character.Data.slots[i].Unlocked && character.Data.slots[i].HasWeapon)
                {
                    if (character.Data.slots[i].Ammo + character.Data.slots[i].Clip > 0 || character.Data.slots[i].type == SlotType.Melee)
                    {
                        if (HasWeapon)
                        {
                            _selectedSlot = character.Data.slots[i].type;
                        }
                        else
                        {
                            character.Weapon.StartSelectSlot(character.Data.slots[i].type, true);
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// A ranged weapon with no ammo and an empty clip triggers a new pick; melee never does.
        /// </summary>
        private void CheckAmmo()
        {
            if (!HasWeapon) return;

            if (!IsMelee && SlotInfo.ammo + SlotInfo.Clip <= 0)
            {
                EquipHighestAvailableSlot();
            }
        }

        /// <summary>
        /// Melee attacks within 50° of the skin's forward. Ranged needs plane distance within the
        /// weapon's maxRange and 30°. It reads _target, which UpdateAttackState has checked for
        /// null.
        /// </summary>
        private bool ShouldFire
        {
            get
            {
                if (IsMelee)
                {
                    return Mathf.Abs(AngleToTarget(_target)) < 50f;
                }
                return Utils.PlaneDistCloser(_position, _target.position, character.Weapon.CurrentWeapon.maxRange) && Mathf.Abs(AngleToTarget(_target)) < 30f;
            }
        }
        public void StartFire()
        {
            _fire = true;
        }
        public void StopFire()
        {
            _fire = false;
        }
        /// <summary>
        /// Returns true when Random.value is at most botAccurancy; for example, 0.7 gives about a
        /// 70% hit chance.
        /// </summary>
        public bool HittingTarget()
        {
            return !(Random.value > _config.botAccurancy);
        }

        /// <summary>
        /// Sets Dead directly without the SetState entry actions. Update keeps ticking, but no
        /// state handler runs in Dead.
        /// </summary>
        protected override void OnDeath(int killer)
        {
            _state = BotState.Dead;
            _agent.enabled = false;
            StopFire();
            StopCoroutine("UpdateVisibleTargets");
            StopCoroutine("UpdateCurrentTarget");
        }

        public override void OnHeliLaunched()
        {
            SetState(BotState.Heli);
        }
        /// <summary>
        /// A bot that lands off the NavMesh is disabled, hidden and kicked; otherwise it starts
        /// roaming and begins its delayed weapon equip.
        /// </summary>
        public override void OnLanded()
        {
            if (!PhotonNetwork.isMasterClient) return;
            _agent.enabled = true;

            if (!_agent.isOnNavMesh)
            {
                SetState(BotState.Disabled);
                character.gameObject.SetActive(false);
                this.gameObject.SetActive(false);
                Boot.NetGame.KickBot(this);
                return;
            }

            SetState(BotState.GoToNode);
            StartCoroutine(WaitToEquipPermission());
        }
        /// <summary>
        /// Only roaming or looking-around bots react, by heading to the attacker's position. It
        /// sets _state directly so the GoToNode entry doesn't replace the attacker with a random
        /// point. Bots in Attack ignore damage here.
        /// </summary>
        public override void OnTakeDamage(IAttacker attacker)
        {
            if (attacker == null) return;

            if (_state == BotState.GoToNode || _state == BotState.LookAround)
            {
                _target = attacker.transform;
                _state = BotState.GoToNode;
                _agent.SetDestination(_target.position);
            }
        }
    }
}
