/*
 * Toggles a popup menu from a button. The first click creates the popup prefab under the parent
 * canvas and fills it with the configured items. The next click destroys it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(Button))]
    public class MoreButton : MonoBehaviour
    {
        public GameObject PopupPrefab;
        public PopupMenuItem[] MenuItems;

        GameObject popup;

        /// <summary>
        /// A menu label paired with the action to run for it; the readonly fields can be set only
        /// through the constructor.
        /// </summary>
        public struct PopupMenuItem
        {
            public readonly string label;
            public readonly UnityAction action;

            public PopupMenuItem(string label, UnityAction action)
            {
                this.label = label;
                this.action = action;
            }
        }

        /// <summary>
        /// Returns the first MoreButton found in the scene, or null if there is none.
        /// </summary>
        public static MoreButton FindInstance()
        {
            return FindObjectOfType<MoreButton>();
        }

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            if (popup != null)
            {
                Destroy(popup);
                popup = null;
            }
            else
            {
                // With worldPositionStays false, the prefab keeps its own layout values relative
                // to the canvas.
                popup = Instantiate(PopupPrefab, GetComponentInParent<Canvas>().transform, false);

                var popupComp = popup.GetComponent<Popup>();

                // MenuItems is iterated directly, so it must be set before the button is clicked.
                foreach (var item in MenuItems)
                {
                    popupComp.AddItem(item.label, item.action);
                }
            }
        }
    }
}
