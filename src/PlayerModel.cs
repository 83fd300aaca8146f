/*
 * Builds and drives the player's visible car model as a child object and reacts to the provider's
 * events. Prepare subscribes to those events and creates the model from the current skin prefab,
 * adding a capsule collider and setting up the trace lines and tail light from that skin. When the
 * car is knocked out, Deactivate or OnSubmerged records a respawn point. Reactivate later restores
 * the body to that point. Local moves and pivot rotations of the model all run through
 * DoCoroutine, which passes a 0..1 rate to a per-frame callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Diagnostics;
using Dralavel;

public class PlayerModel : ActorModel
{
	private const string Key = "PlayerModel";

	private GameObject model;

	[SerializeField] private SkinShop skinShop;
	[SerializeField] private PlayerTrace[] traceList;
	[SerializeField] private TailLight tailLight;
	[SerializeField] private Transform rotationPoint;
	[SerializeField] private BaseEffect landEffect;
	[SerializeField] private PhysicMaterial physicMat;
	private CarSkin currentCarSkin;

	private Vector3 prevPos;
	private Vector3 prevForward;
	private BoxCollider boxCollider;

	[SerializeField] private AnimationCurve upCurve;
	[SerializeField] private AnimationCurve downCurve;

	private Vector3 startPos;
	private Vector3 endPos;
	private Coroutine movementCor;

	private float idealAngle;
	private Transform targetTrans;
	private float prevRate;
	private Coroutine rotationCor;

	public CarSkin MyCarSkin { get { return currentCarSkin; } }
	public Transform MyModelTrans { get { return model.transform; } }
	public Vector3 PrevPos { get { return prevPos; } }

	public void Prepare()
	{
		PlayerProvider playerProvider = GetComponent<PlayerProvider>();
		// A wall crash reuses OnSubmerged, so both events take their respawn point from the floor
		// chain.
		playerProvider.onActivateAction += Activate;
		playerProvider.onBrakeAction += OnBrake;
		playerProvider.onEndBrakeAction += OnEndBrake;
		playerProvider.onReactivateAction += Reactivate;
		playerProvider.onSubmergedAction += OnSubmerged;
		playerProvider.onCrashedWallAction += OnSubmerged;

		// The model is created here, so MyCarSkin and MyModelTrans are unusable before Prepare
		// runs.
		GameObject skin = SingletonMonoBehaviour<SkinDataManager>.Instance.GetCurrentSkin();
		UpdateModel(skin);
	}

	public override void Init()
	{

	}

	private void Activate()
	{
		OnEndBrake(true);
		MyCarSkin.Activate();
	}

	private void Reactivate()
	{
		// Removes the box collider that Deactivate added, leaving only the capsule.
		if (boxCollider != null)
			Destroy(boxCollider);

		// Respawns 0.1 units above the recorded point, for example y 2 becomes 2.1.
		prevPos.y += 0.1f;
		transform.position = prevPos;
		transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		transform.forward = prevForward;

		MyLocalPos = Vector3.zero;
		MyModelTrans.localRotation = Quaternion.Euler(0f, 0f, 0f);
		SingletonMonoBehaviour<CameraProvider>.Instance.Tracker.Reactivate();
		currentCarSkin.Reactivate();
	}

	public void Deactivate(Obstacle opp, float speedRate)
	{
		currentCarSkin.Deactivate();
		if (boxCollider != null)
			Destroy(boxCollider);

		// Adds a 1 x 0.5 x 1 box collider to the model, raised 0.4, replacing any earlier one.
		boxCollider = model.AddComponent<BoxCollider>();
		boxCollider.size = new Vector3(1.0f, 0.5f, 1.0f);
		boxCollider.center = new Vector3(0f, 0.4f, 0f);

		// With no opponent, only the collider changes, and the respawn point and tilt stay as they
		// were.
		if (opp == null)
			return;

		prevPos = GetComponent<Rigidbody>().position;

		// After a DashCar hit, the respawn point is moved back 6 units along world z.
		if (opp.MySpawnerType == SpawnerType.DashCar)
			prevPos.z -= 6f;

		prevForward = transform.forward;

		Vector3 direction = opp.MyWorldPos - transform.position;
		// Gives the opponent's bearing in the XZ plane in degrees from +x, for example a direction
		// of (1,0,1) gives 45, which takes the first branch.
		float angle = Mathf.Atan2(direction.z, direction.x) * Mathf.Rad2Deg;
		float side = direction.z < 0f ? 1f : -1f;

		if (-60f < angle && angle < 60f)
		{
			// The tilt scales with the opponent's forward x and 1 - speedRate, so forward.x 0.5,
			// speedRate 0.2 and side -1 turn the model by -4 degrees about the down axis.
			MyModelTrans.Rotate(Vector3.down * opp.transform.forward.x * 10f *
			(1f - speedRate) * side);
		}
		else if (120f < angle && angle < 240f)
		{
			MyModelTrans.Rotate(Vector3.up * opp.transform.forward.x * 10f *
			(1f - speedRate * side));
		}
	}

	private void OnSubmerged()
	{
		BaseFloor tempFloor = GetComponent<PlayerMover>().CurrentFloor;

		// Walks the NextFloor chain to the first Cliff or MovableBridge floor.
		while (tempFloor.MySpawnerType != SpawnerType.Cliff &&
		tempFloor.MySpawnerType != SpawnerType.MovableBridge)
		{
			tempFloor = tempFloor.NextFloor;

			if (tempFloor == null)
				break;
		}

		// If no such floor exists, reviving is disabled and prevPos keeps its older value.
		if (tempFloor == null)
		{
			SingletonMonoBehaviour<PanelSwitcher>.Instance.
			GetPanel<ContinuePanel>(PanelType.Continue).CanRevive = false;
			return;
		}

		prevPos = tempFloor.MyWorldPos;
		prevForward = tempFloor.Forward;
	}

	public void OnFrameOut()
	{
		prevPos = transform.position;
	}

	private void UpdateModel(GameObject modelPrefab)
	{
		if (model != null)
			Destroy(model.gameObject);

		model = Instantiate(modelPrefab);
		model.name = Key;
		model.tag = "Player";
		model.layer = LayerMask.NameToLayer("Player");
		model.transform.SetParent(transform);
		model.transform.localScale = Vector3.one;
		model.transform.localPosition = Vector3.zero;

		CapsuleCollider capsuleCollider = model.AddComponent<CapsuleCollider>();
		// Direction 2 is the Z axis, so the 1.75 height runs along the car's length.
		capsuleCollider.direction = 2;
		capsuleCollider.height = 1.75f;
		capsuleCollider.center = Vector3.up * 0.5f;
		capsuleCollider.material = physicMat;

		currentCarSkin = model.gameObject.GetComponent<CarSkin>();

		// Each trace takes the skin's trail width and tire distance.
		for (int i = 0; i < traceList.Length; i++)
		{
			traceList[i].UpdateLineWidth(currentCarSkin.TraceTrailWidth);
			traceList[i].UpdateDistance(currentCarSkin.DistanceOfTire);
		}

		if (currentCarSkin.IsShowTailLump)
		{
			tailLight.UpdatePosition(currentCarSkin.TailLumpPos);
		}
		else
		{
			tailLight.UpdateState(false);
		}
	}

	public void ChangeModel()
	{
		GameObject modelPrefab = SingletonMonoBehaviour<SkinDataManager>.Instance.GetCurrentSkin();
		UpdateModel(modelPrefab);
		// Runs after the swap, so it sees the new model.
		GetComponent<PlayerCollider>().Prepare();
	}

	private void OnBrake(float speedRate)
	{
		if (currentCarSkin.IsShowTailLump)
		{
			tailLight.UpdateState(true);
		}
	}

	private void OnEndBrake(bool isMove)
	{
		// Only isMove true switches the light off, and Activate passes true.
		if (isMove)
		{
			if (currentCarSkin.IsShowTailLump)
			{
				tailLight.UpdateState(false);
			}
		}
	}
#region 오브젝트 이동
	public Vector3 MyLocalPos
	{
		get
		{
			return MyModelTrans.localPosition;
		}
		protected set
		{
			MyModelTrans.localPosition = value;
		}
	}

	private void MoveLocalPos(float currentRate)
	{
		// Vector3.Lerp clamps the rate, so curve values outside 0..1 stop at startPos or endPos.
		MyLocalPos = Vector3.Lerp(startPos, endPos, currentRate);
	}

	public void MoveLocalPos(Vector3 idealPos)
	{
		MyLocalPos = idealPos;
	}

	public void MoveLocalPos(Vector3 startPos, Vector3 idealPos,
	float duration, Action onFinish = null)
	{
		// Snaps to startPos first, so the overload below records it as the start.
		MoveLocalPos(startPos);
		MoveLocalPos((AnimationCurve)null, idealPos, duration, onFinish);
	}

	public void MoveLocalPos(AnimationCurve animationCurve, Vector3 idealPos,
	float duration, Action onFinish = null)
	{
		startPos = MyLocalPos;
		endPos = idealPos;

		// A zero or negative duration becomes 0.001, which makes the move finish on its first
		// frame.
		if (duration <= 0f)
			duration = 0.001f;

		// Stopping the earlier move means its onFinish never runs.
		if (movementCor != null)
			StopCoroutine(movementCor);

		movementCor = StartCoroutine(DoCoroutine(duration, animationCurve, MoveLocalPos, onFinish));
	}
#endregion
#region 화전
	private void RotateAround(float currentRate)
	{
		// Applies only the change since the last frame, so rates 0.3 then 0.7 turn by 0.3 and then
		// 0.4 of idealAngle, about the target's position and negative right axis.
		float deltaRate = currentRate - prevRate;
		float deltaAngle = idealAngle * deltaRate;

		MyModelTrans.RotateAround(targetTrans.position, - targetTrans.right, deltaAngle);
		prevRate = currentRate;
	}

	protected void RotateAround(Transform target, float angle,
	float duration, Action onFinish = null)
	{
		targetTrans = target;
		idealAngle = angle;
		// Resets prevRate so the increments start from zero.
		prevRate = 0f;

		// Restarting drops the earlier rotation's onFinish.
		if (rotationCor != null)
			StopCoroutine(rotationCor);

		rotationCor = StartCoroutine(DoCoroutine(duration, null, RotateAround, onFinish));
	}

	protected void RotateAround(Transform target, float angle,
	float duration, AnimationCurve moveCurve, Action onFinish = null)
	{
		targetTrans = target;
		idealAngle = angle;
		prevRate = 0f;

		if (rotationCor != null)
			StopCoroutine(rotationCor);

		rotationCor = StartCoroutine(DoCoroutine(duration, moveCurve, RotateAround, onFinish));
	}
#endregion
#region 코루틴
	protected IEnumerator DoCoroutine(float duration,
	AnimationCurve animationCurve, Action<float> action, Action onFinish)
	{
		float time = 0f;
		float rate = 0f;
		// With a duration of 0.5 and frames of 0.2, the action gets rates 0.4, 0.8 and 1, and
		// onFinish runs one frame after the last call.
		while (rate < 1f)
		{
			time += Time.deltaTime;
			rate = Mathf.Clamp01(time / duration);

			float currentRate = rate;
			if (animationCurve != null)
				currentRate = animationCurve.Evaluate(rate);

			if (action != null)
				action(currentRate);

			yield return null;
		}

		if (onFinish != null)
			onFinish();
	}
#endregion
}
