/*
 * Holds one named string-to-string map in memory and persists it through ObjectStorage as a single
 * file. Primitives and strings are stored as their ToString text, other types as JsonUtility JSON,
 * and reads parse the text back. The Unity serialization callbacks copy the dictionary into and
 * out of two parallel lists, which are what gets serialized. The repository hands out one cached,
 * already loaded instance per name. isDirty and AutoSave decide when a change reaches the file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HyperCasual.Storages {
    public class KeyValueStoreRepository : IKeyValueStoreRepository {
        ObjectStorage objectStorage;
        Dictionary<string, KeyValueStore> keyValueStores;

        public KeyValueStoreRepository(ObjectStorage objectStorage) {
            this.objectStorage = objectStorage;
        }
        /// <summary>
        /// The store is loaded before it is cached, so every caller of a name shares one in-memory
        /// instance that already holds the file's contents.
        /// </summary>
        public KeyValueStore Get(string key) {
            if(keyValueStores == null) {
                keyValueStores = new Dictionary<string, KeyValueStore>();
            }
            if(keyValueStores.ContainsKey(key)) {
                return keyValueStores[key];
            }
            var newKVS = new KeyValueStore(key, objectStorage);

            newKVS.Load();

            keyValueStores[key] = newKVS;

            return newKVS;
        }
    }

    [Serializable]
    public class KeyValueStore : ISerializationCallbackReceiver {
        static KeyValueStoreRepository repository;

        public const string DefaultKVSKey = "DefaultKVS";

        public static KeyValueStore Get(string key = DefaultKVSKey) {
            return Repo.Get(key);
        }

        public static IKeyValueStoreRepository Repo {
            get {
                if(repository == null) {
                    repository = new KeyValueStoreRepository(ObjectStorage.Default);
                }
                return repository;
            }
        }

        /// <summary>
        /// keys and values are filled only around serialization, and the entry at index i pairs
        /// with value i.
        /// </summary>
        [SerializeField]
        List<string> keys;
        [SerializeField]
        List<string> values;

        bool isDirty;

        Dictionary<string, string> keyValues = new Dictionary<string, string>();

        public bool AutoSave { get; set; }

        string key;
        ObjectStorage storage;

        private KeyValueStore() {
        }

        protected internal KeyValueStore(string key, ObjectStorage storage) {
            this.key = key;
            this.storage = storage;
            this.AutoSave = true;
        }

        /// <summary>
        /// Clears first so a loaded file replaces what is in memory. Duplicate keys in the lists
        /// would make Add throw.
        /// </summary>
        public void OnAfterDeserialize() {
            keyValues.Clear();
            for(int i = 0; i < keys.Count; i++) {
                keyValues.Add(keys[i], values[i]);
            }
        }

        public void OnBeforeSerialize() {
            keys = new List<string>();
            values = new List<string>();
            foreach(var pair in keyValues) {
                keys.Add(pair.Key);
                values.Add(pair.Value);
            }
        }

        /// <summary>
        /// For example, Set("lv", 3) stores "3" and a ScoreSet is stored as JSON. A null string is
        /// stored as null.
        /// </summary>
        public void Set<T>(string key, T value) {
            if(typeof(T).IsPrimitive || typeof(T) == typeof(string)) {
                keyValues[key] = value?.ToString();
            } else {
                keyValues[key] = JsonUtility.ToJson(value);
            }
            isDirty = true;

            if(this.AutoSave) {
                Save();
            }
        }

        /// <summary>
        /// Falls back to defaultValue both when the key is missing and when the text does not
        /// parse, so "abc" gives 0.
        /// </summary>
        public int GetInt(string key, int defaultValue = 0) {
            string v = null;
            if(keyValues.TryGetValue(key, out v)) {
                int nv = 0;
                if(int.TryParse(v, out nv)) {
                    return nv;
                } else {
                    return defaultValue;
                }
            } else {
                return defaultValue;
            }
        }

        public string GetString(string key, string defaultValue = null) {
            string v = null;
            if(keyValues.TryGetValue(key, out v)) {
                return v;
            } else {
                return defaultValue;
            }
        }

        public float GetFloat(string key, float defaultValue = 0) {
            string v = null;
            if(keyValues.TryGetValue(key, out v)) {
                float nv = 0;
                if(float.TryParse(v, out nv)) {
                    return nv;
                } else {
                    return defaultValue;
                }
            } else {
                return defaultValue;
            }
        }

        public bool GetBool(string key, bool defaultValue = false) {
            string v = null;
            if(keyValues.TryGetValue(key, out v)) {
                bool nv = false;
                if(bool.TryParse(v, out nv)) {
                    return nv;
                } else {
                    return defaultValue;
                }
            } else {
                return defaultValue;
            }
        }

        /// <summary>
        /// A missing key gives default(T), which cannot be told apart from a stored zero or null
        /// without HasKey. A parse failure is logged and also gives default(T).
        /// </summary>
        public T Get<T>(string key) {
            if(keyValues.ContainsKey(key)) {
                var type = typeof(T);
                if(type.IsPrimitive) {
                    try {
                        if(type == typeof(int)) {
                            return (T)(object)int.Parse(keyValues[key]);
                        } else if(type == typeof(long)) {
                            return (T)(object)long.Parse(keyValues[key]);
                        } else if(type == typeof(float)) {
                            return (T)(object)float.Parse(keyValues[key]);
                        } else if(type == typeof(double)) {
                            return (T)(object)double.Parse(keyValues[key]);
                        } else if(type == typeof(bool)) {
                            return (T)(object)bool.Parse(keyValues[key]);
                        } else {
                            Debug.LogError("Unsupported primitive type:" + type);
                            return default(T);
                        }
                    } catch(Exception e) {
                        Debug.LogError(e);
                        return default(T);
                    }
                } else {
                    if(type == typeof(string)) {
                        return (T)(object)keyValues[key];
                    }

                    try {
                        return JsonUtility.FromJson<T>(keyValues[key]);
                    } catch(Exception e) {
                        Debug.LogError(e);
                        return default(T);
                    }
                }
            } else {
                return default(T);
            }
        }

        /// <summary>
        /// AutoSave is off during the scope, so many Sets lead to one file write afterward. When
        /// AutoSave is already off, the scope still ends with a Save.
        /// </summary>
        public void SetMultiKeysScope(Action scope) {
            if(this.AutoSave) {
                this.AutoSave = false;
                scope();
                Save();
                this.AutoSave = true;
            } else {
                scope();
                Save();
            }
        }

        /// <summary>
        /// Enumerates the live key collection, so changing the store while iterating breaks the
        /// enumerator.
        /// </summary>
        public IEnumerator<string> Keys {
            get {
                return keyValues.Keys.GetEnumerator();
            }
        }

        public bool HasKey(string key) {
            return keyValues.ContainsKey(key);
        }

        /// <summary>
        /// A missing key returns false and triggers no save.
        /// </summary>
        public bool Remove(string key) {
            if(keyValues.ContainsKey(key)) {
                keyValues.Remove(key);
                isDirty = true;

                if(this.AutoSave) {
                    Save();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes only when something changed since the last save or load.
        /// </summary>
        public void Save() {
            if(isDirty) {
                this.storage.Save(this.key, this);
                this.isDirty = false;
            }
        }
        /// <summary>
        /// When no file exists, Overwrite leaves the in-memory entries alone. The dirty flag is
        /// cleared either way, so unsaved changes are not written later.
        /// </summary>
        public void Load() {
            if(isDirty) {
                Debug.LogFormat("KVS:{0} is marked dirty", key);
            }
            this.storage.Overwrite(this.key, this);
            this.isDirty = false;
        }

        /// <summary>
        /// Deletes the backing file along with the entries, and leaves the store clean so the next
        /// Save writes nothing.
        /// </summary>
        public void RemoveAll() {
            Debug.Log("Remove all keys of KVS:" + key);
            keyValues.Clear();
            this.storage.Remove(this.key);
            this.isDirty = false;
        }
    }
}
