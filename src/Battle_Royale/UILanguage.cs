/*
 * Language menu whose English and Russian buttons reinitialize Localization. ActiveShow turns on
 * one object from a list and turns off the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UILanguage : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnEn;
        [SerializeField] private ButtonAdvanced btnRu;
        [SerializeField] private List<GameObject> active;

        private Localization localization;

        protected override void OnSpawn()
        {
            base.OnSpawn();

            localization = Boot.Localization;

            btnEn.OnClick += (ButtonAdvanced button) =>SwitchLanguage(SystemLanguage.English);
            btnRu.OnClick += (ButtonAdvanced button) => SwitchLanguage(SystemLanguage.Russian);
        }

        public void SwitchLanguage(SystemLanguage langCode)
        {
            localization.InitLang(langCode);
        }

        public void ActiveShow(int index)
        {
            // With 3 entries and index 1, only active[1] is on; an index outside the list turns
            // all of them off.
            for (int i = 0; i < active.Count; i++)
            {
                if (i == index)
                    active[i].SetActive(true);
                else
                    active[i].SetActive(false);
            }
        }
    }
}
