/*
 * Base for adapters that forward an event only when one of their filters accepts its key, leaving
 * delivery to the subclass's Send.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Analytics.Adapters {
    public abstract class FilteredAnalyticsAdapter : AnalyticsAdapter {
        public List<EventKeyFilter> filters = new List<EventKeyFilter>();
        public FilteredAnalyticsAdapter() { }

        /// <summary>
        /// Uses the given list itself, so later AddFilter calls also change the caller's list.
        /// </summary>
        public FilteredAnalyticsAdapter(List<EventKeyFilter> filters) : base() {
            this.filters = filters;
        }

        public void AddFilter(params EventKeyFilter[] filters) {
            this.filters.AddRange(filters);
        }

        protected internal override bool _SendEvent(IEventKey eventKey,object[] parameters)
        {
            // Filters work as an OR. With no filters, nothing is ever sent. The first match sends
            // the event once and returns true, even when later filters would also match.
            foreach(var f in filters) {
                if ( f.IsTargetEventKey(eventKey) ) {
                    this.Send(eventKey, parameters);
                    return true; // Only Once
                }
            }
            return false;
        }

        protected abstract void Send(IEventKey eventKey,params object[] parameters);

    }
}
