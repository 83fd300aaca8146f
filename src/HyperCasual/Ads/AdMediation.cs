/*
 * Defines the shared base for ad network back ends: unit ids for the banner, interstitial and
 * rewarded formats, loaded and shown flags for each format, and events that subclasses raise
 * through the protected Emit methods when their network reports a result. Subclasses override the
 * empty virtual Init, Load and Show methods to call their SDK. They route its callbacks into the
 * Emit methods, which update the flags before notifying listeners. Clone rebuilds a concrete
 * subclass from the Type field, and a string extension maps a loosely written name to an
 * AdMediationType.
 */
using System;
using HyperCasual.Attributes;
using UnityEngine;

namespace HyperCasual.Ads
{
    /// <summary>
    /// An instance holds configuration (type, platform, ids) plus runtime state; the flags can only
    /// change through the Emit methods or subclass code, since their setters are protected.
    /// </summary>
    public abstract class AdMediation
    {
        /// <summary>
        /// Set by each subclass's InitSdk and by Clone; Clone uses it to decide which subclass to
        /// build.
        /// </summary>
        [SerializeField, Disable]
        public AdMediationType Type;
        [SerializeField, Disable]
        public RuntimePlatform Platform;
        
        /// <summary>
        /// The ids start empty rather than null, so Trim and ToString work on a fresh instance; an
        /// empty id counts as missing in IsValid.
        /// </summary>
        public string BannerId = string.Empty;
        public string InterstitialId = string.Empty;
        public string RewardedVideoId = string.Empty;

        /// <summary>
        /// A banner counts as shown as soon as it loads, because EmitBannerLoadedEvent sets both
        /// flags together.
        /// </summary>
        public bool IsBannerLoaded { get; protected set; }
        public bool IsBannerShown { get; protected set; }

        /// <summary>
        /// Every callback receives the network's unit id, so one listener can serve several units;
        /// failure callbacks also get an error text.
        /// </summary>
        public delegate void OnLoadedHandler(string unitId);
        public delegate void OnShownHandler(string unitId);
        public delegate void OnClickedHandler(string unitId);
        public delegate void OnHiddenHandler(string unitId);
        public delegate void OnFailedHandler(string unitId, string error);
        public delegate void OnReceivedRewaredHandler(string unitId, AdReward reward);
        
        public event OnLoadedHandler OnBannerLoaded;
        /// <summary>
        /// The null check skips the call when no listener is attached, since invoking a null event
        /// would throw.
        /// </summary>
        protected void EmitBannerLoadedEvent(string unitId)
        {
            IsBannerLoaded = true;
            IsBannerShown = true;
            if (OnBannerLoaded != null) OnBannerLoaded(unitId);
        }

        public event OnClickedHandler OnBannerClicked;
        protected void EmitBannerClickedEvent(string unitId)
        {
            if (OnBannerClicked != null) OnBannerClicked(unitId);
        }

        public event OnFailedHandler OnBannerFailed;
        /// <summary>
        /// Both flags are cleared before DestroyBanner is called, which destroys the failed
        /// banner.
        /// </summary>
        protected void EmitBannerFailedEvent(string unitId, string error)
        {
            IsBannerLoaded = false;
            IsBannerShown = false;
            
            // DestroyBanner is virtual, so a subclass override runs here; the AppLovin one also
            // releases the banner in the SDK and clears the same flags.
            DestroyBanner();
            
            if (OnBannerFailed != null) OnBannerFailed(unitId, error);
        }
        

        public bool IsInterstitialLoaded { get; protected set; }
        public bool IsInterstitialShown { get; protected set; }

        public event OnLoadedHandler OnInterstitialLoaded;
        /// <summary>
        /// Only the loaded flag is set here; shown becomes true later, when the display callback
        /// reaches EmitInterstitialShownEvent.
        /// </summary>
        protected void EmitInterstitialLoadedEvent(string unitId)
        {
            IsInterstitialLoaded = true;
            if (OnInterstitialLoaded != null) OnInterstitialLoaded(unitId);
        }

