/*
 * Fires onLongPress once when the pointer stays down on this object long enough. A press starts a
 * per-frame time accumulator, and releasing the pointer cancels it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HyperCasual.UI
{
    [RequireComponent(typeof(Button))]
    public class LongPressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent onLongPress = new UnityEvent();

        private bool isPressed;
        private float pressedTime;

        private void Update()
        {
            if (isPressed && Time.time >= pressedTime)
            {
                pressedTime += Time.deltaTime;
                // This is about one second of accumulated frame time; clearing isPressed here
                // makes the event fire only once per press.
                if (pressedTime >= 1.0f)
                {
                    isPressed = false;
                    onLongPress?.Invoke();
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
            pressedTime = 0.0f;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
        }
    }
}
