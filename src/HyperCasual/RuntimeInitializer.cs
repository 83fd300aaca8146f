/*
 * Runs once before the first scene loads and starts the game-wide managers in a fixed order.
 * Consent comes first, then the notification and cross-promotion managers only when their settings
 * exist, then achievements, and finally the user login.
 */
using HyperCasual.Consent;
using HyperCasual.CrossPromotion;
using HyperCasual.Notification;
using HyperCasual.User;
using UnityEngine;

namespace HyperCasual
{
	public class RuntimeInitializer
	{
		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void InitializeBeforeSceneLoad()
		{
            SettingsObject<ConsentManager>.Instance.Init();

            if (SettingsObject<ReengagementNotificationManager>.Exists())
            {
                SettingsObject<ReengagementNotificationManager>.Instance.Init();
            }

            if (SettingsObject<CrossPromotionAdManager>.Exists())
            {
                SettingsObject<CrossPromotionAdManager>.Instance.Init();
            }

            SettingsObject<AchievementManager>.Instance.Init();
            SettingsObject<UserDataManager>.Instance.Login();
        }
	}
}
