/*
 * Writes each event to the Unity console as a single line of the form "AnalyticsEvent:name,
 * param=value", with no filtering.
 */
using HyperCasual.Analytics.Adapters;
using System.Text;
using UnityEngine;

namespace HyperCasual.Analytics.Adapters
{
    public class UnityLogAnalyticsAdapter : AnalyticsAdapter
    {
        public UnityLogAnalyticsAdapter()
        {
        }

        protected internal override bool _SendEvent(IEventKey eventKey,object[] parameters)
        {
            StringBuilder log = new StringBuilder();
            log.AppendFormat("AnalyticsEvent:{0}", eventKey.EventName);
            for (int i = 0; i < parameters.Length; ++i)
            {
                log.Append(", ");
                log.AppendFormat("{0}={1}", eventKey.ParameterNames[i], parameters[i]);
            }
            Debug.Log(log.ToString());
            // Always reports the event as handled, so the manager's combined result is true
            // whenever this adapter is registered.
            return true;
        }
    }
}