        public event OnShownHandler OnInterstitialShown;
        protected void EmitInterstitialShownEvent(string unitId)
        {
            IsInterstitialShown = true;
            if (OnInterstitialShown != null) OnInterstitialShown(unitId);
        }

        public event OnClickedHandler OnInterstitialClicked;
        protected void EmitInterstitialClickedEvent(string unitId)
        {
            if (OnInterstitialClicked != null) OnInterstitialClicked(unitId);
        }

        public event OnHiddenHandler OnInterstitialHidden;
        /// <summary>
        /// Both flags are cleared because an interstitial is used once: after it closes,
        /// LoadInterstitial must run again before IsInterstitialLoaded is true.
        /// </summary>
        protected void EmitInterstitialHiddenEvent(string unitId)
        {
            IsInterstitialLoaded = false;
            IsInterstitialShown = false;
            
            if (OnInterstitialHidden != null) OnInterstitialHidden(unitId);
        }

        public event OnFailedHandler OnInterstitialFalied;
        /// <summary>
        /// Load failures and display failures both land here and reset the ad to not loaded, so
        /// callers must reload before the next show.
        /// </summary>
        protected void EmitInterstitialFailedEvent(string unitId, string error)
        {
            IsInterstitialLoaded = false;
            IsInterstitialShown = false;
            
            if (OnInterstitialFalied != null) OnInterstitialFalied(unitId, error);
        }
        

        public bool IsRewardedAdLoaded { get; protected set; }
        public bool IsRewardedAdShown { get; protected set; }

        public event OnLoadedHandler OnRewardedAdLoaded;
        protected void EmitRewardedAdLoadedEvent(string unitId)
        {
            IsRewardedAdLoaded = true;
            if (OnRewardedAdLoaded != null) OnRewardedAdLoaded(unitId);
        }

        public event OnShownHandler OnRewardedAdShown;
        protected void EmitRewardedAdShownEvent(string unitId)
        {
            IsRewardedAdShown = true;
            if (OnRewardedAdShown != null) OnRewardedAdShown(unitId);
        }

        public event OnClickedHandler OnRewardedAdClicked;
        protected void EmitRewardedAdClickedEvent(string unitId)
        {
            if (OnRewardedAdClicked != null) OnRewardedAdClicked(unitId);
        }
        
        public event OnHiddenHandler OnRewardedAdHidden;
        /// <summary>
        /// As with interstitials, a closed rewarded ad is spent, and LoadRewardedAd must run again
        /// before it can be shown.
        /// </summary>
        protected void EmitRewardedAdHiddenEvent(string unitId)
        {
            IsRewardedAdLoaded = false;
            IsRewardedAdShown = false;
            
            if (OnRewardedAdHidden != null) OnRewardedAdHidden(unitId);
        }

        public event OnReceivedRewaredHandler OnRewardedAdReceivedReward;
        /// <summary>
        /// Leaves the flags alone; it is the hidden event, not the reward, that marks the rewarded
        /// ad as used.
        /// </summary>
        protected void EmitRewardedAdReceivedRewardEvent(string unitId, AdReward reward)
        {
            if (OnRewardedAdReceivedReward != null) OnRewardedAdReceivedReward(unitId, reward);
        }
        
        public event OnFailedHandler OnRewardedAdFalied;
        protected void EmitRewardedAdFailedEvent(string unitId, string error)
        {
            IsRewardedAdLoaded = false;
            IsRewardedAdShown = false;
            
            if (OnRewardedAdFalied != null) OnRewardedAdFalied(unitId, error);
        }

        /// <summary>
        /// Strips surrounding whitespace from the three ids, so an id made only of spaces becomes
        /// empty and then fails IsValid; each id must be non-null, because string.Trim is called on
        /// it.
        /// </summary>
        public void Trim()
        {
            BannerId = BannerId.Trim();
            InterstitialId = InterstitialId.Trim();
            RewardedVideoId = RewardedVideoId.Trim();
        }

