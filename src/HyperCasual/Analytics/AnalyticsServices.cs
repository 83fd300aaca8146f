using System;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;
using UnityEngine.Analytics;

#if UNITY_ANDROID
using System.Security.Cryptography;
#endif
#if UNITY_IPHONE
#endif

namespace HyperCasual.Analytics {
    // Syntatic sugar
    public class AnalyticsServices {
        public const string DemoBundleId = "com.example.puzzlegame";
        private static AnalyticsServices instance;

        #region Keys
        const string CampaignIdPropertyName = "campaign_id";

        const string TenjinAPIKey = "YOUR_TENJIN_API_KEY";

        public const string DemoFacebookAppId = "YOUR_FACEBOOK_APP_ID";
        #endregion


        private string userId = string.Empty;

        public AnalyticsServices() { }

        public static AnalyticsServices Instance {
            get {
                if ( instance == null ) {
                    instance = new AnalyticsServices();
                }
                return instance;
            }
        }

        public string UserId {
            get {
                return this.userId;
            }
            set {
                this.userId = value;
                this.SetFirebaseAnalyticsUserId(this.userId);
                this.SetUnityAnalyticsUserId(this.userId);
            }
        }

        public bool IsInited {
            get {
                return this.IsTenjinInited && this.IsFirebaseAnalyticsInited;
            }
        }

        #region Syntatic Sugar

        public BaseTenjin TenjinService {
            get {
                return Tenjin.getInstance (TenjinAPIKey);
            }
        }
        #endregion

        #region Tenjin
        public bool IsTenjinInited {
            get;
            private set;
        }

        public void InitTenjin(bool isConsented)
        {
            
        }

        public void SetDeeplink()
        {
            
        }

        private void DeferredDeeplinkCallback(Dictionary<string, string> data){

        }

        private bool IfNotEmpty(Dictionary<string, string> data, string key, Action<string> action) {
            return false;
        }
        #endregion

        #region FirebaseAnalytics
        public bool IsFirebaseAnalyticsInited { get; private set; }

        public void InitFirebaseAnalytics(bool isConsented)
        {
            
        }

        private void SetFirebaseAnalyticsUserId(string userId)
        {
        }

        private void SetFirebaseFirstOpenProperty() {
            
        }

        private void SetFirebaseAdCampaignProperty(string campaignId) {
            
        }
        #endregion
        
        #region Facebook Analytics
        public bool IsFacebookAnalyticsInited {
            get {
                return false;
            }
        }

        public bool IsValidFacebookAnalyticsSettings {
            get {
                return false;
            }
        }

        public void InitFacebookAnalytics()
        {
            if (!this.IsValidFacebookAnalyticsSettings) {
                return;
            }
        }
        #endregion

        #region UnityAnalytics
        private void SetUnityAnalyticsUserId(string userId) {
            
        }
        #endregion

    }
}
