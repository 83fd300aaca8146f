/*
 * Long remote config binding; the factory also uses it for int members and narrows the value when
 * writing it back.
 */
using Firebase.RemoteConfig;
using System;

namespace HyperCasual.RemoteConfig
{
    public class RemoteConfigBindingLong : RemoteConfigBinding<long>
    {
        public RemoteConfigBindingLong(string name, long defaultValue, Func<string, long> getter, Action<long> setter)
            : base(name, defaultValue, getter, setter) { }
    }
}
