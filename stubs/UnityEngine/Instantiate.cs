// Stand-in for Unity's Instantiate: copies a GameObject hierarchy (or a lone asset object) with
// its components' fields - public, [SerializeField] and private ones - deep-copying serializable
// values (lists, arrays, [Serializable] classes). References to objects inside the copied
// hierarchy point at the copies, references outside are kept. [NonSerialized], readonly and
// delegate fields keep the new object's own values. Then Awake/OnEnable run on the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineCloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        public static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original is Material mat ? new Material(mat) : (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) { EngineCore.ScriptableObjects.Add(so); so.RunCreated(); }
                return copy;
            }
            var all = new List<GameObject>();
            var root = CopyTree(srcGo, map, all);
            foreach (var kv in map) if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);
            root.name = srcGo.name + "(Clone)";
            var st = srcGo.transform;
            if (parent != null) { root.transform.SetParentRaw(parent); if (worldStays) { root.transform.position = st.position; root.transform.rotation = st.rotation; } }
            else { root.transform.position = st.position; root.transform.rotation = st.rotation; }
            if (pos.HasValue) { root.transform.position = pos.Value; root.transform.rotation = rot.Value; }
            foreach (var g in all) g.m_Constructing = false;
            EngineCore.RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<GameObject> all)
        {
            var go = new GameObject(src.name) { m_Constructing = true, m_ActiveSelf = src.m_ActiveSelf, tag = src.tag, layer = src.layer };
            all.Add(go); map[src] = go;
            if (src.transform is RectTransform) go.ToRectTransform();
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                map[c] = c is Transform ? go.transform : go.AddComponent(c.GetType(), false);
            }
            foreach (var ch in src.transform.m_Children) CopyTree(ch.gameObject, map, all).transform.SetParentRaw(go.transform);
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var f)) return f;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!fi.IsNotSerialized && !fi.IsInitOnly && !typeof(Delegate).IsAssignableFrom(fi.FieldType)) l.Add(fi);
            return s_Fields[type] = l.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = Copy(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate || depth > 10) return Skip;
            if (t.IsArray)
            {
                var a = (Array)v; var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map, depth + 1); if (e != Skip) r.SetValue(e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) { var e = Copy(item, map, depth + 1); r.Add(e == Skip ? null : e); }
                return r;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return t.IsValueType ? v : Skip;
            // Structs are copied here whether or not they are marked [Serializable], unlike Unity,
            // which copies a custom struct only when it is [Serializable].
            if (t.IsValueType) { if (t.Namespace == "UnityEngine") return v; object box = v; CopyFields(v, box, map, depth + 1); return box; }
            if (!t.IsSerializable) return Skip;
            object copy;
            try { copy = Activator.CreateInstance(t, true); } catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
