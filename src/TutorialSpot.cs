/*
 * Shows a tutorial marker whose sprites stay grey until the player enters the trigger. They then
 * turn white and flash on real time, with images 0 and 2 against 1 and 3. When the player leaves,
 * the flashing stops, the images go grey and the collider is switched off, so no further trigger
 * events arrive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
public class TutorialSpot : MonoBehaviour {

	[SerializeField]
	private List<SpriteRenderer> imageList;

	private bool isShow;
	private Coroutine cor;

	private void Awake(){
		for(int i = 0; i < imageList.Count; i++){
			imageList[i].color = Color.gray;
		}
	}

	private void OnTriggerStay(Collider coll){
		// Only starts showing when not already showing, so the flash coroutine is not restarted on
		// every physics step.
		if(!coll.CompareTag("Player"))return;
		if(!isShow){
			Show();
		}
	}

	private void OnTriggerEnter(Collider coll){
		if(!coll.CompareTag("Player"))return;
		Show();
	}

	private void OnTriggerExit(Collider coll){
		if(!coll.CompareTag("Player"))return;
		Hide();
	}

	private void Show(){
		isShow = true;
		for(int i = 0; i < imageList.Count; i++){
			imageList[i].color = Color.white;
		}
		if(cor != null)  StopCoroutine(cor);
		cor = StartCoroutine(Frash());
	}

	public void Hide(){
		// Repeat calls do nothing once the spot is hidden.
		if(!isShow)return;
		isShow = false;
		if(cor != null)  StopCoroutine(cor);
		for(int i = 0; i < imageList.Count; i++){
			imageList[i].color = Color.gray;
		}
		GetComponent<Collider>().enabled = false;
	}

	private IEnumerator Frash(){
		var shortWaitSec = new WaitForSecondsRealtime(0.25f);
		var longWaitSec = new WaitForSecondsRealtime(0.7f);
		var frashCurve = false;

		// The list needs at least four images. With frashCurve false, the 1/3 pair shows for 0.25
		// s, then the 0/2 pair for 0.7 s. Flipping the flag swaps which pair gets the long phase
		// on the next cycle.
		while(true){
			imageList[0].enabled = frashCurve;
			imageList[2].enabled = frashCurve;

			imageList[1].enabled = !frashCurve;
			imageList[3].enabled = !frashCurve;

			yield return new WaitForSecondsRealtime(0.25f);

			imageList[0].enabled = !frashCurve;
			imageList[2].enabled = !frashCurve;
			
			imageList[1].enabled = frashCurve;
			imageList[3].enabled = frashCurve;

			yield return new WaitForSecondsRealtime(0.7f);
			frashCurve = !frashCurve;
		}
	}
}
