/*
 * Event keys pair an event name with the names and CLR types of its parameters, with one class
 * each for zero to four parameters and one for seven. Each constructor records the raw names and
 * the generic type arguments in parallel arrays. It then replaces the event name and every
 * parameter name with the validName that EventKeyValidator returns, so the stored names may differ
 * from those passed in. Adapters read these arrays by index alongside the values passed for an
 * event, and MainParamIndex picks the value that single-value adapters send. None of these classes
 * overrides Equals, so two keys with identical names are still different keys in a HashSet.
 */
using HyperCasual.Analytics.Adapters;
using System;
using UnityEngine;

namespace HyperCasual.Analytics
{
    public class EventKey : IEventKey
    {
        public EventKey(string eventName ) {
            this.MainParamIndex = 0;
            this.EventName = eventName;
            // Empty arrays rather than null, so loops over names or types do nothing for this key.
            this.ParameterNames = new string[] { };
            this.ParameterTypes = new Type[] { };

            // The stored name is whatever the validator returns, replacing the raw assignment
            // above.
            this.EventName = EventKeyValidator.Validate(eventName).validName;

        }

        public string EventName { get; private set; }
        /// <summary>
        /// Fixed at zero to match the empty arrays. The console logger and the Firebase adapter
        /// index names by the values passed, so passing any value with this key throws.
        /// </summary>
        public int ParameterCount { get { return 0; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        /// <summary>
        /// Defaults to 0 and can be set after construction, as UnlockGroupAchievementKey does. It
        /// is not checked against ParameterCount.
        /// </summary>
        public int MainParamIndex { get; set; }
    }

    public class EventKey<T> : IEventKey
    {
        public EventKey(string eventName, string paramName)
        {
            this.MainParamIndex = 0;
            this.EventName = eventName;
            this.ParameterNames = new string[] { paramName };
            // typeof(T) records the declared value type, which the Firebase adapter uses to choose
            // how to unbox the value.
            this.ParameterTypes = new Type[] { typeof(T) };

            this.EventName = EventKeyValidator.Validate(eventName).validName;

            for (int i = 0; i < this.ParameterNames.Length; ++i)
            {
                // Names are validated in place, so once construction ends ParameterNames holds
                // only validated names.
                this.ParameterNames[i] = EventKeyValidator.Validate(this.ParameterNames[i]).validName;
            }
        }

        public string EventName { get; private set; }
        /// <summary>
        /// Always equals the length of ParameterNames, because the arrays are built with exactly
        /// one entry.
        /// </summary>
        public int ParameterCount { get { return 1; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }
    }

    public class EventKey<T, T2> : IEventKey
    {
        public EventKey(string eventName, string paramName1, string paramName2)
        {
            this.MainParamIndex = 0;
            this.EventName = eventName;
            this.ParameterNames = new string[] { paramName1, paramName2 };
            // Types line up with names by position: ParameterTypes[1] is typeof(T2) and describes
            // the value named paramName2.
            this.ParameterTypes = new Type[] { typeof(T), typeof(T2) };

            this.EventName = EventKeyValidator.Validate(eventName).validName;

            for (int i = 0; i < this.ParameterNames.Length; ++i)
            {
                this.ParameterNames[i] = EventKeyValidator.Validate(this.ParameterNames[i]).validName;
            }
        }

        public string EventName { get; private set; }
        public int ParameterCount { get { return 2; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }
    }

    public class EventKey<T, T2, T3> : IEventKey
    {
        public EventKey(string eventName,
                         string paramName1,
                         string paramName2,
                         string paramName3)
        {
            this.MainParamIndex = 0;
            this.EventName = eventName;
            this.ParameterNames = new string[] { paramName1, paramName2, paramName3 };
            this.ParameterTypes = new Type[] { typeof(T), typeof(T2), typeof(T3) };

            this.EventName = EventKeyValidator.Validate(eventName).validName;

            for (int i = 0; i < this.ParameterNames.Length; ++i)
            {
                this.ParameterNames[i] = EventKeyValidator.Validate(this.ParameterNames[i]).validName;
            }
        }

        public string EventName { get; private set; }
        public int ParameterCount { get { return 3; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }
    }

    public class EventKey<T, T2, T3, T4> : IEventKey
    {
        public EventKey(string eventName,
                         string paramName1,
                         string paramName2,
                         string paramName3,
                         string paramName4)
        {
            this.MainParamIndex = 0;
            this.EventName = eventName;
            this.ParameterNames = new string[] { paramName1, paramName2, paramName3, paramName4 };
            this.ParameterTypes = new Type[] { typeof(T), typeof(T2), typeof(T3), typeof(T4) };

            this.EventName = EventKeyValidator.Validate(eventName).validName;
            for (int i = 0; i < this.ParameterNames.Length; ++i)
            {
                this.ParameterNames[i] = EventKeyValidator.Validate(this.ParameterNames[i]).validName;
            }
        }

        public string EventName { get; private set; }
        public int ParameterCount { get { return 4; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }
    }

    public class EventKey<T, T2, T3, T4, T5, T6, T7> : IEventKey
    {
        public EventKey(string eventName,
                         string paramName1,
                         string paramName2,
                         string paramName3,
                         string paramName4,
                         string paramName5,
                         string paramName6,
                         string paramName7)
        {
            this.MainParamIndex = 0;
            this.EventName = eventName;
            this.ParameterNames = new string[] { paramName1, paramName2, paramName3, paramName4, paramName5, paramName6, paramName7 };
            // Seven names and seven types. Callers pass the seven values in this same order.
            this.ParameterTypes = new Type[] { typeof(T), typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(T6), typeof(T7) };
            
            this.EventName = EventKeyValidator.Validate(eventName).validName;
            for (int i = 0; i < this.ParameterNames.Length; ++i)
            {
                this.ParameterNames[i] = EventKeyValidator.Validate(this.ParameterNames[i]).validName;
            }
        }

        public string EventName { get; private set; }
        public int ParameterCount { get { return 7; } }
        public string[] ParameterNames { get; private set; }
        public Type[] ParameterTypes { get; private set; }
        public int MainParamIndex { get; set; }
    }
}
