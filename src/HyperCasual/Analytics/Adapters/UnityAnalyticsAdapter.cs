/*
 * Sends each accepted event to Unity Analytics as a custom event, attaching a name-to-value
 * dictionary when values are passed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace HyperCasual.Analytics.Adapters {
	public class UnityAnalyticsAdapter : FilteredAnalyticsAdapter {

		public UnityAnalyticsAdapter() { }

		public static UnityAnalyticsAdapter CreateDefault() {
			UnityAnalyticsAdapter unityAnalytics = new UnityAnalyticsAdapter();
			// AllFilter makes the default instance forward every event.
			unityAnalytics.AddFilter(new AllFilter());
			return unityAnalytics;
		}

		protected override void Send(IEventKey eventKey, params object[] parameters)
		{
			if (parameters.Length == 0){
				UnityEngine.Analytics.Analytics.CustomEvent(eventKey.EventName);
			} else {
				Dictionary<string, object> dics = CreateParameters(eventKey, parameters);
				UnityEngine.Analytics.Analytics.CustomEvent(eventKey.EventName, dics);
			}
		}

		private Dictionary<string, object> CreateParameters(IEventKey eventKey, params object[] parameters) {
			// Reads one value for each parameter the key declares, so fewer values than
			// ParameterCount throws an index error. Duplicate parameter names keep the last value,
			// because the indexer overwrites.
			Dictionary<string, object> dics = new Dictionary<string, object>(eventKey.ParameterCount);
			for (int i = 0; i < eventKey.ParameterCount; i++) {
				dics[eventKey.ParameterNames[i]] = parameters[i];
			}
			return dics;
		}
	}
}
