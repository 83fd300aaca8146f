/*
 * Tracks which achievements are unlocked and persists that as a list of achievement keys through
 * IOUtility.PlayerPrefs under AchievementDataKey. Init runs once, loading the list and then
 * checking every achievement. The Check methods pull current statistics from UserDataManager,
 * collect still-locked achievements whose condition now holds, and pass them to UnlockAchievement.
 * That method records keys, sets flags, sends an analytics event per achievement, raises
 * OnAchievementUnlocked and saves. Coin-priced achievements unlock through TryPurchaseAchievement
 * instead. Because data stays null until Init, the checking, unlocking and IsUnlocked methods need
 * Init to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HyperCasual.Analytics;

namespace HyperCasual.User
{
    public class AchievementManager : SettingsObject<AchievementManager>, IInitializable
    {
        #region IInitializable Impletment

        bool IInitializable.IsInitialized => IsInitialized;

        #endregion

        /// <summary>
        /// Receives the batch unlocked by one check, which can be empty.
        /// </summary>
        public delegate void AchievementEventHandler(List<Achievement> unlocked);

        public event AchievementEventHandler OnAchievementUnlocked = null;

        [SerializeField]
        private List<AchievementBase> achievements = new List<AchievementBase>();

        [System.NonSerialized]
        private AchievementData data = null;

        private const string AchievementDataKey = "AchievementDataKey";


        [System.Serializable]
        private class AchievementData
        {
            public List<string> UnlockedAchievementKeys = new List<string>();
        }


        public void Init()
        {
            // Repeated calls do nothing, so saved data is loaded only once.
            if (IsInitialized)
            {
                return;
            }

            IsInitialized = true;

            LoadData();
            CheckAllAchievements();
        }

        public void CheckAllAchievements()
        {
            CheckLoginAchievements();
            CheckGameAchievements();
        }

        public void CheckLoginAchievements()
        {
            var manager = UserDataManager.Instance;

            List<Achievement> completed = new List<Achievement>();
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalLoginDays, manager.GetTotalLoginDays()));
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.ContinuousLoginDays, manager.GetContinuousLoginDays()));
            UnlockAchievement(completed);
        }

        public void CheckGameAchievements()
        {
            var manager = UserDataManager.Instance;

            List<Achievement> completed = new List<Achievement>();
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalGames, manager.GetTotalGames()));
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.BestScore, manager.GetBestScore()));
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalScore, manager.GetTotalScore()));
            completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalContinueTimes, manager.GetTotalContinues()));

            // Each custom parameter is checked twice, against its running total and against its
            // best value. The key argument lets only achievements for that parameter match.
            foreach (var param in SettingsObject<UserDataManager>.Instance.AllExtensionValues)
            {
                var key = param.Key;
                var value = param.Value;

                completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalExtensionParam, value.Total, key));
                completed.AddRange(FindCompletedAchievements(Achievement.AchievementType.BestExtensionParam, value.Best, key));
            }
            UnlockAchievement(completed);
        }

        private List<Achievement> FindCompletedAchievements(Achievement.AchievementType type, int value, string key = "")
        {
            // Null entries and already unlocked ones are skipped, so an achievement is unlocked at
            // most once until it is locked again.
            return achievements.OfType<Achievement>().Where(a => a != null && !a.IsUnlocked && a.Type == type && a.IsCompleted(value, key)).ToList();
        }

        private void UnlockAchievement(List<Achievement> completed)
        {
            // The event fires and the data is saved even when completed is empty.
            data.UnlockedAchievementKeys.AddRange(completed.Select(a => a.GetKey()));

            foreach (var a in completed)
            {
                a.Unlock();
                // Analytics receives a freshly rebuilt key, while the saved list above took the
                // cached one.
                string key = a.GetKey(true);
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.UnlockAchievementKey, key);
            }

            if (OnAchievementUnlocked != null)
            {
                OnAchievementUnlocked(completed);
            }

            SaveData();
        }

        public bool TryPurchaseAchievement(string itemName)
        {
            // Picks the first still-locked achievement with this item name; if none is found, the
            // call returns false.
            var item = achievements.OfType<PayCoinAchievement>().Where(a => !a.IsUnlocked && a.ItemName == itemName).FirstOrDefault();
            return TryPurchaseAchievement(item);
        }

        public bool TryPurchaseAchievement(PayCoinAchievement item)
        {
            if (item == null)
            {
                return false;
            }

            // ParamName names the virtual coin to pay with and Value is the price. A missing coin
            // or a failed spend leaves the achievement locked.
            var param = UserDataManager.Instance.GetVirtualCoin(item.ParamName);
            if (param == null)
            {
                return false;
            }

            if (UserDataManager.Instance.SpendVirtualCoin(param, item.Value))
            {
                item.Unlock();

                string key = item.GetKey(true);
                data.UnlockedAchievementKeys.Add(key);
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.UnlockAchievementKey, key);

                SaveData();

                return true;
            }
            return false;
        }

        /// <summary>
        /// A null achievement counts as unlocked, and the answer comes from the saved key list
        /// rather than the achievement's flag.
        /// </summary>
        public bool IsUnlocked(AchievementBase achievement)
        {
            if (achievement == null)
            {
                return true;
            }
            return data.UnlockedAchievementKeys.Contains(achievement.GetKey());
        }

        private void LoadData()
        {
            foreach (var a in achievements)
            {
                // isUnlocked is serialized into the asset, so every flag is cleared first and the
                // saved key list alone decides which achievements start unlocked.
                a.Lock();
            }

            data = IOUtility.PlayerPrefs.LoadEncryptedObject<AchievementData>(AchievementDataKey);
            if (data == null)
            {
                data = new AchievementData();
            }
            else
            {
                foreach (var unlocked in data.UnlockedAchievementKeys)
                {
                    // SingleOrDefault throws if two achievements share a key; saved keys that
                    // match none are ignored but stay in the list.
                    var a = achievements.Where(b => b.GetKey() == unlocked).SingleOrDefault();
                    if (a != null)
                    {
                        a.Unlock();
                    }
                }
            }
        }

        private void SaveData()
        {
            IOUtility.PlayerPrefs.SaveEncryptedObject(AchievementDataKey, data);
        }

        [ContextMenu("Reset AchievementData")]
        public void ResetData()
        {
            IOUtility.PlayerPrefs.DeleteEncryptedKey(AchievementDataKey);

            data = new AchievementData();

            foreach (var a in achievements)
            {
                a.Lock();
            }
        }
    }
}
