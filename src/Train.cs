/*
 * Runs a train obstacle with gravity turned off after activation, which sounds its horn when it
 * enters a NearMissArea trigger. On contact, a player found ahead along the forward direction
 * within 30 is launched forward and up with spin. In that case the train's collisions are switched
 * off, and a brief slow-motion leads to camera shake, vibration and game over. A player found in a
 * box sweep within 15 gets a smaller push and the base crash handling. Any other contact gets only
 * the base handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class Train : Obstacle {

    [SerializeField]
    AudioClip trainSound;
    [SerializeField]
    AudioClip hornSound;
    const string AchievementKey = "BlowUpTrainCount";

    /// <summary>
    /// Passed with the clip name when the train sound is stopped.
    /// </summary>
    int id = -1;

    public override void Lanch(){
        base.Lanch();
    }

    protected override void OnActivate (){
		base.OnActivate();
		rb.useGravity = false;
	}

    protected virtual void OnTriggerEnter(Collider col)
    {
        if (!col.gameObject.CompareTag("NearMissArea"))
        {
            return;
        }
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, hornSound, SoundManager.Space.TwoD, 0, 0.75f);
    }

    protected override void Stop (Transform opp) {
		base.Stop(opp);
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(SoundType.SE, trainSound.name, id);
    }

    public override void OnCrashToPlayer(Transform playerTrans){
		var dirct = transform.position - playerTrans.position;
		var playerRB = playerTrans.GetComponent<Rigidbody>();
		var mask = LayerMask.GetMask("Player");
		// The 30-unit forward check runs first, so it takes precedence over the 15-unit box check.
		if(ObjectSearcher.HasObject(transform.position, transform.forward, 30, mask)){
			mapModel.UpdateCollisionEnable(false);
			playerRB.MoveRotation(Quaternion.Euler(transform.forward * 10));
			playerRB.AddForce((transform.forward + Vector3.up * 1.5f) * 30, ForceMode.Impulse);
			playerRB.AddTorque(10 * transform.forward * Mathf.PI, ForceMode.Impulse);
			StartCoroutine(CrashAction());
		}else if(ObjectSearcher.HasObjectInBox(transform.position, Vector3.one, transform.forward, 15, mask)){
			mapModel.UpdateCollisionEnable(false);
			playerRB.AddForce(transform.forward * 5, ForceMode.Impulse);
			playerRB.AddTorque(10 * transform.forward * Mathf.PI, ForceMode.Impulse);
			base.OnCrashToPlayer(null);
		}else{
			base.OnCrashToPlayer(null);
		}
	}

    /// <summary>
    /// Has no body, so the base Roll behaviour never runs for trains.
    /// </summary>
    public override void Roll(Transform playerTrans)
    {
    }

	private IEnumerator CrashAction(){
		float slowTime = 0.05f;
		SingletonMonoBehaviour<TimeController>.Instance.UpdateTimeScale(slowTime);
		// WaitForSeconds counts scaled time: 0.3 × 0.05 = 0.015 scaled seconds, about 0.3 real
		// seconds while the scale is 0.05.
		yield return new WaitForSeconds(0.3f * slowTime);
		SingletonMonoBehaviour<TimeController>.Instance.UpdateTimeScale(1f);
		SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, 1.5f, 0.3f);
		SingletonMonoBehaviour<DralavelVibration>.Instance.HeavyVibrate();
		SingletonMonoBehaviour<GameManager>.Instance.GameOver();
	}
}
