/*
 * A map object that shows a TextMesh and adds a colour tween built like the base class's tweens.
 * ChangeColor snaps to or reads the start colour, clamps the duration and runs DoCoroutine with
 * the private per-frame blend. colorCor is separate from the movement, scale and rotation handles.
 * A fade therefore runs alongside those tweens, while a new fade stops the old one and drops its
 * callback.
 */
using System;
using UnityEngine;

namespace Dralavel
{
    [RequireComponent(typeof(TextMesh))]
    public class WorldText : MapObject
    {
        private TextMesh textMesh;

        [SerializeField] AnimationCurve colorCurve;
        Color startColor;
        Color endColor;
        Coroutine colorCor;

        protected override void Awake()
        {
            base.Awake();
            textMesh = GetComponent<TextMesh>();
        }

        public Color MyColor => textMesh.color;

        public void UpdateText(string text)
        {
            textMesh.text = text;
        }

        public void UpdateFontSize(int size)
        {
            textMesh.fontSize = size;
        }

        void ChangeColor(AnimationCurve animationCurve, float currentRate)
        {
            var rate = animationCurve.Evaluate(currentRate);
            // Color.Lerp clamps the curve value to 0..1, so a fade never passes endColor even if
            // the curve overshoots.
            textMesh.color = Color.Lerp(startColor, endColor, rate);
        }

        public void ChangeColor(Color idealColor)
        {
            textMesh.color = idealColor;
        }
        
        public void ChangeColor(Color idealColor, float duration, Action onFinish = null)
        {
            // Starts from the current colour through the snapping overload and uses colorCurve.
            ChangeColor(textMesh.color, idealColor, duration, onFinish);
        }

        /// <summary>
        /// Snaps to _startColor first, so the fade starts from that colour and not from the current
        /// one.
        /// </summary>
        public void ChangeColor(Color _startColor, Color idealColor, float duration, Action onFinish = null)
        {
            ChangeColor(_startColor);
            ChangeColor(colorCurve, idealColor, duration, onFinish);
        }

        public void ChangeColor(AnimationCurve animationCurve, Color idealColor, float duration, Action onFinish = null)
        {
            startColor = textMesh.color;
            endColor = idealColor;

            if (duration <= 0)
            {
                duration = 0.001f;
            }

            if (colorCor != null)
            {
                StopCoroutine(colorCor);
            }

            colorCor = StartCoroutine(DoCoroutine(duration, animationCurve,
                ChangeColor, onFinish));
        }
    }
}
