// Stand-in for the Unity engine (UnityEngine): field serialization for Instantiate, scene defaults and placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What Unity's serializer does for the code: copies the serialized fields of a component on Instantiate
    /// (references inside the copied tree point into the copy), gives serialized strings, arrays, lists and
    /// [Serializable] classes their non-null defaults, and fills the fields a missing scene or prefab would have
    /// wired with blank placeholder objects named after the field.
    /// </summary>
    public static class Serialization
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        static bool IsEngineType(Type t) => t.Assembly == engineAssembly;

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (var ty = t; ty != null && ty != typeof(MonoBehaviour) && ty != typeof(Behaviour) && ty != typeof(Component) && ty != typeof(Object) && ty != typeof(object); ty = ty.BaseType)
                foreach (var f in ty.GetFields(Inst)) yield return f;
        }

        static bool IsSerialized(FieldInfo f, bool engine)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (engine) return true;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableElement(t.GetGenericArguments()[0]);
            if (t.IsValueType) return IsEngineType(t) || t.IsSerializable;
            return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !typeof(IDictionary).IsAssignableFrom(t) && !t.IsGenericType || (IsEngineType(t) && t.IsSerializable);
        }
        static bool SerializableElement(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && SerializableType(t);

        /// <summary>Copies the serialized fields of src into dst, remapping references through map.</summary>
        public static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            bool engine = IsEngineType(src.GetType());
            foreach (var f in Fields(src.GetType()))
                if (IsSerialized(f, engine)) f.SetValue(dst, CloneValue(f.GetValue(src), map, 0, engine));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth, bool engine)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (t.IsValueType)
            {
                if (!IsEngineType(t) && !t.IsSerializable) return v;
                object box = v;
                foreach (var f in t.GetFields(Inst)) if (!f.IsStatic && !f.IsInitOnly && !f.FieldType.IsPrimitive) f.SetValue(box, CloneValue(f.GetValue(v), map, depth + 1, engine));
                return box;
            }
            if (depth > 7) return null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1, engine), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in list) nl.Add(CloneValue(x, map, depth + 1, engine));
                return nl;
            }
            if (v is IDictionary d)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) nd[e.Key] = e.Value;
                return nd;
            }
            if (t.IsSerializable || IsEngineType(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = New(t);
                bool eng = IsEngineType(t);
                for (var ty = t; ty != null && ty != typeof(object); ty = ty.BaseType)
                    foreach (var f in ty.GetFields(Inst))
                        if (IsSerialized(f, eng)) f.SetValue(n, CloneValue(f.GetValue(v), map, depth + 1, eng));
                return n;
            }
            return engine ? v : null;
        }

        /// <summary>A new object the way the serializer makes one: through its parameterless constructor, else uninitialized.</summary>
        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>What a script's fields hold after Unity's serializer made it: strings "", empty arrays and lists, [Serializable] objects.</summary>
        public static void ApplyDefaults(object target) => ApplyDefaults(target, 0);
        static void ApplyDefaults(object target, int depth)
        {
            if (depth > 7 || IsEngineType(target.GetType())) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (!IsSerialized(f, false) || f.GetValue(target) != null) continue;
                var t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (!typeof(Object).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.IsSerializable) { v = New(t); ApplyDefaults(v, depth + 1); }
                if (v != null) f.SetValue(target, v);
            }
        }

        /// <summary>
        /// Fills the null object fields of a scene or prefab script with blank placeholders named after the field:
        /// an engine component gets a child object carrying it, a GameObject an inactive child, an asset (sprite,
        /// clip, material ...) a blank asset. The project's own scripts are never made up this way.
        /// </summary>
        public static void FillPlaceholders(Component c)
        {
            if (IsEngineType(c.GetType())) return;
            foreach (var f in Fields(c.GetType()))
            {
                if (!IsSerialized(f, false) || f.GetValue(c) is object cur && !(cur is Object o && o == null)) continue;
                var v = Placeholder(f.FieldType, f.Name, c.transform);
                if (v != null) f.SetValue(c, v);
            }
        }

        public static object Placeholder(Type t, string name, Transform under)
        {
            if (t == typeof(GameObject))
            {
                var g = new GameObject(name) { isPlaceholder = true };
                g.transform.SetParent(under, false);
                g.SetActive(false);
                return g;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (!IsEngineType(t) || t.IsAbstract) return null;
                var g = new GameObject(name) { isPlaceholder = true };
                if (under is RectTransform || t.Namespace == "UnityEngine.UI" || t == typeof(RectTransform)) Engine.EnsureRect(g);
                g.transform.SetParent(under, false);
                return t == typeof(Transform) || t == typeof(RectTransform) ? g.transform : g.AddComponent(t);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return null;
            if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && IsEngineType(t))
            {
                var a = (Object)Activator.CreateInstance(t, true);
                a.name = name;
                return a;
            }
            return null;
        }
    }
}
