/*
 * Abstract base for in-world objects that holds their identity, state, stats and current target,
 * and passes movement, animation, naming and effect requests on to an attached model control
 * (Unit). Most model, equipment, wing and transform hooks are virtual stubs that only log until a
 * subclass overrides them, while Init and ModelDestroy must be implemented. Identity and state
 * exist from construction; info, status, extended status and influence objects are created lazily
 * on their first property read. UpdateNameCard rebuilds the floating name text from identity
 * fields and the current scene's PvP rules whenever the name, guild or (on request) job data
 * changes. Movement and animation helpers return false or do nothing while no Unit is attached.
 */
using System;
using UnityEngine;
using Navigation;
using System.Text;

public abstract class CBaseObject
{
    /// <summary>
    /// 각종 상태 정보에 관한 멤버들(Dead/Attack/Move/Skill)은 여기에
    /// </summary>
    protected CObjectState m_ObjectState = new CObjectState();
    /// <summary>
    /// Identity (id, idx, type, names, guild id, name-enable flag) is created with the object, so
    /// GetId, GetIdx and GetObjectType work before any model exists.
    /// </summary>
    protected CBaseObjectIdentity m_ObjectIdentity = new CBaseObjectIdentity();

    /// <summary>
    /// Model control that movement, naming, animation and effect calls are routed through; it stays
    /// null until assigned through Unit, and most helpers below return false or skip their work
    /// while it is null.
    /// </summary>
    protected CBaseModelControl m_UnitControl;

    public CSkillAction m_SkillAction;

    public int m_TargetIndex;
    public int m_TargetCount;

    protected CBaseObject()
    {
    }

    public CBaseModelControl Unit
    {
        get { return m_UnitControl; }
        set { m_UnitControl = value; }
    }

    public CSkillAction SkillAct
    {
        get { return m_SkillAction; }
        set { m_SkillAction = value; }
    }

    public CObjectState ObjectState
    {
        get { return m_ObjectState; }
    }

    public CBaseObjectIdentity ObjectIdentity
    {
        get
        {
            return m_ObjectIdentity;
        }
    }

    /// <summary>
    /// These stay null until the matching property is first read. SetObjectRadius, SetMoveSpeed and
    /// SetAttackSpeed write m_ObjectInfo directly rather than through ObjectInfo, so the info
    /// object must already exist before they are called.
    /// </summary>
    protected CBaseObjectInfo m_ObjectInfo = null;
    protected CBaseObjectStatus m_ObjectStatus = null;
    protected CBaseObjectStatusEx m_ObjectStatusEx = null;


    public CBaseObjectInfo ObjectInfo
    {
        get
        {
            // Created on first access, so reading ObjectInfo never returns null.
            if (m_ObjectInfo == null)
                m_ObjectInfo = new CBaseObjectInfo();
            
            return m_ObjectInfo;
        }
    }

    public CBaseObjectStatus ObjectStatus
    {
        get
        {
            if (m_ObjectStatus == null)
                m_ObjectStatus = new CBaseObjectStatus();

            return m_ObjectStatus;
        }
    }

    public CBaseObjectStatusEx ObjectStatusEx
    {
        get
        {
            if (m_ObjectStatusEx == null)
                m_ObjectStatusEx = new CBaseObjectStatusEx();

            return m_ObjectStatusEx;
        }
    }

    /// <summary>
    ///  기존 인덱스 에서 주체/대상을 구별하기 위해  CBaseObject 로 수정함
    /// </summary>

    protected CBaseObject m_Target;

    /// <summary>
    /// Created on the first ObjectInfluence read, with this object passed in as its owner.
    /// </summary>
    protected CInfluence m_Influence;
    public CInfluence ObjectInfluence
    {
        get
        {
            if (m_Influence == null)
                m_Influence = new CInfluence(this);

            return m_Influence;
        }
    }

    protected CEquipItemInfo m_EquipItemInfo;
    public CEquipItemInfo EquipItemInfo
    {
        get { return m_EquipItemInfo; }
    }

    /// <summary>
    /// Base versions of the model, equipment, wing and transform hooks from here on only log a
    /// reminder and return null, false or nothing; a caller gets a real result only from a subclass
    /// override.
    /// </summary>
    public virtual CTransformManager TransformMgr
    {
        get { UnityEngine.Debug.LogWarning("override me"); return null; }
    }

    public virtual CWing Wing
    {
        get { return null; }
    }

    public virtual void CreateWing()
    {
        UnityEngine.Debug.LogWarning("override me");
    }

