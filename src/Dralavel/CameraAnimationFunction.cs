using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public class CameraAnimationFunction : CameraFunction
    {
        [SerializeField] protected bool useAnimationCurve;
        [SerializeField] AnimationCurve animationCurve;

        protected Coroutine cor;

        /// <summary>
        /// Uses unscaled time, so it keeps running while timeScale is 0. With duration 2, rate is
        /// 0.25 after 0.5 s. With a curve, the loop still ends after duration.
        /// </summary>
        protected IEnumerator Play(float duration, System.Action<float> action)
        {
            float currTime = 0;
            float rate = 0;
            while (rate < 1f)
            {
                currTime += Time.unscaledDeltaTime;
                rate = Mathf.Clamp01(currTime / duration);

                // The time rate ends the loop; a curve only shapes the value passed on, and the
                // last call gets the curve's value at 1 (rate 1 without a curve).
                action(useAnimationCurve ? animationCurve.Evaluate(rate) : rate);

                yield return null;
            }

            FinishAnimation();
            yield break;
        }

        public override void StopAction()
        {
            if (cor == null)
                return;

            StopCoroutine(cor);
        }

        protected virtual void FinishAnimation()
        {
        }
    }
}
