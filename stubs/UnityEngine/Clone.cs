// Stand-in for Unity's Instantiate: clones a hierarchy as the serializer would copy it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal class Clone
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Object).Assembly;
        readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        public static T Make<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = (T)new Clone().CopyObject(original, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            T result = null;
            Host.Build(() =>
            {
                var c = new Clone();
                var root = c.CloneTree(go);
                root.name = go.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, false);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
                result = (T)c.map[original];
            });
            return result;
        }

        GameObject CloneTree(GameObject src)
        {
            var pairs = new List<(GameObject from, GameObject to)>();
            var root = CloneObjects(src, null, pairs);
            foreach (var (from, to) in pairs)
                for (int i = 0; i < from.components.Count; i++)
                    if (!(from.components[i] is Transform)) CopyFields(from.components[i], to.components[i]);
            return root;
        }

        GameObject CloneObjects(GameObject src, Transform parent, List<(GameObject, GameObject)> pairs)
        {
            var dst = new GameObject(src.name);
            if (src.transform is RectTransform srt)
            {
                var rt = dst.AddComponent<RectTransform>();
                rt.sizeDelta = srt.sizeDelta; rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax;
                rt.pivot = srt.pivot; rt.offsetMin = srt.offsetMin; rt.offsetMax = srt.offsetMax;
            }
            dst.layer = src.layer;
            dst.tag = src.tag;
            if (!src.activeSelf) dst.SetActive(false);
            var t = dst.transform;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            map[src] = dst;
            map[src.transform] = t;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.AttachInternal(copy);
                map[c] = copy;
                Host.ComponentAdded(copy);
            }
            pairs.Add((src, dst));
            foreach (Transform child in src.transform) CloneObjects(child.gameObject, t, pairs);
            return dst;
        }

        /// <summary>Fields the serializer keeps: public or [SerializeField], not [NonSerialized];
        /// every field of a stand-in's own class; for Odin's SerializedMonoBehaviour any type.</summary>
        void CopyFields(object from, object to)
        {
            bool odin = from is MonoBehaviour && from.GetType().BaseType != null && IsOdin(from.GetType());
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Component) || t == typeof(Object)) continue;
                bool ownStandIn = t.Assembly == stubs;
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsInitOnly && !ownStandIn) continue;
                    bool serialized = (ownStandIn || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
                    if (!serialized) continue;
                    if (!odin && !ownStandIn && !UnitySerializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), odin || ownStandIn));
                }
            }
        }

        static bool IsOdin(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.FullName == "Sirenix.OdinInspector.SerializedMonoBehaviour") return true;
            return false;
        }

        static bool UnitySerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return UnitySerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return UnitySerializable(t.GetGenericArguments()[0]);
            if (t.Assembly == stubs && !typeof(Delegate).IsAssignableFrom(t)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.IsGenericType;
        }

        object CopyValue(object v, bool any)
        {
            // Null stays null here, whereas Unity's serializer gives a null field of a plain
            // serializable class a new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Delegate d) return Rebind(d);
            // Shared objects and cycles are kept through map, whereas Unity serializes a plain
            // serializable class by value outside Odin, so two fields sharing one object end up
            // with separate copies.
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), any), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in list) nl.Add(CopyValue(e, any));
                return nl;
            }
            if (v is IDictionary dict)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, any)] = CopyValue(e.Value, any);
                return nd;
            }
            if (t.IsValueType && t.Assembly == stubs) return v;
            return CopyObject(v, any);
        }

        object CopyObject(object v, bool any)
        {
            var t = v.GetType();
            object copy = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : New(t);
            if (!t.IsValueType) map[v] = copy;
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(Fields))
                {
                    if (f.IsLiteral) continue;
                    bool own = bt.Assembly == stubs || any;
                    if (!own && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.IsDefined(typeof(NonSerializedAttribute), false) || !UnitySerializable(f.FieldType))) continue;
                    if (v is Object && (bt == typeof(Object))) continue;
                    f.SetValue(copy, CopyValue(f.GetValue(v), any));
                }
            return copy;
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        Delegate Rebind(Delegate d)
        {
            var calls = d.GetInvocationList();
            if (calls.Length > 1) return Delegate.Combine(calls.Select(Rebind).ToArray());
            if (d.Target is Object target && map.TryGetValue(target, out var mapped))
                return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
            return d;
        }
    }
}
