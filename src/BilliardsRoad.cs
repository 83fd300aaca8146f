/*
 * Builds an angled road segment that leaves the previous floor at directAngle degrees, with a
 * turnaround point at each end, side ground tiles and curved filler meshes over the corner gaps.
 * Place reads the angle and length from the level data and runs MakeRoad, which lays the start
 * corner. SetNextFloor has to come later, because it aims the end turnaround point and lays the
 * end corner. Filler meshes come from ObjectPutter and are held in meshMakerList until
 * deactivation hides them and empties the list. While the player is on the road, the turnaround
 * points steer its forward vector, and the end point alone decides arrival.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Dralavel;


public class BilliardsRoad : AirSpace {
    [SerializeField]
    private bool isApperCar;
    [SerializeField] [Range(-90, 90)] [ReadOnly]
    protected int directAngle = 30;
    [SerializeField] [ReadOnly]
    protected int laneLength = 20;

    /// <summary>
    /// Extra length for short lanes, used when placing obstacles: a laneLength of 12 gives 25 - 12
    /// = 13, and a length of 20 or more gives 0.
    /// </summary>
    protected int LengthBuffer { get; private set; }
    [SerializeField]
    protected TurnaroundPoint startTurnaroundPoint;
    [SerializeField]
    protected TurnaroundPoint endTurnaroundPoint;

    protected bool isRightStraight;
    protected bool isCrash;
    /// <summary>
    /// Filler meshes made by PutFiller; OnDeactivate hides each one and clears the list, so the
    /// next placement starts empty.
    /// </summary>
    protected List<MeshMaker> meshMakerList;


    protected override void Awake() {
        base.Awake();
        meshMakerList = new List<MeshMaker>();
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        for (int cnt = 0; cnt < this.meshMakerList.Count; cnt++) {
            this.meshMakerList[cnt].gameObject.SetActive(false);
        }
        meshMakerList.Clear();
    }

    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);
        directAngle = floorInfo.freeParam1;
        laneLength = floorInfo.freeParam2;
        // An angle of zero counts as right.
        isRightStraight = 0 <= directAngle;

        if (laneLength < 20) {
            LengthBuffer = 25 - laneLength;
        } else {
            LengthBuffer = 0;
        }
        MakeRoad();
    }

    protected virtual void MakeRoad() {
        // Starts wherever EndPos points now; EndPos is then moved to this road's own end below.
        var startPos = EndPos;

        var rotateY = Quaternion.Euler(0, directAngle, 0);
        var direct = rotateY * (Vector3.forward);

        var centerPos = startPos + direct * laneLength * 0.5f;
        // Shifts the road back along the previous floor's forward by cos(|directAngle|) half
        // widths: at 30 degrees and a roadWidth of 4 that is 0.866 * 2 ≈ 1.73.
        var diagonalYokoLength = -PrevFloor.Forward * Mathf.Sin((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad) * roadWidth * 0.5f;
        this.MyWorldPos = centerPos + diagonalYokoLength + Vector3.up * 0.02f;
        // The end takes the shift twice, about 3.46 back along the previous forward in the same
        // example.
        this.EndPos = startPos + direct * laneLength + diagonalYokoLength * 2f;
        this.transform.forward = direct;

        // The turnaround points sit half a lane before and after the center, at the two lane ends.
        this.startTurnaroundPoint.transform.position = MyWorldPos - direct * (this.laneLength * 0.5f);
        this.startTurnaroundPoint.Activate(this, true);
        // The start point turns the player from the previous floor's direction into the lane; the
        // end point gets its directions only in SetNextFloor.
        this.startTurnaroundPoint.SetEnter(this.PrevFloor.Forward);
        this.startTurnaroundPoint.SetExit(direct);

        this.endTurnaroundPoint.transform.position = MyWorldPos + direct * (this.laneLength * 0.5f);
        this.endTurnaroundPoint.Activate(this, false);

        SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, startTurnaroundPoint.transform.position, sideType);

        this.PutSideFloor(direct, EndPos);
        StartCoroutine(ClearObstacle(roadWidth,directAngle));

        // Turns within 2 degrees of straight get no corner filler.
        if (-3 >= directAngle || directAngle >= 3) {
            PutFiller(this.PrevFloor.MyWorldPos, this.PrevFloor.Forward, direct, isRightStraight);
        }
    }

    public override void SetNextFloor(BaseFloor nextFloor) {
        base.SetNextFloor(nextFloor);
        // These directions need the next floor, so they are set here rather than in MakeRoad.
        endTurnaroundPoint.SetEnter(this.Forward);
        endTurnaroundPoint.SetExit(nextFloor.transform.forward);

        if (-3 >= directAngle || directAngle >= 3) {
            // Mirrors the start corner from the next floor's position with both forwards reversed,
            // so the same curve is built from the other end.
            PutFiller(this.NextFloor.MyWorldPos, NextFloor.Forward * -1, Forward * -1, isRightStraight);
        }
    }

    protected virtual void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise) {
        // Scales the 0.2 backward nudge of basePos: 1 for angles up to 9 degrees, 1.1 - 30/90 ≈
        // 0.77 at 30 degrees, 0.1 at 90.
        var operaRate = Mathf.Min(1.1f - Mathf.Clamp01(Mathf.Abs(directAngle) / 90f), 1f);

        // Equals sin(directAngle), 0.5 at 30 degrees, which doubles the outer start length
        // roadWidth / cosParam; callers pass only angles of 3 or more in size, so it stays off
        // zero.
        float cosParam = Mathf.Cos((90 - this.directAngle) * Mathf.Deg2Rad);

        var meshTrans = ObjectPutter.Instance.PutObject(SpawnerType.MeshMaker);
        var meshMaker = meshTrans.GetComponent<MeshMaker>();
        // Points are built around the origin, and the finished mesh is moved to basePos
        // afterwards.
        meshTrans.transform.position = Vector3.zero;

        meshMaker.UpdateDirect(isClockwise);

        float tateHaba = 2.4f;
        // Each edge gets three control points; the 0.98 factor shortens the outer vectors
        // slightly.
        var outerInitVec = forward * (roadWidth / cosParam) * (isClockwise ? -1 : 1) * 0.98f;
        var outerEndVec = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * forward * 0.98f * roadWidth + forward * tateHaba;
        var innerInitVec = -prevFloorForward * tateHaba;
        var innerEndVec = forward * tateHaba;
        var innerOuterVec = Vector3.zero;

        var outerPointList = new List<Vector3>() { outerInitVec, outerInitVec + prevFloorForward * roadWidth, outerEndVec };

        var innerPointList = new List<Vector3>() { innerInitVec, innerOuterVec, innerEndVec };
        var lastDirect = this.Forward;

        // cnt runs from 0 to 20 inclusive, giving 21 samples with t stepping by 0.05.
        var cunk = 20;
        var meshInfoList = new List<MeshInfo>();
        for (int cnt = 0; cnt <= cunk; cnt++) {
            var t = Mathf.Clamp01((float) cnt / (float) cunk);

            var outerPos = DralavelMath.CalcBezierPos(outerPointList, t);
            var innerPos = DralavelMath.CalcBezierPos(innerPointList, t);
            var centerPos = Vector3.Lerp(innerPos, outerPos, 0.5f);

            // Clockwise swaps which edge fills which side slot of MeshInfo.
            var info = new MeshInfo(centerPos, isClockwise ? innerPos : outerPos, isClockwise ? outerPos : innerPos);
            if (cnt == cunk) {
                // The last sample has no successor, so it takes the road's own forward.
                info.SetDirect(lastDirect);
            }
            if (0 < cnt) {
                // Each earlier entry is aimed at the next sample's center once that center is
                // known.
                meshInfoList[meshInfoList.Count - 1].SetDirect((centerPos - meshInfoList[meshInfoList.Count - 1].Pos).normalized);
            }

            meshInfoList.Add(info);
        }

        meshMaker.MakeMesh(meshInfoList, SingletonMonoBehaviour<EnvironmentManager>.Instance.AdditionalLineMat, false, 0.02f);
        // prevFloorForward turned 45 degrees and scaled by half a width times sqrt(2) lands half a
        // width forward and half a width to the side, at a corner of the previous floor; the
        // operaRate term then pulls it back by up to 0.2.
        var basePos = prevFloorPos + Quaternion.Euler(0, 45f * (!isClockwise ? -1f : 1), 0) * prevFloorForward * (roadWidth * 0.5f) * Mathf.Sqrt(2) + ((-prevFloorForward) * 0.2f) * operaRate;
        // Lifted 0.03, just above the road surface's 0.02 lift.
        meshTrans.transform.position = basePos + Vector3.up * 0.03f;

        meshMakerList.Add(meshMaker);
    }


    public override Vector3 UpdateForward(float interval, Transform playerTrans) {
        // While the player is leaving a turnaround point, that point's direction wins; the start
        // point is checked first.
        if (startTurnaroundPoint.ExitPlayer) {
            return startTurnaroundPoint.GetForward();
        }
        if (endTurnaroundPoint.ExitPlayer) {
            return endTurnaroundPoint.GetForward();
        }

        // Otherwise the forward eases toward the road's forward; Vector3.Lerp clamps t, so an
        // interval of 1/3 or more snaps all the way.
        return Vector3.Lerp(playerTrans.forward, transform.forward, interval * 3f);
    }

    public override bool IsReached(Transform playerTrans) {
        // Arrival depends only on the end turnaround point, not on the player's transform.
        return endTurnaroundPoint.IsPassed;
    }

    protected virtual void PutSideFloor(Vector3 forward, Vector3 endPos) {
        // Lanes within 5 degrees of square to the previous floor get no side ground.
        if (Mathf.Abs(directAngle) < 85) {
            PutSideFloor(forward, this.startTurnaroundPoint.transform.position, endPos);
        }
    }

    protected void PutSideFloor(Vector3 forward, Vector3 startPos, Vector3 endPos) {
        var initPos = startPos;
        // Tiles are placed while z stays below one road width past the end.
        var maxZ = endPos.z + this.roadWidth;
        float rate = 0;
        if (0 < forward.x) {
            // Sideways drift per tile: at 30 degrees and a width of 4 it is tan(60) / 4 ≈ 0.43,
            // signed by the lane's x direction.
            rate = Mathf.Tan((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad) / roadWidth;
        } else {
            rate = -(Mathf.Tan((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad) / roadWidth);
        }
        var size = Vector3.forward * roadWidth + Vector3.right * rate;
        // Lanes within 2 degrees of straight step straight along z.
        if (-2 <= directAngle && directAngle <= 2) {
            size = Vector3.forward * roadWidth;
        }
        // The first tile goes one step past startPos, where MakeRoad already put one; with start z
        // 0, end z 20 and width 4, tiles land at z 4, 8, 12, 16 and 20.
        initPos += size;
        while (initPos.z < maxZ) {
            SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, initPos, sideType);
            initPos += size;
        }
    }

    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true) {
        var putPos = this.MyWorldPos + Vector3.up * 0.02f;
        // The spawn point lies 1.5 × (laneLength + LengthBuffer) behind the center, 37.5 for a
        // lane of 12 with a buffer of 13; isRight and isShift are not read here.
        putPos -= this.Forward * (laneLength + LengthBuffer) * 3 * 0.5f;
        return putPos;
    }

    protected override void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1) {
        var wrecking = (ObjectPutter.Instance.PutObject(type)).GetComponent<Obstacle>();
        wrecking.MoveWorldPos(spawnPos);
        // Obstacles face the road's forward, and the floor's gimmick, if it has one, is told about
        // each spawn.
        wrecking.transform.forward = this.Forward;
        wrecking.Init(this, distance, speedRate);

        if (myFloorInfo.myGimmick != null) {
            myFloorInfo.myGimmick.OnSpawnObstacle(wrecking);
        }
    }
    protected override void UpdateCenterColor() {
        // Nothing is recolored when no center renderer is assigned.
        if (this.centerFloor == null) {
            return;
        }
        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }
    public override void OnCrash() {
        // Only the first crash sets the flag; later calls return at once.
        if (isCrash) { return; }
        isCrash = true;
    }
    protected override MapObject[] GetObstaclesOnRoad() {
        var centorPos = this.MyWorldPos;

        // Box depth is half a width plus half the z gap between the turnaround points: a width of
        // 4 and a gap of 10 give 2 + 5 = 7.
        float widthWithBlank = roadWidth * 0.5f + Mathf.Abs(this.endTurnaroundPoint.transform.position.z - this.startTurnaroundPoint.transform.position.z) * 0.5f;

        var sizeWithGround = new Vector3(roadLength, 3, widthWithBlank);
        var boxHit = ObjectSearcher.GetObject(ObjectSearcher.Form.Box, centorPos, sizeWithGround, LayerMask.GetMask("Obstacle"));

        // Each hit collider is mapped to its MapModel's MapObj.
        return boxHit.Select(n => n.GetComponent<MapModel>().MapObj).ToArray();
    }

    public override void Passed() {
        base.Passed();
        // The camera approach is on from Passed until Reached turns it off.
        SingletonMonoBehaviour<CameraProvider>.Instance.Tracker.UpdateUseApproach(true);
    }

    public override void Reached(Transform pTrans) {
        base.Reached(pTrans);
        SingletonMonoBehaviour<CameraProvider>.Instance.Tracker.UpdateUseApproach(false);
    }
}
