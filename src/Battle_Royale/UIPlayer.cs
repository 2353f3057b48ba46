/*
 * In-match player panel with a health bar, a medkit counter and a medkit button that starts a
 * countdown once a heal goes through. The countdown coroutine disables the button and ticks once
 * per second, and Init cancels it and resets the panel for a new match.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Battle_Royale
{
	public class UIPlayer : BaseUI
	{
		[SerializeField]
		private Image imageHealth;
		[SerializeField]
		private ButtonAdvanced btnMedkit;
		[SerializeField]
		private Text textMedkits;
		[SerializeField]
		private Text textTimeCDMedkits;
		[SerializeField]
		private int timeCDMedkits;
		private bool cdMedkits = false;
		private StringFast str = new StringFast(32);

		public ButtonAdvanced BtnMedkit { get { return btnMedkit; } }

		protected override void OnSpawn()
		{
			SetMedkits(0);
			SetHealth(1);
			btnMedkit.OnDown += (ButtonAdvanced b) => { UseMedKit(); };
		}

		public void Init()
		{
			// Stopping by name works because UseMedKit starts TimeProc by the same string name.
			StopCoroutine("TimeProc");
			cdMedkits = false;
			textTimeCDMedkits.gameObject.SetActive(false);
			btnMedkit.enabled = true;
			SetMedkits(0);
        }
		public void SetMedkits(int val)
		{
			textMedkits.text = str.S(val).ToString();
		}
		public void SetHealth(float val)
		{
			imageHealth.fillAmount = Mathf.Clamp01(val);
		}

		private void UseMedKit()
		{
			// The cooldown starts only when Heal invokes this callback.
			Boot.NetGame.SelfPlayer.Character.Heal(() => { StartCoroutine("TimeProc"); });
        }
		/// <summary>
		/// With timeCDMedkits = 3 the label reads 3, then 2, then 1; at 0 it hides and the button
		/// is re-enabled about three seconds after the start. A value of 0 or less ends after the
		/// first one-second wait.
		/// </summary>
		private IEnumerator TimeProc()
		{
			int time = timeCDMedkits;
			textTimeCDMedkits.text = str.S(time).ToString();
			textTimeCDMedkits.gameObject.SetActive(true);
			cdMedkits = true;
			btnMedkit.enabled = false;

			while (cdMedkits == true)
			{
				yield return new WaitForSeconds(1);
				time--;

				if (time <= 0)
				{
					cdMedkits = false;
					textTimeCDMedkits.gameObject.SetActive(false);
					btnMedkit.enabled = true;
				}

				textTimeCDMedkits.text = time.ToString();
            }
        }
	}
}
