/*
 * Holds a character's movement and weapon clips and plays them as one-shots on two sources.
 * Footsteps use the AudioSource on this object. Shot, reload, switch, no-ammo, jump and landing
 * sounds use the source on the child "WeaponAudioSources". Awake finds both sources, Init supplies
 * the movement clips, and InitWeapon replaces the weapon clips whenever the held weapon changes.
 * Each Play method first stores its clip as the source's current clip, then plays that clip as a
 * one-shot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale {

// Attached To Skin
public class CharAudio : MonoBehaviour {
    // step1234567, jump,
    // character ground, shot, flash, reloadSound
    AudioSource weaponAudioSource;
    
    AudioSource audioSource;
    List<AudioClip> stepSounds;
    AudioClip jumpSound;
    AudioClip groundSound;
    AudioClip shotSound;
    AudioClip reloadSound;
    AudioClip switchSound;
    AudioClip noAmmoSound;
    
    public void SetStepSounds(List<AudioClip> val) { stepSounds = val; }
    public void SetJumpSound(AudioClip val) { jumpSound = val; }
    public void SetGroundSound(AudioClip val) { groundSound = val; }
    public void SetShotSound(AudioClip val) { shotSound = val; }
    public void SetReloadSound(AudioClip val) { reloadSound = val; }
    public void SetSwitchSound(AudioClip val) { switchSound = val; }
    public void SetNoAmmoSound(AudioClip val) { noAmmoSound = val; }
    private void Awake() {
      audioSource = GetComponent<AudioSource>();
      // Requires a child named "WeaponAudioSources" that carries an AudioSource.
      weaponAudioSource = transform.Find("WeaponAudioSources").GetComponent<AudioSource>();
    }
    
    
    public void Init(List<AudioClip> charStepSound, AudioClip charJumpSound, AudioClip charGroundSound) {
      SetStepSounds(charStepSound);
      SetJumpSound(charJumpSound);
      SetGroundSound(charGroundSound);
    }
    
    public void InitWeapon(AudioClip charShotSound, AudioClip charReloadSound, AudioClip charSwitchSound, AudioClip charNoAmmoSound) {
      SetShotSound(charShotSound);
      SetReloadSound(charReloadSound);
      SetSwitchSound(charSwitchSound);
      SetNoAmmoSound(charNoAmmoSound);
    }
    
    public void PlayFootStepAudio() {
      // Footsteps stay silent until Init has supplied a step list.
      if (stepSounds == null) { return; }
      // Integer Random.Range excludes its upper bound, so with 7 clips the index is 0 to 6.
      var index = Random.Range(0, stepSounds.Count);
      audioSource.clip = stepSounds[index];
      // PlayOneShot lets consecutive steps overlap instead of cutting each other off.
      audioSource.PlayOneShot(audioSource.clip);
    }
    
    public void PlayShotAudio() {
      weaponAudioSource.clip = shotSound;
      weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
    }
    
    public void PlayReloadAudio() {
      weaponAudioSource.clip = reloadSound;
      weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
    }
    
    public void PlayNoAmmoAudio() {
      weaponAudioSource.clip = noAmmoSound;
      weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
    }

    public void PlaySwitchWeaponAudio() {
      weaponAudioSource.clip = switchSound;
      weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
    }

    /// <summary>
    /// Jump and landing sounds go through the weapon source, not the footstep source.
    /// </summary>
    public void PlayJumpAudio() {
      weaponAudioSource.clip = jumpSound;
      weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
    }

    public void PlayGroundAudio() {
      weaponAudioSource.clip = groundSound;
      weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
    }
  }
}
