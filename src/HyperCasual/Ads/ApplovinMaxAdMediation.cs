/*
 * Connects the AppLovin MAX SDK to the base class. InitSdk subscribes to the SDK's static callback
 * events and turns each into the matching Emit call, so the base flags and events follow what the
 * SDK reports; it then sets the SDK key from AdManager and starts the SDK. Load and show requests
 * pass the configured unit ids straight to the SDK, and their results come back only through those
 * callbacks. Only the banner methods also set flags directly when a banner is created, shown or
 * destroyed.
 */
using System;
using UnityEngine;

namespace HyperCasual.Ads
{
    [Serializable]
    class ApplovinMaxAdMediation : AdMediation
    {
        private static Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedAction;
        
        public ApplovinMaxAdMediation()
        {
        }

        public override void InitSdk()
        {
            // Type is set here as well as in Clone, so an instance built another way still reports
            // the right network.
            Type = AdMediationType.ApplovinMax;

            Init();
        }

        /// <summary>
        /// Each call adds another full set of handlers to static SDK events, so this must run once;
        /// a second run would raise every base event twice per callback.
        /// </summary>
        private void Init()
        {
            //DEBUG
            if (Application.identifier == "com.torravan.demo")
            {
                // For one specific application id only, the mediation debugger opens once the SDK
                // finishes initializing.
                MaxSdkCallbacks.OnSdkInitializedEvent += (configuration) =>
                {
                    MaxSdkAndroid.ShowMediationDebugger();
                };
            }
            //DEBUG
            
            MaxSdkCallbacks.OnBannerAdLoadedEvent += (unitId) => { EmitBannerLoadedEvent(unitId); };
            MaxSdkCallbacks.OnBannerAdClickedEvent += (unitId) => { EmitBannerClickedEvent(unitId); };
            MaxSdkCallbacks.OnBannerAdLoadFailedEvent += (unitId,error) => { EmitBannerFailedEvent(unitId,"Failed:"+error); };

            MaxSdkCallbacks.OnInterstitialLoadedEvent += (unitId) => { EmitInterstitialLoadedEvent(unitId); };
            MaxSdkCallbacks.OnInterstitialDisplayedEvent += (unitId) => { EmitInterstitialShownEvent(unitId); };
            MaxSdkCallbacks.OnInterstitialClickedEvent += (unitId) => { EmitInterstitialClickedEvent(unitId); };
            MaxSdkCallbacks.OnInterstitialHiddenEvent += (unitId) => { EmitInterstitialHiddenEvent(unitId); };
            // Load failures get a "Failed:" prefix and display failures a "FailedToPlay:" prefix,
            // so listeners of the single failed event can tell the two apart.
            MaxSdkCallbacks.OnInterstitialLoadFailedEvent += (unitId, error) => {
                EmitInterstitialFailedEvent(unitId, "Failed:" + error);
            };
            MaxSdkCallbacks.OnInterstitialAdFailedToDisplayEvent += (unitId, error) => {
                EmitInterstitialFailedEvent(unitId, "FailedToPlay:" + error);
            };

            MaxSdkCallbacks.OnRewardedAdLoadedEvent += (unitId) => { EmitRewardedAdLoadedEvent(unitId); };
            MaxSdkCallbacks.OnRewardedAdDisplayedEvent += (unitId) => { EmitRewardedAdShownEvent(unitId); };
            MaxSdkCallbacks.OnRewardedAdClickedEvent += (unitId) => { EmitRewardedAdClickedEvent(unitId); };
            MaxSdkCallbacks.OnRewardedAdHiddenEvent += (unitId) => { EmitRewardedAdHiddenEvent(unitId); };
            // The SDK's reward is copied into an AdReward, so listeners need no MAX types.
            MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent += (unitId, reward) => {
                EmitRewardedAdReceivedRewardEvent(unitId, new AdReward(reward.Label, reward.Amount));
            };
            MaxSdkCallbacks.OnRewardedAdLoadFailedEvent += (unitId, error) => {
                EmitRewardedAdFailedEvent(unitId, "Failed:" + error);
            };
            MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent += (unitId, error) => {
                EmitRewardedAdFailedEvent(unitId, "FailedToPlay:" + error);
            };
            
            // The handlers are attached before the key is set and the SDK initialized, so
            // callbacks raised during start-up reach them.
            MaxSdkAndroid.SetSdkKey(AdManager.AppLovinSdkKey);
            MaxSdkAndroid.InitializeSdk();
        }

        public override void InitBanner()
        {
            //Nothing to do
        }

        public override void LoadBanner(AdPosition position)
        {
            var pos = ConvertToMaxAdPosition(position);
            // Creating the banner starts its load. IsBannerLoaded is then reset to false, and it
            // becomes true only when the loaded callback reaches EmitBannerLoadedEvent.
            MaxSdkAndroid.CreateBanner(BannerId, pos);

            IsBannerLoaded = false;
        }

        /// <summary>
        /// Maps each AdPosition to its MAX equivalent; any value not listed falls back to Centered.
        /// </summary>
        private MaxSdkBase.BannerPosition ConvertToMaxAdPosition(AdPosition position)
        {
            switch (position)
            {
                case AdPosition.BottomCenter: return MaxSdkBase.BannerPosition.BottomCenter;
                case AdPosition.BottomLeft: return MaxSdkBase.BannerPosition.BottomLeft;
                case AdPosition.BottomRight: return MaxSdkBase.BannerPosition.BottomRight;
                case AdPosition.Centered: return MaxSdkBase.BannerPosition.Centered;
                case AdPosition.TopCenter: return MaxSdkBase.BannerPosition.TopCenter;
                case AdPosition.TopLeft: return MaxSdkBase.BannerPosition.TopLeft;
                case AdPosition.TopRight: return MaxSdkBase.BannerPosition.TopRight;
                default: return MaxSdkBase.BannerPosition.Centered;
            }
        }

        public override void ShowBanner()
        {
            MaxSdkAndroid.ShowBanner(BannerId);

            // If the banner has not loaded yet, the shown flag stays unchanged;
            // EmitBannerLoadedEvent sets it when the load completes.
            if (IsBannerLoaded)
            {
                IsBannerShown = true;
            }
        }

        public override void HideBanner()
        {
            MaxSdkAndroid.HideBanner(BannerId);
        }

        public override void DestroyBanner()
        {
            // A banner still loading or failed to load is destroyed too, so it cannot show later.
            MaxSdkAndroid.DestroyBanner(BannerId);
            IsBannerLoaded = false;
            IsBannerShown = false;
        }

        public override void InitInterstitial()
        {
            //Nothing to do
        }

        public override void LoadInterstitial()
        {
            // The result arrives through the interstitial callbacks registered in Init, which set
            // IsInterstitialLoaded or report a failure.
            MaxSdkAndroid.LoadInterstitial(InterstitialId);
        }

        public override void ShowInterstitial()
        {
            MaxSdkAndroid.ShowInterstitial(InterstitialId);
        }

        public override void InitRewardedAd()
        {
            //Nothing to do
        }

        public override void LoadRewardedAd()
        {
            MaxSdkAndroid.LoadRewardedAd(RewardedVideoId);
        }

        public override void ShowRewardedAd()
        {
            // Display, reward and close are reported through the rewarded callbacks from Init; the
            // loaded flag clears on hide or on failure.
            MaxSdkAndroid.ShowRewardedAd(RewardedVideoId);
        }
    }
}
