/*
 * Builds yes-or-no tests over event keys, which FilteredAnalyticsAdapter uses to decide which
 * events each adapter forwards. Leaf filters test a key by parameter count, by event name or by
 * key instance, and AllFilter accepts every key. AndFilter and NotFilter combine other filters,
 * and the And and Not extension methods build those combinations fluently. The filters keep no
 * per-event state, so one instance can be shared by several adapters.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Analytics.Adapters {
    public static class EventKeyFilterExtensions {
        /// <summary>
        /// Nested AndFilters on either side are flattened into one list, so a.And(b).And(c) gives a
        /// single AndFilter over three leaves rather than a tree.
        /// </summary>
        public static EventKeyFilter And(this EventKeyFilter f1, EventKeyFilter f2) {
            return new AndFilter(f1, f2);
        }
        public static EventKeyFilter Not(this EventKeyFilter f) {
            // Negating a NotFilter unwraps it, so f.Not().Not() returns the original f instance
            // instead of stacking two wrappers.
            if (f is NotFilter) {
                return ((NotFilter)f).Inner;
            } else {
                return new NotFilter(f);
            }
        }
    }

    public class NotFilter : EventKeyFilter {
        private EventKeyFilter inner;
        public NotFilter(EventKeyFilter inner) {
            this.inner = inner;
        }

        public EventKeyFilter Inner {
            get {
                return this.inner;
            }
        }

        public bool IsTargetEventKey(IEventKey eventKey) {
            return !this.inner.IsTargetEventKey(eventKey);
        }

    }

    public class AndFilter : EventKeyFilter {
        private List<EventKeyFilter> filters = new List<EventKeyFilter>();

        public AndFilter(params EventKeyFilter[] filters) {
            foreach(var f in filters) {
                this.AddFilter(f);
            }
        }

        /// <summary>
        /// An AndFilter's children are copied at the moment it is added, so filters added to that
        /// AndFilter later are not seen here. Returns this so calls can be chained.
        /// </summary>
        public AndFilter AddFilter(EventKeyFilter filter) {
            if( filter is AndFilter ) {
                foreach( var f in (filter as AndFilter).filters ) {
                    this.filters.Add(f);
                }
            }else {
                this.filters.Add(filter);
            }

            return this;
        }

        /// <summary>
        /// Stops at the first filter that rejects the key. With no filters the loop never runs, so
        /// every key is accepted.
        /// </summary>
        public bool IsTargetEventKey(IEventKey eventKey) {
            foreach(var f in this.filters ) {
                if ( !f.IsTargetEventKey(eventKey) ) {
                    return false;
                }
            }

            return true;
        }
    }

    public class AllFilter : EventKeyFilter {
        public AllFilter() {
        }

        public bool IsTargetEventKey(IEventKey eventKey) {
            return true;
        }
    }

    public class ZeroArgFilter : EventKeyFilter {
        public ZeroArgFilter() {
        }

        public bool IsTargetEventKey(IEventKey eventKey) {
            return eventKey.ParameterCount == 0;
        }
    }

    public class OneArgFilter : EventKeyFilter {
        public OneArgFilter() {
        }

        public bool IsTargetEventKey(IEventKey eventKey) {
            return eventKey.ParameterCount == 1;
        }
    }

    public class EventNameFilter : EventKeyFilter {
        private HashSet<string> eventNames;
        /// <summary>
        /// Keeps the caller's set itself, so names added to that set afterwards change what this
        /// filter accepts.
        /// </summary>
        public EventNameFilter(HashSet<string> eventNames) {
            this.eventNames = eventNames;
        }

        /// <summary>
        /// Duplicate names collapse in the set, and a call with no names gives a filter that
        /// matches nothing.
        /// </summary>
        public EventNameFilter(params string[] eventNames ) {
            this.eventNames = new HashSet<string>();
            foreach (var k in eventNames) {
                this.eventNames.Add(k);
            }
        }

        public bool IsTargetEventKey(IEventKey eventKey) {
            return this.eventNames.Contains(eventKey.EventName);
        }

    }

    public class EventKeyListFilter : EventKeyFilter {
        private HashSet<IEventKey> eventKeys;
        public EventKeyListFilter(HashSet<IEventKey> eventKeys) {
            this.eventKeys = eventKeys;
        }

        public EventKeyListFilter(params IEventKey[] eventKeys) {
            this.eventKeys = new HashSet<IEventKey>();
            foreach (var k in eventKeys) {
                this.eventKeys.Add(k);
            }
        }


        public bool IsTargetEventKey(IEventKey eventKey) {
            // Matching uses the set's equality. The EventKey classes do not override Equals, so a
            // key matches only when it is the same instance that was registered.
            return this.eventKeys.Contains(eventKey);
        }

    }

}
