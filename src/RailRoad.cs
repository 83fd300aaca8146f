/*
 * A railway lane: Activate stores the floor, picks a random side and starts the crossing alarm,
 * and SpawnTrain later places one pooled train beyond that side's end, turned toward the lane. The
 * position math reads the stored floor, so Activate must run before SpawnTrain.
 */
using Dralavel;
using UnityEngine;

#region Summary
/// <summary>
/// 기차선로에 대한 설명
/// </summary>
#endregion
public class RailRoad : BaseSide, ITrainRoad
{
    private BaseFloor myFloor;
    private CrossingAlarm alarm;

    private Train train;
    private Coroutine cor;

    private bool isRight;
    private bool isCrash;
    #region UnityEvent
    /// <summary>
    /// 기차선로 생성 및 초기화
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        alarm = GetComponentInChildren<CrossingAlarm>();
    }
    #endregion

    #region Method
    /// <summary>
    /// 기차선로 활성화 함수
    /// </summary>
    public void Activate(BaseFloor floor)
    {
        myFloor = floor;

        Activate();
        // Chosen once per activation with even odds; it sets both the spawn end and the facing of
        // each train.
        isRight = Random.value < 0.5F;

        alarm.Activate();

        isCrash = false;
    }

    /// <summary>
    /// 기차선로 비활성화 함수
    /// </summary>
    protected override void OnDeactivate()
    {
        alarm.Deactivate();

        base.OnDeactivate();
    }

    /// <summary>
    /// 기차 소환 함수
    /// </summary>
    public void SpawnTrain()
    {
        Vector3 spawnPos = GetMaxPos(isRight, false);

        // Pushes the point a further half road length out, so with RoadLength 20 the train starts
        // 20 units from the lane centre.
        if (isRight)
            spawnPos.x += myFloor.RoadLength * 0.5F;
        else
            spawnPos.x -= myFloor.RoadLength * 0.5F;

        // Twice that offset, so the example gives 40, which Init receives as the travel distance.
        float distance = Mathf.Abs(spawnPos.x - MyWorldPos.x) * 2F;

        SpawnObstacle(SpawnerType.Train, spawnPos, isRight, distance);
    }

    /// <summary>
    /// 기차 생성 함수
    /// </summary>
    protected virtual void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float distance, float speedRate = 1F)
    {
        Obstacle obstacle = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        Vector3 rot = Vector3.up * 90F;

        // Right-end trains get -90 degrees about Y and left-end ones +90, so each faces toward the
        // centre.
        if (isRightLane)
            rot *= -1F;

        obstacle.MoveWorldPos(spawnPos);
        obstacle.UpdateWorldRotation(rot);
        obstacle.Init(myFloor, distance, speedRate);

        if (myFloor.MyFloorInfo.myGimmick != null)
            myFloor.MyFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
    }

    /// <summary>
    /// 기차 소환 위치 계산 함수
    /// </summary>
    protected virtual Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        Vector3 pos = MyWorldPos + Vector3.up * 0.02F;

        if (isRight)
        {
            pos += Vector3.right * myFloor.RoadLength * 0.5F;

            // isShift adds a quarter width along the slope, backward at the right end and forward
            // at the left; SpawnTrain passes false.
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
    /// 기차 충돌  
    /// </summary>
    public override void OnCrash()
    {
        // The flag stops the alarm only on the first crash, until Activate clears it.
        if (isCrash) return;
        isCrash = true;

        alarm.StopAlart();
    }

    #endregion
}
