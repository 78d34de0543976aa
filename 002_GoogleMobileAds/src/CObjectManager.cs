/*
 * Keeps the scene's runtime objects in one dictionary per object type, each keyed by a uint id,
 * and registers itself as Global.ObjectMgr in Awake; the hero is always filed under the EOT_PC
 * bucket. The Net_Create handlers turn packet data into a CreateModelData, create and register the
 * object, then get its visible model from Global.DynamicPoolMgr. Characters are spawned at once
 * through CreateCharacterModelV2, while monsters and NPCs first go through CheckDynamicPool and
 * then CreateObjectModelAsync. Side maps track guild and PvP members by ObjectIdentity.m_Idx and
 * characters whose model was released, and CheckUnloadFromLoadCharacter and
 * CheckLoadingFromUnloadCharacter move characters between loaded and unloaded using the rectangle
 * from GetPCRect. Teardown returns models to the pool before entries leave the dictionaries, and
 * LoadLevelClear clears everything except the hero.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
public class CObjectManager : MonoBehaviour
{
    /// <summary>
    /// Stays null until the first AddCharacterMonster call creates it, so every reader below checks
    /// it for null before use.
    /// </summary>
    private Dictionary<uint, PacketDataDef.CHARACTER_MONSTERINFO> m_CharacterMonsterList;
    /// <summary>
    /// Awake seeds the EOT_PC, EOT_MONSTER and EOT_NPC buckets, and AddObject creates any other
    /// bucket on demand. Monsters, PCs, IsObject, RemoveObject, GetLoadPCCnt and
    /// CheckUnloadFromLoadCharacter index these three buckets directly, so they need Awake to have
    /// run first.
    /// </summary>
    private Dictionary<EOBJECT_TYPE, Dictionary<uint, CBaseObject>> m_Objects = new Dictionary<EOBJECT_TYPE, Dictionary<uint, CBaseObject>>();
    /// <summary>
    /// Keyed by the 64-bit ObjectIdentity.m_Idx, not by the uint object id. AddGuildMember fills
    /// it, and RemoveObject drops a character's entry when that character leaves the EOT_PC bucket.
    /// </summary>
    private Dictionary<ulong, CBaseObject> m_GuildMember = new Dictionary<ulong, CBaseObject>();
    /// <summary>
    /// Keyed like m_GuildMember by ObjectIdentity.m_Idx. AddPvpTeamMember fills it, and
    /// RemoveObject drops a character's entry when that character leaves the EOT_PC bucket.
    /// </summary>
    private Dictionary<ulong, CBaseObject> m_PvpTeamMember = new Dictionary<ulong, CBaseObject>();
    /// <summary>
    /// Holds characters whose model is released, keyed by object id. Entries also stay in the
    /// EOT_PC bucket, which is why GetLoadPCCnt subtracts this count from that bucket's count.
    /// </summary>
    private Dictionary<uint, CBaseObject> m_UnloadPC = new Dictionary<uint, CBaseObject>();
    /// <summary>
    /// Reused by Net_CreateNpc to build the two-line NPC name, and cleared before each use.
    /// </summary>
    private StringBuilder m_StringBuilder = new StringBuilder();
    /// <summary>
    /// Monster object ids gathered from the regen table by CalcRegenData.
    /// </summary>
    public HashSet<ushort> hashSetMon = new HashSet<ushort>();
    /// <summary>
    /// NPC object ids gathered from the regen table by CalcRegenData.
    /// </summary>
    public HashSet<ushort> hashSetNPC = new HashSet<ushort>();
    /// <summary>
    /// Monster model ids added by LoadFieldPreloadModelData, kept until ClearFieldPreloadModelData
    /// runs.
    /// </summary>
    public HashSet<uint> hashSetModelMon = new HashSet<uint>();
    /// <summary>
    /// NPC model ids added by LoadFieldPreloadModelData, kept until ClearFieldPreloadModelData
    /// runs.
    /// </summary>
    public HashSet<uint> hashSetModelNPC = new HashSet<uint>();
    /// <summary>
    /// Root transform for every model other than the hero's, created on first use by ObjectParents.
    /// </summary>
    private Transform m_ObjectParent;
    /// <summary>
    /// Root transform for the hero's model, created on first use by HeroParents.
    /// </summary>
    private Transform m_HeroParent;
    /// <summary>
    /// Layer index looked up once in Awake. LayerMask.NameToLayer gives -1 when no layer of that
    /// name is defined.
    /// </summary>
    private int LayerHero;
    /// <summary>
    /// Layer given to EOT_PC models and all their children when they are spawned.
    /// </summary>
    private int LayerCharacter;
    public CObjectManager()
    {
    }
    /// <summary>
    /// Only the first instance sets itself as Global.ObjectMgr. A later instance returns before
    /// creating its buckets or layers, so calls on it that index m_Objects directly find no
    /// buckets.
    /// </summary>
    private void Awake()
    {
        if (Global.ObjectMgr != null)
        {
            return;
        }
        Global.ObjectMgr = this;
        m_Objects.Add(EOBJECT_TYPE.EOT_PC, new Dictionary<uint, CBaseObject>());
        m_Objects.Add(EOBJECT_TYPE.EOT_MONSTER, new Dictionary<uint, CBaseObject>());
        m_Objects.Add(EOBJECT_TYPE.EOT_NPC, new Dictionary<uint, CBaseObject>());
        // The layers are looked up by the enum member's name, so the project's layer names must
        // match those names exactly.
        LayerHero = LayerMask.NameToLayer(ELayerName.POINTER_HERO.ToString());
        LayerCharacter = LayerMask.NameToLayer(ELayerName.POINTER_CHARACTER.ToString());
        // Only the unload delay gets a starting value here. The other timing properties start at 0
        // and UnloadRangeLimit starts at false.
        TimeOfUnloadLoadChaDelay = 0.5f;
    }
    /// <summary>
    /// Returns the live bucket, not a copy, so adding to or removing from it changes the manager's
    /// own state.
    /// </summary>
    public Dictionary<uint, CBaseObject> Monsters { get { return m_Objects[EOBJECT_TYPE.EOT_MONSTER]; } }
    /// <summary>
    /// The EOT_PC bucket also holds the hero, because AddObject files EOT_HERO under EOT_PC.
    /// </summary>
    public Dictionary<uint, CBaseObject> PCs { get { return m_Objects[EOBJECT_TYPE.EOT_PC]; } }
    /// <summary>
    /// Builds the object subclass that matches ObjType, initialises it from ModelData, and by
    /// default registers it. It returns null for any type outside the four listed, and also when
    /// registration fails because the id is already in the bucket. In that case the existing entry
    /// is kept and the new object is dropped. No model is spawned here.
    /// </summary>
    public CBaseObject CreateObject(EOBJECT_TYPE ObjType, ref CreateModelData ModelData, bool AddObjMgr = true)
    {
        CBaseObject BaseObject = null;
        switch (ObjType)
        {
            case EOBJECT_TYPE.EOT_HERO: BaseObject = new CHero(); break;
            case EOBJECT_TYPE.EOT_PC: BaseObject = new CCharacter(); break;
            case EOBJECT_TYPE.EOT_MONSTER: BaseObject = new CMonster(); break;
            case EOBJECT_TYPE.EOT_NPC: BaseObject = new CNpc(); break;
            default: return null;
        }
        // Init runs before registration because AddObject keys the entry by BaseObject.GetId().
        BaseObject.Init(ref ModelData);
        // With AddObjMgr false the object is returned without being registered, so the lookup
        // methods below will not find it.
        if (AddObjMgr && !AddObject(ObjType, ref BaseObject))
        {
            Debug.LogWarning(string.Format("AddObject rtn false. ObjType: {0} ID:{1}", ObjType, ModelData.m_Id));
            BaseObject = null;
            return null;
        }
        return BaseObject;
    }
    /// <summary>
    /// Does the same work as CreateObject, with a different warning text. Net_CreateMonster and
    /// Net_CreateNpc use it and attach the model later, through CreateObjectModelAsync once the
    /// pool is ready.
    /// </summary>
    public CBaseObject CreateAsyncObject(EOBJECT_TYPE ObjType, ref CreateModelData ModelData, bool AddObjMgr = true)
    {
        CBaseObject BaseObject = null;
        switch (ObjType)
        {
            case EOBJECT_TYPE.EOT_HERO: BaseObject = new CHero(); break;
            case EOBJECT_TYPE.EOT_PC: BaseObject = new CCharacter(); break;
            case EOBJECT_TYPE.EOT_MONSTER: BaseObject = new CMonster(); break;
            case EOBJECT_TYPE.EOT_NPC: BaseObject = new CNpc(); break;
            default: return null;
        }
        // Registration happens now, before any model exists. This lets CreateObjectModelAsync use
        // IsObject to tell whether the object was deleted while its asset was loading.
        BaseObject.Init(ref ModelData);
        if (AddObjMgr && !AddObject(ObjType, ref BaseObject))
        {
            Debug.LogWarning(string.Format("SetAsyncObjectData rtn false. ObjType: {0} Model Server ID:{1}", ObjType, ModelData.m_Id));
            return null;
        }
        return BaseObject;
    }
    /// <summary>
    /// Spawns a model from the dynamic pool by path, all at once. It activates the model,
    /// initialises it, then parents it and sets its layer by owner type. It returns null when the
    /// pool yields nothing or when the spawned object has no CBaseModelControl.
    /// </summary>
    public CBaseModelControl CreateObjectModel(ref CreateModelData ModelData, bool IgnoreModelLoadCnt = false)
    {
        CBaseModelControl BaseModel = null;
        // Spawn is keyed only by the model path, unlike SpawnEX and SpawnAsync below, which also
        // take the object id.
        GameObject GO = Global.DynamicPoolMgr.Spawn(ModelData.m_ModelPath);
        if (GO != null)
        {
            BaseModel = GO.GetComponent<CBaseModelControl>();
        }
        else
        {
            Debug.LogError("Dynamic PoolMgr GO == null");
        }
        // Both failure cases reach this check: a null GameObject, or a GameObject without the
        // component.
        if (BaseModel == null)
        {
            Debug.LogError(string.Format("CBaseModelControl == null Path:{0} Id:{1}", ModelData.m_ModelPath, ModelData.m_Id));
            return null;
        }
        BaseModel.gameObject.SetActive(true);
        BaseModel.Init(ref ModelData, IgnoreModelLoadCnt);
        // With an owner, only the hero and EOT_PC cases change layers, and SetChildLayer applies
        // that layer to every child as well. All other owner types keep the prefab's layer and are
        // only parented under the Objects root.
        if (ModelData.m_BaseObject != null)
        {
            switch (ModelData.m_BaseObject.GetObjectType())
            {
                case EOBJECT_TYPE.EOT_HERO:
                    {
                        BaseModel.UnitTransform.parent = HeroParents();
                        BaseModel.gameObject.layer = LayerHero;
                        GlobalUtill.SetChildLayer(BaseModel.transform, BaseModel.gameObject.layer);
                    }
                    break;
                case EOBJECT_TYPE.EOT_PC:
                    {
                        BaseModel.UnitTransform.parent = ObjectParents();
                        BaseModel.gameObject.layer = LayerCharacter;
                        GlobalUtill.SetChildLayer(BaseModel.transform, BaseModel.gameObject.layer);
                    }
                    break;
                default:
                    {
                        BaseModel.UnitTransform.parent = ObjectParents();
                    }
                    break;
            }
        }
        else
        {
            // Only the ownerless case sets a position. It is local to the Objects root, which is a
            // fresh GameObject at the origin, so it equals the world position as long as that root
            // is not moved.
            BaseModel.UnitTransform.parent = ObjectParents();
            BaseModel.UnitTransform.localPosition = ModelData.m_Pos;
        }
        return BaseModel;
    }
    /// <summary>
    /// Asynchronous counterpart of CreateObjectModel for monsters and NPCs. ModelData arrives by
    /// value and is captured by the callback, so the callback works on the snapshot taken at call
    /// time. When the asset arrives there are three outcomes. With no GameObject, the owner's model
    /// state is torn down. If the object is still registered, the model is attached. If the object
    /// was deleted in the meantime, the GameObject goes back to the pool.
    /// </summary>
    public void CreateObjectModelAsync(EOBJECT_TYPE type, CreateModelData ModelData, bool IgnoreModelLoadCnt = false)
    {
        // The hero and EOT_PC are refused here and log an error. The Net_Create handlers spawn
        // character models through CreateCharacterModelV2 instead.
        if ((type == EOBJECT_TYPE.EOT_HERO) || (type == EOBJECT_TYPE.EOT_PC))
        {
            Debug.LogError("Out of Range");
            return;
        }
        // Assigned only inside the callback, which may run after this method has returned.
        CBaseModelControl baseModel = null;
        // The callback is keyed by both model path and object id, so several objects that share
        // one model each get their own callback.
        Global.DynamicPoolMgr.SpawnAsync(ModelData.m_ModelPath, ModelData.m_Id, (GameObject GO) =>
        {
            if (GO != null)
            {
                baseModel = GO.GetComponent<CBaseModelControl>();
                if (baseModel == null)
                {
                    Debug.LogError(string.Format("CBaseModelControl == null Path:{0} Id:{1}", ModelData.m_ModelPath, ModelData.m_Id));
                    return;
                }
            }
            else
            {
                // When the pool delivers nothing, the owner's model state is released so the
                // object does not keep a partly built unit. Because EOT_PC never gets this far,
                // only ModelDestroy and Unit.Clear run on this path.
                if (ModelData.m_BaseObject != null)
                {
                    ModelData.m_BaseObject.ModelDestroy();
                    if (ModelData.m_BaseObject.Unit != null)
                    {
                        bool IsDespawner = false;
                        if (type == EOBJECT_TYPE.EOT_PC)
                        {
                            ModelData.m_BaseObject.UnloadEquip(true);
                            ModelData.m_BaseObject.WingRemoveEquip(true, false);
                            ModelData.m_BaseObject.CheckChangeScene();
                            IsDespawner = true;
                        }
                        ModelData.m_BaseObject.Unit.Clear();
                        if (IsDespawner)
                        {
                            ModelData.m_BaseObject.Unit.DespawnModelAni();
                        }
                    }
                }
                return;
            }
            // An object removed by DeleteObject or LoadLevelClear while its asset was loading is
            // no longer in the bucket. Its late model is then despawned instead of attached.
            if (IsObject(type, ModelData.m_Id))
            {
                baseModel.gameObject.SetActive(true);
                // Passes the captured copy by ref, so any change Init makes affects only this
                // callback's snapshot.
                baseModel.Init(ref ModelData, IgnoreModelLoadCnt);
                if (ModelData.m_BaseObject != null)
                {
                    switch (ModelData.m_BaseObject.GetObjectType())
                    {
                        case EOBJECT_TYPE.EOT_HERO:
                            {
                                baseModel.UnitTransform.parent = HeroParents();
                                baseModel.gameObject.layer = LayerHero;
                                GlobalUtill.SetChildLayer(baseModel.transform, baseModel.gameObject.layer);
                            }
                            break;
                        case EOBJECT_TYPE.EOT_PC:
                            {
                                baseModel.UnitTransform.parent = ObjectParents();
                                baseModel.gameObject.layer = LayerCharacter;
                                GlobalUtill.SetChildLayer(baseModel.transform, baseModel.gameObject.layer);
                            }
                            break;
                        default:
                            {
                                baseModel.UnitTransform.parent = ObjectParents();
                            }
                            break;
                    }
                }
                else
                {
                    baseModel.UnitTransform.parent = ObjectParents();
                    baseModel.UnitTransform.localPosition = ModelData.m_Pos;
                }
            }
            else
            {
                // The object is gone, but the owner reference in the snapshot may still carry a
                // unit, so that unit is cleared the same way as on the null-asset path.
                if (ModelData.m_BaseObject != null)
                {
                    ModelData.m_BaseObject.ModelDestroy();
                    if (ModelData.m_BaseObject.Unit != null)
                    {
                        bool IsDespawner = false;
                        if (type == EOBJECT_TYPE.EOT_PC)
                        {
                            IsDespawner = true;
                            ModelData.m_BaseObject.UnloadEquip(true);
                            ModelData.m_BaseObject.WingRemoveEquip(true, false);
                            ModelData.m_BaseObject.CheckChangeScene();
                        }
                        ModelData.m_BaseObject.Unit.Clear();
                        if (IsDespawner)
                        {
                            ModelData.m_BaseObject.Unit.DespawnModelAni();
                        }
                    }
                }
                // Returns the unused GameObject to the pool, so a later spawn can reuse it.
                Global.DynamicPoolMgr.Despawn(GO);
            }
            return;
        });
    }
    /// <summary>
    /// Returns false for a null object or an id already in the target bucket, and never overwrites
    /// an existing entry. EOT_HERO is stored under EOT_PC, so the hero's id shares one id space
    /// with other characters.
    /// </summary>
    public bool AddObject(EOBJECT_TYPE ObjType, ref CBaseObject BaseObject)
    {
        if (BaseObject == null)
        {
            return false;
        }
        if (ObjType == EOBJECT_TYPE.EOT_HERO)
        {
            ObjType = EOBJECT_TYPE.EOT_PC;
        }
        // Types other than the three seeded in Awake get their bucket the first time one of their
        // objects is added.
        if (!m_Objects.ContainsKey(ObjType))
        {
            m_Objects.Add(ObjType, new Dictionary<uint, CBaseObject>());
        }
        if (!m_Objects[ObjType].ContainsKey(BaseObject.GetId()))
        {
            m_Objects[ObjType].Add(BaseObject.GetId(), BaseObject);
        }
        else
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Looks up the bucket without ContainsKey, so it relies on the bucket for ObjType already
    /// existing. That holds for the three types seeded in Awake.
    /// </summary>
    private bool IsObject(EOBJECT_TYPE ObjType, uint ObjectId)
    {
        if (ObjType == EOBJECT_TYPE.EOT_HERO)
            ObjType = EOBJECT_TYPE.EOT_PC;
        return m_Objects[ObjType].ContainsKey(ObjectId);
    }
    /// <summary>
    /// Removes the id from its bucket. For characters, including the hero after folding, it also
    /// removes the guild and PvP entries by ObjectIdx and the unload entry by ObjectId. Missing
    /// keys are skipped.
    /// </summary>
    protected void RemoveObject(EOBJECT_TYPE ObjType, uint ObjectId, ulong ObjectIdx)
    {
        if (ObjType == EOBJECT_TYPE.EOT_HERO) ObjType = EOBJECT_TYPE.EOT_PC;
        if (m_Objects[ObjType].ContainsKey(ObjectId)) m_Objects[ObjType].Remove(ObjectId);
        // DeleteObject passes 0 as ObjectIdx when the object was not found. In that case only
        // guild or PvP entries keyed 0 can be removed.
        if (ObjType == EOBJECT_TYPE.EOT_PC) 
        {
            if (m_GuildMember.ContainsKey(ObjectIdx)) m_GuildMember.Remove(ObjectIdx);
            if (m_PvpTeamMember.ContainsKey(ObjectIdx)) m_PvpTeamMember.Remove(ObjectIdx);
            if (m_UnloadPC.ContainsKey(ObjectId)) m_UnloadPC.Remove(ObjectId);
        }
    }
    /// <summary>
    /// Empties every bucket and side map but keeps the buckets, so the methods that index m_Objects
    /// directly still work afterwards. Models are not despawned here; LoadLevelClear calls
    /// DeleteModelAll first for that.
    /// </summary>
    public void RemoveAllObjects()
    {
        Dictionary<EOBJECT_TYPE, Dictionary<uint, CBaseObject>>.Enumerator itr = m_Objects.GetEnumerator();
        while (itr.MoveNext())
        {
            Dictionary<uint, CBaseObject> TypedSet = itr.Current.Value;
            // Clearing the inner dictionaries does not change the outer one, so the outer
            // enumerator stays valid throughout.
            TypedSet.Clear();
        }
        m_GuildMember.Clear();
        m_PvpTeamMember.Clear();
        m_UnloadPC.Clear();
    }
    /// <summary>
    /// Searches all NPCs by their definition id and returns the first match. Dictionary enumeration
    /// order is not defined, so when several NPCs share a definition, which one comes back is not
    /// fixed. Entries that are not CNpc or have no definition are skipped.
    /// </summary>
    public CNpc GetObjectByNpcDefId(uint NpcDefId)
    {
        if (!m_Objects.ContainsKey(EOBJECT_TYPE.EOT_NPC))
            return null;
        Dictionary<uint, CBaseObject>.Enumerator itr = m_Objects[EOBJECT_TYPE.EOT_NPC].GetEnumerator();
        while (itr.MoveNext())
        {
            CNpc npc = itr.Current.Value as CNpc;
            if (npc == null)
                continue;
            if (!npc.m_NpcDef.HasValue)
                continue;
            if (npc.m_NpcDef.Value.Id == NpcDefId)
            {
                return npc;
            }
        }
        return null;
    }
    /// <summary>
    /// Same search as GetObjectByNpcDefId, over the monster bucket, comparing m_MonsterDef.Value.Id
    /// with a ushort.
    /// </summary>
    public CMonster GetObjectByMonsterId(ushort MonsterId)
    {
        if (!m_Objects.ContainsKey(EOBJECT_TYPE.EOT_MONSTER))
            return null;
        Dictionary<uint, CBaseObject>.Enumerator itr = m_Objects[EOBJECT_TYPE.EOT_MONSTER].GetEnumerator();
        while (itr.MoveNext())
        {
            CMonster monster = itr.Current.Value as CMonster;
            if (monster == null)
                continue;
            if (!monster.m_MonsterDef.HasValue)
                continue;
            if (monster.m_MonsterDef.Value.Id == MonsterId)
            {
                return monster;
            }
        }
        return null;
    }
    /// <summary>
    /// Searches the EOT_PC bucket by the 64-bit ObjectIdentity.m_Idx rather than by the uint key.
    /// Entries that are not CCharacter are skipped.
    /// </summary>
    public CCharacter GetObjectByCharacterIdx(ulong Idx)
    {
        if (!m_Objects.ContainsKey(EOBJECT_TYPE.EOT_PC))
            return null;
        Dictionary<uint, CBaseObject>.Enumerator itr = m_Objects[EOBJECT_TYPE.EOT_PC].GetEnumerator();
        while (itr.MoveNext())
        {
            CCharacter ch = itr.Current.Value as CCharacter;
            if (ch == null)
                continue;
            if (ch.ObjectIdentity.m_Idx == Idx)
            {
                return ch;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the live bucket, or null for a type that never had one. EOT_HERO maps to EOT_PC.
    /// </summary>
    public Dictionary<uint, CBaseObject> GetObjectDic(EOBJECT_TYPE ObjType)
    {
        if (ObjType == EOBJECT_TYPE.EOT_HERO)
            ObjType = EOBJECT_TYPE.EOT_PC;
        if (m_Objects.ContainsKey(ObjType))
            return m_Objects[ObjType];
        return null;
    }
    /// <summary>
    /// Calls SetName again with each stored ObjectIdentity.m_Name for every entry in the EOT_PC
    /// bucket, the hero included.
    /// </summary>
    public void ResetCharacterName()
    {
        if (!m_Objects.ContainsKey(EOBJECT_TYPE.EOT_PC))
            return;
        Dictionary<uint, CBaseObject>.Enumerator itr = m_Objects[EOBJECT_TYPE.EOT_PC].GetEnumerator();
        while (itr.MoveNext())
        {
            CBaseObject ch = itr.Current.Value;
            if (ch == null)
                continue;
            ch.SetName(ch.ObjectIdentity.m_Name);
        }
    }
    /// <summary>
    /// Returns null both for an unknown type and for an unknown id. EOT_HERO is looked up under
    /// EOT_PC.
    /// </summary>
    public CBaseObject GetObject(EOBJECT_TYPE ObjType, uint Id)
    {
        if (ObjType == EOBJECT_TYPE.EOT_HERO) ObjType = EOBJECT_TYPE.EOT_PC;
        if (m_Objects.ContainsKey(ObjType))
        {
            if (m_Objects[ObjType].ContainsKey(Id)) return m_Objects[ObjType][Id];
        }
        return null;
    }
    /// <summary>
    /// Returns 0 for a type with no bucket. The EOT_PC count includes the hero.
    /// </summary>
    public int GetObjectCnt(EOBJECT_TYPE ObjType)
    {
        if (ObjType == EOBJECT_TYPE.EOT_HERO) ObjType = EOBJECT_TYPE.EOT_PC;
        if (m_Objects.ContainsKey(ObjType))
            return m_Objects[ObjType].Count;
        return 0;
    }
    /// <summary>
    /// Tears down one object and unregisters it. If the id is not registered, the three known types
    /// still go through RemoveObject with index 0, and other types only log a warning. If it is
    /// registered, the model is destroyed, the unit is cleared and returned to the pool, and then
    /// RemoveObject runs with the object's real ObjectIdentity.m_Idx.
    /// </summary>
    public void DeleteObject(EOBJECT_TYPE ObjType, uint Id)
    {
        // The type is folded before the checks below, so deleting the hero follows the EOT_PC
        // teardown, including equipment and wing unloading.
        if (ObjType == EOBJECT_TYPE.EOT_HERO) ObjType = EOBJECT_TYPE.EOT_PC;
        CBaseObject BaseObject = GetObject(ObjType, Id);
        // Clears leftover side-map entries for an id that is no longer in its bucket; for EOT_PC
        // this includes the m_UnloadPC entry keyed by that id.
        if (BaseObject == null)
        {
            switch (ObjType)
            {
                case EOBJECT_TYPE.EOT_PC:
                case EOBJECT_TYPE.EOT_MONSTER:
                case EOBJECT_TYPE.EOT_NPC: RemoveObject(ObjType, Id, 0); break;
                default: Debug.LogWarning(string.Format("{0}:{1} == null", ObjType, Id)); return;
            }
        }
        else
        {
            // ModelDestroy runs even when Unit is null. The rest of the teardown needs a unit.
            BaseObject.ModelDestroy();
            if (BaseObject.Unit != null)
            {
                bool IsDespawner = false;
                // Only characters unload equipment and wings, call CheckChangeScene, and later
                // call DespawnModelAni after Unit.Clear.
                if (ObjType == EOBJECT_TYPE.EOT_PC)
                {
                    IsDespawner = true;
                    BaseObject.UnloadEquip(true);
                    BaseObject.WingRemoveEquip(true, false);
                    BaseObject.CheckChangeScene();
                }
                BaseObject.Unit.Clear();
                if (IsDespawner)
                {
                    BaseObject.Unit.DespawnModelAni();
                }
                // The unit's GameObject goes back to the dynamic pool rather than being destroyed,
                // so it can be spawned again.
                Global.DynamicPoolMgr.Despawn(BaseObject.Unit.gameObject);
            }
            // The index is read before removal, so the guild and PvP maps, which are keyed by
            // index, are cleaned too.
            RemoveObject(ObjType, Id, BaseObject.ObjectIdentity.m_Idx);
        }
    }
    /// <summary>
    /// Tears down every object's model but leaves all dictionaries untouched, so callers that want
    /// the entries gone also call RemoveAllObjects. With bHeroDelete false, the hero's model is
    /// kept. Compared with DeleteObject, CheckChangeScene is not called, and ModelDestroy and the
    /// equipment unload run even when Unit is null.
    /// </summary>
    public void DeleteModelAll(bool bHeroDelete)
    {
        Dictionary<EOBJECT_TYPE, Dictionary<uint, CBaseObject>>.Enumerator objDic = m_Objects.GetEnumerator();
        while (objDic.MoveNext())
        {
            Dictionary<uint, CBaseObject>.Enumerator itr = objDic.Current.Value.GetEnumerator();
            while (itr.MoveNext())
            {
                CBaseObject obj = itr.Current.Value;
                if (obj != null)
                {
                    // Objects whose type reports EOT_HERO are skipped only when bHeroDelete is
                    // false; the bucket they sit in does not matter.
                    if (bHeroDelete == false && obj.GetObjectType() == EOBJECT_TYPE.EOT_HERO)
                        continue;
                    obj.ModelDestroy();
                    bool IsDespawner = false;
                    // The test reads the object's own type, so a hero reporting EOT_HERO is not
                    // treated as EOT_PC here, and its equipment and wings are not unloaded even
                    // when bHeroDelete is true.
                    if (obj.GetObjectType() == EOBJECT_TYPE.EOT_PC)
                    {
                        obj.UnloadEquip(true);
                        obj.WingRemoveEquip(true, false);
                        IsDespawner = true;
                    }
                    // Despawning changes no dictionary, so both enumerators stay valid during the
                    // loop.
                    if (obj.Unit != null)
                    {
                        obj.Unit.Clear();
                        if (IsDespawner)
                            obj.Unit.DespawnModelAni();
                        Global.DynamicPoolMgr.Despawn(obj.Unit.gameObject);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The first object stored for an id is kept, and later calls with the same id are ignored.
    /// </summary>
    public void AddUnload(uint Id, CBaseObject obj)
    {
        if (!m_UnloadPC.ContainsKey(Id))
            m_UnloadPC.Add(Id, obj);
    }
    /// <summary>
    /// Counts every character in the unload map, including ones that have since finished loading
    /// and were not taken out by CheckLoadingFromUnloadCharacter.
    /// </summary>
    public int GetUnloadPCCnt()
    {
        return m_UnloadPC.Count;
    }
    /// <summary>
    /// The EOT_PC count includes the hero. For example, 10 entries with 3 unloaded gives 7.
    /// </summary>
    public int GetLoadPCCnt()
    {
        return m_Objects[EOBJECT_TYPE.EOT_PC].Count - m_UnloadPC.Count;
    }
    /// <summary>
    /// Builds the rectangle on the XZ plane around the hero that the load and unload checks use. T
    /// and B are offsets along Z and L and R along X. When Global.HERO is null the rectangle
    /// centres on the origin. When the hero has no unit, or the camera view is unknown, all four
    /// sides stay 0.
    /// </summary>
    public PCRect GetPCRect()
    {
        Vector3 Pos;
        PCRect rect = new PCRect();
        rect.L = 0;
        rect.R = 0;
        rect.T = 0;
        rect.B = 0;
        if (Global.HERO == null)
        {
            Pos = Vector3.zero;
        }
        else if (Global.HERO.Unit == null)
        {
            // Returns before the camera switch, so every side is 0.
            return (rect);
        }
        else
        {
            // Uses the unit's movement position from GetMoveWorldPos rather than its transform.
            Pos = Global.HERO.Unit.GetMoveWorldPos();
        }
        // The option value is cast straight to the enum; a value outside the four listed cases
        // takes the default branch.
        switch ((ECameraViewType)Global.GameMgr.m_Option.CameraViewIndex)
        {
            // Worked example: hero at x 100, z 50 gives L 79, R 121, T 74, B 41. The area reaches
            // further ahead along +Z than behind.
            case ECameraViewType.Long:
                {
                    rect.L = Pos.x - 21.0f;
                    rect.R = Pos.x + 21.0f;
                    rect.T = Pos.z + 24.0f;
                    rect.B = Pos.z - 9.0f;
                }
                break;
            case ECameraViewType.Short:
                {
                    rect.L = Pos.x - 17.0f;
                    rect.R = Pos.x + 17.0f;
                    rect.T = Pos.z + 20.0f;
                    rect.B = Pos.z - 9.0f;
                }
                break;
            case ECameraViewType.Front:
                {
                    rect.L = Pos.x - 19.0f;
                    rect.R = Pos.x + 19.0f;
                    rect.T = Pos.z + 40.0f;
                    rect.B = Pos.z - 9.0f;
                }
                break;
            case ECameraViewType.Front_Long:
                {
                    rect.L = Pos.x - 22.0f;
                    rect.R = Pos.x + 22.0f;
                    rect.T = Pos.z + 40.0f;
                    rect.B = Pos.z - 12.0f;
                }
                break;
            // Only a warning is logged, and the all-zero rectangle set above is returned.
            default:
                {
                    Debug.LogWarning("Out of Range ccc view index");
                }
                break;
        }
        return (rect);
    }
    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    public float TimeOfLastUnloadLoad { get; set; }
    /// <summary>
    /// Starts at 0.5 from Awake and is not read in this class.
    /// </summary>
    public float TimeOfUnloadLoadChaDelay { get; set; }
    /// <summary>
    /// Switches which characters CheckUnloadFromLoadCharacter picks. When false it picks those
    /// outside the test area, and when true those inside. That method sets it to true after a pass
    /// that collects nothing and back to false after a pass that collects something.
    /// </summary>
    public bool UnloadRangeLimit { get; set; }
    /// <summary>
    /// Releases up to UnloadCnt character models, chosen by position against GetPCRect. The hero
    /// and models still loading are never chosen. LongRange picks ContainsFromUnit over
    /// ContainsFromLoadArea as the test. The method returns true when the list of collected entries
    /// is not empty.
    /// </summary>
    public bool CheckUnloadFromLoadCharacter(int UnloadCnt, bool LongRange)
    {
        // The rectangle is built once, so every character in this pass is tested against the same
        // hero position.
        PCRect pcRect = GetPCRect();
        List<CBaseObject> DeleteList = new List<CBaseObject>();
        Dictionary<uint, CBaseObject>.Enumerator itr = m_Objects[EOBJECT_TYPE.EOT_PC].GetEnumerator();
        while (itr.MoveNext())
        {
            // Null entries and entries without a unit are collected, which makes the return value
            // true, but they do not count against UnloadCnt.
            if (itr.Current.Value == null)
            {
                DeleteList.Add(itr.Current.Value);
                continue;
            }
            if (itr.Current.Value.Unit == null)
            {
                DeleteList.Add(itr.Current.Value);
                continue;
            }
            // Compared by reference with Global.HERO, so the hero's own model is never released
            // here.
            if (itr.Current.Value == Global.HERO)
                continue;
            // A model that has not finished loading is left alone, so a load in progress is not
            // released.
            if (false == itr.Current.Value.Unit.LoadModelComplete)
                continue;
            Vector3 Pos = itr.Current.Value.Unit.GetMoveWorldPos();
            bool UnloadBoat = false;
            // UnloadRangeLimit inverts the test. For example, with it false and LongRange true, a
            // character for which ContainsFromUnit returns false is released.
            if (LongRange)
            {
                if (UnloadRangeLimit)
                {
                    if (pcRect.ContainsFromUnit(Pos.x, Pos.z))
                        UnloadBoat = true;
                }
                else
                {
                    if (false == pcRect.ContainsFromUnit(Pos.x, Pos.z))
                        UnloadBoat = true;
                }
            }
            else
            {
                if (UnloadRangeLimit)
                {
                    if (pcRect.ContainsFromLoadArea(Pos.x, Pos.z))
                        UnloadBoat = true;
                }
                else
                {
                    if (false == pcRect.ContainsFromLoadArea(Pos.x, Pos.z))
                        UnloadBoat = true;
                }
            }
            // UnloadBoat marks a character to release; the name is kept as it is in the code.
            if (UnloadBoat)
            {
                DeleteList.Add(itr.Current.Value);
                itr.Current.Value.Unit.ReleaseUnload();
                --UnloadCnt;
                // Counts down after each release, so UnloadCnt 2 stops after the second. A
                // starting UnloadCnt of 0 or less still releases one character, since the check
                // comes after the decrement.
                if (UnloadCnt <= 0)
                    break;
            }
        }
        // An empty pass sets UnloadRangeLimit so the next call tests the other side of the area.
        if (DeleteList.Count == 0)
        {
            if (false == UnloadRangeLimit)
            {
                UnloadRangeLimit = true;
            }
            return false;
        }
        // After a pass that collected something, the limit is turned off again.
        if (UnloadRangeLimit)
        {
            UnloadRangeLimit = false;
        }
        for (int i = 0; i < DeleteList.Count; ++i)
        {
            if (DeleteList[i] != null && DeleteList[i].Unit != null)
                DeleteList[i].Unit.ReleaseUnload();
        }
        return true;
    }
    public float TimeOfLastLoad { get; set; }
    public float TimeOfLoadChaDelay { get; set; }
    /// <summary>
    /// Respawns up to LoadCnt unloaded character models whose position lies inside the GetPCRect
    /// area, then removes them from m_UnloadPC. LongRange picks the test the same way as in the
    /// unload check. Entries that are null or have no unit are removed without any respawn.
    /// </summary>
    public void CheckLoadingFromUnloadCharacter(int LoadCnt, bool LongRange)
    {
        PCRect pcRect = GetPCRect();
        List<uint> DeleteList = new List<uint>();
        Dictionary<uint, CBaseObject>.Enumerator itr = m_UnloadPC.GetEnumerator();
        while (itr.MoveNext())
        {
            if (itr.Current.Value == null)
            {
                DeleteList.Add(itr.Current.Key);
                continue;
            }
            if (itr.Current.Value.Unit == null)
            {
                DeleteList.Add(itr.Current.Key);
                continue;
            }
            // Entries already loaded are skipped but kept in m_UnloadPC.
            if (true == itr.Current.Value.Unit.LoadModelComplete)
            {
                continue;
            }
            Vector3 Pos = itr.Current.Value.Unit.GetMoveWorldPos();
            bool UnloadBoat = false;
            // There is no UnloadRangeLimit here: loading only ever picks characters inside the
            // area.
            if (LongRange)
            {
                if (pcRect.ContainsFromUnit(Pos.x, Pos.z))
                    UnloadBoat = true;
            }
            else
            {
                if (pcRect.ContainsFromLoadArea(Pos.x, Pos.z))
                    UnloadBoat = true;
            }
            if (UnloadBoat)
            {
                DeleteList.Add(itr.Current.Key);
                // Spawns the model animation with zero vectors for the first two arguments and
                // true for the third.
                itr.Current.Value.Unit.SpawnModelAni(Vector3.zero, Vector3.zero, true);
                --LoadCnt;
                if (LoadCnt <= 0)
                    break;
            }
        }
        // Removal waits until the loop ends, because changing a Dictionary while enumerating it
        // makes the next MoveNext throw InvalidOperationException.
        for (int i = 0; i < DeleteList.Count; ++i)
        {
            m_UnloadPC.Remove(DeleteList[i]);
        }
    }
    /// <summary>
    /// Creates the Objects root on first use and again if it has been destroyed, since Unity's null
    /// check also matches destroyed objects.
    /// </summary>
    private Transform ObjectParents()
    {
        if (m_ObjectParent == null)
        {
            GameObject GO = new GameObject("Objects");
            // DontDestroyOnLoad keeps the root, and every model parented under it, alive across
            // scene loads.
            DontDestroyOnLoad(GO);
            m_ObjectParent = GO.transform;
        }
        return m_ObjectParent;
    }
    /// <summary>
    /// Same lazy creation as ObjectParents, for a separate Hero root that also survives scene
    /// loads.
    /// </summary>
    private Transform HeroParents()
    {
        if (m_HeroParent == null)
        {
            GameObject GO = new GameObject("Hero");
            DontDestroyOnLoad(GO);
            m_HeroParent = GO.transform;
        }
        return m_HeroParent;
    }
    /// <summary>
    /// Set by LoadLevelClear and checked by Net_CreateMonster and Net_CreateNpc, which refuse to
    /// create while it is true. Nothing in this class sets it back to false.
    /// </summary>
    public bool IsLevelClear { get; set; }
    /// <summary>
    /// Sets IsLevelClear, despawns every model except the hero's, empties every bucket and side
    /// map, and then registers the hero again under EOT_PC, so the hero is the only object left.
    /// </summary>
    public void LoadLevelClear()
    {
        IsLevelClear = true;
        // The models are despawned before RemoveAllObjects, because DeleteModelAll finds them by
        // walking the buckets.
        DeleteModelAll(false);
        RemoveAllObjects();
        // The hero has to be added back because RemoveAllObjects also cleared its entry.
        if (Global.HERO != null)
        {
            CBaseObject Hero = Global.HERO as CBaseObject;
            AddObject(EOBJECT_TYPE.EOT_HERO, ref Hero);
        }
    }
    /// <summary>
    /// Creates the local hero from a full login packet and returns false when no character
    /// definition exists for the race and class, or when CreateObject refuses the id. It copies the
    /// packet fields onto the hero and resets the per-hero managers. It then feeds them guild,
    /// skill, influence, item, booty, currency, quick-slot and cooldown lists, and only then spawns
    /// the model and the wing.
    /// </summary>
    public bool Net_CreateHero(PacketDataDef.CHARACTER_INFO Info, PacketDataDef.ITEM_INFO[] ItmeInfo, PacketDataDef.ITEM_COOLTIME_INFO[] ItemCoolTime, PacketDataDef.POINT_INFO[] PointInfo, PacketDataDef.POINT_CHARGE_INFO[] PointCharge, PacketDataDef.BOOTY_INFO[] BootyInfo,
        PacketDataDef.SKILL_INFO[] SkilInfo, PacketDataDef.INFLUENCE_INFO[] InfluenceInfo, PacketDataDef.QUICKSLOT_INFO[] QuickSlotInfo, PacketDataDef.WING_INFO[] WingInfo, PacketDataDef.CHARACTER_GUILDINFO[] GuildInfo)
    {
        // Both hero and other characters find their model through the character definition for
        // race and class.
        System.Nullable<SCharacterDEF> CharDef = IGlobal.DataMgr.GetCharacterDef(Info.Race, Info.Class);
        if (CharDef != null)
        {
            CreateModelData Model = new CreateModelData();
            Model.m_Id = Info.Id;
            Model.m_Pos.Set(Info.PosX, 0, Info.PosY);
            Model.m_DestPos.Set(Info.DestPosX, 0, Info.DestPosY);
            Model.m_Dir.Set(Info.DirX, 0, Info.DirY);
            Model.m_Name = Info.szName;
            Model.m_ModelPath = IGlobal.DataMgr.GetModelFileName(CharDef.Value.ModelId);
            Model.m_ModelType = EMODEL_TYPE.EMT_CHARACTER;
            Model.m_BaseObject = null;
            // Created as EOT_HERO but stored in the EOT_PC bucket, so it fails if another
            // character already holds the same id.
            CHero Character = CreateObject(EOBJECT_TYPE.EOT_HERO, ref Model, true) as CHero;
            if (Character != null)
            {
                Character.m_CharacterDef = CharDef;
                Character.ObjectIdentity.m_Idx = Info.Idx;
                // Guild fields start empty. When GuildInfo holds several entries, the last one
                // overwrites the others.
                Character.ObjectIdentity.m_GuildId = 0;
                Character.ObjectIdentity.m_GuildName = string.Empty;
                Character.ObjectInfo.m_Race = Info.Race;
                Character.ObjectInfo.m_Class = Info.Class;
                Character.ObjectInfo.m_Gender = Info.Gender;
                Character.ObjectInfo.m_Country = Info.Country;
                Character.ObjectInfo.m_Face = Info.Face;
                Character.ObjectInfo.m_Hair = Info.Hair;
                Character.ObjectInfo.m_Lev = Info.Lev;
                Character.ObjectInfo.m_Exp = (ulong)Info.Exp;
                Character.ObjectInfo.m_MaxExp = (ulong)Info.MaxExp;
                Character.ObjectInfo.m_TotalExp = (ulong)Info.TotalExp;
                Character.ObjectInfo.m_TransformId = Info.TransformId;
                Character.ObjectInfo.m_TransformLev = Info.TransformLev;
                Character.ObjectInfo.m_FieldId = Info.FieldId;
                Character.ObjectInfo.m_MoveSpeed = Info.MoveSpeed;
                Character.ObjectInfo.m_AttackSpeed = Info.AttackSpeed;
                Character.ObjectInfo.m_Size = Info.Size;
                Character.ObjectStatus.m_HP = Info.CurHp;
                Character.ObjectStatus.m_MaxHP = Info.MaxHp;
                Character.ObjectStatus.m_MP = Info.CurMp;
                Character.ObjectStatus.m_MaxMP = Info.MaxMp;
                Character.ObjectStatus.m_TP = Info.CurTp;
                Character.ObjectStatus.m_MaxTP = Info.MaxTp;
                Character.ObjectState.PVPState = (EOBJECT_PVPSTATE)Info.PvpState;
                Character.ObjectState.SetCharacterOption((ECHARACTER_OPTION)Info.Options);

                Character.SetRestric(Info.Restrict);

                // The managers are initialised before the loops below fill them, so the hero's
                // packet lists go into freshly reset managers.
                Global.QuestMgr.Init();
                Global.SkillMgr.Init();
                Global.SlotMgr.Init();
                Global.ItemMgr.Init();
                Global.VipMgr.Init();
                Global.BootyMgr.Init();
                Global.GuildMgr.Init();
                Global.AchieveMgr.Init();
                Global.PostMgr.Init();
                Global.PostMgr.ReqPostCount();
                Global.InDungeonMgr.Init();
                Global.FriendMgr.Init();
                Global.PartyMgr.ClearParty();
                Global.PartyMgr.UIReset();
                Global.WindowMgr.InitBaseWindow();
                // Unlike the same loop for other characters, this one also stores the guild in
                // Global.GuildMgr.
                if (GuildInfo != null)
                {
                    for (int i = 0; i < GuildInfo.Length; ++i)
                    {
                        Character.ObjectIdentity.m_GuildId = GuildInfo[i].GuildIdx;
                        Character.ObjectIdentity.m_GuildName = GuildInfo[i].szGuildName;
                        Global.GuildMgr.SetGuildId(GuildInfo[i].GuildIdx);
                        Global.GuildMgr.SetGuildName(GuildInfo[i].szGuildName);
                    }
                }
                if (SkilInfo != null)
                {
                    for (int i = 0; i < SkilInfo.Length; ++i)
                    {
                        Global.SkillMgr.AddHeroSkillLearnList(SkilInfo[i].SkillId, SkilInfo[i].CoolTime);
                    }
                }
                if (InfluenceInfo != null)
                {
                    for (int i = 0; i < InfluenceInfo.Length; ++i)
                    {
                        Global.InfluenceMgr.ApplyInfluence(InfluenceInfo[i], Character);
                    }
                }
                if (ItmeInfo != null)
                {
                    for (int i = 0; i < ItmeInfo.Length; ++i)
                    {
                        // The item position decides where it goes: 10000 and above is the
                        // warehouse, below is the inventory. For example, Pos 10003 is a warehouse
                        // item and Pos 25 an inventory item.
                        if (ItmeInfo[i].Pos >= 10000)
                        {
                            Global.ItemMgr.CreatWarehouseItem(ItmeInfo[i]);
                        }
                        else
                        {
                        Global.ItemMgr.CreatItem(ItmeInfo[i]);
                        }
                    }
                }
                if (BootyInfo != null)
                {
                    for (int i = 0; i < BootyInfo.Length; ++i)
                    {
                        Global.BootyMgr.AddBooty(BootyInfo[i]);
                    }
                }
                if (PointInfo != null)
                {
                    for (int i = 0; i < PointInfo.Length; ++i)
                    {
                        // Each entry's Type is cast to EPOINT_TYPE and its Balance stored for that
                        // currency.
                        Character.Money.SetCurrency((EPOINT_TYPE)PointInfo[i].Type, PointInfo[i].Balance);
                    }
                }
                if (PointCharge != null)
                {
                    for (int i = 0; i < PointCharge.Length; ++i)
                    {
                        // Charge times are set through Global.HERO, not the local Character.
                        Global.HERO.Money.SetCurrencyInitTime((EPOINT_TYPE)PointCharge[i].Type, PointCharge[i].InitTime);
                    }
                }
                if (QuickSlotInfo != null)
                {
                    for (int i = 0; i < QuickSlotInfo.Length; ++i)
                    {
                        Global.SlotMgr.AddQuitSlot(QuickSlotInfo[i]);
                    }
                }
                if (ItemCoolTime != null)
                {
                    for (int i = 0; i < ItemCoolTime.Length; ++i)
                    {
                        // Entries with a cooldown of 0 are skipped. Others are converted from
                        // milliseconds to seconds, for example 2500 becomes 2.5f.
                        if (ItemCoolTime[i].CoolTime != 0)
                        {
                            Global.ItemMgr.SetItemCoolTimeGroup(0, ItemCoolTime[i].GroupId, (float)ItemCoolTime[i].CoolTime/1000.0f);
                        }
                    }
                }

                // The skill UI refresh comes after the skill and quick-slot lists are loaded.
                Global.SlotMgr.UpdateSkillUI();
                // The model is spawned only after all data is applied, and the returned model
                // control is not used.
                CreateCharacterModelV2(Model);
                // Only the first WING_INFO entry is used, and the model's LoadModelComplete flag
                // is passed on to the wing.
                if (WingInfo != null)
                {
                    Character.CreateWing();
                    Character.Wing.Init(WingInfo[0].Grade, WingInfo[0].Exp, (EWING_STATE)WingInfo[0].State, WingInfo[0].CostumeId, true, Character.Unit.LoadModelComplete);
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Creates another character that the server reported nearby. It returns false when no
    /// character definition exists or when the id is already registered. After copying the packet
    /// data it equips visible items, applies influences, spawns the model and wing, and registers
    /// the character in the PvP and guild side maps.
    /// </summary>
    public bool Net_CreateCharacter(PacketDataDef.CHARACTER_INFO Info, PacketDataDef.CHARACTER_GUILDINFO[] GuildInfo, PacketDataDef.EQUIPITEM_INFO[] EquipItemInfo, PacketDataDef.INFLUENCE_INFO[] InfluenceInfo, PacketDataDef.WING_INFO[] WingInfo)
    {
        System.Nullable<SCharacterDEF> CharDef = IGlobal.DataMgr.GetCharacterDef(Info.Race, Info.Class);
        if (CharDef != null)
        {
            CreateModelData Model = new CreateModelData();
            Model.m_Id = Info.Id;
            Model.m_Pos.Set(Info.PosX, 0, Info.PosY);
            Model.m_DestPos.Set(Info.DestPosX, 0, Info.DestPosY);
            Model.m_Dir.Set(Info.DirX, 0, Info.DirY);
            Model.m_Name = Info.szName;
            Model.m_ModelPath = IGlobal.DataMgr.GetModelFileName(CharDef.Value.ModelId);
            Model.m_ModelType = EMODEL_TYPE.EMT_CHARACTER;
            Model.m_BaseObject = null;
            // CreateObject refuses an id already in the EOT_PC bucket, the hero's included, and
            // this method then returns false without touching the existing object.
            CCharacter Character = CreateObject(EOBJECT_TYPE.EOT_PC, ref Model, true) as CCharacter;
            if (Character != null)
            {
                Character.m_CharacterDef = CharDef;
                Character.ObjectIdentity.m_Idx = Info.Idx;

                Character.ObjectInfo.m_Race = Info.Race;
                Character.ObjectInfo.m_Class = Info.Class;
                Character.ObjectInfo.m_Gender = Info.Gender;
                Character.ObjectInfo.m_Country = Info.Country;
                Character.ObjectInfo.m_Face = Info.Face;
                Character.ObjectInfo.m_Hair = Info.Hair;
                Character.ObjectInfo.m_Lev = Info.Lev;
                Character.ObjectInfo.m_Exp = (uint)Info.Exp;
                Character.ObjectInfo.m_MaxExp = (uint)Info.MaxExp;
                Character.ObjectInfo.m_TotalExp = (ulong)Info.TotalExp;
                Character.ObjectInfo.m_TransformId = Info.TransformId;
                Character.ObjectInfo.m_TransformLev = Info.TransformLev;

                Character.ObjectInfo.m_FieldId = Info.FieldId;
                Character.ObjectInfo.m_MoveSpeed = Info.MoveSpeed;
                Character.ObjectInfo.m_AttackSpeed = Info.AttackSpeed;
                Character.ObjectInfo.m_Size = Info.Size;
                Character.ObjectStatus.m_HP = Info.CurHp;
                Character.ObjectStatus.m_MaxHP = Info.MaxHp;
                Character.ObjectStatus.m_MP = Info.CurMp;
                Character.ObjectStatus.m_MaxMP = Info.MaxMp;
                Character.ObjectStatus.m_TP = Info.CurTp;
                Character.ObjectStatus.m_MaxTP = Info.MaxTp;
                Character.ObjectState.PVPState = (EOBJECT_PVPSTATE)Info.PvpState;
                Character.ObjectState.SetState((EOBJECT_STATE)Info.State);
                Character.ObjectState.SetCharacterOption((ECHARACTER_OPTION)Info.Options);
                // TransformId 0 means not transformed; any other value sets IsTransform.
                Character.ObjectState.IsTransform = Info.TransformId != 0 ? true : false;

                Character.SetRestric(Info.Restrict);

                // Only the character's own identity is set here; Global.GuildMgr is left alone.
                if (GuildInfo != null)
                {
                    for (int i = 0; i < GuildInfo.Length; ++i)
                    {
                        Character.ObjectIdentity.m_GuildId = GuildInfo[i].GuildIdx;
                        Character.ObjectIdentity.m_GuildName = GuildInfo[i].szGuildName;
                    }
                }
                // Equipment entries whose item id has no definition are skipped.
                if (EquipItemInfo != null)
                {
                    for (int i = 0; i < EquipItemInfo.Length; ++i)
                    {
                        // Only the item id and enhancement are used to equip; each entry is
                        // applied to this character through Global.ItemMgr.
                        Nullable<SItemDEF> ItemDef = IGlobal.DataMgr.GetItemDef(EquipItemInfo[i].ItemId);
                        if (ItemDef != null)
                        {
                            Global.ItemMgr.EquipItem(Character, EquipItemInfo[i].Enhanced, ItemDef, true, false);
                        }
                    }
                }
                if (InfluenceInfo != null)
                {
                    for (int i = 0; i < InfluenceInfo.Length; ++i)
                    {
                        Global.InfluenceMgr.ApplyInfluence(InfluenceInfo[i], Character);
                    }
                }
                // The model is spawned after equipment and influences are applied.
                CreateCharacterModelV2(Model);
                if (WingInfo != null)
                {
                    Character.CreateWing();
                    Character.Wing.Init(WingInfo[0].Grade, WingInfo[0].Exp, (EWING_STATE)WingInfo[0].State, WingInfo[0].CostumeId, true, Character.Unit.LoadModelComplete);
                }
                // In the arena, a new character becomes the hero's target when the hero has none.
                if (Global.InDungeonMgr.Arena.IsArena)
                {
                    if (Global.HERO.GetTarget() == null)
                    {
                        Global.HERO.SetTarget(Character);
                    }
                }
                // This character goes on the minimap only in PvP, guild war, siege war or battle
                // modes.
                if (Global.InDungeonMgr.Pvp.IsPvp || Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar || Global.InDungeonMgr.Battle.IsBattle)
                {
                    if (Global.MiniMap != null)
                    {
                        Global.MiniMap.AddUnit(EOBJECT_TYPE.EOT_PC, Model, Character.ObjectIdentity.m_Idx);
                    }
                }
                // Each call checks membership itself and ignores an index already stored.
                AddPvpTeamMember(Character);
                AddGuildMember(Character);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Makes sure a pool exists for a model and calls PoolComplete when it is ready. The three
    /// handled states map to three actions. An empty pool is created and loading starts, with
    /// PoolComplete passed along. A pool still loading gets PoolComplete queued. A complete pool
    /// calls PoolComplete at once, before this method returns. For any other state, PoolComplete is
    /// not called.
    /// </summary>
    public void CheckDynamicPool(uint ModelId, int PreAlloc, int AllocBlock, bool HardLimit, int Limit, bool Cull, int CullAbove, float CullDelay, float PoolReleaseTime, bool AsyncAssetLoad, Action PoolComplete)
    {
        // An empty model path returns early, so PoolComplete never runs and the caller's model is
        // never spawned.
        string ModelPath = IGlobal.DataMgr.GetModelFileName(ModelId);
        if (string.IsNullOrEmpty(ModelPath))
        {
            Debug.LogWarning("MoedelFileName == null or empty... ModelId: " + ModelId);
            return;
        }
        switch (Global.DynamicPoolMgr.GetPoolState(ModelPath))
        {
            // The pool is registered first with all sizing settings, and then its asset is loaded.
            case EDYNAMIC_POOL_STATE.EmptyPool:
                {
                    Global.DynamicPoolMgr.AddPool(ModelPath, true, EDYNAMIC_POOL_TYPE.ModelFile, (int)ModelId, PreAlloc,
                        AllocBlock, HardLimit, Limit, Cull, CullAbove, CullDelay, PoolReleaseTime);
                    Global.DynamicPoolMgr.InitNullPrefabPool(0, (int)ModelId, AsyncAssetLoad, PoolComplete);
                }
                break;
            // The callback is added to the ones waiting for the asset already loading.
            case EDYNAMIC_POOL_STATE.LoadAsset:
                {
                    Global.DynamicPoolMgr.AddNullPrefabPoolEvent(0, (int)ModelId, PoolComplete);
                }
                break;
            case EDYNAMIC_POOL_STATE.Complete:
                {
                    PoolComplete();
                }
                break;
        }
    }
    /// <summary>
    /// Creates a monster from a spawn packet. The object is registered right away, and its model is
    /// spawned once the pool is ready. It returns false while a level clear is active or when no
    /// monster definition exists. It returns true for an id that is already registered, without
    /// doing anything more.
    /// </summary>
    public bool Net_CreateMonster(PacketDataDef.MONSTER_INFO MonsterInfo, PacketDataDef.INFLUENCE_INFO[] InfluenceInfo, PacketDataDef.PARENT_INFO[] ParentInfo)
    {
        if (IsLevelClear)
        {
            Debug.LogWarning("Net_CreateMonster IsLevelClear == true");
            return false;
        }
        System.Nullable<SMonsterDEF> Def = IGlobal.DataMgr.GetMonsterDef(MonsterInfo.Race);
        if (Def == null)
        {
            Debug.LogError("SMonsterDEF == null... Monster Id:" + MonsterInfo.Race);
            return false;
        }
        // Defaults apply to any class or memory level not listed below: 8 preallocated, cull above
        // 8, grow by 1.
        int PreAlloc = 8;
        int Limit = 8;
        int AllocBlock = 1;
        bool PoolReleaseTimeEnable = false;
        // A pool release time is used only inside a dungeon whose current scene definition has
        // MonsterPoolReleaseType 1.
        if (Global.InDungeonMgr.IsInDun)
        {
            if (Global.SceneMgr.CurrentDef != null)
            {
                if (Global.SceneMgr.CurrentDef.Value.MonsterPoolReleaseType == 1)
                    PoolReleaseTimeEnable = true;
            }
        }
        float ReleaseTime = 0.0f;
        // The monster class picks the pool size. Bosses never get a release time, and elites,
        // normal and battle monsters get 180 seconds when it is enabled.
        switch ((EMONSTER_CLASS)Def.Value.Class)
        {
            // Bosses keep AllocBlock at its default of 1.
            case EMONSTER_CLASS.EMCLASS_BOSS:
                PreAlloc = 1;
                Limit = 1;
                break;
            case EMONSTER_CLASS.EMCLASS_ELITE:
                PreAlloc = 1;
                Limit = 1;
                if (PoolReleaseTimeEnable)
                {
                    ReleaseTime = 180.0f;
                }
                break;
            case EMONSTER_CLASS.EMCLASS_NORMAL:
                // Worked example: a normal monster on LEVEL_2 gets 8 preallocated, cull above 12,
                // and grows by 4.
                switch (Global.GameMgr.m_Option.DevieMemoryLevel)
                {
                    case EDEVICE_MEMORY_LEVEL.LEVEL_1:
                        {
                            PreAlloc = 8;
                            Limit = 8;
                            AllocBlock = 4;
                        }
                        break;
                    case EDEVICE_MEMORY_LEVEL.LEVEL_2:
                        {
                            PreAlloc = 8;
                            Limit = 12;
                            AllocBlock = 4;
                        }
                        break;
                    case EDEVICE_MEMORY_LEVEL.LEVEL_3:
                        {
                            PreAlloc = 8;
                            Limit = 15;
                            AllocBlock = 4;
                        }
                        break;
                }
                if (PoolReleaseTimeEnable)
                {
                    ReleaseTime = 180.0f;
                }
                break;
            // Battle monsters preallocate 4, and their cull limit rises from 4 to 12 with the
            // memory level.
            case EMONSTER_CLASS.EMCLASS_BATTLE_NORMAL:
            case EMONSTER_CLASS.EMCLASS_BATTLE_ELITE:
                switch (Global.GameMgr.m_Option.DevieMemoryLevel)
                {
                    case EDEVICE_MEMORY_LEVEL.LEVEL_1:
                        {
                            PreAlloc = 4;
                            Limit = 4;
                            AllocBlock = 4;
                        }
                        break;
                    case EDEVICE_MEMORY_LEVEL.LEVEL_2:
                        {
                            PreAlloc = 4;
                            Limit = 8;
                            AllocBlock = 4;
                        }
                        break;
                    case EDEVICE_MEMORY_LEVEL.LEVEL_3:
                        {
                            PreAlloc = 4;
                            Limit = 12;
                            AllocBlock = 4;
                        }
                        break;
                }
                if (PoolReleaseTimeEnable)
                {
                    ReleaseTime = 180.0f;
                }
                break;
        }

        // Assigned only in the branch that continues, so the callback below always captures a
        // built model description.
        CreateModelData Model;
        // Set when the monster has a parent other than the hero, which keeps it off the minimap.
        bool bNotAddMap = false;
        if (IsObject(EOBJECT_TYPE.EOT_MONSTER, MonsterInfo.Id) == false)
        {
            Model = new CreateModelData();
            Model.m_Id = MonsterInfo.Id;
            Model.m_Pos.Set(MonsterInfo.PosX, 0, MonsterInfo.PosY);
            Model.m_DestPos.Set(MonsterInfo.DestPosX, 0, MonsterInfo.DestPosY);
            Model.m_Dir.Set(MonsterInfo.DirX, 0, MonsterInfo.DirY);
            Model.m_Name = IGlobal.DataMgr.GetNameText(Def.Value.NameId);
            Model.m_ModelPath = IGlobal.DataMgr.GetModelFileName(Def.Value.ModelId);
            Model.m_ModelType = EMODEL_TYPE.EMT_MONSTER;
            Model.m_BaseObject = null;
            // The object is registered now. The model follows later through the pool callback.
            CMonster Monster = CreateAsyncObject(EOBJECT_TYPE.EOT_MONSTER, ref Model) as CMonster;
            if (Monster != null)
            {
                Monster.m_MonsterDef = Def;
                Monster.ObjectInfo.m_Lev = MonsterInfo.Lev;
                Monster.ObjectInfo.m_Class = MonsterInfo.Class;
                Monster.ObjectInfo.m_FieldId = MonsterInfo.FieldId;
                Monster.ObjectInfo.m_MoveSpeed = MonsterInfo.MoveSpeed;
                Monster.ObjectInfo.m_AttackSpeed = MonsterInfo.AttackSpeed;
                Monster.ObjectInfo.m_Size = MonsterInfo.Size;
                // LifeTime arrives in milliseconds and is stored in seconds, for example 30000
                // becomes 30.
                Monster.ObjectInfo.m_LifeTime_sec = (float)MonsterInfo.LifeTime * 0.001f;
                Monster.ObjectStatus.m_HP = MonsterInfo.CurHp;
                Monster.ObjectStatus.m_MaxHP = MonsterInfo.MaxHp;
                Monster.ObjectState.SetState((EOBJECT_STATE)MonsterInfo.State);
                Monster.SetRestric(MonsterInfo.Restrict);
                if (InfluenceInfo != null)
                {
                    for (int i = 0; i < InfluenceInfo.Length; ++i)
                    {
                        Global.InfluenceMgr.ApplyInfluence(InfluenceInfo[i], Monster);
                    }
                }
                // Only the first parent entry is used, and its index is compared with the hero's.
                if (ParentInfo != null)
                {
                    Monster.SetParent(ParentInfo[0]);
                    if (ParentInfo[0].Idx != Global.HERO.GetIdx())
                    {
                        bNotAddMap = true;
                    }
                }
                else
                {
                    // A monster without a parent has its parent link reset.
                    Monster.ResetParent();
                }
            }
        }
        else
        {
            Debug.LogWarning("CheckDynamicPool [MONSTER] IsObject == false MonsterId:" + MonsterInfo.Id);
            // 이미 생성되어 있는 Monster라면 더 실행하지 않아야 한다.
            return true;
        }
        // The local Limit is passed as the cull threshold, while the hard limit is off with a
        // limit of 0. The cull delay is 20 seconds, and the release time is the one chosen above.
        CheckDynamicPool(Def.Value.ModelId, PreAlloc, AllocBlock, false, 0, true, Limit, 20.0f, ReleaseTime, false, () =>
        {
            CreateObjectModelAsync(EOBJECT_TYPE.EOT_MONSTER, Model);
            // The minimap entry is added right after the async spawn is requested, possibly before
            // the model exists.
            if (Global.MiniMap != null && false == bNotAddMap)
            {
                // Guild siege statues are never added to the minimap.
                if (Def.Value.Class != (byte)EMONSTER_CLASS.EMCLASS_GUILD_SIEGE_STATUE)
                {
                    Global.MiniMap.AddUnit(EOBJECT_TYPE.EOT_MONSTER, Model, 0);
                }
            }
        });
        return true;
    }
    /// <summary>
    /// Creates an NPC from a spawn packet, following the same plan as Net_CreateMonster. It also
    /// refuses NPCs whose packet state is dead, and it always uses a fixed single-model pool.
    /// </summary>
    public bool Net_CreateNpc(PacketDataDef.NPC_INFO Info)
    {
        if (IsLevelClear)
        {
            Debug.LogWarning("Net_CreateNpc IsLevelClear == true");
            return false;
        }
        // A dead NPC is refused before any lookup, so no object or model is created for it.
        if (Info.State == (byte)EOBJECT_STATE.EOBJECT_STATE_DIE)
        {
            Debug.LogWarning("CreateNpc... Info.State == EOBJECT_STATE.EOBJECT_STATE_DIE");
            return false;
        }
        System.Nullable<SNpcDEF> Def = IGlobal.DataMgr.GetNpcDef(Info.Race);
        if (Def == null)
        {
            Debug.LogError("SNpcDEF == null... Npc Id:" + Info.Id);
            return false;
        }
        // Assigned only in the branch that goes on to the pool call.
        CreateModelData Model;
        if (IsObject(EOBJECT_TYPE.EOT_NPC, Info.Id) == false)
        {
            Model = new CreateModelData();
            Model.m_Id = Info.Id;
            Model.m_Pos.Set(Info.PosX, 0, Info.PosY);
            Model.m_DestPos.Set(Info.DestPosX, 0, Info.DestPosY);
            Model.m_Dir.Set(Info.DirX, 0, Info.DirY);

            // The shared builder is cleared first, so no earlier name carries over.
            m_StringBuilder.Clear();
            // The display name has the job title on the first line and the NPC name on the second.
            m_StringBuilder.AppendFormat("{0}\n{1}", IGlobal.DataMgr.GetNameText(Def.Value.JobNameId), IGlobal.DataMgr.GetNameText(Def.Value.NameId));
            Model.m_Name = m_StringBuilder.ToString();
            Model.m_ModelPath = IGlobal.DataMgr.GetModelFileName(Def.Value.ModelId);
            Model.m_ModelType = EMODEL_TYPE.EMT_NPC;
            Model.m_BaseObject = null;
            // Registered before the model exists, so CreateObjectModelAsync can detect whether the
            // NPC was removed while loading.
            CNpc Npc = CreateAsyncObject(EOBJECT_TYPE.EOT_NPC, ref Model) as CNpc;
            if (Npc != null)
            {
                Npc.m_NpcDef = Def;
                Npc.ObjectInfo.m_Class = Info.Class;
                Npc.ObjectInfo.m_FieldId = Info.FieldId;
                Npc.ObjectInfo.m_MoveSpeed = Info.MoveSpeed;
                // The attack speed is fixed at 1.0 instead of coming from the packet.
                Npc.ObjectInfo.m_AttackSpeed = 1.0f;
                Npc.ObjectInfo.m_Race = Info.Race;
                Npc.ObjectState.SetState((EOBJECT_STATE)Info.State);
            }
        }
        else
        {
            Debug.LogWarning("CheckDynamicPool NPC IsObject == false");
            // 이미 생성되어 있는 Npc라면 더 실행하지 않아야 한다.
            return true;
        }
        // Pool of one preallocated model, growing by 1 and culled above 1 after 120 seconds, with
        // no release time.
        CheckDynamicPool(Def.Value.ModelId, 1, 1, false, 0, true, 1, 120.0f, 0.0f, false, () =>
        {
            CreateObjectModelAsync(EOBJECT_TYPE.EOT_NPC, Model);
            // NPCs are added to the minimap whenever one exists, with no parent or class filter.
            if (Global.MiniMap != null)
            {
                Global.MiniMap.AddUnit(EOBJECT_TYPE.EOT_NPC, Model, 0);
            }
        });
        return true;
    }
    /// <summary>
    /// Synchronous character model spawn through Spawn and InitV2 that returns success as a bool.
    /// Owners other than hero and EOT_PC get no parent, because this switch has no default branch.
    /// </summary>
    public bool CreateCharacterModel(CreateModelData ModelData, bool IgnoreScreenUserCNT)
    {
        CBaseModelControl BaseModel = null;
        GameObject GO = Global.DynamicPoolMgr.Spawn(ModelData.m_ModelPath);
        if (GO != null)
        {
            BaseModel = GO.GetComponent<CBaseModelControl>();
        }
        else
        {
            Debug.LogWarning("Dynamic PoolMgr GO == null");
        }
        if (BaseModel == null)
        {
            Debug.LogWarning(string.Format("CBaseModelControl == null Path:{0} Id:{1}", ModelData.m_ModelPath, ModelData.m_Id));
            return false;
        }
        BaseModel.gameObject.SetActive(true);
        // Uses InitV2 with a by-value ModelData, the same as CreateCharacterModelV2, rather than
        // Init with ref.
        BaseModel.InitV2(ModelData, IgnoreScreenUserCNT);
        // An ownerless model is parented under Objects and placed at m_Pos, the same as in the
        // other spawn methods.
        if (ModelData.m_BaseObject != null)
        {
            switch (ModelData.m_BaseObject.GetObjectType())
            {
                case EOBJECT_TYPE.EOT_HERO:
                    {
                        BaseModel.UnitTransform.parent = HeroParents();
                        BaseModel.gameObject.layer = LayerHero;
                        GlobalUtill.SetChildLayer(BaseModel.transform, BaseModel.gameObject.layer);
                    }
                    break;
                case EOBJECT_TYPE.EOT_PC:
                    {
                        BaseModel.UnitTransform.parent = ObjectParents();
                        BaseModel.gameObject.layer = LayerCharacter;
                        GlobalUtill.SetChildLayer(BaseModel.transform, BaseModel.gameObject.layer);
                    }
                    break;
            }
        }
        else
        {
            BaseModel.UnitTransform.parent = ObjectParents();
            BaseModel.UnitTransform.localPosition = ModelData.m_Pos;
        }
        return true;
    }
    /// <summary>
    /// Spawns a character model by path and id and returns it as CCharacterModelControl. When the
    /// pool gives nothing, the owner's unit is torn down the same way as for a deleted character,
    /// and null is returned. The result is also null when the prefab's component is some other
    /// CBaseModelControl type, even though that model was already initialised and parented.
    /// </summary>
    public CCharacterModelControl CreateCharacterModelV2(CreateModelData ModelData, bool IgnoreScreenUserCNT = false)
    {
        CBaseModelControl BaseModel = null;
        // SpawnEX takes the object id as well as the path, unlike Spawn.
        GameObject GO = Global.DynamicPoolMgr.SpawnEX(ModelData.m_ModelPath, ModelData.m_Id);
        if (GO != null)
        {
            BaseModel = GO.GetComponent<CBaseModelControl>();
            if (BaseModel == null)
            {
                Debug.LogError(string.Format("CBaseModelControl == null Path:{0} Id:{1}", ModelData.m_ModelPath, ModelData.m_Id));
                return null;
            }
        }
        else
        {
            // This teardown runs for any owner type, including the equipment, wing and
            // scene-change steps.
            if (ModelData.m_BaseObject != null)
            {
                ModelData.m_BaseObject.ModelDestroy();
                if (ModelData.m_BaseObject.Unit != null)
                {
                    ModelData.m_BaseObject.UnloadEquip(true);
                    ModelData.m_BaseObject.WingRemoveEquip(true, false);
                    ModelData.m_BaseObject.CheckChangeScene();
                    ModelData.m_BaseObject.Unit.Clear();
                    ModelData.m_BaseObject.Unit.DespawnModelAni();
                }
            }
            Debug.LogWarning("CreateCharacterModelV2... Dynamic PoolMgr GO == null");
            return null;
        }
        BaseModel.gameObject.SetActive(true);
        BaseModel.InitV2(ModelData, IgnoreScreenUserCNT);
        if (ModelData.m_BaseObject != null)
        {
            switch (ModelData.m_BaseObject.GetObjectType())
            {
                case EOBJECT_TYPE.EOT_HERO:
                    {
                        BaseModel.UnitTransform.parent = HeroParents();
                        BaseModel.gameObject.layer = LayerHero;
                        GlobalUtill.SetChildLayer(BaseModel.transform, BaseModel.gameObject.layer);
                    }
                    break;
                case EOBJECT_TYPE.EOT_PC:
                    {
                        BaseModel.UnitTransform.parent = ObjectParents();
                        BaseModel.gameObject.layer = LayerCharacter;
                        GlobalUtill.SetChildLayer(BaseModel.transform, BaseModel.gameObject.layer);
                    }
                    break;
                default:
                    {
                        BaseModel.UnitTransform.parent = ObjectParents();
                    }
                    break;
            }
        }
        else
        {
            BaseModel.UnitTransform.parent = ObjectParents();
            BaseModel.UnitTransform.localPosition = ModelData.m_Pos;
        }
        // The as cast turns a component of another model-control type into null.
        return BaseModel as CCharacterModelControl;
    }
    /// <summary>
    /// Adds a character only when the PvP manager reports its index as a team member. An index
    /// already stored is ignored.
    /// </summary>
    public void AddPvpTeamMember(CCharacter Character)
    {
        if (Character == null)
            return;
        // ContainsKey is checked first, so Add cannot throw on a repeated index.
        if (!m_PvpTeamMember.ContainsKey(Character.ObjectIdentity.m_Idx) &&
            Global.InDungeonMgr.Pvp.IsTeamMember(Character.ObjectIdentity.m_Idx))
            m_PvpTeamMember.Add(Character.ObjectIdentity.m_Idx, Character);
    }
    /// <summary>
    /// Adds a character only when the guild manager has member info for its index. An index already
    /// stored is ignored.
    /// </summary>
    public void AddGuildMember(CCharacter Character)
    {
        if (Character == null)
            return;
        if (!m_GuildMember.ContainsKey(Character.ObjectIdentity.m_Idx))
        {
            // The guild lookup runs only for indices not yet stored.
            if (Global.GuildMgr.GetGuildMemberInfo(Character.ObjectIdentity.m_Idx) != null)
                m_GuildMember.Add(Character.ObjectIdentity.m_Idx, Character);
        }
    }
    /// <summary>
    /// Returns the live map, so changes made by callers are seen by RemoveObject and
    /// RemoveAllObjects.
    /// </summary>
    public Dictionary<ulong, CBaseObject> GetGuildMember()
    {
        return m_GuildMember;
    }
    /// <summary>
    /// Returns the live map, so changes made by callers are seen by RemoveObject and
    /// RemoveAllObjects.
    /// </summary>
    public Dictionary<ulong, CBaseObject> GetPvpTeamMember()
    {
        return m_PvpTeamMember;
    }
    /// <summary>
    /// Creates the map on first use. The latest info for an id replaces any earlier one.
    /// </summary>
    public void AddCharacterMonster(PacketDataDef.CHARACTER_MONSTERINFO Info)
    {
        if (m_CharacterMonsterList == null)
            m_CharacterMonsterList = new Dictionary<uint, PacketDataDef.CHARACTER_MONSTERINFO>();
        // The existing entry is overwritten, so sending the same id again updates it in place.
        if (m_CharacterMonsterList.ContainsKey(Info.Id))
            m_CharacterMonsterList[Info.Id] = Info;
        else
            m_CharacterMonsterList.Add(Info.Id, Info);
    }
    /// <summary>
    /// Does nothing if the map was never created or the id is missing.
    /// </summary>
    public void RemoveCharacterMonster(uint Id)
    {
        if (m_CharacterMonsterList != null)
            m_CharacterMonsterList.Remove(Id);
    }
    /// <summary>
    /// Empties the map but keeps it allocated.
    /// </summary>
    public void RemoveCharacterMonsterAll()
    {
        if (m_CharacterMonsterList != null)
            m_CharacterMonsterList.Clear();
    }
    /// <summary>
    /// Returns null when the map was never created or has no entry for the id.
    /// </summary>
    public PacketDataDef.CHARACTER_MONSTERINFO? GetCharacterMonster(uint Id)
    {
        if (m_CharacterMonsterList != null)
        {
            if (m_CharacterMonsterList.ContainsKey(Id))
                return m_CharacterMonsterList[Id];
        }
        return null;
    }
    /// <summary>
    /// Searches every entry for a matching Race and returns false when the map is empty or was
    /// never created.
    /// </summary>
    public bool IsCharacterMonster(ushort Race)
    {
        if (m_CharacterMonsterList != null)
        {
            Dictionary<uint, PacketDataDef.CHARACTER_MONSTERINFO>.Enumerator itr = m_CharacterMonsterList.GetEnumerator();
            while (itr.MoveNext())
            {
                PacketDataDef.CHARACTER_MONSTERINFO Info = itr.Current.Value;
                if (Info.Race == Race)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Empties both regen sets, so the next CalcRegenData call rebuilds them.
    /// </summary>
    public void ClearCalcRegenData()
    {
        hashSetMon.Clear();
        hashSetNPC.Clear();
    }
    /// <summary>
    /// Collects the distinct monster and NPC object ids from every regen list in the data table.
    /// Entries of any other object type are ignored.
    /// </summary>
    public void CalcRegenData()
    {
        // Skips the rebuild only when both sets already have entries. If one is empty, the whole
        // table is walked again, and ids already present are not added twice.
        if (hashSetMon.Count != 0 && hashSetNPC.Count != 0) return;
        Dictionary<ushort, List<SRegenDataDEF>>.Enumerator itr = IGlobal.DataMgr.GetRegenDataDef().dic.GetEnumerator();
        while (itr.MoveNext())
        {
            for (int regenIndex = 0; regenIndex < itr.Current.Value.Count; ++regenIndex)
            {
                // The continue statements inside this switch move on to the next entry of the for
                // loop.
                switch ((EOBJECT_TYPE)itr.Current.Value[regenIndex].ObjectType)
                {
                    case EOBJECT_TYPE.EOT_MONSTER:
                        {
                            if (hashSetMon.Contains(itr.Current.Value[regenIndex].ObjectId))
                                continue;
                            hashSetMon.Add(itr.Current.Value[regenIndex].ObjectId);
                        }
                        break;
                    case EOBJECT_TYPE.EOT_NPC:
                        {
                            if (hashSetNPC.Contains(itr.Current.Value[regenIndex].ObjectId))
                                continue;
                            hashSetNPC.Add(itr.Current.Value[regenIndex].ObjectId);
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Adds the monster and NPC model ids listed for a field to the preload sets and returns true.
    /// It returns false when the field or its model list is missing, or when the field's load type
    /// does not include the bit with value 2. Ids add up across calls until
    /// ClearFieldPreloadModelData runs.
    /// </summary>
    public bool LoadFieldPreloadModelData(ushort FieldID)
    {
        Nullable<SFieldDEF> FieldDef = IGlobal.DataMgr.GetFieldDef(FieldID);
        if (FieldDef == null) return false;

        List<SFieldModelDef> FieldModelDefList = IGlobal.DataMgr.GetFieldModelDef(FieldDef.Value.Id);
        if (FieldModelDefList == null) return false;

        // Only the bit with value 2 matters: RegenFileLoadType 3 gives 3 & 2 = 2 and goes on,
        // while 1 gives 0 and returns false.
        if ((FieldDef.Value.RegenFileLoadType & 2) == 0)
            return false;

        // Entries of types other than monster and NPC are skipped, and HashSet ignores repeated
        // model ids.
        for (int i = 0; i < FieldModelDefList.Count; ++i)
        {
            SFieldModelDef FieldModelDef = FieldModelDefList[i];
            switch ((EOBJECT_TYPE)FieldModelDef.ObjectType)
            {
                case EOBJECT_TYPE.EOT_MONSTER: hashSetModelMon.Add(FieldModelDef.ModelId); break;
                case EOBJECT_TYPE.EOT_NPC: hashSetModelNPC.Add(FieldModelDef.ModelId); break;
            }
        }
        return true;
    }
    /// <summary>
    /// Empties both preload sets, so the next LoadFieldPreloadModelData call starts from nothing.
    /// </summary>
    public void ClearFieldPreloadModelData()
    {
        hashSetModelMon.Clear();
        hashSetModelNPC.Clear();
    }
}
