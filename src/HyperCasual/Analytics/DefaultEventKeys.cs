/*
 * Declares the event names, parameter names and prebuilt event keys shared by game code and the
 * adapter filters. Most keys are static readonly fields created with the class. Others are built
 * on the first read of a property and then cached, so each of those properties returns one
 * instance for the life of the app. That identity matters because EventKey does not override
 * Equals, so filters holding instances match only the cached object. The Create methods return a
 * new key on every call, and names containing {0} are templates filled by string.Format in the
 * item-key factories.
 */
using System;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using HyperCasual.Analytics.Adapters;

namespace HyperCasual.Analytics {
    public static class DefaultEventKeys {
        /**
    * Used by Unity Analytics and Facebook Analytics
    */
        public static class EventName {
            public static string BeginTutorial { get { return ""; } }
            public static string CompleteTutorial { get { return ""; } }
            public static string PostScore    { get { return ""; } }
            /// <summary>
            /// The same text appears as a literal in TenjinAdapter.CreateDefault, so renaming this
            /// event means changing both places.
            /// </summary>
            public const string PostBestScore = "post_best_score";
            public const string PostRateScore = "post_rate_score";
            public static string UnlockAchievement   { get { return ""; } }

            public const string StartStage = "stage_start";
            public const string EndStage    = "stage_end";

            public const string StartStageFirst = "stage_first_start";
            /// <summary>
            /// Listed by name in the default Tenjin filter, so first-clear events reach Tenjin.
            /// </summary>
            public const string ClearStageFirst   = "stage_first_end";
            public const string Play10Times   = "play_10_times";

            // Admob Events
            public const string StartInterstitialAd = "ad_interstitial_start";
            public const string NotLoadedInterstitialAd = "ad_interstitial_notloaded";
            public const string ClickInterstitialAd = "ad_interstitial_click";
            public const string EndInterstitialAd = "ad_interstitial_end";

            public const string StartRewardAd = "ad_reward_start";
            public const string NotLoadedRewardAd = "ad_reward_notloaded";
            public const string ClickRewardAd = "ad_reward_click";
            public const string EndRewardAd = "ad_reward_end";

            public const string ShowBanner = "ad_banner_show";
            public const string ClickBanner = "ad_banner_click";

            public const string StartCrossPromotionAd = "ad_crosspromotion_start";
            public const string ClickCrossPromotionAd = "ad_crosspromotion_click";

            public const string GetSkin = "skin_get";
            public const string ChangeSkin = "skin_change";

            /// <summary>
            /// Format templates: CreateGetAnyItemEventKey("gem") gives "gem_get", and
            /// CreateConsumeAnyItemEventKey("gem") gives "gem_consume", before validation.
            /// </summary>
            public const string GetAnyItem = "{0}_get";
            public const string ConsumeAnyItem = "{0}_consume";
        }

        /**
    * Used by Unity Analytics and Facebook Analytics
    */
        public static class ParameterName {
            public const string ScoreGroup = "score_group";
            public const string ContinueCount = "continue_count";
            public const string SuperplayCount = "superplay_count";
			public static string Success     { get { return ""; } }
            public const string Value = "value";
            public const string AdKey = "ad_key";
            public const string AdWatchAll = "ad_watch_all";
            public const string AppIdentifierKey = "app_identifier";
            public const string AdFileNameKey = "ad_file_name";
            
            
            public static string Score    { get { return ""; } }

            public const string SkinId = "skin_id";
            /// <summary>
            /// Also filled with the item type, so "gem" gives the parameter name "gem_id".
            /// </summary>
            public const string AnyItemId = "{0}_id";

            public const string AchievementGroup = "achievement_group";
            public static string AchievementId    { get { return ""; } }
            public static string StageName    { get { return ""; } }
            public static string FailureCountBeforeClear { get { return "failure_count"; } }
            public static string Quantity { get { return ""; } }

        }

