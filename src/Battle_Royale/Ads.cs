/*
 * Plays Unity Ads video placements and reports back through the caller's callbacks. ShowNoSkip
 * plays the "video" placement and hands control straight back. ShowRewarded plays "rewardedVideo"
 * and keeps the caller's complete and cancel callbacks in fields until HandleShowResult receives
 * the result. Only one pending pair is held, so a second rewarded request before the first result
 * replaces it.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;


namespace Battle_Royale
{
    public class Ads : BaseObj
    {

        #region FIELDS

        private Action completeCB;
        private Action cancelCB;

        #endregion

        #region FUNCTIONS

        protected override void OnSpawn()
        {

        }

        public void ShowNoSkip(Action callback)
        {
            Debug.Log("!!!!!!! ShowNoSkip");

            if (Advertisement.IsReady("video") == false)
            {
                Debug.Log("!!!!!!! Not Ready");

                callback();
                return;
            }

            Debug.Log("!!!!!!! Showing");

            Advertisement.Show("video");
            // The callback runs in both branches, right after Show is requested rather than when
            // the ad closes.
            callback();
        }

        public void ShowRewarded(Action complete, Action cancel)
        {
            Debug.Log("!!!!!!! ShowRewarded");

            if (Advertisement.IsReady("rewardedVideo") == false)
            {
                Debug.Log("!!!!!!! Not Ready");

                cancel();
                return;
            }

            completeCB = complete;
            cancelCB = cancel;

            Debug.Log("!!!!!!! Showing");

            var options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };

            Advertisement.Show("rewardedVideo", options);
        }

        #endregion

        #region CALLBACKS

        private void HandleShowResult(ShowResult result)
        {
            // The callbacks are copied to locals and the fields cleared before either runs, so a
            // callback that starts another rewarded ad keeps its new pair.
            var complete = completeCB;
            var cancel = cancelCB;

            completeCB = null;
            cancelCB = null;

            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("The ad was successfully shown.");
                    complete();
                    break;

                case ShowResult.Skipped:
                    Debug.Log("The ad was skipped before reaching the end.");
                    cancel();
                    break;

                case ShowResult.Failed:
                    Debug.LogError("The ad failed to be shown.");
                    cancel();
                    break;
            }
        }

        #endregion
    }
}
