/*
 * Plays a coin pickup effect that follows the player. Awake aims the child tracker at the player's
 * transform half a unit up. PlayEffect places the effect, turns tracking on and starts the
 * particles, and when they finish, tracking stops and the object deactivates itself.
 */
using UnityEngine;
using Dralavel;

/// <summary>
/// コイン取得演出
/// </summary>
public class CoinEffect : BaseEffect
{
    private TargetTracker targetTracker;

    protected override void Awake()
    {
        base.Awake();

        targetTracker = GetComponentInChildren<TargetTracker>();
        targetTracker.UpdateTarget(((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player.transform);
        targetTracker.UpdateBasePos(Vector3.up * 0.5f);
    }

    //演出の再生を行う
    //param => 作成座標
    public override void PlayEffect<T>(T param)
    {
        //位置の更新
        var spawnPos = (Vector3)(object)param;
        this.transform.position = spawnPos;

        //トラッカーをオンにする
        targetTracker.UpdateIsTrack(true);

        Play(() =>
        {
            targetTracker.UpdateIsTrack(false);

            //終わったら自分を消す
            this.gameObject.SetActive(false);
        });
    }
}
