/*
 * Runs a character's weapon as a set of countdown timers advanced by UpdateWeapon. A switch delay
 * leads to spawning the new weapon view, a reload countdown refills the clip, and a shot delay
 * leads to the hit. When no timer runs, the slot, a reload or a shot is chosen from player input
 * or the bot's state. Init must run first: it fills clips from reserve ammo, sets up the equipment
 * UI and zoom button for a player, and subscribes to the controller setting, which OnDespawn
 * unsubscribes. Players aim with a camera raycast every update, and melee gathers targets with
 * boxes stepped out in a wedge. Fire, hits, misses and weapon choice go out through Character's
 * network calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Battle_Royale {

// attached to ... Character
public class CharWeapon : BaseObj {
  public override int PreSpawn { get { return 16; } }
  
  /// <summary>
  /// Init overwrites this serialized reference.
  /// </summary>
  [SerializeField] Character character = null;

  WeaponsData weapons;
  WeaponData data;
  PlayerSlot slot;
  GameObject view;
  SlotType selectedSlot;

  /// <summary>
  /// Timers count down by Time.deltaTime, and a negative value means inactive. UpdateWeapon
  /// advances only one of switching, reloading or shooting per frame, in that priority.
  /// </summary>
  float switching;
  float switchDelay;
  float shooting;
  float shootDelay;
  float reloading;

  UIEquipment uiEquipment;
  UISlot uiSlot;
  /// <summary>
  /// Cleared at the start of each UpdateWeapon, then set when a hostile is aimed at and
  /// controllerVal is non-zero.
  /// </summary>
  bool autoFire;
  SettingVar controllerVar;
  int controllerVal;
  bool inited;
  CharAudio charAudio;

  /// <summary>
  /// NonAlloc queries fill these buffers with at most 8 results; any further hits are dropped.
  /// </summary>
  private RaycastHit[] hits = new RaycastHit[8];
  private Collider[] meleeColliders = new Collider[8];
  private List<ITarget> meleeTargets = new List<ITarget>();
  ParticleSystem gunFlash;

  const float camMaxDist = 10000f;
  /// <summary>
  /// Offset of the camera ray's start along forward; it is also used as the depth of the melee
  /// boxes.
  /// </summary>
  const float camSlotBias = 0.1f;
  Transform camSlot;
  Vector3 camVector;
  Vector3 camPoint;

  public ParticleSystem GunFlash => gunFlash;
  public WeaponData CurrentWeapon => data;

  protected override void OnDespawn() {
    if (view != null) {  Boot.Despawn(view); }
    view = null;
    camSlot = null;
    slot = null;
    data = null;
    uiSlot = null;
    uiEquipment = null;
    weapons = null;
    character = null;
    // Undoes the subscription made in Init.
    controllerVar.OnChanged -= UpdateControllerVal;
    controllerVar = null;
    inited = false;
  }

  public void Init(Character _character) {
    character = _character;
    weapons = Boot.Data.Weapons;

    uiEquipment = Boot.UIRoot.Equipment;
    selectedSlot = SlotType.Unknown;
    switching = -1f;
    switchDelay = -1f;
    shooting = -1f;
    shootDelay = -1f;
    reloading = -1f;

    // Slots, the camera slot and the UI are set up only when IsMine or IsMasterBot is true.
    if (character.IsMine || character.IsMasterBot) {
      camSlot = Boot.CamChar.CamSlot;
      for (int i = 0; i < character.Data.slots.Count; i++) {
        var charSlot = character.Data.slots[i];
        charSlot.SetActive(false);
        if (charSlot.LackWeapon) {
          if (character.NotBot) {
            uiEquipment.GetPlayerSlot((SlotType)i).SetEmpty();
          }
        }
        else {
          var weaponData = weapons.GetWeapon(charSlot.weapon);
          // The clip is filled from reserve ammo. With a clip size of 30 and 100 ammo, this gives
          // clip 30 and ammo 70; with 12 ammo it gives clip 12 and ammo 0.
          int clip = Mathf.Min(weaponData.clip, charSlot.Ammo);
          charSlot.SetAmmo(charSlot.Ammo - clip);
          charSlot.SetClip(clip);
          if (character.NotBot) {
            var _uiSlot = uiEquipment.GetPlayerSlot(weaponData.slot);
            _uiSlot.SetSelected(false);
            _uiSlot.SetWeaponIcon(weaponData.View.icon);
            _uiSlot.SetAmmo(charSlot.Clip, charSlot.Ammo);
          }
        }
      }
      if (character.NotBot) {
        // Clearing first keeps repeated Init calls from stacking zoom handlers.
        Boot.UIRoot.Battle.BtnZoom.onValueChanged.RemoveAllListeners();
        Boot.UIRoot.Battle.BtnZoom.onValueChanged.AddListener((val) => {
          if (val) {
            // Zooming narrows the field of view to 30, and releasing restores it.
            Boot.CamMain.SetFovSmoothly(30f, 10f);
          }
          else {
            Boot.CamMain.ResetFovSmoothly(10f);
          }
        });
      }
    }
    

    controllerVar = Settings.Inst.Controller;
    // Reads the current value, then keeps controllerVal in step with later changes.
    UpdateControllerVal();
    controllerVar.OnChanged += UpdateControllerVal;
    
    inited = true;
    // Requires the skin's view to exist already, since the clips are played through its CharAudio.
    charAudio = character.Skin.View.GetComponent<CharAudio>();

  }

  void UpdateControllerVal() {
    controllerVal = controllerVar.Int;
  }

  private void SetNoWeapon() {
    float bodyAnim = 0f;
    float headAnim = 0f;
    AnimWeapon weaponAnim = AnimWeapon.NoWeapon;

    character.Skin.SetBodyHorizontal(bodyAnim);
    character.Skin.SetBodyVertical(headAnim);
    character.Skin.SetHeadHorizontal(-bodyAnim);
    character.Skin.SetHeadVertical(-headAnim);
    character.Skin.SetWeapon(weaponAnim);
  }

  private void SetWeaponAnim() {
    float bodyAnim = 0f;
    float headAnim = 0f;
    AnimWeapon weaponAnim = AnimWeapon.NoWeapon;
    if (data != null) {
      if (data.mode != WeaponMode.Melee) {
        if (data.slot == SlotType.Pistols) {
          // Pistols lean the body 0.2 only when speed is above 0.5; other firearms always lean 0.6
          // and tilt the head when moving.
          bodyAnim = character.Speed > 0.5f ? 0.2f : 0f;
          headAnim = 0f;
          weaponAnim = AnimWeapon.Pistol;
        }
        else {
          bodyAnim = 0.6f;
          headAnim = character.Speed > 0.5f ? 0.3f : 0f;
          weaponAnim = data.View.animation;
        }
      }
      else {
        // Melee weapons show their animation only while a swing is running; otherwise the pose is
        // no-weapon.
        if (shooting > 0f) {
          weaponAnim = data.View.animation;
        }
      }
    }
    character.Skin.SetBodyHorizontal(bodyAnim);
    character.Skin.SetBodyVertical(headAnim);
    character.Skin.SetHeadHorizontal(-bodyAnim);
    character.Skin.SetHeadVertical(-headAnim);
    character.Skin.SetWeapon(weaponAnim);
  }

  public void ReselectSlot() {
    if (selectedSlot == SlotType.Unknown) { return; }
    // Forcing re-runs the switch even for the current slot or mid-switch.
    StartSelectSlot(selectedSlot, true);
  }

  public void StartSelectSlot(SlotType newSlot, bool force=false)   {
    if (character.Data.slots[(int)newSlot].locked) { return; }
    if (character.Data.slots[(int)newSlot].LackWeapon) { return; }
    // Ignored during a switch unless forced.
    if (switching  > 0f && !force) { return; }
    if (selectedSlot ==newSlot && !force) { return; }
    

    if (slot != null) { slot.SetActive(false); }
    selectedSlot = newSlot;
    slot =  character.Data.slots[(int)selectedSlot];
    slot.SetActive(true);
    data = weapons.GetWeapon(slot.weapon);
    // DoSelectSlot runs once switchDelay expires, while switching keeps other actions blocked
    // until switchTime has passed.
    switching = weapons.switchTime;
    switchDelay = weapons.switchDelay;
    // The no-weapon pose is held until the new view spawns.
    SetNoWeapon();
    character.NetSetWeapon(data.name);
  }

  public void SetWeaponName(string weaponName) {
    // Applies a weapon immediately without the switch timers: it spawns the view, sets the pose
    // and loads the sounds.
    data = weapons.GetWeapon(weaponName);
    SpawnNewView(data);
    SetWeaponAnim();
    charAudio.InitWeapon(data.View.shotSound,data.View.reloadSound,data.View. switchSound,data.View. noAmmoSound);
    charAudio.PlaySwitchWeaponAudio();
  }

  private void SpawnNewView(WeaponData data) {
    if (view != null) { Boot.Despawn(view); }
    view = Boot.Spawn(character.Skin.RightHand, data.View.prefab);
    view.transform.localPosition = data.View.offset;
    view.transform.localRotation = Quaternion.Euler(data.View.rotation.x, data.View.rotation.y, data.View.rotation.z);
    if (data.mode != WeaponMode.Melee) {
      // Firearm prefabs must have a "GunFlash" child with a ParticleSystem.
      gunFlash = view.transform.Find("GunFlash").GetComponent<ParticleSystem>();
    }
    else { gunFlash = null; }
  }

  public int AddAmmo(SlotType slot, int ammo) {
    var internalSlot = character.Data.slots[(int)slot];
    int remain = internalSlot.AddAmmo(ammo);
    if (character.NotBot) {
      var uiSlot = uiEquipment.GetPlayerSlot(slot);
      uiSlot.SetAmmo(internalSlot.Clip, internalSlot.Ammo);
    }
    // The leftover ammo lets CharPickup keep the rest on the world item.
    return remain;
  }

  public void PickupWeapon(WeaponData weaponData, int ammo) {
    var slot = character.Data.slots[(int)weaponData.slot];
    slot.weapon = weaponData.name;
    // A picked-up weapon starts with an empty clip, so with ammo above zero the first idle update
    // starts a reload.
    slot.SetClip(0);
    slot.SetAmmo(ammo);
    if (character.NotBot) {
      var uiSlot = uiEquipment.GetPlayerSlot(weaponData.slot);
      uiSlot.SetWeaponIcon(weaponData.View.icon);
      uiSlot.SetAmmo(slot.Clip, slot.Ammo);
    }
    // Forced, so a pickup switches weapons even during another switch.
    StartSelectSlot(weaponData.slot, true);
  }

  private void DoSelectSlot() {
    SpawnNewView(data);
    SetWeaponAnim();
    if (data.mode == WeaponMode.Melee) {
      character.Skin.SetMelee(data.View.meleeAnimation);
    }

    if (character.NotBot) {
      // Deselects the previous UI slot before highlighting the new one.
      if (uiSlot != null) { uiSlot.SetSelected(false); }
      uiSlot = uiEquipment.GetPlayerSlot(data.slot);
      uiSlot.SetSelected(true);
      uiSlot.SetWeaponIcon(data.View.icon);
      uiSlot.SetAmmo(slot.Clip, slot.Ammo);
    }
    character.Skin.ChangeWeapon();
    charAudio.InitWeapon(data.View.shotSound, data.View.reloadSound, data.View.switchSound, data.View.noAmmoSound);
    charAudio.PlaySwitchWeaponAudio();
  }

  public void UpdateWeapon() {
    autoFire = false;
    if (character.NotBot) { UpdateRays(); }
    UpdateMeleeAutoFire();

    if (switching >= 0f) {
      // DoSelectSlot fires exactly once, when switchDelay first drops below zero.
      if (switchDelay >= 0f) {
        switchDelay -= Time.deltaTime;
        if (switchDelay < 0f) {
          DoSelectSlot();
        }
      }
      switching -= Time.deltaTime;
    } else if (reloading >= 0f) {
      reloading -= Time.deltaTime;
      if (reloading < 0f) {
        character.Skin.SetReload(false);
        // For example, with a clip size of 30, clip 5 and ammo 40: the new clip is min(30, 45) =
        // 30 and ammo becomes 45 - 30 = 15.
        int clip = Mathf.Min(data.clip, slot.Ammo + slot.Clip);
        slot.SetAmmo(slot.Ammo + slot.Clip - clip);
        slot.SetClip(clip);
        if (character.NotBot) {
          uiSlot.SetAmmo(slot.Clip, slot.Ammo);
        }
      }
    } else if (shooting >= 0f) {
      if (shootDelay >= 0f) {
        shootDelay -= Time.deltaTime;
        // DoFire runs once, when shootDelay first drops below zero.
        if (shootDelay < 0f) {
          DoFire();
        }
      }
      shooting -= Time.deltaTime;
      // When a melee swing ends, the pose returns to no-weapon.
      if (shooting < 0f && data.mode == WeaponMode.Melee) {
        SetWeaponAnim();
      }
    } else { // Main states.
      // A bot without a slot waits; a player selects one below.
      if (slot == null && character.IsBot) { return; }
      if (slot == null) {
        // Once one call sets switching above zero, later non-forced calls are ignored, so if
        // switchTime is positive the first usable slot wins.
        for (int i = 0; i < character.Data.slots.Count; i++) {
          var charSlot = character.Data.slots[i];
          if (charSlot.locked || charSlot.LackWeapon) { continue; }
          StartSelectSlot((SlotType)i);
        }
        return;
      }
      // Players choose through the equipment UI, bots through their own selected slot.
      var newSlot = character.NotBot ? uiEquipment.SelectedPlayerSlot : character.PlayerBot.SelectedSlot;
      if (newSlot != SlotType.Unknown && newSlot != selectedSlot) {
        StartSelectSlot(newSlot); return;
      }
      // selected alrealdy
      if (data.mode == WeaponMode.Melee) {
        // Melee has no ammo, so only the trigger matters.
        if (IsFireTriggeredByPlayer) { StartFire(); return; }
        character.Skin.SetFire(false, false);
        ViewFire(false);
        return;
      }
      // An empty clip reloads automatically if reserve ammo remains; otherwise firing stops.
      if (slot.Clip == 0) {
        if (slot.Ammo > 0) { StartReload(); return; }
        character.Skin.SetFire(false, false);
        ViewFire(false);
        return;
      }
      // A manual reload is allowed only when the clip is not full and reserve ammo remains.
      if (slot.Clip < data.clip && slot.Ammo > 0 && IsReloadTriggeredByPlayer) {
        StartReload(); return;
      }
      if (IsFireTriggeredByPlayer) {
        StartFire(); return;
      }
      character.Skin.SetFire(false, false);
      ViewFire(false);
    }
  }

  bool IsFireTriggeredByPlayer { get {
    // Bots use their own trigger flag; players fire with the fire button or with autoFire.
    if (character.IsBot) { return character.PlayerBot.FireTriggered; }
    else { return Boot.UIRoot.Battle.FireDown || autoFire; }
  } }

  bool IsReloadTriggeredByPlayer { get {
    if (character.IsBot) { return false; }
    else { return Boot.UIRoot.Battle.ReloadPressed; }
  } }

  void StartReload() {
    // The timer runs for every mode, but the reload animation and network call happen only for
    // firearms.
    reloading = data.reloadTime;
    if (data.mode == WeaponMode.Firearm) {
      character.Skin.SetReload(true);
      character.NetReload();
    }
  }

  void StartFire() {
    character.NetFire();
    // The shot lands after shotDelay, and shotTime blocks new actions until the whole shot is
    // over.
    shootDelay = data.shotDelay;
    shooting = data.shotTime;
    if (data.mode == WeaponMode.Melee) {
      character.Skin.SetFire(true, false);
    }
  }

  void ViewFire(bool val) {
    // Only views with a GunFlash send the flash state.
    if (gunFlash == null) { return; }
    character.NetGunFlash(val);
  }

  private void UpdateRays() {
    // camPoint defaults to the far end of the ray, 10000 units ahead.
    camVector = camSlot.forward * camMaxDist;
    camPoint = camSlot.position + camVector;
    // Starts slightly ahead of the camera slot, along its forward direction.
    int hitsCount = Physics.RaycastNonAlloc(camSlot.position + camSlot.forward * camSlotBias, camVector, hits, camMaxDist, Physics.AllLayers, QueryTriggerInteraction.Ignore);
    if (hitsCount > 0) {
      Utils.SortHitsByDistance(hits, hitsCount);
      // Hits are walked nearest first, and each one other than the own capsule moves camPoint. The
      // walk stops at the first collider without a target, so camPoint ends on that surface or on
      // the last target passed through.
      for (int i = 0; i < hitsCount; i++) {
        var hit = hits[i];
        if (hit.collider != character.Capsule) { // NOT MY CAPSULE?????
          camPoint = hit.point;
        }
        var target = Utils.FindTarget(character.ViewId, hit.collider);
        if (target == null) { break; }
        if (target.IsDead) {  continue; }
        target.Point();
        if (target.IsHostile == false) {  continue; }
        if (data != null && data.mode == WeaponMode.Firearm) {
          // Auto fire applies only to firearms, and only with a non-zero controller setting.
          autoFire = autoFire || controllerVal != 0;
        }
      }
    }
  }

  private void UpdateMeleeAutoFire() {
    if (data == null ) { return; }
    if (data.mode != WeaponMode.Melee) { return; }
    // The wedge spans meleeAngle, is as tall as the capsule and reaches maxRange, with boxes
    // stepped by the capsule radius.
    PyramidPlanesOverlap(transform.position, transform.forward, transform.up, data.meleeAngle, character.Capsule.height, data.maxRange, character.Capsule.radius, camSlotBias);
    // Bots still gather melee targets for DoFire but never set autoFire.
    if (character.IsBot) { return; }
    for (int i = 0; i < meleeTargets.Count; i++) {
      var target = meleeTargets[i];
      target.Point();
      if (target.IsHostile == false) { continue; }
      autoFire = autoFire || controllerVal != 0;
    }
  }

  private void DoFire() {
    if (data.mode == WeaponMode.Melee) {
      for (int i = 0; i < meleeTargets.Count; i++) {
        var target = meleeTargets[i];
        if (target.IsDead) { continue; }
        if (character.NotBot) {
          target.Point();
        }
        // A melee swing hits every living target gathered this frame, with damage rounded down.
        character.NetHit(target, Mathf.FloorToInt(data.damage));
      }
    }
    else if (data.mode == WeaponMode.Firearm) {
      // One round is used per trigger, however many pellets shotNum fires.
      slot.SetClip(slot.Clip - 1);
      // The full-auto animation is used only for the Automatics slot.
      character.Skin.SetFire(true, slot.type == SlotType.Automatics);
      ViewFire(true);
      if (character.NotBot) {
        uiSlot.SetAmmo(slot.Clip, slot.Ammo);
        // Aims from the right hand toward camPoint, so shots converge on what the camera ray hit.
        var dir = (camPoint -  character.Skin.RightHand.position).normalized;
        var rot = Quaternion.LookRotation(dir);
        // Shot with Dispersion
        for (int i = 0; i < data.shotNum; i++) {
          // A random point within radius dispersionRadius times dispersion is placed at depth
          // dispersionDistance, then turned into the aim frame. For example, radius 1, dispersion
          // 0.5 and distance 10 give up to about 2.9 degrees off aim.
          Vector3 pos = Random.insideUnitCircle * weapons.dispersionRadius * data.dispersion;
          pos.z = weapons.dispersionDistance;
          Vector3 shot_line = rot * pos.normalized;
          int hitsCount = Physics.RaycastNonAlloc(character.Skin.RightHand.position, shot_line, hits, data.maxRange, Physics.AllLayers, QueryTriggerInteraction.Ignore);
          if (hitsCount > 0) {
            Utils.SortHitsByDistance(hits, hitsCount);
            for (int k = 0; k < hitsCount; k++) {
              var hit = hits[k];
              var target = Utils.FindTarget(character.ViewId, hit.collider);
              // The first surface without a target counts as a miss and ends this pellet; dead
              // targets are passed through.
              if (target == null ) {
                character.NetMiss(hit.point, hit.normal);
                break;
              }
              if (target.IsDead) {  continue;  }
              target.Point();
              character.NetHit(target, Mathf.FloorToInt(data.damage));
              break;
            }
          }
        }
      }
      else {
        for (int i = 0; i < data.shotNum; i++) {
          // Each bot pellet is fired only if HittingTarget is true; otherwise no ray is cast and
          // no miss is sent.
          if (character.PlayerBot.HittingTarget()) {
            int hitsCount = Physics.RaycastNonAlloc(character.Skin.RightHand.position, character.PlayerBot.TargetDir(), hits, data.maxRange, Physics.AllLayers, QueryTriggerInteraction.Ignore);
            Utils.SortHitsByDistance(hits, hitsCount);
            for (int k = 0; k < hitsCount; k++) {
              var hit = hits[k];
              var target = Utils.FindTarget(character.ViewId, hit.collider);
              if (target == null) {
                character.NetMiss(hit.point, hit.normal);
                break;
              }
              if (target.IsDead) { continue; }
              character.NetHit(target, Mathf.FloorToInt(data.damage));
              break;
            }
          }
        }
      }
      // A firearm with no clip and no reserve ammo has its weapon name cleared from the slot.
      if (slot.Clip == 0 && slot.Ammo == 0) {
        slot.weapon = string.Empty;
      }
    }
  }

  public void PyramidPlanesOverlap(Vector3 basePos, Vector3 dir, Vector3 axis, float angle, float height, float depth, float planeStep, float planeDepth) {
    meleeTargets.Clear();
    dir = dir.normalized;
    var rot = Quaternion.LookRotation(dir, axis);
    float halfHeight = height / 2f;
    float halfPlaneDepth = planeDepth / 2f;
    // Boxes are centred at half height along axis, at the middle of the body.
    Vector3 startPos = basePos + axis * height / 2f;
    float angleHalf = angle / 2f;
    float angleHalfInRad = Mathf.Deg2Rad * angleHalf;
    // floor(depth / planeStep) boxes are placed, each half-width distance * tan(angle / 2). For
    // example, depth 2, step 0.5 and angle 90 give 4 boxes at 0.5, 1, 1.5 and 2, with half-widths
    // 0.5, 1, 1.5 and 2.
    for (int i = 1, maxPlanes = Mathf.FloorToInt(depth / planeStep); i <= maxPlanes ; i++) {
      var distance = planeStep * i; // distance of current plane from the base
      var halfWidth = distance * Mathf.Tan(angleHalfInRad); // half width of the plane
      var center = startPos + dir * distance; // center of the plane
      var colliderCount = Physics.OverlapBoxNonAlloc(center, new Vector3(halfWidth, halfHeight, halfPlaneDepth), meleeColliders, rot, Physics.AllLayers, QueryTriggerInteraction.Ignore);
      for (int k = 0; k < colliderCount; k++) {
        var target = Utils.FindTarget(character.ViewId, meleeColliders[k]);
        if (target == null) { continue; }
        // Targets caught by several overlapping boxes are added only once.
        if (meleeTargets.Contains(target)) { continue; }
        meleeTargets.Add(target);
      }
    }
  }
}
}
