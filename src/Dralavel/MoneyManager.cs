/*
 * Tracks a coin balance stored through UserDataManager's VirtualCoin alongside a separate
 * displayed amount. EarnOnView raises only the displayed amount and accumulates a pending total
 * that SaveEarnMoney later commits, whereas Earn and SpendMoney commit immediately. Listeners on
 * onUpdateAmountAction receive the displayed amount, never the stored one.
 */
using UnityEngine;
using HyperCasual.User;

namespace Dralavel
{
    public class MoneyManager : SingletonMonoBehaviour<MoneyManager>
    {
        private UserDataManager.VirtualCoin currentCoin;
        private UserDataManager userDataManager;

        const string Key = "VirtualCoin";
        /// <summary>
        /// The displayed balance can run ahead of currentCoin.Current by TotalEarnMoney until the
        /// pending total is saved.
        /// </summary>
        long viewedCurrentAmount;
        public long CurrentAmount { get { return viewedCurrentAmount; } }

        bool IsMaxMoney()
        { return 999999 < viewedCurrentAmount; }

        public event System.Action<long> onUpdateAmountAction;

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Manager);
            Prepare();
        }

        void Prepare()
        {
            userDataManager = UserDataManager.Instance;
            currentCoin = userDataManager.GetVirtualCoin(Key);
            viewedCurrentAmount = currentCoin.Current;
            UpdateMoney();
            // Prepare runs in Awake, so listeners that subscribe afterwards miss this first
            // update.
            TotalGetCoinCount = 0;
        }

        void UpdateMoney()
        {
            if (!onUpdateAmountAction.IsNullOrEmpty())
            {
                onUpdateAmountAction(CurrentAmount);
            }
        }

        /// <summary>
        /// 画面に表示している数値を変更する
        /// </summary>
        /// <param name="value"></param>
        public void EarnOnView(int value)
        {
            if (IsMaxMoney()) { return; }
            // For example, with a display of 100, two EarnOnView(5) calls give a display of 110, a
            // TotalEarnMoney of 10 and a TotalGetCoinCount of 2, while the stored coin stays at
            // 100 until SaveEarnMoney.
            TotalEarnMoney += value;
            viewedCurrentAmount += value;
            UpdateMoney();
            TotalGetCoinCount += 1;
        }

        /// <summary>
        /// ゲーム中で入手したコイン
        /// </summary>
        public int TotalEarnMoney { get; private set; }
        /// <summary>
        /// ゲーム中で入手したコインの回数?
        /// </summary>
        public int TotalGetCoinCount { get; private set; }

        /// <summary>
        /// コインの累計を0にする
        /// </summary>
        public void ResetEarnMoney()
        {
            TotalEarnMoney = 0;
        }

        public void SaveEarnMoney()
        {
            // With nothing pending, the method returns without writing.
            if (TotalEarnMoney == 0) { return; }
            userDataManager.EarnVirtualCoin(currentCoin, TotalEarnMoney);
            // After the commit, the display is resynchronized to the stored value.
            viewedCurrentAmount = currentCoin.Current;
            TotalEarnMoney = 0;
        }

        /// <summary>
        /// 地道に表示されるお金が増加するシーケンスを作るならおそらく不必要になるかもしれない
        /// </summary>
        /// <param name="value"></param>
        public void Earn(int value)
        {
            if (IsMaxMoney()) { return; }
            userDataManager.EarnVirtualCoin(currentCoin, value);
            viewedCurrentAmount = currentCoin.Current;
            UpdateMoney();
        }

        /// <summary>
        /// 買えるかどうかを調べる
        /// </summary>
        public bool IsEnoughMoney(int idealAmount)
        {
            // Checks the stored balance and ignores unsaved on-screen earnings;
            // IsEnoughMoneyOnView checks the displayed amount instead.
            return currentCoin.Current >= idealAmount;
        }

        /// <summary>
        /// 所持可能かどうかを調べる
        /// </summary>
        public bool IsEnoughMoneyOnView(int idealAmount)
        {
            return viewedCurrentAmount >= idealAmount;
        }

        /// <summary>
        /// アプリケーションで参照するお金
        /// </summary>
        public bool SpendMoney(int amount)
        {
            // A zero amount succeeds without touching storage.
            if (amount == 0) { return true; }
            bool result = userDataManager.SpendVirtualCoin(currentCoin, amount);
            // The display is resynchronized even when the spend fails, but listeners are notified
            // only on success; the result comes from UserDataManager.
            viewedCurrentAmount = currentCoin.Current;
            if (result)
            {
                UpdateMoney();
            }
            return result;
        }
    }
}