    // 각 CBaseObject에서 구현해줘야 함.
    public abstract void Init(ref CreateModelData Data);
    public virtual void CreateModelComplete(){ UnityEngine.Debug.Log("override me"); }
    public virtual void CreateModelCompleteV2(bool Unload) { UnityEngine.Debug.Log("override me"); }
    public virtual void CreateUnitComplete() { UnityEngine.Debug.Log("override me"); }
    public virtual void Update(){ }
    public abstract void ModelDestroy();
    public virtual void OnTriggerEnter(Collider other){ UnityEngine.Debug.Log("override me"); }
    public virtual void CalcLoadModelCnt() { UnityEngine.Debug.Log("override me"); }

    public virtual void EquipItems(bool ItemRemove = false) { UnityEngine.Debug.Log("override me"); }
    public virtual void EquipWing() { UnityEngine.Debug.Log("override me"); }

    public virtual void SetCheckLoadModelTime() { UnityEngine.Debug.Log("override me"); }
    public virtual void CheckLoadModel() { UnityEngine.Debug.Log("override me"); }

    /// <summary>
    /// 장착중인 아이템인지 확인 : 장착중이면 FALSE 장착중이지 않다면 TRUE
    /// </summary>
    /// <param name="Pos"></param>
    /// <returns></returns>
    public virtual bool CheckItemNormal(EITEM_EQUIP Pos){ UnityEngine.Debug.Log("override me"); return false; }

    /// <summary>
    /// 장비 장착
    /// </summary>
    /// <param name="Type"></param>
    /// <param name="bBasePartsActive"></param>
    /// <param name="bAsync"></param>
    public virtual void ItemEquip(EITEM_EQUIP Type, bool bBasePartsActive, bool bAsync, bool bVisbile, byte Enhance, SItemDEF? ItemDef, bool ItemRemove)
    {
        UnityEngine.Debug.Log("override me");
    }

    public virtual void WingEquip(bool bBasePartsActive, bool bAsync, bool bVisible)
    {
        UnityEngine.Debug.Log("override me");
    }
    public virtual void WingRemoveEquip(bool deleteObject, bool Unload = false)
    {
        UnityEngine.Debug.Log("override me");
    }
    /// <summary>
    /// 장비 제거
    /// </summary>
    /// <param name="Type"></param>
    public virtual void ItemRemoveEquip(EITEM_EQUIP Type, bool Async, bool CheckCoustume = true)
    {
        UnityEngine.Debug.Log("override me");
    }

    public virtual void ItemEquipLoadModel(EITEM_EQUIP Type)
    {
        UnityEngine.Debug.Log("override me");
    }

    public virtual void ItemRemoveEquipModel(EITEM_EQUIP Type)
    {
        UnityEngine.Debug.Log("override me");
    }

    public virtual void UnloadEquip(bool Release = true)
    {
        UnityEngine.Debug.Log("override me");
    }

    public virtual void UpdateTransform()
    {
        UnityEngine.Debug.Log("override me");
    }

    public virtual void TransformEquip(ECHAR_PARTS Type, uint ModelId)
    {
        UnityEngine.Debug.Log("override me");
    }
    public virtual void TransformRemoveEquip(ECHAR_PARTS Type)
    {
        UnityEngine.Debug.Log("override me");
    }

    public virtual void TransformEquipProcess(ECHAR_PARTS Type, bool bActive)
    {
        UnityEngine.Debug.Log("override me");
    }

    public virtual void SynRestricEff()
    {
        UnityEngine.Debug.Log("override me");
    }


    /// <summary>
    /// 부모 체크
    /// </summary>
    /// <param name="ParentIdx"></param>
    /// <returns></returns>
    public virtual bool IsParent(ulong ParentIdx)
    {
        UnityEngine.Debug.Log("override me");
        return false;
    }

    public virtual bool IsLevel() { return true; }

    public virtual uint GetHurtSoundID()
    {
        return 0;
    }

