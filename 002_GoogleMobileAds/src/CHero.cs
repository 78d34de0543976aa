/*
 * Drives the locally controlled player character, extending CCharacter with input-driven movement,
 * targeting, following and trigger handling, and reports moves and interactions to the server
 * through Global.NetworkMgr. Init registers the object as Global.HERO. CreateModelCompleteV2
 * attaches the skill and auto-hunting components once the model exists, and ModelDestroy tears
 * them down and clears Global.HERO. Each Update passes through click targeting, TargetUpdate, Move
 * and FollowTargetUpdate, which share the move flags, m_SkillId and the timers m_MoveDelayTime and
 * m_FollowTime. Movement requests funnel into the MoveToPosition overrides, which gate on
 * CheckStateMove and call ReqMove to send the path to the server.
 */
using UnityEngine;
using System;

public class CHero : CCharacter
{
    #region Define
    /// <summary>
    /// Seconds between movement decisions in Move and between follow steps in FollowTargetUpdate;
    /// it is also added to m_MoveDelayTime after a successful point move.
    /// </summary>
    public const float MOVE_DELAY = 0.25f;
    /// <summary>
    /// Bounds, in seconds, of the random countdown that Move keeps in m_AutoMoveDelayTime while no
    /// manual move flag is set.
    /// </summary>
    public const float MIN_AUTOMOVE_DELAY = 0.75f;
    public const float MAX_AUTOMOVE_DELAY = 1.45f;
    /// <summary>
    /// Fraction of the hero's own radius that is added to the follow target's radius to form the
    /// arrival circle in FollowTarget.
    /// </summary>
    public const float FOLLOW_RADIUS_RANGE = 0.9f;
    #endregion Define

    #region Variable
    /// <summary>
    /// Destination of the last requested move; Move also uses it as the output buffer for mouse
    /// picking, where it briefly holds either a world point or an offset from the hero.
    /// </summary>
    protected Vector3 m_MovePos = new Vector3();
    protected Vector3 m_Direction = new Vector3();

    /// <summary>
    /// Set by a mouse press not over UI and cleared on release, so it stays true while the button
    /// is held and drives repeated directional moves.
    /// </summary>
    protected bool m_bTryMove = false;
    /// <summary>
    /// Set after a directional move succeeds, so that the next eligible Move pass with no other
    /// input sends MoveStop.
    /// </summary>
    protected bool m_bTryMoveStop = false;
    /// <summary>
    /// One-shot flag from a mouse press; Move consumes it on its next eligible pass to walk to the
    /// picked point.
    /// </summary>
    protected bool m_bMove = false;
    /// <summary>
    /// Time.time stamp; Move acts only once more than MOVE_DELAY has passed since this value.
    /// </summary>
    protected float m_MoveDelayTime = 0f;
    protected float m_AutoMoveDelayTime = 0f;

    protected CEffect m_TargetEffect = null;

    /// <summary>
    /// Absolute CSyncTimer SystemTime value until which skills and moves are blocked; written by
    /// SetSkillDelay and read by IsSkillDelay.
    /// </summary>
    protected uint m_SkillDelayTime = 0;
    /// <summary>
    /// Skill queued while a delay or attack stop blocked it; Move retries it, and any new move,
    /// stop or target change resets it to 0.
    /// </summary>
    protected ushort m_SkillId = 0;

    /// <summary>
    /// m_bFollowTarget makes FollowTargetUpdate active each frame; m_bNpcFollowTarget marks a
    /// follow started by clicking an NPC, which manual movement then cancels.
    /// </summary>
    protected CBaseObject m_FollowTarget = null;
    protected bool m_bFollowTarget = false;
    protected bool m_bNpcFollowTarget = false;
    protected float m_FollowTime = 0f;

    /// <summary>
    /// Target remembered for RecoveryFixedTarget; it is dropped when SetTarget(null) is called
    /// while there is no current target.
    /// </summary>
    protected CBaseObject m_FixedTarget = null;

    protected CAutoManager m_AutoManager = null;

    protected CCurrencyManager m_CurrencyManager = new CCurrencyManager();

    protected bool m_bInputMoveStop = false;
    /// <summary>
    /// Set when clicking an NPC paused auto hunting, so that cancelling that NPC follow with manual
    /// movement turns auto hunting back on.
    /// </summary>
    protected bool m_FixedAuto = false;

    /// <summary>
    /// Layer indices resolved by name in Init and compared against trigger colliders in
    /// DropItemTrigger and QuestPosTrigger.
    /// </summary>
    private int LayerDropBox;
    private int LayerQuestPlace;

    private float m_ReviveTime;

    /// <summary>
    /// Static, so the mouse-position marker is created once and shared across hero instances and
    /// model rebuilds.
    /// </summary>
    private static bool m_InitMouseTarget;
    private static CEffectMousePos m_MouseTarget;
    #endregion

    #region Property
    public bool InputMoveStop
    {
        get{return m_bInputMoveStop;}
        set{m_bInputMoveStop = value;}
    }
    public bool FixedAuto
    {
        get{return m_FixedAuto;}
        set{m_FixedAuto = value;}
    }
    public CCurrencyManager Money
    {
        get { return m_CurrencyManager; }
    }
    public CAutoManager AutoManager
    {
        get { return m_AutoManager; }
    }
    public float ReviveTime
    {
        get { return m_ReviveTime; }
        set { m_ReviveTime = value; }
    }
    #endregion Property

