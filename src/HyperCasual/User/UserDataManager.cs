using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HyperCasual.User
{
    /// <summary>
    /// The player's totals: login days, games, continues, scores, named extension values and
    /// virtual coins. Kept encrypted in PlayerPrefs and saved on every change.
    /// </summary>
    public class UserDataManager : SettingsObject<UserDataManager>, IInitializable
    {
        [Serializable]
        public class VirtualCoin
        {
            [SerializeField]
            internal string name;
            [SerializeField]
            internal long current;

            public long Current
            {
                get { return current; }
            }
        }

        [Serializable]
        public class ExtensionValue
        {
            [SerializeField]
            internal string name;
            [SerializeField]
            internal int best;
            [SerializeField]
            internal int total;

            public int Best
            {
                get { return best; }
            }

            public int Total
            {
                get { return total; }
            }
        }

        [Serializable]
        private class UserData
        {
            public long installTicks;
            public long lastLoginTicks;
            public int totalLoginDays;
            public int continuousLoginDays;
            public int totalGames;
            public int totalContinues;
            public int bestScore;
            public int totalScore;
            public List<ExtensionValue> extensionValues = new List<ExtensionValue>();
            public List<VirtualCoin> virtualCoins = new List<VirtualCoin>();
        }

        private const string UserDataKey = "UserDataKey";

        [NonSerialized]
        private UserData data;

        /// <summary>
        /// The first run records the install time.
        /// </summary>
        public void Init()
        {
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;

            data = IOUtility.PlayerPrefs.LoadEncryptedObject<UserData>(UserDataKey);
            if (data == null)
            {
                data = new UserData { installTicks = DateTime.Now.Ticks };
                SaveData();
            }
        }

        public void Login()
        {
            Login(DateTime.Now);
        }

        /// <summary>
        /// Counts the day of now once: a login the day after the last one adds to the continuous
        /// days, a later one starts them again at 1.
        /// </summary>
        public void Login(DateTime now)
        {
            DateTime today = now.Date;
            DateTime last = new DateTime(data.lastLoginTicks);
            if (data.totalLoginDays > 0 && today <= last)
            {
                return;
            }
            bool isNextDay = data.totalLoginDays > 0 && today == last.AddDays(1);
            data.continuousLoginDays = isNextDay ? data.continuousLoginDays + 1 : 1;
            data.totalLoginDays++;
            data.lastLoginTicks = today.Ticks;
            SaveData();
        }

        public TimeSpan GetTimeSpanFromInstall()
        {
            return DateTime.Now - new DateTime(data.installTicks);
        }

        public int GetTotalLoginDays()
        {
            return data.totalLoginDays;
        }

        public int GetContinuousLoginDays()
        {
            return data.continuousLoginDays;
        }

        /// <summary>
        /// Returns the new total.
        /// </summary>
        public int IncrementGamePlayCount(int count)
        {
            data.totalGames += count;
            SaveData();
            return data.totalGames;
        }

        public void IncrementContinueCount(int count)
        {
            data.totalContinues += count;
            SaveData();
        }

        /// <summary>
        /// Keeps the higher score as best and adds it to the total.
        /// </summary>
        public void AddScore(int score)
        {
            data.bestScore = Math.Max(data.bestScore, score);
            data.totalScore += score;
            SaveData();
        }

        public int GetTotalGames()
        {
            return data.totalGames;
        }

        public int GetTotalContinues()
        {
            return data.totalContinues;
        }

        public int GetBestScore()
        {
            return data.bestScore;
        }

        public int GetTotalScore()
        {
            return data.totalScore;
        }

        public IEnumerable<KeyValuePair<string, ExtensionValue>> AllExtensionValues
        {
            get { return data.extensionValues.Select(v => new KeyValuePair<string, ExtensionValue>(v.name, v)); }
        }

        /// <summary>
        /// 0 for a name never recorded.
        /// </summary>
        public int GetBestValue(string name)
        {
            var value = data.extensionValues.Find(v => v.name == name);
            return value == null ? 0 : value.best;
        }

        public int GetTotalValue(string name)
        {
            var value = data.extensionValues.Find(v => v.name == name);
            return value == null ? 0 : value.total;
        }

        /// <summary>
        /// The coin of this kind, starting at 0 the first time; null for an empty name.
        /// </summary>
        public VirtualCoin GetVirtualCoin(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            var coin = data.virtualCoins.Find(c => c.name == name);
            if (coin == null)
            {
                coin = new VirtualCoin { name = name };
                data.virtualCoins.Add(coin);
            }
            return coin;
        }

        public void EarnVirtualCoin(VirtualCoin coin, int amount)
        {
            coin.current += amount;
            SaveData();
        }

        /// <summary>
        /// Spends nothing and returns false when the coin holds less than amount.
        /// </summary>
        public bool SpendVirtualCoin(VirtualCoin coin, int amount)
        {
            if (coin.current < amount)
            {
                return false;
            }
            coin.current -= amount;
            SaveData();
            return true;
        }

        private void SaveData()
        {
            IOUtility.PlayerPrefs.SaveEncryptedObject(UserDataKey, data);
        }
    }
}
