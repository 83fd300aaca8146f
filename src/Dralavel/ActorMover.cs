/*
 * Base movement component whose hooks, including the per-touch UpdateUpdateOperationState, are all
 * empty virtual methods, so the base itself does nothing.
 */
using UnityEngine;

namespace Dralavel
{
    public class ActorMover : MonoBehaviour
    {
        public virtual void Init()
        {
        }

        protected virtual void Deactivate()
        {
        }

        protected virtual void Reactivate()
        {
        }

        public virtual void UpdateUpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime)
        {
        }
    }
}
