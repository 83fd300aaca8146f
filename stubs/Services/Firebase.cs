// Stand-in for the Firebase Unity SDK: Remote Config (defaults; a fetch reads the remote values from the JSON file named by
// the environment variable REMOTE_CONFIG_FILE and fails when there is none; activation puts fetched values in use),
// Analytics parameters, and the Instance ID token (an id generated once per run).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public class ConfigSettings
    {
        /// <summary>
        /// IsDeveloperMode changes nothing in this stub; in Firebase it lifts the throttling of
        /// fetches.
        /// </summary>
        public bool IsDeveloperMode { get; set; }
    }

    public class ConfigValue
    {
        public string StringValue { get; }

        internal ConfigValue(string value)
        {
            StringValue = value;
        }

        public bool BooleanValue => StringValue == "1" || StringValue.Equals("true", StringComparison.OrdinalIgnoreCase);

        public long LongValue => long.TryParse(StringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : 0;

        public double DoubleValue => double.TryParse(StringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out var v) ? v : 0;
    }

    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> defaults = new Dictionary<string, string>();
        static Dictionary<string, string> active = new Dictionary<string, string>();
        static Dictionary<string, string> fetched;

        public static ConfigSettings Settings { get; set; } = new ConfigSettings();

        public static IEnumerable<string> Keys => active.Keys.Union(defaults.Keys);

        public static void SetDefaults(IDictionary<string, object> values)
        {
            defaults = values.ToDictionary(p => p.Key, p => Convert.ToString(p.Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// cacheExpiration is ignored: every call rereads the file, unlike Firebase, which serves
        /// cached values younger than it.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            var path = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.Log("[RemoteConfig] Fetch failed: no file in REMOTE_CONFIG_FILE");
                return Task.FromException(new FileNotFoundException("REMOTE_CONFIG_FILE names no file", path));
            }
            fetched = JObject.Parse(File.ReadAllText(path)).Properties().ToDictionary(p => p.Name,
                p => p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None));
            Debug.Log("[RemoteConfig] Fetched " + fetched.Count + " values from " + path);
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            if (fetched == null)
                return false;
            active = fetched;
            fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            string value;
            if (!active.TryGetValue(key, out value) && !defaults.TryGetValue(key, out value))
                value = "";
            return new ConfigValue(value);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        readonly string name;
        readonly object value;

        public Parameter(string name, long value) { this.name = name; this.value = value; }
        public Parameter(string name, double value) { this.name = name; this.value = value; }
        public Parameter(string name, string value) { this.name = name; this.value = value; }

        public override string ToString()
        {
            return name + "=" + value;
        }
    }
}

namespace Firebase.InstanceId
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId DefaultInstance { get; } = new FirebaseInstanceId();

        readonly string token = Guid.NewGuid().ToString("N");

        public Task<string> GetTokenAsync()
        {
            return Task.FromResult(token);
        }
    }
}
