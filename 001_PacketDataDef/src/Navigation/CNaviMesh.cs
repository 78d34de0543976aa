using System.Collections.Generic;
using UnityEngine;

namespace Navigation
{
    /// <summary>
    /// The walkable surface as linked triangle cells: finds the cell under a point, snaps points
    /// onto the mesh, tests straight lines against the walls, finds paths across cells (A* over
    /// the cells, through the wall midpoints) and slides motion along the walls.
    /// </summary>
    public class CNaviMesh
    {
        private const int _MAX_WALK = 100000;

        private List<CNaviCell> m_Cells = new List<CNaviCell>();
        private int m_SessionId = 0;

        public void Clear()
        {
            m_Cells.Clear();
        }

        /// <summary>
        /// Adds a triangle; a triangle with no area seen from above is not walkable and is skipped.
        /// Returns the new cell, or null when skipped.
        /// </summary>
        public CNaviCell AddCell(Vector3 A, Vector3 B, Vector3 C)
        {
            if (Mathf.Abs(CNaviCell.Area2D(A, B, C)) < 1e-6f)
                return null;
            CNaviCell Cell = new CNaviCell(m_Cells.Count, A, B, C);
            m_Cells.Add(Cell);
            return Cell;
        }

        public CNaviCell GetCell(int Index)
        {
            if (Index < 0 || Index >= m_Cells.Count)
                return null;
            return m_Cells[Index];
        }

        /// <summary>
        /// The cell whose column holds the point, nearest in height; null when the point is off
        /// the mesh.
        /// </summary>
        public CNaviCell FindCell(Vector3 Point)
        {
            CNaviCell Best = null;
            float BestHeight = float.MaxValue;
            for (int i = 0; i < m_Cells.Count; ++i)
            {
                CNaviCell Cell = m_Cells[i];
                if (!Cell.IsPointInCellCollumn(Point, 0f))
                    continue;
                float Height = Mathf.Abs(Cell.HeightAt(Point.x, Point.z) - Point.y);
                if (Height < BestHeight)
                {
                    BestHeight = Height;
                    Best = Cell;
                }
            }
            return Best;
        }

        /// <summary>
        /// The cell under the point, or when the point is off the mesh the cell nearest to it.
        /// Null only for an empty mesh.
        /// </summary>
        public CNaviCell ClosestCell(Vector3 Point)
        {
            CNaviCell Cell = FindCell(Point);
            if (Cell != null)
                return Cell;

            float BestDist = float.MaxValue;
            for (int i = 0; i < m_Cells.Count; ++i)
            {
                float Dist = m_Cells[i].DistanceToCollumn(Point);
                Vector3 P = Point;
                m_Cells[i].ForcePointToCellCollumn(ref P);
                float dy = m_Cells[i].HeightAt(P.x, P.z) - Point.y;
                Dist = Dist * Dist + dy * dy;
                if (Dist < BestDist)
                {
                    BestDist = Dist;
                    Cell = m_Cells[i];
                }
            }
            return Cell;
        }

        /// <summary>
        /// Moves the point into the cell's column and onto its plane.
        /// </summary>
        public void SnapPointToCell(CNaviCell Cell, ref Vector3 Point)
        {
            if (Cell == null)
                return;
            Cell.ForcePointToCellCollumn(ref Point);
            Cell.MapVectorHeightToCell(ref Point);
        }

        /// <summary>
        /// Walks the straight line from Start (in StartCell) toward End across linked cells. Returns
        /// true when it reaches a cell holding End (EndCell), false when a wall stops it; then
        /// EndCell is the last cell, StopT the line parameter at the wall and WallSide that wall.
        /// </summary>
        private bool Walk(CNaviCell StartCell, Vector3 Start, Vector3 End, out CNaviCell EndCell, out float StopT, out int WallSide)
        {
            CNaviCell Cell = StartCell;
            StopT = 1f;
            WallSide = -1;
            for (int Step = 0; Step < _MAX_WALK && Step <= m_Cells.Count + 1; ++Step)
            {
                float T;
                int Side = Cell.ExitSide(Start.x, Start.z, End.x, End.z, out T);
                if (Side < 0)
                {
                    EndCell = Cell;
                    return true;
                }
                CNaviCell Next = Cell.Link[Side];
                if (Next == null)
                {
                    EndCell = Cell;
                    StopT = T;
                    WallSide = Side;
                    return false;
                }
                Cell = Next;
            }
            EndCell = Cell;
            StopT = 0f;
            return false;
        }

