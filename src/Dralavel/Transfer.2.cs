using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel {
    /// <summary>
    /// 遷移用のボタン
    /// </summary>
    public class Transfer : ImageParts, IPointerClickHandler {
        #region MonoBehaviour
        /// <summary>
        /// Enabling raycasts on activation lets this image receive taps, so OnPointerClick can
        /// fire.
        /// </summary>
        protected override void OnActivate(){
            base.OnActivate();
            UpdateRaycastTarget(true);
        }
        #endregion
        #region IPointerClickHandler
        public void OnPointerClick(PointerEventData data){
            OnClick();
        }
        #endregion
        #region public
        /// <summary>
        /// Empty by default. Subclasses override it to do the actual transition.
        /// </summary>
        public virtual void OnClick(){}
        #endregion
    }
}
