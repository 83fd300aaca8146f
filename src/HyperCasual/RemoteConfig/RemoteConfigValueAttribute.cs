using System;

namespace HyperCasual.RemoteConfig
{
    /// <summary>
    /// Provides settings for config fields for data binding between RemoteConfig and runtime.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class RemoteConfigValueAttribute : Attribute
    {
        public RemoteConfigValueAttribute() { }

        /// <summary>
        /// An explicit Key names the remote config key; the parameterless constructor leaves Key
        /// null.
        /// </summary>
        public RemoteConfigValueAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; set; }
    }
}
