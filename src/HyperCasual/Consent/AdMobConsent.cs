/*
 * Scene component that forwards the player's ad-personalization choice to a Java consent class
 * through Unity's Android bridge. It passes the current activity and the fixed publisher
 * identifier. The Java class handles are static and are created when the type is first used.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
namespace HyperCasual.Consent {
    public class AdMobConsent : MonoBehaviour {
        private const string PublisherIdentifier = "pub-YOUR_PUBLISHER_ID";
        private static AndroidJavaClass consent = new AndroidJavaClass("com.torravan.admobconsent.AdMobConsent");
        private static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        public void SetAdConsent(bool personalized) {
            // True calls the Java setAdMobPersonalized method; false calls
            // setAdMobNonPersonalized.
            if (personalized) {
                _setAdMobPersonalized(PublisherIdentifier);
            }
            else {
                _setAdMobNonPersonalized(PublisherIdentifier);
            }
        }
        private static AndroidJavaObject context {
            // Read again on every call, so the activity current at that moment is passed.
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
