/*
 * Plays every child particle system and audio source each time the effect spawns, and despawns
 * itself after lifeTime seconds. Despawning stops the particles, clearing the ones already
 * emitted, and stops the audio.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale {

// attached to ... FireEffect
public class BaseEffect : BaseObj {
  public override int PreSpawn { get { return 16; } }

  bool inited;
  [SerializeField]
  float lifeTime = 5f;
  List<ParticleSystem> particles = new List<ParticleSystem>();
  List<AudioSource> audios = new List<AudioSource>();

  protected override void OnSpawn() {
    // Children are collected only on the first spawn, and the same lists are reused on later
    // spawns.
    if (!inited) {
      GetComponentsInChildren(particles);
      GetComponentsInChildren(audios);
      inited = true;
    }
    for (int i = 0; i < particles.Count; i++) { particles[i].Play(true); }
    for (int i = 0; i < audios.Count; i++) { audios[i].Play(); }
    // With a lifeTime of zero or less, the effect stays until something else despawns it.
    if (lifeTime > 0f) {
      Boot.WaitTime(lifeTime, () => Despawn());
    }
  }
  protected override void OnDespawn() {
    for (int i = 0; i < particles.Count; i++) { particles[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear); }
    for (int i = 0; i < audios.Count; i++) { audios[i].Stop(); }
  }
}
}
