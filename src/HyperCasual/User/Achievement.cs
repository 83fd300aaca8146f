/*
 * Defines a stat-threshold achievement. Its type picks which UserDataManager statistic it tracks,
 * and a compare operation tests that statistic against the inherited Value. GetKey builds the
 * identity string the manager persists, and IsCompleted decides unlocking. GetDescription,
 * GetRatioText and GetRatio produce display text and progress from the live statistic read by
 * GetCurrentValue. Extension types also use paramName to pick a named custom statistic.
 */
using UnityEngine;

namespace HyperCasual.User
{
    public class Achievement : AchievementBase
    {
        /// <summary>
        /// Unity serializes enum fields by number, so changing these explicit values would remap
        /// types already stored in assets.
        /// </summary>
        public enum AchievementType
        {
            TotalGames = 2,
            TotalLoginDays = 12,
            ContinuousLoginDays = 13,
            BestScore = 21,
            TotalScore = 22,
            TotalContinueTimes = 32,
            BestExtensionParam = 101,
            TotalExtensionParam = 102,
        }

        [SerializeField]
        private AchievementType type = new AchievementType();
        [SerializeField]
        private Calculator.CompareOperation compare = Calculator.CompareOperation.GreaterThanOrEqualTo;

        private bool isUsedSpecialDescription = false;

        /// <summary>
        /// The key is cached until refresh is requested or the cache is empty. E.g. type BestScore
        /// with value 100 gives BestScore_X_100, where X is Calculator.ToShortString(compare).
        /// Extension types insert paramName after the type name, so two parameters with equal
        /// thresholds get distinct keys.
        /// </summary>
        public override string GetKey(bool refresh = false)
        {
            if (refresh || string.IsNullOrEmpty(key))
            {
                switch (type)
                {
                    case AchievementType.BestExtensionParam:
                    case AchievementType.TotalExtensionParam:
                        key = string.Format("{0}_{1}_{2}_{3}", type.ToString(), paramName, Calculator.ToShortString(compare), value);
                        break;
                    default:
                        key = string.Format("{0}_{1}_{2}", type.ToString(), Calculator.ToShortString(compare), value);
                        break;
                }
            }
            return key;
        }

        public AchievementType Type
        {
            get { return type; }
        }

        public Calculator.CompareOperation Compare
        {
            get { return compare; }
        }

        /// <summary>
        /// Equality uses type, compare and Value only, and paramName takes no part. GetHashCode
        /// combines the same three fields, so equal objects hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            Achievement a = (Achievement)obj;
            return Type == a.Type && Compare == a.Compare && Value == a.Value;
        }

        public override int GetHashCode()
        {
            return Type.GetHashCode() ^ Compare.GetHashCode() ^ Value.GetHashCode();
        }

        /// <summary>
        /// Extension types complete only when the supplied key names this achievement's parameter;
        /// other types ignore key.
        /// </summary>
        public override bool IsCompleted(int value, string key)
        {
            switch (type)
            {
                case AchievementType.TotalExtensionParam:
                case AchievementType.BestExtensionParam:
                    return key == paramName && Calculator.Calculate(value, Compare, Value);
                default:
                    return Calculator.Calculate(value, Compare, Value);
            }
        }

        public override string GetDescription()
        {
            if (isUsedSpecialDescription)
            {
                return howToUnlockText;
            }

            // The template depends only on the type; an enum value outside the listed members gets
            // an empty string.
            switch (Type)
            {
                case AchievementType.TotalGames:
                    return string.Format("Play {0} times", Value);
                case AchievementType.TotalLoginDays:
                    return string.Format("Play {0} days in total", Value);
                case AchievementType.ContinuousLoginDays:
                    return string.Format("Play {0} consecutive days", Value);
                case AchievementType.BestScore:
                    return string.Format("Score {0} points in a game", Value);
                case AchievementType.TotalScore:
                    return string.Format("Score {0} points in total", Value);
                case AchievementType.TotalContinueTimes:
                    return string.Format("Continue {0} times in total", Value);
                case AchievementType.TotalExtensionParam:
                    return string.Format("Complete {0} {1} in total", Value, paramName);
                case AchievementType.BestExtensionParam:
                    return string.Format("Complete {0} {1} in a game", Value, paramName);
            }

            return string.Empty;
        }

        public override string GetRatioText()
        {
            var current = GetCurrentValue(type);
            var total = Value;
            return string.Format("{0}/{1}", current, total);
        }

        /// <summary>
        /// Unlocked achievements report full progress; otherwise the result is current / Value,
        /// e.g. 3 of 10 games gives 0.3. The result is not clamped, and a Value of 0 makes the
        /// float division yield infinity or NaN.
        /// </summary>
        public override float GetRatio()
        {
            if (IsUnlocked)
            {
                return 1.0f;
            }

            var current = GetCurrentValue(type);
            var total = Value;
            return (float)current / (float)total;
        }

        /// <summary>
        /// All eight declared types are mapped, so -1 only comes from an integer cast to the enum
        /// outside them.
        /// </summary>
        public int GetCurrentValue(AchievementType type)
        {
            switch (type)
            {
                case AchievementType.TotalLoginDays:
                    return UserDataManager.Instance.GetTotalLoginDays();
                case AchievementType.ContinuousLoginDays:
                    return UserDataManager.Instance.GetContinuousLoginDays();
                case AchievementType.BestScore:
                    return UserDataManager.Instance.GetBestScore();
                case AchievementType.TotalScore:
                    return UserDataManager.Instance.GetTotalScore();
                case AchievementType.TotalGames:
                    return UserDataManager.Instance.GetTotalGames();
                case AchievementType.TotalContinueTimes:
                    return UserDataManager.Instance.GetTotalContinues();
                case AchievementType.TotalExtensionParam:
                    return UserDataManager.Instance.GetTotalValue(paramName);
                case AchievementType.BestExtensionParam:
                    return UserDataManager.Instance.GetBestValue(paramName);
                default:
                    return -1;
            }
        }
    }
}
