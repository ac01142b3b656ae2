// Stand-in for Unity's UnityEngine.Object: name, instance id, Unity's null semantics (==, != and
// bool say false once destroyed), Instantiate, Destroy (end of frame or after a delay),
// DontDestroyOnLoad and FindObject(s)OfType over live objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        [NonSerialized] internal readonly int m_InstanceID = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private string m_Name;

        /// <summary>
        /// Reading name after destroy still returns it here, where Unity throws
        /// MissingReferenceException.
        /// </summary>
        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public int GetInstanceID() => m_InstanceID;
        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)EngineCloner.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineCloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)EngineCloner.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)EngineCloner.Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)EngineCloner.Clone(original, parent, false, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            EngineCore.ScheduleDestroy(obj, Time.time + Math.Max(0f, t), t > 0f);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // For a child object this stub marks its root. Unity accepts only root objects and
            // logs a warning for a child.
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { foreach (var o in EngineCore.FindAll(typeof(T), includeInactive)) return (T)o; return null; }
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { var l = new List<T>(); foreach (var o in EngineCore.FindAll(typeof(T), includeInactive)) l.Add((T)o); return l.ToArray(); }
    }


    // Stand-in for Unity's ScriptableObject: a data object; CreateInstance calls Awake and OnEnable.
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = ""; EngineCore.ScriptableObjects.Add(so); so.RunCreated();
            return so;
        }
        internal void RunCreated() { EngineCore.SendMessage(this, "Awake"); EngineCore.SendMessage(this, "OnEnable"); }
    }
}
