// The start (host): the one generic helper that plays a Unity scene's and prefab's serialized data.
// Unity never leaves a serialized field null: strings, lists, arrays, curves and [Serializable]
// classes are always there, and a reference the scene designer wired points at a real object.
// Fill gives every null serialized field of a component such a value; an object reference
// becomes a blank child object of that type, named after the field (prefab fields go under the
// inactive "Prefabs" holder, as prefabs are not live in a scene).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class Blank
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Dictionary<Type, ScriptableObject> assets = new Dictionary<Type, ScriptableObject>();
    static GameObject prefabs;

    /// <summary>Holder of prefabs: inactive, so prefabs never Awake or Update, as in Unity.</summary>
    public static Transform Prefabs
    {
        get
        {
            if (prefabs == null) { prefabs = new GameObject("Prefabs"); prefabs.SetActive(false); }
            return prefabs.transform;
        }
    }

    public static GameObject Go(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>A root object built inactive, its components added and filled, then activated
    /// (so each Awake sees its serialized fields, as after a scene load).</summary>
    public static T Make<T>(string name, Transform parent = null, Action<T> set = null) where T : Component =>
        (T)Make(typeof(T), name, parent, set == null ? null : c => set((T)c));

    public static Component Make(Type type, string name, Transform parent = null, Action<Component> set = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        var c = go.GetComponent(type) ?? go.AddComponent(type);
        set?.Invoke(c);
        foreach (var part in go.GetComponentsInChildren<Component>(true)) Fill(part);
        go.SetActive(active);
        return c;
    }

    /// <summary>A prefab: lives under the inactive holder; Instantiate makes the live copies.</summary>
    public static T Prefab<T>(string name, Action<T> set = null) where T : Component => Make(name, Prefabs, set);

    public static void FillAll(GameObject go, int depth = 3)
    {
        foreach (var c in go.GetComponents<Component>()) Fill(c, depth);
    }

    public static void Fill(object o, int depth = 3)
    {
        if (o == null || depth < 0 || Outside(o.GetType())) return;
        var holder = (o as Component)?.transform;
        for (var t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object) && t != typeof(ScriptableObject); t = t.BaseType)
            foreach (var f in t.GetFields(All))
            {
                if (!Serialized(f)) continue;
                var v = f.GetValue(o);
                if (f.FieldType.IsValueType)
                {
                    if (Plain(f.FieldType) || !f.FieldType.IsDefined(typeof(SerializableAttribute), false)) continue;
                    Fill(v, depth - 1);
                    f.SetValue(o, v);
                    continue;
                }
                if (v is UnityEngine.Object uo ? uo != null : v != null) continue;
                f.SetValue(o, Value(f.FieldType, f.Name, holder, o is ScriptableObject || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0, depth));
            }
    }

    static bool Serialized(FieldInfo f) =>
        !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !typeof(Delegate).IsAssignableFrom(f.FieldType);

    /// <summary>Stand-ins (engine, UI, TextMeshPro...) set their own fields as Unity does.</summary>
    static bool Outside(Type t) => t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro") || t.Namespace.StartsWith("DG."));

    static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t.Namespace == "UnityEngine";

    static object Value(Type t, string name, Transform holder, bool prefab, int depth)
    {
        if (t == typeof(string)) return "";
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        if (t == typeof(GameObject)) return Go(name, prefab || holder == null ? Prefabs : holder);
        if (typeof(Component).IsAssignableFrom(t))
        {
            if (t.IsAbstract) return null;
            var go = Go(name, prefab || holder == null ? Prefabs : holder);
            var c = t == typeof(Transform) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
            if (depth > 0) FillAll(go, depth - 1);
            return c;
        }
        if (typeof(ScriptableObject).IsAssignableFrom(t)) return t.IsAbstract ? null : Asset(t);
        if (typeof(UnityEngine.Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return New(t, name);
        if (t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace?.StartsWith("UnityEngine") == true)
        {
            var v = New(t, name);
            if (v != null && depth > 0) Fill(v, depth - 1);
            return v;
        }
        return null;
    }

    static object New(Type t, string name)
    {
        if (t.IsAbstract || t.IsInterface || t.GetConstructor(Type.EmptyTypes) == null) return null;
        var v = Activator.CreateInstance(t);
        if (v is UnityEngine.Object uo) uo.name = name;
        return v;
    }

    /// <summary>A settings asset: one shared instance per type, read from Resources/&lt;Type&gt;.json
    /// when the game ships one, else blank; its object references are filled like a prefab's.</summary>
    public static T Asset<T>() where T : ScriptableObject => (T)Asset(typeof(T));

    public static ScriptableObject Asset(Type t)
    {
        if (assets.TryGetValue(t, out var a)) return a;
        a = Resources.Load(t.Name, t) as ScriptableObject ?? ScriptableObject.CreateInstance(t);
        a.name = t.Name;
        assets[t] = a;
        Fill(a);
        return a;
    }

    /// <summary>Sets a serialized field (private ones too) by name, as the inspector does.</summary>
    public static void Set(object o, string field, object value)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, All);
            if (f == null) continue;
            if (value is IList src && f.FieldType != value.GetType() && typeof(IList).IsAssignableFrom(f.FieldType))
            {
                var et = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (var e in src) list.Add(e);
                if (f.FieldType.IsArray) { var arr = Array.CreateInstance(et, list.Count); list.CopyTo(arr, 0); value = arr; } else value = list;
            }
            else if (value != null && f.FieldType.IsEnum && !(value.GetType().IsEnum)) value = Enum.Parse(f.FieldType, value.ToString());
            f.SetValue(o, value);
            return;
        }
        Debug.LogWarning($"host: no field {field} on {o.GetType().Name}");
    }

    public static object Get(object o, string field)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, All);
            if (f != null) return f.GetValue(o);
        }
        return null;
    }
}
