/*
 * A settings asset that keeps per-provider consent answers as Ternary values in a ConsentData
 * record and exposes them through read-only accessors. ConsentData.IsDecided returns false in
 * every case, so the public IsDecided does too, and IsSensitiveRegionForGeisha also returns false.
 * Init does nothing outside play mode and returns early when already initialized or while
 * isInitializing is set. ShowLog writes to the console only when showsDebugLog is on and the build
 * is a debug build or the editor.
 */
using System;
using UnityEngine;

namespace HyperCasual.Consent
{
    public class ConsentManager : SettingsObject<ConsentManager>, IInitializable
    {
        public const string PrivacyPolicyURL = "";

        public const string TermsURL = "";

        private const string ConsentKey = "consent";

        [Serializable]
        private class ConsentData
        {
            public Ternary IsSensitiveRegionForGeisha;

            public Ternary ConsentToGeisha;

            public Ternary IsSensitiveRegionForAppLovin;

            public Ternary ConsentToAppLovin;

            public bool IsDecided
            {
                get { return false; }
            }
        }

        [SerializeField]
        private GameObject consentDialogPrefab;

        [Header("Debug")]
        [SerializeField]
        private bool showsDebugLog;

        [SerializeField]
        private bool isSensitiveRegionForDebug;

        /// <summary>
        /// Ten-second default, editable in the Inspector because the field is serialized.
        /// </summary>
        [SerializeField]
        private UnityTimeSpan timeoutSpan = UnityTimeSpan.CreateFromTotalSeconds(10);

        /// <summary>
        /// NonSerialized keeps the runtime consent answers out of the asset's saved data, so they
        /// exist only in memory.
        /// </summary>
        [NonSerialized]
        private ConsentData _consent = new ConsentData();

        [NonSerialized]
        private ConsentDialog dialog;

        [NonSerialized]
        private bool isInitializing;

        private ConsentData consent
        {
            get { return _consent; }
        }

        private ConsentDialog Dialog
        {
            get { return dialog; }
        }

        public bool IsDecided
        {
            get { return consent.IsDecided; }
        }

        public bool IsSensitiveRegionForGeisha()
        {
            return false;
        }

        public Ternary IsConsentedToGeisha()
        {
            return consent.ConsentToGeisha;
        }

        public void Init()
        {
            if (Application.isPlaying == false)
            {
                return;
            }

            if (IsInitialized)
            {
                return;
            }

            if (isInitializing)
            {
                return;
            }
        }

        private void ShowDialogForConsentToGeisha(Action accepted)
        {
            // no consent dialog
        }

        private void ShowIndicator()
        {

        }

        private void OpenPrivacyPolicy()
        {
        }

        private void SetConsentToGeisha(Ternary state)
        {

        }

        private void ActivateManagers()
        {
        }

        private void ActivateAnalyticsManager(bool isConsentedToGeisha)
        {
        }

        private void ActivateAdManager(bool isConsentedToGeisha)
        {
        }

        private void ActivateRemoteConfigManager(bool isConsentedToGeisha)
        {
        }

        private void HideAll()
        {
        }

        private void ShowLog(string message)
        {
            if (showsDebugLog == false)
            {
                return;
            }

            // Both checks must pass, so a release player build stays silent even with
            // showsDebugLog set.
            if (Debug.isDebugBuild == false && Application.isEditor == false)
            {
                return;
            }

            Debug.Log(message);
        }

        private void ResetConsentData()
        {
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Explicit interface member that forwards to the IsInitialized flag available here, so
        /// callers through IInitializable see the same value.
        /// </summary>
        bool IInitializable.IsInitialized { get { return IsInitialized; } }
    }
}
