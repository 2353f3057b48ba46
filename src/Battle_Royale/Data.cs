/*
 * Builds the game's data at startup and owns the player profile. Init creates the weapons data,
 * then game data from it, then loads the profile from its save file or makes a new one from the
 * game's start profile with a fresh Guid. Init wires the profile's save request to write through
 * the SaveMaster. After that, each setter here changes a field, requests a save, and for nick,
 * money and radios raises its event. Init must run before any setter, since they all read Profile.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using static Battle_Royale.Localization;

namespace Battle_Royale
{
    public class Data : BaseObj
    {
		private bool inited;

        private SaveMaster saveMaster;

        public event ProfileHandler OnNickChanged = delegate { };
		public event ProfileHandler OnMoneyChanged = delegate { };
		public event ProfileHandler OnRadiosChanged = delegate { };

		public WeaponsData Weapons { get; private set; }
        public GameData Game { get; private set; }
        public Profile Profile { get; private set; }

        public void Init()
        {
            Weapons = Boot.Create<WeaponsData>();
            Weapons.Init();

            Game = Boot.Create<GameData>();
            Game.Init(Weapons);

			saveMaster = new SaveMaster();
			saveMaster.Init(typeof(ProfileData),SaveFormat.Binary);

            var data = saveMaster.Load(Constants.ProfileFilename) as ProfileData;
            Profile = new Profile();

            if (data != null)
            {
                Profile = Profile.ToProfile(data);

                Debug.Log("Profile Loaded");
            }
            else
            {
                Debug.Log("Creating New Profile");

                Profile = Profile.ToProfile(Game.startProfile.Clone());
                Profile.guid = Guid.NewGuid();
            }

			// The listener captures saveMaster and the current Profile, so every later SaveRequest
			// writes that profile to the same file.
			Profile.SetSaveRequestedListener(()=> {
                saveMaster.Save(Constants.ProfileFilename, Profile.ToProfileData());
			});

			// Saves right away, so a newly created profile reaches the save file on first run.
			Profile.SaveRequest();

			inited = true;
        }

        public void SetNick(string val)
        {
            Profile.nick = val;
			Profile.SaveRequest();
			OnNickChanged();
		}

		public void SetSkin(string val)
		{
			Profile.skin = val;
			Profile.SaveRequest();
		}

		public void SetLanguage(PseudoLanguage val)
		{
			Profile.lang = val;
			Profile.SaveRequest();
		}

		public void SetMoney(int val)
		{
			Profile.money = val;
			Profile.SaveRequest();
			OnMoneyChanged ();
		}

		public void AddMoney(int val)
		{
			SetMoney((int)Profile.money + val);
		}

		public void SubMoney(int val)
		{
			// Clamps at zero: money 30 minus 50 sets 0, not -20.
			SetMoney(Mathf.Max(0, (int) Profile.money - val));
		}

		public void SetRadios(int val)
		{
			Profile.radios = val;
			Profile.SaveRequest();
			OnRadiosChanged ();
		}
    }
}
