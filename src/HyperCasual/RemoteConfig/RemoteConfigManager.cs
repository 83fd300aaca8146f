/*
 * Wraps FirebaseRemoteConfig as a settings singleton. It starts up once, fetches and activates
 * remote values, calls UpdateValue on every registered binding after each activation, and hands
 * out typed values by key with caller-supplied fallbacks. Init must run first; it turns on
 * developer mode in debug builds and activates fetched values when the application quits. Fetches
 * use a cache expiration of zero in debug builds and the serialized span otherwise. A separate
 * A/B-test fetch state lets listeners that subscribe after the result is known still receive it at
 * once.
 */
using Dralavel;
using Firebase.InstanceId;
using Firebase.RemoteConfig;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HyperCasual.RemoteConfig
{
    public class RemoteConfigManager : SettingsObject<RemoteConfigManager>, IInitializable
    {
        /// <summary>
        /// Holds the reflected fields and properties for one type, in the form stored per type in
        /// remoteConfigMemberInfoPerType.
        /// </summary>
        public class RemoteConfigMemberInfoPackage
        {
            public FieldInfo[] fieldInfo;
            public PropertyInfo[] propertyInfo;

            public RemoteConfigMemberInfoPackage(FieldInfo[] fieldInfo, PropertyInfo[] propertyInfo)
            {
                this.fieldInfo = fieldInfo;
                this.propertyInfo = propertyInfo;
            }
        }

        /// <summary>
        /// Progress of the A/B-test fetch. AddFetchedForABTestEventListener uses it to decide
        /// between calling back now and waiting for the event.
        /// </summary>
        private enum FetchStateForABTest
        {
            Idle = 0,
            Fetching = 1,
            Fetched = 2,
            Error = 3,
        }

        /// <summary>
        /// The flag is true on success, with e null; on failure e carries the task's exception.
        /// </summary>
        private delegate void FetchedEventHandler(bool isCompleted, Exception e);

        [SerializeField]
        private bool isABTesting;

        public bool IsABTesting => isABTesting;

        /// <summary>
        /// Kept after a failed A/B-test fetch, so listeners that subscribe later still receive the
        /// same exception.
        /// </summary>
        private Exception exceptionOnFetchedForABTest;

        private event FetchedEventHandler onFetchedForABTest;

        /// <summary>
        /// Not serialized with the settings asset; Init resets it to Idle.
        /// </summary>
        [NonSerialized]
        private FetchStateForABTest fetchStateForABTest;

        /// <summary>
        /// Twelve hours; it is the default for cacheExpiration, which release builds use.
        /// </summary>
        private static readonly UnityTimeSpan DefaultCacheExpiration = UnityTimeSpan.CreateFromTotalHours(12);

        [SerializeField]
        private UnityTimeSpan cacheExpiration = DefaultCacheExpiration;

        /// <summary>
        /// Scratch map that SetDefaults fills from the bindings before passing it to
        /// FirebaseRemoteConfig.SetDefaults. It is not cleared between calls, so earlier entries
        /// stay.
        /// </summary>
        private Dictionary<string, object> defaults = new Dictionary<string, object>();

        /// <summary>
        /// Bindings keyed by config key; ActivateFetched refreshes every one of them.
        /// </summary>
        private Dictionary<string, RemoteConfigBinding> remoteConfigBindings = new Dictionary<string, RemoteConfigBinding>();

        private Dictionary<Type, RemoteConfigMemberInfoPackage> remoteConfigMemberInfoPerType = new Dictionary<Type, RemoteConfigMemberInfoPackage>();

        /// <summary>
        /// Both the interface property and the private method below report the same base-class flag
        /// that Init sets.
        /// </summary>
        bool IInitializable.IsInitialized => base.IsInitialized;

        private new bool IsInitialized()
        {
            return base.IsInitialized;
        }

        /// <summary>
        /// Init is idempotent: the flag is set before any other work, so a second call returns at
        /// once and the quit listener is added only once.
        /// </summary>
        public void Init()
        {
            if (base.IsInitialized)
            {
                return;
            }
            base.IsInitialized = true;

            // Starting in Idle means listeners that subscribe before a result is known are queued
            // on the event.
            fetchStateForABTest = FetchStateForABTest.Idle;

            SetForDebug();

            // On quit, anything fetched but not yet activated is activated, and the bindings are
            // refreshed through ActivateFetched.
            SingletonMonoBehaviour<ApplicationStatusDetector>.Instance.OnQuit.AddListener(delegate
            {
                ActivateFetched();
            });
        }

        private void SetForDebug()
        {
            // Developer mode and token logging happen only in debug builds.
            if (!Debug.isDebugBuild)
            {
                return;
            }

            // The settings are read, changed and assigned back as a whole instead of being edited
            // in place.
            var settings = FirebaseRemoteConfig.Settings;
            settings.IsDeveloperMode = true;
            FirebaseRemoteConfig.Settings = settings;

            // Outside the editor the instance ID token is requested asynchronously. It is logged
            // only when the task finishes without fault or cancellation.
            if (!Application.isEditor)
            {
                FirebaseInstanceId.DefaultInstance.GetTokenAsync().ContinueWith(delegate (Task<string> task)
                {
                    if (!task.IsCanceled && !task.IsFaulted && task.IsCompleted)
                    {
                        Debug.LogFormat("Instance ID Token {0}", task.Result);
                    }
                });
            }
        }

        /// <summary>
        /// Resolves the active scene and passes it to the scene-specific registration.
        /// </summary>
        public void RegisterRemoteConfigValuesInCurrentScene()
        {
            var currentScene = SceneManager.GetActiveScene();
            RegisterRemoteConfigValuesInScene(currentScene);
        }

        private void RegisterRemoteConfigValuesInScene(Scene scene)
        {
        }

        /// <summary>
        /// Lets each binding register itself into defaults, then submits the whole map to Firebase
        /// as fallback values.
        /// </summary>
        private void SetDefaults()
        {
            foreach (var pair in remoteConfigBindings)
            {
                pair.Value.RegisterSelfWith(defaults);
            }
            FirebaseRemoteConfig.SetDefaults(defaults);
        }

        /// <summary>
        /// Debug builds return zero, so cached values count as stale and every fetch asks the
        /// server. Release builds use the serialized span, which is 12 hours unless changed.
        /// </summary>
        private TimeSpan GetCacheExpiration()
        {
            if (Debug.isDebugBuild)
            {
                return TimeSpan.Zero;
            }
            return cacheExpiration.ToTimeSpan();
        }

        public Task FetchAsync(Action fetched = null)
        {
            return FetchAsync(GetCacheExpiration(), fetched);
        }

        public Task FetchAsync(TimeSpan cacheExpiration, Action fetched = null)
        {
            // A ContinueWith continuation runs only after the fetch task has finished, and
            // IsCompleted is also true for faulted or canceled tasks. So fetched is called
            // whatever the outcome, and it does not activate the values.
            return FirebaseRemoteConfig.FetchAsync(cacheExpiration).ContinueWith(delegate (Task task)
            {
                if (task.IsCompleted)
                {
                    fetched?.Invoke();
                }
            });
        }

        public Task FetchAsyncAndActivateFetched(Action<bool> activated = null)
        {
            return FetchAsyncAndActivateFetched(GetCacheExpiration(), activated);
        }

        /// <summary>
        /// Activation follows the fetch in the same continuation, and activated receives
        /// ActivateFetched's result. As with FetchAsync, this also runs after a failed fetch.
        /// </summary>
        public Task FetchAsyncAndActivateFetched(TimeSpan cacheExpiration, Action<bool> activated = null)
        {
            return FirebaseRemoteConfig.FetchAsync(cacheExpiration).ContinueWith(delegate (Task task)
            {
                if (task.IsCompleted)
                {
                    var isSucceeded = ActivateFetched();
                    activated?.Invoke(isSucceeded);
                }
            });
        }

        /// <summary>
        /// Bindings are refreshed even when Firebase reports that nothing was activated; the
        /// returned flag is Firebase's own result.
        /// </summary>
        public bool ActivateFetched()
        {
            var isSucceeded = FirebaseRemoteConfig.ActivateFetched();
            foreach (KeyValuePair<string, RemoteConfigBinding> b in remoteConfigBindings)
            {
                b.Value.UpdateValue();
            }
            return isSucceeded;
        }

        public void FetchAsyncAndActivateForABTest()
        {
            var cacheExpiration = GetCacheExpiration();
            FetchAsyncAndActivateForABTest(cacheExpiration);
        }

        public void FetchAsyncAndActivateForABTest(TimeSpan cacheExpiration)
        {
            // nothing to do
        }

        /// <summary>
        /// Both callbacks are required; if either is null, nothing is registered and an error is
        /// logged.
        /// </summary>
        public void AddFetchedForABTestEventListener(Action onSuccess, Action<Exception> onFailure)
        {
            if (onSuccess == null || onFailure == null)
            {
                Debug.LogError("Actions must not be null.");
                return;
            }

            // A known result is delivered right away. In Idle or Fetching, the pair is wrapped
            // into one handler on the event, and that handler stays subscribed after it fires.
            switch (fetchStateForABTest)
            {
                case FetchStateForABTest.Error:
                    onFailure(exceptionOnFetchedForABTest);
                    break;
                case FetchStateForABTest.Fetched:
                    onSuccess();
                    break;
                default:
                    onFetchedForABTest += delegate (bool isSucceeded, Exception e)
                    {
                        if (isSucceeded)
                        {
                            onSuccess();
                        }
                        else
                        {
                            onFailure(e);
                        }
                    };
                    break;
            }
        }

        /// <summary>
        /// The fetch counts as a success only when the task completed without cancellation or
        /// fault. The state is set before the event fires, so a listener added from inside a
        /// callback is answered at once.
        /// </summary>
        private void HandleFetchedForABTest(Task task)
        {
            if (task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
            {
                fetchStateForABTest = FetchStateForABTest.Fetched;
                ActivateFetched();
                onFetchedForABTest?.Invoke(true, null);
            }
            else
            {
                fetchStateForABTest = FetchStateForABTest.Error;
                // For a canceled task Exception is null, so onFailure then receives null; for a
                // faulted task it is an AggregateException.
                exceptionOnFetchedForABTest = task.Exception;
                onFetchedForABTest?.Invoke(false, exceptionOnFetchedForABTest);
            }
        }

        /// <summary>
        /// Each typed getter returns the caller's default when the key is missing from
        /// FirebaseRemoteConfig.Keys; ContainsKey also logs a warning in that case.
        /// </summary>
        public bool GetBool(string key, bool defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }
            return FirebaseRemoteConfig.GetValue(key).BooleanValue;
        }

        public int GetInt(string key, int defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }
            // The long is narrowed by a cast, so a value beyond int range wraps in an unchecked
            // context.
            return (int)FirebaseRemoteConfig.GetValue(key).LongValue;
        }

        public long GetLong(string key, long defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }
            return FirebaseRemoteConfig.GetValue(key).LongValue;
        }

        public float GetFloat(string key, float defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }
            // Narrowed to float, so precision beyond about seven significant digits is lost.
            return (float)FirebaseRemoteConfig.GetValue(key).DoubleValue;
        }

        public double GetDouble(string key, double defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }
            return FirebaseRemoteConfig.GetValue(key).DoubleValue;
        }

        public string GetString(string key, string defaultValue)
        {
            if (!ContainsKey(key))
            {
                return defaultValue;
            }
            return FirebaseRemoteConfig.GetValue(key).StringValue;
        }

        /// <summary>
        /// The string value is a Resources path. A missing key, an empty value or an asset that
        /// fails to load all return defaultValue, and the null check uses Unity's overloaded
        /// comparison.
        /// </summary>
        public T GetResource<T>(string key, T defaultValue = default(T)) where T : UnityEngine.Object
        {
            var name = GetString(key, null);
            if (string.IsNullOrEmpty(name))
            {
                return defaultValue;
            }

            var resource = Resources.Load<T>(name);
            if (resource == null)
            {
                return defaultValue;
            }

            return resource;
        }

        /// <summary>
        /// Parses the string into T with JsonUtility, then records the raw text and key on the
        /// result. A missing or empty value returns defaultValue without parsing.
        /// </summary>
        public T GetJson<T>(string key, T defaultValue = null) where T : RemoteConfigJson
        {
            var json = GetString(key, null);
            if (string.IsNullOrEmpty(json))
            {
                return defaultValue;
            }

            var result = JsonUtility.FromJson<T>(json);
            if (result == null)
            {
                return defaultValue;
            }
            result.Json = json;
            result.ConfigKey = key;
            return result;
        }

        /// <summary>
        /// Uses LINQ Contains over Keys; on a miss it logs a warning, so each failed typed lookup
        /// produces one warning.
        /// </summary>
        public bool ContainsKey(string key)
        {
            if (FirebaseRemoteConfig.Keys.Contains(key))
            {
                return true;
            }

            Debug.LogWarningFormat("FirebaseRemoteConfig does not contains key: {0}", key);
            return false;
        }
    }
}
