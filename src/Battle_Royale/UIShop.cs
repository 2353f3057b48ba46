/*
 * Shop menu panel that exposes its four buttons so other code can attach handlers, and sets their
 * localized captions. It keeps a label in sync with the profile's radio count by subscribing to
 * Boot.Data.OnRadiosChanged on spawn.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIShop : BaseUI
	{
        [SerializeField] private ButtonAdvanced btnSkins;
        [SerializeField] private ButtonAdvanced btnSlots;
        [SerializeField] private ButtonAdvanced btnCashShop;
        [SerializeField] private ButtonAdvanced btnBuyRadio;
        [SerializeField] private Text textRadios;

        [Header("Localization")]
        [SerializeField] private Text btnSkinsText;
        [SerializeField] private Text btnSlotsText;
        [SerializeField] private Text btnCashShopText;
        [SerializeField] private Text btnBuyRadioText;

        /// <summary>
        /// Read-only accessors. The panel itself attaches no click handlers, so callers decide what
        /// each button does.
        /// </summary>
        public ButtonAdvanced BtnSkins { get { return btnSkins; } }
        public ButtonAdvanced BtnSlots { get { return btnSlots; } }
        public ButtonAdvanced BtnCashShop { get { return btnCashShop; } }
        public ButtonAdvanced BtnBuyRadio { get { return btnBuyRadio; } }

        protected override void OnSpawn()
        {
            base.OnSpawn();

            // Subscribes and then refreshes once, so the label shows the current count immediately
            // and updates on every later change.
            Boot.Data.OnRadiosChanged += UpdateRadios;
            UpdateRadios();
        }

        public void InitLocalization(string locBtnSkins, string locBtnSlots, string locBtnCashShop, string locBtnRadio)
        {
            btnSkinsText.text = locBtnSkins;
            btnSlotsText.text = locBtnSlots;
            btnCashShopText.text = locBtnCashShop;
            btnBuyRadioText.text = locBtnRadio;
        }

        private void UpdateRadios()
        {
            textRadios.text = Boot.Data.Profile.radios.ToString();
        }
    }
}
