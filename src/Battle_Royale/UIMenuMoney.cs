/*
 * Shows the profile's money and refreshes it on each money change. The ads button plays a rewarded
 * ad; when the ad completes, it credits the configured amount and shows the free-cash message, and
 * otherwise nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMenuMoney : BaseUI
    {
        [SerializeField] private Text textMoney;
        [SerializeField] private ButtonAdvanced adsButton;

        protected override void OnSpawn()
        {
            UpdateMoney();
            Boot.Data.OnMoneyChanged += UpdateMoney;
            adsButton.OnClick += OnRewardedAdButtonClick;
        }

        StringFast str = new StringFast(32);

        private void UpdateMoney()
        {
            // Money is cast to int and formatted through the reused StringFast buffer.
            textMoney.text  = str.S((int)Boot.Data.Profile.money).ToString();
        }

        private void OnRewardedAdButtonClick(ButtonAdvanced btn)
        {
            Boot.Get<Ads>().ShowRewarded(()=> {
                //receive money
                int val = Boot.Data.Game.adRewardMoney;
                // Money is credited only in the success callback; the failure callback grants
                // nothing.
                Boot.Data.AddMoney(val);

                //show message
                Boot.UIRoot.MessageFreeCash.ShowMessage(val);
            }, ()=> {
               //dont receive
            });
        }
    }
}
