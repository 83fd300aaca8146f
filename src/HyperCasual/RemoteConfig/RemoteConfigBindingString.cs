/*
 * String remote config binding that passes its key, default, reader and writer straight to the
 * base.
 */
using System;

namespace HyperCasual.RemoteConfig
{
    public class RemoteConfigBindingString : RemoteConfigBinding<string>
    {
        public RemoteConfigBindingString(string name, string defaultValue, Func<string, string> getter, Action<string> setter)
            : base(name, defaultValue, getter, setter) { }
    }
}
