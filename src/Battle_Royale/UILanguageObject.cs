/*
 * Button for one language, set in the inspector; a click reinitializes Localization with that
 * language.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UILanguageObject : MonoBehaviour
    {
        [SerializeField] GameObject active;
        [SerializeField] SystemLanguage langCode;

        private ButtonAdvanced btn;
        private void Awake()
        {
            btn = GetComponent<ButtonAdvanced>();
            btn.OnClick += (ButtonAdvanced button) => { SwitchLanguage(); };
        }

        public void SwitchLanguage()
        {
            Boot.Localization.InitLang(langCode);
        }
    }
}
