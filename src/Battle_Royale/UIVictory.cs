/*
 * Victory panel. Show displays the reward and the ad multiplier, enables the double button, and
 * starts a three-second window during which the under button is ignored. The double button plays a
 * rewarded ad, adds only the extra money on success, and then swaps to the leave button. Under or
 * leave hides the panel and calls LeaveGame only while the UI root is in the Game state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIVictory : BaseUI
    {
        [SerializeField]
        private Transform container;
        [SerializeField]
        private Text textReward;
        [SerializeField]
        private Text textMulti;

        [SerializeField]
        private ButtonAdvanced btnUnder;
        [SerializeField]
        private ButtonAdvanced btnDouble;
        [SerializeField]
        private ButtonAdvanced btnLeave;

        private int currentReward;
        /// <summary>
        /// False for three seconds after each Show; CountCloseFreeze sets it.
        /// </summary>
        private bool canClose;

        protected override void OnSpawn()
        {
            container.gameObject.SetActive(false);

            btnUnder.OnClick += BtnUnder_OnClick;
            btnDouble.OnClick += BtnDouble_OnClick;
            btnLeave.OnClick += BtnLeave_OnClick;
            
        }

        private void BtnUnder_OnClick(ButtonAdvanced button)
        {         
            if (canClose == false)
            {
                return;
            }

            container.gameObject.SetActive(false);
            Debug.Log(Boot.UIRoot.GetMainState + " BtnUnder_OnClick");
            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
            {
                Boot.UIRoot.LeaveGame();
            }
        }

        /// <summary>
        /// Leave is not gated by canClose; its button is shown only after a successful doubling.
        /// </summary>
        private void BtnLeave_OnClick(ButtonAdvanced button)
        {
            container.gameObject.SetActive(false);

            Debug.Log(Boot.UIRoot.GetMainState);
            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
            {
                Boot.UIRoot.LeaveGame();
            }
        }

        public void Show(int reward)
        {
            container.gameObject.SetActive(true);
            currentReward = reward;

            textReward.text = currentReward.ToString();
            textMulti.text = "x" + Boot.Data.Game.adRewardMultiplier;
            btnDouble.gameObject.SetActive(true);
            btnLeave.gameObject.SetActive(false);

            // Each Show starts a new freeze. An earlier freeze that is still running can set
            // canClose to true before the new one's three seconds end.
            StartCoroutine("CountCloseFreeze");
        }

        private void BtnDouble_OnClick(ButtonAdvanced button)
        {
            Boot.Get<Ads>().ShowRewarded(() => {
                // Adds only the difference: reward 100 with multiplier 3 shows 300 and adds 200.
                int reward = currentReward * Boot.Data.Game.adRewardMultiplier;
                Boot.Data.AddMoney(reward - currentReward);
                textReward.text = reward.ToString();
                btnDouble.gameObject.SetActive(false);
                btnLeave.gameObject.SetActive(true);
            }, () => { });
        }

        private IEnumerator CountCloseFreeze()
        {
            canClose = false;

            yield return new WaitForSeconds(3);

            canClose = true;
        }
    }
}
