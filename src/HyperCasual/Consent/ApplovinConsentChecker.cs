/*
 * Tracks whether ad consent rules apply to the user and whether consent was given, storing both as
 * Ternary values in PlayerPrefs. Init registers a handler for the Max SDK initialization event.
 * When the event fires, the handler records the sensitivity, copies an existing consent from the
 * ConsentManager settings into the SDK, and reports through the callback whether ads may proceed.
 * IsDecided and ShouldShowIndicator read the same two keys and always return opposite results.
 * Reset deletes both keys, so later reads return PlayerPrefs' default 0 cast to Ternary.
 */
using HyperCasual;
using UnityEngine;
using System;
namespace HyperCasual.Consent {
    public class ApplovinConsentChecker : ConsentChecker {
        private static ApplovinConsentChecker instance;
        private const string KeyForSensitivity = "ApplovinSensitivity";
        private const string KeyForConsent = "ApplovinConsent";
        private Action<bool> finished;
        private ApplovinConsentChecker() { }
        public static ApplovinConsentChecker Instance {
            get {
                if (instance == null) {
                    instance = new ApplovinConsentChecker();
                }
                return instance;
            }
        }
        public override bool ShouldShowIndicator() {
            // A missing key reads as 0, cast to Ternary. The consent key matters only when
            // sensitivity is True.
            var sensitivity = (Ternary)PlayerPrefs.GetInt(KeyForSensitivity);
            if (sensitivity == Ternary.Undecided) {
                return true;
            }
            if (sensitivity == Ternary.True) {
                var consent = (Ternary)PlayerPrefs.GetInt(KeyForConsent);
                if (consent == Ternary.Undecided) {
                    return true;
                }
            }
            return false;
        }
        public override void Init(Action<bool> finished) {
            this.finished = finished;
            // The handler stays subscribed after it runs, and each further Init call adds one more
            // handler.
            MaxSdkCallbacks.OnSdkInitializedEvent += configuration =>{
                MaxSdkBase.ConsentDialogState applyState = configuration.ConsentDialogState;
                switch (applyState) {
                    case MaxSdkBase.ConsentDialogState.Applies:
                        PlayerPrefs.SetInt(KeyForSensitivity, (int)Ternary.True);
                        PlayerPrefs.Save();
                        // Consent comes only from the ConsentManager answer; when that answer is
                        // not True, finished(false) is reported and KeyForConsent is left unset.
                        var geishaConsent = SettingsObject<ConsentManager>.Instance.IsConsentedToGeisha() == Ternary.True;
                        if (geishaConsent) {
                            SetUserConsent();
                            finished(true);
                        }
                        else {
                            finished(false);
                        }
                        break;
                    case MaxSdkBase.ConsentDialogState.DoesNotApply:
                        PlayerPrefs.SetInt(KeyForSensitivity, (int)Ternary.False);
                        PlayerPrefs.Save();
                        finished(true);
                        break;
                    // Unknown stores nothing and leaves earlier PlayerPrefs values as they were;
                    // any other state invokes no callback.
                    case MaxSdkBase.ConsentDialogState.Unknown:
                        finished(true);
                        break;
                }
            };
        }
        public void SetUserConsent() {
            // Calls the Android SDK class directly, then stores True so later IsDecided checks see
            // consent as given.
            MaxSdkAndroid.SetHasUserConsent(true);
            PlayerPrefs.SetInt(KeyForConsent, (int)Ternary.True);
            PlayerPrefs.Save();
        }
        public override bool IsDecided() {
            Ternary sensitivity = (Ternary)PlayerPrefs.GetInt(KeyForSensitivity);
            if (sensitivity == Ternary.Undecided) {
                return false;
            }
            if (sensitivity == Ternary.True) {
                Ternary consent = (Ternary)PlayerPrefs.GetInt(KeyForConsent);
                if (consent == Ternary.Undecided) {
                    return false;
                }
            }
            return true;
        }
        public override void Reset() {
            PlayerPrefs.DeleteKey(KeyForConsent);
            PlayerPrefs.DeleteKey(KeyForSensitivity);
        }
        public override string GetSensitivity() {
            return ((Ternary)PlayerPrefs.GetInt(KeyForSensitivity)).ToString();
        }
        public override string GetConsent() {
            return ((Ternary)PlayerPrefs.GetInt(KeyForConsent)).ToString();
        }
    }
}
