using UnityEngine;

namespace Navigation
{
    /// <summary>
    /// One triangle of the navigation mesh. Walking happens in the x/z plane; the cell's plane
    /// gives the height. Link[i] is the neighbour across side i (from vertex i to vertex i+1), or
    /// null where side i is a wall.
    /// </summary>
    public class CNaviCell
    {
        public const float _EPSILON = 0.0001f;

        private int m_Index;
        private Vector3[] m_Vertex = new Vector3[3];
        private Vector3 m_Center;
        private float m_Winding;        // +1 or -1, so that Side() is positive inside
        private float m_NormalX, m_NormalY, m_NormalZ, m_PlaneD;

        public CNaviCell[] Link = new CNaviCell[3];

        // A* state, valid while SessionId matches the mesh's search session
        internal int SessionId;
        internal bool Open;
        internal float ArrivalCost;
        internal CNaviCell ParentCell;
        internal Vector3 ArrivalPoint;

        public CNaviCell(int Index, Vector3 A, Vector3 B, Vector3 C)
        {
            m_Index = Index;
            m_Vertex[0] = A;
            m_Vertex[1] = B;
            m_Vertex[2] = C;
            m_Center = new Vector3((A.x + B.x + C.x) / 3f, (A.y + B.y + C.y) / 3f, (A.z + B.z + C.z) / 3f);
            m_Winding = Area2D(A, B, C) >= 0f ? 1f : -1f;

            // plane through the three vertices: N.P + D = 0
            float ux = B.x - A.x, uy = B.y - A.y, uz = B.z - A.z;
            float vx = C.x - A.x, vy = C.y - A.y, vz = C.z - A.z;
            m_NormalX = uy * vz - uz * vy;
            m_NormalY = uz * vx - ux * vz;
            m_NormalZ = ux * vy - uy * vx;
            m_PlaneD = -(m_NormalX * A.x + m_NormalY * A.y + m_NormalZ * A.z);
        }

        /// <summary>
        /// Twice the signed area of the triangle seen from above (x/z).
        /// </summary>
        public static float Area2D(Vector3 A, Vector3 B, Vector3 C)
        {
            return (B.x - A.x) * (C.z - A.z) - (B.z - A.z) * (C.x - A.x);
        }

        public int Index() { return m_Index; }

        public Vector3 Vertex(int i) { return m_Vertex[i]; }

        public Vector3 Center { get { return m_Center; } }

        public Vector3 WallMidpoint(int Side)
        {
            Vector3 A = m_Vertex[Side], B = m_Vertex[(Side + 1) % 3];
            return new Vector3((A.x + B.x) * 0.5f, (A.y + B.y) * 0.5f, (A.z + B.z) * 0.5f);
        }

        /// <summary>
        /// Signed distance (x/z) of a point from side i; positive on the inner side.
        /// </summary>
        public float Side(int i, float X, float Z)
        {
            Vector3 A = m_Vertex[i], B = m_Vertex[(i + 1) % 3];
            float ex = B.x - A.x, ez = B.z - A.z;
            float Len = Mathf.Sqrt(ex * ex + ez * ez);
            if (Len <= 0f)
                return 0f;
            return m_Winding * (ex * (Z - A.z) - ez * (X - A.x)) / Len;
        }

        /// <summary>
        /// True when the point lies inside the cell's vertical column, widened by Epsilon.
        /// </summary>
        public bool IsPointInCellCollumn(Vector3 Point, float Epsilon)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (Side(i, Point.x, Point.z) < -Epsilon - _EPSILON)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Height of the cell's plane under the point.
        /// </summary>
        public float HeightAt(float X, float Z)
        {
            if (Mathf.Abs(m_NormalY) < 1e-8f)
                return m_Center.y;
            return -(m_NormalX * X + m_NormalZ * Z + m_PlaneD) / m_NormalY;
        }

        public void MapVectorHeightToCell(ref Vector3 Point)
        {
            Point.y = HeightAt(Point.x, Point.z);
        }

        /// <summary>
        /// Moves a point outside the column onto the nearest point of the cell's border, pulled a
        /// hair toward the centre so that it tests as inside. A point inside is left as it is.
        /// </summary>
        public void ForcePointToCellCollumn(ref Vector3 Point)
        {
            if (IsPointInCellCollumn(Point, 0f))
                return;

            float BestX = m_Center.x, BestZ = m_Center.z, BestDist = float.MaxValue;
            for (int i = 0; i < 3; ++i)
            {
                Vector3 A = m_Vertex[i], B = m_Vertex[(i + 1) % 3];
                float ex = B.x - A.x, ez = B.z - A.z;
                float LenSq = ex * ex + ez * ez;
                float t = LenSq > 0f ? ((Point.x - A.x) * ex + (Point.z - A.z) * ez) / LenSq : 0f;
                t = Mathf.Clamp01(t);
                float X = A.x + ex * t, Z = A.z + ez * t;
                float Dist = (Point.x - X) * (Point.x - X) + (Point.z - Z) * (Point.z - Z);
                if (Dist < BestDist)
                {
                    BestDist = Dist;
                    BestX = X;
                    BestZ = Z;
                }
            }

            Point.x = BestX + (m_Center.x - BestX) * 0.001f;
            Point.z = BestZ + (m_Center.z - BestZ) * 0.001f;
        }

        /// <summary>
        /// Distance (x/z) from the point to the cell: 0 inside the column.
        /// </summary>
        public float DistanceToCollumn(Vector3 Point)
        {
            if (IsPointInCellCollumn(Point, 0f))
                return 0f;
            Vector3 P = Point;
            ForcePointToCellCollumn(ref P);
            float dx = P.x - Point.x, dz = P.z - Point.z;
            return Mathf.Sqrt(dx * dx + dz * dz);
        }

        /// <summary>
        /// For the line from (SX,SZ) to (EX,EZ) that runs through this cell, finds where it leaves
        /// the cell: returns -1 when the end lies in the cell, otherwise the side it leaves by,
        /// with T the line parameter (0 at the start, 1 at the end) of the exit point.
        /// </summary>
        public int ExitSide(float SX, float SZ, float EX, float EZ, out float T)
        {
            T = 1f;
            int Exit = -1;
            for (int i = 0; i < 3; ++i)
            {
                float fE = Side(i, EX, EZ);
                if (fE >= -_EPSILON)
                    continue;
                float fS = Side(i, SX, SZ);
                float t = (fS - fE) > 0f ? fS / (fS - fE) : 0f;
                if (t < 0f) t = 0f;
                if (Exit < 0 || t < T)
                {
                    T = t;
                    Exit = i;
                }
            }
            return Exit;
        }
    }
}
