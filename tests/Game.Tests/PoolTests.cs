using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The object pools: PoolManager (IGlobal.PoolMgr: shadows, minimap icons, name cards by prefab name) and
/// DynamicPoolManager (Global.DynamicPoolMgr: effects and models, registered by name and loaded later).
/// </summary>
public class PoolTests
{
    /// <summary>
    /// Spawn hands out a despawned object again instead of a new copy, a second Spawn while it is out makes
    /// a new one, despawning twice does not hand one object out twice, and an unknown name gives null.
    /// </summary>
    [Fact]
    public void PoolManagerReusesWhatWasDespawned()
    {
        PoolManager Pool = new GameObject("PoolManager").AddComponent<PoolManager>();
        Pool.m_Prefabs = new[] { EngineHost.LoadPrefabJson("{\"name\": \"Shadow\", \"active\": true}") };

        GameObject First = Pool.Spawn("Shadow");
        Assert.True(First.activeSelf);
        Pool.Despawn(First);
        Assert.False(First.activeSelf);
        Assert.Same(Pool.BaseTransform, First.transform.parent);

        Assert.Same(First, Pool.Spawn("Shadow"));
        Assert.True(First.activeSelf);
        GameObject Second = Pool.Spawn("Shadow");
        Assert.NotSame(First, Second);

        Pool.Despawn(Second);
        Pool.Despawn(Second);
        Assert.Same(Second, Pool.Spawn("Shadow"));
        Assert.NotSame(Second, Pool.Spawn("Shadow"));

        Assert.Null(Pool.Spawn("NoSuchPrefab"));
        UnityEngine.Object.DestroyImmediate(Pool.gameObject);
    }

    /// <summary>
    /// As CEffectManager uses it: a pool added by name is loading (no spawn yet) until InitNullPrefabPool
    /// loads its prefab and calls back; then Spawn by name gives an active copy, Despawn takes it back
    /// inactive, and the next Spawn hands out that same copy.
    /// </summary>
    [Fact]
    public void DynamicPoolLoadsByNameThenReusesWhatWasDespawned()
    {
        string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(Dir, "Assets", "Resources"));
        File.WriteAllText(Path.Combine(Dir, "Assets", "Resources", "fx_hit.prefab.json"),
            "{\"name\": \"fx_hit\", \"active\": true, \"components\": [{\"type\": \"DynamicPoolObject\", \"fields\": {}}]}");
        EngineHost.Configure(Path.Combine(Dir, "Assets"), Path.Combine(Dir, "Persistent"));
        CharacterSelectScene.Empty();       // the first manager keeps its place: none left by an earlier test
        DynamicPoolManager Pools = new GameObject(GlobalValue.SZ_DynamicPoolManager).AddComponent<DynamicPoolManager>();
        try
        {
            Assert.Same(Pools, Global.DynamicPoolMgr);
            Assert.Equal(EDYNAMIC_POOL_STATE.EmptyPool, Pools.GetPoolState("fx_hit"));
            Pools.AddPool("fx_hit", false, EDYNAMIC_POOL_TYPE.File, 42, 1, 1, false, 8, false, 8, 10f, 0f);
            Assert.Equal(EDYNAMIC_POOL_STATE.LoadAsset, Pools.GetPoolState("fx_hit"));
            Assert.Null(Pools.Spawn("fx_hit"));

            bool Loaded = false;
            Pools.InitNullPrefabPool((int)EDYNAMIC_POOL_TYPE.File, 42, false, () => Loaded = true);
            Assert.True(Loaded);
            Assert.Equal(EDYNAMIC_POOL_STATE.Complete, Pools.GetPoolState("fx_hit"));

            GameObject Effect = Pools.Spawn("fx_hit");
            Assert.True(Effect.activeSelf);
            Pools.Despawn(Effect);
            Assert.False(Effect.activeSelf);
            Assert.Same(Effect, Pools.Spawn("fx_hit"));
            Assert.NotSame(Effect, Pools.Spawn("fx_hit"));
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(Pools.gameObject);
            Directory.Delete(Dir, true);
        }
    }
}