    #region Method
    /// <summary>
    /// Fills the identity from the creation data, writes this object back into ModelData and
    /// publishes it as Global.HERO before any model exists; the move timer starts at the current
    /// time, so the first Move must wait MOVE_DELAY.
    /// </summary>
    public override void Init(ref CreateModelData ModelData)
    {
        ModelData.m_BaseObject = this;
        m_ObjectIdentity.m_Id = ModelData.m_Id;
        m_ObjectIdentity.m_Name = ModelData.m_Name;
        m_ObjectIdentity.m_Type = EOBJECT_TYPE.OBJECT_TYPE_HERO;

        Global.HERO = this;

        m_MoveDelayTime = Time.time;
        m_bMove = false;
        m_bTryMove = false;
        m_bTryMoveStop = false;
        m_SkillId = 0;

        m_TransformMgr = new CTransformManager(this);

        m_EquipItemInfo = new CEquipItemInfo();

        LayerDropBox = LayerMask.NameToLayer(ELayerName.ELN_DropBox.ToString());
        LayerQuestPlace = LayerMask.NameToLayer(ELayerName.ELN_QuestPlace.ToString());
    }
    /// <summary>
    /// Releases what CreateModelCompleteV2 and targeting created: the auto manager component is
    /// destroyed, the target marker ended, following cleared and any transformation undone, with
    /// Global.HERO reset to null last.
    /// </summary>
    public override void ModelDestroy()
    {
        Global.InfluenceMgr.ClearInfluence(this);

        if (m_SkillAction != null)
        {
            m_SkillAction.ClearData();
        }

        if (m_AutoManager != null)
        {
            UnityEngine.Object.Destroy(m_AutoManager);
            m_AutoManager = null;
        }


        if (m_TargetEffect != null)
        {
            m_TargetEffect.EffectEnd();
            m_TargetEffect = null;
        }


        FollowTargetClear();

        if (ObjectState.IsTransform)
        {
            TransformMgr.UnTransform();
        }

        m_fSetCheckLoadModelTime = 0;
        m_TransformMgr = null;

        Global.HERO = null;
    }
    /// <summary>
    /// Runs once the unit model exists: reuses or adds the CSkillAction and CAutoManager components
    /// on the unit's GameObject and initialises both with this hero, then equips items and wing,
    /// restores a transformation and creates the shared mouse marker.
    /// </summary>
    public override void CreateModelCompleteV2(bool Unload)
    {
        Unit.SetShadow(true);

        SetMoveSpeed(m_ObjectInfo.m_MoveSpeed);

        SkillAct = Unit.gameObject.GetComponent<CSkillAction>();

        if (SkillAct == null) { SkillAct = Unit.gameObject.AddComponent<CSkillAction>(); }
        if (SkillAct != null) { SkillAct.Init(this); }

        m_AutoManager = Unit.gameObject.GetComponent<CAutoManager>();

        if (m_AutoManager == null) { m_AutoManager = Unit.gameObject.AddComponent<CAutoManager>(); }

        if (m_AutoManager != null) { m_AutoManager.Init(this); }

        ObjectInfluence.Init();

        EquipItems();
        EquipWing();

        // A zero id means no transformation; the definition is looked up by id and level, and
        // nothing is applied if no definition is found.
        if (ObjectInfo.m_TransformId != 0)
        {
            STransformDEF? TransData = IGlobal.DataMgr.GetTransformDef(ObjectInfo.m_TransformId, (byte)ObjectInfo.m_TransformLev);

            if (TransData != null)
            {
                TransformMgr.SetTransform(TransData);
            }
        }

        InitMouseTarget();
    }
    //총 로드할 수량 데이터 계산
    public override void CalcLoadModelCnt()
    {
        // Walks equip slots from FOOT down to RWEAPON and increments Unit.LoadModelCnt once for
        // each item whose definition has a non-zero ModelId. The RWEAPON slot is skipped while the
        // ARMOR option is set. When a slot has no model item, or its character option flag is set,
        // the item at the slot id minus RWEAPON is counted instead.
        for (int i = (int)EITEM_EQUIP.ITEM_EQUIP_FOOT; i >= (int)EITEM_EQUIP.ITEM_EQUIP_RWEAPON; i--)
        {
            if (i == (int)EITEM_EQUIP.ITEM_EQUIP_RWEAPON && Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECHARACTER_OPTION_ARMOR)) { continue; }

            CItem Item = Global.ItemMgr.FindItem((ushort)i);

            if (Item != null && Item.ItemDef.Value.ModelId != 0)
            {
                //변신중에는 변신전 장비를 로드할지 않기 때문에 예외처리 리스트에 추가
                ECHARACTER_OPTION CharacterOption = GlobalUtill.ConvertToCharacterOption((EITEM_EQUIP)i);
                if (Global.HERO.ObjectState.IsCharacterOptionFlag(CharacterOption))
                {
                    // For example, the slot RWEAPON + 3 falls back to checking item id 3.
                    ushort EquipSlotId = (ushort)(i - (int)EITEM_EQUIP.ITEM_EQUIP_RWEAPON);

                    Item = Global.ItemMgr.FindItem(EquipSlotId);

                    if (Item != null)
                    {
                        if (Item.ItemDef.Value.ModelId != 0)
                        {
                            Unit.LoadModelCnt++;
                        }
                    }
                }
                else
                {
                    Unit.LoadModelCnt++;
                }
            }
            else
            {
                ushort EquipSlotId = (ushort)(i - (int)EITEM_EQUIP.ITEM_EQUIP_RWEAPON);

                Item = Global.ItemMgr.FindItem(EquipSlotId);

                if (Item != null)
                {
                    if (Item.ItemDef.Value.ModelId != 0)
                    {
                        Unit.LoadModelCnt++;
                    }
                }
            }
        }

    }
    /// <summary>
    /// Scans item ids 31 down to 0, skips each slot whose matching character option flag is set,
    /// and equips every item found through ItemMgr.EquipItem with Item.GetEnhanced(); ItemRemove is
    /// passed through as given.
    /// </summary>
    public override void EquipItems(bool ItemRemove = false)
    {
        for (int i = 31; i >= 0; i--)
        {
            switch ((EITEM_EQUIP)i)
            {
                // A continue inside the switch skips the rest of this loop iteration, so the slot
                // is neither looked up nor equipped.
                case EITEM_EQUIP.EIE_Equip: if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECHARACTER_OPTION_ARMOR)) { continue; } break;
                case EITEM_EQUIP.ITEM_EQUIP_RWEAPON: if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECHARACTER_OPTION_ARMOR)
                                            || Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECHARACTER_OPTION_ONE_HAND_WEAPON)) { continue; } break;
                case EITEM_EQUIP.ITEM_EQUIP_LWEAPON: if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECHARACTER_OPTION_TWO_HAND_WEAPON)) { continue; } break;
                case EITEM_EQUIP.ITEM_EQUIP_RING: if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECHARACTER_OPTION_NECKLACE)) { continue; } break;
                case EITEM_EQUIP.ITEM_EQUIP_HAND: if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECHARACTER_OPTION_EARRING)) { continue; } break;
                case EITEM_EQUIP.ITEM_EQUIP_FOOT: if (Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECHARACTER_OPTION_BELT)) { continue; } break;
            }

            CItem Item = Global.ItemMgr.FindItem((ushort)i);

            if (Item != null)
            {
                Global.ItemMgr.EquipItem(this, Item.GetEnhanced(), Item.ItemDef, true, true, ItemRemove);
            }
        }
    }
    public override void EquipWing()
    {
        if (Wing != null)
        {
            Wing.SetEquip(true, true);
        }
    }
    public override void Update()
    {
        // Order matters: the select scene and stopped input exit first, so nothing below runs in
        // those states.
        if (Global.SceneMgr.IsSelectScene()) { return; }

        if (Global.InputMgr.IsInputStop == true) { return; }

        // Once the arena has started, auto hunting is forced on and the return keeps manual input
        // from running in the same frame.
        if (Global.InDungeonMgr.Arena.IsArenaStart == true && ObjectState.IsAutoHunting == false)
        {
            AutoManager.AutoHunting();

            return;
        }
        if (Global.InDungeonMgr.Pvp.IsPvp == true)
        {
            Global.InDungeonMgr.Pvp.CheckPvpInput();
        }

        // A handled click on a target returns before TargetUpdate and Move, so the same press does
        // not also move the hero.
        if (ObjectState.IsAutoHunting == false && ClickTarget() == true) { return; }

        TargetUpdate();

        if (ObjectState.IsAutoHunting == false)
        {
            Move();
        }

        // Follow processing runs last each frame and is not gated by auto hunting.
        if (FollowTargetUpdate() == true) { return; }
    }
    /// <summary>
    /// Gate for every move and stop. It refuses while the hero is dead, move-stopped, stunned or
    /// changing map, while Unit.IsMoveState reports true, or during a skill delay. When every check
    /// passes, it pauses the unit's path finder update before returning true.
    /// </summary>
    public bool CheckStateMove()
    {
        if (ObjectState.IsDie == true) { return false; }

        if (ObjectState.IsMoveStop == true) { return false; }

        if (ObjectState.IsStun == true) { return false; }

        if (ObjectState.IsMapchange == true) { return false; }

        if (Unit.IsMoveState() == true) { return false; }

        // IsSkillDelay stores the current m_SkillId again, so a pending skill survives a blocked
        // move.
        if (IsSkillDelay(m_SkillId) == true) { return false; }

        if (Unit != null)
        {
            Unit.PathFinderUpdatePause();
        }

        return true;
    }
    /// <summary>
    /// Decides whether a skill can fire now. Under attack stop it remembers SkillId for a later
    /// retry, but only while auto hunting is off; a skill delay also stores it, through
    /// IsSkillDelay.
    /// </summary>
    public bool CheckStateSkill(ushort SkillId)
    {
        if (ObjectState.IsDie == true) { return false; }

        if (ObjectState.IsAttackStop == true)
        {
            if (ObjectState.IsAutoHunting == false)
            {
                m_SkillId = SkillId;
            }
            return false;
        }

        if (Unit.IsMoveState() == true) { return false; }

        if (IsSkillDelay(SkillId) == true) { return false; }

        return true;
    }
    /// <summary>
    /// Has two modes. With Distance above zero, (X,Y,Z) is a direction: it is normalised and the
    /// hero moves Distance units that way from its path-finder position, so joystick input (1,0,1)
    /// with 16 gives an offset of about (11.31,0,11.31). With Distance zero or less, (X,Y,Z) is an
    /// absolute point, used only if it lies farther than ObjectRadius from the hero.
    /// </summary>
    public bool Move(float X, float Y, float Z, float Distance)
    {
        Vector3 MyPos = m_UnitControl.GetPathFinderPos();

        if (0.0f < Distance)
        {
            Vector3 MovePos = m_UnitControl.GetPathFinderMovePos();

            float Value = Vector3.Distance(MovePos, MyPos);

            Vector3 DestPos = new Vector3
            {
                x = X,
                y = Y,
                z = Z
            };

            // When the path finder's destination is within the threshold of the hero, a full path
            // move is used; when it is farther away, a line-of-sight move is used. A distance
            // exactly equal to the threshold matches neither branch and ends in the failure path.
            if (Value < Navigation.CPathFinder._MOVEMENT_THRESHOLD)
            {
                m_Direction = Vector3.Normalize(DestPos);

                m_MovePos = MyPos + m_Direction * Distance;

                if(MoveToPosition(m_MovePos, null) == true)
                {
                    // Directional moves are followed by an explicit stop on the next quiet Move
                    // pass.
                    m_bTryMoveStop = true;
                    m_SkillId = 0;

                    return true;
                }
            }
            else if (Value > Navigation.CPathFinder._MOVEMENT_THRESHOLD)
            {
                m_Direction = Vector3.Normalize(DestPos);

                m_MovePos = MyPos + m_Direction * Distance;

                if (MoveToLineofSightPosition(m_MovePos, null) == true)
                {
                    m_bTryMoveStop = true;
                    m_SkillId = 0;

                    return true;
                }
            }
        }
        else
        {
            Vector3 MovePos = new Vector3
            {
                x = X,
                y = Y,
                z = Z
            };

            if (Vector3.Distance(MovePos, MyPos) > ObjectRadius())
            {
                m_MovePos = MovePos;

                if (MoveToPosition(m_MovePos, null) == true)
                {
	                // Point moves end on their own, so no stop is scheduled. ReqMove has just set
	                // m_MoveDelayTime to Time.time, so adding MOVE_DELAY makes the next move
	                // decision wait 0.5 seconds instead of 0.25.
	                m_bTryMoveStop = false;
                    m_SkillId = 0;
                    m_MoveDelayTime += CHero.MOVE_DELAY;

                    if (MouseTarget != null)
                    {
                        // The marker is placed at the destination the path finder resolved, which
                        // can differ from the picked point.
                        MouseTarget.SetPos(Unit.GetPathFinderMovePos());
                    }

                    return true;
                }
            }
        }

        // On any failure the timer restarts, so the next attempt waits a full MOVE_DELAY.
        m_MoveDelayTime = Time.time;

        return false;
    }
    /// <summary>
    /// Maps the input's x to world X and its y to world Z, with the height forced to 0.
    /// </summary>
    public bool Move(Vector2 MovePos, float Distance)
    {
        return Move(MovePos.x, 0.0f, MovePos.y, Distance);
    }
    /// <summary>
    /// Uses the vector's x and z components and replaces its y with 0.
    /// </summary>
    public bool Move(Vector3 MovePos, float Distance)
    {
        return Move(MovePos.x, 0.0f, MovePos.z, Distance);
    }
    /// <summary>
    /// Per-frame input handler that returns whether a manual move is active. On each eligible pass,
    /// after MOVE_DELAY has passed and CheckStateMove allows it, it acts on at most one of
    /// joystick, click move, held-button move or pending stop, in that priority. Mouse press and
    /// release are sampled after that, so a press takes effect on a later pass.
    /// </summary>
    public bool Move()
    {
        if(m_bInputMoveStop == true) { return false; }

        float CurrTime = Time.time;


        if ((CurrTime - m_MoveDelayTime > CHero.MOVE_DELAY) && CheckStateMove() == true)
        {
            if (Global.InputMgr.IsJoystick() == true)
            {
                if (ObjectState.IsAttackFollow == true)
                {
                    ObjectState.IsAttackFollow = false;
                }

                if (m_bNpcFollowTarget == true)
                {
                    FollowTargetClear();

                    if (FixedAuto)
                    {
                        FixedAuto = false;
                        Global.HERO.AutoManager.AutoHunting();
                    }
                }

                if (ObjectState.IsAttackFollow == true)
                {
                    ObjectState.IsAttackFollow = false;
                    FollowTargetClear();
                }

                // Joystick moves are directional, with a fixed reach of 16 units per step.
                Move(Global.InputMgr.GetUIJoystickPos(), 16.0f);
            }
            else if (m_bMove == true)
            {
                // The flag is consumed even when picking fails, so one click triggers at most one
                // walk-to-point attempt.
                m_bMove = false;

                // Map picking is used only when touch map movement is enabled or the input system
                // is Touch, and never while the pointer is over UI.
                if (Global.GameMgr.m_Option.EnableMapTouchMove == true || Global.GameMgr.m_Option.InputSystem == EINPUT_SYSTEM.Touch)
                {
                    if (Global.InputMgr.IsUIHover() == false && Global.InputMgr.GetMousePickPos(ref m_MovePos) == true)
                    {
                        if (ObjectState.IsAttackFollow == true)
                        {
                            ObjectState.IsAttackFollow = false;
                        }
                        if (m_bNpcFollowTarget == true)
                        {
                            FollowTargetClear();

                            if (FixedAuto)
                            {
                                FixedAuto = false;
                                Global.HERO.AutoManager.AutoHunting();
                            }
                        }
                        Move(m_MovePos, 0);
                    }
                }
            }
            else if (m_bTryMove == true)
            {
                if (Global.GameMgr.m_Option.EnableMapTouchMove == true || Global.GameMgr.m_Option.InputSystem == EINPUT_SYSTEM.Touch)
                {
                    if (Global.InputMgr.IsUIHover() == false && Global.InputMgr.GetMousePickPos(ref m_MovePos) == true)
                    {
                        // Turns the picked world point into an offset from the hero, so that Move
                        // treats it as a direction; only X and Z are adjusted, and Move discards
                        // Y.
                        var myDirect = m_UnitControl.GetPathFinderPos();
                        m_MovePos[0] -= myDirect[0];
                        m_MovePos[2] -= myDirect[2];

                        if (ObjectState.IsAttackFollow == true)
                        {
                            ObjectState.IsAttackFollow = false;
                        }
                        if (m_bNpcFollowTarget == true)
                        {
                            FollowTargetClear();

                            if (FixedAuto)
                            {
                                FixedAuto = false;
                                Global.HERO.AutoManager.AutoHunting();
                            }
                        }
                        // The requested point lies 128 units along the pointer's direction,
                        // however far the pointer is from the hero.
                        Move(m_MovePos, 128.0f);
                    }
                }
            }
            else if (m_bTryMoveStop == true)
            {
                m_bTryMoveStop = false;

                MoveStop();
            }

            // A queued skill is retried here, skipped while auto hunting, and cleared only when
            // SkillMgr.ExecuteSkill succeeds.
            if (m_SkillId > 0 && ObjectState.IsAutoHunting == false && CheckStateSkill(m_SkillId) == true &&
                Global.SkillMgr.ExecuteSkill(Global.HERO, m_SkillId) == true)
            {
                m_SkillId = 0;
            }
        }

        // A press not over UI arms both the held-button move and the one-shot click move, and
        // drops any queued skill.
        if (Input.GetMouseButtonDown(0))
        {
            if (Global.InputMgr.IsUIHover() == false)
            {
                m_bTryMove = true;
                m_bMove = true;
                m_SkillId = 0;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            m_bTryMove = false;
        }
        
        // While the joystick is in use the method always reports an active move and skips the
        // auto-move countdown.
        if (Global.InputMgr.IsJoystick() == true)
        {
            return true;
        }

        bool retVal = (m_bMove == true || m_bTryMove == true || m_bTryMoveStop == true);

        // With no manual move pending, m_AutoMoveDelayTime counts down by frame time while
        // IsAutoMove is set. It is re-rolled between 0.75 and 1.45 seconds when it reaches zero or
        // when auto move is off.
        if (retVal == false)
        {
            if (m_ObjectState.IsAutoMove == true)
            {
                if (m_AutoMoveDelayTime > 0.0f)
                {
                    m_AutoMoveDelayTime -= Time.deltaTime;
                }
                else
                {
                    m_AutoMoveDelayTime = UnityEngine.Random.Range(CHero.MIN_AUTOMOVE_DELAY, CHero.MAX_AUTOMOVE_DELAY);
                }
            }
            else
            {
                m_AutoMoveDelayTime = UnityEngine.Random.Range(CHero.MIN_AUTOMOVE_DELAY, CHero.MAX_AUTOMOVE_DELAY);
            }
        }

        return retVal;
    }
    /// <summary>
    /// Sends the current path-finder start and destination to the server (X and Z of each, plus
    /// both navigation cell indices) and restarts the move timer. It returns false without sending
    /// when the path finder has no destination cell.
    /// </summary>
    protected bool ReqMove()
    {
        Navigation.CNaviCell NaviCell = m_UnitControl.GetPathFinderMoveCell();

        if(NaviCell != null)
        {
            m_MoveDelayTime = Time.time;

            Vector3 MyPos = m_UnitControl.GetPathFinderPos();
            Vector3 MovePos = m_UnitControl.GetPathFinderMovePos();

            Global.NetworkMgr.ReqMoveCharacter(MyPos[0], MyPos[2], MovePos[0], MovePos[2], m_UnitControl.GetPathFinderCell().Index(), NaviCell.Index());

            return true;
        }

        return false;
    }
    /// <summary>
    /// The server is notified only if the state check, TryMoveToPosition and the base move all
    /// succeed; the result is then ReqMove's.
    /// </summary>
    public override bool MoveToPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack)
    {
        if(CheckStateMove() == false) { return false; }

        if(base.TryMoveToPosition(MovePos, Navigation.CPathFinder._MOVEMENT_THRESHOLD) == true &&
            base.MoveToPosition(MovePos, MoveToPositionCallBack) == true)
        {
            return ReqMove();
        }

        return false;
    }
    public override bool MoveToLineofSightPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack)
    {
        if (CheckStateMove() == false) { return false; }
        if (base.TryMoveToPosition(MovePos, Navigation.CPathFinder._MOVEMENT_THRESHOLD) == true &&
            base.MoveToLineofSightPosition(MovePos, MoveToPositionCallBack) == true)
        {
            return ReqMove();
        }

        return false;
    }
    /// <summary>
    /// Stops the unit locally through the base class, then reports the current point and the path
    /// finder's destination so the server sees the halt. Movement flags and the queued skill are
    /// cleared only when a destination cell exists, while the return value reflects the base stop
    /// alone.
    /// </summary>
    public override bool MoveStop()
    {
        if (CheckStateMove() == false) { return false; }

        if (base.MoveStop() == true)
        {
            Navigation.CNaviCell NaviCell = m_UnitControl.GetPathFinderMoveCell();

            if (NaviCell != null)
            {
                Vector3 MyPos = m_UnitControl.GetPathFinderPos();
                Vector3 MovePos = m_UnitControl.GetPathFinderMovePos();

                Global.NetworkMgr.ReqMoveCharacter(MyPos[0], MyPos[2], MovePos[0], MovePos[2], m_UnitControl.GetPathFinderCell().Index(), NaviCell.Index());

                m_bTryMove = false;
                m_bMove = false;
                m_SkillId = 0;
            }

            return true;
        }

        return false;
    }
    /// <summary>
    /// Passing true routes path-finder completion to MoveCallBack, which clears IsAutoMove; passing
    /// false detaches any callback.
    /// </summary>
    public void ClearMovePotionCallBack(bool AutoMove)
    {
        if (AutoMove)
        {
            m_UnitControl.AttachPathFinderMoveCallBack(this.MoveCallBack);
        }
        else
        {
            m_UnitControl.AttachPathFinderMoveCallBack(null);
        }
    }
    /// <summary>
    /// Any completion report, whatever its argument, ends auto move.
    /// </summary>
    private void MoveCallBack(bool Move)
    {
        if (m_ObjectState.IsAutoMove == true)
        {
            m_ObjectState.IsAutoMove = false;
        }
    }

    /// <summary>
    /// Clears the current target only when its id matches Id.
    /// </summary>
    public void CheckTarget(uint Id)
    {
        if (m_Target != null && Id == m_Target.GetId())
        {
            SetTarget(null);
        }
    }
    /// <summary>
    /// When there is no current target and null is passed, only m_FixedTarget is dropped, and the
    /// effect, window and base updates are skipped. Otherwise the marker and window are updated
    /// before base.SetTarget, because SetTargetEffect compares the new object with the
    /// still-current m_Target.
    /// </summary>
    public override void SetTarget(CBaseObject BaseObject)
    {
        if(m_Target == null && BaseObject == null)
        {
            if (m_FixedTarget != null)
            {
                m_FixedTarget = null;
            }
            return;
        }

        SetTargetEffect(BaseObject);
        SetTatgetWindow(BaseObject);

        m_SkillId = 0;

        base.SetTarget(BaseObject);
    }
    /// <summary>
    /// Moves the ground marker under the new target, restores the previous target's shadow and
    /// hides the new target's shadow. For farming-class monsters the early return leaves the marker
    /// where it was and their shadow unchanged.
    /// </summary>
    protected void SetTargetEffect(CBaseObject BaseObject)
    {
        if (BaseObject != m_Target && m_Target != null && m_Target.Unit != null)
        {
            m_Target.Unit.SetShadow(true);
        }

        if (BaseObject == null)
        {
            if (m_TargetEffect != null)
            {
                m_TargetEffect.gameObject.SetActive(false);
            }
            return;
        }

        if (BaseObject.Unit != null)
        {
            switch (BaseObject.ObjectIdentity.m_Type)
            {
                case EOBJECT_TYPE.OBJECT_TYPE_CHARACTER:
                case EOBJECT_TYPE.OBJECT_TYPE_USER:
                    BaseObject.Unit.SetShadow(false);
                    break;
                case EOBJECT_TYPE.OBJECT_TYPE_MONSTER:
                    {
                        CMonster Monster = BaseObject as CMonster;

                        switch (Monster.GetClass())
                        {
                            case EMONSTER_CLASS.MONSTER_CLASS_FARMING:
                            case EMONSTER_CLASS.MONSTER_CLASS_FARMING_ELITE:
                                {
                                    return;
                                }
                            default: BaseObject.Unit.SetShadow(false); break;
                        }
                    }
                    break;
            }

            Transform Target = BaseObject.Unit.UnitTransform;

            if (m_TargetEffect == null)
            {
                // The marker is created asynchronously on first use; the callback checks the
                // target again, because its unit may be gone by the time the effect arrives.
                Global.EffectMgr.CreateEffect(50, (CEffect eff) =>
                {
                    if(eff == null)
                    {
                        return;
                    }

                    if(BaseObject == null || BaseObject.Unit == null)
                    {
                        return;
                    }

                    m_TargetEffect = eff;

                    // Parenting to the target's transform makes the marker move with it; it sits
                    // 0.01 above the origin, offset on Z by ShadowPosZ unless IsShadowPosY is set.
                    m_TargetEffect.transform.transform.parent = Target;

                    if (BaseObject.Unit.IsShadowPosY == true)
                    {
                        m_TargetEffect.transform.localPosition = new Vector3(0.0f, 0.01f, 0.0f);
                    }
                    else
                    {
                        m_TargetEffect.transform.localPosition = new Vector3(0.0f, 0.01f, BaseObject.Unit.ShadowPosZ);
                    }

                    // Marker size is the target's radius divided by its default scale, plus 80%
                    // (30% for FootStep_TargetEffScaleType3). A radius of 1 on a default scale of
                    // 2 gives 0.5 × 1.8 = 0.9. Transformed characters and users use this hero's
                    // CharacterDef size in place of the radius.
                    Vector3 Scale = BaseObject.Unit.GetDefultScale();

                    if (BaseObject.ObjectState.IsTransform == true && (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_CHARACTER || BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_USER))
                    {
                        Scale.x = m_CharacterDef.Value.Size / Scale.x;
                        Scale.x = Scale.x + (Scale.x * 0.8f);
                        Scale.y = 1.0f;
                        Scale.z = m_CharacterDef.Value.Size / Scale.z;
                        Scale.z = Scale.z + (Scale.z * 0.8f);
                    }
                    else if (BaseObject.Unit.ShadowAttachType == ESHADOW_ATTACH_TYPE.FootStep_TargetEffScaleType3)
                    {
                        Scale.x = BaseObject.ObjectRadius() / Scale.x;
                        Scale.x = Scale.x + (Scale.x * 0.3f);
                        Scale.y = 1.0f;
                        Scale.z = BaseObject.ObjectRadius() / Scale.z;
                        Scale.z = Scale.z + (Scale.z * 0.3f);
                    }
                    else
                    {
                        Scale.x = BaseObject.ObjectRadius() / Scale.x;
                        Scale.x = Scale.x + (Scale.x * 0.8f);
                        Scale.y = 1.0f;
                        Scale.z = BaseObject.ObjectRadius() / Scale.z;
                        Scale.z = Scale.z + (Scale.z * 0.8f);
                    }

                    m_TargetEffect.transform.localScale = Scale;

                    if (m_TargetEffect.gameObject.activeSelf == false)
                    {
                        m_TargetEffect.gameObject.SetActive(true);
                    }

                    eff.Play();
                });
            }
            else
            {
                m_TargetEffect.transform.transform.parent = Target;

                if (BaseObject.Unit.IsShadowPosY == true)
                {
                    m_TargetEffect.transform.localPosition = new Vector3(0.0f, 0.01f, 0.0f);
                } 
                else
                {
                    m_TargetEffect.transform.localPosition = new Vector3(0.0f, 0.01f, BaseObject.Unit.ShadowPosZ);
                }

                // Applies the same placement and sizing as the creation callback directly to the
                // existing marker.
                Vector3 Scale = BaseObject.Unit.GetDefultScale();

                if (BaseObject.ObjectState.IsTransform == true && (BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_CHARACTER || BaseObject.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_USER))
                {
                    Scale.x = m_CharacterDef.Value.Size / Scale.x;
                    Scale.x = Scale.x + (Scale.x * 0.8f);
                    Scale.y = 1.0f;
                    Scale.z = m_CharacterDef.Value.Size / Scale.z;
                    Scale.z = Scale.z + (Scale.z * 0.8f);
                } 
                else if (BaseObject.Unit.ShadowAttachType == ESHADOW_ATTACH_TYPE.FootStep_TargetEffScaleType3)
                {
                    Scale.x = BaseObject.ObjectRadius() / Scale.x;
                    Scale.x = Scale.x + (Scale.x * 0.3f);
                    Scale.y = 1.0f;
                    Scale.z = BaseObject.ObjectRadius() / Scale.z;
                    Scale.z = Scale.z + (Scale.z * 0.3f);
                }
                else
                {
                    Scale.x = BaseObject.ObjectRadius() / Scale.x;
                    Scale.x = Scale.x + (Scale.x * 0.8f);
                    Scale.y = 1.0f;
                    Scale.z = BaseObject.ObjectRadius() / Scale.z;
                    Scale.z = Scale.z + (Scale.z * 0.8f);
                }

                m_TargetEffect.transform.localScale = Scale;

                if (m_TargetEffect.gameObject.activeSelf == false)
                {
                    m_TargetEffect.gameObject.SetActive(true);
                }
            }
        }
    }
    public override CBaseObject FixedTarget
    {
        get { return m_FixedTarget; }
        set { m_FixedTarget = value; }
    }
    /// <summary>
    /// Selects the remembered target again if it is still alive and the PvP checks allow it:
    /// monsters must pass CheckPvpStateMonster, and users on PvP maps must pass CheckPvpState.
    /// Otherwise it returns false and leaves the current target as it was.
    /// </summary>
    public override bool RecoveryFixedTarget()
    {
        if(m_FixedTarget != null && m_FixedTarget.ObjectState.IsDie == false)
        {
            if (m_FixedTarget.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_MONSTER)
            {
                CMonster Monster = m_FixedTarget as CMonster;
                if (Global.SkillMgr.CheckPvpStateMonster(this, Monster) == false)
                {
                    return false;
                }
            } 

            if (Global.SceneMgr.IsPvpMap() == true && m_FixedTarget.GetObjectType() == EOBJECT_TYPE.OBJECT_TYPE_USER && Global.SkillMgr.CheckPvpState(this, m_FixedTarget) == false)
            {
                return false;
            }

            SetTarget(m_FixedTarget);

            return true;
        }

        return false;
    }
    /// <summary>
    /// Opens the target window if it is inactive and hands it the object, which may be null.
    /// </summary>
    protected void SetTatgetWindow(CBaseObject BaseObject)
    {
        CTargetWindow Window = Global.WindowMgr.GetDynamicWindow<CTargetWindow>(EWINDOW_ID.TargetWindow);

        if (Window != null)
        {
            if (Window.IsActive() == false)
            {
                Window.SetActiveWindow(true);
            }

            Window.SetTarget(BaseObject);
        }
    }
    /// <summary>
    /// Handles a press on a living object under the pointer: a press on the current target goes to
    /// DoubleClickTarget, and any other object goes to OneClickTarget. Returning true makes Update
    /// skip movement for that frame, while dead objects and misses return false so the press can
    /// still move the hero.
    /// </summary>
    public bool ClickTarget()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CBaseModelControl ModelControl = Global.InputMgr.GetMouseSphereCastPickBaseModelControl();

            if (ModelControl != null && ModelControl.BaseObject != null)
            {
                if (ModelControl.BaseObject.ObjectState.IsDie == true)
                {
                    return false;
                }

                if (GetTarget() != null && GetTarget().GetId() == ModelControl.BaseObject.GetId())
                {
                    if (DoubleClickTarget(ModelControl.BaseObject) == true)
                    {
                        return true;
                    }
                }
                else
                {
                    if (OneClickTarget(ModelControl.BaseObject) == true)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Performs the same pick, checks and dispatch as ClickTarget.
    /// </summary>
    public bool ClickTargetTouchSystem()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CBaseModelControl ModelControl = Global.InputMgr.GetMouseSphereCastPickBaseModelControl();

            if (ModelControl != null && ModelControl.BaseObject != null)
            {
                if (ModelControl.BaseObject.ObjectState.IsDie == true)
                {
                    return false;
                }

                if (GetTarget() != null && GetTarget().GetId() == ModelControl.BaseObject.GetId())
                {
                    if (DoubleClickTarget(ModelControl.BaseObject) == true)
                    {
                        return true;
                    }
                }
                else
                {
                    if (OneClickTarget(ModelControl.BaseObject) == true)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Users and monsters become the target and cancel any follow. NPCs are also approached: auto
    /// hunting is paused with FixedAuto set so that manual movement can restore it, and the follow
    /// is marked as an NPC follow. Clicking a character consumes the click without changing
    /// anything, and other types return false.
    /// </summary>
    protected bool OneClickTarget(CBaseObject BaseObject)
    {
        if (BaseObject != null)
        {
            switch (BaseObject.GetObjectType())
            {
                case EOBJECT_TYPE.OBJECT_TYPE_USER:
                case EOBJECT_TYPE.OBJECT_TYPE_MONSTER:
                    {
                        FollowTargetClear();
                        SetTarget(BaseObject);

                        return true;
                    }
                case EOBJECT_TYPE.OBJECT_TYPE_NPC:
                    {
                        if (ObjectState.IsAutoHunting == true)
                        {
                            FixedAuto = true;
                            m_AutoManager.StopAutoHunting();
                        }

                        FollowTargetClear();
                        SetTarget(BaseObject);
                        SetFollowTarget(BaseObject);
                        m_bNpcFollowTarget = true;

                        return true;
                    }
                case EOBJECT_TYPE.OBJECT_TYPE_CHARACTER:
                    {
                        return true;
                    }
            }
        }

        return false;
    }
    /// <summary>
    /// A second click on the current NPC starts a follow only if none is active; a finished or
    /// cancelled follow has cleared m_bFollowTarget, so the approach can be issued again.
    /// </summary>
    protected bool DoubleClickTarget(CBaseObject BaseObject)
    {
        if (BaseObject != null)
        {
            switch (BaseObject.GetObjectType())
            {
                case EOBJECT_TYPE.OBJECT_TYPE_NPC:
                    {
                        if (m_bFollowTarget == false)
                        {
                            if (ObjectState.IsAutoHunting == true)
                            {
                                FixedAuto = true;
                                m_AutoManager.StopAutoHunting();
                            }
                            SetFollowTarget(BaseObject);
                            m_bNpcFollowTarget = true;

                            return true;
                        }
                    }
                    break;
            }
        }

        return false;
    }
    /// <summary>
    /// Drops the target when it has died, has no unit, or is more than 30 units away (squared
    /// distance above 900). With no target, SetTarget(null) also clears m_FixedTarget each frame.
    /// </summary>
    protected void TargetUpdate()
    {
        if (m_Target != null && m_Target.Unit != null)
        {
            if (m_Target.ObjectState.IsDie == true)
            {
                Global.HERO.SetTarget(null);
            }
            else if ((Unit.UnitTransform.position - m_Target.Unit.UnitTransform.position).sqrMagnitude > 900)
            {
                SetTarget(null);
            }
        }
        else
        {
            SetTarget(null);
        }
    }
    /// <summary>
    /// Starting a follow on the id already followed changes nothing. Otherwise the target is
    /// stored, the follow timer reset and one FollowTarget step taken at once, which completes the
    /// follow immediately if the hero is already in range.
    /// </summary>
    public void SetFollowTarget(CBaseObject Targer)
    {
        if (Targer == null)
        {
            Debug.LogWarning("check");
            return;
        }

        if (m_FollowTarget != null && m_FollowTarget.GetId() == Targer.GetId())
        {
            return;
        }
        m_FollowTarget = Targer;

        m_bFollowTarget = true;
        m_FollowTime = Time.time;

        if (FollowTarget() == true)
        {
            FollowTargetComplete();
            FollowTargetClear();
        }
    }
    /// <summary>
    /// Takes one follow step and returns true only when the hero is already inside the arrival
    /// circle. The circle is centred on the target's X/Z with radius hero radius × 0.9 + target
    /// radius, reduced by the height gap; radii 0.5 and 1.0 with a 0.2 gap give 0.45 + 1.0 − 0.2 =
    /// 1.25.
    /// </summary>
    private bool FollowTarget()
    {
        if((m_FollowTarget != null && m_FollowTarget.Unit == null) || Unit == null) { return false; }

        Vector3 MyPos = Unit.UnitTransform.position;
        Vector3 FollowTargetPos = m_FollowTarget.Unit.UnitTransform.position;

        float Radius = ObjectRadius() * FOLLOW_RADIUS_RANGE + m_FollowTarget.ObjectRadius();
        Radius -= System.Math.Abs(FollowTargetPos[1] - MyPos[1]);

        Navigation.SCircle2 Circle = new Navigation.SCircle2(FollowTargetPos[0], FollowTargetPos[2], Radius);

        if(Circle.PointIn(MyPos, Navigation.CPathFinder._MOVEMENT_THRESHOLD) == true)
        {
            // On arrival the hero stops and SetRandPos is called before completion is reported.
            MoveStop();
            SetRandPos();
            return true;
        }


        // If the current path already ends inside the circle, no new move is requested.
        if (Circle.PointIn(Unit.GetPathFinderMovePos(), Navigation.CPathFinder._MOVEMENT_THRESHOLD) == true)
        {
            return false;
        }

        // A randomised point near the hero is compared with the hero's actual distance to the
        // target; when it lies farther out, the circle shrinks by the difference, so distances of
        // 5 and 5.5 cut a radius of 1.25 to 0.75.
        Vector2 RandPos = new Vector2(MyPos[0], MyPos[2]);
        RandPos = GetRandPos(RandPos);

        Vector3 RandMyPos = MyPos;
        RandMyPos.x = RandPos.x; RandMyPos.z = RandPos.y;

        float CookingRadius = Vector3.Distance(MyPos, FollowTargetPos);
        float CookingRandPos = Vector3.Distance(RandMyPos, FollowTargetPos);

        if(CookingRandPos > CookingRadius)
        {
            Circle.SetRadius(Radius - (CookingRandPos - CookingRadius));
        }

        RandPos = new Vector2();
        
        // When Circle.Intersection reports a point, its X/Z replaces the target position as the
        // destination; if moving there fails, the target's own position is tried instead.
        if (Circle.Intersection(RandPos, Navigation.CPathFinder._MOVEMENT_THRESHOLD, ref RandPos) == true)
        {
            FollowTargetPos[0] = RandPos[0];
            FollowTargetPos[2] = RandPos[1];
        }

        if (MoveToPosition(FollowTargetPos, null) == false)
        {
            FollowTargetPos = m_FollowTarget.Unit.UnitTransform.position;
            MoveToPosition(FollowTargetPos, null);
        }

        return false;
    }
    /// <summary>
    /// Runs one FollowTarget step at most once every MOVE_DELAY seconds, and returns true for as
    /// long as a follow is active, including between steps.
    /// </summary>
    private bool FollowTargetUpdate()
    {
        if (m_bFollowTarget == true)
        {
            float CurrTime = Time.time;

            if (CurrTime - m_FollowTime > CHero.MOVE_DELAY)
            {
                m_FollowTime = CurrTime;

                if (FollowTarget() == true)
                {
                    FollowTargetComplete();
                    FollowTargetClear();
                }
            }

            return true;
        }

        return false;
    }
    /// <summary>
    /// On arrival at a friendly NPC, and only outside a map change, the hero asks the server to
    /// start NPC talk; other target types do nothing.
    /// </summary>
    private void FollowTargetComplete()
    {
        if (m_FollowTarget == null)
        {
            return;
        }

        switch (m_FollowTarget.GetObjectType())
        {
            case EOBJECT_TYPE.OBJECT_TYPE_NPC:
                {
                    if (ObjectState.IsMapchange == false && Global.SkillMgr.CheckObjectFriendlyState(m_FollowTarget))
                    {
                        Global.NetworkMgr.ReqNpcTalk(m_FollowTarget.GetId());
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Resets all three follow fields together, so the NPC flag never outlives the follow it
    /// belongs to.
    /// </summary>
    private void FollowTargetClear()
    {
        m_bFollowTarget = false;
        m_bNpcFollowTarget = false;
        m_FollowTarget = null;
    }
    /// <summary>
    /// Tries the handlers in order and stops at the first that returns true: object contact first,
    /// then drop boxes, then quest places.
    /// </summary>
    public override void OnTriggerEnter(Collider other)
    {
        if(ObjectTrigger(other) == true)
        {
            return;
        }

        if(DropItemTrigger(other) == true)
        {
            return;
        }

        if(QuestPosTrigger(other) == true)
        {
            return;
        }
    }
    /// <summary>
    /// Touching any NPC returns true even when no talk is sent. Talk is requested only for NPCs
    /// with a non-zero FuncTrigger that are friendly, and only while no map change is in progress.
    /// </summary>
    private bool ObjectTrigger(Collider other)
    {
        CBaseModelControl ModelControl = other.gameObject.GetComponent<CBaseModelControl>();

        if (ModelControl != null && ModelControl.BaseObject != null)
        {
            switch (ModelControl.BaseObject.GetObjectType())
            {
                case EOBJECT_TYPE.OBJECT_TYPE_NPC:
                    {
                        CNpc Npc = ModelControl.BaseObject as CNpc;

                        if (Npc != null)
                        {
                            if (Npc.m_NpcDef.Value.FuncTrigger != 0 &&
                            ObjectState.IsMapchange == false && Global.SkillMgr.CheckObjectFriendlyState(Npc) == true)
                            {
                                Global.NetworkMgr.ReqNpcTalk(ModelControl.BaseObject.GetId());
                            }
                        }
                    }
                    return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Picks up the drop whose id is the effect's callback value. For Type 0 drops the inventory
    /// must have room for that item and amount; if not, a no-space notice is shown and true is
    /// returned without picking. After the pick request the drop is deleted locally at once, and
    /// false is returned so the quest check still runs.
    /// </summary>
    private bool DropItemTrigger(Collider other)
    {
        if (other.gameObject.layer == LayerDropBox)
        {
            CEffect Effect = other.gameObject.GetComponent<CEffect>();
            if (Effect != null)
            {
                SDropItem? DropItem = Global.ItemMgr.GetDropItem((uint)Effect.GetCallBackRtn());
                if (DropItem == null) { return false; }

                if (DropItem.Value.Type == 0)
                {
                    ushort SlotId;
                    if (Global.ItemMgr.EmptySlot_Inven(DropItem.Value.ItemId, (uint)DropItem.Value.Amount, out SlotId) == false)
                    {
                        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText((short)EERROR_MESSAGE.EEM_INVEN_NO_SPACE));
                        return true;
                    }
                }

                Global.NetworkMgr.ReqPickItem(DropItem.Value.Id);
                Global.ItemMgr.DeleteDropItem(DropItem.Value.Id);
            }
        }

        return false;
    }
    /// <summary>
    /// Reports each quest place once: bPick is set before the request, so repeated overlaps are
    /// ignored. The method returns false in every case.
    /// </summary>
    private bool QuestPosTrigger(Collider other)
    {
        if(other.gameObject.layer == LayerQuestPlace)
        {
            CEffect Effect = other.gameObject.GetComponent<CEffect>();
            if (Effect != null)
            {
                CQuestPos QuestPos = Global.QuestMgr.GetQuestPos((ushort)Effect.GetCallBackRtn());
                if (QuestPos == null) { return false; }

                if(QuestPos.bPick == true) { return false; }

                QuestPos.bPick = true;

                Global.NetworkMgr.ReqQuestProcess(QuestPos.Id);
            }
        }

        return false;
    }
    /// <summary>
    /// Returns the hero to a neutral state: idle loop animation, no follow, target or fixed target,
    /// and auto item use stopped. It also resets the movement flags and vectors, the queued skill
    /// and the move timer.
    /// </summary>
    public void LoadLevelClear()
    {
        if (Unit != null && Unit.m_AniContorl != null)
        {
            Unit.m_AniContorl.CrossFade(Unit.m_AniContorl[EAnimationType.Idle], WrapMode.Loop);
        }
        FollowTargetClear();

        SetTarget(null);
        FixedTarget = null;

        m_AutoManager.StopAutoUseItem();

        m_bTryMove = false;
        m_bTryMoveStop = false;

        m_MovePos = Vector3.zero;
        m_Direction = Vector3.zero;

        m_MoveDelayTime = Time.time;
        m_bMove = false;

        m_SkillId = 0;
    }
    /// <summary>
    /// Sets the block end to the current SystemTime plus DelayTime; the uint cast drops the
    /// fraction, so 1.9 becomes 1. A delay of zero or less leaves any existing block in place.
    /// </summary>
    public void SetSkillDelay(float DelayTime, float CastingTime)
    {
        if(DelayTime > 0.0f)
        {
            uint CurrTime = CSyncTimer.g_Instance.SystemTime;
            m_SkillDelayTime = CurrTime + (uint)DelayTime;
        }
    }
    /// <summary>
    /// Returns true while SystemTime is before the block end, and in that case stores SkillId for a
    /// retry unless auto hunting is on.
    /// </summary>
    public bool IsSkillDelay(ushort SkillId)
    {
        uint CurrTime = CSyncTimer.g_Instance.SystemTime;

        if(m_SkillDelayTime > CurrTime)
        {
            if(ObjectState.IsAutoHunting == false)
            {
                m_SkillId = SkillId;
            }

            return true;
        }

        return false;
    }
    /// <summary>
    /// After the base death handling, the teleport effect is removed, the target cleared and the
    /// death animation played, and inside a dungeon the death notice flag is raised.
    /// </summary>
    public override void Die()
    {
        base.Die();

        DelTeleportEff();

        SetTarget(null);

        if (Unit != null && Unit.m_AniContorl != null)
        {
            Unit.m_AniContorl.Play(Unit.m_AniContorl[EAnimationType.Die]);
        }

        if (Global.InDungeonMgr.IsInDun == true)
        {
            Global.InDungeonMgr.IsDieNotice = true;
        }

        // With the revival window open (shown again when a revival hid it), it is told whether auto
        // hunting was on. Otherwise the PvP and battle modes are notified of the death.
        if (CRevivalWindow.IsOpen() == true)
        {
            Global.WindowMgr.ShowWindow(EWINDOW_ID.RevivalWindow);
            CRevivalWindow Window = Global.WindowMgr.GetDynamicWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow);

            if (Window != null)
            {
                Window.IsAutoHero = ObjectState.IsAutoHunting;
            }
        }
        else
        {
            if (Global.InDungeonMgr.Pvp.IsPvp == true)
            {
                Global.InDungeonMgr.Pvp.SetHeroDie();
            }

            if (Global.InDungeonMgr.Battle.IsBattle == true)
            {
                Global.InDungeonMgr.Battle.SetHeroDie();
            }
        }
    }
    public void SetPathFinder()
    {
        if (Unit != null)
        {
            Unit.SetPathFinder();
        }
    }
    #endregion Method

    /// <summary>
    /// Also mirrors the speed into ObjectStatusEx under EST_MOVESPEED; SetAttackSpeed does the same
    /// with EST_ATTACKSPEED.
    /// </summary>
    public override void SetMoveSpeed(float Speed)
    {
        base.SetMoveSpeed(Speed);
        ObjectStatusEx.SetStatus(ESTATUS_TYPE.EST_MOVESPEED, Speed);
    }
    public override void SetAttackSpeed(float Speed)
    {
        base.SetAttackSpeed(Speed);
        ObjectStatusEx.SetStatus(ESTATUS_TYPE.EST_ATTACKSPEED, Speed);
    }

    #region Mouse Target
    public CEffectMousePos MouseTarget
    {
        get { return m_MouseTarget; }
    }

    /// <summary>
    /// Creates the shared mouse-position marker through the static flag. The flag is set only when
    /// the effect arrives, so a call made before then can issue another request. Once the marker
    /// exists it is detached from any parent, and the effect's asset bundle is removed.
    /// </summary>
    public void InitMouseTarget()
    {
        if(m_InitMouseTarget == true) { return; }

        Global.EffectMgr.CreateEffect(59, (CEffect eff) =>
        {
            if (eff != null)
            {
                m_InitMouseTarget = true;

                m_MouseTarget = eff.GetComponent<CEffectMousePos>();

                if(m_MouseTarget != null)
                {
                    m_MouseTarget.transform.parent = null;
                }

                /* Init Complete Find Effect BundleMgr Remove */
                IGlobal.AssetBundleMgr.RemoveBundle(IGlobal.DataMgr.GetFileListPath(59));
            }
        });
    }

    /// <summary>
    /// After the base handling, refreshes the bottom window's state if that window is active.
    /// </summary>
    public override void SetRestric(uint Restric)
    {
        base.SetRestric(Restric);

        CBottomWindow Window = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);

        if (Window != null)
        {
            Window.CheckState();
        }
    }

    /// <summary>
    /// Copies the identity name set by the base class into DataMgr.m_HeroName.
    /// </summary>
    public override void SetName(string Name)
    {
        base.SetName(Name);

        IGlobal.DataMgr.m_HeroName = m_ObjectIdentity.m_Name;
    }
    #endregion
}
