/*
 * A side road variant that, on activation, sets its direction flag to true and uses its own
 * spacing, speed and a dash-car share read from the floor info. Its spawn loop and its opening
 * burst both start at the road's entry end and call PutObstacle. PutObstacle first rolls for a
 * dash car and otherwise picks a taxi, car or bus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

#region Summary
/// <summary>
/// 사이드 도로 설명
/// </summary>
#endregion
public class SideDashRoad : SideSingleRoad
{
    private float spawnDashCarThreshold;

    #region Method
    /// <summary>
    /// 대쉬 카로드 활성화 함수
    /// </summary>
    public override void Activate(BaseFloor floor, Func<float> spawnInterval)
    {
        base.Activate(floor, () => { return UnityEngine.Random.Range(2.5F, 5F); });
        
        speedRate = Mathf.Lerp(0.6F, 1F, UnityEngine.Random.value);
        // Clamped to 0–1: a freeParam3 of 0.3 makes 30% of spawns dash cars, a negative value
        // makes none, and anything above 1 makes all of them dash cars.
        spawnDashCarThreshold = Mathf.Clamp01(floor.MyFloorInfo.freeParam3);

        isRightStraight = true;
    }

    /// <summary>
    /// 대쉬 카로드 장애물 설치
    /// </summary>
    protected override IEnumerator SpawnObstacle(Func<float> interval)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.3F, 1.5F));

        while (!isCrash)
        {
            Vector3 pos = GetMaxPos(isRightStraight, false);

            PutObstacle(pos, isRightStraight);

            // interval() is evaluated on every lap, so each gap is a fresh draw; the loop ends
            // once isCrash is true.
            yield return new WaitForSeconds(interval());
        }
    }

    /// <summary>
    /// 대쉬 카 로드 첫 장애물 설치
    /// </summary>
    protected override IEnumerator PutFirstObstacle()
    {
        yield return null;
        yield return null;
        yield return null;

        int spawnCount = UnityEngine.Random.Range(1, 3);
        Vector3 pos = GetMaxPos(isRightStraight, false);

        for (int i = 0; i < spawnCount; ++i)
        {
            // Steps add up toward the centre: with RoadLength 40 and isRightStraight true, the
            // entry is +20 along right, and draws of 15 then 13 put vehicles at +5 and -8.
            pos += MyTrans.right * UnityEngine.Random.Range(12.0F, 20.0F) * (isRightStraight ? -1 : 1);
            PutObstacle(pos, isRightStraight);

            yield return null;
        }
    }

    /// <summary>
    /// 대쉬 카 로드 최대 거리 측정
    /// </summary>
    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        Vector3 pos = MyWorldPos + Vector3.up;
        // Offsets along the road's own right axis, not world x; isShift is ignored.
        pos -= MyTrans.right * myFloor.RoadLength * 0.5F * (isRight ? -1 : 1);

        return pos;
    }

    /// <summary>
    /// 대쉬 카 로드 장애물 설치 (랜덤으로 설치)
    /// </summary>
    protected override void PutObstacle(Vector3 spawnPos, bool isRightLane)
    {
        float dashCarRoll = UnityEngine.Random.value;

        if (dashCarRoll < spawnDashCarThreshold)      // 비율을 맞추기 위해
        {
            SpawnObstacle(SpawnerType.DashCar, spawnPos, isRightLane, speedRate);
            return;
        }

        // A failed dash roll falls through to a 25/40/35 split of taxi, car and bus.
        float value = UnityEngine.Random.value;

        if (value < 0.25F)
            SpawnObstacle(SpawnerType.Taxi, spawnPos, isRightLane, speedRate);
        else if(value < 0.65F)
            SpawnObstacle(SpawnerType.Car, spawnPos, isRightLane, speedRate);
        else
            SpawnObstacle(SpawnerType.Bus, spawnPos, isRightLane, speedRate);

    }

    /// <summary>
    /// Empty override: a crash notice changes nothing on this road.
    /// </summary>
    public override void OnCrash() { }
    #endregion
}
