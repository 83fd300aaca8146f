/*
 * Tracks the player's behaviour state and power-up mode, driven by callbacks that Prepare
 * registers on the sibling PlayerProvider. Activation makes the player operational, and a
 * deactivation event or the end of the goal sequence returns it to Ignore. Reactivate restores
 * Operational and Normal once the screen is no longer touched. Reaching the goal drops any
 * power-up and schedules a return to Ignore five seconds later. Power-up mode plays a vibration
 * pattern for as long as it lasts.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

/// <summary>
///     プレイヤーのステートマシン
/// </summary>
public class PlayerState : ActorState
{
    /// <summary>
    ///     パワーアップ中かどうか
    /// </summary>
    public enum Mode
    {
        Normal,
        PowerUp
    }

    /// <summary>現在のモード</summary>
    public Mode MyMode { get; set; }

    #region life cycle

    /// <summary>
    ///     初期化
    /// </summary>
    public void Prepare()
    {
        // Each call adds the handlers again, so calling Prepare twice would make every handler run
        // twice per event.
        PlayerProvider provider = GetComponent<PlayerProvider>();
        provider.onActivateAction += Activate;
        provider.onBecomeNormalAction += BecomeNormal;
        provider.onPowerUpAction += PowerUp;
        provider.onDeactivateAction += Deactivate;
        provider.onGoalAction += OnGoal;
    }

    /// <summary>
    ///     初期状態を決める
    /// </summary>
    public override void Init()
    {
        MyState = State.Ignore;
        MyMode = Mode.Normal;
    }

    #endregion

    #region state methods

    /// <summary>
    ///     挙動モードをIgnoreからOperationalに移行させる処理
    /// </summary>
    protected override void Activate()
    {
        MyState = State.Operational;
    }

    /// <summary>
    ///     挙動モードをOperationalからIgnoreに移行させる処理
    /// </summary>
    /// <param name="opp">障害物</param>
    /// <param name="speedRate">減速割合</param>
    void Deactivate(Obstacle opp, float speedRate)
    {
        // Both arguments are ignored; the signature only has to match the provider's deactivate
        // event.
        MyState = ActorState.State.Ignore;
    }

    /// <summary>
    ///     障害物の当たり判定の制限を一度解除する
    /// </summary>
    public override void Reactivate()
    {
        StartCoroutine(StayTap());
    }

    /// <summary>
    ///     障害物の当たり判定の制限を一度解除する
    /// </summary>
    /// <returns>実行順</returns>
    IEnumerator StayTap()
    {
        TouchInfo touchInfo = TapUtility.GetTouchInfo();
        // Polls once per frame until TapUtility reports no touch. Only then does the player become
        // operational and leave power-up mode.
        while (touchInfo != TouchInfo.None)
        {
            yield return null;
            touchInfo = TapUtility.GetTouchInfo();
        }

        MyState = ActorState.State.Operational;
        MyMode = Mode.Normal;
    }

    /// <summary>
    ///     挙動モードをOperationalからGoalに移行させる処理
    /// </summary>
    void OnGoal()
    {
        MyState = State.Goal;
        if (MyMode == Mode.PowerUp)
        {
            BecomeNormal();
        }

        StartCoroutine(GoalActionAfterGoal());
    }

    /// <summary>
    ///     通常モードに強制移行させる処理
    /// </summary>
    void BecomeNormal()
    {
        MyMode = Mode.Normal;
    }

    /// <summary>
    ///     パワーアップモードに移行させる処理
    /// </summary>
    void PowerUp()
    {
        MyMode = Mode.PowerUp;
        StartCoroutine(PlayPowerUp());
    }

    /// <summary>
    ///     ゴール後の処理
    /// </summary>
    /// <returns>実行順</returns>
    IEnumerator GoalActionAfterGoal()
    {
        yield return new WaitForSeconds(5);
        Deactivate(null, 0f);
    }

    /// <summary>
    ///     パワーアップが終了する際の処理
    /// </summary>
    /// <returns>実行順</returns>
    IEnumerator PlayPowerUp()
    {
        // Eight pulses 0.05 s apart take 0.4 s. After that, pulses come every 0.125 s (0.05 × 2.5)
        // until the mode leaves PowerUp, for example through BecomeNormal at the goal.
        float vibrationInterval = 0.05f;
        for (int i = 0; i < 8; i++)
        {
            SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate();
            yield return new WaitForSeconds(vibrationInterval);
        }

        while (MyMode == Mode.PowerUp)
        {
            SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate();
            yield return new WaitForSeconds(vibrationInterval * 2.5f);
        }
    }

    #endregion
}
