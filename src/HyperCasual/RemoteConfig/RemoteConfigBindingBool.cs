/*
 * Bool remote config binding that only forwards key, default value, reader and writer to the
 * generic base.
 */
using System;

namespace HyperCasual.RemoteConfig
{
    public class RemoteConfigBindingBool : RemoteConfigBinding<bool>
    {
        public RemoteConfigBindingBool(string name, bool defaultValue, Func<string, bool> getter, Action<bool> setter)
            : base(name, defaultValue, getter, setter) { }
    }
}
