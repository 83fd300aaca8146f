/*
 * Settings asset that builds a list of games to promote from the preset settings, leaving out any
 * entry whose AppIdentifier equals the running app's identifier, and hands entries out in
 * round-robin order from a random start. Init runs once: it loads the list, records a platform
 * string and requests the advertising ID asynchronously. AdvertisingId stays empty until that
 * callback arrives with tracking enabled. GetNextAvailableCrossPromotionAdSetting needs Init to
 * have run first, since the list is created there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HyperCasual.CrossPromotion
{
    public class CrossPromotionAdManager : SettingsObject<CrossPromotionAdManager>, IInitializable
    {
        [SerializeField]
        private CrossPromotionAdSettings presetCrossPromotionAdSettings;

        public string AdvertisingId { get; private set; }

        public string PlatformString { get; private set; }

        private List<CrossPromotionAdSetting> availableCrossPromotionAdSettings;

        private int currentCrossPromotionAdIndex;

        public void Init()
        {
            if (IsInitialized) return;
            // Set before loading so that a repeated Init call returns at once.
            IsInitialized = true;

            LoadData();
            LoadDeviceInformation();
        }

        private void LoadData()
        {
            availableCrossPromotionAdSettings = new List<CrossPromotionAdSetting>();

            if (presetCrossPromotionAdSettings != null)
            {
                availableCrossPromotionAdSettings.AddRange(presetCrossPromotionAdSettings.settings.Where(setting => setting.AppIdentifier != Application.identifier));
            }

            // Integer Random.Range excludes its upper bound, so three entries give 0 to 2. With
            // zero entries it returns 0, and the getter then returns null.
            currentCrossPromotionAdIndex = Random.Range(0, availableCrossPromotionAdSettings.Count);
        }

        private void LoadDeviceInformation()
        {
            LoadPlatform();
            LoadAdID();
        }

        private void LoadPlatform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    PlatformString = "ios";
                    break;
                case RuntimePlatform.Android:
                    PlatformString = "android";
                    break;
                default:
                    // Every other platform, the editor included, gets an empty string.
                    PlatformString = string.Empty;
                    break;
            }
        }

        private void LoadAdID()
        {
            AdvertisingId = string.Empty;
            Application.RequestAdvertisingIdentifierAsync(
                (advertisingId, trackingEnabled, error) =>
                {
                    // Keeps the empty string when tracking is off or no ID came back.
                    if (trackingEnabled && advertisingId != null)
                        AdvertisingId = advertisingId;
                }
            );
        }

        public CrossPromotionAdSetting GetNextAvailableCrossPromotionAdSetting()
        {
            if (availableCrossPromotionAdSettings.Count == 0)
            {
                return null;
            }

            // The index advances before the read, so the first call returns the entry after the
            // random start. With three entries and index 2, (2+1)%3 gives 0.
            var nextIndex = (currentCrossPromotionAdIndex + 1) % availableCrossPromotionAdSettings.Count;
            var setting = availableCrossPromotionAdSettings.ElementAtOrDefault(nextIndex);
            currentCrossPromotionAdIndex = nextIndex;

            return setting;
        }

        bool IInitializable.IsInitialized { get { return IsInitialized; } }
    }
}
