/*
 * Ready prompt that stays hidden until Show supplies a callback. When the button is clicked, it
 * hides itself and runs that callback once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIReady : BaseUI
	{
		[SerializeField]
		private Transform container;
		[SerializeField]
		private ButtonAdvanced btnReady;

		[Header("Localization")]
		[SerializeField]
		private Text readyText;

		private System.Action callback;

		protected override void OnSpawn()
		{
			btnReady.OnClick += BtnReady_OnClick;

			container.gameObject.SetActive(false);
			Activate();
		}
		public void InitLocalization(string locReadyText)
		{
			readyText.text = locReadyText;
		}
		public void Show(System.Action ready)
		{
			callback = ready;
			container.gameObject.SetActive(true);
		}

		private void BtnReady_OnClick(ButtonAdvanced button)
		{
			container.gameObject.SetActive(false);

			// The field is cleared before the call, so a repeat click does nothing, and a callback
			// that calls Show again keeps its new callback.
			var act = callback;
			callback = null;

			if (act != null)
				act();
		}
	}
}
