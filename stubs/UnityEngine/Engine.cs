// Stand-in for Unity's player loop (internal): object registry, messages by name (also non-public methods),
// Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy, coroutines, Invoke, end-of-frame Destroy, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static int s_buildingAsset;    // >0 while a prefab file is built: its objects are assets
        internal static int s_suspend;          // >0 while objects are copied: their messages wait
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static readonly object NextFrame = new object();
        static bool s_inEndOfFrame;

        sealed class Invocation { public MonoBehaviour mb; public string name; public float time; public float rate; public bool dead; }

        // ---------------- registry ----------------
        internal static void Register(GameObject go) { s_objects.Add(go); go.m_registered = true; }

        internal static List<GameObject> Roots()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject g in s_objects) if (!g.m_destroyed && g.m_transform.m_parent == null) l.Add(g);
            return l;
        }
        internal static int RootIndex(GameObject go) => Roots().IndexOf(go);

        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            List<Object> r = new List<Object>();
            foreach (GameObject g in s_objects.ToArray())
            {
                if (g.m_destroyed || (!includeInactive && !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) { r.Add(g); continue; }
                foreach (Component c in g.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) r.Add(c);
            }
            return r;
        }

        internal static Component CreateComponent(Type t)
        {
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add a component of type " + t + " (not a concrete component)");
                return null;
            }
            return (Component)Activator.CreateInstance(t, true);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c.m_gameObject.m_isAsset) return;
            if (c is MonoBehaviour mb)
            {
                s_behaviours.Add(mb);
                RefreshBehaviour(mb);
            }
        }

        // ---------------- active state and lifecycle ----------------
        internal static void RefreshActive(GameObject go)
        {
            if (go == null || go.m_isAsset || s_suspend > 0) return;
            foreach (GameObject g in go.Walk(true))
                foreach (Component c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb) RefreshBehaviour(mb);
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_destroyed) return;
            GameObject go = mb.m_gameObject;
            if (go == null || go.m_isAsset || s_suspend > 0) return;
            bool active = go.activeInHierarchy;
            if (active && !mb.m_awoken)
            {
                mb.m_awoken = true;
                Message(mb, "Awake");
                if (mb.m_destroyed) return;
                active = go.activeInHierarchy;
            }
            bool on = active && mb.m_enabled && !mb.m_destroyed;
            if (on && !mb.m_on) { mb.m_on = true; Message(mb, "OnEnable"); }
            else if (!on && mb.m_on) { mb.m_on = false; Message(mb, "OnDisable"); }
            if (!active) StopCoroutines(mb, c => true);
        }

        // ---------------- messages ----------------
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static MethodInfo[] Methods(Type t, string name)
        {
            if (!s_methods.TryGetValue(t, out Dictionary<string, MethodInfo[]> byName))
                s_methods[t] = byName = new Dictionary<string, MethodInfo[]>();
            if (byName.TryGetValue(name, out MethodInfo[] ms)) return ms;
            List<MethodInfo> l = new List<MethodInfo>();
            for (Type x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(object); x = x.BaseType)
                foreach (MethodInfo m in x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !l.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
                        l.Add(m);
            return byName[name] = l.ToArray();
        }

        /// <summary>Calls a method by name as SendMessage does: one taking the value when given, else one taking none.</summary>
        internal static object CallByName(Component c, string name, object value, bool hasValue, out bool found)
        {
            found = false;
            MethodInfo[] ms = Methods(c.GetType(), name);
            if (ms.Length == 0) return null;
            MethodInfo pick = null;
            foreach (MethodInfo m in ms) if (m.GetParameters().Length == (hasValue ? 1 : 0)) { pick = m; break; }
            if (pick == null) pick = ms[0];
            found = true;
            object[] args = null;
            ParameterInfo[] ps = pick.GetParameters();
            if (ps.Length == 1)
            {
                object v = value;
                if (v == null && ps[0].ParameterType.IsValueType) v = Activator.CreateInstance(ps[0].ParameterType);
                args = new[] { v };
            }
            try { return pick.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static void Message(MonoBehaviour mb, string name)
        {
            // engine messages go to a method without parameters only (an Update(float) is not Unity's Update)
            if (!Array.Exists(Methods(mb.GetType(), name), m => m.GetParameters().Length == 0)) return;
            object r = CallByName(mb, name, null, false, out bool _);
            if (r is IEnumerator e && !mb.m_destroyed) StartCoroutine(mb, e, null);
        }
        internal static void Message(MonoBehaviour mb, string name, object arg)
        {
            if (Methods(mb.GetType(), name).Length == 0) return;
            CallByName(mb, name, arg, true, out bool _);
        }

        internal static bool SendToObject(GameObject go, string name, object value)
        {
            if (go == null || go.m_destroyed || !go.activeInHierarchy) return false;
            bool got = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed || !(c is MonoBehaviour)) continue;
                object r = CallByName(c, name, value, value != null, out bool found);
                got |= found;
                if (r is IEnumerator e) StartCoroutine((MonoBehaviour)c, e, null);
            }
            return got;
        }

        internal static void SendToAll(string name, object arg, bool hasArg)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_awoken)
                {
                    if (hasArg) Message(mb, name, arg); else Message(mb, name);
                }
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy || owner.m_destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_coroutines) if (ReferenceEquals(c.m_owner, owner) && !c.m_done && which(c)) c.m_done = true;
        }

        static void Step(Coroutine c)
        {
            if (c.m_running) return;
            c.m_running = true;
            try
            {
                while (!c.m_done)
                {
                    if (c.m_stack.Count == 0) { c.m_done = true; ResumeWaiters(c); break; }
                    IEnumerator top = c.m_stack.Peek();
                    bool moved;
                    try { moved = top.MoveNext(); }
                    catch (Exception e) { Debug.LogException(e); c.m_done = true; break; }
                    if (c.m_done) break;
                    if (!moved) { c.m_stack.Pop(); continue; }
                    object cur = top.Current;
                    if (cur is IEnumerator nested) { c.m_stack.Push(nested); continue; }
                    c.m_wait = cur ?? NextFrame;
                    c.m_frame = Time.frameCount;
                    if (cur is WaitForSeconds w) c.m_until = Time.time + w.m_Seconds;
                    else if (cur is WaitForEndOfFrame) c.m_until = s_inEndOfFrame ? 1f : 0f;
                    break;
                }
            }
            finally { c.m_running = false; }
        }

        /// <summary>A coroutine that yielded this one goes on in the same frame, as in Unity.</summary>
        static void ResumeWaiters(Coroutine done)
        {
            foreach (Coroutine w in s_coroutines.ToArray())
                if (!w.m_done && ReferenceEquals(w.m_wait, done) && !w.m_running && w.m_owner != null && !w.m_owner.m_destroyed) Step(w);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.m_wait;
            if (w is WaitForEndOfFrame)
                return endOfFrame && (Time.frameCount > c.m_frame || c.m_until == 0f);
            if (endOfFrame) return false;
            if (w is Coroutine other) return other.m_done;
            if (w is AsyncOperation op) return op.isDone && Time.frameCount > c.m_frame;
            if (w is WWW www) return www.isDone;
            if (Time.frameCount <= c.m_frame) return false;
            if (w is WaitForSeconds) return Time.time >= c.m_until - 1e-5f;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            s_inEndOfFrame = endOfFrame;
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done) continue;
                if (c.m_owner == null || c.m_owner.m_destroyed) { c.m_done = true; continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
            s_coroutines.RemoveAll(c => c.m_done);
            s_inEndOfFrame = false;
        }

        // ---------------- invoke ----------------
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
            => s_invokes.Add(new Invocation { mb = mb, name = name, time = Time.time + time, rate = rate });
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            foreach (Invocation i in s_invokes) if (ReferenceEquals(i.mb, mb) && (name == null || i.name == name)) i.dead = true;
        }
        internal static bool IsInvoking(MonoBehaviour mb, string name)
            => s_invokes.Exists(i => !i.dead && ReferenceEquals(i.mb, mb) && (name == null || i.name == name));

        static void RunInvokes()
        {
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (i.dead) continue;
                if (i.mb == null || i.mb.m_destroyed) { i.dead = true; continue; }
                if (Time.time + 1e-5f < i.time) continue;
                if (i.rate > 0f) i.time += i.rate; else i.dead = true;
                object r = CallByName(i.mb, i.name, null, false, out bool found);
                if (!found) { Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called."); i.dead = true; }
                else if (r is IEnumerator e && i.mb.m_gameObject.activeInHierarchy) StartCoroutine(i.mb, e, null);
            }
            s_invokes.RemoveAll(i => i.dead);
        }

        // ---------------- destroy ----------------
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        /// <summary>A behaviour (or an object above it) that Destroy was called on, due this frame: Unity gives it no Start.</summary>
        static bool DestroyedThisFrame(MonoBehaviour mb)
        {
            foreach (KeyValuePair<Object, float> d in s_destroys)
                if (d.Value <= Time.time + 1e-5f && (d.Key == mb || (d.Key is GameObject g && mb.gameObject.m_transform.IsChildOf(g.m_transform))))
                    return true;
            return false;
        }

        static void RunDestroys()
        {
            if (s_destroys.Count == 0) return;
            List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
            for (int i = 0; i < s_destroys.Count; i++)
                if (s_destroys[i].Value <= Time.time + 1e-5f) { due.Add(s_destroys[i]); s_destroys.RemoveAt(i); i--; }
            foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>(go.Walk(true));
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_on && !mb.m_destroyed) { mb.m_on = false; Message(mb, "OnDisable"); }
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Message(mb, "OnDestroy");
                go.m_transform.m_parent?.m_children.Remove(go.m_transform);
                go.m_transform.m_parent = null;
                foreach (GameObject g in tree)
                {
                    g.m_destroyed = true;
                    foreach (Component c in g.m_components) Kill(c);
                    s_objects.Remove(g);
                }
                return;
            }
            if (obj is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                if (comp is MonoBehaviour mb)
                {
                    if (mb.m_on) { mb.m_on = false; Message(mb, "OnDisable"); }
                    if (mb.m_awoken && !mb.m_destroyed) Message(mb, "OnDestroy");
                }
                comp.m_gameObject?.m_components.Remove(comp);
                Kill(comp);
                return;
            }
            if (obj is AssetBundle ab) ab.Unload(false);
            obj.m_destroyed = true;
        }

        static void Kill(Component c)
        {
            c.m_destroyed = true;
            if (c is MonoBehaviour mb)
            {
                s_behaviours.Remove(mb);
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
            }
        }

        // ---------------- scenes ----------------
        sealed class SceneLoad { public string name; public int index; public SceneManagement.LoadSceneMode mode; public AsyncOperation op; }
        static readonly List<SceneLoad> s_loads = new List<SceneLoad>();

        internal static AsyncOperation QueueSceneLoad(string name, int index, SceneManagement.LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_loads.Add(new SceneLoad { name = name, index = index, mode = mode, op = op });
            return op;
        }

        /// <summary>The scene's own objects: the children of Assets/Scenes/NAME.prefab.json's root, when the scene has that file.</summary>
        static void LoadSceneObjects(string name)
        {
            string f = System.IO.Path.Combine(Application.dataPath, "Scenes", name + ".prefab.json");
            if (name == null || !System.IO.File.Exists(f)) return;
            using (System.Text.Json.JsonDocument d = System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(f)))
                foreach (System.Text.Json.JsonElement root in d.RootElement.GetProperty("children").EnumerateArray())
                    EngineHost.LoadPrefabJson(root.GetRawText());
        }

        static void RunSceneLoads()
        {
            while (s_loads.Count > 0)
            {
                SceneLoad l = s_loads[0];
                // An async load finishes in full at the next frame once activation is allowed;
                // Unity spreads loading over several frames with progress rising gradually, while
                // here progress only jumps to 0.9 while activation is held back.
                if (!l.op.allowSceneActivation) { l.op.m_progress = 0.9f; return; }
                s_loads.RemoveAt(0);
                SceneManagement.Scene old = SceneManagement.SceneManager.GetActiveScene();
                if (l.mode == SceneManagement.LoadSceneMode.Single)
                    foreach (GameObject r in Roots()) if (!r.m_dontDestroy) DestroyNow(r);
                SceneManagement.Scene s = SceneManagement.SceneManager.SetLoaded(l.name, l.index, l.mode);
                LoadSceneObjects(l.name);
                if (l.mode == SceneManagement.LoadSceneMode.Single) AI.NavMesh.LoadFor(l.name);
                Time.s_levelLoadTime = Time.time;
                l.op.Finish();
                SceneManagement.SceneManager.RaiseLoaded(old, s, l.mode);
            }
        }

        // ---------------- frame ----------------
        internal static bool s_quitting;

        internal static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            RunSceneLoads();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_on && !mb.m_started && !mb.m_destroyed && !DestroyedThisFrame(mb)) { mb.m_started = true; Message(mb, "Start"); }
            // FixedUpdate runs exactly once per frame, whatever fixedDeltaTime is, where Unity
            // calls it zero or more times per frame to keep pace with fixedDeltaTime.
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_on && mb.m_started && !mb.m_destroyed) Message(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_on && mb.m_started && !mb.m_destroyed) Message(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_on && mb.m_started && !mb.m_destroyed) Message(mb, "LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        internal static void Quit()
        {
            if (s_quitting) return;
            s_quitting = true;
            SendToAll("OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }
    }
}
