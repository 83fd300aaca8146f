/*
 * Places one road segment after the previous one and lets the player follow the chain. Init stores
 * the segment's parameters and links it to PrevFloor, then Place positions it from that floor's
 * EndPos and Forward, applying slope, turn and step. Where the turn angle changes, it builds a
 * curved filler mesh over the gap. At runtime UpdateForward steers the player toward the segment's
 * front edge, and IsReached uses prevDiff to decide when the player has gone past. A floor can
 * only be placed after its PrevFloor has been placed, because Place reads that floor's final
 * EndPos and Forward.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dralavel;
using UnityEngine;

public abstract class BaseFloor : MapObject
{
	public float RoadLength
	{
		get
		{
			return this.roadLength;
		}
	}
	public float RoadWidth
	{
		get
		{
			return this.roadWidth;
		}
	}
	public int SlopeAngle
	{
		get
		{
			return this.slopeAngle;
		}
	}
	public int HorizontalAngle
	{
		get
		{
			return this.horizontalAngle;
		}
	}
	public LevelTable.Floor MyFloorInfo
	{
		get
		{
			return this.myFloorInfo;
		}
	}

	public BaseFloor PrevFloor { get; private set; }

	public BaseFloor NextFloor { get; private set; }

	public Vector3 EndPos { get; protected set; }

	public int FloorId
	{
		get
		{
			return this.floorId;
		}
		set
		{
			this.floorId = value;
		}
	}

	public int TotalFloorId
	{
		get
		{
			return this.totalFloorId;
		}
		set
		{
			this.totalFloorId = value;
		}
	}

	public bool IsPassed { get; private set; }

	/// <summary>
	/// Stores the same values as Init but does not place the floor, reset ids or prevDiff, or
	/// prepare the gimmick. EndPos becomes wherever the object already stands, so a following
	/// floor's Place builds on that spot.
	/// </summary>
	public void SetParameter(BaseFloor prevFloor, LevelTable.Floor floorInfo, float _roadLength, float _roadWidth)
	{
		this.PrevFloor = prevFloor;
		this.roadLength = _roadLength;
		this.roadWidth = _roadWidth;
		this.myFloorInfo = floorInfo;
		this.slopeAngle = floorInfo.slopeAngle;//坂の角度
		this.horizontalAngle = floorInfo.horizontalAngle;//曲がる角度
		this.EndPos = this.MyWorldPos;
	}

	public virtual void Init(BaseFloor prevFloor, LevelTable.Floor floorInfo, float _roadLength, float _roadWidth, int floorNum, int totalFloorNum)
	{
		if (this.NextFloor != null)
		{
			this.NextFloor = null;
		}
		// This large start value makes the first distance measured in IsReached smaller, so that
		// first call records it and returns false.
		this.prevDiff = 99999f;
		this.PrevFloor = prevFloor;
		this.roadLength = _roadLength;
		this.roadWidth = _roadWidth;
		this.myFloorInfo = floorInfo;
		this.slopeAngle = floorInfo.slopeAngle;//坂の角度
		this.horizontalAngle = floorInfo.horizontalAngle;//曲がる角度
		this.FloorId = floorNum;
		this.TotalFloorId = totalFloorNum;
		this.IsPassed = false;
		// Placement runs before the gimmick's Prepare, so the gimmick sees the floor's final
		// position.
		this.Place(floorInfo);//床とギミックを配置
		if (floorInfo.myGimmick != null)//ギミックがあれば準備させる
		{
			floorInfo.myGimmick.Prepare(this);
		}
	}

	/// <summary>
	/// With no previous floor, the floor starts three widths behind the origin. Otherwise it sits
	/// half a width past the previous EndPos along each floor's slope direction. For example, two
	/// flat floors of width 10 give prev EndPos + (0,0,5) + (0,0,5).
	/// </summary>
	protected virtual void Place(LevelTable.Floor floorInfo)
	{
		float dist = this.roadWidth / 2f;
		Vector3 currentPos = Vector3.zero;
		if (this.PrevFloor == null)
		{
			currentPos = Vector3.back * this.roadWidth * 3f;
		}
		else//一つ前の床があれば・・・
		{
			Vector3 prevMargin = Quaternion.Euler((float)this.PrevFloor.SlopeAngle, 0f, 0f) * Vector3.forward * dist;//一つ前のとのちょっとしたマージン
			Vector3 myMargin = Quaternion.Euler((float)this.slopeAngle, 0f, 0f) * Vector3.forward * dist;//今の床とのちょっとしたマージン
			currentPos = this.PrevFloor.EndPos + (prevMargin + myMargin);
		}
		this.MoveWorldPos(currentPos);
		this.UpdateLocalRotation(Vector3.right * (float)this.slopeAngle);
		if (this.PrevFloor != null)//一つ前の床がある
		{
			// If either floor turns, the slope-based position is discarded: the floor takes the
			// previous forward and sits one width ahead of the previous EndPos.
			if (this.horizontalAngle != 0 || this.PrevFloor.HorizontalAngle != 0)//どちらかに曲がってたら
			{
				Vector3 forward = this.PrevFloor.Forward;//一つ前の床の向きを加算
				this.transform.forward = forward;
				this.MoveWorldPos(this.PrevFloor.EndPos + this.Forward * this.roadWidth);//今の床の座標を更新
				// The angles are cumulative, so the change is their difference; prev 0 and this 90
				// gives a 90 degree turn. The pivot is half a width back and half a width to the
				// side: a yaw of 135 applied to (0,0,1) gives (0.5w,0,-0.5w), the back-right
				// corner, and 225 gives the back-left corner for negative turns.
				int turnAngle = this.horizontalAngle - this.PrevFloor.HorizontalAngle;
				if (turnAngle != 0)
				{//曲がり開始
					Vector3 center = this.MyWorldPos + Quaternion.Euler(0f, 135 + ((turnAngle < 0) ? 90 : 0), 0f) * this.PrevFloor.Forward * (this.roadWidth * 0.5f) * Mathf.Sqrt(2f);
					transform.RotateAround(center, Vector3.up, turnAngle);//微調整で回す
				}
				// Pitches about the back edge, half a width behind the centre, by the slope change
				// from the previous floor.
				MyTrans.RotateAround(this.MyWorldPos - this.Forward * dist, MyTrans.right, this.slopeAngle - this.PrevFloor.SlopeAngle);
				if (turnAngle != 0)
				{
					PutFiller(0 < turnAngle);
				}
			}
		}
		// Translate works in local space, so the step raises the floor along its own up axis.
		// EndPos is the centre, and topPos is the front edge.
		this.transform.Translate(Vector3.up * floorInfo.step);
		this.EndPos = this.MyWorldPos;
		this.topPos = this.EndPos + this.Forward * this.roadWidth * 0.5f;
	}

	public virtual void SetNextFloor(BaseFloor nextFloor)
	{
		this.NextFloor = nextFloor;
	}

	/// <summary>
	/// Aims from the player to topPos. A downward aim keeps the player's vertical component
	/// instead. If that aim is within about 72 degrees of perpendicular to the floor (|dot| &lt;
	/// 0.3), the player blends straight toward the floor's forward. Otherwise the floor's forward
	/// is tilted 15% toward the aim first. With interval 0.05 the blend factor is 0.2.
	/// </summary>
	public virtual Vector3 UpdateForward(float interval, Transform playerTrans)
	{
		Vector3 newFacing = (this.topPos - playerTrans.position).normalized;
		if (newFacing.y < 0f)
		{
			newFacing.y = playerTrans.forward.y;
		}
		Vector3 currentForward = this.Forward;
		float dot = Vector3.Dot(newFacing, currentForward);
		if (Mathf.Abs(dot) < 0.3f)
		{
			return Vector3.Lerp(playerTrans.forward, currentForward, interval * 4f);
		}
		Vector3 facing = Vector3.Lerp(this.transform.forward, newFacing, 0.15f);
		return Vector3.Lerp(playerTrans.forward, facing, interval * 4f);
	}

	/// <summary>
	/// The target point is the next floor's centre (or this one's) moved half a width along this
	/// floor's forward. While the distance to it shrinks, it is recorded and the result is false.
	/// Once it grows, the result is true only if the player's world z is past nextPos.z minus half
	/// a width; for nextPos.z 100 and width 10, that means z &gt; 95.
	/// </summary>
	public virtual bool IsReached(Transform playerTrans)
	{
		Vector3 nextPos = Vector3.zero;
		if (this.NextFloor == null)
		{
			nextPos = this.MyWorldPos;
		}
		else
		{
			nextPos = this.NextFloor.MyWorldPos;
		}
		float diff;
		diff = (nextPos - -this.Forward * this.roadWidth * 0.5f - playerTrans.position).magnitude;
		if (diff < this.prevDiff)
		{
			this.prevDiff = diff;
			return false;
		}
		if (diff == this.prevDiff)
		{
			return false;
		}
		float frontDiff = nextPos.z - this.roadWidth * 0.5f - playerTrans.position.z;
		return frontDiff < 0f;
	}

	public virtual void Passed()
	{
		this.IsPassed = true;
	}

	public virtual void Reached(Transform playerTrans)
	{
	}

	public virtual void OnCrash()
	{
	}

	/// <summary>
	/// Obstacles found on the floor are deactivated together with it.
	/// </summary>
	protected override void OnDeactivate()
	{
		MapObject[] targets = this.GetObstaclesOnRoad();
		for (int i = 0; i < targets.Length; i++)
		{
			targets[i].Deactivate();
		}
	}

	protected virtual MapObject[] GetObstaclesOnRoad()
	{
		Vector3 pos = this.MyWorldPos;
		// Spans the road length on x and 3 units up, and stays 0.1 inside half the width on z.
		// Trains are filtered out, and every hit is expected to carry a MapModel.
		Vector3 scale = new Vector3(roadLength / 2f, 3f, roadWidth / 2f - 0.1f);
		int mask = LayerMask.GetMask("Obstacle");
		return ObjectSearcher.GetObject(ObjectSearcher.Form.Box, pos, scale, mask)
			.Select(n => n.GetComponent<MapModel>().MapObj)
			.Where(n => n.GetComponent<Train>() == null)
			.ToArray();
	}

	/// <summary>
	/// Returns a point at one x end of the floor, 0.02 up. With shift, the right end moves a
	/// quarter width back and the left end a quarter width forward, so they land in opposite lanes.
	/// For length 20, width 8 and a flat floor, that is +(10,0.02,-2) or +(-10,0.02,2).
	/// </summary>
	protected virtual Vector3 GetMaxPos(bool isRight, bool isShift = true)
	{
		Vector3 pos = this.MyWorldPos + Vector3.up * 0.02f;
		if (isRight)
		{
			pos += Vector3.right * this.roadLength * 0.5f;
			if (isShift)
			{
				pos += Quaternion.Euler((float)this.slopeAngle, 0f, 0f) * Vector3.back * this.roadWidth * 0.25f;
			}
		}
		else
		{
			pos += Vector3.left * this.roadLength * 0.5f;
			if (isShift)
			{
				pos += Quaternion.Euler((float)this.slopeAngle, 0f, 0f) * Vector3.forward * this.roadWidth * 0.25f;
			}
		}
		return pos;
	}

	protected void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float speedRate = 1f)
	{
		Obstacle obstacle = ObjectPutter.Instance.PutObject(type).GetComponent<Obstacle>();
		// A yaw of -90 for the right lane and +90 otherwise turns the obstacle to cross the road.
		// The obstacle's travel distance is the road length.
		Vector3 rotate = Vector3.up * 90f;
		if (isRightLane)
		{
			rotate *= -1f;
		}
		obstacle.MoveWorldPos(spawnPos);
		obstacle.UpdateWorldRotation(rotate);
		obstacle.Init(this, this.roadLength, speedRate);
		if (this.myFloorInfo.myGimmick != null)
		{
			this.myFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
		}
	}

	/// <summary>
	/// Same as the overload above, but with the travel distance given by the caller.
	/// </summary>
	protected virtual void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float distance, float speedRate = 1f)
	{
		Obstacle obstacle = ObjectPutter.Instance.PutObject(type).GetComponent<Obstacle>();
		Vector3 rotate = Vector3.up * 90f;
		if (isRightLane)
		{
			rotate *= -1f;
		}
		obstacle.MoveWorldPos(spawnPos);
		obstacle.UpdateWorldRotation(rotate);
		obstacle.Init(this, distance, speedRate);
		if (this.myFloorInfo.myGimmick != null)
		{
			this.myFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
		}
	}

	protected IEnumerator ClearObstacle(float width, int rotateAngle)
	{
		yield return null;
		yield return null;
		yield return null;
		// Waits three frames, then uses a box with half extents width*0.6, 10 and 300, yawed by
		// rotateAngle and including triggers. Each collider hit is expected to carry a MapModel.
		Collider[] targets = Physics.OverlapBox(transform.position, new Vector3(width * 0.6f, 10f, 300f), Quaternion.Euler(Vector3.up * (float)rotateAngle), LayerMask.GetMask("Obstacle"), QueryTriggerInteraction.Collide);
		if (targets != null && targets.Length != 0)
		{
			int targetCount = targets.Length;
			for (int i = 0; i < targetCount; i++)
			{
				targets[i].GetComponent<MapModel>().MapObj.Deactivate();
			}
		}
		yield break;
	}

	protected virtual void UpdateCenterColor()
	{
	}

	protected virtual void PutFiller(bool isClockwise)
	{
		// Every point is taken relative to startPos, which is the previous floor's front corner on
		// the turning side. That floor's front corners come from its forward yawed by ±45 at half
		// width times root two; this floor's back corners use 135 and 225.
		Vector3 startPos = this.PrevFloor.EndPos + Quaternion.Euler(0f, (float)((!isClockwise) ? -45 : 45), 0f) * this.PrevFloor.Forward * (this.roadWidth * 0.5f) * Mathf.Sqrt(2f);
		Vector3 prevRight = this.PrevFloor.EndPos + Quaternion.Euler(0f, 45f, 0f) * this.PrevFloor.Forward * (this.roadWidth * 0.5f) * Mathf.Sqrt(2f) - startPos;
		Vector3 prevLeft = this.PrevFloor.EndPos + Quaternion.Euler(0f, -45f, 0f) * this.PrevFloor.Forward * (this.roadWidth * 0.5f) * Mathf.Sqrt(2f) - startPos;
		Vector3 myRight = this.MyWorldPos + Quaternion.Euler(0f, 135f, 0f) * this.Forward * (this.roadWidth * 0.5f) * Mathf.Sqrt(2f) - startPos;
		Vector3 myLeft = this.MyWorldPos + Quaternion.Euler(0f, 225f, 0f) * this.Forward * (this.roadWidth * 0.5f) * Mathf.Sqrt(2f) - startPos;
		List<Vector3> points1 = new List<Vector3>();
		List<Vector3> points2 = new List<Vector3>();
		if (isClockwise)
		{
			points1.Add(prevLeft);
			// Each middle control point is the midpoint of an edge, pushed sideways by 1% of the
			// width across the averaged forward.
			points1.Add((prevLeft + myLeft) * 0.5f + Quaternion.Euler(0f, -90f, 0f) * (this.PrevFloor.Forward + this.Forward).normalized * this.roadWidth * 0.01f);
			points1.Add(myLeft);
			points2.Add(prevRight);
			points2.Add((prevRight + myRight) * 0.5f + Quaternion.Euler(0f, -90f, 0f) * (this.PrevFloor.Forward + this.Forward).normalized * this.roadWidth * 0.01f);
			points2.Add(myRight);
		}
		else
		{
			points1.Add(prevRight);
			points1.Add((prevRight + myRight) * 0.5f + Quaternion.Euler(0f, 90f, 0f) * (this.PrevFloor.Forward + this.Forward).normalized * this.roadWidth * 0.01f);
			points1.Add(myRight);
			points2.Add(prevLeft);
			points2.Add((prevLeft + myLeft) * 0.5f + Quaternion.Euler(0f, 90f, 0f) * (this.PrevFloor.Forward + this.Forward).normalized * this.roadWidth * 0.01f);
			points2.Add(myLeft);
		}
		Transform meshTrans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.MeshMaker);
		MeshMaker meshMaker = meshTrans.GetComponent<MeshMaker>();
		int divisionCount = 10;
		Vector3 forward = this.Forward;
		List<MeshInfo> infos = new List<MeshInfo>();
		// Ten divisions give eleven samples from 0 to 1. Each sample's centre lies midway between
		// the two curves. Each earlier MeshInfo points toward the next centre, and the last takes
		// this floor's forward.
		for (int i = 0; i <= divisionCount; i++)
		{
			float rate = Mathf.Clamp01((float)i / (float)divisionCount);
			Vector3 pos1 = DralavelMath.CalcBezierPos(points1, rate);
			Vector3 pos2 = DralavelMath.CalcBezierPos(points2, rate);
			Vector3 pos = Vector3.Lerp(pos2, pos1, 0.5f);
			// The right-side curve point always goes second and the left-side point third,
			// whichever way the road turns.
			MeshInfo info = new MeshInfo(pos, (!isClockwise) ? pos1 : pos2, (!isClockwise) ? pos2 : pos1);
			if (i == divisionCount)
			{
				info.SetDirect(forward);
			}
			if (0 < i)
			{
				infos[infos.Count - 1].SetDirect((pos - infos[infos.Count - 1].Pos).normalized);
			}
			infos.Add(info);
		}
		meshMaker.MakeMesh(infos, SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat, false, 0f);
		// The mesh points are relative to startPos, so the object is moved there.
		meshTrans.transform.position = startPos;
	}

	protected float roadLength;//道の長さ
	protected float roadWidth;//道の幅
	protected int slopeAngle;//坂の角度
	protected int horizontalAngle;//曲がる角度
	protected LevelTable.Floor myFloorInfo;//床
	[SerializeField]
	[ReadOnly]
	private int floorId;
	[SerializeField]
	[ReadOnly]
	private int totalFloorId;
	/// <summary>
	/// Smallest distance seen by IsReached since Init.
	/// </summary>
	[HideInInspector]
	public float prevDiff;
	private Vector3 topPos;
}
