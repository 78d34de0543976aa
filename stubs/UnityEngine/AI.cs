// Stand-in for UnityEngine.AI: NavMesh.CalculateTriangulation gives the triangles that the loaded field provides
// (read on each scene load from Assets/Scenes/SCENE.navmesh.json, or SCENE.navmesh.json / navmesh.json in the scene's
// loaded bundle folder: {"vertices": [[x,y,z], ...], "indices": [i, ...]}; or EngineHost.SetNavMesh), none when
// it has none; path queries walk nothing (no navigation world here).
using System;

namespace UnityEngine.AI
{
    public struct NavMeshTriangulation
    {
        public Vector3[] vertices;
        public int[] indices;
        public int[] areas;
        public int[] layers;
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { corners = new Vector3[0]; }
        public int GetCornersNonAlloc(Vector3[] results) { int n = Math.Min(results.Length, corners.Length); Array.Copy(corners, results, n); return n; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        static Vector3[] s_vertices = new Vector3[0];
        static int[] s_indices = new int[0];

        /// <summary>Set by the start for the loaded field (EngineHost.SetNavMesh).</summary>
        internal static void Set(Vector3[] vertices, int[] indices)
        {
            s_vertices = vertices ?? new Vector3[0];
            s_indices = indices ?? new int[0];
        }

        /// <summary>Reads the scene's triangles from Assets/Scenes/NAME.navmesh.json; none without that file.</summary>
        internal static void LoadFor(string sceneName)
        {
            Set(null, null);
            string f = System.IO.Path.Combine(Application.dataPath, "Scenes", sceneName + ".navmesh.json");
            if (!System.IO.File.Exists(f))
            {
                // or inside the scene's loaded bundle folder (SCENE or SCENE.unity3d): SCENE.navmesh.json / navmesh.json
                f = null;
                foreach (AssetBundle b in AssetBundle.GetAllLoadedAssetBundles())
                    if (string.Equals(System.IO.Path.GetFileNameWithoutExtension(b.m_dir), sceneName, StringComparison.OrdinalIgnoreCase))
                        foreach (string n in new[] { sceneName + ".navmesh.json", "navmesh.json" })
                            if (f == null && System.IO.File.Exists(System.IO.Path.Combine(b.m_dir, n))) f = System.IO.Path.Combine(b.m_dir, n);
                if (f == null) return;
            }
            try
            {
                using (var d = System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(f)))
                {
                    var v = new System.Collections.Generic.List<float>();
                    foreach (var e in d.RootElement.GetProperty("vertices").EnumerateArray())
                        if (e.ValueKind == System.Text.Json.JsonValueKind.Array) foreach (var x in e.EnumerateArray()) v.Add((float)x.GetDouble());
                        else v.Add((float)e.GetDouble());
                    Vector3[] verts = new Vector3[v.Count / 3];
                    for (int i = 0; i < verts.Length; i++) verts[i] = new Vector3(v[i * 3], v[i * 3 + 1], v[i * 3 + 2]);
                    var idx = new System.Collections.Generic.List<int>();
                    foreach (var e in d.RootElement.GetProperty("indices").EnumerateArray()) idx.Add(e.GetInt32());
                    Set(verts, idx.ToArray());
                }
            }
            catch (Exception e) { Debug.LogWarning("NavMesh: cannot read " + f + ": " + e.Message); }
        }

        public static NavMeshTriangulation CalculateTriangulation()
            => new NavMeshTriangulation { vertices = (Vector3[])s_vertices.Clone(), indices = (int[])s_indices.Clone(), areas = new int[s_indices.Length / 3], layers = new int[s_indices.Length / 3] };
        /// <summary>
        /// This always fails, even with loaded triangles, and hands back the source point, whereas
        /// Unity finds the nearest point on the mesh within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) { hit = new NavMeshHit { position = sourcePosition }; return false; }
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask) { hit = new NavMeshHit { position = targetPosition }; return false; }
        /// <summary>
        /// This always fails and leaves no corners, even with loaded triangles, whereas Unity
        /// computes a path across the mesh.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path) { path.ClearCorners(); return false; }
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask) { hit = new NavMeshHit { position = sourcePosition }; return false; }
        /// <summary>
        /// Every name gives -1 here, whereas Unity gives the index of a defined area, such as 0 for
        /// Walkable.
        /// </summary>
        public static int GetAreaFromName(string areaName) => -1;
        public static void RemoveAllNavMeshData() => Set(null, null);
    }

}
