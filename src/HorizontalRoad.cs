/*
 * A variant of the angled road that stretches its center floor to laneLength and builds its corner
 * fillers in the player-road material with no extra lift. Its outer edge bulges outward, and the
 * bulge grows with the turn.
 */
using UnityEngine;
using System.Collections.Generic;
using Dralavel;


public class HorizontalRoad : BilliardsRoad {
    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);
        // Scaled only after the base Place, which has already run MakeRoad.
        var scale = centerFloor.transform.localScale;
        scale.z = this.laneLength;
        centerFloor.transform.localScale = scale;
    }

    protected override void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise) {
        var operaRate = Mathf.Min(1.1f - Mathf.Clamp01(Mathf.Abs(directAngle) / 90f), 1f);

        var meshTrans = ObjectPutter.Instance.PutObject(SpawnerType.MeshMaker);
        var meshMaker = meshTrans.GetComponent<MeshMaker>();
        meshTrans.transform.position = Vector3.zero;

        meshMaker.UpdateDirect(isClockwise);

        float tateHaba = 2.4f;
        // The outer edge starts a full road width to the side of the previous floor and tateHaba
        // back from the corner, and ends a width to the side and tateHaba along forward.
        var outerInitVec = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * prevFloorForward * roadWidth - prevFloorForward * tateHaba;
        var outerEndVec = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * forward * roadWidth + forward * tateHaba;
        var innerInitVec = -prevFloorForward * tateHaba;
        var innerEndVec = forward * tateHaba;
        var innerOuterVec = Vector3.zero;

        //  外側
        var forward2 = (forward + prevFloorForward).normalized;
        // The average of the two directions, with x mirrored, sets which way the middle control
        // point is pushed; at 30 degrees the push is Lerp(1, 2, 0.5) = 1.5 widths, from the point
        // 40% of the way between the outer ends.
        forward2.x *= -1;
        // The bulge grows with the turn, from 1 road width when straight to 2 at 90 degrees.
        var outerPointList = new List<Vector3>() { outerInitVec, Vector3.Lerp(outerInitVec, outerEndVec, 0.4f) + forward2 * roadWidth * Mathf.Lerp(1, 2, Mathf.Sin(Mathf.Abs(directAngle) * Mathf.Deg2Rad)), outerEndVec };

        var innerPointList = new List<Vector3>() { innerInitVec, innerOuterVec, innerEndVec };
        var lastDirect = this.Forward;

        // 21 samples, as in the base filler.
        var cunk = 20;
        var meshInfoList = new List<MeshInfo>();
        for (int cnt = 0; cnt <= cunk; cnt++) {
            var t = Mathf.Clamp01((float) cnt / (float) cunk);

            var outerPos = DralavelMath.CalcBezierPos(outerPointList, t);
            var innerPos = DralavelMath.CalcBezierPos(innerPointList, t);
            var centerPos = Vector3.Lerp(innerPos, outerPos, 0.5f);

            var info = new MeshInfo(centerPos, isClockwise ? innerPos : outerPos, isClockwise ? outerPos : innerPos);
            if (cnt == cunk) {
                info.SetDirect(lastDirect);
            }
            if (0 < cnt) {
                meshInfoList[meshInfoList.Count - 1].SetDirect((centerPos - meshInfoList[meshInfoList.Count - 1].Pos).normalized);
            }

            meshInfoList.Add(info);
        }

        // Uses the road material with a 0 offset, where the base filler uses the line material and
        // 0.02.
        meshMaker.MakeMesh(meshInfoList, SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat, false,0);

        // Placed at the same previous-floor corner as the base filler.
        var basePos = prevFloorPos + Quaternion.Euler(0, 45f * (!isClockwise ? -1f : 1), 0) * prevFloorForward * (roadWidth * 0.5f) * Mathf.Sqrt(2) + ((-prevFloorForward) * 0.2f) * operaRate;
        meshTrans.transform.position = basePos + Vector3.up * 0.03f;

        meshMakerList.Add(meshMaker);
    }
}
