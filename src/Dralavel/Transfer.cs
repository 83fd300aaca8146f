using HyperCasual.Debugger;
using HyperCasual.Gameplay;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel
{
    public class GameTransfer : Transfer, IPointerDownHandler
    {
        /// <summary>
        /// Starts the game on pointer down rather than on click, so it fires as soon as the touch
        /// lands.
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
        /// <summary>
        /// A click here restarts through Retry on the game manager.
        /// </summary>
        public override void OnClick()
        {
            SingletonMonoBehaviour<GameManager>.Instance.Retry();
        }
    }
}
