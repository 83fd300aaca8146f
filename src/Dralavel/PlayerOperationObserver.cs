/*
 * Turns the touch stream into normalized drag values and pushes them to a PlayerProvider through
 * Notify. Touches are read either by Update, only while the provider is Operational, or by the
 * coroutine from StartTouchInfoCor, which checks no state. Init must come first so the provider
 * and screen scale are set. OnTap divides each touch position by one screen dimension, keeps the
 * first point of the touch as a base and, on each move, reports the doubled offset from that base
 * and from the previous frame, each axis clamped to [-1, 1].
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class PlayerOperationObserver : Observer
    {
        PlayerProvider provider;
        float screenWidth;
        float screenHeight;

        TouchInfo touchInfo;
        Coroutine touchCor;

        Vector2 touchPos;
        Vector2 prevTouchPos;
        Vector2 baseTouchPos;
        float touchTime;

        AdaptRatio adaptRatio = AdaptRatio.Width;

        Vector2 normalizedDistanceToDrag;
        Vector2 normalizedDistanceToPrevTapPos;

        void Update()
        {
            if (provider == null)
                return;
            if (provider.MyState != ActorState.State.Operational)
                return;

            touchInfo = TapUtility.GetTouchInfo();
            if (touchInfo == TouchInfo.None)
                return;

            OnTap(touchInfo);
        }

        public void Init(PlayerProvider target, AdaptRatio ratio = AdaptRatio.Width)
        {
            provider = target;
            adaptRatio = ratio;

            // Both axes are divided by the same dimension so distances keep their proportions:
            // with width 1080, a 540-pixel move is 0.5 horizontally and also 0.5 vertically.
            float screen = adaptRatio == AdaptRatio.Width ? Screen.width : Screen.height;
            screenWidth = screen;
            screenHeight = screen;
        }

        public void StartTouchInfoCor()
        {
            // Stopping the previous coroutine first keeps a single polling loop alive.
            if (touchCor != null)
                StopCoroutine(touchCor);

            touchCor = StartCoroutine(UpdateTouchInfo());
        }

        public void StopTouchInfoCor()
        {
            if (touchCor != null)
                StopCoroutine(touchCor);
        }

        IEnumerator UpdateTouchInfo()
        {
            touchInfo = TapUtility.GetTouchInfo();
            // A touch already in progress when polling starts is replayed as Began, so
            // baseTouchPos comes from the current finger position and later moves are measured
            // from it.
            if (touchInfo == TouchInfo.Moved || touchInfo == TouchInfo.Stationary || touchInfo == TouchInfo.Ended)
            {
                touchInfo = TouchInfo.Began;
                OnTap(touchInfo);
            }

            while (true)
            {
                touchInfo = TapUtility.GetTouchInfo();
                if (touchInfo != TouchInfo.None)
                    OnTap(touchInfo);

                yield return null;
            }
        }

        void OnTap(TouchInfo touchInfo)
        {
            switch (touchInfo)
            {
                case TouchInfo.Began:
                    touchPos = TapUtility.GetTouchPosition();
                    touchPos.x = touchPos.x / screenWidth;
                    touchPos.y = touchPos.y / screenHeight;

                    baseTouchPos = touchPos;

                    touchTime = 0;

                    normalizedDistanceToDrag = Vector2.zero;
                    normalizedDistanceToPrevTapPos = Vector2.zero;
                    
                    Notify();
                    break;
                case TouchInfo.Moved:
                case TouchInfo.Stationary:
                    // touchTime counts unscaled seconds since Began, so it keeps growing while
                    // timeScale is 0; nothing resets it on Ended.
                    touchTime += Time.unscaledDeltaTime;

                    // prevTouchPos must take the old value before touchPos is overwritten,
                    // otherwise the per-frame offset would always be zero.
                    prevTouchPos = touchPos;
                    touchPos = TapUtility.GetTouchPosition();
                    touchPos.x = touchPos.x / screenWidth;
                    touchPos.y = touchPos.y / screenHeight;

                    // The offset is doubled and then clamped per axis: a component of 0.3 becomes
                    // 0.6, one of 0.7 becomes 1.4 and is clamped to 1.
                    normalizedDistanceToDrag = TapUtility.GetDistance(baseTouchPos, touchPos) * 2;
                    normalizedDistanceToDrag.x = Mathf.Clamp(normalizedDistanceToDrag.x, -1f, 1f);
                    normalizedDistanceToDrag.y = Mathf.Clamp(normalizedDistanceToDrag.y, -1f, 1f);

                    normalizedDistanceToPrevTapPos = TapUtility.GetDistance(prevTouchPos, touchPos) * 2;
                    normalizedDistanceToPrevTapPos.x = Mathf.Clamp(normalizedDistanceToPrevTapPos.x, -1f, 1f);
                    normalizedDistanceToPrevTapPos.y = Mathf.Clamp(normalizedDistanceToPrevTapPos.y, -1f, 1f);

                    Notify();
                    break;
                case TouchInfo.Ended:
                    // On release only the distances are zeroed; touchPos and touchTime keep their
                    // last values for this final notify.
                    normalizedDistanceToDrag = Vector2.zero;
                    normalizedDistanceToPrevTapPos = Vector2.zero;

                    Notify();
                    break;
            }
        }

        public override void Notify()
        {
            // Reads the fields rather than OnTap's parameter, so OnTap must set them first;
            // provider must be set by Init, which Update checks but the coroutine does not.
            provider.UpdateOperationState(touchInfo, normalizedDistanceToDrag, normalizedDistanceToPrevTapPos, touchTime);
        }
    }
}
