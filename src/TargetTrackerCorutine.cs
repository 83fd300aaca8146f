/*
 * Moves this object toward a target Transform every frame in a coroutine, by Lerp or Slerp with an
 * optional Y clamp and optional turning to match the target's forward direction. StartTrack links
 * a MapObject user and restarts the loop. When tracking is turned off or the target goes inactive,
 * the loop ends and deactivates that user.
 */
using UnityEngine;
using System.Collections;
using Dralavel;

public class TargetTrackerCorutine : MonoBehaviour {

	public enum TrackMethod
    {
		Lerp,
		Slerp
	}

	public enum TrackType
    {
		Sync,
		DiffSync
	}

	[SerializeField]
	protected bool    playTracking;

	[SerializeField]
	private Transform target;


	[SerializeField]
	private TrackType trackType;
	protected TrackType MyTrackType{ get { return trackType; } }
	
	[SerializeField]
	private TrackMethod trackMethod;
	
	[Range(1, 20), SerializeField]
	private int speed = 10;

	/// <summary>
	/// Captured in Awake from the starting position. In DiffSync mode it is added to the target's
	/// position as an offset.
	/// </summary>
	protected Vector3 basePos;

	[SerializeField]
	private bool isSyncDirection = true;
	
	protected Transform Target{ 
		get { return target; }
		set { target = value;}
	}

	[SerializeField]
	private bool hasLimitHeight;

	[SerializeField]
	private Vector2 heightRange;

	protected virtual void Awake ()
    {
		basePos = this.transform.position;
	}

	private MapObject user;

  	private Coroutine trackCor;

	public void StartTrack (MapObject _user)
    {
		user = _user;

		playTracking = true;

		// Stops a running loop first, so only one Track coroutine drives the position.
		if (trackCor != null) {
			StopCoroutine (trackCor);
		}

		trackCor = StartCoroutine (Track ());
	}

	public void StopTrack ()
	{
		playTracking = false;
			
		// Stopping the coroutine here skips the user.Deactivate call at the end of Track.
		// UpdateIsTrack(false) ends the loop on its next check and does call it.
		if (trackCor != null) {
			StopCoroutine (trackCor);
		}
	}

	private IEnumerator Track()
	{
		while (playTracking && target.gameObject.activeSelf) {
			SyncPos ();
			yield return null;
		}
		user.Deactivate ();
	}

	public void UpdateBasePos (Vector3 pos)
	{
		basePos = pos;
	}

	protected void SyncPos ()
	{
		Vector3 targetPos = target.transform.position;
		if (trackType == TrackType.DiffSync) {
			targetPos += basePos;
		}

		Vector3 lerpPos = Vector3.zero;

		if (trackMethod == TrackMethod.Lerp) {
			// The factor is deltaTime times speed. At 60 fps with speed 10 it is about 0.17, so
			// each frame covers that share of the remaining gap. Lerp clamps factors above 1, so
			// the object then lands on the target.
			lerpPos = Vector3.Lerp (transform.position, targetPos, Time.deltaTime * speed);
		}
		if (trackMethod == TrackMethod.Slerp) {
			lerpPos = Vector3.Slerp (transform.position, targetPos, Time.deltaTime * speed);
		}

		if (hasLimitHeight) {
			// The clamp is applied after interpolation, so the tracker may stay below or above a
			// target outside the range.
			float clampedHeight = Mathf.Clamp (lerpPos.y, heightRange.x, heightRange.y);
			lerpPos.y = clampedHeight;
		}

		transform.position = lerpPos;

		if (!isSyncDirection) {
			return;
		}
		
		// Turns at 0.8 times the position rate.
		transform.forward = Vector3.Lerp (transform.forward, target.forward, Time.deltaTime * speed * 0.8f);
	}

	public float CurrentDistance ()
	{
		return (transform.position - target.transform.position).magnitude;
	}

	public void UpdateIsTrack (bool isTrack)
	{
		playTracking = isTrack;
	}

	public void UpdateTargetInTheMoment (Transform newTarget)
	{
		target = newTarget;
		transform.position = target.position;
	}

	public void UpdateIsSyncDirection (bool isSync)
	{
		isSyncDirection = isSync;
	}

	public void UpdateTarget (Transform newTarget)
	{
		target = newTarget;
	}

	public void UpdateTrackType (TrackType newType)
	{
		trackType = newType;
	}

	public void UpdateSpeed (int newSpeed)
	{
		// Keeps runtime values within the same 1 to 20 range as the Inspector slider.
		speed = Mathf.Clamp (newSpeed, 1, 20);
	}

}
