/*
 * Wraps a KeyValueStore so that writing a value replaces the stored one only when a checker
 * approves. The checker comes from a per-key registration or, failing that, from a default
 * registered for the value's exact type. When the key is new, the value is always written. Every
 * accepted write is saved at once, and Set reports whether anything was stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Storages {
    /// <summary>
    /// NeedOverwrite gets the stored value first and the new one second, and returns true to
    /// replace it.
    /// </summary>
    public interface OverwriteChecker<T> {
        bool NeedOverwrite(T onStorage, T passed);
    }

    public class WithFuncOverwriteChcker<T> : OverwriteChecker<T> {
        Func<T, T, bool> func;

        public WithFuncOverwriteChcker(Func<T, T, bool> func) {
            this.func = func;
        }
        public bool NeedOverwrite(T onStorage, T passed) {
            return func(onStorage, passed);
        }
    }

    /// <summary>
    /// Greater means the passed value is larger: IntGreater with 5 stored and 7 passed returns
    /// true, and with 9 passed returns false in the Less variant only when 9 is smaller, which it
    /// is not.
    /// </summary>
    public class OverwriteCheckers {
        //Int
        public static OverwriteChecker<int> IntGreater = new WithFuncOverwriteChcker<int>((a, b) => a < b);
        public static OverwriteChecker<int> IntLess = new WithFuncOverwriteChcker<int>((a, b) => a > b);
        public static OverwriteChecker<int> IntNotSame = new WithFuncOverwriteChcker<int>((a, b) => a != b);
        //Long
        public static OverwriteChecker<long> LongGreater = new WithFuncOverwriteChcker<long>((a, b) => a < b);
        public static OverwriteChecker<long> LongLess = new WithFuncOverwriteChcker<long>((a, b) => a > b);
        public static OverwriteChecker<long> LongNotSame = new WithFuncOverwriteChcker<long>((a, b) => a != b);
        //Float
        public static OverwriteChecker<float> FloatGreater = new WithFuncOverwriteChcker<float>((a, b) => a < b);
        public static OverwriteChecker<float> FloatLess = new WithFuncOverwriteChcker<float>((a, b) => a > b);
        /// <summary>
        /// NotSame treats float or double differences up to 1e-08 as equal, so no write happens.
        /// </summary>
        static float EPSILONf = 1e-08f;
        public static OverwriteChecker<float> FloatNotSame = new WithFuncOverwriteChcker<float>((a, b) => Math.Abs(a - b) > EPSILONf);
        //Double
        public static OverwriteChecker<double> DoubleGreater = new WithFuncOverwriteChcker<double>((a, b) => a < b);
        public static OverwriteChecker<double> DoubleLess = new WithFuncOverwriteChcker<double>((a, b) => a > b);
        static double EPSILON = 1e-08;
        public static OverwriteChecker<double> DoubleNotSame = new WithFuncOverwriteChcker<double>((a, b) => Math.Abs(a - b) > EPSILON);


        /// <summary>
        /// Uses string equality, so any change of text, including to or from null, overwrites.
        /// </summary>
        public static OverwriteChecker<string> StringNotSame = new WithFuncOverwriteChcker<string>((a, b) => b != a);
    }

    public class AutoOverwriteValueStore {
        static AutoOverwriteValueStore defaultInstance;

        KeyValueStore keyValueStore;

        /// <summary>
        /// Holds checkers of mixed T as object, which Set&lt;T&gt; casts back.
        /// </summary>
        Dictionary<string, object> overwriteCheckers = new Dictionary<string, object>();
        Dictionary<Type, object> defaultChckers = new Dictionary<Type, object>();

        /// <summary>
        /// Defaults exist only for int, long, float, double and string. Other types, bool included,
        /// need a per-key or explicit checker.
        /// </summary>
        public AutoOverwriteValueStore(KeyValueStore kvs) {
            this.keyValueStore = kvs;

            //最初からデフォルトで入っている
            SetDefaultChecker(OverwriteCheckers.IntGreater);
            SetDefaultChecker(OverwriteCheckers.LongGreater);
            SetDefaultChecker(OverwriteCheckers.FloatGreater);
            SetDefaultChecker(OverwriteCheckers.DoubleGreater);
            SetDefaultChecker(OverwriteCheckers.StringNotSame);
        }

        /// <summary>
        /// Built on the repository's "DefaultKVS" store.
        /// </summary>
        public static AutoOverwriteValueStore Default {
            get {
                if(defaultInstance == null) {
                    defaultInstance = new AutoOverwriteValueStore(KeyValueStore.Get());
                }

                return defaultInstance;
            }
        }

        public void SetDefaultChecker<T>(OverwriteChecker<T> checker) {
            defaultChckers[typeof(T)] = checker;
        }

        /// <summary>
        /// A per-key checker wins over the type default for that key, and registering again
        /// replaces it.
        /// </summary>
        public void RegisterChecker<T>(string key, OverwriteChecker<T> checker) {
            overwriteCheckers[key] = checker;
        }

        public T Get<T>(string key) {
            return keyValueStore.Get<T>(key);
        }

        /// <summary>
        /// A checker registered for another type makes the cast yield null, so the call throws. For
        /// example, RegisterChecker&lt;int&gt;("coins", IntLess) followed by
        /// Set&lt;long&gt;("coins", 5) throws.
        /// </summary>
        public bool Set<T>(string key, T v) {
            OverwriteChecker<T> checker = null;
            if(overwriteCheckers.ContainsKey(key)) {
                checker = (overwriteCheckers[key] as OverwriteChecker<T>);
            } else {
                checker = GetDefaultChecker<T>();
            }

            return Set(key, v, checker);
        }

        public bool Set<T>(string key, T v, OverwriteChecker<T> checker) {
            if(checker == null) {
                throw new Exception("OverwriterChcker's type and passed value type aren't match'");
            }

            if(keyValueStore.HasKey(key)) {
                var old = keyValueStore.Get<T>(key);
                var need = checker.NeedOverwrite(old, v);
                if(need == true) {
                    if(StorageLogLevel.LogLevel == LogLevel.Info) {
                        Debug.LogFormat("Update value for {0} to {1}", key, v);
                    }
                    // The extra Save writes the file even when the store's AutoSave is off. When
                    // AutoSave is on, Set already saved, so Save finds nothing dirty.
                    keyValueStore.Set<T>(key, v);
                    keyValueStore.Save();

                    return true;
                }

                return false;
            } else {
                if(StorageLogLevel.LogLevel == LogLevel.Info) {
                    Debug.LogFormat("Save value for {0} to {1}", key, v);
                }
                keyValueStore.Set<T>(key, v);
                keyValueStore.Save();

                return true;
            }
        }

        public bool Remove(string key) {
            return keyValueStore.Remove(key);
        }

        /// <summary>
        /// Matches typeof(T) exactly and returns null when no default is registered.
        /// </summary>
        OverwriteChecker<T> GetDefaultChecker<T>() {
            if(defaultChckers.ContainsKey(typeof(T))) {
                return (OverwriteChecker<T>)defaultChckers[typeof(T)];
            }

            return null;
        }

        public void RemoveAll() {
            keyValueStore.RemoveAll();
        }
    }
}
