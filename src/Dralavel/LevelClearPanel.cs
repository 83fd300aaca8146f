/*
 * Drives the level-clear screen. On activation it resets its buttons and runs a staged sequence: a
 * skin-transition button, an optional ad-funded coin or new-colour offer priced from the coins
 * earned this level, a rating prompt on one level, then the next button. Next, transSkin and a
 * rewarded new colour each save money and score and advance the level before moving on. An
 * interstitial is shown in between unless the player continued or took the more-coin reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using HyperCasual.Ads;
using HyperCasual.Store.Rate;
using System;

namespace Dralavel{
	public class LevelClearPanel : Panel{
		#region SerializeField
		[SerializeField] BaseTextParts labelText;
		[SerializeField] MoreCoinButton moreCoinButton;
		[SerializeField, Range(0.5f, 5)] float duration = 3f;
		[SerializeField] ButtonParts nextButton;
		[SerializeField] ButtonParts transSkinButton;
		[SerializeField] UnlockNewColorButton newColorButton;
		[SerializeField] GetCoinEffect coinEffect;
		[SerializeField] Skin.SkinButton skinButton;//ちょっと反則だけど勘弁して。
		#endregion
		#region Variable
		float timer;//カウンター
		bool showInterstitial = true;
		#endregion
		#region Panel
		public override void Activate () {
			base.Activate ();
			labelText.Activate();
			moreCoinButton.Deactivate();
			nextButton.Deactivate();
			transSkinButton.Deactivate();
			newColorButton.Deactivate();
			// The sequence is started with a fixed 3, and the coroutine does not read its
			// argument.
			StartCoroutine (PlayPerformance (3f));
		}
		#endregion
		// Private
		IEnumerator PlayPerformance (float _duration) {
			// The offers are considered only when UnclokRate is not exactly 1.
			if (skinButton.UnclokRate != 1f) {
				transSkinButton.Activate ();
				// Coin and colour offers appear only if transSkinButton did not become active and
				// a rewarded video is loaded.
				if (!transSkinButton.IsActive && AdManager.Instance.IsRewardBasedVideoLoaded ()) {
					var earnedMoney = MoneyManager.Instance.TotalEarnMoney;
					// Example: 60 earned gives 108, which is over 100, so the offer is 108 (capped
					// at 140). With 40 earned, 72 fails, but 40 × 2.8 = 112 offers 112 (capped at
					// 130). Below about 35.7 earned, the new-colour offer is tried instead.
					if (earnedMoney * 1.8f > 100) {
						yield return new WaitForSeconds(0.2f);
						moreCoinButton.Activate();
						moreCoinButton.ShowButton(Mathf.Min((int)(earnedMoney * 1.8f), 140));
						yield return new WaitForSeconds(1f);
					} else if (earnedMoney * 2.8f > 100) {
						yield return new WaitForSeconds(0.2f);
						moreCoinButton.Activate();
						moreCoinButton.ShowButton(Mathf.Min((int)(earnedMoney * 2.8f), 130));
						yield return new WaitForSeconds(1f);
					} else if (SkinDataManager.Instance.HasLookingColor() == true) {
						newColorButton.Activate();
						// The colour button gets its price from the same 2.8 formula.
						newColorButton.ShowButton(Mathf.Min((int)(earnedMoney * 2.8f), 130));
					}
				}
			}
			// The next button appears one second after the offer stage in every branch.
			yield return new WaitForSeconds(1f);
			if (LevelManager.Instance.CurrentLevel == 18) {
				RateManager.Instance.ShowRateDialog ();
			}
			nextButton.Activate();
		}
		void ShowAds () {
			// The interstitial is skipped after a continued run or once the more-coin reward was
			// taken.
			if(showInterstitial == false || GameManager.Instance.IsContinued == true){
				AfterAds();
				return;
			}
			AdManager.Instance.ShowInterstitialWithKey (DralavelAdManager.Instance.GetLevelClearKey, AfterAds, delegate (AdManager.Error err) {
				AfterAds();
			});
		}
		void AfterAds () {
			((ThisGameManager)GameManager.Instance).TransNextLevel ();
		}
        #region activeButton
        public void OnTapNextButton () {
			// Progress is saved and the level advanced before any ad, so the outcome of the ad
			// cannot lose it.
			MoneyManager.Instance.SaveEarnMoney ();
			ScoreManager.Instance.SaveCurrentScore ();
			LevelManager.Instance.Increase ();
			ShowAds ();
        }
		public void OnTapMoreCoinButton () {
			// Coins are granted only on a reward. A failed video just hides the button.
			AdManager.Instance.ShowRewardBasedVideoWithKey(DralavelAdManager.Instance.GetMoreCoinKey, delegate (AdReward n) {
				AfterAdsOfMoreCoin ();
			}, delegate (AdManager.Error err) {
				moreCoinButton.Deactivate ();
			});
		}
		void AfterAdsOfMoreCoin () {
			coinEffect.PlayEffect();
			// スコア2倍
			MoneyManager.Instance.EarnOnView (moreCoinButton.MyPrice);
			moreCoinButton.Deactivate ();
			// インタースティシャルは出さない
			showInterstitial = false;
			// After a second the skin-transition button is activated again.
			StartCoroutine (LateAction (1f, delegate {
				transSkinButton.Activate ();
			}));
		}
		IEnumerator LateAction(float duration, Action lateAction){
			yield return new WaitForSeconds(duration);
			lateAction.Invoke();
		}

		public void OnTapNewColorButton () {
			// Progress is saved only on reward, and then the garage opens. A failure only hides
			// the button and stays on this screen.
			AdManager.Instance.ShowRewardBasedVideoWithKey (DralavelAdManager.Instance.GetNewColorKey, delegate (AdReward n) {
				// 遷移
				MoneyManager.Instance.SaveEarnMoney ();
				ScoreManager.Instance.SaveCurrentScore ();
				LevelManager.Instance.Increase ();
				newColorButton.Deactivate ();
				((ThisGameManager)GameManager.Instance).TransGarageNow (true);
			}, delegate (AdManager.Error err) {
				newColorButton.Deactivate ();
			});
		}

		public void OnTapTransSkin () {
			MoneyManager.Instance.SaveEarnMoney ();
			ScoreManager.Instance.SaveCurrentScore ();
			LevelManager.Instance.Increase ();
			//↓交互に広告を出してるから出し損ねるときはこのif文要らなくなる
			if(showInterstitial == false){
				((ThisGameManager)GameManager.Instance).TransGarageNow (false);
				return;
			}
			AdManager.Instance.ShowInterstitialWithKey (DralavelAdManager.Instance.GetChangeCarKey, delegate {
					((ThisGameManager)GameManager.Instance).TransGarageNow (false);
			}, delegate (AdManager.Error err) {
				((ThisGameManager)GameManager.Instance).TransGarageNow (false);
			});
		}
        #endregion
    }
}
