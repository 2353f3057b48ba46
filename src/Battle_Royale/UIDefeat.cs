/*
 * Defeat screen. It shows who killed the player, their place and their reward, and offers a
 * rewarded ad that multiplies the reward. Show opens the container and starts a three-second
 * freeze, and the under button leaves the game only after the freeze ends. The leave button is
 * hidden until the ad reward has been granted and then leaves at once. The ad pays only the amount
 * above the shown reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIDefeat : BaseUI
    {
        [SerializeField] private Transform container;
        [SerializeField] private Text       textTitle;
        [SerializeField] private Text       textPlace;
        [SerializeField] private Text       textReward;
        [SerializeField] private Text       textMulti;
        [SerializeField] private ButtonAdvanced btnUnder;
        [SerializeField] private ButtonAdvanced btnDouble;
        [SerializeField] private ButtonAdvanced btnLeave;

        /// <summary>
        /// Reward passed to Show; the ad callback multiplies it.
        /// </summary>
        private int         currentReward;
        /// <summary>
        /// False for three seconds after Show, which blocks the under button from leaving.
        /// </summary>
        private bool        canClose;

        protected override void OnSpawn()
        {
            container.gameObject.SetActive(false);
            btnUnder.OnClick  += BtnUnder_OnClick;
            btnDouble.OnClick += BtnDouble_OnClick;
            btnLeave.OnClick  += BtnLeave_OnClick;
        }

        private void BtnUnder_OnClick(ButtonAdvanced button)
        {
            if (!canClose)
                return;
            container.gameObject.SetActive(false);
            Boot.UIRoot.LeaveGame();
        }
        private void BtnLeave_OnClick (ButtonAdvanced button)
        {
            container.gameObject.SetActive(false);
            Boot.UIRoot.LeaveGame();
        }

        public void Show(string killer, int place, int reward)
        {
            container.gameObject.SetActive(true);
            currentReward = reward;

            // A null or empty killer gives the generic death title; otherwise the killer's name is
            // inserted.
            textTitle.text      = string.IsNullOrEmpty(killer) ? "YOU ARE DEAD!" : string.Format("PLAYER {0} KILLED YOU!", killer);
            textPlace.text      = "#" + place;
            textReward.text     = currentReward.ToString();
            textMulti.text      = "x" + Boot.Data.Game.adRewardMultiplier;

            btnDouble.gameObject.SetActive(true);
            btnLeave.gameObject.SetActive(false);

            // Starts the freeze coroutine by name; canClose is false until it finishes.
            StartCoroutine("CountCloseFreeze");
        }
        private void BtnDouble_OnClick(ButtonAdvanced button)
        {
            Boot.Get<Ads>().ShowRewarded(()=>
            {
                // Example: a reward of 50 with multiplier 2 gives val 100, so AddMoney(50) credits
                // the difference and the text shows 100.
                int val               = currentReward * Boot.Data.Game.adRewardMultiplier;
                Boot.Data.AddMoney(val - currentReward);
                textReward.text     = val.ToString();
                // Swaps the double button for leave, so the ad reward can be claimed only once per
                // Show.
                btnDouble.gameObject.SetActive(false);
                btnLeave.gameObject.SetActive(true);
            },
            ()=> {
                //must finish wathing ad for money
            });
        }

        /// <summary>
        /// Resets canClose to false and sets it to true after three seconds of scaled time.
        /// </summary>
        private IEnumerator CountCloseFreeze()
        {
            canClose = false;
            yield return new WaitForSeconds(3.0f);
            canClose = true;
        }
    }
}
