/*
 * Back-button panel that exposes its button for other code to subscribe to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMenuBack : BaseUI
    {
        [SerializeField] private ButtonAdvanced   btnBack;

        public ButtonAdvanced BtnBack { get { return btnBack; } }

        private void Awake()
        {
           
        }
    }
}
