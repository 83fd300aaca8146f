using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dralavel;
using HyperCasual.Analytics;
using HyperCasual.Conditions;
using HyperCasual.Consent;
using HyperCasual.Store.Purchase;
using HyperCasual.User;

#if UNITY_5_6_OR_NEWER
using UnityEngine;
using UnityEngine.Events;

#endif

namespace HyperCasual.Ads
{
    public class AdManager : SettingsObject<AdManager>, IInitializable
    {
        [SerializeField]
        bool isAvailable = true;

        [SerializeField]
        UnityTimeSpan intervalToRerequest = UnityTimeSpan.CreateFromTotalSeconds(0.1f);

        [SerializeField]
        bool setsDefaultConditions = true;

        [SerializeField]
        AdMediationType mediationType;

        [Header("MoPub")]

        [SerializeField]
        MopubWaterfallAdMediation mopubAdIdsForAndroid = new MopubWaterfallAdMediation();

        [SerializeField]
        MopubWaterfallAdMediation mopubAdIdsForIos = new MopubWaterfallAdMediation();

        readonly MopubWaterfallAdMediation DemoMopubAdIdsForAndroid = new MopubWaterfallAdMediation
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.Android,
            BannerId = "YOUR_MOPUB_DEMO_ANDROID_BANNER_ID",
            InterstitialId = "YOUR_MOPUB_DEMO_ANDROID_INTERSTITIAL_ID",
            RewardedVideoId = "YOUR_MOPUB_DEMO_ANDROID_REWARDED_VIDEO_ID"
        };

