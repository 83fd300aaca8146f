/*
 * Abstract ScriptableObject holding the data every achievement shares: a serialized parameter
 * name, unlock text, threshold Value and unlocked flag. It also holds an unserialized key cache
 * that subclasses fill in GetKey.
 */
using UnityEngine;

namespace HyperCasual.User
{
    public abstract class AchievementBase : ScriptableObject
    {
        /// <summary>
        /// Not serialized, so GetKey rebuilds the key in each session.
        /// </summary>
        protected string key;
        [SerializeField]
        protected string paramName;
        [SerializeField]
        protected string howToUnlockText;
        [SerializeField]
        protected int value = 0;
        [SerializeField]
        protected bool isUnlocked = false;

        public abstract string GetKey(bool refresh = false);
        public abstract bool IsCompleted(int value, string key);
        public abstract string GetRatioText();
        public abstract float GetRatio();

        public string ParamName
        {
            get { return paramName; }
            internal set { paramName = value; }
        }

        public virtual string GetDescription()
        {
            // E.g. Value 5 and paramName coins give "5 coins in a game" when no unlock text is
            // set.
            return (!string.IsNullOrEmpty(howToUnlockText)) ? howToUnlockText : string.Format("{0} {1} in a game", Value, paramName);
        }

        public int Value
        {
            get { return value; }
        }

        public virtual bool IsUnlocked
        {
            get { return isUnlocked; }
        }

        /// <summary>
        /// Internal, so only code in this assembly changes the unlocked flag.
        /// </summary>
        internal void Lock()
        {
            isUnlocked = false;
        }

        internal void Unlock()
        {
            isUnlocked = true;
        }
    }
}
