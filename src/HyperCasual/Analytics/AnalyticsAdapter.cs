/*
 * Lets analytics back ends accept typed events. Each public SendEvent overload takes a key whose
 * generic arguments fix the parameter types at compile time, then passes the key and values to the
 * single abstract _SendEvent that subclasses implement.
 */
namespace HyperCasual.Analytics
{
    public abstract class AnalyticsAdapter : IAdapter
    {
        public bool SendEvent(EventKey eventKey)
        {
            return _SendEvent(eventKey);
        }

        public bool SendEvent<T1>(EventKey<T1> eventKey, T1 p1)
        {
            return _SendEvent(eventKey, p1);
        }

        public bool SendEvent<T1, T2>(EventKey<T1, T2> eventKey, T1 p1, T2 p2)
        {
            return _SendEvent(eventKey, p1, p2);
        }
        
        public bool SendEvent<T1, T2, T3>(EventKey<T1, T2, T3> eventKey, T1 p1, T2 p2, T3 p3)
        {
            return _SendEvent(eventKey, p1, p2, p3);
        }
        
        public bool SendEvent<T1, T2, T3, T4>(EventKey<T1, T2, T3, T4> eventKey, T1 p1, T2 p2, T3 p3, T4 p4)
        {
            return _SendEvent(eventKey, p1, p2, p3, p4);
        }

        /// <summary>
        /// Typed overloads exist for zero to four parameters and for seven; keys with five or six
        /// parameters have no typed entry point here.
        /// </summary>
        public bool SendEvent<T1, T2, T3, T4, T5, T6, T7>(EventKey<T1, T2, T3, T4, T5, T6, T7> eventKey, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6, T7 p7)
        {
            return _SendEvent(eventKey, p1, p2, p3, p4, p5, p6, p7);
        }
        
        /// <summary>
        /// Parameters arrive as an object array in the order given to SendEvent, with value types
        /// boxed; the returned bool goes back to the SendEvent caller unchanged.
        /// </summary>
        protected internal abstract bool _SendEvent(IEventKey eventKey, params object[] parameters);
    }
}