        /// <summary>
        /// True when the straight line from Start to End stays on the mesh.
        /// </summary>
        public bool IsLineOfSight(CNaviCell StartCell, Vector3 Start, CNaviCell EndCell, Vector3 End)
        {
            if (StartCell == null || EndCell == null)
                return false;
            CNaviCell Reached;
            float T;
            int Wall;
            return Walk(StartCell, Start, End, out Reached, out T, out Wall);
        }

        /// <summary>
        /// Follows the straight line from Start toward End and leaves in EndCell/End where it stops:
        /// End itself when the line reaches it, otherwise the point just before the blocking wall.
        /// False only when there is no start cell.
        /// </summary>
        public bool IsLineOfSight(CNaviCell StartCell, Vector3 Start, ref CNaviCell EndCell, ref Vector3 End)
        {
            if (StartCell == null)
                return false;
            CNaviCell Reached;
            float T;
            int Wall;
            if (!Walk(StartCell, Start, End, out Reached, out T, out Wall))
            {
                End = Vector3.Lerp(Start, End, T);
                Reached.ForcePointToCellCollumn(ref End);
            }
            EndCell = Reached;
            return true;
        }

        /// <summary>
        /// Moves from Start toward End like a body on the mesh: where a wall blocks the way, the rest
        /// of the motion slides along the wall. End and EndCell get the final point (on the mesh)
        /// and its cell.
        /// </summary>
        public void ResolveMotionOnMesh(Vector3 Start, CNaviCell StartCell, ref Vector3 End, ref CNaviCell EndCell, float Epsilon)
        {
            if (StartCell == null)
                StartCell = ClosestCell(Start);
            if (StartCell == null)
            {
                EndCell = null;
                return;
            }

            CNaviCell Cell = StartCell;
            Vector3 From = Start;
            Vector3 To = End;
            for (int Slide = 0; Slide < 3; ++Slide)
            {
                CNaviCell Reached;
                float T;
                int Wall;
                if (Walk(Cell, From, To, out Reached, out T, out Wall))
                {
                    Cell = Reached;
                    From = To;
                    break;
                }

                Vector3 Hit = Vector3.Lerp(From, To, T);
                Reached.ForcePointToCellCollumn(ref Hit);
                Cell = Reached;

                // slide the rest of the motion along the wall
                Vector3 A = Cell.Vertex(Wall), B = Cell.Vertex((Wall + 1) % 3);
                float wx = B.x - A.x, wz = B.z - A.z;
                float Len = Mathf.Sqrt(wx * wx + wz * wz);
                From = Hit;
                if (Len <= 0f)
                {
                    To = Hit;
                    break;
                }
                wx /= Len;
                wz /= Len;
                float Rest = (To.x - Hit.x) * wx + (To.z - Hit.z) * wz;
                if (Mathf.Abs(Rest) < Epsilon)
                {
                    To = Hit;
                    break;
                }
                To = new Vector3(Hit.x + wx * Rest, Hit.y, Hit.z + wz * Rest);
                if (Slide == 2)
                    To = Hit;
            }

            End = From;
            SnapPointToCell(Cell, ref End);
            EndCell = Cell;
        }

