/*
 * Ends the tutorial time stop and disables its own trigger once the player, while inside it,
 * releases a touch, or has shown both an idle and a moving touch.
 */
using UnityEngine;

public class PrevCover : MonoBehaviour {

	[SerializeField]
	private TutorialTimeStop timerStop;

	/// <summary>
	/// Both flags persist across calls, so they may be set on different frames, in either order.
	/// </summary>
	private bool isStop;
	private bool isMove;

	private void OnTriggerStay(Collider coll){
		if(!coll.CompareTag("Player"))return;

		var touchInfo = Dralavel.TapUtility.GetTouchInfo();
		if(touchInfo == TouchInfo.Ended){
			timerStop.canUse = false;
			GetComponent<Collider>().enabled = false;
			timerStop.NeedlessTimeStop();
		}else if(touchInfo == TouchInfo.None){
			isStop = true;
		}else if(touchInfo == TouchInfo.Moved || touchInfo == TouchInfo.Stationary){
			isMove = true;
		}
		if(isStop && isMove){
			timerStop.canUse = false;
			GetComponent<Collider>().enabled = false;
			timerStop.NeedlessTimeStop();
		}
	}

}
