// Stand-in for UnityEngine.Object: names and ids, Destroy at the end of the frame, Instantiate as a deep copy,
// DontDestroyOnLoad, FindObject(s)OfType, and "a destroyed object compares equal to null".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_nextId = 1;
        internal int m_id;
        internal bool m_destroyed;
        internal string m_name;

        public Object() { m_id = s_nextId++; }

        public virtual string name { get { return m_name; } set { m_name = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { if (m_id == 0) m_id = s_nextId++; return m_id; }

        static bool CompareBaseObjects(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.m_destroyed;
            bool bn = ReferenceEquals(b, null) || b.m_destroyed;
            if (an && bn) return true;
            if (an || bn) return false;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);
        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);
        public static implicit operator bool(Object exists) => !CompareBaseObjects(exists, null);

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, o);
        }
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

        // ---- destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored, so any live object is destroyed at once. Unity refuses
        /// to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
            Engine.DestroyNow(obj);
        }
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (ReferenceEquals(go, null)) return;
            Transform root = go.transform.root;
            root.gameObject.m_dontDestroy = true;
        }

        // ---- instantiate ----
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, true, position, rotation);

        internal virtual Object CloneAsset() => (Object)MemberwiseClone();

        // ---- find ----
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjects(type, false)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        /// <summary>An array of the asked type (so `as Renderer[]` works, as in Unity).</summary>
        public static Object[] FindObjectsOfType(Type type) => Typed(type, Engine.FindObjects(type, false));
        internal static Object[] Typed(Type type, List<Object> l)
        {
            Object[] r = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, l.Count) : new Object[l.Count];
            for (int i = 0; i < r.Length; i++) r[i] = l[i];
            return r;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> l = Engine.FindObjects(typeof(T), false);
            T[] r = new T[l.Count];
            for (int i = 0; i < r.Length; i++) r[i] = (T)l[i];
            return r;
        }
        public static Object[] FindObjectsOfTypeAll(Type type) => Typed(type, Engine.FindObjects(type, true));
    }

    /// <summary>Stand-in for ScriptableObject: a plain data object.</summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type t) => (ScriptableObject)Activator.CreateInstance(t, true);
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
