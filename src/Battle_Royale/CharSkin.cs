/*
 * Manages the character model spawned under this object and its Animator. SetSkin replaces any
 * previous model, resets its local pose, and looks up both hand bones by fixed hierarchy paths.
 * The setters write animator parameters through AnimHash. Fire and reload are also kept as fields,
 * which UpdateSkin writes back to the animator on every call. Animator methods need SetSkin to
 * have run first, and despawning releases the model and clears all cached state.
 */
using UnityEngine;

namespace Battle_Royale {

// attached to ... CharacterSkin
public class CharSkin : BaseObj {
  public override int PreSpawn { get { return 16; } }

  SkinData skin;
  GameObject view;
  Animator animator;
  Transform leftHand;
  Transform rightHand;
  /// <summary>
  /// These flags can be changed directly through SetShoot, SetAvtoShoot and SetReloadVal. They
  /// reach the animator on the next UpdateSkin.
  /// </summary>
  bool shoot;
  bool avtoShoot;
  bool reload;

  //------------------------------------------------------------------------------
  public GameObject View => view;
  public Animator Animator => animator;
  public Transform LeftHand => leftHand;
  public Transform RightHand => rightHand;
  public bool Shoot => shoot;
  public void SetShoot(bool val) { shoot = val; }
  public bool AvtoShoot => avtoShoot;
  public void SetAvtoShoot(bool val) { avtoShoot = val; }
  public bool Reload => reload;
  public void SetReloadVal(bool val) { reload = val; }

  protected override void OnDespawn() { DisposeSkin(); }
  
  void DisposeSkin() {
    // Before the first SetSkin, or after a dispose, there is nothing to release.
    if (skin == null) { return; }
    leftHand = null;
    rightHand = null;
    animator = null;
    Boot.Despawn(view);
    view = null;
    skin = null;
    shoot = false;
    avtoShoot = false;
    reload = false;
  }

  public void SetSkin(SkinData _skin) {
    // A new skin always despawns the previous model and clears the cached flags first.
    DisposeSkin();
    skin = _skin;
    view = Boot.Spawn(transform, skin.prefab);
    view.transform.localPosition = Vector3.zero;
    view.transform.localRotation = Quaternion.identity;

    animator = view.GetComponent<Animator>();
    // Stops the animation from moving the transform.
    animator.applyRootMotion = false;
    animator.SetBool(AnimHash.Static_b, true);

    // A prefab whose joints are named differently yields null hands.
    leftHand = view.transform.Find("Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Shoulder_Left_jnt/Arm_Left_jnt/Forearm_Left_jnt/Hand_Left_jnt");
    rightHand = view.transform.Find("Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Shoulder_Right_jnt/Arm_Right_jnt/Forearm_Right_jnt/Hand_Right_jnt");
  }

  public void SetSpeed(float val) { animator.SetFloat(AnimHash.Speed_f, val); }
  public void SetJump(bool val) { animator.SetBool(AnimHash.Jump_b, val); }
  public void SetGrounded(bool val) { animator.SetBool(AnimHash.Grounded, val); }

  public void SetWeapon(AnimWeapon val) { animator.SetInteger(AnimHash.WeaponType_int, (int)val); }
  public void SetMelee(AnimMelee val) { animator.SetInteger(AnimHash.MeleeType_int, (int)val); }
  public void SetReload(bool val) { 
    animator.SetBool(AnimHash.Reload_b, val); 
    reload = val;
  }

  public void SetBodyHorizontal(float val) {  animator.SetFloat(AnimHash.Body_Horizontal_f, val); }
  public void SetBodyVertical(float val) {  animator.SetFloat(AnimHash.Body_Vertical_f, val); }
  public void SetHeadHorizontal(float val) {  animator.SetFloat(AnimHash.Head_Horizontal_f, val); }
  public void SetHeadVertical(float val) {  animator.SetFloat(AnimHash.Head_Vertical_f, val); }

  public void SetFire(bool val, bool auto) { 
    animator.SetBool(AnimHash.Shoot_b, val); 
    animator.SetBool(AnimHash.FullAuto_b, auto); 
    shoot = val;
    avtoShoot = auto;
  }

  public void ChangeWeapon() { animator.SetTrigger("Change_Weapon"); }

  public void SetDeath() { 
    // Integer Random.Range(1, 3) picks death type 1 or 2.
    animator.SetInteger(AnimHash.DeathType_int, Random.Range(1, 3)); 
    animator.SetBool(AnimHash.Death_b, true); 
    shoot = false;
    avtoShoot = false;
    reload = false;
    // Writes the cleared fire flags to the animator as well as the fields.
    SetFire(shoot, avtoShoot);
  }

  public void UpdateSkin(float speed, bool grounded, bool doJump) {
    SetSpeed(speed);
    SetGrounded(grounded);
    SetJump(doJump);
    SetFire(Shoot, AvtoShoot);
    SetReload(Reload);
  }

  public bool IsGrounded() {
    // Reads back the value SetGrounded last wrote.
    return animator.GetBool("Grounded");
  }
}
}
