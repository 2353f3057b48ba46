/*
 * Keeps the player profile in memory, alongside its serializable ProfileData form used for saving.
 * ToProfile copies fields in from loaded data, and ToProfileData copies them out. Skins and slots
 * are unlocks: an empty skin list is started with the game's default skin, and slot checks also
 * accept the game's default slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using static Battle_Royale.Localization;

namespace Battle_Royale
{
	[Serializable]
    public class Profile : SaveController
    {
        public Guid guid;
        public string nick;
        public string skin;
        public ObscuredInt money;
		public List<string> skins;
		public List<int> slots;

        public ObscuredInt radios;

        public PseudoLanguage lang;

        /// <summary>
        /// Reused on each ToProfileData call, so every returned ProfileData is this same object,
        /// and its lists are the profile's own list references.
        /// </summary>
        private ProfileData data = new ProfileData();

		public void AddSkin(string skin)
		{
            if (skins == null || skins.Count == 0)
            {
                this.skins = new List<string>() { Boot.Data.Game.defaultSkin };
            }
			skins.Add(skin);
		}

		public bool HasSkin(string skin)
		{
            if (skins == null || skins.Count == 0)
            {
                this.skins = new List<string>() { Boot.Data.Game.defaultSkin };
            }
			return skins != null && skins.Contains(skin);
		}

		public void AddSlot (int slot)
		{
			// An empty slot list is seeded with the default slots before the new one is added,
			// whereas HasSlot leaves it empty and checks the defaults separately.
			if (slots == null || slots.Count == 0) {
				slots = new List<int> ();
				slots.AddRange(Boot.Data.Game.defaultSlots);
			}
			slots.Add (slot);
		}

		public bool HasSlot(int slot)
		{
			if (slots == null) {
				slots = new List<int> ();
			}
			return slots.Contains (slot) || Boot.Data.Game.defaultSlots.Contains (slot);
		}

		public bool LackSlot (int slot)
		{
			return !HasSlot (slot);
		}

		public ProfileData ToProfileData()
		{
			data.guid = guid;
			data.nick = nick;
			data.skin = skin;
			data.money = money;
			data.skins = skins;
			data.slots = slots;
			data.radios = radios;
			data.lang = lang;

			return data;
		}

		public Profile ToProfile(ProfileData data)
		{
			guid = data.guid;
			nick = data.nick;
			skin = data.skin;
			money = data.money;
			skins = data.skins;
			slots = data.slots;
			radios = data.radios;
			lang = data.lang;

			return this;
		}
    }

	[Serializable]
	public class ProfileData
	{
		public Guid guid;
		public string nick;
		public string skin;
		public int money;
		public List<string> skins;
		public List<int> slots;

		public int radios;

		public PseudoLanguage lang;
	}
}
