/*
 * Sends each analytics event to every registered adapter through a lazily built singleton that is
 * itself an adapter, so callers have a single entry point. Debug builds register only the console
 * logger. Release builds also add the Tenjin and Unity Analytics adapters and whatever the
 * Firebase and Facebook factories return. Activate initializes the service behind each registered
 * adapter, passing the consent flag to Tenjin and Firebase, and then sets up deep linking.
 * LogPayment reports store purchases to Tenjin outside the event path.
 */
using HyperCasual.Analytics.Adapters;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using HyperCasual.Store.Purchase;

namespace HyperCasual.Analytics {
    public class AnalyticsManager : AnalyticsAdapter {

        private static AnalyticsManager instance;

        public bool IsActivated { get; protected set; }

        List<AnalyticsAdapter> adapters = new List<AnalyticsAdapter>();

        public AnalyticsManager()
        {
        }

        public void Activate(bool isConsented) {
            // Services are initialized in adapter registration order, once for each adapter of
            // that type in the list.
            foreach (var _adapter in this.adapters) {
                // init [tenjin]
                if (_adapter is TenjinAdapter) {
                    AnalyticsServices.Instance.InitTenjin(isConsented);
                }
                // init [firebase_analytics]
                else if (_adapter is FirebaseAnalyticsAdapter)
                {
                    AnalyticsServices.Instance.InitFirebaseAnalytics(isConsented);
                }
                // init [facebook_analytics]
                else if (_adapter is FacebookAnalyticsAdapter) {
                    AnalyticsServices.Instance.InitFacebookAnalytics();
                }
                // init [unity_analytics]
                else if (_adapter is UnityAnalyticsAdapter) {
                    // nothing to do
                } else if (_adapter is UnityLogAnalyticsAdapter) {
                    Debug.Log("Initizalize AnalyticsServices.");
                }
            }
            // Runs after the loop whichever adapters are registered, including in debug builds
            // that hold only the logger.
            AnalyticsServices.Instance.SetDeeplink();
        }

        public static AnalyticsManager Instance {
            get {
                if (instance == null) {
                    // The build type is checked only on first access; after that the cached
                    // instance is returned.
                    if (Debug.isDebugBuild) {
                        instance = CreateForDebug();
                    }
                    else {
                        instance = CreateForRelease();
                    }
                }
                return instance;
            }
        }
        
        private static AnalyticsManager CreateForRelease() {
            var analyticsManager = new AnalyticsManager();
            analyticsManager.AddAdapter(new UnityLogAnalyticsAdapter());
            analyticsManager.AddAdapter(TenjinAdapter.CreateDefault());
            analyticsManager.AddAdapter(FirebaseAnalyticsAdapter.CreateDefault());
            analyticsManager.AddAdapter(FacebookAnalyticsAdapter.CreateDefault());
            analyticsManager.AddAdapter(UnityAnalyticsAdapter.CreateDefault());
            return analyticsManager;
        }

        private static AnalyticsManager CreateForDebug() {
            var analyticsManager = new AnalyticsManager();
            analyticsManager.AddAdapter(new UnityLogAnalyticsAdapter());
            return analyticsManager;
        }

        private void AddAdapter(IAdapter adapter) {
            // A null argument, such as a factory that returns null, fails the type test and is
            // skipped, so the list never holds null.
            if( adapter is AnalyticsAdapter ) {
                this.adapters.Add(adapter as AnalyticsAdapter);
            }
        }

        private void RemoveAdapter(IAdapter adapter) {
            if (adapter is AnalyticsAdapter) {
                this.adapters.Remove(adapter as AnalyticsAdapter);
            }
        }

        protected internal override bool _SendEvent(IEventKey eventKey,object[] parameters)
        {
            bool ret = false;
            foreach( var adapter in this.adapters) {
                try {
                    // The |= operator on bool always evaluates its right side, so every adapter
                    // gets the event even after one returns true. The result is true if any
                    // adapter handled the event.
                    ret |= adapter._SendEvent(eventKey, parameters);
                }catch(Exception e) {
                    Debug.LogWarningFormat("Fail to send event:{0} @ {1}", eventKey, adapter.GetType());
                    Debug.LogWarning(e);
                }
            }
            return ret;
        }

        public void LogPayment( Product product ) {
            // Nothing is recorded unless Tenjin has been initialized.
            if (AnalyticsServices.Instance.IsTenjinInited)
            {
                try {
                    // The receipt JSON holds a Payload string that is itself JSON with the Google
                    // purchase data and signature, hence the two parsing steps. Quantity is fixed
                    // at 1 and the decimal price is converted to double. Any parsing or sending
                    // failure is caught and logged.
                    UnityReceipt unityReceipt = JsonUtility.FromJson<UnityReceipt>(product.receipt);
                    GooglePayload googlePayload = JsonUtility.FromJson<GooglePayload>(unityReceipt.Payload);
                    AnalyticsServices.Instance.TenjinService.Transaction(product.definition.id, product.metadata.isoCurrencyCode, 1, (double)product.metadata.localizedPrice, null, googlePayload.json, googlePayload.signature);
                }catch(Exception e) {
                    Debug.LogWarningFormat("Fail to log payment:{0} @ Tenjin", product.definition.id);
                    Debug.LogWarning(e);
                }
            }
        }
    }
}
