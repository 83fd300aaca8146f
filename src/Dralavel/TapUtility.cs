/*
 * Reads the primary input as a phase and a position: mouse button 0 in the editor, the first touch
 * elsewhere. It can also convert that position through a camera and give the offset between two
 * points. All methods are static and read Unity's Input each call.
 */
using UnityEngine;

namespace Dralavel
{
    /// <summary>tap,drag,click</summary>
    public static class TapUtility
    {
        private static Vector2 TouchPos = Vector2.zero;

        /// <summary>
        /// In the editor, Began is checked before Moved, because GetMouseButton is also true on the
        /// press frame; the release frame falls through to Ended. On device the TouchPhase is cast
        /// directly, so TouchInfo's values must line up with TouchPhase's.
        /// </summary>
        public static TouchInfo GetTouchInfo()
        {
            if(Application.isEditor)
            {
                if(Input.GetMouseButtonDown(0))
                {
                    return TouchInfo.Began;
                }
                if(Input.GetMouseButton(0))
                {
                    return TouchInfo.Moved;
                }
                if(Input.GetMouseButtonUp(0))
                {
                    return TouchInfo.Ended;
                }
            }
            else if(Input.touchCount > 0)
            {
                return (TouchInfo)Input.GetTouch(0).phase;
            }
            return TouchInfo.None;
        }

        /// <summary>
        /// Gives the input position only while a phase other than None is active, and (0,0)
        /// otherwise; in the editor the mouse position's z is dropped.
        /// </summary>
        public static Vector2 GetTouchPosition()
        {
            if(Application.isEditor)
            {
                var touchInfo = GetTouchInfo();
                if(touchInfo != TouchInfo.None)
                {
                    return Input.mousePosition;
                }
            }
            else if(Input.touchCount > 0)
            {
                TouchPos = Input.GetTouch(0).position;
                return TouchPos;
            }
            return Vector2.zero;
        }

        public static Vector2 GetTouchWorldPosition(Camera targetCamera)
        {
            // The screen point goes in with z = 0, meaning zero distance from the camera, and the
            // result keeps only x and y.
            return targetCamera.ScreenToWorldPoint(GetTouchPosition());
        }

        public static Vector2 GetTouchViewportPosition(Camera targetCamera)
        {
            var worldPos = GetTouchWorldPosition(targetCamera);
            return targetCamera.WorldToViewportPoint(worldPos);
        }

        public static Vector2 GetDistance(Vector2 basePos, Vector2 currentPos)
        {
            // Offset from base to current; for example, (10,5) to (13,9) gives (3,4).
            return currentPos - basePos;
        }

    }
}
