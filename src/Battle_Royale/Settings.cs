/*
 * Keeps user settings as named strings persisted in PlayerPrefs. Settings is a lazily created
 * singleton whose private constructor registers each SettingVar in a list, used for index access
 * through Count and Get and by Reset. Each SettingVar loads its stored string on construction, or
 * its default if none is stored. It parses the string on demand, and every setter writes back to
 * PlayerPrefs and raises OnChanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Battle_Royale
{
    public partial class Settings
    {
        static Settings instance;
        List<SettingVar> vars = new List<SettingVar>();

        /// <summary>
        /// Each variable must be both added to vars and assigned to its property; otherwise it is
        /// missing from Reset and indexed access, or has no named accessor.
        /// </summary>
        Settings()
        {
            SettingVar _val;

            _val = new SettingVar("ad_shows", "0");
            vars.Add(_val);
            AdShows = _val;

            _val = new SettingVar("sensitivity", "0.5");
            vars.Add(_val);
            Sensitivity = _val;

            _val = new SettingVar("controller", "1");
            vars.Add(_val);
            Controller = _val;

            _val = new SettingVar("sound_volume", "1.0");
            vars.Add(_val);
            SoundVolume = _val;

            _val = new SettingVar("music_volume", "1.0");
            vars.Add(_val);
            MusicVolume = _val;

            _val = new SettingVar("quality", "2");
            vars.Add(_val);
            Quality = _val;
        }

        public static Settings Inst
        {
            get
            {
                // The first access builds the instance, which reads every setting from
                // PlayerPrefs.
                if (instance == null) instance = new Settings();
                return instance;
            }
        }

        public int Count
        {
            get { return vars.Count; }
        }

        public SettingVar Get(int index)
        {
            return vars[index];
        }


        public SettingVar AdShows { get; private set; }
        public SettingVar Sensitivity { get; private set; }
        public SettingVar Controller { get; private set; }
        public SettingVar SoundVolume { get; private set; }
        public SettingVar MusicVolume { get; private set; }
        public SettingVar Quality { get; private set; }


        public void Reset()
        {
            // Deletes every PlayerPrefs key, not only these settings, before each variable writes
            // its default back and fires OnChanged.
            PlayerPrefs.DeleteAll();

            for (int i = 0; i < vars.Count; i++) vars[i].Reset();
        }

    }

    public class SettingVar
    {
        string def;
        string val;

        /// <summary>
        /// Starts with an empty handler so OnChanged can be invoked without a null check.
        /// </summary>
        public event VarHandler OnChanged = () => { };
        public string Name { get; private set; }


        public SettingVar(string name, string value)
        {
            Name = name;
            def = value;
            val = PlayerPrefs.GetString(Name, def);
        }

        public SettingVar(string name, bool value)
        {
            Name = name;
            def = value ? "1" : "0";
            val = PlayerPrefs.GetString(Name, def);
        }

        public SettingVar(string name, int value)
        {
            Name = name;
            def = value.ToString();
            val = PlayerPrefs.GetString(Name, def);
        }

        public SettingVar(string name, float value)
        {
            Name = name;
            // Invariant culture keeps a decimal point in the stored text, e.g. 0.5 becomes "0.5"
            // and not "0,5", so Float can parse it back.
            def = value.ToString(CultureInfo.InvariantCulture);
            val = PlayerPrefs.GetString(Name, def);
        }


        public string Str { get { return val; } }

        /// <summary>
        /// Any nonzero integer is true; text that isn't an integer gives Int 0 and so false.
        /// </summary>
        public bool Bool { get { return Int != 0; } }

        public int Int
        {
            get
            {
                int r = 0;
                // Text that isn't an integer, such as "1.0", yields 0 instead of throwing.
                if (Int32.TryParse(val, out r)) return r;
                else return 0;
            }
        }

        public float Float
        {
            get
            {
                float r = 0;
                // Parsed with invariant culture to match how SetFloat and the float constructor
                // write values; a failed parse yields 0.
                if (float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out r)) return r;
                else return 0;
            }
        }


        public void Reset()
        {
            val = def;
            PlayerPrefs.SetString(Name, val);
            OnChanged();
        }

        public void SetStr(string _val)
        {
            val = _val;
            PlayerPrefs.SetString(Name, val);
            OnChanged();
        }

        public void SetBool(bool _val)
        {
            val = _val ? "1" : "0";
            PlayerPrefs.SetString(Name, val);
            OnChanged();
        }

        public void SetInt(int _val)
        {
            val = _val.ToString();
            PlayerPrefs.SetString(Name, val);
            OnChanged();
        }

        public void SetFloat(float _val)
        {
            val = _val.ToString(CultureInfo.InvariantCulture);
            PlayerPrefs.SetString(Name, val);
            OnChanged();
        }
    }
}
