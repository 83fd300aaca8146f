/*
 * Plain-object singleton that sends the personalized or non-personalized choice to the same Java
 * consent class. It passes the current Android activity and the fixed publisher identifier, so no
 * GameObject is needed to make the call.
 */
using UnityEngine;
namespace HyperCasual.Consent {
    public class AdmobConsentChecker {
        private static AdmobConsentChecker instance;
        private const string PublisherIdentifier = "pub-YOUR_PUBLISHER_ID";
        private static AndroidJavaClass consent = new AndroidJavaClass("com.torravan.admobconsent.AdMobConsent");
        private static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        private AdmobConsentChecker() { }
        public static AdmobConsentChecker Instance {
            get {
                // Created on first access; the private constructor keeps this the only instance.
                if (instance == null) {
                    instance = new AdmobConsentChecker();
                }
                return instance;
            }
        }
        public void SetAdConsent(bool personalized) {
            if (personalized) {
                _setAdMobPersonalized(PublisherIdentifier);
            }
            else {
                _setAdMobNonPersonalized(PublisherIdentifier);
            }
        }
        private static AndroidJavaObject context {
            // Fetched from the UnityPlayer class on each call, so it follows whichever activity is
            // running.
            get { return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"); }
        }
        private static void _setAdMobPersonalized(string publisherIdentifier) {
            consent.CallStatic("setAdMobPersonalized", context, PublisherIdentifier);
        }
        private static void _setAdMobNonPersonalized(string publisherIdentifier) {
            consent.CallStatic("setAdMobNonPersonalized", context, PublisherIdentifier);
        }
    }
}