        public static readonly EventKey BeginTutorialKey = new EventKey(EventName.BeginTutorial);
        public static readonly EventKey<bool> CompleteTutorialKey = new EventKey<bool>(EventName.CompleteTutorial, ParameterName.Success);
        /// <summary>
        /// Shares its event name with PostStageScoreKey, but the two declare different parameter
        /// types and orders. Adapters that read values by index therefore see two layouts under one
        /// name.
        /// </summary>
        public static readonly EventKey<int, string, int> PostScoreKey = new EventKey<int, string, int>(EventName.PostScore, ParameterName.Score, ParameterName.ScoreGroup, ParameterName.ContinueCount);
        public static readonly EventKey<int> PostBestScoreKey = new EventKey<int>(EventName.PostBestScore, ParameterName.Score);
        /// <summary>
        /// Shares its event name with UnlockGroupAchievementKey, so name-based filters such as
        /// Tenjin's default accept both keys.
        /// </summary>
        public static readonly EventKey<string> UnlockAchievementKey = new EventKey<string>(EventName.UnlockAchievement, ParameterName.AchievementId);

        static EventKey<string, string> unlockGroupAchievementKey;
        public static EventKey<string, string> UnlockGroupAchievementKey {
            get {
                // Built on the first read and reused afterwards, so every caller, and any
                // EventKeyListFilter holding it, sees the same instance.
                if ( unlockGroupAchievementKey == null ) {
                    unlockGroupAchievementKey = new EventKey<string, string>(EventName.UnlockAchievement, ParameterName.AchievementGroup, ParameterName.AchievementId);
                    // The group sits at index 0 and the id at index 1, so this makes single-value
                    // adapters such as Tenjin send the achievement id rather than the group.
                    unlockGroupAchievementKey.MainParamIndex = 1;
                }
                return unlockGroupAchievementKey;
            }
        }

        public static readonly EventKey<int> PostRateScoreKey = new EventKey<int>(EventName.PostRateScore, ParameterName.Score);

        public static EventKey<int> CreateExtKey(string key) {
            // Lower-cases the key, so CreateExtKey("Coins") names the event "post_ext_coins". Each
            // call makes a new instance, which an identity-based filter built from an earlier call
            // will not match. A null key throws NullReferenceException from ToLower.
            return new EventKey<int>( string.Format("post_ext_{0}",key.ToLower()), ParameterName.Value);
        }

        public static EventKey<int> CreateExtBestKey(string key) {
            // Same pattern with a "_best" suffix: "Coins" becomes "post_ext_coins_best".
            return new EventKey<int>(string.Format("post_ext_{0}_best", key.ToLower()), ParameterName.Value);
        }

        static EventKey<string> startStageKey;
        public static EventKey<string> StartStageKey {
            get {
                if ( startStageKey == null ) {
                    startStageKey = new EventKey<string>(EventName.StartStage, ParameterName.StageName);
                }
                return startStageKey;
            }
        }

        static EventKey<string, bool> endStageKey;
        public static EventKey<string, bool> EndStageKey {
            get {
                if ( endStageKey == null ) {
                    endStageKey = new EventKey<string, bool>(EventName.EndStage, ParameterName.StageName, ParameterName.Success);
                }
                return endStageKey;
            }
        }

        static EventKey<string> firstStartStageKey;
        public static EventKey<string> FirstStartStageKey {
            get {
                if ( firstStartStageKey == null ) {
                    firstStartStageKey = new EventKey<string>(EventName.StartStageFirst, ParameterName.StageName);
                }
                return firstStartStageKey;
            }
        }

        static EventKey<string, int> firstClearStageKey;
        public static EventKey<string, int> FirstClearStageKey {
            get {
                if ( firstClearStageKey == null ) {
                    firstClearStageKey = new EventKey<string,int>(EventName.ClearStageFirst, ParameterName.StageName, ParameterName.FailureCountBeforeClear);
                }
                return firstClearStageKey;
            }
        }