    /// <summary>
    /// Starts from the normal color for this object's type and replaces it with the PK color when
    /// the active PvP rule makes this object hostile. PK always does; ALL does unless the local
    /// player is in a party with this object; GUILD does unless both share a guild id; TEAM does
    /// unless the dungeon PvP roster lists it as a team member. Only one branch can match, because
    /// each one compares the same PVPState.
    /// </summary>
    private string SetPvpColor()
    {
        string Color = NameCardColor.GetNameColor(GetObjectType());

        //내가 PVP 상태라면
        if (ObjectState.PVPState == EOBJECT_PVPSTATE.PK)
            Color = NameCardColor.PkColor;

        //모두 허용일시
        if (ObjectState.PVPState == EOBJECT_PVPSTATE.ALL)
        {
            //파티원인지 체크 아니라면 pk
            if (Global.PartyMgr.IsParty == false || Global.PartyMgr.IsPartyMember(m_ObjectIdentity.m_Idx) == false)
                Color = NameCardColor.PkColor; // 푸른색/붉은색
        }

        //길드
        if (ObjectState.PVPState == EOBJECT_PVPSTATE.GUILD)
        {
            //길드가 없거나 길드가 다르면 Pk
			if (Global.GuildMgr.IsGuild == false || ObjectIdentity.m_GuildId != Global.GuildMgr.GuildId )
                Color = NameCardColor.PkColor;
        }

        // Team membership is looked up in the dungeon PvP manager by this object's 64-bit idx, not
        // by its id.
        if (ObjectState.PVPState == EOBJECT_PVPSTATE.TEAM)
        {
            if (Global.InDungeonMgr.Pvp.IsTeamMember(m_ObjectIdentity.m_Idx) == false)
            {
                Color = NameCardColor.PkColor;
            }
        }

        return Color;
    }

    /// <summary>
    /// object의 name정보 세팅하기
    /// </summary>
    public virtual void SetName(string Name)
    {
        m_ObjectIdentity.m_Name = Name;
        UpdateNameCard();
    }

    /// <summary>
    /// object의 길드 정보 세팅하기
    /// </summary>
    /// <param name="Name"></param>
    public virtual void SetGulidName(string Name)
    {
        m_ObjectIdentity.m_GuildName = Name;
        UpdateNameCard();
    }

    public virtual void SetJobName(string Name, bool bUpdate)
    {
        m_ObjectIdentity.m_JobName = Name;
        if (bUpdate) UpdateNameCard();
    }


    /// <summary>
    /// Only stores the flag unless bUpdate is true. Callers can set several fields with updates off
    /// and then call UpdateNameCard once.
    /// </summary>
    public void SetNameEnable(bool bEnable, bool bUpdate = false)
    {
        m_ObjectIdentity.m_SetNameEnable = bEnable;

		if (bUpdate)
			UpdateNameCard();
    }

    /// <summary>
    /// Builds the name-card text and height and pushes them to the model control; nothing happens
    /// without a Unit. A disabled name or an empty name clears the card to an empty string. The
    /// height starts at 0.8 and grows by 0.2 for each extra line: with both a job and a guild name
    /// it reaches 1.2, with neither it stays at 0.8.
    /// </summary>
    public virtual void UpdateNameCard()
    {
        if (m_UnitControl != null)
        {
            if (m_ObjectIdentity.m_SetNameEnable)
            {
                string Color = NameCardColor.GetNameColor(GetObjectType());
                float fHeight = 0.8f;

                if (GetObjectType() == EOBJECT_TYPE.ENEMY)
                {
                    // Only enemies in a scene whose definition has a PvP type other than PT_NONE
                    // get the PvP-dependent color; every other object keeps its type color.
                    if (Global.SceneMgr.CurrentDef != null && Global.SceneMgr.CurrentDef.Value.PvpType != (ushort)EPvpType.PT_NONE)
                    {
                        Color = SetPvpColor();
                    }
                }

                if (!string.IsNullOrEmpty(m_ObjectIdentity.m_Name))
                {
                    System.Text.StringBuilder NameAndGulidName = new System.Text.StringBuilder();
                    bool IsChampionBattle = false;

                    if (GetObjectType() == EOBJECT_TYPE.ENEMY)
                    {
                        // In championship scenes, an enemy that is not in the local player's party
                        // gets interface text 447 formatted with m_Id + 1000 in place of its job,
                        // guild and name, so an id of 5 is shown as 1005.
                        if (Global.SceneMgr.CurrentDef != null && Global.SceneMgr.CurrentDef.Value.PvpType == (ushort)EPvpType.CHAMPIONSHIP)
                        {
                            if (Global.PartyMgr.IsParty == false || Global.PartyMgr.IsPartyMember(m_ObjectIdentity.m_Idx) == false)
                            {
                                NameAndGulidName.AppendFormat(IGlobal.DataMgr.GetInterFaceText(447), m_ObjectIdentity.m_Id + 1000u);
                                IsChampionBattle = true;
                            }
                        }
                    }

                    // Normal layout, one line each: job name, then guild name with its own color
                    // prefix, then the colored object name last. An empty job or guild name adds
                    // no line and no height.
                    if( IsChampionBattle == false )
                    {
                        if (!string.IsNullOrEmpty(m_ObjectIdentity.m_JobName))
                        {
                            NameAndGulidName.Append(m_ObjectIdentity.m_JobName);
                            NameAndGulidName.AppendLine();
                            fHeight += 0.2f;
                        }
                        
                        if (!string.IsNullOrEmpty(m_ObjectIdentity.m_GuildName))
                        {
                            NameAndGulidName.AppendFormat("[FFFF00]{0}", m_ObjectIdentity.m_GuildName);
                            NameAndGulidName.AppendLine();
                            fHeight += 0.2f;
                        }

                        NameAndGulidName.AppendFormat("{0}{1}", Color, m_ObjectIdentity.m_Name);
                    }

                    // The championship path also reaches here and keeps the starting height of
                    // 0.8, since it never adds lines.
                    m_UnitControl.SetName(NameAndGulidName.ToString());

                    // Target dummies keep whatever name height their model control already has.
                    if( GetObjectType() != EOBJECT_TYPE.TARGET_DUMMY )
                    {
                        m_UnitControl.SetNameHeight(fHeight);
                    }
                }
                else
                {
                    // A null or empty name clears the card even while names are enabled.
                    m_UnitControl.SetName(string.Empty);
                }

            }
            else
            {
                m_UnitControl.SetName(string.Empty);
            }
        }
    }

