using HyperCasual.CrossPromotion;
using UnityEngine;

namespace Dralavel {
    /// <summary>
    /// タイトル画面
    /// </summary>
    public class TitlePanel : Panel {
		#region SerializeField
		[SerializeField] CrossPromotionAdPlayer crossPromotion;
		[SerializeField] ImageParts window;
		#endregion
		#region Variable
		int currentLevel;
		#endregion
		#region Panel
		protected override void Start () {
			base.Start ();
			// The level is read once in Start, and both Activate and Deactivate use that value.
			currentLevel = LevelManager.Instance.CurrentLevel;
			if(currentLevel <= 10){
				crossPromotion.Hide();
			}else{
				crossPromotion.Play ();
			}
		}
		public override void Activate () {
			base.Activate ();
			if(currentLevel > 10){
				crossPromotion.Show();
			}
			window.Hide();
			window.Deactivate();
			// The window is hidden and no longer receives pointer events, so it stops blocking
			// taps.
			window.UpdateRaycastTarget(false);
		}
		public override void Deactivate () {
			base.Deactivate ();
			if (currentLevel > 10) {
				crossPromotion.Hide ();
			}
		}
        #endregion
    }
}