        readonly MopubWaterfallAdMediation DemoMopubAdIdsForIos = new MopubWaterfallAdMediation
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.IPhonePlayer,
            BannerId = "YOUR_MOPUB_DEMO_IOS_BANNER_ID",
            InterstitialId = "YOUR_MOPUB_DEMO_IOS_INTERSTITIAL_ID",
            RewardedVideoId = "YOUR_MOPUB_DEMO_IOS_REWARDED_VIDEO_ID"
        };

        readonly MopubWaterfallAdMediation TestMopubAdIdsForAndroid = new MopubWaterfallAdMediation
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.Android,
            BannerId = "YOUR_MOPUB_TEST_ANDROID_BANNER_ID",
            InterstitialId = "YOUR_MOPUB_TEST_ANDROID_INTERSTITIAL_ID",
            RewardedVideoId = "YOUR_MOPUB_TEST_ANDROID_REWARDED_VIDEO_ID"
        };

        readonly MopubWaterfallAdMediation TestMopubAdIdsForIos = new MopubWaterfallAdMediation
        {
            Type = AdMediationType.MopubWaterfall,
            Platform = RuntimePlatform.IPhonePlayer,
            BannerId = "YOUR_MOPUB_TEST_IOS_BANNER_ID",
            InterstitialId = "YOUR_MOPUB_TEST_IOS_INTERSTITIAL_ID",
            RewardedVideoId = "YOUR_MOPUB_TEST_IOS_REWARDED_VIDEO_ID"
        };

        [Header("Max")]

        [SerializeField]
        ApplovinMaxAdMediation maxAdIdsForAndroid = new ApplovinMaxAdMediation();

        [SerializeField]
        ApplovinMaxAdMediation maxAdIdsForIos = new ApplovinMaxAdMediation();

        public const string AppLovinSdkKey = "YOUR_APPLOVIN_SDK_KEY";

        readonly ApplovinMaxAdMediation TestMaxAdIdsForAndroid = new ApplovinMaxAdMediation
        {
            Type = AdMediationType.ApplovinMax,
            Platform = RuntimePlatform.Android,
            BannerId = "YOUR_MAX_TEST_ANDROID_BANNER_ID",
            InterstitialId = "YOUR_MAX_TEST_ANDROID_INTERSTITIAL_ID",
            RewardedVideoId = "YOUR_MAX_TEST_ANDROID_REWARDED_VIDEO_ID"
        };

        readonly ApplovinMaxAdMediation TestMaxAdIdsForIos = new ApplovinMaxAdMediation
        {
            Type = AdMediationType.ApplovinMax,
            Platform = RuntimePlatform.IPhonePlayer,
            BannerId = "YOUR_MAX_TEST_IOS_BANNER_ID",
            InterstitialId = "YOUR_MAX_TEST_IOS_INTERSTITIAL_ID",
            RewardedVideoId = "YOUR_MAX_TEST_IOS_REWARDED_VIDEO_ID"
        };

        class UnexpectedAdMediaiton : AdMediation
        {
        }
        [NonSerialized]
        AdMediation adMediation;

        readonly UnexpectedAdMediaiton UnexpectedAdIds = new UnexpectedAdMediaiton(){
            Type = AdMediationType.ApplovinMax,
            Platform = RuntimePlatform.OSXEditor,
            BannerId = "unexpected",
            InterstitialId = "unexpected",
            RewardedVideoId = "unexpected"
        };

        [Header("Banner")]

        [SerializeField]
        bool usesBanner = true;

        [SerializeField]
        string[] unityProductIdsForStopLoadingBanner;

        [SerializeField]
        bool showsBannerOnOpen = true;

        [SerializeField]
        AdPosition bannerPosition = AdPosition.BottomCenter;

        [NonSerialized]
        string bannerKey;

        [NonSerialized]
        Action onSuccessBanner;

        [NonSerialized]
        Action<Error> onFailureBanner;

        const string DefaultBannerAdKey = "default_banner";

        [Header("Interstitial")]

        [SerializeField]
        bool usesInterstitial = true;

        [SerializeField]
        string[] unityProductIdsForStopLoadingInterstitial;

        [NonSerialized]
        string interstitialKey;

        [NonSerialized]
        Action onSuccessInterstitial;

        [NonSerialized]
        bool isInterstitialClicked;

        const string DefaultInterstitialAdKey = "default_interstitial";

        [Header("Reward Based Video")]

        [SerializeField]
        bool usesRewardBasedVideo = true;

        [SerializeField]
        string[] unityProductIdsForStopLoadingRewardBasedVideo;

        [NonSerialized]
        string rewardKey;

        [NonSerialized]
        Action<AdReward> onSuccessRewardBasedVideo;

        [NonSerialized]
        Action<Error> onFailureRewardBasedVideo;

        [NonSerialized]
        AdReward reward;

        [NonSerialized]
        bool isRewardBasedVideoClicked;

        const string DefaultRewardBasedVideoAdKey = "default_reward";

        [Header("AdMob")]

        [SerializeField]
        string admobAppIdForAndroid = DemoAdmobAppIdForAndroid;

        [SerializeField]
        string admobAppIdForIos = DemoAdmobAppIdForIos;

#region Demo Id

        // Ids for demo test
        // https://developers.mopub.com/docs/unity/demo-app

        const string DemoAdmobAppIdForAndroid = "YOUR_ADMOB_ANDROID_APP_ID";
        const string DemoAdmobAppIdForIos = "YOUR_ADMOB_IOS_APP_ID";

        #endregion Demo Id


        [Header("Debug")]

        [SerializeField]
        bool showsDebugLog;

        [SerializeField]
        AdMode modeInDevelopmentBuild = AdMode.SameAsRelease;

        enum AdMode { Demo, SameAsRelease }

        public enum Error
        {
            None,
            NotAvailable,
            NotDecidedConsent,
            NotInternetReachable,
            NotInitedYet,
            FailedToLoad,
            NotLoadedYet,
            SkippedByUser,
            SkippedByProduct,
            SkippedByConditionToShow
        }

        [NonSerialized]
        Dictionary<string, Condition> conditionsToShow = new Dictionary<string, Condition>();

        [NonSerialized]
        DateTime datetimeOnLastInterstitial = DateTime.MinValue;

        [NonSerialized]
        int totalGamesOnLastInterstitial;

        [NonSerialized]
        DateTime datetimeOnLastRewardSuccess = DateTime.MinValue;



        Action<AdReward> m_onSuccess;
        int interstitialRequestCount = 0;
        private int interstitialRequestsPerShow = 4;

