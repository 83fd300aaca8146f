/*
 * Forwards filtered events to Tenjin as an event name plus at most one string value.
 */
using HyperCasual.Analytics.Adapters;
using System.Collections.Generic;
using UnityEngine;


namespace HyperCasual.Analytics.Adapters {
	public class TenjinAdapter : FilteredAnalyticsAdapter {
		public TenjinAdapter() {
		}

		/// <summary>
		/// Accepts exactly the listed key instances, because EventKeyListFilter matches by
		/// identity.
		/// </summary>
		public TenjinAdapter(params IEventKey[] acceptKeys) {
			AddFilter(new EventKeyListFilter(acceptKeys));
		}
		
		public static TenjinAdapter CreateDefault() {
			// Matches on event names rather than key instances, so both achievement keys, which
			// share one name, pass this filter.
			var nf = new EventNameFilter(new HashSet<string>(new string[] {"post_best_score", DefaultEventKeys.EventName.UnlockAchievement, DefaultEventKeys.EventName.ClearStageFirst,}));
			TenjinAdapter tenjinAdapter = new TenjinAdapter();
			tenjinAdapter.AddFilter(nf);
			return tenjinAdapter;
		}

		protected override void Send(IEventKey eventKey, object[] parameters)
		{
			// Tenjin servers don't support parameter other than string value.
			var tenjin = AnalyticsServices.Instance.TenjinService;
			if (parameters.Length > 0) {
				// Only the value at MainParamIndex is sent. For UnlockGroupAchievementKey that is
				// index 1, the achievement id, and the group value is dropped.
				tenjin.SendEvent(eventKey.EventName, parameters[eventKey.MainParamIndex].ToString());
			} else {
				tenjin.SendEvent(eventKey.EventName);
			}
		}
	}
}
