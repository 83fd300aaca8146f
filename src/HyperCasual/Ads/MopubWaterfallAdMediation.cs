/*
 * Provides a subclass for the waterfall network whose InitSdk only records its Type, so every load
 * and show call falls through to the base class's empty bodies.
 */
using System;
using UnityEngine;

namespace HyperCasual.Ads
{
    [Serializable]
    class MopubWaterfallAdMediation : AdMediation
    {
        public MopubWaterfallAdMediation()
        {
        }

        public override void InitSdk()
        {
            Type = AdMediationType.MopubWaterfall;

            Init();
        }

        private void Init()
        {
            //EMPTY
        }

        /// <summary>
        /// Returns the first id, in banner, interstitial, rewarded order, whose format is enabled
        /// in the AdManager settings and which is non-empty; if there is none, it logs an error and
        /// returns null.
        /// </summary>
        private string GetAnyId()
        {
            var settings = SettingsObject<AdManager>.Instance;
            if (settings.UsesBanner && !string.IsNullOrEmpty(BannerId))
            {
                return BannerId;
            }

            if (settings.UsesInterstitial && !string.IsNullOrEmpty(InterstitialId))
            {
                return InterstitialId;
            }

            if (settings.UsesRewardBasedVideo && !string.IsNullOrEmpty(RewardedVideoId))
            {
                return RewardedVideoId;
            }

            Debug.LogError("You should remove AdManager's ScriptableObject if you don't show ads.");
            return null;
        }
    }
}