#region Public

        public bool IsAvailable
        {
            get { return isAvailable; }
        }

        public AdMediationType MediationType
        {
            get { return mediationType; }
        }

        public void SetMediationType( AdMediationType type )
        {
            mediationType = type;
        }

        public bool UsesBanner
        {
            get { return usesBanner; }
        }

        public bool UsesInterstitial
        {
            get { return usesInterstitial; }
        }

        public bool UsesRewardBasedVideo
        {
            get { return usesRewardBasedVideo; }
        }

        public string AdmobAppIdForAndorid
        {
            get { return admobAppIdForAndroid; }
        }

        public string AdmobAppIdForIos
        {
            get { return admobAppIdForIos; }
        }

        public bool IsInitedAdMediation { get; private set; }

        public bool IsInitedAdUnits { get; private set; }

        public bool ShouldShowAd( string key )
        {
            if ( string.IsNullOrEmpty( key ) )
                return true;

            return !conditionsToShow.ContainsKey( key ) || conditionsToShow[key].IsSatisfied();
        }

        public void SetConditionToShow( string key, Condition condition )
        {
            SetConditionToShow( key, condition, false );
        }

        void SetConditionToShow( string key, Condition condition, bool isInternal )
        {
            if ( condition == null )
                return;

            if ( string.IsNullOrEmpty( key ) )
                return;

            conditionsToShow[key] = condition;
        }

        /// <summary>
        /// Gets the elapsed time from the last interstitial provided by datetime system.
        /// It calculates using the last time
        /// when the interstitial ad was hidden and the current datetime of the device.
        /// It is useful to set conditions to avoid showing the interstitial ad
        /// too frequently.
        /// </summary>
        /// <returns>TimeSpan from the last interstitial.</returns>
        public TimeSpan GetTimeSpanFromLastInterstitial()
        {
            return DateTime.Now - datetimeOnLastInterstitial;
        }

        /// <summary>
        /// Gets the total games on the last interstitial.
        /// It checks the total games when the interstitial ad was hidden
        /// and between this value and current one,
        /// u can find the total games count during the last interstitial ad seen.
        /// It is useful to set conditions to avoid showing the interstitial ad
        /// too frequently.
        /// </summary>
        /// <returns>Total games value on the last interstitial ad.</returns>
        public int GetTotalGamesOnLastInterstitial()
        {
            return totalGamesOnLastInterstitial;
        }

        /// <summary>
        /// Gets the elapsed time from the last reward success provided by datetime system.
        /// It calculates using the last time
        /// when the reward got a reward and the current datetime of the device.
        /// It is useful to set conditions to avoid skipping the rewarded video ad
        /// too frequently.
        /// </summary>
        /// <returns>TimeSpan from the last reward success.</returns>
        public TimeSpan GetTimeSpanFromLastRewardSuccess()
        {
            return DateTime.Now - datetimeOnLastRewardSuccess;
        }

        #endregion Public


        #region Initialize

        public void Init()
        {
            if ( base.IsInitialized )
                return;

            base.IsInitialized = true;
            IsInitedAdMediation = false;
            IsInitedAdUnits = false;

            if ( setsDefaultConditions )
                SetDefaultConditions();

            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("unitySetListener", new AndroidPluginCallback());

            InitAdMediation();
        }


        public class AndroidPluginCallback : AndroidJavaProxy
        {
            public AndroidPluginCallback() : base("com.selvolor.div.JavaCallUnity")
            {
            }

            public void call(String msg)
            {
                if (msg.Equals("rewardedvideo"))
                {
                    SettingsObject<AdManager>.Instance.ReceiveVideoReward();
                }
            }
        }

        void SetDefaultConditions()
        {
            SetConditionToShow( DefaultInterstitialAdKey, DefaultConditionFactory.CreateDefaultConditionToShowInterstitalAds(), true );
        }

        public void InitAdMediation()
        {
            if ( IsInitedAdMediation )
                return;

            IsInitedAdMediation = true;

            SetAdMediation();
            SetSdkCallbacks();
            adMediation.InitSdk();


        }

        public void InitAdUnits()
        {
            if ( IsInitedAdUnits )
                return;

            var container = SingletonMonoBehaviour<MainThreadActionContainer>.CreateInstance();

            if ( usesBanner )
                adMediation.InitBanner();

            if ( usesInterstitial )
            {
                adMediation.InitInterstitial();

                if ( !SettingsObject<PurchaseManager>.Exists() || !SettingsObject<PurchaseManager>.Instance.HasAnyOfProduct( unityProductIdsForStopLoadingInterstitial ) )
                    adMediation.LoadInterstitial();
            }

            if ( usesRewardBasedVideo )
            {
                adMediation.InitRewardedAd();

                if ( !SettingsObject<PurchaseManager>.Exists() || !SettingsObject<PurchaseManager>.Instance.HasAnyOfProduct( unityProductIdsForStopLoadingRewardBasedVideo ) )
                    adMediation.LoadRewardedAd();
            }

            IsInitedAdUnits = true;

            if ( usesBanner )
            {
                if ( showsBannerOnOpen )
                    _ShowBanner( DefaultBannerAdKey, bannerPosition, null, null );

                if ( ApplicationStatusDetector.IsOrientationRotatable() )
                {
                    SingletonMonoBehaviour<ApplicationStatusDetector>.Instance
                        .OnChangeOrientation.AddListener( ( _ ) =>
                        {
                            if ( IsBannerShown )
                                _ShowBanner( DefaultBannerAdKey, bannerPosition, onSuccessBanner, onFailureBanner );
                        } );
                }
            }
        }
        #endregion Initialize


        #region Banner

        public bool IsBannerShown
        {
            get { return adMediation != null && adMediation.IsBannerShown; }
        }

        public void ShowBanner( Action onSuccess = null, Action<Error> onFailure = null )
        {
            _ShowBanner( DefaultBannerAdKey, bannerPosition, onSuccess, onFailure );
        }

        public void ShowBanner( AdPosition position, Action onSuccess = null, Action<Error> onFailure = null )
        {
            _ShowBanner( DefaultBannerAdKey, position, onSuccess, onFailure );
        }

        void _ShowBanner( string key, AdPosition position, Action onSuccess, Action<Error> onFailure )
        {
            if ( !isAvailable || !usesBanner )
            {
                if ( onFailure != null )
                    onFailure.Invoke( Error.NotAvailable );

                return;
            }

            if ( !SettingsObject<ConsentManager>.Instance.IsDecided )
            {
                if ( onFailure != null )
                    onFailure.Invoke( Error.NotDecidedConsent );

                SettingsObject<ConsentManager>.Instance.Init();
                return;
            }

            if ( SettingsObject<PurchaseManager>.Exists() && SettingsObject<PurchaseManager>.Instance.HasAnyOfProduct( unityProductIdsForStopLoadingBanner ) )
            {
                if ( onFailure != null )
                    onFailure.Invoke( Error.SkippedByProduct );

                return;
            }


            if ( !IsInitedAdUnits )
            {
                if ( onFailure != null )
                    onFailure.Invoke( Error.NotInitedYet );

                return;
            }

            if ( !ShouldShowAd( key ) )
            {
                if ( onFailure != null )
                    onFailure.Invoke( Error.SkippedByConditionToShow );

                return;
            }

            bannerKey = key;
            onSuccessBanner = onSuccess;
            onFailureBanner = onFailure;
            bannerPosition = position;
            adMediation.LoadBanner( bannerPosition );
        }

        public void HideBanner()
        {
            adMediation.HideBanner();
        }

        public void DestroyBanner()
        {
            adMediation.DestroyBanner();
        }

        #region Callback

        void OnBannerLoaded( string adUnitId )
        {
            ShowLog( "OnBannerLoaded: " + adUnitId );


            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                adMediation.ShowBanner();

                AnalyticsManager.Instance.SendEvent( DefaultEventKeys.ShowBannerKey, bannerKey );

                if ( onSuccessBanner != null )
                    onSuccessBanner.Invoke();

                onSuccessBanner = null;
                onFailureBanner = null;
            } );
        }

        void OnBannerFailed( string adUnitId, string error )
        {
            ShowLog( "OnBannerFailed: " + adUnitId + " error: " + error );

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                if ( onFailureBanner != null )
                    onFailureBanner.Invoke( Error.FailedToLoad );

                onSuccessBanner = null;
                onFailureBanner = null;
            } );
        }

        void OnBannerClicked( string adUnitId )
        {
            ShowLog( "OnBannerClicked: " + adUnitId );


            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                AnalyticsManager.Instance.SendEvent( DefaultEventKeys.ClickBannerKey, bannerKey );
            } );
        }
        #endregion Callback

        #endregion Banner


        #region Interstitial

        public bool IsInterstitialLoaded()
        {
            return true;
        }

        public void ShowInterstitial( Action onSuccess = null, Action<Error> onFailure = null )
        {
            if (onSuccess != null) {
                onSuccess();
            }
            
            interstitialRequestCount++;
            if (interstitialRequestCount >= interstitialRequestsPerShow)
            {
                interstitialRequestCount = 0;
                var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var activity = player.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("unityCallJava", "int");
            }
        }


        void _ShowInterstitial( string key, Action onSuccess, Action<Error> onFailure )
        {
            ShowInterstitial(onSuccess, onFailure);
        }

        public Error EnsureCanShowInterstitial()
        {
            return EnsureCanShowInterstitial( DefaultInterstitialAdKey );
        }

         Error EnsureCanShowInterstitial(string key)
        {
            if ( !isAvailable || !usesInterstitial )
                return Error.NotAvailable;

            if ( !SettingsObject<ConsentManager>.Instance.IsDecided )
            {
                SettingsObject<ConsentManager>.Instance.Init();
                return Error.NotDecidedConsent;
            }

            if ( SettingsObject<PurchaseManager>.Exists() && SettingsObject<PurchaseManager>.Instance.HasAnyOfProduct( unityProductIdsForStopLoadingInterstitial ) )
                return Error.SkippedByProduct;

            if ( !ShouldShowAd( key ) )
                return Error.SkippedByConditionToShow;

            if ( !IsInitedAdUnits )
                return Error.NotInitedYet;

            if ( IsInterstitialLoaded() )
                return Error.None;

            if ( Application.internetReachability == NetworkReachability.NotReachable )
                return Error.NotInternetReachable;
            else
                return Error.NotLoadedYet;
        }
        #region Callback

        void OnInterstitialLoaded( string adUnitId )
        {
            ShowLog( "OnInterstitialLoaded: " + adUnitId );
        }

        void OnInterstitialFailed( string adUnitId, string error )
        {
            ShowLog( "OnInterstitialFailed: " + adUnitId + " error: " + error );

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                Debug.LogWarning( error );

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance
                    .DoAfterSeconds( intervalToRerequest.ToTotalSeconds(), () =>
                    {
                        adMediation.LoadInterstitial();
                    } );
            } );
        }

        void OnInterstitialShown( string adUnitId )
        {
            ShowLog( "OnInterstitialShown: " + adUnitId );

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                AnalyticsManager.Instance.SendEvent( DefaultEventKeys.StartInterstitialAdKey, interstitialKey );
            } );
        }

        void OnInterstitialClicked( string adUnitId )
        {
            ShowLog( "OnInterstitialClicked: " + adUnitId );

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                if ( isInterstitialClicked )
                    return;

                isInterstitialClicked = true;
                AnalyticsManager.Instance.SendEvent( DefaultEventKeys.ClickInterstitialAdKey, interstitialKey );
            } );
        }

        void OnInterstitialHidden( string adUnitId )
        {
            ShowLog( "OnInterstitialHidden: " + adUnitId );

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                datetimeOnLastInterstitial = DateTime.Now;
                totalGamesOnLastInterstitial = SettingsObject<UserDataManager>.Instance.GetTotalGames();
                AnalyticsManager.Instance.SendEvent( DefaultEventKeys.EndInterstitialAdKey, interstitialKey );

                if ( onSuccessInterstitial != null )
                    onSuccessInterstitial.Invoke();

                onSuccessInterstitial = null;

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance
                    .DoAfterSeconds( intervalToRerequest.ToTotalSeconds(), () =>
                    {
                        adMediation.LoadInterstitial();
                    } );
            } );
        }

        #endregion Callback

        #endregion Interstitial


        #region Reward Based Video

        public bool IsRewardBasedVideoLoaded()
        {
            return true;
        }

        public void ShowRewardBasedVideo( Action<AdReward> onSuccess = null, Action<Error> onFailure = null )
        {
            m_onSuccess = onSuccess;
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("unityCallJava", "showvideo");
        }

         void _ShowRewardBasedVideo(string key, Action<AdReward> onSuccess, Action<Error> onFailure)
        {
            ShowRewardBasedVideo(onSuccess, onFailure);
        }



        #region Callback

        void OnRewardedAdLoaded( string adUnitId )
        {
            ShowLog( "OnRewardedAdLoaded: " + adUnitId );
        }

        void OnRewardedAdFaild( string adUnitId, string error )
        {
            ShowLog( "OnRewardedAdFaild: " + adUnitId + " error: " + error );

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                Debug.LogWarning( error );

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance
                    .DoAfterSeconds( intervalToRerequest.ToTotalSeconds(), () =>
                    {
                        adMediation.LoadRewardedAd();
                    } );
            } );
        }

        void OnRewardedAdShown( string adUnitId )
        {
            ShowLog( "OnRewardedAdShown: " + adUnitId );

            isRewardBasedVideoClicked = false;

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                AnalyticsManager.Instance.SendEvent( DefaultEventKeys.StartRewardAdKey, rewardKey );
            } );
        }

        void OnRewardedAdClicked( string adUnitId )
        {
            ShowLog( "OnRewardedAdClicked: " + adUnitId );


            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                if ( isRewardBasedVideoClicked )
                    return;

                isRewardBasedVideoClicked = true;
                AnalyticsManager.Instance.SendEvent( DefaultEventKeys.ClickRewardAdKey, rewardKey );
            } );
        }

        void OnRewardedAdReceivedReward( string adUnitId, AdReward reward )
        {
            this.reward = reward;
            ShowLog( "OnRewardedAdReceivedReward: " + adUnitId + " label:" + reward.Label + " amount:" + reward.Amount );
        }

        void OnRewardedAdHidden( string adUnitId )
        {
            ShowLog( "OnRewardedAdHidden: " + adUnitId );

            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                var hasReward = false;

                // Callback when player gets the reward.
                if ( reward != null )
                {
                    hasReward = true;

                    if ( onSuccessRewardBasedVideo != null )
                    {
                        datetimeOnLastRewardSuccess = DateTime.Now;
                        onSuccessRewardBasedVideo.Invoke( reward );
                    }

                    reward = null;
                }
                // Callback when player cancels.
                else if ( onFailureRewardBasedVideo != null )
                {
                    onFailureRewardBasedVideo.Invoke( Error.SkippedByUser );
                }

                AnalyticsManager.Instance.SendEvent( DefaultEventKeys.EndRewardAdKey, rewardKey, hasReward );

                onSuccessRewardBasedVideo = null;
                onFailureRewardBasedVideo = null;

                SingletonMonoBehaviour<ApplicationStatusDetector>.Instance
                    .DoAfterSeconds( intervalToRerequest.ToTotalSeconds(), () =>
                    {
                        adMediation.LoadRewardedAd();
                    } );
            } );
        }

        #endregion Callback

        #endregion Reward Based Video


        #region Obsolete

        public void ShowBannerWithKey( string key, Action onSuccess, Action<Error> onFailure )
        {
            _ShowBanner( key, bannerPosition, onSuccess, onFailure );
        }

        public void ShowBannerWithKey( string key, AdPosition position, Action onSuccess, Action<Error> onFailure )
        {
            _ShowBanner( key, position, onSuccess, onFailure );
        }

        public void ShowInterstitialWithKey( string key, Action onSuccess, Action<Error> onFailure )
        {
            ShowInterstitial(onSuccess, onFailure);
        }

        public void ShowRewardBasedVideoWithKey( string key, Action<AdReward> onSuccess, Action<Error> onFailure )
        {
            ShowRewardBasedVideo(onSuccess, onFailure);
        }

        #endregion Obsolete


        #region Sdk

        void SetAdMediation()
        {
            var platform = Application.platform;

            if (Debug.isDebugBuild && modeInDevelopmentBuild == AdMode.Demo)
            {
                IEnumerable<AdMediation> adMediations = new List<AdMediation>()
                {
                    DemoMopubAdIdsForAndroid
                    , DemoMopubAdIdsForIos
                    , TestMaxAdIdsForAndroid
                    , TestMaxAdIdsForIos
                };
                adMediation = adMediations
                    .Where( ( id ) => id.Platform == platform && id.Type == MediationType )
                    .FirstOrDefault();
            }
            else
            {
                IEnumerable<AdMediation> adMediations = new List<AdMediation>()
                {
                    mopubAdIdsForAndroid
                    , mopubAdIdsForIos
                    , maxAdIdsForAndroid
                    , maxAdIdsForIos
                };
                adMediation = adMediations
                    .Where( ( id ) => id.Platform == platform && id.Type == MediationType )
                    .FirstOrDefault();
            }

            if (adMediation == null)
            {
                adMediation = UnexpectedAdIds;
            }
        }

        void SetSdkCallbacks()
        {
            adMediation.OnBannerLoaded += OnBannerLoaded;
            adMediation.OnBannerClicked += OnBannerClicked;
            adMediation.OnBannerFailed += OnBannerFailed;

            adMediation.OnInterstitialLoaded += OnInterstitialLoaded;
            adMediation.OnInterstitialShown += OnInterstitialShown;
            adMediation.OnInterstitialClicked += OnInterstitialClicked;
            adMediation.OnInterstitialHidden += OnInterstitialHidden;
            adMediation.OnInterstitialFalied += OnInterstitialFailed;

            adMediation.OnRewardedAdLoaded += OnRewardedAdLoaded;
            adMediation.OnRewardedAdShown += OnRewardedAdShown;
            adMediation.OnRewardedAdClicked += OnRewardedAdClicked;
            adMediation.OnRewardedAdHidden += OnRewardedAdHidden;
            adMediation.OnRewardedAdReceivedReward += OnRewardedAdReceivedReward;
            adMediation.OnRewardedAdFalied += OnRewardedAdFaild;
        }
        #endregion Sdk


        #region etc

        void ShowLog( string message )
        {
            if ( !showsDebugLog )
                return;

            if ( !Debug.isDebugBuild && !Application.isEditor )
                return;

            Debug.Log( message );
        }

        bool IInitializable.IsInitialized
        {
            get { return IsInitialized(); }
        }

        new bool IsInitialized()
        {
            return base.IsInitialized;
        }


        #endregion etc

        public void ReceiveVideoReward()
        {
            SingletonMonoBehaviour<MainThreadActionContainer>.Instance.AddActionOnUpdate( () =>
            {
                if ( m_onSuccess != null )
                {
                    m_onSuccess.Invoke( reward );
                    m_onSuccess = null;
                }
            } );
        }
    }
}
