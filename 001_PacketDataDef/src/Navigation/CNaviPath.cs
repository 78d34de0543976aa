using System.Collections.Generic;
using UnityEngine;

namespace Navigation
{
    /// <summary>
    /// A route built by CNaviMesh.BuildPath: the start, the points where it crosses from cell to
    /// cell, and the end, each with its cell.
    /// </summary>
    public class CNaviPath
    {
        private CNaviMesh m_Parent;
        private List<_Position> m_WayPoints = new List<_Position>();
        private _Position m_End;

        public void Clear()
        {
            m_Parent = null;
            m_WayPoints.Clear();
        }

        public void Setup(CNaviMesh Parent, Vector3 Start, CNaviCell StartCell, Vector3 End, CNaviCell EndCell)
        {
            m_WayPoints.Clear();
            m_Parent = Parent;
            m_End.Position = End;
            m_End.pCell = EndCell;
            AddWayPoint(Start, StartCell);
        }

        public void AddWayPoint(Vector3 Position, CNaviCell Cell)
        {
            _Position WayPoint;
            WayPoint.Position = Position;
            WayPoint.pCell = Cell;
            m_WayPoints.Add(WayPoint);
        }

        public void EndPath()
        {
            m_WayPoints.Add(m_End);
        }

        /// <summary>
        /// Appends to List the points to walk through, skipping every way point that a straight line
        /// can pass: from each point, the furthest later way point in sight is the next one. The
        /// start itself is not added; the end always is.
        /// </summary>
        public void GetFurthestVisiblePointList(CNaviMesh Parent, List<_Position> List)
        {
            if (Parent == null)
                Parent = m_Parent;
            int Last = m_WayPoints.Count - 1;
            if (Last < 1 || Parent == null)
                return;

            int Cur = 0;
            while (Cur < Last)
            {
                _Position From = m_WayPoints[Cur];
                int Next = Last;
                while (Next > Cur + 1 && !Parent.IsLineOfSight(From.pCell, From.Position, m_WayPoints[Next].pCell, m_WayPoints[Next].Position))
                    --Next;
                List.Add(m_WayPoints[Next]);
                Cur = Next;
            }
        }
    }
}
