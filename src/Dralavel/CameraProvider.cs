/*
 * Singleton front for the camera object that converts between viewport, screen and world
 * coordinates, reports the world-space edges of the view and forwards effect requests to the
 * CameraAction on the same GameObject. Both components are guaranteed by RequireComponent and
 * cached in Awake, so calls made before Awake run find null fields. The tracking camera is not
 * looked up here: it stays null until UpdateTracker sets it.
 */
using UnityEngine;

namespace Dralavel
{
    [RequireComponent(typeof(CameraAction))]
	[RequireComponent(typeof(Camera))]
	public class CameraProvider : SingletonMonoBehaviour<CameraProvider>
	{
        public TargetTrackingCamera Tracker
        { get; private set; }

        CameraAction action;
        Camera mainCamera;

        protected override void Awake()
        {
            base.Awake();

            action = GetComponent<CameraAction>();
            mainCamera = GetComponent<Camera>();
        }

        /// <summary>
        /// get world position
        /// </summary>
        /// <param name="viewPoint">normalized viewportPoint</param>
        /// <returns>Z - 0</returns>
        public Vector2 GetWorldPos(Vector2 viewPoint)
        {
            // The Vector2 widens to a Vector3 with z 0, the distance in front of the camera, and
            // the z of the result is dropped on return.
            return mainCamera.ViewportToWorldPoint(viewPoint);
        }

        /// <summary>
        /// get screen position
        /// </summary>
        /// <param name="worldPos"></param>
        /// <returns>Z - worldPos.Z</returns>
        public Vector3 GetScreenPos(Vector3 worldPos)
        {
            return mainCamera.WorldToScreenPoint(worldPos);
        }

        /// <summary>
        /// get viewport position
        /// </summary>
        /// <param name="worldPos"></param>
        /// <returns>Z - worldPos.Z</returns>
        public Vector3 GetViewportPos(Vector3 worldPos)
        {
            return mainCamera.WorldToViewportPoint(worldPos);
        }

        public float GetBottomFramePos()
        {
            // Viewport (0, 0) is the bottom-left corner, so its world y is the bottom edge and its
            // x the left edge.
            return mainCamera.ViewportToWorldPoint(Vector2.zero).y;
        }

        public float GetLeftFramePos()
        {
            return mainCamera.ViewportToWorldPoint(Vector2.zero).x;
        }

        public float GetRightFramePos()
        {
            // Viewport (1, 1) is the top-right corner, giving the right edge here and the top edge
            // below.
            return mainCamera.ViewportToWorldPoint(Vector2.one).x;
        }

        public float GetTopFramePos()
        {
            return mainCamera.ViewportToWorldPoint(Vector2.one).y;
        }

        public Vector2 GetCenterPos()
        {
            // Viewport (0.5, 0.5) is the centre of the view.
            return mainCamera.ViewportToWorldPoint(Vector2.one * 0.5f);
        }

        public bool CheckUpFrameOut(float y, float margin)
        {
            float upFrame = GetTopFramePos();
            // Example: with the top edge at y 5 and margin 1, only y above 6 counts as out; a
            // negative margin reports it below the edge.
            return y > upFrame + margin;
        }

        public void PlayAction(CameraFunctionType functionType)
        {
            action.PlayAction(functionType);
        }

        public void PlayAction(CameraFunctionType functionType, params float[] conditions)
        {
            action.PlayAction(functionType, conditions);
        }

        public void StopAction(CameraFunctionType functionType)
        {
            action.StopAction(functionType);
        }

        public void UpdateIsTracking(bool isTrack)
        {
            // Throws NullReferenceException if UpdateTracker has not been called with a tracker
            // yet.
            Tracker.UpdateIsTrack(isTrack);
        }

        public void UpdateTracker(TargetTrackingCamera newTracker)
        {
            Tracker = newTracker;
        }
	}
}
