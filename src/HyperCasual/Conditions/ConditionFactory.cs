using System;
using HyperCasual.Ads;
using HyperCasual.User;
using UnityEngine;

namespace HyperCasual.Conditions
{
    /// <summary>
    /// Conditions that compare a live value, read at each check, with a fixed one:
    /// value op target.
    /// </summary>
    public static class ConditionFactory
    {
        private class Comparison : Condition
        {
            private readonly Func<double> value;
            private readonly Calculator.CompareOperation operation;
            private readonly double target;

            public Comparison(Func<double> value, Calculator.CompareOperation operation, double target)
            {
                this.value = value;
                this.operation = operation;
                this.target = target;
            }

            public override bool IsSatisfied()
            {
                // value op target holds exactly when the sign of their comparison op 0 does.
                return Calculator.Calculate(value().CompareTo(target), operation, 0);
            }
        }

        /// <summary>
        /// Seconds since the app started.
        /// </summary>
        public static Condition IntervalFromOpen(float seconds, Calculator.CompareOperation operation)
        {
            return new Comparison(() => Time.realtimeSinceStartup, operation, seconds);
        }

        /// <summary>
        /// Seconds since the last interstitial ad was closed.
        /// </summary>
        public static Condition IntervalFromLastInterstitialAd(float seconds, Calculator.CompareOperation operation)
        {
            return new Comparison(() => SettingsObject<AdManager>.Instance.GetTimeSpanFromLastInterstitial().TotalSeconds, operation, seconds);
        }

        /// <summary>
        /// Seconds since the first launch.
        /// </summary>
        public static Condition IntervalFromInstall(int seconds, Calculator.CompareOperation operation)
        {
            return new Comparison(() => SettingsObject<UserDataManager>.Instance.GetTimeSpanFromInstall().TotalSeconds, operation, seconds);
        }

        /// <summary>
        /// Games played since the last interstitial ad was closed.
        /// </summary>
        public static Condition PlayCountFromLastInterstitialAd(int count, Calculator.CompareOperation operation)
        {
            return new Comparison(() => SettingsObject<UserDataManager>.Instance.GetTotalGames() - SettingsObject<AdManager>.Instance.GetTotalGamesOnLastInterstitial(), operation, count);
        }
    }

    public static class DefaultConditionFactory
    {
        /// <summary>
        /// At least 30 seconds since the app started and since the last interstitial.
        /// </summary>
        public static Condition CreateDefaultConditionToShowInterstitalAds()
        {
            return new AllCondition(
                ConditionFactory.IntervalFromOpen(30f, Calculator.CompareOperation.GreaterThanOrEqualTo),
                ConditionFactory.IntervalFromLastInterstitialAd(30f, Calculator.CompareOperation.GreaterThanOrEqualTo));
        }
    }
}
