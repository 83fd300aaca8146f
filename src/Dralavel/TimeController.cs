/*
 * Singleton that owns Time.timeScale: it sets the scale directly, nudges it up or down, or fades
 * it from one value to another over real time with an optional curve. Every change goes into
 * currentTimeScale and is then pushed to Time.timeScale. A new fade, or a direct UpdateTimeScale,
 * stops the running fade first, so only one fade runs at a time.
 */
using System;
using System.Collections;
using UnityEngine;


namespace Dralavel
{
    public class TimeController : SingletonMonoBehaviour<TimeController>
    {
        [SerializeField, Range(0.1f, 3f)] private float baseTimeScale = 1f;
        [SerializeField] private AnimationCurve fadeCurve;
        private float currentTimeScale;
        /// <summary>
        /// The running fade coroutine, kept so it can be stopped.
        /// </summary>
        private Coroutine cor;

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Common);
            ResetTimeScale();
        }

        public void UpdateTimeScale(float timeScale)
        {
            currentTimeScale = timeScale;
            if(cor != null)
            {
                StopCoroutine(cor);
            }
            // The running fade is stopped first so its next step does not overwrite this value.
            SyncTimeScale();
        }

        public void ResetTimeScale()
        {
            currentTimeScale = baseTimeScale;
            SyncTimeScale();
        }

        private void SyncTimeScale()
        {
            Time.timeScale = currentTimeScale;
        }

        /// <summary>
        /// Floored at 0.01, so 0.5 minus 0.6 gives 0.01. A running fade is not stopped and sets the
        /// scale again on its next step.
        /// </summary>
        public void SlowTimeScale(float decrement)
        {
            currentTimeScale -= decrement;
            if(currentTimeScale < 0.01f)
            {
                currentTimeScale = 0.01f;
            }
            SyncTimeScale();
        }

        /// <summary>
        /// There is no upper bound, and a running fade is not stopped.
        /// </summary>
        public void RapidTimeScale(float increment)
        {
            currentTimeScale += increment;
            SyncTimeScale();
        }

        private float startScale;
        private float endScale;
        /// <summary>
        /// The rate is first mapped through the curve, if one is set, and then blends from
        /// startScale to endScale; Mathf.Lerp clamps the blend to that range.
        /// </summary>
        private void UpdateTimeScale(AnimationCurve animationCurve, float currentRate)
        {
            if(animationCurve != null)
            {
                currentRate = animationCurve.Evaluate(currentRate);
            }
            currentTimeScale = Mathf.Lerp(startScale, endScale, currentRate);
            SyncTimeScale();
        }

        public void FadeTimer(float endTimeScale, float duration, Action onFinish = null)
        {
            FadeTimer(currentTimeScale, endTimeScale, duration, onFinish);
        }

        /// <summary>
        /// The endpoints live in fields shared with the coroutine, so a new fade replaces them
        /// before the old coroutine is stopped and the new one starts.
        /// </summary>
        public void FadeTimer(float startTimeScale, float endTimeScale, float duration, Action onFinish = null)
        {
            startScale = startTimeScale;
            endScale = endTimeScale;
            if(cor != null)
            {
                StopCoroutine(cor);
            }
            cor = StartCoroutine(FadeTimer(duration, onFinish));
        }

        /// <summary>
        /// Counts unscaled time so the fade still advances when the scale is near zero; for
        /// example, 0.5 s into a 2 s fade gives rate 0.25. onFinish runs only after the step that
        /// reaches rate 1.
        /// </summary>
        public IEnumerator FadeTimer(float duration, Action onFinish)
        {
            var currentRate = 0f;
            var currentTime = 0f;
            while(currentRate < 1)
            {
                currentTime += Time.unscaledDeltaTime;
                currentRate = Mathf.Clamp01(currentTime / duration);
                UpdateTimeScale(fadeCurve, currentRate);
                yield return null;
            }
            if(onFinish != null)
            {
                onFinish();
            }
        }
    }
}
