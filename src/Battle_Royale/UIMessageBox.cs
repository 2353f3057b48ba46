/*
 * Reusable modal with two modes: a question with yes and no buttons, and a message with a close
 * button. Each Show method sets the callbacks for its mode, clears the others and shows the
 * matching buttons. Every button hides the box, takes its callback, clears all three and then
 * calls it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Battle_Royale
{
    public class UIMessageBox : BaseUI
    {
        [SerializeField] private Text               title;
        [SerializeField] private Text               message;
        [SerializeField] private ButtonAdvanced     btnYes;
        [SerializeField] private ButtonAdvanced     btnNo;
        [SerializeField] private ButtonAdvanced     btnClose;

        private Action                              yesCB;
        private Action                              noCB;
        private Action                              closeCB;

        protected override void OnSpawn()
        {
            btnYes.OnClick   += BtnYes_OnClick;
            btnNo.OnClick    += BtnNo_OnClick;
            btnClose.OnClick += BtnClose_OnClick;
            Deactivate();
        }

        public void ShowQuestion(string caption, string msg, Action yesCallback, Action noCallback)
        {
            title.text      = caption;
            message.text    = msg;
            yesCB           = yesCallback;
            noCB            = noCallback;
            // Any callbacks still pending from an open box are overwritten.
            closeCB         = null;
            
            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);
            btnClose.gameObject.SetActive(false);
            Activate();
        }

        /// <summary>
        /// The close callback is optional; with null, the close button only hides the box.
        /// </summary>
        public void ShowMessage(string caption, string msg, Action closeCallback = null)
        {
            title.text      = caption;
            message.text    = msg;
            yesCB           = null;
            noCB            = null;
            closeCB         = closeCallback;

            btnYes.gameObject.SetActive(false);
            btnNo.gameObject.SetActive(false);
            btnClose.gameObject.SetActive(true);
            Activate();
        }

        private void BtnYes_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            // The callback is saved before the fields are cleared, so it can open a new box
            // without its new callbacks being wiped.
            Action temp = yesCB;
            yesCB = null;
            noCB = null;
            closeCB = null;

            // Callbacks may be null, so the call is guarded.
            if (temp != null)
                temp();
        }
        private void BtnNo_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            Action temp = noCB;
            yesCB = null;
            noCB = null;
            closeCB = null;

            if (temp != null)
                temp();
        }
        private void BtnClose_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            Action temp = closeCB;
            yesCB = null;
            noCB = null;
            closeCB = null;

            if (temp != null)
                temp();
        }
    }
}
