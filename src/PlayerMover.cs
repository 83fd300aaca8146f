/*
 * Moves a player body along a chain of floors on each physics step. Touch phases decide whether it
 * pushes, and a speed eases along animation curves toward a target; the body then moves either
 * along the current floor's forward direction or toward way points. Touch begin, touch end and
 * Axcel boosts capture the present speed and reset a shared timer, so each change restarts the
 * curve from where the speed stood. The provider events subscribed in Prepare switch the Rigidbody
 * between flight, landing, knock-back and recovery. Progress advances currentFloor whenever that
 * floor reports it was reached, and the score rises every addScoreDistance whole units of z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dralavel;
using Spine;

[RequireComponent(typeof(Rigidbody))]
public class PlayerMover : ActorMover
{
    /// <summary>
    /// While true, FixedUpdate runs Rotate and UpdateSpeed; Axcel clears it for a set time so the
    /// boosted speed and forced angle are not overwritten.
    /// </summary>
    private bool isCorrect = true;
    private PlayerProvider provider;

    /// <summary>
    /// Reference top speed: CurrentSpeedRate divides by it, and Rotate sets maxSpeed to it or to it
    /// plus 4.
    /// </summary>
    [SerializeField][Range(5, 100)] private int baseMaxSpeed;
    /// <summary>
    /// Whole z units the body must advance past oldPositionZ before one score increase.
    /// </summary>
    [SerializeField] private int addScoreDistance = 2;
    /// <summary>
    /// Target of the push curve, chosen again by Rotate on every step that runs it.
    /// </summary>
    private int maxSpeed;
    [SerializeField][ReadOnly] private float currentSpeed;
    /// <summary>
    /// Set above a 0.9 speed rate and cleared below 0.8, only in PowerUp mode; while set, Move uses
    /// PushMax.
    /// </summary>
    private bool isMaxSpeed;
    private BaseFloor currentFloor;
    private Rigidbody rb;
    /// <summary>
    /// Picks the movement path: floor-forward movement through Move, or way-point movement through
    /// NonKinematicMove; it does not change rb.isKinematic.
    /// </summary>
    public bool IsKinematic = true;

    [HideInInspector]
    public WayPointMover WayPointMover = new WayPointMover();

    public BaseFloor CurrentFloor
    {
        get { return currentFloor; }
    }

    public float CurrentSpeedRate
    {
        // Example: with baseMaxSpeed 20 and currentSpeed 24 on a steep slope, 24 / 20 = 1.2, which
        // clamps to 1.
        get { return Mathf.Clamp01(currentSpeed / baseMaxSpeed); }
    }

    private void UpdateIsMaxSpeed()
    {
        // In other modes isMaxSpeed keeps its last value until Reset clears it.
        if(provider.MyMode != PlayerState.Mode.PowerUp)
        {
            return;
        }

        var speedRate = CurrentSpeedRate;

        // Two thresholds form a band: with baseMaxSpeed 20, zoom in starts above 18 and zoom out
        // below 16, so a speed hovering near one value does not toggle the camera every step.
        if(!isMaxSpeed && (0.9f < speedRate))
        {
            isMaxSpeed = true;
            CameraProvider.Instance.PlayAction(CameraFunctionType.ZOOM_IN, new[]{0.3f, 50f});
        }
        else if(isMaxSpeed && speedRate < 0.8f)
        {
            isMaxSpeed = false;
            CameraProvider.Instance.StopAction(CameraFunctionType.ZOOM_IN);
            CameraProvider.Instance.PlayAction(CameraFunctionType.ZOOM_OUT, new[]{0.3f, 45f});
        }
    }


    /// <summary>
    /// duration is the number of seconds the timer takes to reach the curve's end; the curve maps
    /// that 0..1 progress to the blend between the captured speed and the target.
    /// </summary>
    [System.Serializable]
    public class MovementInfo
    {
        [SerializeField][Range(0.1f, 5f)] public float duration;
        [SerializeField] public AnimationCurve animeCurve;
    }
    [SerializeField] private MovementInfo pushInfo;
    [SerializeField] private MovementInfo stopInfo;

    /// <summary>
    /// Counts touch begins, not Axcel calls.
    /// </summary>
    public int TotalAxcelCount { get; private set; }
    /// <summary>
    /// Longest touch time seen when a press ended, a goal was reached or the body was deactivated
    /// while not braking.
    /// </summary>
    public float MaxAxcelTime { get; private set; }
    /// <summary>
    /// Sum of the Time.time spans between Jump and Land.
    /// </summary>
    public float TotalJumpTime { get; private set; }

    //Distance
    private int oldPositionZ;

    /// <summary>
    /// Set when a touch ends; cleared by a touch begin, the goal, Reset, or Stop once the speed
    /// reaches zero.
    /// </summary>
    private bool isBraking;

    private TouchInfo currentTouchInfo;
    /// <summary>
    /// Seconds since the last touch change or boost; used as progress along the active curve.
    /// </summary>
    private float timer;
    /// <summary>
    /// Start value of the speed curve, not an upper limit.
    /// </summary>
    private float currentMaxSpeed;
    private int addScoreValue;
    private float prevTouchTime;
    /// <summary>
    /// Holds Time.time from Jump until Land replaces it with the elapsed span.
    /// </summary>
    private float jumpDuration;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        // PlayerProvider must sit on the same GameObject.
        provider = GetComponent<PlayerProvider>();

        isCorrect = true;
        TotalAxcelCount = 0;
        MaxAxcelTime = 0.0f;
        TotalJumpTime = 0.0f;
    }

    /// <summary>
    /// Each call adds another subscription to every event, so it should run once per provider.
    /// </summary>
    public void Prepare()
    {
        provider.onDeactivateAction += Deactivate;
        provider.onBlowUpAction += OnBlowUp;
        provider.onReactivateAction += Reactivate;
        provider.onLandAction += Land;
        provider.onJumpAction += Jump;
        provider.onActivateAction += Activate;
        provider.onGoalAction += OnGoal;

        rb.useGravity = true;
        rb.isKinematic = false;

        maxSpeed = baseMaxSpeed;
    }

    public override void Init()
    {
        Reset();
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed timestep. The order matters: Rotate
    /// picks maxSpeed before UpdateSpeed eases toward it, and the movement then uses the resulting
    /// speed.
    /// </summary>
    void FixedUpdate()
    {
        if (PlayerState.State.Invalid == provider.MyState)
        {
            return;
        }

        CheckReachPoint();
        var dTime = Time.deltaTime;
        if(isCorrect)
        {
            Rotate();
            UpdateSpeed(dTime);
        }

        if (IsPushing())
        {
            if(IsKinematic)
            {
                Move(dTime);
            }
            else
            {
                NonKinematicMove(dTime);
            }
        }
        else
        {
            Stop(dTime);
        }
    }


    /// <summary>
    /// Speed follows a curve from currentMaxSpeed, the speed captured when the touch started or
    /// ended or a boost began, toward the target. timer is reset on each touch change and boost, so
    /// the curve restarts from the present speed.
    /// </summary>
    void UpdateSpeed(float interval)
    {
        timer += interval;

        UpdateIsMaxSpeed();

        if(IsPushing())
        {
            var duration = pushInfo.duration;
            // Decelerating from a boost above maxSpeed takes one more second. Example: push
            // duration 1 and boost speed 30 with maxSpeed 20 gives 2 s, so at timer 1 the rate is
            // curve(0.5).
            if(maxSpeed < currentMaxSpeed)
            {
                duration++;
            }
            
            var rate = pushInfo.animeCurve.Evaluate(Mathf.Clamp01(timer/duration));
            // Mathf.Lerp clamps its rate to 0..1, so curve values outside that range saturate.
            currentSpeed = Mathf.Lerp(currentMaxSpeed, maxSpeed, rate);
        }
        else
        {
            var duration = stopInfo.duration;
            // Coasting to a stop while airborne takes one second longer.
            if(provider.IsAir)
            {
                duration++;
            }
            
            var rate = stopInfo.animeCurve.Evaluate(Mathf.Clamp01(timer/duration));
            currentSpeed = Mathf.Lerp(currentMaxSpeed,0, rate);
        }
    }

    /// <summary>
    /// Turns pitch from 0..360 into -180..180 and clamps it to ±40, writing the rotation only when
    /// clamping changed it. Example: 330 becomes 330 % 360 - 360 = -30 and is left alone; 50
    /// becomes 40 and is written back.
    /// </summary>
    void Rotate()
    {
        var angle = transform.eulerAngles;
        if(180f < angle.x)
        {
           angle.x = (angle.x % 360) - 360;
        }
        var originX = angle.x;
        angle.x = Mathf.Clamp(angle.x, -40, 40);
        if(originX != angle.x)
        {
            transform.rotation = Quaternion.Euler(angle);
        }

        // A pitch above 34 degrees raises the push target by 4.
        if (34f < angle.x)
        {
            maxSpeed = baseMaxSpeed + 4;
        }
        else
        {
            maxSpeed = baseMaxSpeed;
        }
    }

    void Move(float interval)
    {
        //Angular Velocity
        var aVelocity = rb.angularVelocity;
        // Caps the tumbling rate around x at 2 rad/s.
        aVelocity.x = Mathf.Clamp(aVelocity.x, -2f, 2f);
        rb.angularVelocity = aVelocity;

        // The body follows the floor's forward direction only on the ground, outside a boost and
        // while moving, so a boost's forced angle holds until it ends.
        if (!provider.IsAir && isCorrect && 0 < currentSpeed)
        {
            UpdateForward(Time.deltaTime);
        }

        if (IsPushing())
        {
            if (isMaxSpeed)
            {
                // PushMax moves at maxSpeed rather than at the eased currentSpeed.
                PushMax(interval);
            }
            else
            {
                Push(interval);
            }
        }
        else
        {
            Stop(interval);
        }
    }

    /// <summary>
    /// Asks WayPointMover for a point based on currentSpeed, keeps the current height, and covers
    /// interval * 15 of the gap (0.3 at a 0.02 s step). It then yaws toward the move direction,
    /// easing pitch and roll toward zero. At exactly zero speed it does not move.
    /// </summary>
    void NonKinematicMove(float interval)
    {
        if(WayPointMover == null)
        {
            return;
        }
        
        if(currentSpeed == 0)
        {
            return;
        }
        
        var nPoint = WayPointMover.GetNextPoint(currentSpeed);
        nPoint.y = transform.position.y;
        nPoint = Vector3.Lerp(transform.position, nPoint, interval * 15f);

        var dir = nPoint - transform.position;
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(Vector3.up * GetAngleXZ(dir)), interval * 15f);

        rb.MovePosition(nPoint);
    }

    bool IsPushing()
    {
        // The goal state counts as pushing, so the body keeps driving after the goal whatever the
        // touch phase.
        return TouchInfo.Began == currentTouchInfo || TouchInfo.Moved == currentTouchInfo ||
            TouchInfo.Stationary == currentTouchInfo || ActorState.State.Goal == provider.MyState;
    }

    /// <summary>
    /// Records the last press as the longest if it was, then ends any brake with true.
    /// </summary>
    void OnGoal()
    {
        if (!isBraking  && MaxAxcelTime < prevTouchTime)
        {
            MaxAxcelTime = prevTouchTime;
        }

        if (isBraking)
        {
            isBraking = false;
            provider.OnEndBrake(true);
        }
    }

    void OnBlowUp()
    {
        Reset();
    }

    void Activate()
    {
        // Takes the first Floor or PlayerRoad object within 0.5 of the position; its parent
        // carries the BaseFloor.
        var floor = ObjectSearcher.GetObject(ObjectSearcher.Form.Sphere,
                provider.MyWorldPos, Vector3.one * 0.5f, LayerMask.GetMask("Floor", "PlayerRoad"))[0];
        currentFloor = floor.transform.parent.GetComponent<BaseFloor>();

        SetUpRigidbody();

        // Caches the per-distance score used by CheckReachPoint.
        addScoreValue = LevelManager.Instance.CurrentAddScore;
    }

    /// <summary>
    /// Clears speed, forces the Ended touch phase so nothing pushes, frees every constraint and
    /// stops the airborne coroutine. With an obstacle, it knocks the body along a blend of the
    /// obstacle's forward and its own forward: speedRate 0 gives the obstacle's direction, 1 gives
    /// its own.
    /// </summary>
    void Deactivate(Obstacle opp, float speedRate)
    {
        if (!isBraking  && MaxAxcelTime < prevTouchTime)
        {
            MaxAxcelTime = prevTouchTime;
        }

        Reset();
        currentTouchInfo = TouchInfo.Ended;

        rb.constraints = RigidbodyConstraints.None;

        if(airCor != null)
        {
            StopCoroutine(airCor);
        }        
        if(null == opp)
        {
            return;
        }
        var direction = opp.MyWorldPos - transform.position;
        var degree = Mathf.Atan2(direction.z, direction.x) * Mathf.Rad2Deg;

        if(SpawnerType.Train == opp.MySpawnerType)
        {
            rb.useGravity = true;
            rb.isKinematic = false;
        }

        var yForward = Vector3.Lerp(opp.transform.forward, transform.forward, speedRate);
        // Turning the push direction 90 degrees about y gives a torque axis across the line of
        // travel.
        var torqueAxis = Quaternion.Euler(0, 90, 0) * yForward;
        rb.AddForce(yForward * 5f, ForceMode.Impulse);
        rb.AddTorque(torqueAxis * 10f * Mathf.PI, ForceMode.Impulse);
    }

    void SetUpRigidbody()
    {
        // Only pitch stays free among rotations; position is unconstrained.
        rb.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
    }

    /// <summary>
    /// Brings the body back to a still, dynamic state with only pitch free.
    /// </summary>
    protected override void Reactivate()
    {
        rb.useGravity = true;
        rb.isKinematic = false;

        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        currentSpeed = 0;

        SetUpRigidbody();
    }

    /// <summary>
    /// Clears the speed curve and braking, so the next touch begin starts from zero.
    /// </summary>
    private void Reset()
    {
        currentSpeed = 0;
        currentMaxSpeed = 0;
        timer = 0;
        isBraking = false;
        isMaxSpeed = false;
    }

    private void UpdateForward(float interval)
    {
        transform.forward = currentFloor.UpdateForward(interval, transform);
    }

    /// <summary>
    /// Runs only with a Floor within 1.5 below. Both pitches are brought into -180..180 before the
    /// Lerp so it takes the short way: with floor 350 (-10) and self 10, pitch moves toward -10,
    /// not toward 350.
    /// </summary>
    private void UpdateAngle()
    {
        bool hasHit = ObjectSearcher.HasObject(rb.position, Vector3.down, 1.5f, LayerMask.GetMask("Floor"));
        if (!hasHit)
        {
            return;
        }

        var angle = currentFloor.transform.eulerAngles;
        var targetAngle = transform.eulerAngles;

        targetAngle.x = angle.x;

        if (180f < targetAngle.x)
        {
            targetAngle.x = (targetAngle.x % 360) - 360;
        }

        var myAngle = transform.eulerAngles;

        if(180f < myAngle.x)
        {
            myAngle.x = (myAngle.x % 360) - 360;
        }

        transform.rotation = Quaternion.Euler(Vector3.Lerp(myAngle, targetAngle, Time.deltaTime*5f));
    }

    void Push(float interval)
    {
        var forward = transform.forward;
        // Falling blends world +z into the direction and rising blends in up; at zero vertical
        // speed the direction is unchanged. Example: forward (0,0,1) while rising gives (0,1,1)
        // normalized, about (0,0.707,0.707).
        if (provider.IsAir)
        {
            var velocity = rb.velocity;
            if (velocity.y < 0)
            {
                var newForward = transform.forward + Vector3.forward;
                forward = newForward.normalized;
            }
        }
        if (provider.IsAir)
        {
            if (0 < rb.velocity.y)
            {
                forward = (transform.forward + Vector3.up).normalized;
            }
        }

        rb.MovePosition(rb.position + forward * currentSpeed * interval);
    }

    /// <summary>
    /// Same air blending as Push, but moves at maxSpeed.
    /// </summary>
    void PushMax(float interval)
    {
        var forward = transform.forward;
        if (provider.IsAir)
        {
            var velocity = rb.velocity;
            if (velocity.y < 0)
            {
                var newForward = transform.forward + Vector3.forward;
                forward = newForward.normalized;
            }
        }
        if (provider.IsAir)
        {
            if (0 < rb.velocity.y)
            {
                forward = (transform.forward + Vector3.up).normalized;
            }
        }

        rb.MovePosition(rb.position + forward * maxSpeed * interval);
    }

    void Stop(float interval)
    {
        // The stop curve reaches exactly 0 when its rate hits 1; that step ends the brake with
        // false and moves nothing.
        if(0f == currentSpeed && isBraking)
        {
            isBraking = false;
            provider.OnEndBrake(false);
            return;
        }
        
        if(IsKinematic)
        {
            if (0 < currentSpeed)
            {
                UpdateForward(interval);
            }

            var forward = transform.forward;
            rb.MovePosition(rb.position + forward * currentSpeed * interval);
        }
        else
        {
            NonKinematicMove(interval);
        }

    }

    void CheckReachPoint()
    {
        if (ActorState.State.Goal != provider.MyState)
        {
            // The casts truncate. Example: oldPositionZ 10, z 12.7 gives 12 - 10 = 2, which meets
            // a distance of 2, so the score rises and oldPositionZ becomes 12; moving backward
            // gives no score.
            int move = (int)transform.position.z - oldPositionZ;
            if(move >= addScoreDistance)
            {
                oldPositionZ = (int)transform.position.z;
                ScoreManager.Instance.Increase(addScoreValue);
            }
        }

        bool reached = currentFloor.IsReached(transform);
        if (reached)
        {
            ReachedCurrentFloor();
        }
    }

    /// <summary>
    /// Marks the old floor passed and hands the body to the next one. At the goal, the body is set
    /// 0.2 above a floor and the provider is re-initialised in three cases: the new floor is last;
    /// the next floor is last, which still creates a floor; or the next id is higher. Otherwise it
    /// falls through to create the next floor and, while operational, report progress.
    /// </summary>
    void ReachedCurrentFloor()
    {
        currentFloor.Passed();
        currentFloor = currentFloor.NextFloor;
        currentFloor.Reached(transform);

        if(ActorState.State.Goal == provider.MyState)
        {
            if(null == currentFloor.NextFloor)
            {
                transform.position = currentFloor.MyWorldPos + Vector3.up * 0.2f;
                provider.Init();
                return;
            }
            else if(null == currentFloor.NextFloor.NextFloor)
            {
                transform.position = currentFloor.NextFloor.MyWorldPos + Vector3.up * 0.2f;
                provider.Init();
            }
            else if(currentFloor.FloorId < currentFloor.NextFloor.FloorId)
            {
                transform.position = currentFloor.MyWorldPos + Vector3.up * 0.2f;
                provider.Init();
                return;
            }
        }

        StageManager.Instance.CreateNextFloor();
        if (ActorState.State.Operational == provider.MyState)
        {
            StageManager.Instance.UpdateCurrentProgress(currentFloor.FloorId);
        }
    }

    /// <summary>
    /// Jumps straight to a given floor unless it is already passed; unlike ReachedCurrentFloor, it
    /// creates no new floor.
    /// </summary>
    public void SkipFloor(BaseFloor targetFloor)
    {
        if(targetFloor.IsPassed)
        {
            return;
        }
        currentFloor.Passed();
        currentFloor = targetFloor;
        currentFloor.Reached(transform);

        if (ActorState.State.Operational == provider.MyState)
        {
            StageManager.Instance.UpdateCurrentProgress(currentFloor.FloorId);
        }
    }

    /// <summary>
    /// Began captures the speed, restarts the curve, ends braking with true and counts the press.
    /// Ended records the longest press unless already braking, starts braking from the present
    /// speed and reports the speed rate. Other phases only store the phase and time.
    /// </summary>
    public override void UpdateUpdateOperationState(
        TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime)
    {
        currentTouchInfo = touchInfo;
        prevTouchTime = touchTime;

        switch (touchInfo)
        {
            case TouchInfo.Began:
                currentMaxSpeed = currentSpeed;
                timer = 0;

                isBraking = false;
                provider.OnEndBrake(true);

                TotalAxcelCount += 1;
                break;
            case TouchInfo.Ended:
                if (!isBraking && MaxAxcelTime < prevTouchTime)
                {
                    MaxAxcelTime = prevTouchTime;
                }

                isBraking = true;

                currentMaxSpeed = currentSpeed;
                timer = 0;
  
                provider.OnBrake(CurrentSpeedRate);
                break;
            default:
                break;
        }
    }

    void Jump()
    {
        // In flight, x position and all rotation are frozen.
        rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;

        if(null != airCor)
        {
            StopCoroutine(airCor);
        }
        airCor = StartCoroutine(OnAir());

        // Example: a jump at 12.0 s landing at 13.5 s adds 1.5 to TotalJumpTime.
        jumpDuration = Time.time;
    }

    void Land()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        SetUpRigidbody();

        if(null != airCor)
        {
            StopCoroutine(airCor);
        }
        
        // Snaps pitch to the floor's pitch, brought into -180..180.
        var angle = currentFloor.transform.eulerAngles;
        var myAngle = transform.eulerAngles;

        myAngle.x = angle.x;

        if (180f < myAngle.x)
        {
            myAngle.x = (myAngle.x % 360) - 360;
        }
        transform.rotation = Quaternion.Euler(myAngle);

        jumpDuration = Time.time - jumpDuration;

        TotalJumpTime += jumpDuration;
    }


    /// <summary>
    /// Kept so Jump, Land and Deactivate can stop a running OnAir.
    /// </summary>
    private Coroutine airCor;
    IEnumerator OnAir()
    {
        // For the first 0.4 s the pitch is left alone; after that, each frame spent airborne and
        // not rising eases it toward the floor.
        yield return new WaitForSeconds(0.4f);

        while (provider.IsAir)
        {
            if (rb.velocity.y <= 0)
            {
                UpdateAngle();
            }
            yield return null;
        }
    }


    private Coroutine axcelCor;
    public void Axcel(int addSpeed, Vector3 playerAngle, float rigidDuration = 1f)
    {
        // Example: baseMaxSpeed 20 with addSpeed 10 sets the speed to 30 at once. The timer stays
        // 0 until the boost ends, so the curve then eases down from 30, with one extra second
        // because 30 exceeds maxSpeed.
        currentMaxSpeed = baseMaxSpeed + addSpeed;
        currentSpeed = currentMaxSpeed;
        timer = 0;

        transform.rotation = Quaternion.Euler(playerAngle);
        
        // While isCorrect is false, Rotate and UpdateSpeed are skipped, so the boosted speed and
        // forced angle hold for rigidDuration seconds; a new boost restarts that wait.
        isCorrect = false;
        if(null != axcelCor)
        {
            StopCoroutine(axcelCor);
        }
        axcelCor = StartCoroutine(LateAction(
            ()=>{
                isCorrect = true;
            },
            rigidDuration));
        // Needs a PlayerEffect on the same GameObject.
        GetComponent<PlayerEffect>().OnAxcel();
    }


    IEnumerator LateAction(System.Action lateAct, float duration)
    {
        yield return new WaitForSeconds(duration);
        lateAct();
    }

    /// <summary>
    /// Yaw in degrees measured from +z toward +x: (1,0,0) gives 90 and (0,0,-1) gives 180.
    /// </summary>
    public float GetAngleXZ(Vector3 vec)
    {
        return Mathf.Atan2(vec.x, vec.z) * Mathf.Rad2Deg;
    }
}
