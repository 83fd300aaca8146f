/*
 * A two-lane side road that spawns pooled vehicles. Activate stores the floor and level, rolls a
 * speed rate, starts a looping spawn coroutine and a one-off opening burst, and recolours the
 * floor. Both coroutines go through PutObstacle, which picks a vehicle type and hands it to
 * SpawnObstacle for placement and Init. GetMaxPos builds positions from centerPos and the floor's
 * length, width and slope.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;
using System;

#region Summary
/// <summary>
/// 사이드 도로 설명
/// </summary>
#endregion
public class SideRoad : BaseSide
{
    [SerializeField] protected Renderer sideFloor;
    protected float speedRate;

    protected bool isCrash;
    protected BaseFloor myFloor; // 나를 참조하는 바닥 정보

    /// <summary>
    /// Read at activation; PutObstacle switches the vehicle mix once it reaches 30.
    /// </summary>
    private int currentLevel;

    /// <summary>
    /// The floor renderer's position, captured at activation; every spawn point is offset from it
    /// rather than from this object.
    /// </summary>
    private Vector3 centerPos;   // 원래 참조하고 있던 도로의 오브젝트
    /// <summary>
    /// Holds only the spawn loop, so the loop can be stopped or replaced; the opening burst is not
    /// tracked.
    /// </summary>
    protected Coroutine obstacleCor;    // 장애물 소환 코루틴의 참조 값을 가진다. 

    #region Method

    /// <summary>
    /// 사이드 도로 색 변경
    /// </summary>
    protected virtual void UpdateSideRoadColor()
    {
        if (sideFloor == null) return;
        sideFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.SideRoadMat;
    }

    /// <summary>
    /// 사이드 도로 활성화 함수
    /// </summary>
    public override void Activate(BaseFloor floor, Func<float> spawnInterval)
    {
        currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;

        myFloor = floor;
        Activate();

        isCrash = false;

        speedRate = Mathf.Lerp(0.7F, 1.4F, UnityEngine.Random.value);
        // Starts before centerPos is set; SpawnObstacle calls interval() at once but waits 0.3–2
        // seconds before its first GetMaxPos.
        obstacleCor = StartCoroutine(SpawnObstacle(spawnInterval));
        centerPos = sideFloor.transform.position;

        StartCoroutine(PutFirstObstacle());

        UpdateSideRoadColor();
    }

    /// <summary>
    /// 사이드 도로 속도 변경 함수
    /// </summary>
    public void UpdateSpeedRate(float rate)
    {
        speedRate = rate;
    }

    /// <summary>
    /// 사이드 도로 비활성화 함수
    /// </summary>
    protected override void OnDeactivate()
    {
        if (obstacleCor != null)
            StopCoroutine(obstacleCor);

        base.OnDeactivate();
    }

    /// <summary>
    /// 사이드 도로 생성 간격 변경 함수
    /// </summary>
    public void UpdateSpawnInterval(Func<float> interval)
    {
        // Stopping first keeps two loops from spawning at once; the new loop gets a fresh start
        // delay.
        if (obstacleCor != null)
            StopCoroutine(obstacleCor);

        obstacleCor = StartCoroutine(SpawnObstacle(interval));
    }

    /// <summary>
    /// 사이드 도로 장애물 생성 코루틴 (돌고 있는 차들)
    /// </summary>
    protected virtual IEnumerator SpawnObstacle(Func<float> interval)
    {
        // interval() is sampled once, so every gap in this loop is the same length. For example,
        // Highway gets one draw in 1.4–3.8 seconds. The loop has no exit and ends only through
        // StopCoroutine.
        WaitForSeconds wait = new WaitForSeconds(interval());

        yield return new WaitForSeconds(UnityEngine.Random.Range(0.3F, 2F));

        while (true)
        {
            // 레인 별로 장애물 소환을 한다.
            Vector3 pos = GetMaxPos(false, true);
            PutObstacle(pos, false);

            // Lanes alternate left then right, so each lane gets a vehicle every two gaps.
            yield return wait;

            pos = GetMaxPos(true, true);
            PutObstacle(pos, true);

            yield return wait;
        }
    }

    /// <summary>
    /// 사이드 도로 첫 장애물 생성 코루틴
    /// </summary>
    protected virtual IEnumerator PutFirstObstacle()
    {
        yield return null;

        int spawnCount = UnityEngine.Random.Range(0, 3);

        bool isRightStraight = false;

        Vector3 pos = GetMaxPos(isRightStraight, true);

        for (int i = 0; i < spawnCount; ++i)
        {
            // Range(0, 3) gives 0, 1 or 2 vehicles per lane. Left-lane vehicles step +x from the
            // left end by 7–20 units each, and right-lane ones step -x from the right end.
            pos.x += UnityEngine.Random.Range(7.0F, 20.0F);
            PutObstacle(pos, isRightStraight);

            yield return null;
        }

        isRightStraight = true;
        spawnCount = UnityEngine.Random.Range(0, 3);

        pos = GetMaxPos(isRightStraight, true);

        for (int i = 0; i < spawnCount; ++i)
        {
            pos.x -= UnityEngine.Random.Range(7.0F, 20.0F);
            PutObstacle(pos, isRightStraight);
            yield return null;
        }
    }

    /// <summary>
    /// 사이드 도로 장애물 위치 지정
    /// </summary>
    protected virtual void PutObstacle(Vector3 spawnPos, bool isRightLane)
    {
        float value = UnityEngine.Random.value;

        // Below level 30 the split is 30/45/25 taxi/car/bus; from level 30 on it is 25/40/35.
        if (currentLevel < 30)
        {
            if (value < 0.3F)                                           // 30%
                SpawnObstacle(SpawnerType.Taxi, spawnPos, isRightLane, speedRate);
            else if (value < 0.75F)                                     // 45%
                SpawnObstacle(SpawnerType.Car, spawnPos, isRightLane, speedRate);
            else                                                        // 25%
                SpawnObstacle(SpawnerType.Bus, spawnPos, isRightLane, speedRate);

            return;
        }
        if (value < 0.25F)
            SpawnObstacle(SpawnerType.Taxi, spawnPos, isRightLane, speedRate);
        else if(value < 0.65F)
            SpawnObstacle(SpawnerType.Car, spawnPos, isRightLane, speedRate);
        else
            SpawnObstacle(SpawnerType.Bus, spawnPos, isRightLane, speedRate);
    }

    /// <summary>
    /// 사이드 도로 충돌 함수
    /// </summary>
    public override void OnCrash()
    {
        if (isCrash) return;
        isCrash = true;

        if (obstacleCor != null)
            StopCoroutine(obstacleCor);
    }

    /// <summary>
    /// 장애물 소환 함수
    /// </summary>
    protected void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float speedRate = 1f)
    {
        Obstacle obstacle = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();        
        // Right-lane vehicles face -90 degrees about Y and left-lane ones +90, so each heads from
        // its spawn end toward the centre.
        Vector3 rot = Vector3.up * 90F;
        if (isRightLane)
            rot *= -1F;

        obstacle.MoveWorldPos(spawnPos);
        obstacle.UpdateWorldRotation(rot);
        // Each vehicle gets the full RoadLength as its distance.
        obstacle.Init(myFloor, myFloor.RoadLength, speedRate);

        if (myFloor.MyFloorInfo.myGimmick != null)
            myFloor.MyFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
    }

    /// <summary>
    /// 장애물 소환 위치 계산 함수
    /// </summary>
    protected virtual Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        // Lifted 0.02 above the floor. With RoadLength 40, RoadWidth 8 and slope 0, the shifted
        // right end is centerPos + (20, 0.02, -2) and the left end is centerPos + (-20, 0.02, 2).
        // A slope tilts the ±2 part about X.
        Vector3 pos = centerPos + Vector3.up * 0.02F;

        if (isRight)
        {
            pos += Vector3.right * myFloor.RoadLength * 0.5F;

            if (isShift)
                pos += Quaternion.Euler(myFloor.SlopeAngle, 0, 0) * Vector3.back * myFloor.RoadWidth * 0.25F;
        }
        else
        {
            pos += Vector3.left * myFloor.RoadLength * 0.5F;

            if (isShift)
                pos += Quaternion.Euler(myFloor.SlopeAngle, 0, 0) * Vector3.forward * myFloor.RoadWidth * 0.25F;
        }

        return pos;
    }

    /// <summary>
    /// 장애물 비활성화 함수
    /// </summary>
    public void RemoveObstacle(int angle)
    {
        // The box uses the floor's width and a yaw in degrees; SideAsteriskRoad passes each road's
        // own Y rotation.
        StartCoroutine(ClearObstacle(myFloor.RoadWidth, angle));
    }

    protected IEnumerator ClearObstacle(float width, int rotateAngle)
    {
        yield return null;
        yield return null;
        yield return null;

        // The half-extents give a box 1.2 widths across, 20 units tall and 600 long, centred on
        // this transform. Trigger colliders on the Obstacle layer are included.
        var cols = Physics.OverlapBox(transform.position, 
                                        new Vector3(width * 0.6F, 10, 300), 
                                        Quaternion.Euler(Vector3.up * rotateAngle), LayerMask.GetMask("Obstacle"), QueryTriggerInteraction.Collide);

        if (cols == null || cols.Length == 0)
        {
            yield break;
        }

        int len = cols.Length;
        for (int i = 0; i < len; i++)
        {
            // Each hit must carry a MapModel, whose MapObj is deactivated.
            cols[i].GetComponent<MapModel>().MapObj.Deactivate();
        }
    }
    #endregion
}
