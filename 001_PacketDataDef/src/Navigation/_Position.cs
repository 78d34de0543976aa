/*
 * Pairs a Vector3 position with a CNaviCell reference.
 */
using UnityEngine;

namespace Navigation
{
    public struct _Position
    {
        public Vector3 Position;

        public CNaviCell pCell;
    }
}
