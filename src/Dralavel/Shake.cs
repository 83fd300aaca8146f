/*
 * Camera shake that offsets this transform by a random vector every frame, taking off the previous
 * frame's offset first so the base position does not drift. PlayAction takes a size and a
 * duration, and calling it again restarts the shake.
 */
using UnityEngine;

namespace Dralavel
{
    public class Shake : CameraFunction
    {
        Vector3 prevShake;

        float shakeSize;
        bool isShaking;

        float shakeFinishTime;
        float shakeDuration;

        protected override void Awake()
        {
            base.Awake();
            functionType = CameraFunctionType.SHAKE;
        }

        void Update()
        {
            PlayShake();
        }

        void PlayShake()
        {
            //update state
            if (isShaking && shakeFinishTime < Time.time)
                isShaking = false;

            //update position
            transform.position -= prevShake;
            // Once isShaking is false GetShake returns zero, so the last offset is removed and the
            // camera settles back.
            prevShake = GetShake();
            transform.position += prevShake;
        }

        /// <summary>
        /// get shake power
        /// </summary>
        /// <returns></returns>
        Vector3 GetShake()
        {
            if (isShaking)
            {
                // The factor applied below equals the remaining fraction: size 0.5, duration 2,
                // 0.5 s in gives 1.5 / 2 = 0.75 and an offset of length 0.375.
                float reverseRate = 1 - Mathf.Clamp01((shakeFinishTime - Time.time) / shakeDuration);
                return shakeSize * Random.onUnitSphere * (1 - reverseRate);
            }

            return Vector3.zero;
        }

        public override void PlayAction(float[] conditions)
        {
            // Expects exactly {size, duration}; any other count is logged and ignored.
            if (conditions.Length != 2)
            {
                Debug.Log("error. wrong the amount of this parameter");
                return;
            }

            isShaking = true;
            shakeSize = conditions[0];
            shakeDuration = conditions[1];
            shakeFinishTime = Time.time + shakeDuration;
        }
    }
}
