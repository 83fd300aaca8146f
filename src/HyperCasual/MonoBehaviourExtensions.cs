using System;
using System.Collections;
using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// Timed calls run as coroutines of the given behaviour, so they stop with it.
    /// </summary>
    public static class MonoBehaviourExtensions
    {
        public static Coroutine DoAfterSeconds(this MonoBehaviour behaviour, float seconds, Action action)
        {
            return behaviour.StartCoroutine(AfterSeconds(seconds, action));
        }

        /// <summary>
        /// Calls onUpdate with the elapsed time each frame while it is below duration, then
        /// onComplete once.
        /// </summary>
        public static Coroutine DoOnEveryUpdate(this MonoBehaviour behaviour, float duration, Action<float> onUpdate, Action onComplete = null)
        {
            return behaviour.StartCoroutine(OnEveryUpdate(duration, onUpdate, onComplete));
        }

        /// <summary>
        /// Calls action with the call count (0, 1, 2...) every interval seconds until stopped.
        /// </summary>
        public static Coroutine DoRepeatedly(this MonoBehaviour behaviour, float interval, Action<int> action)
        {
            return behaviour.StartCoroutine(Repeatedly(interval, action));
        }

        private static IEnumerator AfterSeconds(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        private static IEnumerator OnEveryUpdate(float duration, Action<float> onUpdate, Action onComplete)
        {
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                onUpdate(t);
                yield return null;
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private static IEnumerator Repeatedly(float interval, Action<int> action)
        {
            for (int count = 0; ; count++)
            {
                action(count);
                yield return new WaitForSeconds(interval);
            }
        }
    }
}
