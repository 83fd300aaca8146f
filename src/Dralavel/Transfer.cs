/*
 * Screen-transition buttons: the Transfer base re-enables raycasts whenever it activates and
 * routes clicks to an empty virtual OnClick. GameTransfer starts the game as soon as the pointer
 * goes down, before any click completes. TitleTransfer calls Retry on click.
 */
using HyperCasual.Debugger;
using HyperCasual.Gameplay;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel
{
    /// <summary>
    /// 遷移用のボタン
    /// </summary>
    public class Transfer : ImageParts, IPointerClickHandler {
        #region MonoBehaviour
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
        public virtual void OnClick(){}
        #endregion
    }

    public class GameTransfer : Transfer, IPointerDownHandler
    {
        /// <summary>
        /// Pointer down fires on the press; the inherited click handler still runs on release, but
        /// its OnClick does nothing here.
        /// </summary>
        public void OnPointerDown(PointerEventData data)
        {
            OnDown();
        }

        void OnDown()
        {
            SingletonMonoBehaviour<GameManager>.Instance.StartGame();
        }
    }

    public class TitleTransfer : Transfer
    {
        public override void OnClick()
        {
            SingletonMonoBehaviour<GameManager>.Instance.Retry();
        }
    }
}
