/*
 * Runs a level-crossing alarm sequence. Each activation stops any running sequence, grows the
 * object, and starts a coroutine. The coroutine waits a random 0.5–2.5 s, lights the Lamp and
 * pulses the scale, and plays alarm and train sounds if the player is near. It then toggles the
 * lamp six times, asks the parent's ITrainRoad to spawn a train, and shrinks the object.
 * Deactivation stops the sequence and hides the lamp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Dralavel;

[RequireComponent(typeof(Lamp))]
public class CrossingAlarm : MapObject {

	private Coroutine cor;
	private Lamp lamp;
	/// <summary>
	/// Read from the parent transform in Awake, so the parent object must carry an ITrainRoad
	/// component.
	/// </summary>
	private ITrainRoad trainRoad;

	[SerializeField]
    private AudioClip alartSound;
	[SerializeField]
    private AudioClip trainSound;
	[SerializeField]
	private float maxDuration = 7f;

	protected override void Awake () {
		base.Awake();
		lamp = GetComponent<Lamp>();
		trainRoad = transform.parent.GetComponent<ITrainRoad>();
	}

	protected override void OnActivate () {
		StopAlart();
		// The random value is only the final wait after the train spawns; it does not delay the
		// spawn itself.
		cor = StartCoroutine(Alart(UnityEngine.Random.Range(2.5f, maxDuration)));
		ChangeScale(Vector3.one * 2f);
	}

	protected override void OnDeactivate () {
		StopAlart();
	}


	public void StopAlart(){
		if(cor != null)StopCoroutine(cor);
		lamp.EndFrash();
	}

	public void InitPos(float angle, float length){
		if(Mathf.Abs(angle) < 50 && length < 20){
			transform.localRotation = Quaternion.Euler(0, -180, 0);
			transform.localPosition = new Vector3(1.9f, 0, -0.96f);
			return;
		}

		// The ratio runs from 0.15 at length 0 to 0.3 at length 25, and Lerp clamps above that;
		// for example, length 20 gives 0.15 + 0.15 × 0.8 = 0.27.
		float ratio = Mathf.Lerp(0.15f, 0.3f, length / 25f);
		transform.localRotation = Quaternion.Euler(0, -180, 0);
		transform.localPosition = transform.InverseTransformDirection(-transform.forward) * length * ratio + new Vector3(1.9f, 0, -0.96f);
		// Sets the world rotation last, after the local position has been computed from the local
		// rotation.
		transform.rotation = Quaternion.Euler(0, -180, 0);
	}

	private IEnumerator Alart(float duration){
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 2.5f));

		lamp.StartFrash();
		ChangeScale(Vector3.one * 2f, Vector3.one * 2.5f, 0.15f);

		yield return new WaitForSeconds(0.1f);

		if(IsNearPlayer()){
			var audioId = SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, alartSound, transform, SoundManager.Space.ThreeD, volume: 0.8f);
			// The train sound starts 1.2 s after the alarm, from a separate coroutine that runs
			// alongside this one.
			StartCoroutine(Delay(1.2f, () => {
				var thUniqueID = SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, trainSound, transform, SoundManager.Space.ThreeD, volume: 0.8f);
			}));
			SingletonMonoBehaviour<SoundManager>.Instance.SetUpThreeDSound(audioId, 0, 0, 12);
		}

		for(int i = 0; i < 6; i++){
			lamp.Frash();
			yield return new WaitForSeconds(0.1f);
		}
		lamp.EndFrash();

		trainRoad.SpawnTrain();
		ChangeScale(Vector3.one * 2.5f, Vector3.one * 2f, 0.15f);
		yield return new WaitForSeconds(duration);

	}

	IEnumerator Delay(float delayTime, Action action){
		yield return new WaitForSeconds(delayTime);
		action();
	}

}
