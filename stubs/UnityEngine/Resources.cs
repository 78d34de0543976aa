// Stand-in for Unity's Resources, TextAsset, AssetBundle, AssetBundleManifest and their requests.
// Resources.Load(path) reads Assets/Resources/path.*; an asset bundle is a folder of its assets (under
// Assets/StreamingAssets/, named as the bundle file). A prefab is NAME.prefab.json (see Prefab.cs); any other file
// is a TextAsset; art, sound, fonts and animations are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        string m_text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text ?? ""; m_bytes = Encoding.UTF8.GetBytes(m_text); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }
        public string text
        {
            get
            {
                if (m_text == null)
                {
                    int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                    m_text = Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
                }
                return m_text;
            }
        }
        public byte[] bytes => m_bytes;
        public override string ToString() => text;
    }

    /// <summary>Finds and makes assets from files: shared by Resources and AssetBundle.</summary>
    internal static class AssetFiles
    {
        internal const string PrefabSuffix = ".prefab.json";
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static bool IsPlaceholderType(Type t) =>
            t != null && t != typeof(Object) && t != typeof(GameObject) && t != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(t)
            && (typeof(Texture).IsAssignableFrom(t) || t == typeof(Sprite) || t == typeof(AudioClip) || t == typeof(Material)
                || t == typeof(Font) || t == typeof(Shader) || t == typeof(AnimationClip) || t == typeof(Mesh)
                || typeof(RuntimeAnimatorController).IsAssignableFrom(t) || t == typeof(PhysicMaterial));

        /// <summary>The file for an asset name inside a folder: exact relative path, with a known suffix, or by base name anywhere below.</summary>
        internal static string Find(string dir, string name, Type type)
        {
            if (string.IsNullOrEmpty(dir) || name == null || !Directory.Exists(dir)) return null;
            string rel = name.Replace('\\', '/').TrimStart('/');
            bool wantPrefab = type == typeof(GameObject) || (type != null && typeof(Component).IsAssignableFrom(type));
            string p = Path.Combine(dir, rel);
            if (!wantPrefab && File.Exists(p)) return p;
            if (File.Exists(p + PrefabSuffix)) return p + PrefabSuffix;
            if (rel.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) && File.Exists(p + ".json")) return p + ".json";
            if (wantPrefab) { string f = Search(dir, rel, true); return f; }
            string d = Path.GetDirectoryName(p);
            string b = Path.GetFileName(p);
            if (Directory.Exists(d))
                foreach (string f in Directory.GetFiles(d))
                {
                    string fn = Path.GetFileName(f);
                    if (string.Equals(Path.GetFileNameWithoutExtension(fn), b, StringComparison.OrdinalIgnoreCase)) return f;
                }
            return Search(dir, rel, false);
        }

        static string Search(string dir, string rel, bool prefabOnly)
        {
            string b = Path.GetFileName(rel);
            if (b.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)) b = b.Substring(0, b.Length - 7);
            string bNoExt = Path.GetFileNameWithoutExtension(b);
            string hit = null;
            foreach (string f in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories))
            {
                string fn = Path.GetFileName(f);
                if (fn.EndsWith(PrefabSuffix, StringComparison.OrdinalIgnoreCase))
                {
                    string n = fn.Substring(0, fn.Length - PrefabSuffix.Length);
                    if (string.Equals(n, b, StringComparison.OrdinalIgnoreCase) || string.Equals(n, bNoExt, StringComparison.OrdinalIgnoreCase)) return f;
                }
                else if (!prefabOnly && hit == null && (string.Equals(fn, b, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(fn), b, StringComparison.OrdinalIgnoreCase))) hit = f;
            }
            return hit;
        }

        /// <summary>Loads the asset in a file (cached: the same file gives the same asset).</summary>
        internal static Object Load(string file, Type type)
        {
            if (file == null) return null;
            string key = Path.GetFullPath(file) + "|" + (type == null || type == typeof(Object) ? "" : type.FullName);
            if (s_cache.TryGetValue(key, out Object o) && !o.m_destroyed) return o;
            o = Make(file, type);
            if (o != null) s_cache[key] = o;
            return o;
        }

        static Object Make(string file, Type type)
        {
            string fn = Path.GetFileName(file);
            if (fn.EndsWith(PrefabSuffix, StringComparison.OrdinalIgnoreCase))
            {
                GameObject go = PrefabLoader.Load(file);
                if (go == null) return null;
                if (type != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return go;
            }
            string name = Path.GetFileNameWithoutExtension(fn);
            if (IsPlaceholderType(type)) return Placeholder(type, name);
            if (type == typeof(AssetBundleManifest)) return AssetBundleManifest.FromFile(file);
            if (type == null || type == typeof(Object) || type == typeof(TextAsset))
            {
                string ext = Path.GetExtension(fn).ToLowerInvariant();
                if (type == null || type == typeof(Object))
                {
                    if (ext == ".png" || ext == ".jpg" || ext == ".tga") return Placeholder(typeof(Texture2D), name);
                    if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") return Placeholder(typeof(AudioClip), name);
                    if (ext == ".mat") return Placeholder(typeof(Material), name);
                }
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            return null;
        }

        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f)).Named(name);
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(Shader)) return Shader.Find(name);
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 1, 1, 44100, false);
            if (type == typeof(RuntimeAnimatorController)) return new RuntimeAnimatorController { name = name };
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
    }

    public static class Resources
    {
        internal static string s_root = Path.Combine(Path.GetFullPath("Assets"), "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            // A placeholder type with no file behind it gives a blank placeholder here, while
            // Unity returns null.
            if (AssetFiles.IsPlaceholderType(systemTypeInstance))
            {
                string f = AssetFiles.Find(s_root, path, systemTypeInstance);
                return f != null ? AssetFiles.Load(f, systemTypeInstance) : AssetFiles.Placeholder(systemTypeInstance, Path.GetFileName(path));
            }
            string file = FindDirect(path, systemTypeInstance);
            if (file == null)
            {
                // This stub logs a warning for a missing asset; Unity's Resources.Load just
                // returns null.
                Debug.LogWarning("Resources.Load: no asset at " + Path.Combine(s_root, path) + " (" + (systemTypeInstance?.Name ?? "Object") + ")");
                return null;
            }
            Object o = AssetFiles.Load(file, systemTypeInstance);
            return o != null && systemTypeInstance != null && !systemTypeInstance.IsInstanceOfType(o) ? null : o;
        }

        static string FindDirect(string path, Type type)
        {
            string p = Path.Combine(s_root, path.Replace('\\', '/').TrimStart('/'));
            bool prefabOk = type == null || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (prefabOk && File.Exists(p + AssetFiles.PrefabSuffix)) return p + AssetFiles.PrefabSuffix;
            if (type == typeof(GameObject) || (type != null && typeof(Component).IsAssignableFrom(type))) return null;
            string d = Path.GetDirectoryName(p), b = Path.GetFileName(p);
            if (!Directory.Exists(d)) return null;
            foreach (string f in Directory.GetFiles(d))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), b, StringComparison.Ordinal) && !f.EndsWith(AssetFiles.PrefabSuffix)) return f;
            return null;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> l = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T))) if (o is T t) l.Add(t);
            return l.ToArray();
        }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string d = Path.Combine(s_root, path ?? "");
            List<Object> l = new List<Object>();
            if (!Directory.Exists(d)) return l.ToArray();
            foreach (string f in Directory.GetFiles(d))
            {
                Object o = AssetFiles.Load(f, systemTypeInstance == typeof(Object) ? null : systemTypeInstance);
                if (o != null && (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(o))) l.Add(o);
            }
            return l.ToArray();
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load runs synchronously and the request is already finished when returned,
            // unlike Unity, which loads in the background and completes later.
            ResourceRequest r = new ResourceRequest { m_asset = Load(path, type) };
            r.Finish();
            return r;
        }
        /// <summary>
        /// This stub reads from Assets/Resources like Load, not from Unity's built-in resources.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object => Load<T>(path);
        /// <summary>
        /// An empty body: nothing is unloaded, while Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// Returns an already finished operation without unloading anything, unlike Unity, which
        /// unloads assets no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Finish(); return op; }
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.FindObjectsOfTypeAll(type);
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            Object[] a = Object.FindObjectsOfTypeAll(typeof(T));
            T[] r = new T[a.Length];
            for (int i = 0; i < a.Length; i++) r[i] = (T)a[i];
            return r;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_asset;
        internal Object[] m_all;
        public Object asset => m_asset;
        public Object[] allAssets => m_all ?? (m_asset != null ? new[] { m_asset } : new Object[0]);
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_bundle;
        public AssetBundle assetBundle => m_bundle;
    }

    /// <summary>An asset bundle: a folder whose files are its assets.</summary>
    public class AssetBundle : Object
    {
        internal string m_dir;
        static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();

        /// <summary>The bundle for a file path or URL: the folder of that name, also tried without its extension.</summary>
        internal static AssetBundle Open(string path)
        {
            if (path == null) return null;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(path.Substring(7));
            if (path.StartsWith("jar:", StringComparison.OrdinalIgnoreCase)) return null;
            string dir = null;
            if (Directory.Exists(path)) dir = path;
            else
            {
                string noExt = Path.Combine(Path.GetDirectoryName(path) ?? "", Path.GetFileNameWithoutExtension(path));
                if (Directory.Exists(noExt)) dir = noExt;
            }
            if (dir == null) return null;
            dir = Path.GetFullPath(dir);
            foreach (AssetBundle b in s_loaded) if (b.m_dir == dir && !b.m_destroyed) return b;
            AssetBundle ab = new AssetBundle { m_dir = dir, name = Path.GetFileName(path) };
            s_loaded.Add(ab);
            return ab;
        }

        public bool isStreamedSceneAssetBundle => false;
        public Object mainAsset => null;

        public static AssetBundle LoadFromFile(string path) => Open(path);
        /// <summary>
        /// The crc argument is ignored here; Unity checks the bundle against it.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc) => Open(path);
        /// <summary>
        /// The crc and offset arguments are ignored; Unity checks the CRC and reads the bundle
        /// starting at the offset.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) => Open(path);
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => Request(Open(path));
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) => Request(Open(path));
        /// <summary>
        /// Always null in this stub, unlike Unity, which loads a bundle from the bytes.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) => null;
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) => null;
        /// <summary>
        /// The request always finishes at once with no bundle.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => Request(null);
        public static AssetBundle CreateFromFile(string path) => Open(path);
        static AssetBundleCreateRequest Request(AssetBundle b) { AssetBundleCreateRequest r = new AssetBundleCreateRequest { m_bundle = b }; r.Finish(); return r; }
        public static AssetBundle[] GetAllLoadedAssetBundles() => s_loaded.FindAll(b => !b.m_destroyed).ToArray();
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (AssetBundle b in s_loaded.ToArray()) b.Unload(unloadAllObjects); }

        public bool Contains(string name) => AssetFiles.Find(m_dir, name, null) != null;
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            if (m_destroyed) return null;
            if (type == typeof(AssetBundleManifest))
            {
                string mf = AssetFiles.Find(m_dir, name, type);
                return mf != null ? AssetFiles.Load(mf, type) : AssetBundleManifest.FromFolder(Path.GetDirectoryName(m_dir));
            }
            string file = AssetFiles.Find(m_dir, name, type);
            if (file == null)
            {
                // A placeholder type with no matching file gives a blank placeholder, where
                // Unity's LoadAsset returns null.
                if (AssetFiles.IsPlaceholderType(type)) return AssetFiles.Placeholder(type, Path.GetFileNameWithoutExtension(name));
                Debug.LogWarning("AssetBundle " + this.name + ": no asset " + name);
                return null;
            }
            Object o = AssetFiles.Load(file, type == typeof(Object) ? null : type);
            return o != null && type != null && !type.IsInstanceOfType(o) ? null : o;
        }
        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest { m_asset = LoadAsset(name, type) };
            r.Finish();
            return r;
        }
        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> l = new List<T>();
            foreach (Object o in LoadAllAssets(typeof(T))) if (o is T t) l.Add(t);
            return l.ToArray();
        }
        public Object[] LoadAllAssets(Type type)
        {
            List<Object> l = new List<Object>();
            foreach (string n in GetAllAssetNames()) { Object o = LoadAsset(n, type); if (o != null) l.Add(o); }
            return l.ToArray();
        }
        public AssetBundleRequest LoadAllAssetsAsync() { AssetBundleRequest r = new AssetBundleRequest { m_all = LoadAllAssets() }; r.Finish(); return r; }
        /// <summary>
        /// Only the main asset is returned; Unity also returns its sub-assets, such as the sprites
        /// in a texture.
        /// </summary>
        public Object[] LoadAssetWithSubAssets(string name) { Object o = LoadAsset(name); return o != null ? new[] { o } : new Object[0]; }
        public Object[] LoadAssetWithSubAssets(string name, Type type) { Object o = LoadAsset(name, type); return o != null ? new[] { o } : new Object[0]; }

        /// <summary>Relative file paths of the folder's files (a prefab without its ".json").</summary>
        public string[] GetAllAssetNames()
        {
            List<string> l = new List<string>();
            if (m_destroyed || !Directory.Exists(m_dir)) return l.ToArray();
            foreach (string f in Directory.GetFiles(m_dir, "*", SearchOption.AllDirectories))
            {
                string r = Path.GetRelativePath(m_dir, f).Replace('\\', '/');
                // These names keep their case and are relative to the bundle folder, while Unity
                // gives lowercase asset paths.
                if (r.EndsWith(AssetFiles.PrefabSuffix, StringComparison.OrdinalIgnoreCase)) r = r.Substring(0, r.Length - 5);
                l.Add(r);
            }
            l.Sort(StringComparer.Ordinal);
            return l.ToArray();
        }
        /// <summary>
        /// Always empty, so scene bundles are not supported here.
        /// </summary>
        public string[] GetAllScenePaths() => new string[0];
        /// <summary>
        /// The unloadAllLoadedObjects argument is ignored: assets already loaded stay alive, while
        /// Unity destroys them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; s_loaded.Remove(this); }
    }

    /// <summary>
    /// The bundle list: AssetBundleManifest.json in the bundle folder ({"bundles": {"name": ["dependency", ...]}})
    /// or, without it, every folder beside the manifest bundle, with no dependencies.
    /// </summary>
    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> m_bundles = new Dictionary<string, string[]>();

        internal static AssetBundleManifest FromFile(string file)
        {
            AssetBundleManifest m = new AssetBundleManifest { name = "AssetBundleManifest" };
            try
            {
                using (System.Text.Json.JsonDocument d = System.Text.Json.JsonDocument.Parse(File.ReadAllText(file)))
                    if (d.RootElement.TryGetProperty("bundles", out System.Text.Json.JsonElement b))
                        foreach (System.Text.Json.JsonProperty p in b.EnumerateObject())
                        {
                            List<string> deps = new List<string>();
                            if (p.Value.ValueKind == System.Text.Json.JsonValueKind.Array)
                                foreach (System.Text.Json.JsonElement e in p.Value.EnumerateArray()) deps.Add(e.GetString());
                            m.m_bundles[p.Name] = deps.ToArray();
                        }
            }
            catch (Exception e) { Debug.LogWarning("AssetBundleManifest: cannot read " + file + ": " + e.Message); }
            return m;
        }

        internal static AssetBundleManifest FromFolder(string dir)
        {
            AssetBundleManifest m = new AssetBundleManifest { name = "AssetBundleManifest" };
            if (dir != null && Directory.Exists(dir))
                foreach (string d in Directory.GetDirectories(dir)) m.m_bundles[Path.GetFileName(d)] = new string[0];
            return m;
        }

        public string[] GetAllAssetBundles() { List<string> l = new List<string>(m_bundles.Keys); l.Sort(StringComparer.Ordinal); return l.ToArray(); }
        /// <summary>
        /// Always empty in this stub: variants are not supported.
        /// </summary>
        public string[] GetAllAssetBundlesWithVariant() => new string[0];
        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> l = new List<string>();
            Stack<string> todo = new Stack<string>(GetDirectDependencies(assetBundleName));
            while (todo.Count > 0) { string s = todo.Pop(); if (l.Contains(s)) continue; l.Add(s); foreach (string x in GetDirectDependencies(s)) todo.Push(x); }
            return l.ToArray();
        }
        public string[] GetDirectDependencies(string assetBundleName) => assetBundleName != null && m_bundles.TryGetValue(assetBundleName, out string[] d) ? d : new string[0];
        /// <summary>
        /// The hash is made only from the name's length, so it does not reflect the bundle's
        /// contents as Unity's hash does.
        /// </summary>
        public Hash128 GetAssetBundleHash(string assetBundleName) => new Hash128(0, 0, 0, (uint)(assetBundleName ?? "").Length);
    }
}
