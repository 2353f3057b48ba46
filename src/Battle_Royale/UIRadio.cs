/*
 * Radio purchase confirmation dialog that only sets its header text and exposes its Yes and No
 * buttons, which UIRoot wires to the purchase attempt and back to the shop.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIRadio : BaseUI
	{
		[SerializeField]
		ButtonAdvanced btnYes;
		[SerializeField]
		ButtonAdvanced btnNo;

		[Header("Localization")]
		[SerializeField]
		Text headerText;
		[SerializeField]
		Text btnYesText;
		[SerializeField]
		Text btnNoText;

		public ButtonAdvanced BtnYes { get { return btnYes; } }
		public ButtonAdvanced BtnNo { get { return btnNo; } }

		protected override void OnSpawn()
		{
			base.OnSpawn();
		}

		public void InitLocalization(string locHeaderText)
		{
			headerText.text = locHeaderText;
		}
	}
}
