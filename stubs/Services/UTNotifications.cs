// Stand-in for the UTNotifications SDK: the Manager of local notifications (allowed; scheduled ones are kept and printed;
// cancel and hide remove them) and the sample Popup menu.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UTNotifications
{
    public class Manager
    {
        public static Manager Instance { get; } = new Manager();

        /// <summary>The scheduled notifications by id: trigger time, title and text.</summary>
        public readonly Dictionary<int, string> Scheduled = new Dictionary<int, string>();

        public bool Initialized { get; private set; }

        public event Action OnInitialized;

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            OnInitialized?.Invoke();
            return true;
        }

        public bool NotificationsAllowed()
        {
            // Always true here, whatever the device settings, unlike UTNotifications, where it
            // reports whether the user allows notifications.
            return true;
        }

        public void SetPushNotificationsEnabled(bool enable)
        {
            Debug.Log("[Notifications] Push notifications " + (enable ? "enabled" : "disabled"));
        }

        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            Scheduled[id] = triggerDateTime.ToString("yyyy-MM-dd HH:mm:ss") + " " + title + ": " + text;
            Debug.Log("[Notifications] Scheduled " + id + " at " + Scheduled[id]);
        }

        public void CancelNotification(int id)
        {
            Remove(id);
        }

        public void HideNotification(int id)
        {
            Remove(id);
        }

        void Remove(int id)
        {
            if (Scheduled.Remove(id))
                Debug.Log("[Notifications] Removed " + id);
        }
    }

    public class Popup : MonoBehaviour
    {
        public void AddItem(string label, UnityAction action)
        {
        }
    }
}
