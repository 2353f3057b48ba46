/*
 * Pause panel that shows and edits three shared settings: look sensitivity, controller style and
 * graphics quality. Awake caches the setting objects and wires the slider and buttons, then paints
 * the current values. OnEnable repaints each time the panel is shown again, so changes made
 * elsewhere appear. Each option button writes its setting and then calls UpdateState, so the check
 * icons follow the stored value rather than the click. The pause, unpause and quit buttons are
 * only exposed here for outside handlers, and SetPaused just toggles the overlay object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIPause : BaseUI
	{
		[SerializeField]
		protected ButtonAdvanced btnPause;
		[SerializeField]
		protected GameObject pauseObj;
		[SerializeField]
		protected ButtonAdvanced btnUnpause;
		[SerializeField]
		protected Slider sliderSens;
		[SerializeField]
		protected ButtonAdvanced btnNew;
		[SerializeField]
		protected ButtonAdvanced btnClassic;
		[SerializeField]
		protected Image iconNew;
		[SerializeField]
		protected Image iconClassic;
		[SerializeField]
		protected ButtonAdvanced btnLQ;
		[SerializeField]
		protected ButtonAdvanced btnMQ;
		[SerializeField]
		protected ButtonAdvanced btnHQ;
		[SerializeField]
		protected Image iconLQ;
		[SerializeField]
		protected Image iconMQ;
		[SerializeField]
		protected Image iconHQ;
		[SerializeField]
		protected ButtonAdvanced btnQuit;

		[Header("Localization")]
		[SerializeField]
		protected Text labelSensitivity;
		[SerializeField]
		protected Text labelController;
		[SerializeField]
		protected Text labelNew;
		[SerializeField]
		protected Text labelClassic;
		[SerializeField]
		protected Text labelQuality;
		[SerializeField]
		protected Text labelLow;
		[SerializeField]
		protected Text labelMed;
		[SerializeField]
		protected Text labelHigh;
		[SerializeField]
		protected Text btnQuitText;

		protected SettingVar sensitivityVar;
		protected SettingVar controllerVar;
		protected SettingVar qualityVar;

		public ButtonAdvanced BtnPause { get { return btnPause; } }
		public ButtonAdvanced BtnUnpause { get { return btnUnpause; } }
		public ButtonAdvanced BtnQuit { get { return btnQuit; } }

		/// <summary>
		/// OnInit must run before UpdateState, because UpdateState reads the three setting fields
		/// that OnInit assigns; in the reverse order the first read would hit null fields.
		/// </summary>
		private void Awake()
		{
			OnInit();
			UpdateState();
		}
		private void OnEnable()
		{
			UpdateState();
		}

		public virtual void InitLocalization(string locLabelSensitivity, string locLabelController, string locLabelNew, string locLabelClassic, string locBtnQuitText, string locLabelLow, string locLabelMed, string locLabelHigh)
		{
			labelSensitivity.text = locLabelSensitivity;
			labelController.text = locLabelController;
			labelNew.text = locLabelNew;
			labelClassic.text = locLabelClassic;
			btnQuitText.text = locBtnQuitText;
			labelLow.text = locLabelLow;
			labelMed.text = locLabelMed;
			labelHigh.text = locLabelHigh;
		}
		public virtual void OnInit()
		{
			sensitivityVar = Settings.Inst.Sensitivity;
			controllerVar = Settings.Inst.Controller;
			qualityVar = Settings.Inst.Quality;

			sliderSens.value = sensitivityVar.Float;
			// The value is clamped to 0..1 before it is stored, so a slider set up with a wider
			// range still saves a value in that range.
			sliderSens.onValueChanged.AddListener((val) => { sensitivityVar.SetFloat(Mathf.Clamp01(val)); });

			btnNew.OnClick += (ButtonAdvanced button) => { controllerVar.SetInt((int)Settings.ControllerType.Advanced); UpdateState(); };
			btnClassic.OnClick += (ButtonAdvanced button) => { controllerVar.SetInt((int)Settings.ControllerType.Classic); UpdateState(); };

			btnLQ.OnClick += (ButtonAdvanced button) => { UpdateQuality((int)Settings.QualityType.Low); };
			btnMQ.OnClick += (ButtonAdvanced button) => { UpdateQuality((int)Settings.QualityType.Medium); };
			btnHQ.OnClick += (ButtonAdvanced button) => { UpdateQuality((int)Settings.QualityType.High); };
		}
		/// <summary>
		/// The value is stored first so that UpdateState moves the check icon, and only then is the
		/// quality manager asked to apply the change.
		/// </summary>
		protected void UpdateQuality(int value)
		{
			qualityVar.SetInt(value);
			UpdateState();
			Boot.QualityManager.UpdateQuality();
		}

		public void UpdateState()
		{
			// Setting Slider.value fires onValueChanged when the value differs, which writes the
			// same value back through the listener in OnInit.
			sliderSens.value = sensitivityVar.Float;

			// Any controller value other than Classic marks the New option, so an unset or unknown
			// value shows New. The quality icons below need an exact match, so an unknown quality
			// value shows no icon at all.
			iconNew.gameObject.SetActive(controllerVar.Int != (int)Settings.ControllerType.Classic);
			iconClassic.gameObject.SetActive(controllerVar.Int == (int)Settings.ControllerType.Classic);

			iconLQ.gameObject.SetActive(qualityVar.Int == (int)Settings.QualityType.Low);
			iconMQ.gameObject.SetActive(qualityVar.Int == (int)Settings.QualityType.Medium);
			iconHQ.gameObject.SetActive(qualityVar.Int == (int)Settings.QualityType.High);
		}
		public void SetPaused(bool _paused)
		{
			pauseObj.SetActive(_paused);
		}
	}
}
