using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using Dralavel;

/// <summary>
/// Road segment that joins the previous floor at directAngle, with side roads on both edges and a
/// curved plus straight filler mesh covering the joint.
/// </summary>
public class ThreeLineRoad : BilliardsRoad{


	[SerializeField]
	private SideSingleRoad leftRoad;
	[SerializeField]
	private SideSingleRoad rightRoad;
	private float lineDiff;

	protected override void Place(LevelTable.Floor floorInfo){
		base.Place(floorInfo);
		// Each side road gets a factory for its random value in [1.5, 4); the lambda is called by
		// the side road, not evaluated once here.
		leftRoad.Activate(this, () => UnityEngine.Random.Range(1.5f, 4f));
		rightRoad.Activate(this, () => UnityEngine.Random.Range(1.5f, 4f));
		// Activation must come first so the side roads exist before obstacles on the turn angle
		// are cleared.
		leftRoad.RemoveObstacle(directAngle);
		rightRoad.RemoveObstacle(directAngle);
	}

	protected override void OnActivate (){
		base.OnActivate ();
	}

	protected override void OnDeactivate () {
		base.OnDeactivate();
		leftRoad.Deactivate();
		rightRoad.Deactivate();
	}

	protected override void MakeRoad(){
		// Width measured along the previous floor's forward; at 90° the cosine term is 1 so
		// lineDiff equals roadWidth, at 30° it is roadWidth / 0.5 = 2 × roadWidth. At 0° the
		// divisor is 0 and the result is infinite.
		lineDiff = roadWidth / Mathf.Cos((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad);
		Vector3 roundWorldPos = EndPos + PrevFloor.Forward * lineDiff;
		var forward = Quaternion.Euler(0, directAngle, 0) * Vector3.forward;
		Vector3 worldPos = roundWorldPos + forward * laneLength * 0.5f;

		var angLeft = -PrevFloor.Forward * Mathf.Sin((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad) * roadWidth * 0.5f;
		// The small lift keeps the road above the ground surface to avoid z-fighting.
		MyWorldPos = worldPos + angLeft + Vector3.up * 0.02f;

		// EndPos is reassigned here, so every later use in this method sees the new end, not the
		// one inherited from the previous floor.
		EndPos = roundWorldPos + forward * laneLength + angLeft * 2 + PrevFloor.Forward * lineDiff;

		// Rotating before placing turnaround points keeps transform.forward equal to forward for
		// the filler's eForward.
		Rotate(Vector3.up * directAngle, Space.World);
		startTurnaroundPoint.transform.position = MyWorldPos - forward * (laneLength * 0.5f);
		startTurnaroundPoint.Activate(this, true);
		startTurnaroundPoint.SetExit(forward);

		endTurnaroundPoint.transform.position = MyWorldPos + forward * (laneLength * 0.5f);
		endTurnaroundPoint.Activate(this, false);

		SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, startTurnaroundPoint.transform.position, SideType.Ground, false);

		PutSideFloor(forward, EndPos);

		StartCoroutine(ClearObstacle(roadWidth, directAngle));
		PutFiller(PrevFloor.MyWorldPos, PrevFloor.Forward, forward, isRightStraight);
	}

	protected override void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise){
		// 0° gives min(1.2, 1) = 1; 90° gives 0.2, so sharper turns get a shorter filler offset.
		float fillerMaxLength = Mathf.Min(1.2f - Mathf.Clamp01(Mathf.Abs(directAngle) / 90f), 1f);
		Vector3 floorScale = new Vector3(0.1f, 1, 0.1f);
		// Uses the signed angle, unlike MakeRoad, so a negative directAngle gives a negative
		// xlength and flips floorForward.
		float xlength = Mathf.Cos((90 - directAngle) * Mathf.Deg2Rad);
		// Caps the angle at 45; a negative directAngle stays negative.
		int ang = Mathf.Min(Mathf.Abs(directAngle), 45);


		Transform meshMakerTrans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.FanMaker);
		FanMaker meshMaker = meshMakerTrans.GetComponent<FanMaker>();
		meshMakerTrans.transform.position = Vector3.zero;
		meshMaker.UpdateDirect(isClockwise);
		var floorForward = forward * (roadWidth / xlength) * (isClockwise ? -1 : 1);
		var fChange = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * forward * roadWidth;

