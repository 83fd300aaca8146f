/*
 * Turns a reflected field or property on a Unity component into a typed remote config binding.
 * Each overload checks the member's exact type and reads the member's current value as the
 * binding's default. It then supplies two closures: one reads a key's value from
 * FirebaseRemoteConfig, and the other writes a value back onto that same component. int and float
 * members share the long and double bindings, so their values are widened on read and narrowed
 * again on write. Any other type makes the method throw NotImplementedException.
 */
using Firebase.RemoteConfig;
using System;
using System.Reflection;
using UnityEngine;

namespace HyperCasual.RemoteConfig
{
    /// <summary>
    /// Create config data binding.
    /// </summary>
    public class RemoteConfigBindingFactory
    {
        /// <summary>
        /// fieldType is compared with ==, so only these six exact types match, and a nullable or
        /// enum type falls through to the throw. The closures capture component and fieldInfo, so
        /// every write goes to the component passed here.
        /// </summary>
        public static RemoteConfigBinding Create(string key, Component component, FieldInfo fieldInfo)
        {
            var fieldType = fieldInfo.FieldType;
            // The default is whatever the field holds when the binding is created, not a fixed
            // constant.
            if (fieldType == typeof(bool))
                return new RemoteConfigBindingBool(key,
                    Convert.ToBoolean(fieldInfo.GetValue(component)),
                    (_key) => {
                        return FirebaseRemoteConfig.GetValue(_key).BooleanValue;
                    },
                    (value) => {
                        fieldInfo.SetValue(component, value);
                    });
            // A float field is stored as a double binding, and its default is widened; 0.1f
            // becomes about 0.100000001.
            if (fieldType == typeof(float))
                return new RemoteConfigBindingDouble(key,
                    Convert.ToDouble(fieldInfo.GetValue(component)),
                    (_key) => {
                        return FirebaseRemoteConfig.GetValue(_key).DoubleValue;
                    },
                    (value) => {
                        // The cast back to float is needed because reflection's SetValue rejects a
                        // boxed double for a float field. It also drops precision beyond float's
                        // roughly seven significant digits.
                        fieldInfo.SetValue(component, (float)value);
                    });
            if (fieldType == typeof(double))
                return new RemoteConfigBindingDouble(key,
                    Convert.ToDouble(fieldInfo.GetValue(component)),
                    (_key) => {
                        return FirebaseRemoteConfig.GetValue(_key).DoubleValue;
                    },
                    (value) => {
                        fieldInfo.SetValue(component, value);
                    });
            // int fields go through the long binding, the same way float fields go through the
            // double binding.
            if (fieldType == typeof(int))
                return new RemoteConfigBindingLong(key,
                    Convert.ToInt64(fieldInfo.GetValue(component)),
                    (_key) =>
                    {
                        return FirebaseRemoteConfig.GetValue(_key).LongValue;
                    },
                    (value) =>
                    {
                        // Narrowed with an explicit cast because SetValue does not accept a boxed
                        // long for an int field. In the default unchecked context a remote value
                        // beyond int range keeps only its low 32 bits, so 4294967297 becomes 1.
                        fieldInfo.SetValue(component, (int)value);
                    });
            if (fieldType  == typeof(long))
                return new RemoteConfigBindingLong(key,
                    Convert.ToInt64(fieldInfo.GetValue(component)),
                    (_key) => {
                        return FirebaseRemoteConfig.GetValue(_key).LongValue;
                    },
                    (value) => {
                        fieldInfo.SetValue(component, value);
                    });
            if (fieldType == typeof(string))
                return new RemoteConfigBindingString(key,
                    Convert.ToString(fieldInfo.GetValue(component)),
                    (_key) => {
                        return FirebaseRemoteConfig.GetValue(_key).StringValue;
                    },
                    (value) => {
                        fieldInfo.SetValue(component, value);
                    });

            // Reached for every other member type, such as enums, vectors or nullable ints; the
            // message names the type.
            throw new NotImplementedException("RemoteConfigBinding currently doesn't support " + fieldType);
        }

        /// <summary>
        /// Uses the same type dispatch as the field overload, but reads and writes through the
        /// property's accessors with a null index array. The property needs a getter when the
        /// binding is created and a setter whenever a value is written.
        /// </summary>
        public static RemoteConfigBinding Create(string key, Component component, PropertyInfo propertyInfo)
        {
            var fieldType = propertyInfo.PropertyType;
            if (fieldType == typeof(bool))
                return new RemoteConfigBindingBool(key,
                    Convert.ToBoolean(propertyInfo.GetValue(component, null)),
                    (_key) => {
                        return FirebaseRemoteConfig.GetValue(_key).BooleanValue;
                    },
                    (value) => {
                        propertyInfo.SetValue(component, value, null);
                    });
            if (fieldType == typeof(float))
                return new RemoteConfigBindingDouble(key,
                    Convert.ToDouble(propertyInfo.GetValue(component, null)),
                    (_key) => {
                        return FirebaseRemoteConfig.GetValue(_key).DoubleValue;
                    },
                    (value) => {
                        // Same narrowing as the float field case, because the property setter
                        // needs a float, not a double.
                        propertyInfo.SetValue(component, (float)value, null);
                    });
            if (fieldType == typeof(double))
                return new RemoteConfigBindingDouble(key,
                    Convert.ToDouble(propertyInfo.GetValue(component, null)),
                    (_key) => {
                        return FirebaseRemoteConfig.GetValue(_key).DoubleValue;
                    },
                    (value) => {
                        propertyInfo.SetValue(component, value, null);
                    });
            if (fieldType == typeof(int))
                return new RemoteConfigBindingLong(key,
                    Convert.ToInt64(propertyInfo.GetValue(component, null)),
                    (_key) =>
                    {
                        return FirebaseRemoteConfig.GetValue(_key).LongValue;
                    },
                    (value) =>
                    {
                        // Same int narrowing as for fields, with the same wrap-around for values
                        // beyond int range.
                        propertyInfo.SetValue(component, (int)value, null);
                    });
            if (fieldType == typeof(long))
                return new RemoteConfigBindingLong(key,
                    Convert.ToInt64(propertyInfo.GetValue(component, null)),
                    (_key) => {
                        return FirebaseRemoteConfig.GetValue(_key).LongValue;
                    },
                    (value) => {
                        propertyInfo.SetValue(component, value, null);
                    });
            if (fieldType == typeof(string))
                return new RemoteConfigBindingString(key,
                    Convert.ToString(propertyInfo.GetValue(component, null)),
                    (_key) => {
                        return FirebaseRemoteConfig.GetValue(_key).StringValue;
                    },
                    (value) => {
                        propertyInfo.SetValue(component, value, null);
                    });

            throw new NotImplementedException("RemoteConfigBinding currently doesn't support " + fieldType);
        }

    }
}
