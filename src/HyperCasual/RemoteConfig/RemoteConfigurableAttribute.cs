using System;

namespace HyperCasual.RemoteConfig
{
    /// <summary>
    /// Specifies that the all config fields can be set via config.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class RemoteConfigurableAttribute : Attribute
    {
        public RemoteConfigurableAttribute() { }
    }
}
