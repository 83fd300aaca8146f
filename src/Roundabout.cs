/*
 * Roundabout floor laid out along +z: a side road, the start turnaround point, the circle centre
 * one radius further, the end turnaround point one radius beyond, then another side road. Place
 * also builds a player path from angle 0 to 180 and an obstacle path between the table's start and
 * end angles, and places an obstacle spawner. Reached puts the player on its path and Passed
 * restores kinematic movement, so they must come in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class Roundabout : BilliardsRoad
{
    int startAngle;
    int endAngle;

    [SerializeField]
    Renderer startObstacleRoad, endObstacleRoad, startPlayerRoad, endPlayerRoad;

    [SerializeField]
    float radius = 25;

    float sideRoadLength = 7;

    [SerializeField]
    Transform roundPart;

    [SerializeField]
    bool isDebugView;
    
    [SerializeField]
    ObstacleTurnaroundPoint startObstacleTurnaroundPoint, endObstacleTurnaroundPoint;

    Vector3[] wayPoints;

    PlayerMover playerMover;
    ObstacleSpawner obstacleSpawner;

    [SerializeField]
    Transform obstaclePosTrans;

    /// <summary>
    /// 配置
    /// </summary>
    protected override void Place(LevelTable.Floor floorInfo)
    {
        startAngle = floorInfo.freeParam1;
        endAngle = floorInfo.freeParam2;
        float speedRate = floorInfo.freeParam3;
        float roadHalfWidth = roadWidth / 2;

        Vector3 currentPos = Vector3.zero;
        if (PrevFloor == null)
        {
            currentPos = Vector3.back * roadWidth * 3;
        }
        else
        {
            // With a previous floor, the entry lies half a road width past its end. With roadWidth
            // 10 and radius 25, EndPos lands 5+7+25+25+7-1.5 = 67.5 units past that end.
            currentPos = PrevFloor.EndPos + Vector3.forward * roadHalfWidth;
        }

        currentPos.z += sideRoadLength;

        MoveWorldPos(currentPos);
        startTurnaroundPoint.transform.position = currentPos;
        startTurnaroundPoint.Activate(this, true);

        currentPos.z += radius;
        centerFloor.transform.position = currentPos;
        roundPart.position = currentPos;
        UpdateLocalRotation(Vector3.right * slopeAngle);
        
        currentPos.z += radius;
        endTurnaroundPoint.transform.position = currentPos;
        endTurnaroundPoint.Activate(this, false);

        currentPos.z += sideRoadLength;
        currentPos += Vector3.back * 1.5f;

        EndPos = currentPos;
        // The player path starts 6 units past the previous floor's end and runs half way round,
        // just inside the radius.
        wayPoints = GetWayPoints(PrevFloor.EndPos + Vector3.forward * (sideRoadLength - 1), 0, 180, -0.1f);
        startObstacleRoad.transform.localRotation = Quaternion.Euler(Vector3.up * startAngle);
        endObstacleRoad.transform.localRotation = Quaternion.Euler(Vector3.up * endAngle);


        Transform spawnerTrans = ObjectPutter.Instance.PutObject(SpawnerType.ObstacleSpawner);
        spawnerTrans.SetPositionAndRotation(obstaclePosTrans.position, obstaclePosTrans.rotation);

        obstacleSpawner = spawnerTrans.GetComponent<ObstacleSpawner>();
        obstacleSpawner.Activate(this, speedRate, () => Random.Range(1f, 3f), false);

        // Obstacle angles are shifted by 180. The end point sits at radius+7, between the path's
        // last points at +5 and +10, so obstacles leaving the circle cross it.
        startObstacleTurnaroundPoint.transform.position = GetRoundPoint(startAngle + 180, radius + 2);
        Vector3[] obstacleWayPoints = GetWayPoints(GetRoundPoint(startAngle + 180, radius + 2), startAngle + 180, endAngle + 180, +0.5f);
        startObstacleTurnaroundPoint.Init(obstacleWayPoints);

        endObstacleTurnaroundPoint.transform.position = GetRoundPoint(endAngle + 180, radius + 7);

        //サイド道作成
        PutSideFloor(Forward, startTurnaroundPoint.transform.position - Vector3.forward * sideRoadLength, EndPos);

        UpdateCenterColor();
    }
    protected override void OnActivate()
    {
        base.OnActivate();
    }
    protected override void OnDeactivate()
    {
        // obstacleSpawner is assigned in Place, so deactivation expects placement to have run.
        obstacleSpawner.Deactivate();
        base.OnDeactivate();
    }
    Vector3[] GetWayPoints(Vector3 startPos, float from, float to, float radiusDiff)
    {
        List<Vector3> vectorList = new List<Vector3>();

        // A span that wraps is unrolled, so 270 to 180 becomes 270 to 540.
        if (to < from) to += 360;

        // For the player's 0 to 180 this is 11. That gives 3 entry points, 10 interior points at
        // 30–165 degrees and 4 exit points, 17 in all.
        int wayPointCount = (int)(Mathf.Abs(from - to) / 15) - 1;

        vectorList.Add(startPos);
        Vector3 pos = GetRoundPoint(from + 15, radius);
        vectorList.Add(Vector3.Slerp(startPos, pos, 0.5f));
        vectorList.Add(pos);
        for (int i = 1; i < wayPointCount; i++)
        {
            var angle = from + (i + 1) * 15;
            // Here radius is the field; radiusDiff nudges the interior points in or out.
            pos = GetRoundPoint(angle, radius + radiusDiff);
            vectorList.Add(pos);
        }
        // The tail runs radially outward at the end angle, at radius +2, +5 and +10.
        Vector3 lastPos = GetRoundPoint(to, radius + 2);
        vectorList.Add(Vector3.Slerp(pos, lastPos, 0.5f));
        vectorList.Add(lastPos);
        vectorList.Add(GetRoundPoint(to, radius + 5));
        vectorList.Add(GetRoundPoint(to, radius + 10));
        return vectorList.ToArray();
    }

    Vector3 GetRoundPoint(float angle, float radius)
    {
        // Angle 0 lies on the −z side of the centre, 90 on −x and 180 on +z.
        angle = (-angle - 90) * Mathf.Deg2Rad;
        return centerFloor.transform.position + radius * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
    }

    public override Vector3 UpdateForward(float interval, Transform playerTrans)
    {
        return Vector3.forward;
    }

    protected override void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise)
    {

    }

    public override void Reached(Transform playerTrans)
    {
        playerMover = ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player.GetComponent<PlayerMover>();
        playerMover.IsKinematic = false;
        playerMover.WayPointMover.Init(wayPoints);

        base.Reached(playerTrans);
    }

    public override void Passed()
    {
        playerMover.IsKinematic = true;
        base.Passed();
    }

    public override void OnCrash()
    {
        // The flag makes repeat crashes a no-op, so the spawner is told only once.
        if (isCrash) return;
        isCrash = true;

        obstacleSpawner.OnCrash();
    }

    protected override void UpdateCenterColor()
    {
        base.UpdateCenterColor();
        // All five renderers share the environment's player-road material; sharedMaterial assigns
        // the asset without a per-renderer copy.
        startObstacleRoad.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
        endObstacleRoad.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
        startPlayerRoad.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
        endPlayerRoad.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }
}
