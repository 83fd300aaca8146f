/*
 * Provides a reflection helper, ScriptableObject creation helpers and SettingsObject<T>, a lazily
 * loaded singleton base for settings assets. Instance first looks in Resources under the
 * "Settings" folder by type name. If nothing is found, it falls back to a new in-memory instance
 * from ScriptableObjectCreator, then calls Init on whichever object it got. Each closed type T
 * keeps its own cached instance.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
namespace HyperCasual {
    public static class ReflectionExtensions {
        public static bool HasCustomAttribute<T>(this MemberInfo mi, bool inherit)
            where T : Attribute {
            // Returns true when at least one attribute assignable to T is found; inherit also
            // searches the member's base declarations.
            return mi.GetCustomAttributes(typeof(T), inherit).Any();
        }
    }
    public static class ScriptableObjectCreator {
        public static T CreateAsset<T>(string directoryPath)
            where T : ScriptableObject {
            // Builds the object through CreateInstance so it is named after its type;
            // directoryPath appears only in the log message.
            T asset = CreateInstance<T>();
            Debug.LogFormat("Creating {0} asset at {1}.", asset.name, directoryPath);
            return asset;
        }
        public static T CreateInstance<T>()
            where T : ScriptableObject {
            T asset = ScriptableObject.CreateInstance<T>();
            // Naming by type, e.g. "GameSettings", matches the name that GetResourcesPath uses for
            // lookup.
            asset.name = typeof(T).Name;
            return asset;
        }
    }
    public abstract class SettingsObject<T> : ScriptableObject
        where T : ScriptableObject, IInitializable {
        public const string SettingsDirectory = "Settings";
        private static T instance;
        [NonSerialized]
        private bool isInitialized;
        public bool IsInitialized {
            get { return this.isInitialized; }
            protected set { this.isInitialized = value; }
        }
        public static T Instance {
            get {
                // Load falls back to Create, so it never returns null here, and Init runs once
                // each time the cache is filled.
                if (instance == null) {
                    instance = Load();
                    instance.Init();
                }
                return instance;
            }
        }
        public static T Load() {
            T instance = LoadFromResources();
            if (instance == null) {
                instance = Create();
            }
            return instance;
        }
        public static bool Exists() {
            return LoadFromResources() != null;
        }
        private static T LoadFromResources() {
            string resourcesPath = GetResourcesPath();
            return Resources.Load(resourcesPath, typeof(T)) as T;
        }
        private static string GetResourcesPath() {
            // For a type named GameSettings this joins "Settings" and "GameSettings", which
            // Resources.Load resolves inside any Resources folder.
            return Path.Combine(SettingsDirectory, typeof(T).Name);
        }
        private static T Create() {
            return ScriptableObjectCreator.CreateInstance<T>();
        }
    }
}
