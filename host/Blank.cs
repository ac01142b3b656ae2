// The start (host): the one generic helper that plays the serialized data of Unity's scene and
// prefabs. Unity never leaves a serialized field null: strings, lists, arrays, curves and
// [Serializable] classes are always there, and a reference the designer wired points at an
// object. Fill gives each null serialized field such a value; an object reference becomes a blank
// child object of that type named after the field (a prefab's goes under the inactive "Prefabs"
// holder, as prefabs are not live in a scene; an asset is the shared Resources/<Type>.json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class Blank
{
    public const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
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

    public static void Clear() { assets.Clear(); prefabs = null; }

    /// <summary>A blank object; under a UI object (RectTransform) it is a UI object too.</summary>
    public static GameObject Go(string name, Transform parent, params Type[] components) => Go(name, parent, parent is RectTransform, components);

    static GameObject Go(string name, Transform parent, bool ui, params Type[] components)
    {
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>An object built inactive, its component added, set and the hierarchy filled, then
    /// activated: each Awake sees its serialized fields, as after a scene load.</summary>
    public static T Make<T>(string name, Transform parent = null, Action<T> set = null, bool ui = false) where T : Component =>
        (T)Make(typeof(T), name, parent, set == null ? null : c => set((T)c), true, ui);

    public static Component Make(Type type, string name, Transform parent = null, Action<Component> set = null, bool active = true, bool ui = false)
    {
        var go = Go(name, null, ui || parent is RectTransform);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        var c = go.GetComponent(type) ?? go.AddComponent(type);
        set?.Invoke(c);
        foreach (var part in go.GetComponentsInChildren<Component>(true)) Fill(part);
        go.SetActive(active);
        return c;
    }

    public static T Prefab<T>(string name, Action<T> set = null, bool ui = false) where T : Component => Make(name, Prefabs, set, ui);

    public static void Fill(object o, int depth = 3)
    {
        if (o == null || depth < 0) return;
        // Of the stand-ins' fields only the UI's wired references (a scroll view's content) are
        // the scene's to fill.
        var ns = o.GetType().Namespace ?? "";
        bool outside = ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro") || ns.StartsWith("DG.");
        if (outside && ns != "UnityEngine.UI") return;
        var holder = (o as Component)?.transform;
        for (var t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object) && t != typeof(ScriptableObject); t = t.BaseType)
            foreach (var f in t.GetFields(All))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)
                    || typeof(Delegate).IsAssignableFrom(f.FieldType) || outside && !typeof(Component).IsAssignableFrom(f.FieldType)) continue;
                var v = f.GetValue(o);
                var ft = f.FieldType;
                if (ft.IsValueType)
                {
                    if (ft.IsPrimitive || ft.IsEnum || ft.Namespace == "UnityEngine" || !ft.IsDefined(typeof(SerializableAttribute), false)) continue;
                    Fill(v, depth - 1);
                    f.SetValue(o, v);
                }
                else if (v is UnityEngine.Object uo ? uo == null : v == null)
                    f.SetValue(o, Value(ft, f.Name.StartsWith("m_") ? char.ToLower(f.Name[2]) + f.Name.Substring(3) : f.Name, holder,
                        o is ScriptableObject || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0, depth));
            }
    }

    static object Value(Type t, string name, Transform holder, bool prefab, int depth)
    {
        if (t == typeof(string)) return "";
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        // A prefab referenced from a UI object is a UI object too.
        if (t == typeof(GameObject)) return Go(name, prefab || holder == null ? Prefabs : holder, holder is RectTransform);
        if (typeof(Component).IsAssignableFrom(t))
        {
            // An abstract type (a screen, a stage image): its first concrete kind.
            if (t.IsAbstract && (t = Array.Find(t.Assembly.GetTypes(), k => t.IsAssignableFrom(k) && !k.IsAbstract)) == null) return null;
            var go = Go(name, prefab || holder == null ? Prefabs : holder, holder is RectTransform);
            var c = t == typeof(Transform) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
            if (depth > 0) foreach (var part in go.GetComponents<Component>()) Fill(part, depth - 1);
            return c;
        }
        if (typeof(ScriptableObject).IsAssignableFrom(t)) return t.IsAbstract ? null : Asset(t);
        if (t.IsAbstract || t.IsInterface || t.GetConstructor(Type.EmptyTypes) == null) return null;
        if (typeof(UnityEngine.Object).IsAssignableFrom(t)) { var a = (UnityEngine.Object)Activator.CreateInstance(t); a.name = name; return a; }
        if (!t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("UnityEngine") != true) return null;
        var v = Activator.CreateInstance(t);
        if (depth > 0) Fill(v, depth - 1);
        return v;
    }

    /// <summary>A settings asset: one shared instance per type, Resources/&lt;Type&gt;.json when the
    /// game ships one, else blank; its object references are filled like a prefab's.</summary>
    public static T Asset<T>() where T : ScriptableObject => (T)Asset(typeof(T));

    static ScriptableObject Asset(Type t)
    {
        if (assets.TryGetValue(t, out var a)) return a;
        a = Resources.Load(t.Name, t) as ScriptableObject ?? ScriptableObject.CreateInstance(t);
        a.name = t.Name;
        assets[t] = a;
        Fill(a);
        return a;
    }

    /// <summary>Sets a serialized field (private ones too) by name, as the inspector does; a list
    /// or array is copied into the field's own list type.</summary>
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
            f.SetValue(o, value);
            return;
        }
        Debug.LogWarning($"host: no field {field} on {o.GetType().Name}");
    }

    public static void Set(object o, params (string field, object value)[] values)
    {
        foreach (var (f, v) in values) Set(o, f, v);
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
