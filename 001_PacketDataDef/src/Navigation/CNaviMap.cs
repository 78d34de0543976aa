using UnityEngine;
using UnityEngine.AI;

namespace Navigation
{
    /// <summary>
    /// The navigation map of the loaded field: Load turns the scene's NavMesh triangulation into a
    /// CNaviMesh of linked cells, which every path finder walks on.
    /// </summary>
    public class CNaviMap
    {
        /// <summary>
        /// Vertices closer than this are one vertex when cells are linked.
        /// </summary>
        public const float _WELD = 0.01f;

        public CNaviMesh m_NaviMesh = new CNaviMesh();

        public CNaviMesh MaviMash()
        {
            return m_NaviMesh;
        }

        public void Clear()
        {
            m_NaviMesh.Clear();
        }

        /// <summary>
        /// Adds one cell per triangle of the triangulation and links the cells that share a side.
        /// </summary>
        public void Load(ref NavMeshTriangulation Triangulation)
        {
            Vector3[] Vertices = Triangulation.vertices;
            int[] Indices = Triangulation.indices;
            if (Vertices == null || Indices == null)
                return;

            for (int i = 0; i + 2 < Indices.Length; i += 3)
                m_NaviMesh.AddCell(Vertices[Indices[i]], Vertices[Indices[i + 1]], Vertices[Indices[i + 2]]);
            m_NaviMesh.LinkCells(_WELD);
        }
    }
}