        /// <summary>
        /// Only formats the manager uses are checked. Example: with UsesBanner false and BannerId
        /// empty, and UsesInterstitial true with InterstitialId "abc", the first two clauses pass;
        /// if UsesRewardBasedVideo is true and RewardedVideoId is empty, the result is false.
        /// </summary>
        public bool IsValid(AdManager manager)
        {
            return (!manager.UsesBanner || !string.IsNullOrEmpty(BannerId)) &&
                   (!manager.UsesInterstitial || !string.IsNullOrEmpty(InterstitialId)) &&
                   (!manager.UsesRewardBasedVideo || !string.IsNullOrEmpty(RewardedVideoId));
        }

        /// <summary>
        /// These virtual members do nothing here; a subclass overrides the ones its network needs,
        /// and a call it does not override is a silent no-op.
        /// </summary>
        public virtual void InitSdk()
        {
        }

        public virtual void InitBanner()
        {
        }

        public virtual void LoadBanner(AdPosition position)
        {
        }

        public virtual void ShowBanner()
        {
        }

        public virtual void HideBanner()
        {
        }

        public virtual void DestroyBanner()
        {
        }

        public virtual void InitInterstitial()
        {
        }

        public virtual void LoadInterstitial()
        {
        }

        public virtual void ShowInterstitial()
        {
        }

        public virtual void InitRewardedAd()
        {
        }

        public virtual void LoadRewardedAd()
        {
        }

        public virtual void ShowRewardedAd()
        {
        }

        public override string ToString()
        {
            // Example: ids "b1", "" and "r1" give SDK [B:b1, I:, R:r1].
            return string.Format("SDK [B:{0}, I:{1}, R:{2}]", BannerId, InterstitialId, RewardedVideoId);
        }
        
        /// <summary>
        /// Copies only the configuration fields into a new instance of the subclass matching Type,
        /// so the copy's flags start false and it has no event listeners. Any Type other than the
        /// two handled yields null, so callers must check the result.
        /// </summary>
        public AdMediation Clone()
        {
            switch (Type)
            {
                case AdMediationType.MopubWaterfall:
                    return new MopubWaterfallAdMediation()
                    {
                        Type = AdMediationType.MopubWaterfall,
                        Platform = Platform,
                        BannerId = BannerId,
                        InterstitialId = InterstitialId,
                        RewardedVideoId = RewardedVideoId
                    };
                case AdMediationType.ApplovinMax:
                    return new ApplovinMaxAdMediation()
                    {
                        Type = AdMediationType.ApplovinMax,
                        Platform = Platform,
                        BannerId = BannerId,
                        InterstitialId = InterstitialId,
                        RewardedVideoId = RewardedVideoId
                    };
                default:
                    return null;
            }
        }
    }
    
    public static class AdMediationTypeConverter
    {

        public static AdMediationType ConvertToAdMediationType(this string str)
        {
            // Normalizes by lowercasing and removing spaces, underscores and hyphens, then
            // compares the result with each enum name lowercased. Example: "Applovin_Max" becomes
            // "applovinmax", which matches ApplovinMax. A null string throws on ToLower.
            str = str.ToLower().Replace(" ", string.Empty).Replace("_", string.Empty).Replace("-", string.Empty);

            if (str == AdMediationType.MopubWaterfall.ToString().ToLower())
            {
                return AdMediationType.MopubWaterfall;
            }
            
            if (str == AdMediationType.ApplovinMax.ToString().ToLower())
            {
                return AdMediationType.ApplovinMax;
            }

            // A name that matches neither type falls back to MopubWaterfall rather than failing.
            return AdMediationType.MopubWaterfall;
        }
    }

    /// <summary>
    /// Immutable after construction: both values are set once in the constructor and have private
    /// setters.
    /// </summary>
    public class AdReward
    {
        public string Label { get; private set; }
        public float Amount { get; private set; }
        
        public AdReward(string label, float amount)
        {
            Label = label;
            Amount = amount;
        }
    }
}
