/*
 * Serializable player stats: public max health and weapon slots, with current health and medkit
 * count private behind getters and unclamped setters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Battle_Royale
{
    [Serializable]
    public class PlayerData
    {
        public int maxHealth;
        public List<PlayerSlot> slots;

        private int health;
        public int Health { get { return health; } }
        public void SetHealth(int val) { health = val; }

        private int medKits;
        public int MedKits { get { return medKits; } }
        public void SetMedKits(int val) { medKits = val; }
    }
}
