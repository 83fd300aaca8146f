/*
 * Animates the target camera's field of view from its current value to conditions[1] over
 * conditions[0] seconds through the base class coroutine. A new call stops a running one first,
 * and a target equal to the current value does nothing.
 */
using UnityEngine;

namespace Dralavel
{
    public class ZoomIn : CameraAnimationFunction
    {
        float startSize;
        float endSize;

        protected override void Awake()
        {
            base.Awake();

            // Overwritten by PlayAction before it is read, so this only gives it a starting value.
            startSize = targetCamera.fieldOfView;
            functionType = CameraFunctionType.ZOOM_IN;
        }

        public override void PlayAction(float[] conditions)
        {
            startSize = targetCamera.fieldOfView;
            // Needs at least two conditions; fewer throws IndexOutOfRangeException.
            endSize = conditions[1];

            if (startSize == endSize)
                return;

            StopAction();
            cor = StartCoroutine(Play(conditions[0], UpdateSize));
        }

        void UpdateSize(float rate)
        {
            targetCamera.fieldOfView = Mathf.Lerp(startSize, endSize, rate);
        }
    }
}