    /// <summary>
    /// objectid 받아오기
    /// </summary>
    /// <returns></returns>
    public uint GetId()
    {
        return m_ObjectIdentity.m_Id;
    }

    /// <summary>
    /// Idx is the 64-bit value that party and team checks compare against; GetId returns the
    /// separate 32-bit id.
    /// </summary>
    public UInt64 GetIdx()
    {
        return m_ObjectIdentity.m_Idx;
    }

    public EOBJECT_TYPE GetObjectType()
    {
        return m_ObjectIdentity.m_Type;
    }

    /// <summary>
    /// object의 target 세팅하기
    /// </summary>
    /// <param name="Target"></param>
    public virtual void SetTarget(CBaseObject BaseObject)
    {
        // Only stores the reference; nothing here checks whether the target is alive or still in
        // the scene.
        m_Target = BaseObject;
    }

    /// <summary>
    /// object의 target 비우기
    /// </summary>
    public void ClearTarget()
    {
        m_Target = null;
    }

    /// <summary>
    /// object의 target 가져오기
    /// </summary>
    /// <returns></returns>
    public virtual CBaseObject GetTarget()
    {
        return m_Target;
    }

    /// <summary>
    /// Base version logs, returns null and ignores assigned values, so a fixed target exists only
    /// in subclasses that override this.
    /// </summary>
    public virtual CBaseObject FixedTarget
    {
        get { UnityEngine.Debug.LogWarning("override me"); return null; }
        set { UnityEngine.Debug.LogWarning("override me"); }
    }

    public virtual bool RecoveryFixedTarget()
    {
        UnityEngine.Debug.LogWarning("override me");
        return false;
    }

