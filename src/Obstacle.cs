/*
 * A pooled obstacle that moves along its floor in FixedUpdate and deactivates once it has gone
 * further than the distance set by Init. Kinematic mode drives it straight ahead. Otherwise it
 * steers toward WayPointMover points. A crash from a Player or Obstacle collision stops it,
 * notifies its floor, shakes the camera and sends it tumbling. It is then moved to the
 * CrashedObstacle layer, and Init restores the layer on reuse. Lanch and OnCrashBarrier instead
 * fling it upward, disable its collisions and explode it before deactivating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(Rigidbody))]
public class Obstacle : MapObject
{

    [SerializeField, Range(0, 100)]
    private int speed;
    private float currentSpeed;
    protected Rigidbody rb;
    private float movingDistance;
    private float maxDistance;
    private BaseFloor myFloor;
    [SerializeField, ReadOnly]
    protected bool canMove;

    private BaseEffect explosionEffect;

    protected MapModel mapModel;

    public bool IsCrash { get; private set; }
    [HideInInspector]
    public bool IsKinematic = true;
    [HideInInspector]
    public WayPointMover WayPointMover = new WayPointMover();

    public int MyTotalFloorId
    {
        get { return myFloor.TotalFloorId; }
    }
    protected override void Awake()
    {
        base.Awake();
        rb = GetComponentInChildren<Rigidbody>();
        explosionEffect = GetComponentInChildren<BaseEffect>();
        mapModel = GetComponentInChildren<MapModel>();
    }

    protected override void OnActivate()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.useGravity = true;
        canMove = true;
        if (mapModel != null)
        {
            mapModel.Show();
        }
    }

    protected override void OnDeactivate()
    {
        canMove = false;
    }

    /// <summary>
    /// Must be called before the obstacle moves, because FixedUpdate reads maxDistance and
    /// currentSpeed, and Crash calls the floor.
    /// </summary>
    public void Init(BaseFloor floor, float distance, float speedRate)
    {
        myFloor = floor;
        movingDistance = 0;
        maxDistance = distance;
        // Undoes the CrashedObstacle layer left behind by an earlier crash before the crash flag
        // is cleared.
        if (IsCrash) mapModel.gameObject.layer = LayerMask.NameToLayer("Obstacle");
        IsCrash = false;
        IsKinematic = true;
        // For example, speed 50 and speedRate 1.2 give a currentSpeed of 60 units per second.
        currentSpeed = speed * speedRate;
        var angle = floor.transform.localEulerAngles;
        // Adds the floor's local x tilt around the obstacle's local right axis, so the obstacle
        // matches the floor's slope.
        UpdateWorldRotation(transform.eulerAngles + transform.InverseTransformDirection(Vector3.right) * angle.x);
    }

    void FixedUpdate()
    {
        if (!canMove) return;

        if (IsKinematic)
        {
            Move();
        }
        else
        {
            NonKinematicMove();
        }

        // Only the Move path adds to movingDistance, so in non-kinematic mode this limit is never
        // reached by movement.
        if (maxDistance < movingDistance)
        {
            Deactivate();
        }
    }

    void Move()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
        float moveValue = currentSpeed * Time.deltaTime;
        rb.MovePosition(transform.position + transform.forward * moveValue);
        movingDistance += moveValue;
    }

    void NonKinematicMove()
    {
        Vector3 nextPoint = WayPointMover.GetNextPoint(currentSpeed);
        nextPoint.y = transform.position.y;
        // Moves only part of the way toward the waypoint each step, a fraction of deltaTime × 3,
        // which smooths out the path.
        nextPoint = Vector3.Lerp(transform.position, nextPoint, Time.deltaTime * 3f);

        {
            Vector3 moveDir = nextPoint - transform.position;
            // Turns toward the travel direction around y only, easing in by a fraction of
            // deltaTime × 15 each step.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(Vector3.up * GetAngleXZ(moveDir)), Time.deltaTime * 15f);
            rb.MovePosition(nextPoint);
        }
    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.CompareTag("Player") || coll.gameObject.CompareTag("Obstacle")) Crash(coll.transform);
    }

    public void Crash(Transform opp)
    {
        // Returns at once if already crashed, so the floor notification and the camera shake
        // happen once per crash.
        if (IsCrash) return;
        IsCrash = true;
        Stop(opp);
        myFloor.OnCrash();
        CameraProvider.Instance.PlayAction(CameraFunctionType.SHAKE, 0.2f, 0.1f);
        Roll(opp);
        mapModel.gameObject.layer = LayerMask.NameToLayer("CrashedObstacle");
    }

    protected virtual void Stop(Transform oppTrans)
    {
        canMove = false;
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        rb.useGravity = false;
    }

    public virtual void OnCrashToPlayer(Transform playerTrans)
    {
        CameraProvider.Instance.PlayAction(CameraFunctionType.SHAKE, 1, 0.2f);
        DralavelVibration.Instance.HeavyVibrate();
        GameManager.Instance.GameOver();
        Roll(playerTrans);
    }

    public virtual void Roll(Transform playerTrans)
    {
        rb.isKinematic = false;
        rb.useGravity = true;
        var dir = (playerTrans.forward + transform.forward).normalized;
        // Rotating dir by 90° around y gives a horizontal axis at right angles to the push, so the
        // obstacle rolls over sideways.
        var torqueAxis = Quaternion.Euler(0, 90, 0) * dir;
        // Scales the push by currentSpeed / speed, which equals the speedRate given to Init. For
        // example, a rate of 1.5 gives an impulse of 6 along dir.
        rb.AddForce(dir * 4f * (currentSpeed / speed), ForceMode.Impulse);
        rb.AddTorque(torqueAxis * 10 * Mathf.PI, ForceMode.Impulse);
    }

    /// <summary>
    /// Tilts the obstacle 40°, lifts it 5 forward and 4 up over 0.3 s, and then awards the shown
    /// level × 10 points before exploding.
    /// </summary>
    public override void Lanch()
    {
        Stop(null);
        var targetPos = transform.position + Vector3.forward * 5 + Vector3.up * 4;
        transform.Rotate(Vector3.right * 40, Space.World);
        mapModel.UpdateCollisionEnable(false);
        MoveWorldPos(targetPos, 0.3f, () =>
        {
            ScoreManager.Instance.Increase(LevelManager.Instance.ShownCurrentLevel * 10, MyWorldPos);
            StartCoroutine(Explode());
        });
    }

    /// <summary>
    /// Flings the obstacle 2 units away from centerPos and 4 up over 0.2 s, pointing its up axis
    /// along that path.
    /// </summary>
    public virtual void OnCrashBarrier(Vector3 centerPos)
    {
        Stop(null);
        var rVec = (transform.position - centerPos).normalized;
        var targetPos = transform.position + rVec * 2 + Vector3.up * 4;
        transform.up = (targetPos - transform.position).normalized;
        mapModel.UpdateCollisionEnable(false);
        MoveWorldPos(targetPos, 0.2f, () =>
        {
            StartCoroutine(Explode());
        });
    }

    /// <summary>
    /// Hides the model, emits 60 particles and deactivates after 1 s so the effect can finish
    /// first.
    /// </summary>
    IEnumerator Explode()
    {
        mapModel.Hide();
        explosionEffect.Emit(60);
        yield return new WaitForSeconds(1);
        Deactivate();
    }

    /// <summary>
    /// Yaw in degrees measured from +z toward +x. For example, (1,0,0) gives 90 and (0,0,-1) gives
    /// 180.
    /// </summary>
    public float GetAngleXZ(Vector3 vec)
    {
        return Mathf.Atan2(vec.x, vec.z) * Mathf.Rad2Deg;
    }
}
