// Stand-in for the Unity engine's Object.Instantiate: a deep clone of a GameObject hierarchy (or a
// ScriptableObject) that copies serialized fields as Unity's serializer does and points references
// inside the copied hierarchy at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays = false)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            // Any original that is not a ScriptableObject, GameObject or Component throws
            // InvalidCastException here, unlike Unity, which also clones assets such as materials
            // and meshes.
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.BeginLoading();
            try
            {
                var root = CloneTree(sourceGo, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform && c.GetType() == typeof(Transform))) CopyFields(c, (Component)pair.Value, map);
                root.name = sourceGo.name + "(Clone)";
                var t = root.transform;
                if (parent != null)
                {
                    if (worldPositionStays) { t.SetParent(parent, true); }
                    else t.SetParent(parent, false);
                }
                if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            }
            finally { Engine.EndLoading(); }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.activeSelfFlag = source.activeSelfFlag;
            map[source] = go;
            foreach (var c in source.components)
            {
                var copy = c is Transform ? go.AddComponent(c.GetType()) : CreateComponent(go, c.GetType());
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
            }
            var t = go.transform; var st = source.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (var child in st.children) CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        static Component CreateComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        /// <summary>Copies the fields Unity serializes: all of a stand-in's own, public and [SerializeField] ones of the game's.</summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Object) && type != typeof(Transform); type = type.BaseType)
                foreach (var f in type.GetFields(Engine.Flags | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsLiteral || f.IsInitOnly && type.Assembly != engine) continue;
                    bool own = type.Assembly == engine;
                    if (!own && !(f.IsPublic || f.IsDefined(typeof(SerializeField))) ) continue;
                    if (!own && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
        }

        /// <summary>Gives each empty serialized field of a string, class, list or array type a new value, as Unity's serializer does.</summary>
        internal static void Fill(object target, int depth = 0)
        {
            for (var type = target.GetType(); depth < 7 && type != null && type.Assembly != engine; type = type.BaseType)
                foreach (var f in type.GetFields(Engine.Flags | BindingFlags.DeclaredOnly))
                {
                    var t = f.FieldType;
                    if (f.GetValue(target) != null || f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        || !Serializable(t) || typeof(Object).IsAssignableFrom(t) || t.IsValueType || t.IsAbstract) continue;
                    if (t == typeof(string)) { f.SetValue(target, ""); continue; }
                    if (t.IsArray) { f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0)); continue; }
                    if (t.GetConstructor(Type.EmptyTypes) == null) continue;
                    var value = Activator.CreateInstance(t);
                    if (!t.IsGenericType) Fill(value, depth + 1);
                    f.SetValue(target, value);
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && t.Namespace == "System.Collections.Generic");
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(x =>
                        x.Target is Object t && map.TryGetValue(t, out var nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray());
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Copy(item, map));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || !type.IsSerializable || type.Namespace?.StartsWith("System") == true) return value;
            // The copy keeps the value's runtime type and every field not marked NonSerialized,
            // private ones included, so a field declared as a base class that holds a subclass
            // stays that subclass; Unity's serializer, without SerializeReference, copies such a
            // field by its declared type and only its public or SerializeField fields.
            var copy = RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Engine.Flags | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized) f.SetValue(copy, Copy(f.GetValue(value), map));
            return copy;
        }
    }
}