    /// <summary>
    /// 이동시키기
    /// </summary>
    /// <param name="MovePos">움직이고자 하는 위치</param>
    /// <param name="MoveToPositionCallBack"> 콜백 함수 </param>
    /// <returns></returns>
    public virtual bool MoveToPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack)
    {
        if (m_UnitControl == null)
            return false;

        // Passes a null cell, leaving the model control to work out the starting cell itself.
        return m_UnitControl.MoveToPosition(MovePos, null, MoveToPositionCallBack);
    }

    public virtual bool MoveToLineofSightPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack)
    {
        if (m_UnitControl == null)
            return false;

        return m_UnitControl.MoveToLineofSightPosition(MovePos, null, MoveToPositionCallBack);
    }

    /// <summary>
    /// 이동시키기
    /// </summary>
    /// <param name="MovePos">움직이고자 하는 위치</param>
    /// <param name="MoveToPositionCallBack"> 콜백 함수 </param>
    /// <returns></returns>
    public virtual bool MoveToPosition(Vector3 MovePos, int CellIdx, Action<bool> MoveToPositionCallBack)
    {
        if (m_UnitControl == null)
            return false;

        // The cell index is resolved through the model control; an index that returns no cell
        // aborts with false before any movement starts.
        CNaviCell Cell = m_UnitControl.GetCell(CellIdx);
        if (Cell == null) return false;

        return m_UnitControl.MoveToPosition(MovePos, Cell, MoveToPositionCallBack);
    }

    public virtual bool MoveToLineofSightPosition(Vector3 MovePos, int CellIdx, Action<bool> MoveToPositionCallBack)
    {
        if (m_UnitControl == null)
            return false;

        CNaviCell Cell = m_UnitControl.GetCell(CellIdx);
        if (Cell == null) return false;

        return m_UnitControl.MoveToLineofSightPosition(MovePos, Cell, MoveToPositionCallBack);
    }

    /// <summary>
    /// Both the start cell and the destination cell have to resolve; if either lookup returns null,
    /// nothing moves and the result is false.
    /// </summary>
    public virtual bool MoveToPositionEx(Vector3 Position, Vector3 MovePosition, int CellIdx, int MoveCellIdx, Action<bool> MoveToPositionCallBack)
    {
        if (m_UnitControl == null)
            return false;

        CNaviCell Cell = m_UnitControl.GetCell(CellIdx);
        if (Cell == null) return false;

        CNaviCell MoveCell = m_UnitControl.GetCell(MoveCellIdx);
        if (MoveCell == null) return false;


        return m_UnitControl.MoveToPositionEx(Position, MovePosition, Cell, MoveCell, MoveToPositionCallBack);
    }

    public virtual bool MoveToPositionEx(Vector3 Position, Vector3 MovePosition, CNaviCell Cell, CNaviCell MoveCell, Action<bool> MoveToPositionCallBack)
    {
        if (m_UnitControl == null)
            return false;

        return m_UnitControl.MoveToPositionEx(Position, MovePosition, Cell, MoveCell, MoveToPositionCallBack);
    }



    /// <summary>
    /// True only when a Unit is attached and its navigation lookup returns a cell for the index; no
    /// movement is started.
    /// </summary>
    public bool IsCell(int CellIdx)
    {
        if (m_UnitControl == null)
            return false;

        CNaviCell Cell = m_UnitControl.GetCell(CellIdx);
        if (Cell == null) return false;

        return true;
    }
    /// <summary>
    /// 움직임 멈추기.
    /// </summary>
    public virtual bool MoveStop()
    {
        // Auto-move is cleared even when the object is standing still, so a later tick will not
        // restart it. The return value is true only when an active move was actually stopped.
        ObjectState.IsAutoMove = false;

        if (IsMove())
        {
            m_UnitControl.MoveStop();
            return true;
        }

        return false;
    }

    /// <summary>
    /// 움직이고 있는지
    /// </summary>
    /// <returns></returns>
    public virtual bool IsMove()
    {
        if (m_UnitControl == null)
            return false;

        return m_UnitControl.IsMove();
    }

    /// <summary>
    /// Compares only the horizontal distance between the path finder's current move target and
    /// DestPos. With a move target of (3, y, 4) and DestPos (0, y, 0), the distance is 5, so an
    /// Epsilon of 1 returns true and an Epsilon of 5 or more returns false.
    /// </summary>
    public virtual bool TryMoveToPosition(Vector3 DestPos, float Epsilon)
    {
        if (m_UnitControl == null)
            return false;

        Vector3 MovePos = m_UnitControl.GetPathFinderMovePos();

        Vector2 SimulatedDir;

        // Components 0 and 2 are x and z, so any height difference is ignored.
        SimulatedDir.x = MovePos[0] - DestPos[0];
        SimulatedDir.y = MovePos[2] - DestPos[2];

        if (SimulatedDir.magnitude > Epsilon)
        {
            return true;
        }

        return false;
    }

    public virtual void MoveUpdateCallBack() { }

    /// <summary>
    /// 오브젝트의 Scale값 리턴
    /// </summary>
    /// <returns></returns>
    public virtual float ObjectScale() { return 1.0f; }
    /// <summary>
    /// 오브젝트의 충돌체 크기
    /// </summary>
    /// <returns></returns>
    public virtual float ObjectRadius() { return 1.0f; }

    /// <summary>
    /// 오브젝트의 충돌체 크기 세팅
    /// </summary>
    /// <returns></returns>
    public virtual void SetObjectRadius(float Size) 
    {
        // Storing a new size also re-rolls the random offset used by GetRandPos, which reads
        // ObjectRadius() rather than this stored size.
        m_ObjectInfo.m_Size = Size;
        SetRandPos();
    }

    /// <summary>
    /// 오브젝트의 이속
    /// </summary>
    /// <returns></returns>
    public virtual float MoveSpeed() { return 1.0f; }

    // <summary>
    /// 오브젝트의 이속 값 세팅
    /// </summary>
    /// <returns></returns>
    public virtual void SetMoveSpeed(float Speed) 
    {
        // The value is stored and also pushed to the model control when one is attached, so a
        // speed set before the model exists is applied later through UpdateObjectInfo.
        m_ObjectInfo.m_MoveSpeed = Speed;

        if(Unit != null) Unit.SetMoveSpeed(Speed);
    }

    /// <summary>
    /// 오브젝트의 공속
    /// </summary>
    /// <returns></returns>
    public virtual float AttackSpeed() { return 1.0f; }

    // <summary>
    /// 오브젝트의 공속 값 세팅
    /// </summary>
    /// <returns></returns>
    public virtual void SetAttackSpeed(float Speed) { m_ObjectInfo.m_AttackSpeed = Speed; }

    /// <summary>
    /// Each call rewrites all three stop flags from the bit mask: a mask holding only the MOVE bit
    /// sets IsMoveStop and clears IsAttackStop and IsItemStop. A mask of 0 lifts every restriction.
    /// </summary>
    public virtual void SetRestric(uint Restric)
    {
        if ((Restric & (uint)CommonConstants.RESTRIC_STATE_BIT.MOVE) == (uint)CommonConstants.RESTRIC_STATE_BIT.MOVE)
        {
            ObjectState.IsMoveStop = true;
        }
        else
        {
            ObjectState.IsMoveStop = false;
        }

        if ((Restric & (uint)CommonConstants.RESTRIC_STATE_BIT.ATTACK) == (uint)CommonConstants.RESTRIC_STATE_BIT.ATTACK)
        {
            ObjectState.IsAttackStop = true;
        }
        else
        {
            ObjectState.IsAttackStop = false;
        }

        // The LINKSKILL bit drives IsItemStop.
        if ((Restric & (uint)CommonConstants.RESTRIC_STATE_BIT.LINKSKILL) == (uint)CommonConstants.RESTRIC_STATE_BIT.LINKSKILL)
        {
            ObjectState.IsItemStop = true;
        }
        else
        {
            ObjectState.IsItemStop = false;
        }
    }
    
    public virtual GameObject GetEquipmentGameObject(EITEM_EQUIP Type) 
    {
        return null; 
    }

    public virtual CPartsInfo GetPartsInfo(EITEM_EQUIP Type)
    {
        return null;
    }

    /// <summary>
    /// 일정 높이 이상일 경우 모델 크기를 키운다.
    /// </summary>
    /// <returns>크기 배율</returns>
    public float GetModelAutoScaleValue()
    {
        // Models taller than s_StandardModelHeight get a scale of 1 + (height / 2.0) * 0.1. A
        // height of 4.0 gives 1.2; a height of 2.0 or less, or no Unit, gives 1.0.
        if (m_UnitControl == null) return 1.0f;

        if (m_UnitControl.ModelHeight > s_StandardModelHeight)
        {
            if (Unit != null)
            {
                float Value = (m_UnitControl.ModelHeight / s_StandardModelHeight) * 0.1f;
                Value += 1.0f;

                return Value;
            }

            return 1.0f;
        }
        else
        {
            return 1.0f;
        }
    }

    /// <summary>
    /// Spawns a one-shot hit effect near the unit's center, picking one of two effect files by the
    /// critical flag. The effect loads asynchronously, so the work happens in the callback.
    /// </summary>
    public void SetHitEffect(bool critical)
    {
        if (Unit == null) return;

        uint EffectFileID;

        if (critical)
        {
            EffectFileID = 53;
        }
        else
        {
            EffectFileID = 51;
        }

        // The unit can be gone by the time the effect arrives; it is then ended at once instead of
        // being placed.
        Global.EffectMgr.CreateEffect(EffectFileID, delegate(CEffect eff)
        {
            if (eff == null) return;

            if (m_UnitControl == null)
            {
                eff.EffectEnd(false);
                return;
            }

            // Random jitter of -0.2 to 0.4 is added to x and to the height, so repeated hits do
            // not stack on exactly the same point.
            float posX = UnityEngine.Random.Range(-0.2f, 0.4f);
            float posZ = UnityEngine.Random.Range(-0.2f, 0.4f);

            Vector3 pos = m_UnitControl.UnitTransform.position;
            pos.y += m_UnitControl.ModelCenter;

            pos.x += posX;
            pos.y += (posZ);

            // The integer form of Random.Range excludes its upper bound, so the yaw is one of 45,
            // 90, 135, 180, 225 or 270 degrees.
            float Ang = 45 * UnityEngine.Random.Range(1, 7);

            eff.transform.localEulerAngles = new Vector3(0, Ang, 0);
            eff.transform.position = pos;

            float fScaleValue = this.GetModelAutoScaleValue();

            // The effect is scaled to match larger models, as computed by GetModelAutoScaleValue.
            if (fScaleValue != 0)
            {
                eff.transform.localScale = new Vector3(fScaleValue, fScaleValue, fScaleValue);
            }

            eff.Play();
        });
    }

    /// <summary>
    /// Same placement, rotation and scaling as SetHitEffect, using a single fixed effect file and
    /// no critical choice.
    /// </summary>
    public void SetHitEffectEX()
    {
        if (Unit == null) return;

        uint EffectFileID = 63;

        Global.EffectMgr.CreateEffect(EffectFileID, delegate(CEffect eff)
        {
            if (eff == null) return;

            if (m_UnitControl == null)
            {
                eff.EffectEnd(false);
                return;
            }

            float posX = UnityEngine.Random.Range(-0.2f, 0.4f);
            float posZ = UnityEngine.Random.Range(-0.2f, 0.4f);

            Vector3 pos = m_UnitControl.UnitTransform.position;
            pos.y += m_UnitControl.ModelCenter;

            pos.x += posX;
            pos.y += (posZ);

            float Ang = 45 * UnityEngine.Random.Range(1, 7);

            eff.transform.localEulerAngles = new Vector3(0, Ang, 0);
            eff.transform.position = pos;

            float fScaleValue = this.GetModelAutoScaleValue();

            if (fScaleValue != 0)
            {
                eff.transform.localScale = new Vector3(fScaleValue, fScaleValue, fScaleValue);
            }

            eff.Play();
        });
    }

    /// <summary>
    /// Plays the hit reaction only when it will not cut off an action. During Attack or Move the
    /// current animation is kept, and any state not listed is ignored. After 80 percent of an
    /// attack, during another hit, or in Other, it cross-fades to the hit clip and then starts the
    /// waiting animation.
    /// </summary>
    public void PlayHitAnimation()
    {
        if (m_UnitControl == null)
            return;

        if (m_UnitControl.m_AniContorl == null)
            return;

         ECommonAnimationID hitAnimationID = m_UnitControl.m_AniContorl.GetCommonAnimationID(EAnimationType.Hit);
        // The hit clip id comes from the animation control's common mapping, and the state is read
        // with true, unlike the monster version, which passes false and uses
        // ECommonAnimationID.Hit directly.
        EAnimationState state = m_UnitControl.m_AniContorl.GetAnimationState(true);
         switch (state)
         {
             case EAnimationState.Attack:
                 break;
             case EAnimationState.AttackAnimation80_Over:
                 m_UnitControl.m_AniContorl.CrossFade(hitAnimationID);
                 m_UnitControl.m_AniContorl.StartWaitingAnimation();
                 break;
             case EAnimationState.Hit:
                 m_UnitControl.m_AniContorl.CrossFade(hitAnimationID);
                 m_UnitControl.m_AniContorl.StartWaitingAnimation();
                 break;
             case EAnimationState.Move:
                 break;
             case EAnimationState.Other:
                 m_UnitControl.m_AniContorl.CrossFade(hitAnimationID);
                 m_UnitControl.m_AniContorl.StartWaitingAnimation();
                 break;
         }
    }

    /// <summary>
    /// Uses the same state rules as PlayHitAnimation. The hit effect is spawned afterwards whenever
    /// enableHit is set, even when the state kept the current animation.
    /// </summary>
    public void PlayMonsterHitAnimation ( bool critical,bool enableHit )
    {
        if (m_UnitControl == null)
            return;

        if (m_UnitControl.m_AniContorl == null)
            return;

        switch (m_UnitControl.m_AniContorl.GetAnimationState(false))
        {
            case EAnimationState.Attack:
                break;
            case EAnimationState.AttackAnimation80_Over:
                m_UnitControl.m_AniContorl.CrossFade(ECommonAnimationID.Hit);
                m_UnitControl.m_AniContorl.StartWaitingAnimation();
                break;
            case EAnimationState.Hit:
                m_UnitControl.m_AniContorl.CrossFade(ECommonAnimationID.Hit);
                m_UnitControl.m_AniContorl.StartWaitingAnimation();
                break;
            case EAnimationState.Move:
                break;
            case EAnimationState.Other:
                m_UnitControl.m_AniContorl.CrossFade(ECommonAnimationID.Hit);
                m_UnitControl.m_AniContorl.StartWaitingAnimation();
                break;
        }

        // Spawned after the animation decision, so a monster in Attack or Move still shows the hit
        // effect.
        if (enableHit)
            SetHitEffect(critical);
    }

    /// <summary>
    /// Creates an effect parented to the unit's attach transform, aligned to the model's local
    /// rotation and scaled by ObjectScale().
    /// </summary>
    public void SetAttachEffect(uint FileId)
    {        
        if (Unit == null)
            return;

        
        Global.EffectMgr.CreateEffect(FileId, Unit.AttachTransform, delegate(CEffect eff)
        {
            if (eff == null) return;

            // Unit is checked again in the callback because the model may have been removed while
            // the effect was loading; in that case the effect is ended without playing.
            if (Unit != null)
            {
                eff.transform.localRotation = Unit.GetModelLocalRotation();
                eff.transform.localScale *= ObjectScale();
                eff.Play();
            }
            else
            {
                eff.EffectEnd(false);
            }
        });
    } 

    // 각 CBaseObject에서 구현해줘야 함.
    public virtual void UpdateHp(int Hp, byte Rtn)
    {
        // Hp is subtracted from the current HP, so a negative Hp heals. Damage equal to or greater
        // than current HP leaves 0, or 1 when the NO_DOWN bit is set in Rtn: HP 30 hit for 30
        // becomes 0, or 1 with NO_DOWN. Otherwise HP 100 hit for 30 becomes 70.
        if (ObjectStatus.m_HP <= Hp)
        {
            if ((Rtn & (uint)CommonConstants.HURTED_TYPE_MASK_BIT.NO_DOWN) == 0)
                ObjectStatus.m_HP = 0;
            else
                ObjectStatus.m_HP = 1;
        }
        else
        {
            ObjectStatus.m_HP -= Hp;

            // Clamps healing: HP 90 with max 100 and Hp of -20 would reach 110 and is capped at
            // 100.
            if (ObjectStatus.m_HP > ObjectStatus.m_MaxHP)
            {
                ObjectStatus.m_HP = ObjectStatus.m_MaxHP;
            }
        }
    }


    /// <summary>
    /// Marks the object dead first, then stops it; MoveStop also clears auto-move.
    /// </summary>
    public virtual void Die()
    {
        ObjectState.IsDie = true;

        MoveStop();
    }

    /// <summary>
    /// Reapplies the stored speed, attack speed and size through their setters, which pushes the
    /// move speed to the model and re-rolls the random offset. Nothing happens before ObjectInfo
    /// has been created.
    /// </summary>
    public virtual void UpdateObjectInfo()
    {
        if (m_ObjectInfo != null)
        {
            SetMoveSpeed(m_ObjectInfo.m_MoveSpeed);
            SetAttackSpeed(m_ObjectInfo.m_AttackSpeed);
            SetObjectRadius(m_ObjectInfo.m_Size);
        }
    }

    /// <summary>
    /// 맵 이동시에 해줘야 할 것들
    /// </summary>
    public void CheckChangeScene()
    {
        // A scene change ends certain skill actions that would otherwise keep running toward a
        // target in the old scene.
        CheckLostTarget();
    }
    /// <summary>
    /// Looks up the skill action node now in use. When its action type is 3, the object is
    /// attacking and the unit is not dashing, it fires the action-end event. It returns early if
    /// there is no skill action or no running skill action.
    /// </summary>
    private void CheckLostTarget()
    {
        if (m_SkillAction == null)
            return;

        if (m_SkillAction.SkillActionRun == null)
            return;

        CSkillActionNode SkillActionNode = m_SkillAction.SkillActionRun.GetSkillActionNode(m_SkillAction.UseSkillActionID);
        if (SkillActionNode != null)
        {
            if(SkillActionNode.m_SkillAct.Value.ActionType == 3 &&
               ObjectState.IsAttack == true &&
               Unit.MoveState != EMOVE_STATE.Dash)
            {
                m_SkillAction.SkillActionRun.ActionEndEvent();
            }
        }
    }

    public virtual void UpdateAniAccordingToRestrictStun(bool stun)
    {
        Debug.Log("Override Me");
    }

    /// <summary>
    /// Offsets set by SetRandPos and added by GetRandPos; both are 0 until SetRandPos first runs.
    /// </summary>
    float m_RandPosX;
    float m_RandPosY;

    /// <summary>
    /// Vector2 is a struct, so the offset is added to a copy and the caller's vector is left
    /// unchanged.
    /// </summary>
    public Vector2 GetRandPos(Vector2 Point)
    {
        Point.x += m_RandPosX;
        Point.y += m_RandPosY;
        
        return Point;
    }

    /// <summary>
    /// Picks x and y offsets independently within plus or minus ObjectRadius(); with the base
    /// radius of 1.0 each falls between -1 and 1.
    /// </summary>
    public void SetRandPos()
    {
        float Min = -ObjectRadius();
        float Max = ObjectRadius();

        m_RandPosX = UnityEngine.Random.Range(Min, Max);
        m_RandPosY = UnityEngine.Random.Range(Min, Max);
    }

    /// <summary>
    /// Height threshold and divisor used by GetModelAutoScaleValue; only models taller than this
    /// are scaled up.
    /// </summary>
    public static readonly float s_StandardModelHeight = 2.0f;
}
