/*
 * Straight bridge that stretches its center floor to the lane length when it is nearly straight.
 * It runs obstacle spawning only while its speed rate is positive.
 */
using UnityEngine;

/// <summary>
///     通常プレイ中に出現する一本道
/// </summary>
public class BaseBridge : BilliardsCarRoad
{
    #region life cycle

    /// <summary>
    ///     生成作業
    /// </summary>
    /// <param name="floorInfo">テーブル情報</param>
    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        // Both angle bounds are exclusive. An angle of 4 with freeParam3 of 0 stretches the floor,
        // while an angle of 5 keeps the prefab length.
        if (-5 < directAngle && directAngle < 5 && floorInfo.freeParam3 <= 0)
        {
            Vector3 newScale = centerFloor.transform.localScale;
            newScale.z = laneLength;
            centerFloor.transform.localScale = newScale;
        }

        if (speedRate <= 0)
        {
            StopCoroutine(obstacleCor);
        }
    }

    /// <summary>
    ///     地面（AirSpace）の動きに合わせて行う処理
    /// </summary>
    protected override void OnActivate()
    {
        // This override skips the base call. With a zero or negative speed rate, no obstacle
        // coroutine is started.
        if (speedRate <= 0)
        {
            return;
        }

        obstacleCor = StartCoroutine(SpawnObstacle());
    }

    #endregion
}
