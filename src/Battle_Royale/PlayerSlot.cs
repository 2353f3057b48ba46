/*
 * Serializable weapon slot with its type, weapon name, capped reserve ammo, clip and active flag;
 * a null or empty weapon name means no weapon.
 */
using System;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Battle_Royale
{
    [Serializable]
    public class PlayerSlot
    {
        public string name;
        public bool locked;
        public SlotType type;
        public string weapon;
        public int ammo;
        public int ammoMax = 999;
        private int clip;
        private bool active;

        public bool Locked { get { return locked; } }
        public bool Unlocked { get { return !locked; } }

        public bool LackWeapon { get { return string.IsNullOrEmpty(weapon); } }
        public bool HasWeapon { get { return !LackWeapon; } }

        public int Ammo { get { return ammo; } }
        public void SetAmmo(int val) { ammo = val; }
        /// <summary>
        /// Adds ammo, clamps at ammoMax and returns the overflow: ammo 990 plus 20 with the default
        /// cap of 999 leaves 999 and returns 11.
        /// </summary>
        public int AddAmmo(int val) { ammo += val;
            int rest = 0;
            if (ammo > ammoMax) { rest = ammo - ammoMax; ammo = ammoMax;}
            return rest;
        }

        public int Clip {get { return clip; } }
        public void SetClip(int val) { clip = val; }

        public bool Active { get { return active; } }
        public void SetActive(bool val) { active = val; }
    }
}
