/*
 * Main menu. It holds a nickname field bound to the profile and exposes its play, skip, shop and
 * settings buttons for other code to handle. It also sets localized texts and switches between
 * normal, skip and offline layouts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMain : BaseUI
    {
        [SerializeField] private InputField inputNick;

        [SerializeField] private ButtonAdvanced btnShop;
        [SerializeField] private ButtonAdvanced btnSettings;
        [SerializeField] private ButtonAdvanced btnPlay;
        [SerializeField] private ButtonAdvanced btnSkip;
        [SerializeField] private GameObject offline;

        [Header("Localization")]
        [SerializeField] private Text placeholder;
        [SerializeField] private Text btnPlayText;
        [SerializeField] private Text btnSkipText;
        [SerializeField] private Text offlineText;

        private Profile             profile;

        private Localization localization;

        public ButtonAdvanced BtnPlay { get { return btnPlay; } }
        public ButtonAdvanced BtnSkip { get { return btnSkip; } }
        public ButtonAdvanced BtnShop { get { return btnShop; } }
        public ButtonAdvanced BtnSettings { get { return btnSettings; } }

        protected override void OnSpawn()
        {
            profile = Boot.Data.Profile;

            inputNick.text = profile.nick;
            // Every edit, down to each keystroke, writes the nick back through SetNick.
            inputNick.onValueChanged.AddListener((string val) => { Boot.Data.SetNick(val); });
            localization = Boot.Localization;
           
        }

        /// <summary>
        /// Fills the placeholder, play, skip and offline texts with strings the caller has already
        /// localized.
        /// </summary>
        public void InitLocalization(string locPlaceholder, string locBtnPlay, string locBtnSkip, string locOffline)
        {
            placeholder.text = locPlaceholder;
            btnPlayText.text = locBtnPlay;
            btnSkipText.text = locBtnSkip;
            offlineText.text = locOffline;
        }

        public void SetSkip(bool val)
        {
            // Skip mode hides the nick field and the play, shop and settings buttons and shows
            // only skip; false does the reverse.
            inputNick.gameObject.SetActive(!val);
            btnPlay.gameObject.SetActive(!val);
            btnShop.gameObject.SetActive(!val);
            btnSettings.gameObject.SetActive(!val);

            btnSkip.gameObject.SetActive(val);
        }

        public void SetOffline (bool val)
        {
            // Offline mode disables the button components instead of hiding them, so the buttons
            // stay visible.
            offline.SetActive(val);

            btnShop.enabled = !val;
            btnPlay.enabled = !val;
            btnSkip.enabled = !val;
            btnSettings.enabled = !val;
        }
    }
}
