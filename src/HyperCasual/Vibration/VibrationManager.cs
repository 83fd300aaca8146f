using System;
using UnityEngine;

namespace HyperCasual.Vibration
{
    /// <summary>
    /// Vibrates the device while enabled. Every type uses the engine's one vibration.
    /// </summary>
    public class VibrationManager : SettingsObject<VibrationManager>, IInitializable
    {
        public enum VibrationType
        {
            ImpactLight,
            ImpactMedium,
            ImpactHeavy,
            UnityVibrate,
            NotificationSuccess,
        }

        [NonSerialized]
        private bool isEnabled = true;

        public void Init()
        {
            IsInitialized = true;
        }

        public void SetEnable(bool enable)
        {
            isEnabled = enable;
        }

        /// <summary>
        /// Returns whether the device was told to vibrate.
        /// </summary>
        public bool Vibrate(VibrationType type)
        {
            if (!isEnabled)
            {
                return false;
            }
            Handheld.Vibrate();
            return true;
        }
    }
}
