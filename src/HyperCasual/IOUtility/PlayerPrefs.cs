/*
 * Each typed Save turns its value into text, using ToString or JsonUtility, and passes it to Save.
 * Save encrypts it with the one shared Enc and stores the Base64 under the key. Each Load reverses
 * this through Load, which returns null for a missing key so the caller can fall back to its
 * default.
 */
using HyperCasual.Storages;
using UnityEngine;

namespace HyperCasual.IOUtility
{
    /// <summary>
    /// Values kept encrypted in Unity's PlayerPrefs under the given key; objects as JsonUtility
    /// text. A missing key gives the default (null for objects).
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// No IV is passed to EncryptString, so Enc's default IV is used and the same text always
        /// gives the same stored string. Changing either argument makes DecryptString throw on
        /// every earlier value.
        /// </summary>
        private static readonly Enc enc = new Enc("HyperCasual.IOUtility", "PlayerPrefs");

        public static void SaveEncryptedInt(string key, int value)
        {
            Save(key, value.ToString());
        }

        public static int LoadEncryptedInt(string key, int defaultValue)
        {
            string text = Load(key);
            // Only a missing key gives defaultValue; stored text that is not an int makes
            // int.Parse throw.
            return text == null ? defaultValue : int.Parse(text);
        }

        public static void SaveEncryptedBool(string key, bool value)
        {
            Save(key, value.ToString());
        }

        public static bool LoadEncryptedBool(string key, bool defaultValue)
        {
            string text = Load(key);
            // bool.ToString writes "True" or "False", which bool.Parse reads back; any other text
            // throws.
            return text == null ? defaultValue : bool.Parse(text);
        }

        public static void SaveEncryptedObject<T>(string key, T value)
        {
            Save(key, JsonUtility.ToJson(value));
        }

        public static T LoadEncryptedObject<T>(string key)
        {
            string text = Load(key);
            return text == null ? default(T) : JsonUtility.FromJson<T>(text);
        }

        public static void DeleteEncryptedKey(string key)
        {
            UnityEngine.PlayerPrefs.DeleteKey(key);
        }

        private static void Save(string key, string text)
        {
            UnityEngine.PlayerPrefs.SetString(key, enc.EncryptString(text, null));
        }

        private static string Load(string key)
        {
            if (!UnityEngine.PlayerPrefs.HasKey(key))
            {
                return null;
            }
            // Throws when the string under this key was not written by Save, for example one set
            // directly through UnityEngine.PlayerPrefs.
            return enc.DecryptString(UnityEngine.PlayerPrefs.GetString(key));
        }
    }
}
