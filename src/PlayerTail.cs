/*
 * Switches the player's rear effects between normal and power-up smoke and shows or clears tyre
 * traces, reacting to PlayerProvider events registered in Prepare. Power-up swaps the smoke and
 * enables the power trace, and becoming normal reverses this. Braking starts the brake trace. The
 * brake trace is cleared when braking ends with the car moving, or when the player is deactivated
 * by an obstacle from a Train spawner.
 */
using Dralavel;
using UnityEngine;

/// <summary>
///     プレイヤーのテールランプ
/// </summary>
public class PlayerTail : MonoBehaviour
{
    /// <summary>通常スモーク</summary>
    [SerializeField] BaseEffect normalSmoke;

    /// <summary>パワーアップスモーク</summary>
    [SerializeField] BaseEffect powerUpSmoke;

    /// <summary>ブレーキ痕</summary>
    [SerializeField] PlayerTrace brakeTrace;

    /// <summary>パワーアップ痕</summary>
    [SerializeField] PlayerTrace powerTrace;

    #region life cycle

    /// <summary>
    ///     一度だけ実行
    /// </summary>
    void Awake()
    {
    }

    /// <summary>
    ///     初期化
    /// </summary>
    public void Prepare()
    {
        PlayerProvider provider = GetComponent<PlayerProvider>();
        provider.onBrakeAction += OnBrake;
        provider.onEndBrakeAction += OnEndBrake;
        provider.onBecomeNormalAction += BecomeNormal;
        provider.onPowerUpAction += PowerUp;
        provider.onDeactivateAction += Deactivate;
    }

    /// <summary>
    ///     初期状態を決める
    /// </summary>
    public void Init()
    {
        // Starting in normal mode plays the normal smoke and stops the power-up smoke and trace.
        BecomeNormal();
    }

    #endregion

    #region effect methods

    /// <summary>
    ///     パワーアップスモークを表示させる
    /// </summary>
    void PowerUp()
    {
        normalSmoke.Stop();
        powerUpSmoke.Play();
        powerTrace.Activate();
    }

    /// <summary>
    ///     通常スモークを表示させる
    /// </summary>
    void BecomeNormal()
    {
        powerUpSmoke.Stop();
        normalSmoke.Play();
        powerTrace.Deactivate();
    }

    #endregion

    #region trace methods

    /// <summary>
    ///     ブレーキ痕を非表示にする処理
    /// </summary>
    /// <param name="opp">非表示にするタイミングを決める障害物</param>
    /// <param name="speedRate">ここで利用しない</param>
    void Deactivate(Obstacle opp, float speedRate)
    {
        // A deactivation without an obstacle leaves the brake trace as it is. So does any obstacle
        // whose spawner type is not Train.
        if (opp == null)
        {
            return;
        }

        if (opp.MySpawnerType == SpawnerType.Train)
        {
            brakeTrace.Deactivate();
        }
    }

    /// <summary>
    ///     ブレーキ痕を表示させる処理
    /// </summary>
    /// <param name="speedRate">ここで利用しない</param>
    void OnBrake(float speedRate)
    {
        brakeTrace.Activate();
    }

    /// <summary>
    ///     ブレーキ痕を消す処理
    /// </summary>
    void OnEndBrake(bool isMove)
    {
        // When braking ends with isMove false, the brake trace stays visible.
        if (isMove)
        {
            brakeTrace.Deactivate();
        }
    }

    #endregion
}