        static EventKey<string, long, int> postStageScoreKey;
        public static EventKey<string,long,int> PostStageScoreKey {
            get {
                if ( postStageScoreKey == null ) {
                    // Score is declared long here, not int as in PostScoreKey. A value passed for
                    // it must be boxed as long, because the Firebase converter unboxes by the
                    // declared type.
                    postStageScoreKey = new EventKey<string, long, int>(EventName.PostScore, ParameterName.StageName, ParameterName.Score, ParameterName.ContinueCount);
                }
                return postStageScoreKey;
            }
        }

        static EventKey play10TimesKey;
        public static EventKey Play10TimesKey
        {
            get
            {
                if (play10TimesKey == null)
                {
                    // A key with no parameters: Unity Analytics sends it by name alone, without a
                    // dictionary, as long as no values are passed.
                    play10TimesKey = new EventKey(EventName.Play10Times);
                }
                return play10TimesKey;
            }
        }

        public static readonly EventKey<string> StartInterstitialAdKey = new EventKey<string>(EventName.StartInterstitialAd, ParameterName.AdKey);
        public static readonly EventKey<string> ClickInterstitialAdKey = new EventKey<string>(EventName.ClickInterstitialAd, ParameterName.AdKey);
        public static readonly EventKey<string, string> StartCrossPromotionAdKey = new EventKey<string, string>(EventName.StartCrossPromotionAd, ParameterName.AppIdentifierKey, ParameterName.AdFileNameKey);
        public static readonly EventKey<string, string> ClickCrossPromotionAdKey = new EventKey<string, string>(EventName.ClickCrossPromotionAd, ParameterName.AppIdentifierKey, ParameterName.AdFileNameKey);
        public static readonly EventKey<string> EndInterstitialAdKey = new EventKey<string>(EventName.EndInterstitialAd, ParameterName.AdKey);
        public static readonly EventKey<string> NotLoadedInterstitialAdKey = new EventKey<string>(EventName.NotLoadedInterstitialAd, ParameterName.AdKey);
        public static readonly EventKey<string> StartRewardAdKey = new EventKey<string>(EventName.StartRewardAd, ParameterName.AdKey);
        public static readonly EventKey<string> ClickRewardAdKey = new EventKey<string>(EventName.ClickRewardAd, ParameterName.AdKey);
        /// <summary>
        /// Tenjin sends only the ad key at index 0; the Firebase adapter turns the bool into 1 or
        /// 0.
        /// </summary>
        public static readonly EventKey<string, bool> EndRewardAdKey = new EventKey<string, bool>(EventName.EndRewardAd, ParameterName.AdKey, ParameterName.AdWatchAll);
        public static readonly EventKey<string> NotLoadedRewardAdKey = new EventKey<string>(EventName.NotLoadedRewardAd, ParameterName.AdKey);
        public static readonly EventKey<string> ShowBannerKey = new EventKey<string>(EventName.ShowBanner, ParameterName.AdKey);
        public static readonly EventKey<string> ClickBannerKey = new EventKey<string>(EventName.ClickBanner, ParameterName.AdKey);

        public static readonly EventKey<string, int> GetSkinKey = new EventKey<string, int>(EventName.GetSkin, ParameterName.SkinId, ParameterName.Quantity);
        public static readonly EventKey<string> ChangeSkinKey = new EventKey<string>(EventName.ChangeSkin, ParameterName.SkinId);

        public static EventKey<string, int> CreateGetAnyItemEventKey(string inGameItemType) {
            // Both the event name and the id parameter name come from the item type: "gem" gives
            // the event "gem_get" with parameters "gem_id" and Quantity. A new key is created on
            // every call.
            return new EventKey<string, int>(String.Format(EventName.GetAnyItem, inGameItemType), String.Format(ParameterName.AnyItemId, inGameItemType), ParameterName.Quantity);
        }
        public static EventKey<string, int> CreateConsumeAnyItemEventKey(string inGameItemType) {
            return new EventKey<string, int>(String.Format(EventName.ConsumeAnyItem, inGameItemType), String.Format(ParameterName.AnyItemId, inGameItemType), ParameterName.Quantity);
        }
    }
}
