using UnityEngine;
using UnityEngine.EventSystems;

namespace HyperCasual
{
    public static class InputUtility
    {
        /// <summary>
        /// Makes an EventSystem with a StandaloneInputModule when the scene has none, and sets the
        /// distance in pixels a pointer must move before it counts as a drag.
        /// </summary>
        public static EventSystem CreateEventSystem(int dragThreshold)
        {
            var eventSystem = Object.FindObjectOfType<EventSystem>();
            if (eventSystem == null)
            {
                var go = new GameObject("EventSystem");
                eventSystem = go.AddComponent<EventSystem>();
                go.AddComponent<StandaloneInputModule>();
            }
            eventSystem.pixelDragThreshold = dragThreshold;
            return eventSystem;
        }
    }
}
