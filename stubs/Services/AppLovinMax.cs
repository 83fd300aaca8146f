// Stand-in for the AppLovin MAX SDK: the calls are printed; initialising raises OnSdkInitializedEvent (consent state unknown).
using System;
using UnityEngine;

public class MaxSdkBase
{
    public enum ConsentDialogState { Unknown, Applies, DoesNotApply }

    public enum BannerPosition { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

    public class SdkConfiguration
    {
        public ConsentDialogState ConsentDialogState;
    }

    public struct Reward
    {
        public string Label;
        public int Amount;
    }
}

public static class MaxSdkCallbacks
{
    public static event Action<MaxSdkBase.SdkConfiguration> OnSdkInitializedEvent;
    public static event Action<string> OnBannerAdLoadedEvent, OnBannerAdClickedEvent;
    public static event Action<string> OnInterstitialLoadedEvent, OnInterstitialDisplayedEvent, OnInterstitialClickedEvent, OnInterstitialHiddenEvent;
    public static event Action<string> OnRewardedAdLoadedEvent, OnRewardedAdDisplayedEvent, OnRewardedAdClickedEvent, OnRewardedAdHiddenEvent;
    public static event Action<string, int> OnBannerAdLoadFailedEvent, OnInterstitialLoadFailedEvent, OnInterstitialAdFailedToDisplayEvent;
    public static event Action<string, int> OnRewardedAdLoadFailedEvent, OnRewardedAdFailedToDisplayEvent;
    public static event Action<string, MaxSdkBase.Reward> OnRewardedAdReceivedRewardEvent;

    internal static void SdkInitialized(MaxSdkBase.SdkConfiguration configuration)
    {
        OnSdkInitializedEvent?.Invoke(configuration);
    }
}

public class MaxSdkAndroid : MaxSdkBase
{
    static void Print(string call)
    {
        Debug.Log("[AppLovin MAX] " + call);
    }

    public static void SetSdkKey(string sdkKey) { Print("SetSdkKey"); }

    public static void InitializeSdk()
    {
        Print("InitializeSdk");
        // The event fires before InitializeSdk returns, unlike the real SDK, which reports
        // initialisation asynchronously, so handlers must be subscribed first.
        MaxSdkCallbacks.SdkInitialized(new SdkConfiguration { ConsentDialogState = ConsentDialogState.Unknown });
    }

    public static void ShowMediationDebugger() { Print("ShowMediationDebugger"); }
    public static void SetHasUserConsent(bool hasUserConsent) { Print("SetHasUserConsent " + hasUserConsent); }
    public static void CreateBanner(string adUnitId, BannerPosition position) { Print("CreateBanner " + adUnitId + " " + position); }
    public static void ShowBanner(string adUnitId) { Print("ShowBanner " + adUnitId); }
    public static void HideBanner(string adUnitId) { Print("HideBanner " + adUnitId); }
    public static void DestroyBanner(string adUnitId) { Print("DestroyBanner " + adUnitId); }
    /// <summary>
    /// Loading and showing raise no ad event here, unlike the real SDK, so no ad ever counts as
    /// loaded, shown or rewarded.
    /// </summary>
    public static void LoadInterstitial(string adUnitId) { Print("LoadInterstitial " + adUnitId); }
    public static void ShowInterstitial(string adUnitId) { Print("ShowInterstitial " + adUnitId); }
    public static void LoadRewardedAd(string adUnitId) { Print("LoadRewardedAd " + adUnitId); }
    public static void ShowRewardedAd(string adUnitId) { Print("ShowRewardedAd " + adUnitId); }
}
