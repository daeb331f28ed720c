// Stand-in for Unity's serialized copy that Instantiate makes: a script's public and [SerializeField] fields
// (not [NonSerialized], not readonly) are copied onto a freshly constructed instance, so other private fields keep
// their initial values; the engine's own components copy all their state. References to objects and components
// inside the cloned hierarchy are re-pointed to the copies, also inside arrays, lists and [Serializable] classes.
// Listeners of UnityEvents whose target is a component or object are re-pointed likewise (they stand for the
// persistent calls a scene file holds); other listeners (lambdas) are runtime listeners and are not copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Keep = new object();
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly Stubs = typeof(Cloner).Assembly;

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                object v = CopyValue(f.GetValue(from), map, depth);
                if (v != Keep) f.SetValue(to, v);
            }
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (_fields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == Stubs;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            }
            result = list.ToArray();
            _fields[type] = result;
            return result;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) { Object m; return map.TryGetValue(uo, out m) ? m : uo; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Delegate) return Keep;
            if (v is UnityEventBase ue) return ue.CloneFor(o => { Object m; return map.TryGetValue(o, out m) ? m : o; });
            if (depth > 7) return Keep;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1);
                    if (e != Keep) na.SetValue(e, i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, map, depth + 1);
                    nl.Add(e == Keep ? null : e);
                }
                return nl;
            }
            if (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null) n = ctor.Invoke(null);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return Keep;
        }
    }
}
