/*
 * Saves objects as JsonUtility text files, one per key, under a directory inside a data path that
 * defaults to Unity's persistent data path. Text passes through Enc on the way out and in while
 * EncryptData is on. Load builds a new object and Overwrite fills an existing one. A missing or
 * unreadable file gives default or false with a log entry instead of an exception.
 * StorageableObject saves itself in the default storage under its runtime type's full name.
 */
using System;
using System.IO;
using UnityEngine;

namespace HyperCasual.Storages {
    [Serializable]
    public abstract class StorageableObject {
        protected StorageableObject() {

        }

        /// <summary>
        /// The key is the runtime type's full name, so each subclass gets its own file.
        /// </summary>
        public void Save() {
            ObjectStorage.Default.Save(GetType().FullName, this);
        }

        public void Load() {
            ObjectStorage.Default.Overwrite(GetType().FullName, this);
        }
    }

    [Serializable]
    public class ValueHolder<T> {
        public T value;

        public ValueHolder(T value) {
            this.value = value;
        }
        public ValueHolder() {
            ;
        }
    }

    public class UnityPersistentDataPath : DataPath {
        public static readonly UnityPersistentDataPath Instance = new UnityPersistentDataPath();
        static string path;

        private UnityPersistentDataPath() {
            ;
        }

        /// <summary>
        /// The value is read once and kept in a static field for later calls.
        /// </summary>
        public string Path {
            get {
                if(path==null)
                {
                    path = Application.persistentDataPath;
                }
                return path;
             }
        }
    }

    public class ObjectStorage {
        const string iniVec = "STORAGE_ENCRYPTION_KEY_PLACEHOLDER";
        Enc enc;
        static ObjectStorage defaultInstance;

        public ObjectStorage(string dir, DataPath dataPath = null) {
            this.dir = dir;
            this.dataPath = dataPath;
            if(this.dataPath == null) {
                this.dataPath = UnityPersistentDataPath.Instance;
            }

            // Encryption starts on, so files written with one setting fail to parse when read with
            // the other and come back as default or false.
            EncryptData = true;

            // The Enc is built from the constant and the directory name, and Save, Load and
            // Overwrite all go through it.
            enc = new Enc(iniVec, dir);
        }

        public static ObjectStorage Default {
            get {
                if(defaultInstance == null) {
                    defaultInstance = new ObjectStorage(DefaultDirName, UnityPersistentDataPath.Instance);
                }

                return defaultInstance;
            }
        }

        public bool EncryptData { get; set; }

        const string DefaultDirName = "ObjectStorage";
        string dir;
        /// <summary>
        /// Creates the directory on first use, so paths built through GetPath point into an
        /// existing folder.
        /// </summary>
        string Dir {
            get {
                if(!isInitDir) {
                    InitDir();
                }
                return dir;
            }
        }

        DataPath dataPath;

        public string DataPath {
            get {
                return dataPath.Path;
            }
        }

        bool isInitDir;

        /// <summary>
        /// Runs once. If the folder is deleted afterward, only RemoveAll recreates it.
        /// </summary>
        public void InitDir() {
            if(isInitDir) {
                return;
            }

            string path = Path.Combine(DataPath, dir);
            if(!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }

            isInitDir = true;
        }

        /// <summary>
        /// For example, the key "Normal.MetaData" maps to &lt;data
        /// path&gt;/ObjectStorage/Normal.MetaData.
        /// </summary>
        string GetPath(string key) {
            return System.IO.Path.Combine(System.IO.Path.Combine(DataPath, Dir), key);
        }

        /// <summary>
        /// The key is the static type T, unlike StorageableObject, which uses the runtime type.
        /// </summary>
        public void Save<T>(T obj) {
            var key = typeof(T).FullName;
            Save(key, obj);
        }

        /// <summary>
        /// WriteAllText replaces any existing file. Write errors are not caught here.
        /// </summary>
        public void Save(string key, object obj) {
            string text = JsonUtility.ToJson(obj);
            if(EncryptData) {
                text = enc.EncryptString(text, null);
            }

            File.WriteAllText(GetPath(key), text);
        }

        public T Load<T>(string key) {
            var path = GetPath(key);
            string text;
            if(File.Exists(path)) {
                // The catch covers reading, decrypting and parsing alike.
                try {
                    text = File.ReadAllText(path);

                    if(EncryptData) {
                        text = enc.DecryptString(text);
                    }

                    return JsonUtility.FromJson<T>(text);
                } catch(Exception e) {
                    Debug.LogWarningFormat("Fail to parse json for key:{0}", key);
                    Debug.LogWarning(e);
                    return default(T);
                }
            } else {
                if(StorageLogLevel.LogLevel == LogLevel.Info) {
                    Debug.LogFormat("Key:{0} not found", key);
                }
                return default(T);
            }
        }
        public T Load<T>() {
            return Load<T>(typeof(T).FullName);
        }

        /// <summary>
        /// Fields missing from the JSON keep their current values in obj. Returns true only when
        /// the file was read and applied.
        /// </summary>
        public bool Overwrite(string key, object obj) {
            var path = GetPath(key);

            string text;
            if(File.Exists(path)) {
                try {
                    text = File.ReadAllText(path);

                    if(EncryptData) {
                        text = enc.DecryptString(text);
                    }

                    JsonUtility.FromJsonOverwrite(text, obj);
                    return true;
                } catch(Exception e) {
                    Debug.LogWarningFormat("Fail to parse json for key:{0}", key);
                    Debug.LogWarning(e);
                    return false;
                }
            } else {
                if(StorageLogLevel.LogLevel == LogLevel.Info) {
                    Debug.LogFormat("Key:{0} not found", key);
                }
                return false;
            }
        }
        public bool Overwrite<T>(T obj) {
            return Overwrite(typeof(T).FullName, obj);
        }

        public bool Remove(string key) {
            string path = GetPath(key);
            if(File.Exists(path)) {
                File.Delete(path);
                return true;
            } else {
                return false;
            }
        }
        public bool Remove<T>() {
            return Remove(typeof(T).FullName);
        }
        /// <summary>
        /// Deletes the whole directory recursively, then recreates it empty so later saves still
        /// work.
        /// </summary>
        public bool RemoveAll() {
            string path = Path.Combine(DataPath, Dir);
            if(Directory.Exists(path)) {
                Debug.Log("Remove all object in "+path);
                Directory.Delete(path, true);
                Directory.CreateDirectory(path);
                return true;
            } else {
                return false;
            }
        }
    }
}
