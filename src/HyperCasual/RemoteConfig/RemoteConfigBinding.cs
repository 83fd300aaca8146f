using System.Collections.Generic;

namespace  HyperCasual.RemoteConfig
{
    /// <summary>
    /// Subclasses define how to refresh their value and how to add their default to the shared
    /// defaults dictionary.
    /// </summary>
    public abstract class RemoteConfigBinding
    {
        public string Key;
        public abstract void UpdateValue();
        public abstract void RegisterSelfWith(Dictionary<string, object> defaults);
    }
}
