/*
 * Converts an event's values into Firebase Analytics Parameter objects, choosing each conversion
 * from the type the event key declares, and passes them on with the event name.
 */
using UnityEngine;
using Firebase.Analytics;

namespace HyperCasual.Analytics.Adapters {
	public class FirebaseAnalyticsAdapter : FilteredAnalyticsAdapter {
		
		public FirebaseAnalyticsAdapter() { }

		public static FirebaseAnalyticsAdapter CreateDefault() {
			return null;
		}
		
		protected override void Send(IEventKey eventKey,params object[] parameters)
		{
			// Values are paired with the key's names and types by index, so passing more values
			// than the key declares throws IndexOutOfRangeException.
			Parameter[] p = new Parameter[parameters.Length];
			for(int i = 0; i < parameters.Length; ++i) {
				p[i] = ToParameter(eventKey.ParameterNames[i], eventKey.ParameterTypes[i], parameters[i]);
			}
			this.SendEvent(eventKey.EventName, p);
		}

		private Parameter ToParameter(string name, System.Type t, object p) {
			// A boxed value must be unboxed to its exact type before widening: (long)(int)p works,
			// but (long)p on a boxed int throws InvalidCastException. A bool becomes 1 or 0, and
			// any other type is sent as its ToString text.
			if ( t == typeof(int) ) {
				return new Parameter(name, (long)(int)p);
			} else if ( t == typeof(long) ) {
				return new Parameter(name, (long)p);
			} else if ( t == typeof(float) ) {
				return new Parameter(name, (double)(float)p);
			} else if ( t == typeof(double) ) {
				return new Parameter(name, (double)p);
			} else if ( t == typeof(bool) ) {
				return new Parameter(name, ((bool)p) ? 1L : 0L);
			} else {
				return new Parameter(name, p.ToString());
			}
		}


		private void SendEvent(string name, params Parameter[] parameters) {

		}
	}
}