		var pForward = PrevFloor.transform.forward;
		var eForward = transform.forward;

		var bezierPosition = new List<Vector3>();
		bezierPosition.Add(floorForward);
		bezierPosition.Add(floorForward + prevFloorForward * roadWidth);
		bezierPosition.Add(fChange);

		var centerPos = Vector3.zero;
		int meshNum = 20;
		var meshInfos = new List<MeshInfo>();
		// meshNum + 1 samples (0 to 20) so both curve ends are included.
		for (int i = 0; i <= meshNum; i++) {
			var rate = Mathf.Clamp01((float)i / meshNum);
			var bezierPos = DralavelMath.CalcBezierPos(bezierPosition, rate);
			var middlePos = Vector3.Lerp(bezierPos, centerPos, 0.5f);
			var meshInfo = new MeshInfo(middlePos);

			// Argument order follows winding so faces point up for either turn direction.
			if(isClockwise) meshInfo.SetMeshWidth(centerPos, bezierPos);
			else meshInfo.SetMeshWidth(bezierPos, centerPos);

			// Each sample's direction is set by the next one; the last has no successor and takes
			// the segment's own forward.
			if(i == meshNum)meshInfo.SetDirect(eForward);
			else if(0 < i){
				var before = meshInfos[meshInfos.Count-1];
				var dir = bezierPos - meshInfos[meshInfos.Count-1].Pos;
				before.SetDirect(dir.normalized);
			}

			meshInfos.Add(meshInfo);
		}
		meshMaker.MakeMesh(meshInfos, SingletonMonoBehaviour<EnvironmentManager>.Instance.AdditionalLineMat, false, 0.02f);


		// Half-width diagonal out of the previous floor's centre, pulled back by the filler length
		// and pushed forward by lineDiff.
		var fillerPos = prevFloorPos +
					Quaternion.Euler(0, 45 * (isClockwise ? 1f : -1f), 0) *
					prevFloorForward * (roadWidth*0.5f) * Mathf.Sqrt(2) +
					-prevFloorForward * 0.3f * fillerMaxLength + prevFloorForward * lineDiff;
		meshMakerTrans.transform.position = fillerPos + Vector3.up * 0.03f;
		meshMakerList.Add(meshMaker);

		//直線部分
		Transform lineTrans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.MeshMaker);
		MeshMaker lineMaker = lineTrans.GetComponent<MeshMaker>();
		lineTrans.transform.position = Vector3.zero;

		var startPos = centerPos;
		var endPos = floorForward;

		// Second edge shifted by lineDiff so the straight strip spans the gap the curve leaves.
		var startPos2 = startPos + prevFloorForward * lineDiff;
		var endPos2 = endPos + prevFloorForward * lineDiff;

		meshInfos.Clear();
		meshInfos.Add(new MeshInfo(Vector3.Lerp(startPos, endPos, 0.5f), prevFloorForward));
		meshInfos[meshInfos.Count-1].SetMeshWidth(startPos, endPos);
		meshInfos.Add(new MeshInfo(Vector3.Lerp(startPos2, endPos2, 0.5f), prevFloorForward));
		meshInfos[meshInfos.Count-1].SetMeshWidth(startPos2, endPos2);
		lineMaker.MakeMesh(meshInfos, SingletonMonoBehaviour<EnvironmentManager>.Instance.AdditionalLineMat, false, 0.02f);

		// Offset back by lineDiff so the strip starts at the previous floor's edge.
		lineTrans.transform.position = fillerPos + Vector3.up * 0.03f - prevFloorForward * lineDiff;
		meshMakerList.Add(lineMaker);
	}

	protected override MapObject[] GetObstaclesOnRoad(){
		var center = MyWorldPos;
		float z = Mathf.Abs(endTurnaroundPoint.transform.position.z - startTurnaroundPoint.transform.position.z) * 0.5f;
		// Depth adds half the turnaround span and lineDiff so obstacles on the joint are caught
		// too.
		var size = new Vector3(roadLength, 3f, roadWidth * 0.5f + z + lineDiff);
		var mask = LayerMask.GetMask("Obstacle");

		return ObjectSearcher.GetObject(ObjectSearcher.Form.Box, center, size, mask)
							.Select(n => n.GetComponent<MapModel>().MapObj)
							.ToArray();
	}
}
