using UnityEngine;

namespace Dralavel
{
    public class ActorState : MonoBehaviour
    {
        /// <summary>
        /// PlayerOperationObserver.Update forwards touches only while its provider is Operational.
        /// </summary>
        public enum State
        {
            Ignore,
            // The player's callers name the not-operational state (before Activate, after a crash,
            // and on a continue until the touch is released) by these names too.
            Idle = Ignore,
            Invalid = Ignore,
            Continue = Ignore,
            Operational,
            Goal
        }

        [SerializeField]
        [ReadOnly]
        State myState;
        /// <summary>
        /// Only subclasses can change the state; other code can only read it.
        /// </summary>
        public State MyState
        {
            get { return myState; }
            protected set { myState = value; }
        }

        public virtual void Init()
        {
        }

        protected virtual void Activate()
        {
        }

        protected virtual void Deactivate()
        {
        }

        public virtual void Reactivate()
        {
        }
    }
}
