using UnityEngine;

namespace HyperCasual.User
{
    /// <summary>
    /// Unlocked by paying Value coins of the kind named by ParamName, through
    /// AchievementManager.TryPurchaseAchievement.
    /// </summary>
    public class PayCoinAchievement : AchievementBase
    {
        [SerializeField]
        private string itemName;

        public string ItemName
        {
            get { return itemName; }
        }

        public override string GetKey(bool refresh = false)
        {
            if (refresh || string.IsNullOrEmpty(key))
            {
                key = string.Format("PayCoin_{0}_{1}_{2}", itemName, paramName, value);
            }
            return key;
        }

        /// <summary>
        /// True when value coins of the kind key are enough to pay.
        /// </summary>
        public override bool IsCompleted(int value, string key)
        {
            return key == paramName && value >= Value;
        }

        public override string GetDescription()
        {
            return (!string.IsNullOrEmpty(howToUnlockText)) ? howToUnlockText : string.Format("Pay {0} {1}", Value, paramName);
        }

        public override string GetRatioText()
        {
            return string.Format("{0}/{1}", GetCoins(), Value);
        }

        public override float GetRatio()
        {
            return IsUnlocked ? 1.0f : (float)GetCoins() / Value;
        }

        private long GetCoins()
        {
            var coin = UserDataManager.Instance.GetVirtualCoin(paramName);
            return coin == null ? 0 : coin.Current;
        }
    }
}
