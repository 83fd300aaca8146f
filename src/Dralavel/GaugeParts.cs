/*
 * Drives a gauge whose fill lives on the separate fillArea part, with an optional progress label
 * that is shown and hidden along with it. The fill can be set at once, reset to minValue, filled
 * to maxValue, or animated. The animated overload stores start and end amounts in fields, then
 * passes a null curve and the UpdateFillAmount method group to DoCoroutine; the private
 * curve-and-rate overload lerps between those stored amounts.
 */
using System;
using UnityEngine;

namespace Dralavel
{

    public class GaugeParts : ImageParts
    {
        [SerializeField] protected ImageParts fillArea;
        [SerializeField] private TextParts progressText;

        protected float minValue;
        protected float maxValue = 1;

        private float startFillAmount;
        private float endFillAmount;
        protected Coroutine fillCor;

        /// <summary>
        /// Fillamoutの割合(0～1)
        /// </summary>
        public override float FillAmount => fillArea.FillAmount;

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            fillArea.Show();

            if (progressText != null)
            {
                progressText.Show();
            }
        }

        public override void Hide()
        {
            base.Hide();
            fillArea.Hide();

            if (progressText != null)
            {
                progressText.Hide();
            }
        }

        public void UpdateProgressText(string message)
        {
            if (progressText == null)
            {
                return;
            }

            progressText.UpdateText(message);
        }

        public void ResetFillAmount()
        {
            fillArea.UpdateFillAmount(minValue);
        }

        public override void UpdateFillAmount(float rate)
        {
            fillArea.UpdateFillAmount(rate);
        }

        public void UpdateFullFillAmount()
        {
            fillArea.UpdateFillAmount(maxValue);
        }

        /// <summary>
        /// Maps a progress rate onto the stored range, using the rate unchanged when the curve is
        /// null. Example: start 0.2, end 0.8 and rate 0.5 give a fill of 0.5.
        /// </summary>
        private void UpdateFillAmount(AnimationCurve animationCurve, float currentRate)
        {
            var ret = currentRate;
            if (animationCurve != null)
            {
                ret = animationCurve.Evaluate(currentRate);
            }

            UpdateFillAmount(Mathf.Lerp(startFillAmount, endFillAmount, ret));
        }

        public void UpdateFillAmount(float idealFillAmount, float duration, Action onFinish = null)
        {
            startFillAmount = fillArea.FillAmount;
            endFillAmount = Mathf.Clamp01(idealFillAmount);

            // Equal amounts return before any coroutine starts, so onFinish is not invoked in that
            // case.
            if (startFillAmount == endFillAmount)
            {
                return;
            }

            // A duration of zero or less is replaced by 0.01 seconds rather than being passed on.
            if (duration <= 0)
            {
                duration = 0.01f;
            }

            // Stopping the running animation first means only one coroutine at a time writes the
            // shared start and end fields.
            if (fillCor != null)
            {
                StopCoroutine(fillCor);
            }

            fillCor = StartCoroutine(DoCoroutine(duration, null, UpdateFillAmount, onFinish));
        }
    }
}
