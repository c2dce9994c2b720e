// Engine stand-in: the copy of serialized fields that Instantiate makes (public and [SerializeField] fields of
// scripts, every field of engine components), with references inside the cloned hierarchy pointed at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engine && typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map, engine ? 0 : 1));
                }
            }
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return value;
                case Array a when depth > 0:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return array;
                case IList list when depth > 0 && value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(Copy(item, map, depth));
                    return copy;
            }
            Type type = value.GetType();
            if (depth > 0 && depth < 4 && type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object clone = Activator.CreateInstance(type);
                // Unlike Unity, which copies only the public and [SerializeField] fields of a
                // nested [Serializable] class, this copies its private fields too; and a class
                // value at the fourth level, counting the script's own field as the first, is
                // shared with the source, where Unity still copies it by value.
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsNotSerialized) f.SetValue(clone, Copy(f.GetValue(value), map, depth + 1));
                return clone;
            }
            return value;
        }
    }
}
