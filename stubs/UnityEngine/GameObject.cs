// Stand-in for Unity's GameObject: name, active state (self and in hierarchy), tag, layer, the
// component list (Transform first) and the transform hierarchy. SetActive and AddComponent run
// Awake/OnEnable/OnDisable as Unity does; Find/FindWithTag search live active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true, m_DontDestroy, m_Constructing;
        [NonSerialized] private string m_Tag = "Untagged";
        [NonSerialized] private int m_Layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this; m_Components.Add(m_Transform);
            EngineCore.Register(this);
            foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not one defined
        /// in the project.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        /// <summary>
        /// Any int is stored here, unlike Unity, which logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => m_Tag == t;

        public void SetActive(bool value)
        {
            // On a destroyed object this stub ignores the call, where Unity throws a
            // MissingReferenceException.
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            EngineCore.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => AddComponent(type, true);
        internal Component AddComponent(Type type, bool requirements)
        {
            // On a destroyed object this stub returns null, where Unity throws a
            // MissingReferenceException.
            if (m_Destroyed) return null;
            if (requirements) foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (type == typeof(Transform)) return m_Transform;
            if (type == typeof(RectTransform)) return ToRectTransform();
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this; m_Components.Add(c);
            c.OnAttached();
            if (!m_Constructing) c.RefreshState();
            return c;
        }

        internal RectTransform ToRectTransform()
        {
            if (m_Transform is RectTransform rt) return rt;
            var old = m_Transform; rt = new RectTransform { m_GameObject = this };
            rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent; rt.m_Children.AddRange(old.m_Children);
            foreach (var ch in rt.m_Children) ch.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            old.m_Destroyed = true; m_Components[0] = rt; m_Transform = rt;
            return rt;
        }

        public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) results.Add(t); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { foreach (var t in InChildren<T>(m_Transform, includeInactive)) return t; return default(T); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) => new List<T>(InChildren<T>(m_Transform, includeInactive)).ToArray();
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        static IEnumerable<T> InChildren<T>(Transform root, bool includeInactive)
        {
            if (!includeInactive && !root.gameObject.activeInHierarchy) yield break;
            foreach (var c in root.gameObject.m_Components.ToArray()) if (c is T t && !c.m_Destroyed) yield return t;
            foreach (var ch in root.m_Children.ToArray())
                foreach (var t in InChildren<T>(ch, includeInactive)) yield return t;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (var c in m_Components.ToArray()) if (c is MonoBehaviour && EngineCore.FindMethod(c.GetType(), methodName) != null) { found = true; EngineCore.SendMessage(c, methodName, value); }
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool path = name.Contains("/"); var parts = name.TrimStart('/').Split('/');
            foreach (var go in EngineCore.GameObjects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (!path) { if (go.name == name) return go; continue; }
                if (go.name != parts[parts.Length - 1]) continue;
                var t = go.m_Transform; int i = parts.Length - 1;
                while (i > 0 && t.m_Parent != null && t.m_Parent.name == parts[i - 1]) { t = t.m_Parent; i--; }
                if (i == 0 && (!name.StartsWith("/") || t.m_Parent == null)) return go;
            }
            return null;
        }
    }
}
