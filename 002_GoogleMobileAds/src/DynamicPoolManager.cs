/*
 * Pools GameObject instances per prefab so they are reused instead of created and destroyed.
 * DynamicPrefabPool holds a stack of idle instances with a spawn count, limits, culling and an
 * idle release timer. DynamicPoolManager, kept across scene loads, finds pools by a "type_fileID"
 * key or by prefab name, polls them every frame and parents instances under a child object per
 * EDYNAMIC_POOL type. A pool becomes usable through CreatePool with a prefab at hand, or through
 * AddPool followed by InitNullPrefabPool, which loads the prefab and then runs queued actions.
 * Instances carry DynamicPoolObject, whose PrefabKind and PrefabIndex lead Despawn back to their
 * pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate GameObject DynamicPoolSpawnCallback(string _PrefabName, int _PrefabKind, int _PrefabIndex);

public enum EDYNAMIC_POOL
{
    CHARACTER, // 캐릭터, NPC
    ITEM, // 아이템, 드랍 아이템
    EFFECT, // 이펙트
    UI, // UI
    ITEM_PCEQUIP, // 아이템 version_weapon_sword_001 아이템  NPC장비 Pc장비
	MAX,
}

public partial class GlobalValue
{
    public static readonly string SZ_DynamicPoolManager = "_DynamicPoolManager";
}

[System.Serializable]
public class DynamicPrefabPool
{
    public bool isDestroyOnLoad; // 문맥넘어갈때 풀을 지울지 말지

    public string PrefabName;
    public int PoolType;
    public int FileID;

    public int PreAlloc = 8; // 미리 할당할 갯수
    public int AllocBlock = 1; // 부족하면 할당할 갯수
    /// <summary>
    /// Used only with HardLimit, where it caps spawned instances in Pop and idle ones in Allocate
    /// and Push.
    /// </summary>
    public int Limit = 8;
    public bool HardLimit;

    public bool Cull;
    public int CullAbove = 8; // 컬 조건 갯수
    public float CullDelay = 10.0f; // 몇초후 컬할지!
    /// <summary>
    /// Seconds a pool may sit with nothing spawned before Poll removes it; 0 turns removal off.
    /// </summary>
    public float PoolReleaseTime;
    /// <summary>
    /// Both timestamps start at float.MinValue, so the first cull runs at once and a release-timed
    /// pool never popped or refreshed is removed at its first idle Poll.
    /// </summary>
    private float TimeOfLastPoolReleaseTime = float.MinValue;
    private float TimeOfLastCull = float.MinValue;

    public DynamicPoolObject Prefab;
    private Stack<GameObject> Pool;
    /// <summary>
    /// Instances handed out and not yet pushed back.
    /// </summary>
    private int SpawnCount;

    public int GetSpawnCount
    {
        get { return SpawnCount; }
    }
    public int PoolCnt
    {
        get { if (Pool != null)return Pool.Count; return 0; }
    }

    /// <summary>
    /// Creates the stack and PreAlloc instances under parent; until this runs Pool is null, which
    /// Poll and DestroyAll treat as an unloaded pool. Instantiate names copies with a "(Clone)"
    /// suffix while copying the PrefabName field, so storing the prefab's object name here lets
    /// Despawn match instances to the pool.
    /// </summary>
    public void Awake(Transform parent)
    
    {
        Prefab.PrefabName = Prefab.gameObject.name;
        Pool = new Stack<GameObject>(PreAlloc);

        // 미리 할당
        Allocate(PreAlloc, parent);
    }

    /// <summary>
    /// 인스턴스 할당
    /// </summary>
    private void Allocate(int count, Transform parent = null)
    {
        // Example: Limit 8 with 6 idle and count 4 gives count 2; a full stack gives 0 or less and
        // nothing is made.
        if (HardLimit && Pool.Count + count > Limit)
            count = Limit - Pool.Count;


        for (int i = 0; i < count; ++i)
        {
            GameObject go = GameObject.Instantiate(Prefab.gameObject) as GameObject;

            if(parent != null)
            {
                go.transform.parent = parent;
            }

            Pool.Push(go);
        }
    }

    /// <summary>
    /// Hands out an idle instance and counts it. An empty stack is refilled with AllocBlock
    /// instances under the manager's root transform, not the per-type child used by Awake, and the
    /// call repeats.
    /// </summary>
    public GameObject Pop()
    {
        // HardLimit를 걸어뒀고 SpawnCount가 제한치를 넘어간 경우 리턴
        if (HardLimit && SpawnCount >= Limit)
            return null;

        // Every pop restarts the idle release timer.
        if(PoolReleaseTime != 0.0f)
        {
            TimeOfLastPoolReleaseTime = Time.time;
        }

        if (Pool.Count > 0)
        {
            ++SpawnCount;
            return Pool.Pop();
        }

        Allocate(AllocBlock, Global.DynamicPoolMgr.BaseTransform);
        return Pop();
    }

    public void Push(GameObject go)
    {
        if (HardLimit && Pool.Count >= Limit)
            return;

        // Clamped so a push without a matching pop cannot make the count negative.
        SpawnCount = Mathf.Max(SpawnCount - 1, 0);
        Pool.Push(go);
    }

    /// <summary>
    /// Per-frame upkeep called from the manager's Update. Only the CHARACTER pool with FileID 1
    /// runs character load balancing, and a true result from its unload step makes Update skip the
    /// remaining pools this frame.
    /// </summary>
    public bool Poll()
    {
        if (this.Pool == null)
            return false;
        //일단 캐릭터만 하겠음
        if (FileID == 1 && PoolType == (int)EDYNAMIC_POOL.CHARACTER && CheckDynamicModelFromBaseCha())
        {
            //프레임 지연 상황이 발생했으므로 다음 체크는 건너뛰고
            return true;
        }

        // Example: PoolReleaseTime 30, last pop at 100 s, all despawned: the first Poll after 130
        // s removes the pool and destroys its idle instances.
        if (PoolReleaseTime != 0.0f && SpawnCount == 0)
        {
            if(Time.time > TimeOfLastPoolReleaseTime + PoolReleaseTime)
            {
                Global.DynamicPoolMgr.RemovePool(this.PoolType, this.FileID);
            }
        }

        // Culls at most once per CullDelay seconds and only while more than CullAbove instances
        // are idle; the loop bound moves as each Pop lowers Pool.Count.
        if (Cull && Pool.Count > CullAbove)
        {
            if(Time.time > TimeOfLastCull + CullDelay)
            {
                TimeOfLastCull = Time.time;

                // 한개씩 지운다 for
                for (int i = CullAbove; i <= Pool.Count; ++i)
                {
                    GameObject.Destroy(Pool.Pop());
                }
            }
        }
        
        return false;
    }

    /// <summary>
    /// Steers the number of loaded player characters toward the option's ScreenUserCNT. With too
    /// many loaded it unloads the surplus in timed steps; otherwise, when unloaded characters
    /// exist, it loads part of the shortfall in timed steps. Only the unload branch can return
    /// true.
    /// </summary>
    private bool CheckDynamicModelFromBaseCha()
    {
        if (Global.ObjectMgr == null)
            return false;

        //로딩되어 있는 케릭터 수
        int nLoadCnt = Global.ObjectMgr.GetLoadPCCnt();
        if (nLoadCnt > Global.GameMgr.m_Option.ScreenUserCNT)
        {
            //언로드 로딩중 화면 출력 사용자 수 보다 많으면 언로드
            bool bRetLoded = false;

            // The do/while(false) is a block that break can leave early; its body runs once.
            do
            {
                if (Time.time <= Global.ObjectMgr.TimeOfLastUnloadLoad + Global.ObjectMgr.TimeOfUnloadLoadChaDelay)
                    break;

                Global.ObjectMgr.TimeOfLastUnloadLoad = Time.time;

                //nPCCnt는 화면 출력 사용자 수 보다 많은 갯 수
                int nPCCnt = nLoadCnt - Global.GameMgr.m_Option.ScreenUserCNT;
                if (nPCCnt <= 0)
                    break;


                bool fast = false;

                // A surplus under 5 is released slowly with 2 s between steps and fast set; 5 to 9
                // waits 0.8 s and 10 or more 0.3 s, both with fast false.
                if (nPCCnt < 5)
                {
                    //서서히 풀어줌
                    Global.ObjectMgr.TimeOfUnloadLoadChaDelay = 2.0f;
                    fast = true;
                }
                else if(nPCCnt >= 5 && nPCCnt < 10)
                {
                    Global.ObjectMgr.TimeOfUnloadLoadChaDelay = 0.8f;
                }
                else
                {
                    Global.ObjectMgr.TimeOfUnloadLoadChaDelay = 0.3f;
                }
                bRetLoded = Global.ObjectMgr.CheckUnloadFromLoadCharacter(nPCCnt, fast);

                break;
            }
            while(false);
            return bRetLoded;
        }

        //언로드되어 있는 케릭터수
        int nUnloadCnt = Global.ObjectMgr.GetUnloadPCCnt();
        // With nothing unloaded there is nothing to bring back.
        if (nUnloadCnt == 0)
            return false;

        //로딩
        if (Time.time > Global.ObjectMgr.TimeOfLastLoad + Global.ObjectMgr.TimeOfLoadChaDelay)
        {
            // The timestamp moves even when the shortfall is 0. The next wait follows the
            // shortfall: under 10 gives 0.1 s, 10 to 19 gives 0.3 s, 20 or more 0.5 s.
            Global.ObjectMgr.TimeOfLastLoad = Time.time;

            //화면에 출력하는 수인데 최대갯수로 점차 증가시킴
            int nPCCnt = Global.GameMgr.m_Option.ScreenUserCNT - Global.ObjectMgr.GetLoadPCCnt();
            //이미 화면 출력 사용자수 보다 많으므로 나가기.
            if (nPCCnt == 0)
                return false;

            //게임 초반 로딩걸림 방지
            if(nPCCnt < 10)
                Global.ObjectMgr.TimeOfLoadChaDelay = 0.1f;
            else if (nPCCnt >= 10 && nPCCnt < 20)
                Global.ObjectMgr.TimeOfLoadChaDelay = 0.3f;
            else if (nPCCnt >= 20)
                Global.ObjectMgr.TimeOfLoadChaDelay = 0.5f;

            //서서히 로딩 시키기
            bool fast = false;
            // Example: ScreenUserCNT 30 and 10 loaded give a shortfall of 20, so the wait becomes
            // 0.5 s, fast is set since 20 exceeds 9, the rate is about 0.67 and 20 / 5 = 4
            // characters are requested.
            if ((Global.GameMgr.m_Option.ScreenUserCNT * 0.3f) < nPCCnt)
                fast = true;

            //케릭터 갯수에 따라 조금더 빨리 할 수 있는지 결정
            //필드 맵 다 로딩할 경우는 현상유지, 항구는 pc갯수가 0 이기때문에 갯수 증가
            float rate = ((float)nPCCnt / (float)Global.GameMgr.m_Option.ScreenUserCNT);
            // The larger the shortfall relative to ScreenUserCNT, the smaller the share requested
            // per step: all of it under 0.2, then a half, a third, a quarter, and a fifth above
            // 0.6, each rounded down.
            if (rate < 0.2f)
            {

            }
            else if (rate >= 0.2f && rate < 0.4f)
            {
                nPCCnt = nPCCnt / 2; 
            }
            else if (rate >= 0.4f && rate < 0.5f)
            {
                nPCCnt = nPCCnt / 3;
            }
            else if (rate >= 0.5f && rate <= 0.6f)
            {
                nPCCnt = nPCCnt / 4;
            }
            else
            {
                nPCCnt = nPCCnt / 5;
            }

            Global.ObjectMgr.CheckLoadingFromUnloadCharacter(nPCCnt, fast);
        }

        return false;
    }

    /// <summary>
    /// Null when the HardLimit is reached; otherwise OnSpawn runs on the popped instance.
    /// </summary>
    public GameObject Spawn()
    {
        GameObject go = Pop();

        if (go != null)
            go.GetComponent<DynamicPoolObject>().OnSpawn();


        return go;
    }

    /// <summary>
    /// Same as Spawn but calls OnSpawnWaitActive.
    /// </summary>
    public GameObject SpawnWaitActive()
    {
        GameObject go = Pop();

        if (go != null)
            go.GetComponent<DynamicPoolObject>().OnSpawnWaitActive();


        return go;
    }


    //Pool에 있을 때 삭제 시간 연장
    public void PreloadPoolTime()
    {
        // Restarts the idle release timer without spawning, so Poll keeps the pool for another
        // PoolReleaseTime seconds.
        if (PoolReleaseTime != 0.0f)
        {
            TimeOfLastPoolReleaseTime = Time.time;
        }
    }

    /// <summary>
    /// Like Spawn but through PopAsync, which grows the stack one instance at a time instead of by
    /// AllocBlock.
    /// </summary>
    public GameObject SpawnEX()
    {
        GameObject go = PopAsync();

        if (go != null)
            go.GetComponent<DynamicPoolObject>().OnSpawn();


        return go;
    }

    /// <summary>
    /// Runs synchronously: the callback is invoked before returning, with null when the HardLimit
    /// is reached.
    /// </summary>
    public void AsyncSpawn(DynamicPoolManager.AsyncCallback callback)
    {
        GameObject go = PopAsync();

        if (go != null)
            go.GetComponent<DynamicPoolObject>().OnSpawn();


        callback(go);
    }

    public GameObject PopAsync()
    {
        // HardLimit를 걸어뒀고 SpawnCount가 제한치를 넘어간 경우 리턴
        if (HardLimit && SpawnCount >= Limit)
            return null;

        if (PoolReleaseTime != 0.0f)
        {
            TimeOfLastPoolReleaseTime = Time.time;
        }

        if (Pool.Count > 0)
        {
            ++SpawnCount;
            return Pool.Pop();
        }

        // Grows by one instance under the manager's root, then retries.
        Allocate(1 , Global.DynamicPoolMgr.BaseTransform);
        return PopAsync();
    }

    /// <summary>
    /// Only instances whose stored PrefabName matches this pool's prefab are taken back; others are
    /// ignored.
    /// </summary>
    public void Despawn(GameObject go)
    {
        // 받아온 오브젝트가 널이거나 이 풀에 들어갈 게임오브젝트가 아닌경우 리턴
        DynamicPoolObject poolObj = go.GetComponent<DynamicPoolObject>();
        if (poolObj == null || poolObj.PrefabName != Prefab.PrefabName)
            return;

        poolObj.OnDespawn();
        Push(go);
    }

    /// <summary>
    /// Destroys only idle instances; spawned ones stay in the scene and SpawnCount is unchanged.
    /// </summary>
    public void DestroyAll()
    {
        if (this.Pool == null)
            return;

        int poolLength = Pool.Count;
        for (int i = poolLength; i > 0; i--)
        {
            GameObject.Destroy(Pool.Pop());
        }
    }

}

// 다이나믹으로 할당할 프리팹에 붙는 스크립트
public partial class DynamicPoolObject : MonoBehaviour
{
    public bool IsUIObject = false;
    [HideInInspector]
	public string PrefabName;
	[HideInInspector]
	public int PrefabKind;
	[HideInInspector]
	public int PrefabIndex;

	/// <summary>
	/// True only when the local x scale is exactly 1.
	/// </summary>
	public bool IsDespawnSafe()
	{
		return transform.localScale.x == 1.0f;
	}
}

public class DynamicPoolManager : MonoBehaviour {

    //프리팹 명, 프리팹 종류(아이템, 캐릭터, 캐릭터UI, 일반UI, 이펙트.., 파일아이디(default 0, 유니크파일ID)
    public delegate GameObject AsyncCallback(GameObject obj); 

    /// <summary>
    /// Keyed "type_fileID", e.g. PoolType 2 and FileID 15 give "2_15"; Update polls this map and
    /// Despawn searches it.
    /// </summary>
    Dictionary<string, DynamicPrefabPool> Pools = new Dictionary<string, DynamicPrefabPool>();
    // 이름으로 찾는 풀: AddPool의 이름과 로드된 프리팹 오브젝트의 이름
    Dictionary<string, DynamicPrefabPool> NamePools = new Dictionary<string, DynamicPrefabPool>();
    // 프리팹 로딩중인 풀(type_fileID)이 끝나면 부를 이벤트
    Dictionary<string, List<Action>> NullPrefabPoolEvents = new Dictionary<string, List<Action>>();

    private Transform BaseTr;
    public Transform BaseTransform { get { return BaseTr; } }

    /// <summary>
    /// A second manager returns here, leaving the first as Global.DynamicPoolMgr; it builds no
    /// children and sets no BaseTr.
    /// </summary>
    private void Awake()
    {
        if (null != Global.DynamicPoolMgr)
            return;

        // One child per EDYNAMIC_POOL value before MAX, named after it, so CreatePool and
        // InitPrefabPool find a parent through Enum.GetName, e.g. 2 gives "EFFECT".
        for(EDYNAMIC_POOL i = EDYNAMIC_POOL.CHARACTER; i < EDYNAMIC_POOL.MAX; ++i)
        {
            GameObject go = new GameObject(i.ToString());
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            // Zero local scale gives every instance parented under this child a zero world scale.
            go.transform.localScale = Vector3.zero;
        }

        BaseTr = transform;
        Global.DynamicPoolMgr = this;
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update ()
    {
        // Iterates a copy because Poll can call RemovePool, and changing a Dictionary while
        // enumerating it throws; the first true result ends the pass for this frame.
        foreach(DynamicPrefabPool it in new List<DynamicPrefabPool>(Pools.Values))
        {
            if(it.Poll())
            {
                break;
            }
        }
	}

    /// <summary>
    /// Builds and fills a pool at once from a prefab at hand. Pools.Add throws on an existing key,
    /// unlike AddPool, and the pool is not entered in NamePools, so name lookups do not find it.
    /// </summary>
    public void CreatePool(int _PoolType, int _FileID, string _PrefabName, DynamicPoolObject _CreatePrefab, int _InitialStockLimit,
        int _IncrementalStockLimit, int _MaximumStockLimit, bool _IsFixedMax)
    {
        if(_CreatePrefab == null)
        {
            Debug.LogWarning("_CreatePrefab is NULL : ");
            return;
        }

        string strPath = Enum.GetName(typeof(EDYNAMIC_POOL), _PoolType);
        Transform T = transform.Find(strPath);
        if (T == null)
        {
            Debug.LogWarning("_Path is NULL : " + strPath);
            return;
        }

        // 풀 생성 및 할당
        DynamicPrefabPool pool = new DynamicPrefabPool();
        pool.PoolType = _PoolType;
        pool.FileID = _FileID;
        pool.PrefabName = _PrefabName;

        pool.Prefab = _CreatePrefab;
        pool.PreAlloc = _InitialStockLimit;
        pool.AllocBlock = _IncrementalStockLimit;
        pool.Limit = _MaximumStockLimit;
        
        pool.HardLimit = _IsFixedMax;

        pool.Awake(T);
        Pools.Add(_PoolType + "_" + _FileID, pool);
    }

    // 프리팹 없이 풀만 등록, 프리팹은 InitNullPrefabPool에서 로드
    public void AddPool(string _PrefabName, bool _IsDestroyOnLoad, EDYNAMIC_POOL_TYPE _PoolType, int _FileID, int _PreAlloc, int _AllocBlock,
        bool _HardLimit, int _Limit, bool _Cull, int _CullAbove, float _CullDelay, float _PoolReleaseTime)
    {
        // Registers a pool with no prefab and no stack; re-adding the same key or name replaces
        // the entry. It stays inert in Poll and hidden from GetNamePool until InitNullPrefabPool
        // supplies the prefab.
        DynamicPrefabPool pool = new DynamicPrefabPool();
        pool.isDestroyOnLoad = _IsDestroyOnLoad;
        pool.PrefabName = _PrefabName;
        pool.PoolType = (int)_PoolType;
        pool.FileID = _FileID;
        pool.PreAlloc = _PreAlloc;
        pool.AllocBlock = _AllocBlock;
        pool.HardLimit = _HardLimit;
        pool.Limit = _Limit;
        pool.Cull = _Cull;
        pool.CullAbove = _CullAbove;
        pool.CullDelay = _CullDelay;
        pool.PoolReleaseTime = _PoolReleaseTime;

        Pools[pool.PoolType + "_" + _FileID] = pool;
        NamePools[_PrefabName] = pool;
    }

    // 프리팹 로드: 모델 파일은 에셋번들, 그 외 파일은 Resources 경로
    public void InitNullPrefabPool(int _PoolType, int _FileID, bool _AsyncAssetLoad, Action _Complete)
    {
        // An unknown key returns here, and _Complete is then never called.
        DynamicPrefabPool pool = GetPool(_PoolType, _FileID);
        if (pool == null)
            return;

        // Queued before loading starts because the Resources path finishes inside this call.
        AddNullPrefabPoolEvent(_PoolType, _FileID, _Complete);

        Action<UnityEngine.Object> loaded = (UnityEngine.Object obj) => { InitPrefabPool(pool, obj as GameObject); };
        // Only ModelFile pools load from asset bundles; every other type loads synchronously from
        // Resources by PrefabName.
        if (_PoolType != (int)EDYNAMIC_POOL_TYPE.ModelFile)
            loaded(Resources.Load(pool.PrefabName));
        else if (_AsyncAssetLoad)
            IGlobal.AssetBundleMgr.LoadCacheAsync(pool.PrefabName, loaded);
        else
            IGlobal.AssetBundleMgr.LoadCache(pool.PrefabName, loaded);
    }

    /// <summary>
    /// Several waiters on one key share a list, and all run when InitPrefabPool finishes.
    /// </summary>
    public void AddNullPrefabPoolEvent(int _PoolType, int _FileID, Action _Complete)
    {
        List<Action> events;
        if (NullPrefabPoolEvents.TryGetValue(_PoolType + "_" + _FileID, out events) == false)
        {
            events = new List<Action>();
            NullPrefabPoolEvents.Add(_PoolType + "_" + _FileID, events);
        }
        events.Add(_Complete);
    }

    // 로드된 프리팹으로 풀을 할당하고 기다리던 이벤트를 부른다. 로드 실패면 풀을 지운다(이벤트의 Spawn은 null).
    private void InitPrefabPool(DynamicPrefabPool _Pool, GameObject _Prefab)
    {
        // A failed load or a missing type child removes the pool but still runs the queued
        // actions, so those callers find no pool and spawn null.
        DynamicPoolObject prefab = _Prefab != null ? _Prefab.GetComponent<DynamicPoolObject>() : null;
        Transform T = transform.Find(Enum.GetName(typeof(EDYNAMIC_POOL), _Pool.PoolType));
        if (prefab == null || T == null)
        {
            Debug.LogWarning("InitNullPrefabPool failed : " + _Pool.PrefabName);
            RemovePool(_Pool.PoolType, _Pool.FileID);
        }
        else
        {
            // Despawn은 인스턴스의 PrefabKind, PrefabIndex로 풀을 찾는다
            prefab.PrefabKind = _Pool.PoolType;
            prefab.PrefabIndex = _Pool.FileID;
            _Pool.Prefab = prefab;
            _Pool.Awake(T);
            // The prefab's object name becomes a second NamePools key beside the AddPool name.
            NamePools[prefab.PrefabName] = _Pool;
        }

        List<Action> events;
        if (NullPrefabPoolEvents.TryGetValue(_Pool.PoolType + "_" + _Pool.FileID, out events))
        {
            // The list is removed before the actions run, so an action that registers again starts
            // a new list.
            NullPrefabPoolEvents.Remove(_Pool.PoolType + "_" + _Pool.FileID);
            for (int i = 0; i < events.Count; ++i)
                if (events[i] != null)
                    events[i]();
        }
    }

    /// <summary>
    /// EmptyPool with no name entry, LoadAsset while the prefab is missing, Complete once
    /// InitPrefabPool has set it; a failed load removes the entry and gives EmptyPool again.
    /// </summary>
    public EDYNAMIC_POOL_STATE GetPoolState(string _PrefabName)
    {
        DynamicPrefabPool pool;
        if (NamePools.TryGetValue(_PrefabName, out pool) == false)
            return EDYNAMIC_POOL_STATE.EmptyPool;

        return pool.Prefab == null ? EDYNAMIC_POOL_STATE.LoadAsset : EDYNAMIC_POOL_STATE.Complete;
    }

    // 캐릭터 풀(종족/클래스별 캐릭터 모델, 모든 캐릭터의 베이스 모델 2)을 만들고 모두 로드되면 _Complete
    public void InitializePrefabPools(Action _Complete)
    {
        // Model 2 is always in the list; each race and class adds its character's model id once.
        List<uint> ModelIds = new List<uint>() { 2 };
        foreach (ECHARACTER_RACE Race in Enum.GetValues(typeof(ECHARACTER_RACE)))
        {
            foreach (ECHARACTER_CLASS Class in Enum.GetValues(typeof(ECHARACTER_CLASS)))
            {
                SCharacterDEF? Def = IGlobal.DataMgr.GetCharacterDef((ushort)Race, (ushort)Class);
                if (Def != null && ModelIds.Contains(Def.Value.ModelId) == false)
                    ModelIds.Add(Def.Value.ModelId);
            }
        }

        // remain counts ids still pending; each finished id, or one without a model file, calls
        // loaded, and _Complete runs when the count reaches 0. The list holds at least model 2, so
        // the count never starts at 0.
        int remain = ModelIds.Count;
        Action loaded = () => { if (--remain == 0 && _Complete != null) _Complete(); };
        for (int i = 0; i < ModelIds.Count; ++i)
        {
            if (string.IsNullOrEmpty(IGlobal.DataMgr.GetModelFileName(ModelIds[i])))
                loaded();
            else
                Global.ObjectMgr.CheckDynamicPool(ModelIds[i], 1, 1, false, 0, true, Global.GameMgr.m_Option.ScreenUserCNT, 10.0f, 0.0f, true, loaded);
        }
    }

    /// <summary>
    /// Does nothing beyond the lookup warning when the name is unknown or its prefab is not loaded
    /// yet.
    /// </summary>
    public void SetCull(string _PrefabName, int _CullAbove)
    {
        DynamicPrefabPool pool = GetNamePool(_PrefabName);
        if (pool == null)
            return;

        pool.Cull = true;
        pool.CullAbove = _CullAbove;
    }

    // 이펙트 옵션이 바뀌면 이펙트 풀의 컬 갯수를 다시 계산
    public void ResetPoolCullAbove()
    {
        // Only File-type pools that the effect manager marks for culling get a recalculated
        // CullAbove.
        foreach (DynamicPrefabPool it in Pools.Values)
        {
            if (it.PoolType == (int)EDYNAMIC_POOL_TYPE.File && Global.EffectMgr.IsCullAbove(it.FileID))
                it.CullAbove = Global.EffectMgr.GetCalcEffectCullAboveCnt(it.FileID);
        }
    }

    // 이펙트 풀의 HardLimit 설정
    public void SetHardLimitAll(bool _HardLimit)
    {
        // Applies to File-type pools only; other types keep their setting.
        foreach (DynamicPrefabPool it in Pools.Values)
        {
            if (it.PoolType == (int)EDYNAMIC_POOL_TYPE.File)
                it.HardLimit = _HardLimit;
        }
    }

    // 이펙트 풀의 Limit를 1씩 증가(감소), Min~Max 안에서. 바뀐 풀이 있으면 true
    public bool CalcPoolHardLimit(bool _Up)
    {
        // Example: Limit 5 with min 3 and max 6: up gives 6, a further up leaves 6 and reports no
        // change; down steps toward 3 the same way.
        bool changed = false;
        foreach (DynamicPrefabPool it in Pools.Values)
        {
            if (it.PoolType != (int)EDYNAMIC_POOL_TYPE.File || Global.EffectMgr.IsCullAbove(it.FileID) == false)
                continue;

            int min, max;
            Global.EffectMgr.GetLimit(it.FileID, out min, out max);
            if (_Up && it.Limit < max)
            {
                ++it.Limit;
                changed = true;
            }
            else if (_Up == false && it.Limit > min)
            {
                --it.Limit;
                changed = true;
            }
        }
        return changed;
    }

    public void SetPoolTime(int _PoolType, int _FileID, float _Time)
    {
        DynamicPrefabPool pool = GetPool(_PoolType, _FileID);
        pool.PoolReleaseTime = _Time;
    }

    public GameObject Spawn(int _PoolType, int _FileID)
    {
        DynamicPrefabPool pool = GetPool(_PoolType, _FileID);
        
        if (pool != null)
            return pool.Spawn();

        return null;
    }

    public GameObject Spawn(string _PrefabName)
    {
        DynamicPrefabPool pool = GetNamePool(_PrefabName);

        if (pool != null)
            return pool.Spawn();

        return null;
    }

    /// <summary>
    /// Like Spawn, then rewinds the first Animation found in the instance or its children.
    /// </summary>
    public GameObject SpawnWaitActive(int _PoolType, int _FileID)
    {
        DynamicPrefabPool pool = GetPool(_PoolType, _FileID);
        if (pool != null)
        {
            GameObject go = pool.SpawnWaitActive();
            if(go != null)
                if (go.GetComponentInChildren<Animation>() != null)
                    go.GetComponentInChildren<Animation>().Rewind();

            return go;
        }

        return null;
    }

    //이펙트 pool이 없을 경우 null을 반환
    public GameObject SpawnIfActive(int _PoolType, int _FileID)
    {
        // GetIfActivePool logs nothing for a missing pool, so probing an absent pool stays quiet.
        DynamicPrefabPool pool = GetIfActivePool(_PoolType, _FileID);

        if (pool != null)
            return pool.Spawn();

        return null;
    }

    public GameObject SpawnWaitActiveIfActive(int _PoolType, int _FileID)
    {
        DynamicPrefabPool pool = GetIfActivePool(_PoolType, _FileID);
        if (pool != null)
        {
            GameObject go = pool.SpawnWaitActive();
            if (go != null)
                if (go.GetComponentInChildren<Animation>() != null)
                    go.GetComponentInChildren<Animation>().Rewind();

            return go;
        }

        return null;
    }

    public void PreloadPoolTime(int _PoolType, int _FileID, GameObject go)
    {
        
    }

    public void PreloadPoolTime(string _PrefabName)
    {
        DynamicPrefabPool pool = GetNamePool(_PrefabName);
        if (pool != null)
            pool.PreloadPoolTime();
    }

    public GameObject SpawnEX(int _PoolType, int _FileID)
    {
        DynamicPrefabPool pool = GetPool(_PoolType, _FileID);

        if (pool != null)
            return pool.SpawnEX();

        return null;
    }

    // _Id: 요청한 오브젝트 아이디(로그용)
    public GameObject SpawnEX(string _PrefabName, uint _Id)
    {
        DynamicPrefabPool pool = GetNamePool(_PrefabName);

        if (pool != null)
            return pool.SpawnEX();

        Debug.LogWarning("SpawnEX pool is NULL Id : " + _Id);
        return null;
    }

    // callback은 바로 불린다(풀이 없거나 HardLimit이면 null)
    public void SpawnAsync(string _PrefabName, uint _Id, Action<GameObject> callback)
    {
        callback(SpawnEX(_PrefabName, _Id));
    }

    /// <summary>
    /// No callback runs when the pool is missing.
    /// </summary>
    public void AsyncSpawn(int _PoolType, int _FileID, AsyncCallback callback)
    {
        DynamicPrefabPool pool = GetPool(_PoolType, _FileID);

        if (pool != null)
            pool.AsyncSpawn(callback);

        return;
    }

    /// <summary>
    /// Pops without OnSpawn, yet the instance still counts in SpawnCount.
    /// </summary>
    public GameObject Get(int _PoolType, int _FileID)
    {
        DynamicPrefabPool pool = GetPool(_PoolType, _FileID);

        if (pool != null)
            return pool.Pop();

        return null;
    }

    //ReturnSpawn
    public void Despawn(GameObject go)
    {
        // The owning pool comes from PrefabKind and PrefabIndex stored on the instance, which
        // InitPrefabPool sets on the prefab before instances are made.
        DynamicPoolObject poolObj = go.gameObject.GetComponent<DynamicPoolObject>();
        if (poolObj == null)
            return;

        DynamicPrefabPool pool = GetPool(poolObj.PrefabKind, poolObj.PrefabIndex);

        if (pool != null)
            pool.Despawn(go);
    }

    private DynamicPrefabPool GetPool( string _PoolTypeFileID)
    {
        DynamicPrefabPool pool;
        if (Pools.TryGetValue(_PoolTypeFileID, out pool) == false)
        {
            Debug.LogWarning("pool is NULL PoolTypeFileID : " + _PoolTypeFileID);
            return null;
        }
        return pool;
    }

    // 이름으로 찾은 풀, 프리팹이 아직 없으면 null
    public DynamicPrefabPool GetNamePool(string _PrefabName)
    {
        DynamicPrefabPool pool;
        if (string.IsNullOrEmpty(_PrefabName) || NamePools.TryGetValue(_PrefabName, out pool) == false || pool.Prefab == null)
        {
            Debug.LogWarning("pool is NULL PrefabName : " + _PrefabName);
            return null;
        }
        return pool;
    }

    public DynamicPrefabPool GetPool(int _PoolType, int _PrefabKind)
    {
        DynamicPrefabPool pool;
        if(Pools.TryGetValue(_PoolType + "_" + _PrefabKind, out pool) == false)
        {
            Debug.LogWarning("pool is NULL PoolType : " + _PoolType + " _PrefabKind : " + _PrefabKind);
            return null;
        }
        return pool;
    }

    public DynamicPrefabPool GetIfActivePool(int _PoolType, int _PrefabKind)
    {
        DynamicPrefabPool pool;
        if (Pools.TryGetValue(_PoolType + "_" + _PrefabKind, out pool) == false)
        {
            return null;
        }
        return pool;
    }

    /// <summary>
    /// Destroys idle instances and drops both name keys and the type_fileID key; instances still
    /// spawned remain, and their later Despawn finds no pool and returns.
    /// </summary>
    public bool RemovePool(int _PoolType, int _PrefabKind)
    {
        DynamicPrefabPool pool;

        if(Pools.TryGetValue(_PoolType + "_" + _PrefabKind, out pool) == false || pool == null )
        {
            return false;
        }

        pool.DestroyAll();
        NamePools.Remove(pool.PrefabName);
        if (pool.Prefab != null)
            NamePools.Remove(pool.Prefab.PrefabName);
        pool = null;
        Pools.Remove(_PoolType + "_" + _PrefabKind);

        return true;
    }

    /// <summary>
    /// Spawned instances are not destroyed; only idle ones are, before both maps are cleared.
    /// </summary>
    public void RemoveAll()
    {
        foreach(var item in Pools)
        {
            if(item.Value != null)
            {
                item.Value.DestroyAll();
            }
        }

        Pools.Clear();
        NamePools.Clear();

        return;
    }
}
