/*
 * Runs a revive countdown on unscaled time, so it keeps going while Time.timeScale is 0.
 * StartCountDown sets a deadline, and Update reports the remaining seconds each frame until the
 * deadline passes, then fires the timeout callback once. All four callbacks must be registered
 * through ResistAction before counting starts, because they are called without null checks.
 */
using System;
using UnityEngine;

public class ContinueSystem : MonoBehaviour {
    #region Variable
	Action<float> onCountDown;
	Action onTimeOut, onContinue, onCancel;
	bool counting;
	float timeLimit;
	#endregion
	#region MonoBehaviour
	void Update () {
		if (!counting) {
			return;
		}
		if (Time.unscaledTime > timeLimit) {
			// Clear runs before the callback, so a handler that starts a new countdown is not
			// undone.
			Clear ();
			onTimeOut ();
			return;
		}
		var remainingTime = timeLimit - Time.unscaledTime;
		onCountDown (remainingTime);
	}
	#endregion
	#region Public
	public void StartCountDown (float duration) {
		counting = true;
		timeLimit = Time.unscaledTime + duration;
	}
	public void ResistAction (Action<float> onCountDown, Action onTimeOut, Action onContinue, Action onCancel) {
		this.onCountDown = onCountDown;
		this.onTimeOut = onTimeOut;
		this.onContinue = onContinue;
		this.onCancel = onCancel;
	}
	public void DoContinue () {
		Clear ();
		onContinue ();
	}
	public void DoCancel () {
		Clear ();
		onCancel ();
	}
	#endregion
	#region Private
	void Clear () {
		counting = false;
		timeLimit = 0;
	}
	#endregion
}
