/*
 * Offers a revive after a failure. When reviving is allowed and a rewarded video is loaded, it
 * starts a countdown on the ContinueSystem attached to the same object and uses each tick to fill
 * a gauge. Continuing plays the rewarded video and calls GameManager.Continue once it is rewarded.
 * Cancelling may first show an interstitial keyed by the failure type and then retries the stage.
 * A timeout only hides the gauge.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using HyperCasual.Ads;

namespace Dralavel {
	[RequireComponent(typeof(ContinueSystem))]
	public class ContinuePanel : Panel {
        #region Variable
		[SerializeField] ImageParts titleTransfer;
        [SerializeField, Range(5f, 10f)] int continueTimeLimit = 5;// 復活が許される残り時間(単位:秒)
		ContinueSystem continueSystem;
		ReviveGauge reviveGauge;// カウントダウンのゲージ
		int prevCount;// 前回カウントした(表示した)時間(単位:秒)
        #endregion
        #region Property
		public bool CanRevive {
			get; set;
		}
		public string FailureType {
			get; set;
		}
		#endregion
		#region MonoBehaviour
		protected override void Awake () {
			base.Awake ();
			continueSystem = GetComponent<ContinueSystem> ();
			// Callbacks are registered in Awake, so they exist before Activate can start a
			// countdown.
			continueSystem.ResistAction (OnCountDown, OnTimeOut, OnContinue, OnCancel);
			reviveGauge = GetComponentInChildren<ReviveGauge>(true);
            CanRevive = true;
			FailureType = string.Empty;
		}
		public override void Activate () {
			base.Activate ();
            // With no revive allowed or no loaded video, no countdown starts and the gauge is
            // hidden.
            if(CanRevive == false || AdManager.Instance.IsRewardBasedVideoLoaded() == false){
				reviveGauge.Deactivate();
				return;
			}
			reviveGauge.InitFillAmount ();
            continueSystem.StartCountDown (continueTimeLimit);
			// prevCount starts at the full limit, so the first change of whole second is the one
			// that counts.
			prevCount = continueTimeLimit;
			titleTransfer.Deactivate();
		}
        #endregion
        // Private
		void OnCountDown (float counter) {
			reviveGauge.UpdateFillAmount (continueTimeLimit, counter);
			// Example with a limit of 5: remaining 4.6 rounds up to 5, which matches prevCount, so
			// nothing happens; at 3.9 it rounds to 4, prevCount becomes 4, which equals 5 - 1, and
			// titleTransfer is activated.
			if (Mathf.CeilToInt (counter) != prevCount) {
				prevCount = Mathf.CeilToInt (counter);
				// One second into the countdown, whatever the limit.
				if(prevCount == continueTimeLimit - 1){
					titleTransfer.Activate();
				}
			}
		}
		void OnTimeOut () {
			reviveGauge.Deactivate ();
		}
		void OnCancel () {
			// With no failure type set, the crash key serves as the interstitial key.
			if(FailureType == string.Empty){
				FailureType = DralavelAdManager.Instance.GetCrashKey;
			}
			// Below 15% stage progress the interstitial is skipped. Whether the ad closes or
			// fails, the stage is retried.
			if(((ThisStageManager)StageManager.Instance).ProgressRate < 0.15f){
				AfterAds();
				return;
			}
			AdManager.Instance.ShowInterstitialWithKey(FailureType, delegate{
				AfterAds();
			}, delegate(AdManager.Error err) {
				AfterAds();
			});
		}
		void OnContinue () {
			ShowAds();
		}
		void AfterAds () {
			GameManager.Instance.Retry ();
		}
		void ShowAds () {
			AdManager.Instance.ShowRewardBasedVideo(delegate (AdReward success) {
				// 広告終了後に復活
				GameManager.Instance.Continue ();
            }, delegate(AdManager.Error err) {
				// A failed rewarded video leads to no revive; titleTransfer is activated instead.
				titleTransfer.Activate();
			});
		}
	}
}
