using System.Collections.Generic;
using Navigation;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// The hero's navigation: the field's triangulation loaded into Global.NaviMap as
/// CSceneGame.Init does, and a CPathFinder on it as CBaseModelControl drives it (Set, MoveToPosition,
/// Update each frame).
/// </summary>
public class NavigationTests
{
    /// <summary>
    /// A U of unit squares (x 0..3, z 0..3 without the gap x 1..2, z 1..3), two triangles each, and a
    /// separate square at x 5..6, z 5..6.
    /// </summary>
    private static NavMeshTriangulation UMap()
    {
        List<Vector3> Vertices = new List<Vector3>();
        List<int> Indices = new List<int>();
        System.Action<int, int> Square = (x, z) =>
        {
            int a = Vertices.Count;
            Vertices.Add(new Vector3(x, 0f, z));
            Vertices.Add(new Vector3(x + 1, 0f, z));
            Vertices.Add(new Vector3(x + 1, 0f, z + 1));
            Vertices.Add(new Vector3(x, 0f, z + 1));
            Indices.AddRange(new[] { a, a + 1, a + 2, a, a + 2, a + 3 });
        };
        for (int x = 0; x < 3; ++x)
            for (int z = 0; z < 3; ++z)
                if (x != 1 || z == 0)
                    Square(x, z);
        Square(5, 5);
        NavMeshTriangulation Tri = new NavMeshTriangulation();
        Tri.vertices = Vertices.ToArray();
        Tri.indices = Indices.ToArray();
        return Tri;
    }

    /// <summary>
    /// Across the U the hero walks around the gap, on the mesh at every frame, and arrives with the end
    /// callback true; a touched point off the mesh is snapped to the nearest cell; a point on the
    /// separate square cannot be reached, so no move starts.
    /// </summary>
    [Fact]
    public void HeroWalksAroundTheGap_OffMeshTargetsSnap_UnreachableOnesDoNotMove()
    {
        NavMeshTriangulation Tri = UMap();
        Global.NaviMap.Clear();
        Global.NaviMap.Load(ref Tri);
        CNaviMesh Mesh = Global.NaviMap.MaviMash();

        int Starts = 0, Ends = 0;
        CPathFinder Finder = new CPathFinder(() => ++Starts, () => ++Ends, null);
        Finder.SetSpeed(2f);
        Assert.True(Finder.Set(Mesh, new Vector3(0.5f, 0f, 2.5f), null));

        bool? Arrived = null;
        Vector3 Target = new Vector3(2.5f, 0f, 2.5f);
        Assert.True(Finder.MoveToPosition(Target, null, b => Arrived = b).HasValue);
        float LowestZ = float.MaxValue;
        for (int Frame = 0; Frame < 1000 && Arrived == null; ++Frame)
        {
            Finder.Update(0.05f);
            Vector3 P = Finder.Position();
            Assert.NotNull(Mesh.FindCell(P));
            Assert.False(P.x > 1.01f && P.x < 1.99f && P.z > 1.01f, "in the gap at " + P);
            LowestZ = Mathf.Min(LowestZ, P.z);
        }
        Assert.True(Arrived);
        Assert.True(LowestZ < 1f);
        Assert.True(Vector3.Distance(Target, Finder.Position()) < 0.01f);
        Assert.Equal(1, Starts);

        _Position? Snapped = Finder.MoveToPosition(new Vector3(1.4f, 0f, 2.5f), null, null);
        Assert.True(Snapped.HasValue);
        Assert.InRange(Snapped.Value.Position.x, 0.99f, 1.0f);
        Finder.MoveStop();

        Vector3 Before = Finder.Position();
        Assert.False(Finder.MoveToPosition(new Vector3(5.5f, 0f, 5.5f), null, null).HasValue);
        Finder.Update(0.05f);
        Assert.False(Finder.IsMovement());
        Assert.Equal(Before, Finder.Position());
    }

    /// <summary>
    /// A two-leg move (MoveToPositionEx, as a refused move's retry in CRecvParser_Character runs it) is one
    /// move: the start callback fires once and the caller's callback gets one result, true on arrival; when
    /// the second leg cannot be reached, the first leg still reports true to it.
    /// </summary>
    [Fact]
    public void TwoLegMoveStartsOnce_AndAnswersItsCallbackOnce()
    {
        NavMeshTriangulation Tri = UMap();
        Global.NaviMap.Clear();
        Global.NaviMap.Load(ref Tri);
        int Starts = 0;
        CPathFinder Finder = new CPathFinder(() => ++Starts, null, null);
        Finder.SetSpeed(2f);
        Assert.True(Finder.Set(Global.NaviMap.MaviMash(), new Vector3(0.5f, 0f, 2.5f), null));

        List<bool> Results = new List<bool>();
        Assert.True(Finder.MoveToPositionEx(new Vector3(0.5f, 0f, 0.5f), new Vector3(2.5f, 0f, 0.5f), null, null, Results.Add).HasValue);
        for (int Frame = 0; Frame < 1000 && Finder.IsMovement(); ++Frame)
            Finder.Update(0.05f);
        Assert.Equal(new[] { true }, Results);
        Assert.Equal(1, Starts);

        Results.Clear();
        Assert.False(Finder.MoveToPositionEx(new Vector3(2.5f, 0f, 2.5f), new Vector3(5.5f, 0f, 5.5f), null, null, Results.Add).HasValue);
        for (int Frame = 0; Frame < 1000 && Finder.IsMovement(); ++Frame)
            Finder.Update(0.05f);
        Assert.Equal(new[] { true }, Results);
    }
}
