// Stand-in for Unity's prefab assets and Object.Instantiate: builds a prefab from its JSON file (DESIGN.md "Views and
// data": name, active, tag, layer, components with fields, children; refs by path inside the prefab, plain objects by
// {"fields": ...}, other prefab files by {"prefab": "Resources path"} as a field's value or as a child), set by
// reflection; copies an object tree with its components' serialized fields, references inside the tree pointing at
// the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

#pragma warning disable SYSLIB0050 // IsNotSerialized / IsSerializable: Unity's own serialization marks

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null) || original.m_destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_gameObject;
            if (src == null) { Object o = original.CloneAsset(); o.m_id = 0; o.GetInstanceID(); o.name = original.name + "(Clone)"; return o; }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.s_suspend++;
            try
            {
                List<KeyValuePair<Component, Component>> comps = new List<KeyValuePair<Component, Component>>();
                root = CopyTree(src, map, comps);
                foreach (KeyValuePair<Component, Component> kv in comps) CopyFields(kv.Key, kv.Value, map);
                root.m_name = src.name + "(Clone)";
                Transform t = root.m_transform, st = src.m_transform;
                if (pos.HasValue)
                {
                    t.SetParent(parent, false);
                    t.position = pos.Value;
                    t.rotation = rot ?? Quaternion.identity;
                }
                else if (parent != null && !worldStays)
                {
                    t.SetParent(parent, false);
                }
                else
                {
                    t.m_localPosition = st.position; t.m_localRotation = st.rotation; t.m_localScale = st.lossyScale;
                    if (parent != null) t.SetParent(parent, true);
                }
            }
            finally { Engine.s_suspend--; }
            Engine.RefreshActive(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> comps)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.tag = src.tag; dst.layer = src.layer; dst.isStatic = src.isStatic;
            dst.m_activeSelf = src.m_activeSelf;
            map[src] = dst;
            map[src.m_transform] = dst.m_transform;
            dst.m_transform.m_localPosition = src.m_transform.m_localPosition;
            dst.m_transform.m_localRotation = src.m_transform.m_localRotation;
            dst.m_transform.m_localScale = src.m_transform.m_localScale;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component n = Engine.CreateComponent(c.GetType());
                if (n == null) continue;
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                n.m_gameObject = dst;
                dst.m_components.Add(n);
                Engine.OnComponentAdded(n);
                map[c] = n;
                comps.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ct in src.m_transform.m_children)
            {
                GameObject child = CopyTree(ct.gameObject, map, comps);
                child.m_transform.m_parent = dst.m_transform;
                dst.m_transform.m_children.Add(child.m_transform);
            }
            return dst;
        }

        static bool IsEngineBase(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);

        static bool HasAttr(MemberInfo m, string name)
        {
            foreach (object a in m.GetCustomAttributes(false)) if (a.GetType().Name == name || a.GetType().Name == name + "Attribute") return true;
            return false;
        }

        /// <summary>Unity's rule: public or [SerializeField], not [NonSerialized], of a type Unity writes.</summary>
        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !HasAttr(f, "SerializeField")) return false;
            return IsSerializableType(f.FieldType, 0);
        }

        static bool IsSerializableType(Type t, int depth)
        {
            if (depth > 2) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t.IsAbstract && !t.IsArray) return false;
            // Two levels of nesting pass this check: for an int[][] the element int[] is tested at
            // depth 1 and its int at depth 2. The same goes for a List of arrays or an array of
            // Lists. Unity, by contrast, does not serialize containers nested inside containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
            return t.IsSerializable && !t.IsGenericType;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            bool engineType = src.GetType().Assembly == typeof(Object).Assembly;
            HashSet<string> set = src.m_setMembers;
            for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Inst))
                {
                    if (f.IsStatic || f.IsLiteral || f.IsInitOnly) continue;
                    // A field named in m_setMembers (the names PrefabLoader.ApplyFields records
                    // from the prefab JSON) is copied even when it is private and has no
                    // [SerializeField]. Unity's Instantiate carries over only serialized fields.
                    bool copy = engineType || IsSerializedField(f) || (set != null && set.Contains(f.Name));
                    if (!copy || typeof(Delegate).IsAssignableFrom(f.FieldType) && !engineType) continue;
                    try { f.SetValue(dst, CopyValue(f.GetValue(src), map, engineType)); }
                    catch (Exception e) { Debug.LogWarning("Instantiate: field " + t.Name + "." + f.Name + ": " + e.Message); }
                }
            // Properties named in m_setMembers are read from the source and written to the copy
            // through their get and set accessors. Unity's Instantiate copies serialized data and
            // does not call script property setters.
            if (set != null)
            {
                dst.m_setMembers = set;
                foreach (string n in set)
                {
                    PropertyInfo p = FindProperty(src.GetType(), n);
                    if (p == null || !p.CanRead || !p.CanWrite) continue;
                    try { p.SetValue(dst, CopyValue(p.GetValue(src), map, false)); }
                    catch (Exception e) { Debug.LogWarning("Instantiate: property " + n + ": " + (e.InnerException ?? e).Message); }
                }
            }
        }

        internal static PropertyInfo FindProperty(Type t, string name)
        {
            for (Type x = t; x != null; x = x.BaseType)
            {
                PropertyInfo p = x.GetProperty(name, Inst);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool shallowPlain)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Delegate) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, shallowPlain), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object x in (IList)v) n.Add(CopyValue(x, map, shallowPlain));
                return n;
            }
            if (t.IsValueType)
            {
                if (t.Assembly == typeof(Object).Assembly || t.IsPrimitive) return v;
                object boxed = RuntimeHelpers.GetUninitializedObject(t);
                CopyPlain(v, boxed, map, shallowPlain);
                return boxed;
            }
            if (shallowPlain || (t.Namespace != null && t.Namespace.StartsWith("System"))) return v;
            object c;
            try { c = Activator.CreateInstance(t, true); } catch (Exception) { c = RuntimeHelpers.GetUninitializedObject(t); }
            map[v] = c;
            CopyPlain(v, c, map, false);
            return c;
        }

        /// <summary>A plain object: every instance field but delegates and [NonSerialized] ones (caches are rebuilt by the copy).</summary>
        static void CopyPlain(object src, object dst, Dictionary<object, object> map, bool shallowPlain)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Inst))
                {
                    if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, shallowPlain));
                }
        }
    }

    /// <summary>Builds the objects of a NAME.prefab.json file as a prefab asset (no messages until copied).</summary>
    internal static class PrefabLoader
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (s_types.TryGetValue(name, out Type t)) return t;
            LoadReferenced();
            Type best = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] ts;
                try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = Array.FindAll(e.Types, x => x != null); }
                foreach (Type x in ts)
                {
                    if (x.FullName != name && x.Name != name) continue;
                    if (best == null || typeof(Component).IsAssignableFrom(x) && !typeof(Component).IsAssignableFrom(best) || x.FullName == name) best = x;
                }
            }
            s_types[name] = best;
            return best;
        }

        static bool s_loadedAll;
        /// <summary>Loads the assemblies the program references (its scripts may not be loaded yet when a prefab names them).</summary>
        static void LoadReferenced()
        {
            if (s_loadedAll) return;
            s_loadedAll = true;
            HashSet<string> seen = new HashSet<string>();
            Queue<Assembly> todo = new Queue<Assembly>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) { seen.Add(a.GetName().Name); todo.Enqueue(a); }
            while (todo.Count > 0)
                foreach (AssemblyName n in todo.Dequeue().GetReferencedAssemblies())
                {
                    if (!seen.Add(n.Name) || n.Name.StartsWith("System") || n.Name.StartsWith("Microsoft") || n.Name == "netstandard" || n.Name == "mscorlib") continue;
                    try { todo.Enqueue(Assembly.Load(n)); } catch (Exception) { }
                }
            // and the program's own folder (a reference the compiler dropped because no code names it)
            try
            {
                foreach (string f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                {
                    string n = Path.GetFileNameWithoutExtension(f);
                    if (seen.Contains(n) || n.StartsWith("System") || n.StartsWith("Microsoft")) continue;
                    try { Assembly.Load(AssemblyName.GetAssemblyName(f)); } catch (Exception) { }
                }
            }
            catch (Exception) { }
        }

        internal static GameObject Load(string file)
        {
            string text;
            try { text = File.ReadAllText(file); }
            catch (Exception e) { Debug.LogError("Prefab: cannot read " + file + ": " + e.Message); return null; }
            return Build(text, file);
        }

        /// <summary>Builds a prefab asset from JSON text.</summary>
        internal static GameObject Build(string json, string where)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }); }
            catch (Exception e) { Debug.LogError("Prefab: bad JSON in " + where + ": " + e.Message); return null; }
            using (doc)
            {
                Engine.s_buildingAsset++;
                try
                {
                    List<KeyValuePair<object, JsonElement>> pending = new List<KeyValuePair<object, JsonElement>>();
                    GameObject root = MakeObject(doc.RootElement, null, pending, where);
                    foreach (KeyValuePair<object, JsonElement> p in pending) ApplyFields(p.Key, p.Value, root, where);
                    return root;
                }
                finally { Engine.s_buildingAsset--; }
            }
        }

        static string Str(JsonElement e, string prop, string def)
            => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(prop, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : def;

        static GameObject MakeObject(JsonElement e, Transform parent, List<KeyValuePair<object, JsonElement>> pending, string where)
        {
            GameObject go = PrefabAsset(e, where);
            if (go != null)
            {
                // {"prefab": "Resources/path", "name": ..., "active": ...}: a copy of that prefab (a prefab instance in a scene)
                go = (GameObject)Cloner.Instantiate(go, null, false, null, null);
                go.m_name = Str(e, "name", go.name.Replace("(Clone)", ""));
                if (e.TryGetProperty("active", out JsonElement pa) && pa.ValueKind == JsonValueKind.False) go.m_activeSelf = false;
                if (parent != null) { go.m_transform.m_parent = parent; parent.m_children.Add(go.m_transform); }
                return go;
            }
            go = new GameObject(Str(e, "name", "GameObject"), true);
            if (e.TryGetProperty("active", out JsonElement act) && (act.ValueKind == JsonValueKind.False)) go.m_activeSelf = false;
            string tag = Str(e, "tag", null);
            if (tag != null) go.tag = tag;
            if (e.TryGetProperty("layer", out JsonElement layer))
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : Math.Max(0, LayerMask.NameToLayer(layer.GetString()));
            if (parent != null) { go.m_transform.m_parent = parent; parent.m_children.Add(go.m_transform); }
            if (e.TryGetProperty("components", out JsonElement comps) && comps.ValueKind == JsonValueKind.Array)
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string tn = Str(c, "type", null);
                    Type t = FindType(tn);
                    if (t == null || !typeof(Component).IsAssignableFrom(t))
                    {
                        Debug.LogWarning("Prefab " + where + ": unknown component type '" + tn + "' on " + go.name);
                        continue;
                    }
                    Component comp = t == typeof(Transform) ? go.m_transform : go.AddComponent(t);
                    if (comp == null) continue;
                    if (c.TryGetProperty("enabled", out JsonElement en) && en.ValueKind == JsonValueKind.False && comp is Behaviour b) b.m_enabled = false;
                    if (c.TryGetProperty("fields", out JsonElement fields) && fields.ValueKind == JsonValueKind.Object)
                        pending.Add(new KeyValuePair<object, JsonElement>(comp, fields.Clone()));
                }
            if (e.TryGetProperty("children", out JsonElement kids) && kids.ValueKind == JsonValueKind.Array)
                foreach (JsonElement k in kids.EnumerateArray()) MakeObject(k, go.m_transform, pending, where);
            return go;
        }

        static void ApplyFields(object target, JsonElement fields, GameObject root, string where)
        {
            Component comp = target as Component;
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                Type type = target.GetType();
                FieldInfo f = null;
                for (Type x = type; x != null && f == null; x = x.BaseType) f = x.GetField(p.Name, Inst);
                PropertyInfo prop = f == null ? Cloner.FindProperty(type, p.Name) : null;
                if (f == null && (prop == null || !prop.CanWrite))
                {
                    Debug.LogWarning("Prefab " + where + ": " + type.Name + " has no field '" + p.Name + "'");
                    continue;
                }
                Type mt = f != null ? f.FieldType : prop.PropertyType;
                try
                {
                    object v = Convert(p.Value, mt, root, where);
                    if (f != null) f.SetValue(target, v); else prop.SetValue(target, v);
                    if (comp != null) (comp.m_setMembers ?? (comp.m_setMembers = new HashSet<string>())).Add(p.Name);
                }
                catch (Exception ex)
                {
                    Debug.LogWarning("Prefab " + where + ": " + type.Name + "." + p.Name + ": " + (ex.InnerException ?? ex).Message);
                }
            }
        }

        static float F(JsonElement e) => e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : float.Parse(e.GetString(), CultureInfo.InvariantCulture);

        static float[] Floats(JsonElement e, params string[] names)
        {
            List<float> l = new List<float>();
            if (e.ValueKind == JsonValueKind.Array) foreach (JsonElement x in e.EnumerateArray()) l.Add(F(x));
            else if (e.ValueKind == JsonValueKind.Object)
                foreach (string n in names) l.Add(e.TryGetProperty(n, out JsonElement x) ? F(x) : (n == "a" || n == "w" ? 1f : 0f));
            return l.ToArray();
        }
        static float At(float[] a, int i, float def) => i < a.Length ? a[i] : def;

        internal static object Convert(JsonElement e, Type t, GameObject root, string where)
        {
            Type under = Nullable.GetUnderlyingType(t);
            if (under != null) { if (e.ValueKind == JsonValueKind.Null) return null; t = under; }
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("ref", out JsonElement r))
                return Ref(root, r.GetString() ?? "", Str(e, "type", null), t, where);
            GameObject pf = PrefabAsset(e, where);
            if (pf != null)
            {
                Type want = FindType(Str(e, "type", null)) ?? t;
                return want == typeof(GameObject) || want == typeof(Object) || want == typeof(object) ? pf : (object)pf.GetComponent(want);
            }
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.String ? bool.Parse(e.GetString()) : e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
            if (t.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.String) return Enum.Parse(t, e.GetString(), true);
                return Enum.ToObject(t, e.GetInt64());
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (t == typeof(char)) return e.GetString()[0];
                double d = e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), CultureInfo.InvariantCulture) : e.GetDouble();
                return System.Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
            }
            if (t == typeof(Vector2)) { float[] a = Floats(e, "x", "y"); return new Vector2(At(a, 0, 0), At(a, 1, 0)); }
            if (t == typeof(Vector3)) { float[] a = Floats(e, "x", "y", "z"); return new Vector3(At(a, 0, 0), At(a, 1, 0), At(a, 2, 0)); }
            if (t == typeof(Vector4)) { float[] a = Floats(e, "x", "y", "z", "w"); return new Vector4(At(a, 0, 0), At(a, 1, 0), At(a, 2, 0), At(a, 3, 0)); }
            if (t == typeof(Quaternion))
            {
                float[] a = Floats(e, "x", "y", "z", "w");
                return a.Length == 3 ? Quaternion.Euler(a[0], a[1], a[2]) : new Quaternion(At(a, 0, 0), At(a, 1, 0), At(a, 2, 0), At(a, 3, 1));
            }
            if (t == typeof(Color) || t == typeof(Color32))
            {
                Color c;
                if (e.ValueKind == JsonValueKind.String)
                {
                    string h = e.GetString().TrimStart('#');
                    uint u = uint.Parse(h, NumberStyles.HexNumber);
                    c = h.Length <= 6 ? new Color(((u >> 16) & 255) / 255f, ((u >> 8) & 255) / 255f, (u & 255) / 255f, 1f)
                                      : new Color(((u >> 24) & 255) / 255f, ((u >> 16) & 255) / 255f, ((u >> 8) & 255) / 255f, (u & 255) / 255f);
                }
                else { float[] a = Floats(e, "r", "g", "b", "a"); c = new Color(At(a, 0, 0), At(a, 1, 0), At(a, 2, 0), At(a, 3, 1)); }
                return t == typeof(Color) ? (object)c : (Color32)c;
            }
            if (t == typeof(Rect)) { float[] a = Floats(e, "x", "y", "width", "height"); return new Rect(At(a, 0, 0), At(a, 1, 0), At(a, 2, 0), At(a, 3, 0)); }
            if (t.IsArray && e.ValueKind == JsonValueKind.Array)
            {
                Type et = t.GetElementType();
                Array arr = Array.CreateInstance(et, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement x in e.EnumerateArray()) arr.SetValue(Convert(x, et, root, where), i++);
                return arr;
            }
            if (e.ValueKind == JsonValueKind.Array && t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(IList<>) || t.GetGenericTypeDefinition() == typeof(IEnumerable<>)))
            {
                Type et = t.GetGenericArguments()[0];
                IList l = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JsonElement x in e.EnumerateArray()) l.Add(Convert(x, et, root, where));
                return l;
            }
            if (t == typeof(object))
            {
                switch (e.ValueKind)
                {
                    case JsonValueKind.String: return e.GetString();
                    case JsonValueKind.True: return true;
                    case JsonValueKind.False: return false;
                    case JsonValueKind.Number: return e.TryGetInt32(out int iv) ? (object)iv : e.GetDouble();
                }
            }
            if (e.ValueKind == JsonValueKind.Object)
            {
                JsonElement fields = e.TryGetProperty("fields", out JsonElement fe) ? fe : e;
                Type pt = FindType(Str(e, "type", null)) ?? t;
                if (pt.IsAbstract || pt.IsInterface) throw new ArgumentException("cannot make " + pt.Name);
                object o;
                try { o = Activator.CreateInstance(pt, true); } catch (MissingMethodException) { o = RuntimeHelpers.GetUninitializedObject(pt); }
                ApplyFields(o, fields, root, where);
                return o;
            }
            throw new ArgumentException("cannot set " + t.Name + " from " + e.ValueKind);
        }

        /// <summary>{"prefab": "path"}: the prefab asset that Resources.Load(path) gives (another prefab file); null otherwise.</summary>
        static GameObject PrefabAsset(JsonElement e, string where)
        {
            if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty("prefab", out JsonElement p) || p.ValueKind != JsonValueKind.String) return null;
            GameObject go = Resources.Load(p.GetString(), typeof(GameObject)) as GameObject;
            if (go == null) Debug.LogWarning("Prefab " + where + ": no prefab at Resources/" + p.GetString());
            return go;
        }

        static object Ref(GameObject root, string path, string typeName, Type fieldType, string where)
        {
            Transform t = path.Length == 0 ? root.m_transform : root.m_transform.Find(path);
            if (t == null && path.StartsWith(root.name + "/")) t = root.m_transform.Find(path.Substring(root.name.Length + 1));
            if (t == null && path == root.name) t = root.m_transform;
            if (t == null) { Debug.LogWarning("Prefab " + where + ": no object at '" + path + "'"); return null; }
            Type want = typeName == "GameObject" ? typeof(GameObject) : FindType(typeName) ?? fieldType;
            if (want == typeof(GameObject)) return t.gameObject;
            if (want == typeof(Transform)) return t;
            if (want == typeof(Object) || want == typeof(object)) return typeName == null ? (object)t.gameObject : t;
            Component c = t.gameObject.GetComponent(want);
            if (c == null) Debug.LogWarning("Prefab " + where + ": no " + want.Name + " at '" + path + "'");
            return c;
        }
    }
}
