/*
 * Analytics adapter built on the filtered base, so Send runs only for events that one of its
 * filters accepts. It declares two static lookup tables, from event names and from parameter names
 * to replacement names, both empty, and a set holding the Score parameter name.
 */
using System.Collections.Generic;
using UnityEngine;


namespace HyperCasual.Analytics.Adapters {
	public class FacebookAnalyticsAdapter : FilteredAnalyticsAdapter {
		private static readonly Dictionary<string, string> EventNameMap = new Dictionary<string, string>()
		{
		};

		private static readonly Dictionary<string, string> ParameterNameMap = new Dictionary<string, string>()
		{
		};
		
		private static readonly HashSet<string> ParamToSum = new HashSet<string>()
		{
			DefaultEventKeys.ParameterName.Score,
		};
		
		public FacebookAnalyticsAdapter() { }

		public static FacebookAnalyticsAdapter CreateDefault() {
			return null;
		}

		private string MapName(Dictionary<string, string> map, string origin)
		{
			return "";
		}

		protected override void Send(IEventKey eventKey, params object[] parameters) {
		
		}
	}
}
