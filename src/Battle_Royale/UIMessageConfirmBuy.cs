/*
 * Yes/no purchase prompt. ShowQuestion fills the caption and price, stores both callbacks and
 * shows the panel. Whichever button is pressed hides the panel, clears both callbacks and then
 * runs only its own callback, so each question is answered at most once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageConfirmBuy : BaseUI
    {
        [SerializeField] private Text title;
        [SerializeField] private Text priceText;
        [SerializeField] private ButtonAdvanced btnYes;
        [SerializeField] private ButtonAdvanced btnNo;

        Action yesCB;
        Action noCB;

        protected override void OnSpawn()
        {
            btnYes.OnClick += BtnYes_OnClick;
            btnNo.OnClick += BtnNo_OnClick;

            Deactivate();
        }

        public void ShowQuestion(string caption, int price, Action yesCallback, Action noCallback = null)
        {
            title.text = caption;
            priceText.text = price.ToString();
            yesCB = yesCallback;
            noCB = noCallback;

            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);

            Activate();
        }

        private void BtnYes_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            // Both callbacks are cleared before invoking, so a callback may open a new question
            // without losing the new callbacks, and the old answer cannot fire a second time.
            Action cb = yesCB;

            yesCB = null;
            noCB = null;

            cb?.Invoke();
        }

        private void BtnNo_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            Action cb = noCB;

            yesCB = null;
            noCB = null;

            cb?.Invoke();
        }
    }
}
