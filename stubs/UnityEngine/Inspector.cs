// Stand-in for what the Unity editor's inspector does for a scene or prefab file: set a serialized
// field by name, private or not. Throws when the field does not exist, as a broken reference would show.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public static class Inspector
    {
        public static T Set<T>(this T target, string field, object value) where T : class
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var f = type.GetField(field, Engine.Flags | BindingFlags.DeclaredOnly);
                if (f == null) continue;
                if (value is IEnumerable items && !(value is string) && !f.FieldType.IsInstanceOfType(value))
                {
                    var list = (IList)Activator.CreateInstance(f.FieldType.IsArray ? typeof(System.Collections.Generic.List<>).MakeGenericType(f.FieldType.GetElementType()) : f.FieldType);
                    foreach (var item in items) list.Add(item);
                    value = f.FieldType.IsArray ? ToArray(list, f.FieldType.GetElementType()) : list;
                }
                f.SetValue(target, value);
                return target;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        static Array ToArray(IList list, Type element)
        {
            var a = Array.CreateInstance(element, list.Count);
            list.CopyTo(a, 0);
            return a;
        }
    }
}
