// Stand-in for UnityEngine.GameObject: name, tag, layer, active state (self and in hierarchy), components,
// messages by name (SendMessage/BroadcastMessage), Find by name or root path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_dontDestroy;
        internal bool m_isAsset;          // part of a loaded prefab: never receives messages, never in the scene
        internal int m_suspend;           // >0 while being built or copied: no messages yet
        internal bool m_registered;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            if (components != null) foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            m_name = name;
            m_isAsset = asset || Engine.s_buildingAsset > 0;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!m_isAsset) Engine.Register(this);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            return go;
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        /// <summary>
        /// Any string is stored and null becomes "Untagged", unlike Unity, which rejects a tag that
        /// is not defined in the tag manager.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is accepted here, unlike Unity, which allows only layers 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => m_activeSelf;
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed) return false;
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }
        /// <summary>
        /// This always gives the active scene, unlike Unity, which gives the scene that actually
        /// contains this object.
        /// </summary>
        public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();
        /// <summary>
        /// This is a plain string comparison that returns false for a tag that is not defined,
        /// unlike Unity, which logs an error for such a tag.
        /// </summary>
        public bool CompareTag(string tag) => m_tag == tag;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.RefreshActive(this);
        }
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in m_transform.GetComponentsInChildren<Transform>(true)) t.gameObject.m_activeSelf = state;
            Engine.RefreshActive(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_transform;
            Component c = Engine.CreateComponent(componentType);
            if (c == null) return null;
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in m_components) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c; return null; }
        public Component GetComponent(string type) { foreach (Component c in m_components) if (c.GetType().Name == type || c.GetType().FullName == type) return c; return null; }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        public T[] GetComponents<T>() { List<T> l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (Component c in m_components) if (c is T t) results.Add(t); }
        public Component[] GetComponents(Type type) { List<Component> l = new List<Component>(); foreach (Component c in m_components) if (type.IsInstanceOfType(c)) l.Add(c); return l.ToArray(); }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject g in Walk(includeInactive)) { T t = g.GetComponent<T>(); if (t != null) return t; }
            return default(T);
        }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject g in Walk(includeInactive)) { Component t = g.GetComponent(type); if (t != null) return t; }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (GameObject g in Walk(includeInactive)) foreach (Component c in g.m_components) if (c is T t) results.Add(t);
        }
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> l = new List<Component>();
            foreach (GameObject g in Walk(includeInactive)) foreach (Component c in g.m_components) if (type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform p = m_transform; p != null; p = p.m_parent)
                if (includeInactive || p.gameObject.activeInHierarchy) { T t = p.gameObject.GetComponent<T>(); if (t != null) return t; }
            return default(T);
        }
        public Component GetComponentInParent(Type type)
        {
            for (Transform p = m_transform; p != null; p = p.m_parent)
                if (p.gameObject.activeInHierarchy) { Component t = p.gameObject.GetComponent(type); if (t != null) return t; }
            return null;
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> l = new List<T>();
            GetComponentsInParent(includeInactive, l);
            return l.ToArray();
        }
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            for (Transform p = m_transform; p != null; p = p.m_parent)
                if (includeInactive || p.gameObject.activeInHierarchy)
                    foreach (Component c in p.gameObject.m_components) if (c is T t) results.Add(t);
        }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            List<Component> l = new List<Component>();
            for (Transform p = m_transform; p != null; p = p.m_parent)
                if (includeInactive || p.gameObject.activeInHierarchy)
                    foreach (Component c in p.gameObject.m_components) if (type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }

        /// <summary>This object and its descendants depth first (inactive ones only when asked).</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            for (int i = 0; i < m_transform.m_children.Count; i++)
            {
                Transform c = m_transform.m_children[i];
                if (!includeInactive && !c.gameObject.m_activeSelf) continue;
                foreach (GameObject g in c.gameObject.Walk(includeInactive)) yield return g;
            }
        }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = Engine.SendToObject(this, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            for (Transform p = m_transform; p != null; p = p.m_parent) got |= Engine.SendToObject(p.gameObject, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool got = false;
            foreach (GameObject g in new List<GameObject>(Walk(false))) got |= Engine.SendToObject(g, methodName, parameter);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') >= 0)
            {
                string p = name.TrimStart('/');
                int i = p.IndexOf('/');
                string rootName = i < 0 ? p : p.Substring(0, i);
                foreach (GameObject r in Engine.Roots())
                {
                    if (r.name != rootName) continue;
                    Transform t = i < 0 ? r.transform : r.transform.Find(p.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject r in Engine.Roots())
                foreach (GameObject g in r.Walk(false)) if (g.name == name) return g;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject r in Engine.Roots()) foreach (GameObject g in r.Walk(false)) if (g.m_tag == tag) return g;
            return null;
        }
        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject r in Engine.Roots()) foreach (GameObject g in r.Walk(false)) if (g.m_tag == tag) l.Add(g);
            return l.ToArray();
        }

        // old component shortcuts
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();
        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
    }
}
