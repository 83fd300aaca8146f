/*
 * Turns the angled road into a rail crossing. A child CrossingAlarm is found in Awake, positioned
 * in Place and switched on and off with activation, and SpawnTrain sends a train along the lane.
 * Here isRightStraight comes from freeParam3 rather than the angle's sign, and it sets the end the
 * train starts from and the way it faces. The first crash stops the alarm.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Dralavel;

public class BilliardsTrainRoad : BilliardsRoad, ITrainRoad {
    private CrossingAlarm alarm;
    private Train train;
    private Coroutine cor;
    bool spawnTrainDirect;

    protected override void Awake() {
        base.Awake();
        alarm = GetComponentInChildren<CrossingAlarm>();
    }

    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);
        // Overrides the value the base Place took from the angle's sign.
        isRightStraight = floorInfo.freeParam3 == 0;
        alarm.InitPos(floorInfo.freeParam1, this.laneLength);
    }

    protected override void OnActivate() {
        alarm.Activate();
        isCrash = false;
    }

    protected override void OnDeactivate() {
        alarm.Deactivate();
        base.OnDeactivate();
    }

    public void SpawnTrain() {
        var pos = GetMaxPos(isRightStraight, false);
        // The train starts 3 lanes from the center and gets a distance of 5 lanes plus the buffer:
        // a lane of 12 gives a start 36 away and a distance of 60 + 13 = 73.
        int length = this.laneLength * 5 + LengthBuffer;
        this.SpawnObstacle(SpawnerType.Train, pos, isRightStraight, length);
    }

    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true) {
        var putPos = this.MyWorldPos + Vector3.up * 0.02f;
        putPos += this.Forward * laneLength * 3 * ((isRight) ? -1 : 1);
        return putPos;
    }

    protected override void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1) {
        var wrecking = (ObjectPutter.Instance.PutObject(type)).GetComponent<Obstacle>();
        wrecking.MoveWorldPos(spawnPos);
        wrecking.transform.forward = this.Forward * ((isRight) ? 1 : -1);
        wrecking.Init(this, distance, speedRate);
    }
    public override void OnCrash() {
        if (isCrash) { return; }
        isCrash = true;
        alarm.StopAlart();
    }
}
