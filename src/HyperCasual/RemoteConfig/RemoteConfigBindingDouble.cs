/*
 * Double remote config binding; the factory also uses it for float members and narrows the value
 * when writing it back.
 */
using System;

namespace HyperCasual.RemoteConfig
{
    public class RemoteConfigBindingDouble : RemoteConfigBinding<Double>
    {
        public RemoteConfigBindingDouble(string name, Double defaultValue, Func<string, Double> getter, Action<Double> setter)
            : base(name, defaultValue, getter, setter) { }
    }
}
