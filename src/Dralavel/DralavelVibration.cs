/*
 * Singleton that turns five named vibration strengths into calls on the vibration manager, each
 * sent through one private gate. The gate reads the Config singleton first, so the settings flag
 * can switch off every vibration in one place. Each public method returns whatever the gate
 * returns.
 */
using System;
using UnityEngine;
using HyperCasual;
using HyperCasual.Vibration;

namespace Dralavel
{
    public class DralavelVibration : SingletonMonoBehaviour<DralavelVibration>
    {
        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Common);
        }

        public bool LightVibrate()
        {
            return Vibrate(VibrationManager.VibrationType.ImpactLight);
        }

        public bool MediumVibrate()
        {
            return Vibrate(VibrationManager.VibrationType.ImpactMedium);
        }

        public bool HeavyVibrate()
        {
            return Vibrate(VibrationManager.VibrationType.ImpactHeavy);
        }

        public bool UnityVibrate()
        {
            return Vibrate(VibrationManager.VibrationType.UnityVibrate);
        }

        public bool SuccessVibrate()
        {
            return Vibrate(VibrationManager.VibrationType.NotificationSuccess);
        }

        private bool Vibrate(VibrationManager.VibrationType type)
        {
            // When vibration is turned off in the config, the manager is never called and false
            // comes back to the caller.
            if(!SingletonMonoBehaviour<Config>.Instance.CanPlayVibration)
            {
                return false;
            }
            return SettingsObject<VibrationManager>.Instance.Vibrate(type);
        }

    }
}
