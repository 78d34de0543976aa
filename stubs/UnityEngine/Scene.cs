// Stand-in for UnityEngine.SceneManagement: a load by name destroys what DontDestroyOnLoad did not keep (on the next
// frame), builds the scene's own objects from Assets/Scenes/NAME.prefab.json where that file exists, and raises sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene
    {
        internal int m_handle;
        internal string m_name;
        internal int m_index;
        public string name => m_name;
        public string path => m_name == null ? null : "Assets/Scenes/" + m_name + ".unity";
        public int buildIndex => m_index;
        public bool isLoaded => m_handle != 0 && SceneManager.IsLoaded(m_handle);
        public bool IsValid() => m_handle != 0;
        public int rootCount => isLoaded ? GetRootGameObjects().Length : 0;
        public int handle => m_handle;
        /// <summary>
        /// Only the active scene returns root objects here, and it returns every root the engine
        /// holds; any other loaded scene gives an empty array. This differs from Unity, where each
        /// loaded scene returns its own root objects.
        /// </summary>
        public GameObject[] GetRootGameObjects() => SceneManager.GetActiveScene().m_handle == m_handle ? Engine.Roots().ToArray() : new GameObject[0];
        public static bool operator ==(Scene a, Scene b) => a.m_handle == b.m_handle;
        public static bool operator !=(Scene a, Scene b) => a.m_handle != b.m_handle;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => m_handle;
    }

    public static class SceneManager
    {
        static readonly List<Scene> s_loaded = new List<Scene> { new Scene { m_handle = 1, m_name = "Start", m_index = 0 } };
        static readonly List<string> s_names = new List<string> { "Start" };
        static Scene s_active = s_loaded[0];
        static int s_nextHandle = 2;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => s_loaded.Count;
        public static int sceneCountInBuildSettings => s_names.Count;

        internal static bool IsLoaded(int handle) => s_loaded.Exists(s => s.m_handle == handle);
        /// <summary>The first scene's name (the start sets it).</summary>
        internal static void SetFirst(string name) { s_names[0] = name; Scene s = s_loaded[0]; s.m_name = name; s_loaded[0] = s; s_active = s; }

        static int IndexOf(string name)
        {
            int i = s_names.IndexOf(name);
            // A name that is not yet listed is appended and then loaded, so
            // sceneCountInBuildSettings grows. Unity instead refuses to load a scene that is not
            // in the build settings.
            if (i < 0) { s_names.Add(name); i = s_names.Count - 1; }
            return i;
        }
        static string NameOf(int index) => index >= 0 && index < s_names.Count ? s_names[index] : "Scene" + index;

        public static Scene GetActiveScene() => s_active;
        public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; Scene old = s_active; s_active = scene; activeSceneChanged?.Invoke(old, scene); return true; }
        public static Scene GetSceneAt(int index) => s_loaded[index];
        public static Scene GetSceneByName(string name) => s_loaded.Find(s => s.m_name == name);
        public static Scene GetSceneByBuildIndex(int buildIndex) => s_loaded.Find(s => s.m_index == buildIndex);
        public static Scene CreateScene(string sceneName) { Scene s = new Scene { m_handle = s_nextHandle++, m_name = sceneName, m_index = -1 }; s_loaded.Add(s); return s; }
        /// <summary>
        /// The body is empty, so the object stays where it is. Unity moves the root object into the
        /// given scene.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.QueueSceneLoad(sceneName, IndexOf(sceneName), mode);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Engine.QueueSceneLoad(NameOf(sceneBuildIndex), sceneBuildIndex, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.QueueSceneLoad(sceneName, IndexOf(sceneName), mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Engine.QueueSceneLoad(NameOf(sceneBuildIndex), sceneBuildIndex, mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Unload(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => Unload(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Unload(scene);
        public static bool UnloadScene(string sceneName) { Unload(GetSceneByName(sceneName)); return true; }

        static AsyncOperation Unload(Scene s)
        {
            AsyncOperation op = new AsyncOperation();
            // The scene is removed at once, and the operation returned is already finished. In
            // Unity the unloading completes over later frames.
            if (s.IsValid() && s_loaded.Count > 1)
            {
                s_loaded.RemoveAll(x => x.m_handle == s.m_handle);
                if (s_active.m_handle == s.m_handle) s_active = s_loaded[0];
                sceneUnloaded?.Invoke(s);
            }
            op.Finish();
            return op;
        }

        internal static Scene SetLoaded(string name, int index, LoadSceneMode mode)
        {
            Scene s = new Scene { m_handle = s_nextHandle++, m_name = name, m_index = index };
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene old in s_loaded) sceneUnloaded?.Invoke(old);
                s_loaded.Clear();
                s_loaded.Add(s);
                s_active = s;
            }
            else s_loaded.Add(s);
            return s;
        }
        internal static void RaiseLoaded(Scene old, Scene s, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, s);
            sceneLoaded?.Invoke(s, mode);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_calls.Add(call);
        public void RemoveListener(UnityAction call) => m_calls.Remove(call);
        public void RemoveAllListeners() => m_calls.Clear();
        public void Invoke() { foreach (UnityAction a in m_calls.ToArray()) a(); }
    }
    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => m_calls.Remove(call);
        public void RemoveAllListeners() => m_calls.Clear();
        public void Invoke(T0 a0) { foreach (UnityAction<T0> a in m_calls.ToArray()) a(a0); }
    }
}
