/*
 * Popup that shows an amount of money and runs an optional callback once when its close button is
 * pressed. It hides itself on spawn and only appears after ShowMessage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIFreeCashMessage : BaseUI
    {
        [SerializeField] private Text title;
        [SerializeField] private Text moneyText;
        [SerializeField] private ButtonAdvanced btnClose;

        Action closeCB;

        protected override void OnSpawn()
        {
            btnClose.OnClick += BtnClose_OnClick;

            Deactivate();
        }

        public void ShowMessage(int money, Action closeCallback = null)
        {
            moneyText.text = money.ToString();
            closeCB = closeCallback;
            Activate();
        }

        private void BtnClose_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            // The callback is cleared before it is invoked, so the callback can call ShowMessage
            // again without its new callback being wiped.
            Action cb = closeCB;
            closeCB = null;
            cb?.Invoke();
        }
    }
}
