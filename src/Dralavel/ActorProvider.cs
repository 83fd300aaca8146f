/*
 * Base provider component with empty virtual hooks for setup, collision, activation and per-touch
 * state updates; every behaviour comes from overrides.
 */
using UnityEngine;

namespace Dralavel
{
    public class ActorProvider : MonoBehaviour
    {
        public virtual void Init()
        {
        }

        /// <summary>
        /// Receives the other object's Transform rather than a collision record, so overrides see
        /// only what that Transform exposes.
        /// </summary>
        public virtual void OnCollideEnter(Transform coll)
        {
        }

        public virtual void Activate()
        {
        }

        protected virtual void Deactivate()
        {
        }

        public virtual void Reactivate()
        {
        }

        public virtual void UpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime)
        {
        }
    }
}
