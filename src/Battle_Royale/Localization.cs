/*
 * Holds per-language string tables loaded from one tab-separated text resource and serves lookups
 * for the current language. Load must run first. It builds a LangData for each entry of languages,
 * fills their cue dictionaries from the rows, and makes the first listed language current.
 * InitLang maps a requested language to a supported one and switches to it through SetLanguage. It
 * then pushes the looked-up strings into each UI component and the saved data. Get and Has read
 * the table held in lang, so a lookup before Load dereferences null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class Localization : BaseObj
    {
        public enum PseudoLanguage
        {
            Unknown = 0,
            English = 1,
            Russian = 2,
            SpanishLAT = 3,
            SpanishUA = 4,
            PortugueseEU = 5,
            PortugueseBR = 6,
            French = 7,
            German = 8,
            Japanese = 9,
            Korean = 10,
            ChineseTW = 11,
            ChineseCN = 12
        }

        /// <summary>
        /// One language's table; index is the language's position in languages when Load built it,
        /// which GetIndex returns.
        /// </summary>
        private class LangData {
            public int index;
            public PseudoLanguage sysLang;
            public Dictionary<string,CueData> cues = new Dictionary<string, CueData>();
            
            public LangData(int index, PseudoLanguage lang) {
                this.index = index;
                this.sysLang = lang;
            }
        }

        private class CueData {
            public string key;
            public string value;

            public CueData(string _key, string _value) {
                key = _key;
                value = _value;
            }
        }

        /// <summary>
        /// Maps the platform's SystemLanguage to a PseudoLanguage; it is filled in OnSpawn, so
        /// InitLang(SystemLanguage) depends on the object having spawned.
        /// </summary>
        private Dictionary<SystemLanguage, PseudoLanguage> conformity = new Dictionary<SystemLanguage,PseudoLanguage>();
        
        /// <summary>
        /// locales and languages are paired by position: GetLocale finds a language's index in
        /// languages and returns the locale at that same index, so reordering one list without the
        /// other changes which code a language gets.
        /// </summary>
        public readonly List<string> locales = new List<string> { "en", "ru", "es-eu", "es-la", "pt-eu", "pt-br", "fr", "de", "ja", "ko", "zh-s", "zh-t" };
        /// <summary>
        /// This order also fixes the column order of the text resource: the first cell after the
        /// key fills the first entry here, the second cell the second entry, and so on.
        /// </summary>
        public readonly List<PseudoLanguage> languages = new List<PseudoLanguage> {
            PseudoLanguage.English,
            PseudoLanguage.Russian,
            PseudoLanguage.SpanishUA,
            PseudoLanguage.SpanishLAT,
            PseudoLanguage.PortugueseEU,
            PseudoLanguage.PortugueseBR,
            PseudoLanguage.French,
            PseudoLanguage.German,
            PseudoLanguage.Japanese,
            PseudoLanguage.Korean,
            PseudoLanguage.ChineseCN,
            PseudoLanguage.ChineseTW,
        };

        public List<PseudoLanguage> Languages { get { return languages; } }

        /// <summary>
        /// Placeholder prefix for Get(key, tags): the first tag replaces "%tag", the n-th tag
        /// replaces "%tag" followed by n.
        /// </summary>
        private const string TAG = "%tag";

        private Dictionary<PseudoLanguage, LangData> langs = new Dictionary<PseudoLanguage,LangData>();
        private LangData lang;

        /// <summary>
        /// Initialized with an empty delegate so SetLanguage can raise it without a null check when
        /// nothing is subscribed.
        /// </summary>
        public event EventHandler OnLanguageChanged = delegate{};

        protected override void OnSpawn ()
        {
            base.OnSpawn ();
            // Several platform languages map to a single variant, e.g. Spanish to SpanishUA and
            // Chinese to ChineseTW; Add throws if OnSpawn runs twice on the same instance.
            conformity.Add(SystemLanguage.English, PseudoLanguage.English);
            conformity.Add(SystemLanguage.Russian, PseudoLanguage.Russian);
            conformity.Add(SystemLanguage.Spanish, PseudoLanguage.SpanishUA);
            conformity.Add(SystemLanguage.Portuguese, PseudoLanguage.PortugueseEU);
            conformity.Add(SystemLanguage.French, PseudoLanguage.French);
            conformity.Add(SystemLanguage.German, PseudoLanguage.German);
            conformity.Add(SystemLanguage.Japanese, PseudoLanguage.Japanese);
            conformity.Add(SystemLanguage.Korean, PseudoLanguage.Korean);
            conformity.Add(SystemLanguage.Chinese, PseudoLanguage.ChineseTW);
        }

        public void InitLang(SystemLanguage lang) {
            // Unmapped platform languages fall back to English, which is mapped above, so the
            // lookup on the next line cannot miss.
            if (!conformity.ContainsKey(lang)) {
                lang = SystemLanguage.English;
            }
            InitLang(conformity[lang]);
        }

        public void InitLang(PseudoLanguage lang)
        {
            if (!languages.Contains(lang))
            {
                lang = PseudoLanguage.English;
            }

            // SetLanguage raises OnLanguageChanged before the UI calls below receive their
            // strings; when the language is unchanged no event fires, but the strings are still
            // pushed.
            this.SetLanguage(lang);

			Boot.Get<UIMain>().InitLocalization(Get("nickPlaceholder"), Get("play"), Get("skip"), Get("offline"));
			Boot.Get<UIShop>().InitLocalization(Get("skin"), Get("slot"), Get("cash"), Get("radio"));
			Boot.Get<UISkins>().InitLocalization(Get("buy"), Get("select"));
			Boot.Get<Game>().InitLocalization(Get("radioTextNotEnough"), Get("radioHeaderEnough"), Get("tryBuyHeaderNotEnough"), Get("tryBuyTextNotEnough"), Get("tryBuyHeader"));
			Boot.Get<UISlots>().InitLocalization(Get("slotName"));
			Boot.Get<UIMatch>().InitLocalization(Get("labelTargets"), Get("labelVictims"));
			Boot.Get<UIReady>().InitLocalization(Get("readyText"));
			Boot.Get<UIPause>().InitLocalization(Get("labelSensitivity"), Get("labelController"), Get("labelNew"), Get("labelClassic"), Get("btnQuitText"), Get("low"), Get("medium"), Get("high"));
			Boot.Get<UISettings>().InitLocalization (Get("labelSensitivity"), Get("labelController"), Get("labelNew"), Get("labelClassic"), Get("btnQuitText"), Get("low"), Get("medium"), Get("high"));
			Boot.Get<UIGameLog>().InitLocalization(Get("send"));
			Boot.Get<UIRadio>().InitLocalization(Get("radioHeaderEnough"));

			// Persists the choice and passes its position in languages to the settings UI.
			Boot.Data.SetLanguage(lang);
			Boot.Get<UISettings>().ActiveShow(languages.IndexOf(lang));
		}

		public PseudoLanguage GetLanguage() {
			return lang.sysLang;
		}

		/// <summary>
		/// Throws KeyNotFoundException for a language with no table, as before Load.
		/// </summary>
		public int GetIndex(PseudoLanguage lang) {
			return langs[lang].index;
		}

		public string GetLocale(PseudoLanguage lang) {
			// A language absent from languages gives index -1 and an ArgumentOutOfRangeException.
			return locales[languages.IndexOf(lang)];
		}

		public void SetLanguage (PseudoLanguage newLang)
		{
			// Same-language requests return without raising the event; lang must already have been
			// set by Load, or this dereference fails.
			if(lang.sysLang == newLang) {
				return;
			}

			lang = langs[newLang];
			OnLanguageChanged(this, EventArgs.Empty);
		}

		public bool Has(string key)
		{
			return lang.cues.ContainsKey(key);
		}

		public string Get(string key)
		{
			CueData cue;
			// A missing key logs an error and yields an empty string instead of throwing.
			if(lang.cues.TryGetValue(key, out cue))
			{
				return cue.value;
			}

			Debug.LogError("Localization.Get: not found value for key=" + key);

			return string.Empty;
		}

		public string Get(string key, params string[] tags)
		{
			// Unlike Get(key), a missing key throws here.
			string ret = lang.cues[key].value;
			// Tags are replaced from last to first because "%tag" is a prefix of "%tag2": with
			// tags {"A","B"}, "%tag vs %tag2" first becomes "%tag vs B", then "A vs B"; forward
			// order would turn "%tag2" into "A2".
			for(int i = tags.Length - 1; i >= 0; i--)
			{
				string tag = i == 0 ? TAG : TAG + (i + 1);
				ret = ret.Replace(tag, tags[i]);
			}

			return ret;
		}

		public void Load(string locPath, Action callback)
		{
			var file = Resources.Load<TextAsset> (locPath);

			// On a missing resource the callback still runs, and langs and lang keep whatever they
			// held before.
			if (file == null) {
				Debug.Log ("Localization Load Failed :: can't load file " + locPath);
				callback();
				return;
			}

			string data = file.text;

			Resources.UnloadAsset(file);

			// Every table is rebuilt, so a second Load discards earlier cues; the first listed
			// language becomes current without raising OnLanguageChanged.
			langs.Clear();
			int creationIndex = 0;
			foreach(PseudoLanguage lang in languages) {
				langs.Add(lang, new LangData(creationIndex, lang));
				creationIndex++;
			}
			lang = langs[languages[0]];

			string[] lines = data.Split('\n');
			string[] col;

			// Starts at 1 to skip the header row.
			for (int i = 1; i < lines.Length; i++)
			{
				// Trim strips a trailing carriage return and also trailing tabs, so empty trailing
				// cells are dropped and those languages get no entry for the key.
				col = lines[i].Trim().Split('\t');

				if(col.Length == 0) { continue; }

				string key = col[0];

				// Caps the columns at one per listed language: with 12 languages, a row of a key
				// plus 14 cells stops at j = 12. Short rows fill only the first languages. A
				// repeated key makes Add throw.
				for (int j = 1; j < Math.Min(col.Length, languages.Count + 1); j++)
				{
					string value = col[j];
					langs[languages[j-1]].cues.Add(key, new CueData(key, value));
				}
			}

			callback();
		}
    }
}
