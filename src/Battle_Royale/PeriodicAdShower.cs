/*
 * Counts menu loads in a saved setting and shows a non-skippable ad once the count reaches period.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace Battle_Royale
{
	public class PeriodicAdShower : BaseObj {
		[SerializeField]
		private int period = 5;

		private SettingVar adShows;

		protected override void OnSpawn() {
			adShows = Settings.Inst.AdShows;
        }

		public void CheckShow() {
			adShows.SetInt(adShows.Int + 1);
			if(adShows.Int >= period) {
				Boot.Get<Ads>().ShowNoSkip(() => {
					// The reset happens in the ad's callback, so until it runs, each check at or
					// above period requests another ad.
					adShows.SetInt(0);
				});
			}
		}
    }
}
