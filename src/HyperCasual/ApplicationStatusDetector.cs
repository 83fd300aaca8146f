/*
 * Raises events for engine callbacks. OnApplicationPause becomes OnSuspend or OnResume, with
 * OnResume carrying how long the app was away, measured from a stored timestamp. OnApplicationQuit
 * becomes OnQuit. Update polls the device orientation and raises OnChangeOrientation only when it
 * turns to a different upright or landscape orientation. The kept instance survives scene loads,
 * and AwakeValidly records the starting orientation so that startup raises no event.
 */
using System;
using Dralavel;
using UnityEngine;
using UnityEngine.Events;

namespace HyperCasual
{
    /// <summary>
    /// Turns the engine's pause, quit and device rotation into events; kept across scene loads.
    /// </summary>
    public class ApplicationStatusDetector : SingletonMonoBehaviour<ApplicationStatusDetector>
    {
        /// <summary>
        /// Passes how long the app was suspended.
        /// </summary>
        [Serializable]
        public class ResumeEvent : UnityEvent<TimeSpan> { }

        [Serializable]
        public class OrientationEvent : UnityEvent<DeviceOrientation> { }

        public UnityEvent OnSuspend { get; } = new UnityEvent();
        public ResumeEvent OnResume { get; } = new ResumeEvent();
        public UnityEvent OnQuit { get; } = new UnityEvent();
        public OrientationEvent OnChangeOrientation { get; } = new OrientationEvent();

        /// <summary>
        /// Set on pause and cleared on resume, so a resume with no pause before it reports
        /// TimeSpan.Zero.
        /// </summary>
        private DateTime? suspendedAt;
        /// <summary>
        /// Face up, face down and unknown never overwrite this. Going from face up back to the same
        /// orientation therefore raises nothing.
        /// </summary>
        private DeviceOrientation orientation;

        public static bool IsOrientationRotatable()
        {
            return Screen.orientation == ScreenOrientation.AutoRotation;
        }

        public static bool HasNetworkConnection()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        protected override void AwakeValidly()
        {
            DontDestroyOnLoad(gameObject);
            orientation = Input.deviceOrientation;
        }

        private void Update()
        {
            // Face up, face down and unknown do not turn the screen.
            var current = Input.deviceOrientation;
            // The range check relies on Portrait through LandscapeRight being contiguous values in
            // DeviceOrientation.
            if (current == orientation || current < DeviceOrientation.Portrait || current > DeviceOrientation.LandscapeRight)
            {
                return;
            }
            orientation = current;
            OnChangeOrientation.Invoke(current);
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                suspendedAt = DateTime.Now;
                OnSuspend.Invoke();
            }
            else
            {
                // A pause 45 seconds before the resume passes a 45-second TimeSpan; wall-clock
                // time is used.
                OnResume.Invoke(suspendedAt.HasValue ? DateTime.Now - suspendedAt.Value : TimeSpan.Zero);
                suspendedAt = null;
            }
        }

        private void OnApplicationQuit()
        {
            OnQuit.Invoke();
        }
    }
}
