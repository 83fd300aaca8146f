/*
 * Schedules local re-engagement notifications through UTNotifications from a JSON config. The
 * config comes from remote config, or from this asset's default JSON when remote config has no
 * value or when a debug build has modeInDevelopmentBuild set to DefaultJson. Each entry parses its
 * delay, optional time of day and repeat rule once, and failing entries are dropped. Once a valid
 * config is kept, every suspend schedules all repeats with sequential IDs above IdOffset and
 * stores the count in encrypted PlayerPrefs. Every resume or load hides and cancels that ID range
 * and deletes the count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HyperCasual.RemoteConfig;
using UnityEngine;
using UnityEngine.Events;
using UTNotifications;

namespace HyperCasual.Notification
{
    public class ReengagementNotificationManager : SettingsObject<ReengagementNotificationManager>, IInitializable
    {
        /// <summary>
        /// JSON root with a notifications array. GetValidNotifications filters that array in place,
        /// so invalid entries are gone from this instance after the first call.
        /// </summary>
        [Serializable]
        private class ReengagementRemoteConfig : RemoteConfigJson
        {
            [SerializeField]
            private ReengagementNotification[] notifications;

            public List<ReengagementNotification> GetValidNotifications()
            {
                if (notifications == null)
                {
                    return new List<ReengagementNotification>();
                }

                // Reassigning the array makes the filter permanent for this config object.
                notifications = notifications.Where(n => n != null && n.IsValid).ToArray();
                return this.notifications.ToList();
            }

            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.AppendLine("ReengagementNotifications: ");
                foreach (var notification in notifications)
                {
                    sb.AppendFormat("  {0}", notification);
                    sb.AppendLine();
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// One entry from the JSON: title, body and badge, plus delay, time and repeat strings that
        /// Validate parses once into the underscore fields.
        /// </summary>
        [Serializable]
        private class ReengagementNotification
        {
            [SerializeField]
            private string title;

            [SerializeField]
            private string body;

            [SerializeField]
            private int badge = -1;

            [SerializeField]
            private string delay;
            private TimeSpan _delay;

            [SerializeField]
            private string time;
            private TimeSpan _time;

            [SerializeField]
            private string repeat;
            private TimeSpan _repeatInterval;
            private int _repeatCount;
            /// <summary>
            /// Repeat text is lowercased and split on this character into an interval part and an
            /// optional count part.
            /// </summary>
            private const char RepeatSplitter = 'x';
            /// <summary>
            /// Used as the count when repeat gives an interval but no count.
            /// </summary>
            private const int MaxRepeatCount = 100;

            public enum NotificationType
            {
                Undefined = -1,
                Delayed = 0,
                Timed = 1
            }

            private NotificationType _type;

            public string Title
            {
                // With no title, the body becomes the title and a fixed prompt becomes the body;
                // with a title, both are used as given.
                get { return string.IsNullOrEmpty(title) ? body : title; }
            }

            public string Body
            {
                get { return string.IsNullOrEmpty(title) ? "Tap to play!" : body; }
            }

            public int Badge
            {
                get { return badge; }
            }

            public DateTime Schedule
            {
                get
                {
                    Validate();

                    // Delayed entries fire the delay after the moment Schedule is read.
                    if (Type == NotificationType.Delayed)
                    {
                        var now = DateTime.Now;
                        return now.Add(_delay);
                    }

                    if (Type == NotificationType.Timed)
                    {
                        // Adds the delay, takes that date, adds the time of day, and moves a day
                        // later if the result is already past. At 20:00 with no delay and time
                        // "09:00", today's 09:00 is past, so the result is tomorrow at 09:00.
                        var dateTime = (DateTime.Now.Add(_delay)).Date.Add(_time);
                        if (dateTime < DateTime.Now)
                        {
                            dateTime = dateTime.AddDays(1);
                        }

                        return dateTime;
                    }

                    // Only an Undefined type reaches here, and tick zero is always in the past.
                    return new DateTime(0);
                }
            }

            public TimeSpan RepeatInterval
            {
                get
                {
                    Validate();
                    return _repeatInterval;
                }
            }

            public int RepeatCount
            {
                get
                {
                    Validate();
                    return _repeatCount;
                }
            }

            public NotificationType Type
            {
                get
                {
                    // Every accessor validates first, so the parsed fields are filled in whatever
                    // order callers use them.
                    Validate();
                    return _type;
                }
            }

            private bool isValid;
            private bool isValidated;

            public bool IsValid
            {
                get
                {
                    Validate();
                    // Needs a schedule strictly after now. A Delayed entry with no delay gets a
                    // Schedule equal to or earlier than the DateTime.Now read just after it, so it
                    // is never valid.
                    return isValid && Schedule > DateTime.Now;
                }
            }

            /// <summary>
            /// Runs the checks in order (body, schedule, repeat), stops at the first failure and
            /// caches the outcome. Later calls return the cached result even if the fields change.
            /// </summary>
            public bool Validate()
            {
                if (isValidated)
                {
                    return isValid;
                }

                var passedBody = ValidateBody();
                if (passedBody == false)
                {
                    isValid = false;
                    isValidated = true;
                    return isValid;
                }

                var passedSchedule = ValidateSchedule();
                if (passedSchedule == false)
                {
                    isValid = false;
                    isValidated = true;
                    return isValid;
                }

                var passedRepeat = ValidateRepeat();
                if (passedRepeat == false)
                {
                    isValid = false;
                    isValidated = true;
                    return isValid;
                }

                isValid = true;
                isValidated = true;
                return isValid;
            }

            private bool ValidateBody()
            {
                if (body == null)
                {
                    return false;
                }

                // Trims the stored body itself, so Body and ToString show the trimmed text.
                body = body.Trim();

                if (body.Length == 0)
                {
                    return false;
                }

                return true;
            }

            private bool ValidateSchedule()
            {
                // An empty delay leaves _delay at zero; a negative or unparsable delay fails the
                // entry.
                if (!String.IsNullOrEmpty(delay))
                {
                    var parsedDelay = UnityTimeSpan.Zero;
                    if (!UnityTimeSpan.TryParse(delay, out parsedDelay) || parsedDelay.Value < 0)
                    {
                        Debug.LogWarning("Fail to parse delay for " + delay);
                        return false;
                    }

                    _delay = parsedDelay.ToTimeSpan();
                }

                // Without a time the entry is Delayed. With one, the time must parse as a
                // TimeSpan, such as "09:00" for nine hours after midnight, to make the entry
                // Timed.
                if (String.IsNullOrEmpty(time))
                {
                    _type = NotificationType.Delayed;
                    return true;
                }

                var parsedTime = TimeSpan.Zero;
                if (TimeSpan.TryParse(time, out parsedTime))
                {
                    _time = parsedTime;
                    _type = NotificationType.Timed;
                    return true;
                }

                Debug.LogWarning("Fail to parse time for " + time);
                _type = NotificationType.Undefined;
                return false;
            }

            private bool ValidateRepeat()
            {
                // No repeat text means exactly one notification with a zero interval.
                if (String.IsNullOrEmpty(repeat))
                {
                    _repeatCount = 1;
                    return true;
                }

                // Lowercasing lets an upper-case 'X' split too; any parts after the second are
                // ignored.
                var rNotation = repeat.ToLower().Split(RepeatSplitter);

                var parsedRepeat = UnityTimeSpan.Zero;
                // The interval must parse and be greater than zero.
                if (UnityTimeSpan.TryParse(rNotation[0], out parsedRepeat) && parsedRepeat.Value > 0)
                {
                    _repeatInterval = parsedRepeat.ToTimeSpan();
                }
                else
                {
                    Debug.LogWarning("Fail to parse repeat interval for " + repeat);
                    return false;
                }

                if (rNotation.Length >= 2)
                {
                    var parsedRepeatCount = 0;
                    // Int32.TryParse sets the out value to 0 on failure, so both unparsable counts
                    // and counts of zero or less fail the entry.
                    if (Int32.TryParse(rNotation[1].Trim(), out parsedRepeatCount) && parsedRepeatCount > 0)
                    {
                        _repeatCount = parsedRepeatCount;
                    }
                    else if (parsedRepeatCount <= 0)
                    {
                        Debug.LogWarningFormat("The repeat count[{0}] is invalid", parsedRepeatCount);
                        return false;
                    }
                    else
                    {
                        Debug.LogWarning("Fail to parse repeat count for " + repeat);
                        return false;
                    }
                }
                else
                {
                    // An interval given without a count repeats the maximum of 100 times.
                    _repeatCount = MaxRepeatCount;
                    Debug.LogWarningFormat("Repeat Count {0}(MaxRepeatCount) is not recomended", MaxRepeatCount);
                }

                return true;
            }

            public override string ToString()
            {
                // Reads Type and RepeatCount, which validate, so the first call can log parse
                // warnings.
                switch (Type)
                {
                    case NotificationType.Delayed:
                        if (RepeatCount == 1) return string.Format("[Reengagement: Delayed({0}) - {1}]", delay, body);
                        if (RepeatCount > 1)
                            return string.Format("[Reengagement: Delayed({0} {1}) - {2}]", delay, repeat, body);
                        break;
                    case NotificationType.Timed:
                        if (RepeatCount == 1)
                            return string.Format("[Reengagement: Timed({0}+{1}) - {2}]", delay, time, body);
                        if (RepeatCount > 1)
                            return string.Format("[Reengagement: Timed({0}+{1} {2}) - {3}]", delay, time, repeat, body);
                        break;
                }

                return string.Format("[Reengagement: Undefined]");
            }
        }

        /// <summary>
        /// Chooses, in debug builds only, whether the default JSON is used without fetching remote
        /// config.
        /// </summary>
        private enum Mode { DefaultJson, RemoteConfig }

        /// <summary>
        /// Lets Init continue even when NotificationsAllowed() returns false.
        /// </summary>
        [SerializeField]
        private bool enablesOnInstall;

        [SerializeField, Multiline(10)]
        private string defaultReengagementRemoteConfigJson;

        [Header("Debug")]
        [SerializeField]
        private bool showsDebugLog;

        [SerializeField]
        private Mode modeInDevelopmentBuild;

        private const string ReengagementRemoteConfigKey = "reengagement";
        /// <summary>
        /// Base for notification IDs: the n-th scheduled notification gets IdOffset + n, so the
        /// first is 1000000001.
        /// </summary>
        private const int IdOffset = 1000000000;
        [NonSerialized]
        private ReengagementRemoteConfig reengagementConfig;

        public void Init()
        {
            if (IsInitialized == true)
            {
                return;
            }

            // Set before the asynchronous setup, so a second Init call returns at once.
            IsInitialized = true;

            if (Manager.Instance.NotificationsAllowed() || enablesOnInstall)
            {
                // Once UTNotifications is ready, loads the config and clears any notifications
                // left from the previous suspend.
                InitUTNotifications(() =>
                {
                    LoadReengagementNotifications();
                    HideAndCancelReengagementNotifications();
                });
            }
        }

        private void InitUTNotifications(Action inited = null)
        {
            if (Manager.Instance.Initialized)
            {
                if (inited != null)
                {
                    inited();
                }
            }
            else
            {
                if (inited != null)
                {
                    // Subscribed before Initialize is called, so the callback is in place when
                    // initialization completes.
                    Manager.Instance.OnInitialized += () => inited();
                }

                Manager.Instance.Initialize(true, 0, false);
            }
        }

        public void LoadReengagementNotifications()
        {
            reengagementConfig = null;
            // Cleared first, so a reload leaves no scheduling hooked to an old config. The
            // listeners are added again only if the new config has valid entries.
            ApplicationStatusDetector.Instance.OnSuspend.RemoveListener(ScheduleReengagementNotifications);
            ApplicationStatusDetector.Instance.OnResume.RemoveListener(HideAndCancelReengagementNotifications);

            // Debug builds in DefaultJson mode skip the remote fetch and validate the default JSON
            // at once.
            if (Debug.isDebugBuild == true && modeInDevelopmentBuild == Mode.DefaultJson)
            {
                var config = JsonUtility.FromJson<ReengagementRemoteConfig>(defaultReengagementRemoteConfigJson);
                ValidateReengagementRemoteConfig(config);
                return;
            }

            RemoteConfigManager.Instance.FetchAsyncAndActivateFetched(_ =>
            {
                // When GetJson gives null for the key, the default JSON from this asset is parsed
                // instead.
                var config = SettingsObject<RemoteConfigManager>.Instance.GetJson<ReengagementRemoteConfig>(ReengagementRemoteConfigKey, null) ??
                    JsonUtility.FromJson<ReengagementRemoteConfig>(defaultReengagementRemoteConfigJson);

                ValidateReengagementRemoteConfig(config);
            });
        }

        /// <summary>
        /// Returns whether the config has at least one valid entry. Unless isForCheck is set, a
        /// passing config is also kept, suspend is hooked to scheduling, resume is hooked to
        /// cancelling, and push notifications are enabled.
        /// </summary>
        private bool ValidateReengagementRemoteConfig(ReengagementRemoteConfig config, bool isForCheck = false)
        {
            if (config == null)
            {
                ShowLogFormat("NO reengagement notifications.");
                return false;
            }

            var validNotifications = config.GetValidNotifications();
            if (validNotifications.Count == 0)
            {
                ShowLogFormat("NO valid reengagement notifications. The config may be wrong.");
                return false;
            }

            // Check-only calls leave the kept config and the listeners untouched.
            if (isForCheck == false)
            {
                reengagementConfig = config;
                ApplicationStatusDetector.Instance.OnSuspend.AddListener(ScheduleReengagementNotifications);
                ApplicationStatusDetector.Instance.OnResume.AddListener(HideAndCancelReengagementNotifications);

                InitUTNotifications(() => Manager.Instance.SetPushNotificationsEnabled(true));
            }

            ShowLogFormat("{0} valid reengagement notifications. {1}", validNotifications.Count, config);
            return true;
        }

        private void ScheduleReengagementNotifications()
        {
            var id = 0;
            // Filters again at suspend time, so entries whose schedule has since passed are
            // dropped from the kept config.
            var notifications = reengagementConfig.GetValidNotifications();
            foreach (var notification in notifications)
            {
                if (notification.IsValid == false)
                {
                    continue;
                }

                // Repeat i fires at Schedule plus i intervals. RepeatCount 3 with a one-day
                // interval gives Schedule, +1 day and +2 days, with IDs 1000000001 to 1000000003
                // for the first entry.
                for (int i = 0; i < notification.RepeatCount; i++)
                {
                    id++;
                    var currentId = IdOffset + id;
                    var schedule = notification.Schedule.AddSeconds(notification.RepeatInterval.TotalSeconds * i);
                    Manager.Instance.ScheduleNotification(
                        schedule,
                        notification.Title,
                        notification.Body,
                        currentId,
                        null,
                        null,
                        notification.Badge
                    );
                }
            }

            // Saves the running total across all entries, so the next resume or load knows which
            // ID range to clear.
            IOUtility.PlayerPrefs.SaveEncryptedInt(ReengagementRemoteConfigKey, id);
            ShowLogFormat("Schedule and save {0} notifications in total.", id);
        }

        /// <summary>
        /// Overload matching the resume event's TimeSpan argument; the suspended duration is
        /// ignored.
        /// </summary>
        private void HideAndCancelReengagementNotifications(TimeSpan suspended)
        {
            HideAndCancelReengagementNotifications();
        }

        private void HideAndCancelReengagementNotifications()
        {
            // A missing count gives -1, so the loop runs zero times. A saved 5 clears IDs
            // 1000000001 to 1000000005.
            var registeredNotificationCount = IOUtility.PlayerPrefs.LoadEncryptedInt(ReengagementRemoteConfigKey, -1);

            for (int id = (IdOffset + 1); id <= (IdOffset + registeredNotificationCount); id++)
            {
                Manager.Instance.HideNotification(id);
                Manager.Instance.CancelNotification(id);
            }

            // Deleting the count makes a second call clear nothing until the next schedule saves
            // one.
            IOUtility.PlayerPrefs.DeleteEncryptedKey(ReengagementRemoteConfigKey);
        }

        private void ShowLog(string message)
        {
            ShowLogFormat(message);
        }

        private void ShowLogFormat(string message, params object[] args)
        {
            // Logs only when enabled on the asset and running in a debug build.
            if (showsDebugLog == false || Debug.isDebugBuild == false)
            {
                return;
            }

            Debug.LogFormat(message, args);
        }

        /// <summary>
        /// Parses and validates the default JSON without keeping it or adding listeners, and
        /// returns whether any entry is valid.
        /// </summary>
        public bool DecodeDefaultReengagementRemoteConfigJson()
        {
            var config = JsonUtility.FromJson<ReengagementRemoteConfig>(defaultReengagementRemoteConfigJson);
            return ValidateReengagementRemoteConfig(config, isForCheck: true);
        }

        /// <summary>
        /// Explicit interface member that forwards to the IsInitialized flag available here.
        /// </summary>
        bool IInitializable.IsInitialized { get { return IsInitialized; } }
    }
}