        /// <summary>
        /// Finds a route of cells from StartCell to EndCell (A*, the cost being the distance through
        /// the midpoints of the walls crossed) and stores it in Path as Start, the midpoints and End.
        /// False when EndCell cannot be reached.
        /// </summary>
        public bool BuildPath(CNaviPath Path, CNaviCell StartCell, Vector3 Start, CNaviCell EndCell, Vector3 End)
        {
            Path.Clear();
            if (StartCell == null || EndCell == null)
                return false;

            Path.Setup(this, Start, StartCell, End, EndCell);
            if (StartCell == EndCell)
            {
                Path.EndPath();
                return true;
            }

            ++m_SessionId;
            List<CNaviCell> Open = new List<CNaviCell>();
            StartCell.SessionId = m_SessionId;
            StartCell.Open = true;
            StartCell.ArrivalCost = 0f;
            StartCell.ParentCell = null;
            StartCell.ArrivalPoint = Start;
            Open.Add(StartCell);

            bool Found = false;
            while (Open.Count > 0)
            {
                int BestIdx = 0;
                float BestScore = float.MaxValue;
                for (int i = 0; i < Open.Count; ++i)
                {
                    float Score = Open[i].ArrivalCost + Vector3.Distance(Open[i].ArrivalPoint, End);
                    if (Score < BestScore)
                    {
                        BestScore = Score;
                        BestIdx = i;
                    }
                }
                CNaviCell Cell = Open[BestIdx];
                Open.RemoveAt(BestIdx);
                Cell.Open = false;

                if (Cell == EndCell)
                {
                    Found = true;
                    break;
                }

                for (int Side = 0; Side < 3; ++Side)
                {
                    CNaviCell Next = Cell.Link[Side];
                    if (Next == null)
                        continue;
                    Vector3 Mid = Cell.WallMidpoint(Side);
                    float Cost = Cell.ArrivalCost + Vector3.Distance(Cell.ArrivalPoint, Mid);
                    if (Next.SessionId == m_SessionId)
                    {
                        if (!Next.Open || Cost >= Next.ArrivalCost)
                            continue;
                    }
                    else
                    {
                        Next.SessionId = m_SessionId;
                        Next.Open = true;
                        Open.Add(Next);
                    }
                    Next.ArrivalCost = Cost;
                    Next.ParentCell = Cell;
                    Next.ArrivalPoint = Mid;
                }
            }

            if (!Found)
            {
                Path.Clear();
                return false;
            }

            List<CNaviCell> Cells = new List<CNaviCell>();
            for (CNaviCell Cell = EndCell; Cell != StartCell; Cell = Cell.ParentCell)
                Cells.Add(Cell);
            for (int i = Cells.Count - 1; i >= 0; --i)
                Path.AddWayPoint(Cells[i].ArrivalPoint, Cells[i]);
            Path.EndPath();
            return true;
        }

        /// <summary>
        /// Links every pair of cells that share a side (the same two vertices, within Weld).
        /// </summary>
        public void LinkCells(float Weld)
        {
            Dictionary<long, List<KeyValuePair<CNaviCell, int>>> Edges = new Dictionary<long, List<KeyValuePair<CNaviCell, int>>>();
            Dictionary<Vector3Key, int> Ids = new Dictionary<Vector3Key, int>();
            for (int c = 0; c < m_Cells.Count; ++c)
            {
                CNaviCell Cell = m_Cells[c];
                int[] V = new int[3];
                for (int i = 0; i < 3; ++i)
                {
                    Vector3Key Key = new Vector3Key(Cell.Vertex(i), Weld);
                    int Id;
                    if (!Ids.TryGetValue(Key, out Id))
                    {
                        Id = Ids.Count;
                        Ids.Add(Key, Id);
                    }
                    V[i] = Id;
                }
                for (int i = 0; i < 3; ++i)
                {
                    int a = V[i], b = V[(i + 1) % 3];
                    if (a == b)
                        continue;
                    long EdgeKey = a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a;
                    List<KeyValuePair<CNaviCell, int>> List;
                    if (!Edges.TryGetValue(EdgeKey, out List))
                    {
                        List = new List<KeyValuePair<CNaviCell, int>>();
                        Edges.Add(EdgeKey, List);
                    }
                    List.Add(new KeyValuePair<CNaviCell, int>(Cell, i));
                }
            }

            foreach (List<KeyValuePair<CNaviCell, int>> List in Edges.Values)
            {
                for (int i = 0; i + 1 < List.Count; i += 2)
                {
                    List[i].Key.Link[List[i].Value] = List[i + 1].Key;
                    List[i + 1].Key.Link[List[i + 1].Value] = List[i].Key;
                }
            }
        }

        private struct Vector3Key
        {
            private long X, Y, Z;

            public Vector3Key(Vector3 V, float Weld)
            {
                X = (long)Mathf.Round(V.x / Weld);
                Y = (long)Mathf.Round(V.y / Weld);
                Z = (long)Mathf.Round(V.z / Weld);
            }

            public override int GetHashCode()
            {
                return (int)(X * 73856093 ^ Y * 19349663 ^ Z * 83492791);
            }

            public override bool Equals(object Obj)
            {
                if (!(Obj is Vector3Key))
                    return false;
                Vector3Key K = (Vector3Key)Obj;
                return K.X == X && K.Y == Y && K.Z == Z;
            }
        }
    }
}
