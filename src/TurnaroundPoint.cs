using Dralavel;
using UnityEngine;

public class TurnaroundPoint : MonoBehaviour
{
    Collider myColl;
    BaseFloor myFloor;

    Transform playerTrans;
    Vector3 startPos;
    Vector3 startDirect;

    Vector3 exitPoint;
    Vector3 exitDirect;

    float maxDistance;

    bool isStart;
    float rate;

    public bool IsPassed { get; private set; } = false;

    void Awake()
    {
        myColl = GetComponent<Collider>();
        myColl.isTrigger = true;
    }

    /// <summary>
    /// Resets per-use state so the point can be reused when the floor is placed again.
    /// </summary>
    public void Activate(BaseFloor myFloor,bool isStart)
    {
        this.myFloor = myFloor;
        myColl.enabled = true;
        ExitPlayer = false;
        this.isStart = isStart;
        rate = 0;
        IsPassed = false;
    }
    public bool ExitPlayer { get; private set; } = false;

	/// <summary>
	/// プレイヤーが入ったとき
	/// </summary>
	void OnTriggerEnter(Collider coll)
    {

        if (!coll.CompareTag("Player")) return;

        ExitPlayer = true;
        var player = ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player;

        // Only the start point makes the player mover skip to this floor.
        if (isStart)
        {
            player.GetComponent<PlayerMover>().SkipFloor(myFloor);
        }

        playerTrans = coll.transform;

        // On a continue the stored start position and direction are kept rather than taken from
        // the respawned player.
        if (player.MyState != ActorState.State.Continue)
        {
            startPos = playerTrans.position;
            startDirect = playerTrans.forward;
        }
        // If the player enters at the exit point this is zero, and GetForward's division gives NaN
        // or infinity.
        maxDistance = (exitPoint - startPos).magnitude;
    }

    /// <summary>
    /// プレイヤー退出時
    /// </summary>
    void OnTriggerExit(Collider coll)
    {
        if (!coll.CompareTag("Player")) return;

        // Exits during a crash or other non-operational state do not count as passing.
        if (((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player.MyState != ActorState.State.Operational) return;

        ExitPlayer = false;
        IsPassed = true;
    }

    public void SetEnter(Vector3 direct)
    {
        // Entry point lies one local x scale along the direction; the exit uses 0.7 of it.
        startPos = transform.position + transform.localScale.x * direct;
        direct.y = 0;
        startDirect = direct;
    }

    public void SetExit(Vector3 direct)
    {
        exitPoint = transform.position + transform.localScale.x * 0.7f * direct;
        direct.y = 0;
        exitDirect = direct;
    }

    /// <summary>
    /// Requires a prior player entry; playerTrans is null before that.
    /// </summary>
    public Vector3 GetForward()
    {
        var playerPos = playerTrans.position;

        float currentDistance = (exitPoint - playerPos).magnitude;
        // Rate goes from 0 at entry to 1 at the exit point.
        rate = 1 - Mathf.Clamp01(currentDistance / maxDistance);

        Vector3 toExit = (exitPoint - playerPos).normalized;

        Vector3 startBetween = Vector3.Lerp(playerTrans.forward, toExit, 0.6f);
        Vector3 exitBetween = Vector3.Lerp(startDirect, exitDirect, rate);
        // Blend weights the current heading toward the exit at 30% and the start-to-exit direction
        // interpolation at 70%.
        return Vector3.Lerp(startBetween, exitBetween, 0.7f);
    }
}
