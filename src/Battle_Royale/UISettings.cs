/*
 * Settings screen built on UIPause. OnSpawn caches the Localization service and wires twelve
 * language buttons to SwitchLanguage. OnInit binds the sensitivity slider and the controller and
 * quality buttons to the Settings.Inst variables, and InitLocalization fills the labels.
 * ActiveShow switches which of the panels in active is visible.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class UISettings : UIPause
    {
        [SerializeField] private ButtonAdvanced btnEn;
        [SerializeField] private ButtonAdvanced btnRu;
        [SerializeField] private ButtonAdvanced btnSp;
        [SerializeField] private ButtonAdvanced btnSpLat;
        [SerializeField] private ButtonAdvanced btnPt;
        [SerializeField] private ButtonAdvanced btnPtBr;
        [SerializeField] private ButtonAdvanced btnFr;
        [SerializeField] private ButtonAdvanced btnDe;
        [SerializeField] private ButtonAdvanced btnJa;
        [SerializeField] private ButtonAdvanced btnKr;
        [SerializeField] private ButtonAdvanced btnCn;
        [SerializeField] private ButtonAdvanced btnCnt;

        /// <summary>
        /// Panels toggled by ActiveShow; at most one of them is left active, the one at the passed
        /// index.
        /// </summary>
        [SerializeField] private List<GameObject> active;

        /// <summary>
        /// Cached from Boot.Localization in OnSpawn, so SwitchLanguage works only after OnSpawn has
        /// run.
        /// </summary>
        Localization localization;
        protected override void OnSpawn()
        {
            base.OnSpawn();

            localization = Boot.Localization;

            // Each lambda ignores the clicked button and passes its own fixed language value to
            // SwitchLanguage.
            btnEn.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.English); };
            btnRu.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.Russian); };
            btnSp.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.SpanishUA); };
            btnSpLat.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.SpanishLAT); };
            btnPt.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.PortugueseEU); };
            btnPtBr.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.PortugueseBR); };
            btnFr.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.French); };
            btnDe.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.German); };
            btnJa.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.Japanese); };
            btnKr.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.Korean); };
            btnCn.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.ChineseCN); };
            btnCnt.OnClick += (ButtonAdvanced button) => { SwitchLanguage(Localization.PseudoLanguage.ChineseTW); };
        }


        public override void OnInit()
        {
            // Caches the three setting variables, so the handlers below read and write them
            // directly instead of going through Settings.Inst each time.
            sensitivityVar = Settings.Inst.Sensitivity;
            controllerVar = Settings.Inst.Controller;
            qualityVar = Settings.Inst.Quality;

            // The slider starts at the stored value. The listener is added afterwards, so this
            // initial assignment does not write back through it.
            sliderSens.value = sensitivityVar.Float;
            sliderSens.onValueChanged.AddListener((float val) => {

                // Values outside 0..1 are clamped before they are stored, e.g. 1.3 is saved as 1
                // and -0.2 as 0.
                sensitivityVar.SetFloat(Mathf.Clamp01(val));

            });
            
            // The controller type is stored as its int value, and UpdateState then runs so the
            // view follows the new choice.
            btnNew.OnClick += (ButtonAdvanced button) => {
                controllerVar.SetInt((int)Settings.ControllerType.Advanced);
                UpdateState();
            };
            btnClassic.OnClick += (ButtonAdvanced button) => {
                controllerVar.SetInt((int)Settings.ControllerType.Classic);
                UpdateState();
            };

            // Each quality button passes its enum's int value to UpdateQuality.
            btnLQ.OnClick += (ButtonAdvanced button) =>
            {
                UpdateQuality((int)Settings.QualityType.Low);
            };

            btnMQ.OnClick += (ButtonAdvanced button) =>
            {
                UpdateQuality((int)Settings.QualityType.Medium);
            };

            btnHQ.OnClick += (ButtonAdvanced button) =>
            {
                UpdateQuality((int)Settings.QualityType.High);
            };
        }


        /// <summary>
        /// Overrides the base labels. locBtnQuitText is accepted but not applied here.
        /// </summary>
        public override void InitLocalization(string locLabelSensitivity, string locLabelController, string locLabelNew, string locLabelClassic, string locBtnQuitText, string locLabelLow, string locLabelMed, string locLabelHigh)
        {
            labelSensitivity.text = locLabelSensitivity;
            labelController.text = locLabelController;

            labelNew.text = locLabelNew;
            labelClassic.text = locLabelClassic;

            labelLow.text = locLabelLow;
            labelMed.text = locLabelMed;
            labelHigh.text = locLabelHigh;
        }

        public void SwitchLanguage(Localization.PseudoLanguage langCode)
        {
            // Passes the chosen language to the Localization instance cached in OnSpawn.
            localization.InitLang(langCode);
        }

        /// <summary>
        /// Shows the entry at index and hides all the others. An index outside 0..Count-1, e.g. -1
        /// or active.Count, hides every entry.
        /// </summary>
        public void ActiveShow(int index)
        {
            for (int i = 0; i < active.Count; i++)
            {
                if (i == index)
                {
                    active[i].SetActive(true);
                }
                else
                {
                    active[i].SetActive(false);
                }
            }
        }
    }
}
