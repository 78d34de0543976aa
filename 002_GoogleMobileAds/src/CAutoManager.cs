/*
 * Runs the hero's automatic play: a hunting loop, automatic potion use, and automatic travel for
 * quests to fields, NPCs and quest spots. Hunting is a per-frame coroutine. Each frame it first
 * picks the next state (search, walk to a spot near a target, short pause, fire skills) and then
 * acts on it. Those steps share m_AutoState, m_HuntingPos and one timer. Quest handling turns a
 * quest and its state into a trip: a VIP teleport or a portal-by-portal field walk, then a walk to
 * an NPC or quest position, ending in NPC talk, a UI panel or restarted hunting. Multi-step trips
 * keep their progress and callbacks in fields, and they move forward only when AutoUpdateData,
 * UpdateMoveToNpc or UpdateMoveToVip is called.
 */
using UnityEngine;
using Navigation;
using System;
using System.Collections;
using System.Collections.Generic;

// 자동 사냥 시스템
public class CAutoManager : MonoBehaviour
{
    /// <summary>
    /// The object this manager drives. It is set by Init and read by almost every method without a
    /// null check, so Init must run before hunting, potion or quest calls.
    /// </summary>
    private CBaseObject m_BaseObject;
    /// <summary>
    /// Spot the hunting walk heads for. Vector3.zero means no spot, and MoveProcess does nothing
    /// while it holds that value.
    /// </summary>
    private Vector3 m_HuntingPos = Vector3.zero;
    /// <summary>
    /// Current hunting state. It is read by SetAutoHuntingState to choose a transition and by
    /// ExecuteHuntingProcess to choose an action.
    /// </summary>
    private EAutoState m_AutoState = EAutoState.None;
    /// <summary>
    /// One shared timer, used both for the pause in HuntingMove_End and for the no-target wait in
    /// ExecuteSkill. Every state change resets it to 0 so the two waits never add together.
    /// </summary>
    private float m_TargetSearchDeltaTime = 0f;

    /// <summary>
    /// Starting point for the slot scan in CalcNextSkill. The scan begins at the slot after this
    /// index, and the field is only ever set to -1 in this class.
    /// </summary>
    private int m_ExecuteSkillSlotIndex = -1;

    /// <summary>
    /// Skill the user picked by hand, with 0 meaning none. SelectSkillProcess fires it ahead of the
    /// rotation.
    /// </summary>
    private ushort m_UserSelectSkillId = 0;

    /// <summary>
    /// Radius of the first physics search for monsters in CheckSearch_Field.
    /// </summary>
    public float m_SearchDistance = 64.0f;
    /// <summary>
    /// Slack for the hunting walk. CheckHuntingMove ends the walk once the hero is within this
    /// distance (plus the pathfinder threshold) of m_HuntingPos.
    /// </summary>
    public float m_MoveDistance = 10.0f;

    /// <summary>
    /// Seconds spent in HuntingMove_End before trying skills again. It is also the wait in
    /// ExecuteSkill with no target before the state falls back to None and searches again.
    /// </summary>
    public float m_TargetSearchTime = 0.3f;

    public float m_ItmeDistance = 2.0f;
    public float m_ItemSearchTime = 0.5f;
    /// <summary>
    /// HP fraction below which the F6 potion is used. For example, 0.6 with a max HP of 1000 drinks
    /// below 600. Init overwrites it from the game config when one exists.
    /// </summary>
    public float m_ItemUseRate = 0.6f; // 자동물약 %
    /// <summary>
    /// Interval of the potion coroutine. It is read once when the coroutine starts, so a later
    /// change only takes effect after a restart.
    /// </summary>
    public float m_ItemUseTime = 0.1f;

    // 퀘스트
    bool m_bQuestMapMove = false;
    /// <summary>
    /// True while a quest-driven VIP teleport or field walk is in flight. It is set by
    /// SetQuestMoveNpc and MoveQuestField and cleared in their callbacks or by AutoQuestUpdata.
    /// </summary>
    public bool QuestMapMove
    {
        get { return m_bQuestMapMove; }
    }

    bool m_bAutoQuestWait = false;
    /// <summary>
    /// True while AutoQuest is deferred because the hero is attacking. Co_AutoQuestWait clears it
    /// after replaying the request.
    /// </summary>
    public bool AutoQuestWait
    {
        get { return m_bAutoQuestWait; }
    }

    /// <summary>
    /// Quest being driven automatically. Null means no automatic quest, and AutoQuestActive and
    /// QuestProcess read its Value, so it must be set before they run.
    /// </summary>
    private SQuestDEF? m_QuestDef = null;
    private EQUEST_STATE m_State = EQUEST_STATE.UNKNOWN;

    // NPC 이동
    public float m_NpcDistance = 3.5f;

    /// <summary>
    /// MoveToFieldCallBack
    /// List -> MoveFiledList
    /// int -> InputStep
    /// int -> InputStep_Value
    /// </summary>
    private List<SFieldPortalDEF> m_MoveToFieldInfo = null;

    /// <summary>
    /// Destination of the current portal-by-portal field walk.
    /// </summary>
    ushort m_MoveFieldID = 0;
    /// <summary>
    /// Index in m_MoveToFieldInfo of the next portal NPC to walk to. It is advanced as each portal
    /// walk is started.
    /// </summary>
    int m_MoveToFieldStep = 0;
    /// <summary>
    /// True while a field walk is under way. UpdateMoveToField does nothing while it is false.
    /// </summary>
    bool m_bMoveToField = false;
    Action<bool> m_MoveToFieldCallBack = null;

    /// <summary>
    /// NPC definition id of the current NPC walk. UpdateMoveToNpc compares against it so that only
    /// the matching NPC completes the walk.
    /// </summary>
    uint m_MovetoNpcId = 0;
    Action<bool> m_MoveToNpcCallBack = null;
    /// <summary>
    /// Pending Co_MoveToNpc wait. MoveToNpc stops it before starting a new NPC walk, so only one
    /// wait is active.
    /// </summary>
    Coroutine m_MoveToNpcCoroutine = null;

    /// <summary>
    /// A VIP teleport request has been sent and its completion is waiting for UpdateMoveToVip.
    /// </summary>
    bool m_bMoveToVip = false;
    /// <summary>
    /// Blocks further MoveToVip requests until UpdateMoveToVip runs, so overlapping teleports are
    /// not sent.
    /// </summary>
    bool m_bMoveToVipLock = false;
    Action<bool> m_MoveToVipCallBack = null;

    private bool m_AutoDungeon = true;
    public bool AutoDungeon
    {
        get { return m_AutoDungeon; }
        set { m_AutoDungeon = value; }
    }

    private bool m_bCounterAttack = false;
    public bool CounterAttack
    {
        get { return m_bCounterAttack; }
        set { m_bCounterAttack = value; }
    }

    private bool m_bSKillRotation = true;
    public bool SKillRotation
    {
        get { return m_bSKillRotation; }
        set { m_bSKillRotation = value; }
    }

    public EAutoState AutoState
    {
        get { return m_AutoState; }
    }

    /// <summary>
    /// Next quick slot to try in ExecuteSkillProcess. It is stored as an int and cast to
    /// EQUICK_SLOT, and it wraps to 0 after passing EQUICK_C.
    /// </summary>
    int m_SKillRotationIDX = 0;

    const float DefSize = 5.0f;
    /// <summary>
    /// Hunting states. The hunting switches in this class act on None, HuntingMove, HuntingMove_End
    /// and ExecuteSkill. Any other value leaves the loop doing nothing until the state is changed.
    /// </summary>
    public enum EAutoState
    {
        None = 0,
        InputMove,
        InputMove_Wait,

        HuntingMove,
        HuntingMove_End,

        ExecuteSkill,

        QuestMapMove,
        QuestMove,
    }

    /// <summary>
    /// Binds the manager to its object and resets hunting and quest state. Potion rate,
    /// auto-dungeon and counter-attack options come from the game config only when it exists;
    /// otherwise the field values stay.
    /// </summary>
    public void Init(CBaseObject BaseObject)
    {
        m_BaseObject = BaseObject;
        m_HuntingPos = Vector3.zero;
        m_AutoState = EAutoState.None;
        m_ExecuteSkillSlotIndex = -1;

        m_bQuestMapMove = false;

        m_QuestDef = null;

        if (Global.GameMgr.m_GameConfig != null)
        {
            m_ItemUseRate = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoBattlePotionPercent;
            m_AutoDungeon = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoDungeon;
            m_bCounterAttack = Global.GameMgr.m_GameConfig.m_CharacterOption.m_AutoCounterAttack;
        }
    }

    /// <summary>
    /// 자동 사냥 취소 체크
    /// </summary>
    public void CheckStop()
    {
        // Stopping is only considered while hunting is on. A left click that is not over UI, or
        // any joystick input, ends it.
        if (m_BaseObject.ObjectState.IsAutoHunting == true)
        {
            // 마우스 왼쪽 버튼 클릭
            if (Input.GetMouseButtonDown(0) == true && Global.InputMgr.IsUIHover() == false)
            {
                StopAutoHunting();
            }

            // 조이스틱 클릭시
            if (Global.InputMgr.IsJoystick() == true)
            {
                StopAutoHunting();
            }
        }
    }


    #region 아이템
    /// <summary>
    /// 사냥 아이템 자동 퀵 슬롯 사용
    /// </summary>
    void UseAutoHuntingItem()
    {
        // Builds a potion decision each tick and uses the F6 quick slot item at most once. Nothing
        // is used while item use is stopped or F6 cannot be used.
        if (m_BaseObject.ObjectState.IsItemStop == true)
        {
            return;
        }

        if (false == Global.SlotMgr.IsQuitSlotUseItem(EQUICK_SLOT.EQUICK_F6))
        {
            return;
        }

        bool bPotionHp = false;
        bool bPotionMp = false;

        // HP check against the configured rate. For example, max HP 500 and rate 0.6 gives a
        // threshold of 300, so HP 299 triggers a potion.
        if (m_BaseObject.ObjectStatus.m_HP < m_BaseObject.ObjectStatus.m_MaxHP * m_ItemUseRate)
        {
            bPotionHp = true;
        }

        // MP is only checked when HP did not already call for a potion. Either branch applies the
        // same test: MP below 15% of max. For example, max MP 200 drinks below 30.
        if (bPotionHp == false && m_BaseObject.ObjectStatus.m_MP < m_BaseObject.ObjectStatus.m_MaxMP)
        {
            int fUsedPoint = Global.SlotMgr.GetQuitSlotUseItemPoint(EQUICK_SLOT.EQUICK_F6);
            if (m_BaseObject.ObjectStatus.m_MaxMP < fUsedPoint)
            {
                if (m_BaseObject.ObjectStatus.m_MP < m_BaseObject.ObjectStatus.m_MaxMP * 0.15f)
                {
                    bPotionMp = true;
                }
            }
            else
            {
                if (m_BaseObject.ObjectStatus.m_MP < m_BaseObject.ObjectStatus.m_MaxMP * 0.15f)
                {
                    bPotionMp = true;
                }
            }
        }

        // A single F6 use covers both cases. Which resource it restores depends on the item in
        // that slot.
        if (bPotionHp == true || bPotionMp == true)
        {
            Global.SlotMgr.QuitSlotUseItem(EQUICK_SLOT.EQUICK_F6);
        }
    }

    /// <summary>
    /// Starts the potion loop by name. StopAutoUseItem stops it by the same name, which in Unity
    /// only works for coroutines started by string.
    /// </summary>
    public void AutoUseItem()
    {
        StartCoroutine("Coroutine_AutoUseItem");
    }

    public void StopAutoUseItem()
    {
        StopCoroutine("Coroutine_AutoUseItem");
    }

    /// <summary>
    /// Tries a potion every m_ItemUseTime seconds while the object is alive. The WaitForSeconds
    /// object is created once and reused on every pass.
    /// </summary>
    IEnumerator Coroutine_AutoUseItem()
    {
        WaitForSeconds Wait = new WaitForSeconds(m_ItemUseTime);

        while (true)
        {
            if (m_BaseObject.ObjectState.IsDie == false)
            {
                UseAutoHuntingItem();
            }

            yield return Wait;
        }
    }
    #endregion

    #region 몬스터 관련
    /// <summary>
    /// 자동 사냥 시작
    /// </summary>
    public void AutoHunting()
    {
        // Start request ignored while input is stopped. Otherwise current movement is stopped and
        // the loop begins in ExecuteSkill, so an existing target is attacked before any search.
        if (Global.InputMgr.IsInputStop == true)
        {
            return;
        }

        m_BaseObject.MoveStop();

        m_BaseObject.ObjectState.IsAutoHunting = true;

        m_HuntingPos = Vector3.zero;

        m_TargetSearchDeltaTime = 0f;
        m_AutoState = EAutoState.ExecuteSkill;

        // Started by name so StopAutoHunting can stop it by name. Calling AutoHunting twice
        // without a stop starts a second loop.
        StartCoroutine("Coroutine_Hunting");
    }

    /// <summary>
    /// 자동 사냥 중지
    /// </summary>
    public void StopAutoHunting()
    {
        // Resets to ExecuteSkill, so the next AutoHunting begins from the same state. It also
        // drops a hand-picked skill through ResetSelectSkill.
        m_BaseObject.ObjectState.IsAutoHunting = false;

        m_HuntingPos = Vector3.zero;

        m_TargetSearchDeltaTime = 0f;
        m_AutoState = EAutoState.ExecuteSkill;

        StopCoroutine("Coroutine_Hunting");
        // Passes the current selection, so the id check in ResetSelectSkill always matches and the
        // bottom window tween is reset whenever that window is open.
        ResetSelectSkill(m_UserSelectSkillId);
    }

    /// <summary>
    /// 사냥 코루틴
    /// </summary>
    /// <returns></returns>
    IEnumerator Coroutine_Hunting()
    {
        while (true)
        {
            if (false == Global.ItemMgr.IsEquipWeapon(Global.HERO))
            {
                // 시스템 팝업 [장착한 무기가 없기 때문에 자동 사냥 및 퀵슬롯 스킬 발동을 종료 합니다.]
                Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetInterFaceText(276));
                StopAutoHunting();
                yield break;
            }

            if (m_BaseObject.ObjectState.IsDie == false)
            {
                if (m_BaseObject.ObjectState.IsStun == false)
                {
                    bool bAction = true;

                    // For the hero, a click-to-target or a manual move takes priority: if Move
                    // reports movement, this frame skips hunting. Any ongoing movement also skips
                    // it.
                    if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.EOBJECT_TYPE_HERO)
                    {
                        if (Global.HERO.ClickTargetTouchSystem() == false)
                        {
                            if (Global.HERO.Move())
                            {
                                bAction = false;
                            }
                        }
                    }

                    if (bAction)
                    {
                        if (m_BaseObject.IsMove())
                        {
                            bAction = false;
                        }
                    }

                    // 사냥상태 변경
                    if (bAction)
                    {
                        // Transition first, then action, so a state chosen this frame is acted on
                        // in the same frame. For example, None finding a spot becomes HuntingMove
                        // and MoveProcess starts the walk at once.
                        SetAutoHuntingState();
                        ExecuteHuntingProcess();
                    }
                }
            }
            else
            {
                StopAutoHunting();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Acts only in HuntingMove (walk) and ExecuteSkill (fire skills). HuntingMove_End and None
    /// only wait for their transitions.
    /// </summary>
    void ExecuteHuntingProcess()
    {
        switch (m_AutoState)
        {
            case EAutoState.HuntingMove:
                MoveProcess();
                break;

            case EAutoState.ExecuteSkill:
                ExecuteSkillProcess();
                break;
        }
    }

    void SetAutoHuntingState()
    {
        switch (m_AutoState)
        {
            case EAutoState.None:
                CheckSearch();
                break;

            case EAutoState.HuntingMove:
                CheckHuntingMove();
                break;
            case EAutoState.HuntingMove_End:
                CheckHuntingMoveEnd();
                break;

            case EAutoState.ExecuteSkill:
                CheckExecuteSkill();
                break;
        }
    }

    /// <summary>
    /// Picks the next step when no valid fight is going on. First comes the current target, if it
    /// is still attackable (a PC under the PvP rules, or a monster). Next comes a lost fixed target
    /// restored by RecoveryFixedTarget. After that the target list is tried, and only if that
    /// yields nothing does the field search run.
    /// </summary>
    void CheckSearch()
    {
        // 타겟이 있다면
        if (m_BaseObject != null &&  m_BaseObject.GetTarget() != null)
        {
            if (m_BaseObject.GetTarget().GetObjectType() == EOBJECT_TYPE.EOBJECT_TYPE_PC)
            {
                if (Global.SkillMgr.CheckPvpState(Global.HERO, m_BaseObject.GetTarget()) == true)
                {
                    m_AutoState = EAutoState.ExecuteSkill;
                    return;
                }
            }
            else if (m_BaseObject.GetTarget().GetObjectType() == EOBJECT_TYPE.EOBJECT_TYPE_MONSTER)
            {
                CMonster pMonster = m_BaseObject.GetTarget() as CMonster;
                if (pMonster != null)
                {
                    if (Global.SkillMgr.CheckPvpStateMonster(Global.HERO, pMonster) == true)
                    {
                        m_AutoState = EAutoState.ExecuteSkill;
                        return;
                    }
                }
            }
        }

        // 타겟 대상을잃어 버렸다면 체크
        if (m_BaseObject.RecoveryFixedTarget())
        {
            m_AutoState = EAutoState.ExecuteSkill;
            return;
        }

        // 타겟 리스트에서 다음 타겟을 찾는다
        if (false == Global.SkillMgr.NextTargetSearch(Global.HERO, false))
        {
            CheckSearch_Field();
        }
    }

    /// <summary>
    /// 주변에 자동적으로 사냥할 대상을 찾는다.(몬스터)
    /// </summary>
    void CheckSearch_Field()
    {
        // In dungeons with guild, siege or PvP modes, only PCs within 20 units are searched.
        // Battle dungeons try PCs and then monsters within 20. Other dungeons search monsters in
        // m_SearchDistance, and then monsters anywhere through SearchTargetPosAll. Outside
        // dungeons only the radius search runs.
        if (Global.InDungeonMgr.IsInDun)
        {
            if (Global.InDungeonMgr.GuildWar.IsGuildWar || Global.InDungeonMgr.SiegeWar.IsSiegeWar || Global.InDungeonMgr.Pvp.IsPvp)
            {
                m_HuntingPos = SearchTargetPos(20f, EOBJECT_TYPE.EOBJECT_TYPE_PC);
                // A zero result means nothing suitable was found. The state then stays None and
                // the search repeats next frame.
                if (m_HuntingPos != Vector3.zero)
                {
                    m_AutoState = EAutoState.HuntingMove;
                }
            }
            else if (Global.InDungeonMgr.Battle.IsBattle)
            {
                m_HuntingPos = SearchTargetPos(20f, EOBJECT_TYPE.EOBJECT_TYPE_PC);
                if (m_HuntingPos != Vector3.zero)
                {
                    m_AutoState = EAutoState.HuntingMove;
                }
                else
                {
                    m_HuntingPos = SearchTargetPos(20f, EOBJECT_TYPE.EOBJECT_TYPE_MONSTER);
                    if (m_HuntingPos != Vector3.zero)
                    {
                        m_AutoState = EAutoState.HuntingMove;
                    }
                }
            }
            else
            {
                // 몬스터
                m_HuntingPos = SearchTargetPos(m_SearchDistance, EOBJECT_TYPE.EOBJECT_TYPE_MONSTER);
                if (m_HuntingPos != Vector3.zero)
                {
                    m_AutoState = EAutoState.HuntingMove;
                }
                else
                {
                    m_HuntingPos = SearchTargetPosAll(EOBJECT_TYPE.EOBJECT_TYPE_MONSTER);
                    if (m_HuntingPos != Vector3.zero)
                    {
                        m_AutoState = EAutoState.HuntingMove;
                    }
                }
            }
        }
        else
        {
            // 몬스터
            m_HuntingPos = SearchTargetPos(m_SearchDistance, EOBJECT_TYPE.EOBJECT_TYPE_MONSTER);
            if (m_HuntingPos != Vector3.zero)
            {
                m_AutoState = EAutoState.HuntingMove;
            }
        }
    }

    /// <summary>
    /// Stays in HuntingMove, with the timer reset, while the distance to the spot exceeds
    /// m_MoveDistance by more than the pathfinder threshold. For example, 15 units away with slack
    /// 10 leaves 5, which keeps walking if 5 is above the threshold.
    /// </summary>
    void CheckHuntingMove()
    {
        float fDistance = Vector3.Distance(m_BaseObject.Unit.UnitTransform.position, m_HuntingPos);
        if (fDistance - m_MoveDistance > CPathFinder._MOVEMENT_THRESHOLD)
        {
            m_AutoState = EAutoState.HuntingMove;
            m_TargetSearchDeltaTime = 0f;
        }
        else
        {
            m_AutoState = EAutoState.HuntingMove_End;
        }
    }

    /// <summary>
    /// Short pause after arriving. With the default 0.3 s it takes roughly 18 frames at 60 fps
    /// before skills are tried again.
    /// </summary>
    void CheckHuntingMoveEnd()
    {
        // 일정 시간 체크후 다시 대상 찾기.
        m_TargetSearchDeltaTime += Time.deltaTime;
        if (m_TargetSearchDeltaTime >= m_TargetSearchTime)
        {
            m_AutoState = EAutoState.ExecuteSkill;
            m_TargetSearchDeltaTime = 0f;
        }
    }

    /// <summary>
    /// With no target and no attack in progress, the timer runs, and after m_TargetSearchTime the
    /// state returns to None to search again. Any target or attack resets the timer, so the wait
    /// restarts from zero each time the hero becomes idle.
    /// </summary>
    void CheckExecuteSkill()
    {
        if (m_BaseObject != null && m_BaseObject.GetTarget() == null && IsAttack() == false)
        {
            // 다음 타깃
            m_TargetSearchDeltaTime += Time.deltaTime;
            if (m_TargetSearchDeltaTime >= m_TargetSearchTime)
            {
                m_AutoState = EAutoState.None;
                m_TargetSearchDeltaTime = 0f;
            }
        }
        else
        {
            m_TargetSearchDeltaTime = 0f;
        }
    }
    #endregion
    #region 자동 사냥 이동 처리
    /// <summary>
    /// 이동
    /// </summary>
    void MoveProcess()
    {
        // The walk is not started with no spot, during an attack, without a unit, or while
        // movement is stopped. It is retried next frame while the state remains HuntingMove.
        if (m_HuntingPos == Vector3.zero)
        {
            return;
        }

        if (IsAttack())
        {
            return;
        }

        if (m_BaseObject == null || m_BaseObject.Unit == null)
        {
            return;
        }

        if (m_BaseObject.ObjectState.IsMoveStop)
        {
            return;
        }

        // A walk that reports failure clears the spot and falls back to ExecuteSkill. After the
        // no-target wait, ExecuteSkill returns to None for a fresh search.
        m_BaseObject.MoveToPosition(m_HuntingPos, delegate (bool bMove)
        {
            if (bMove == false)
            {
                m_HuntingPos = Vector3.zero;
                m_AutoState = EAutoState.ExecuteSkill;
            }
        });
    }
    #endregion
    #region 스킬 실행
    /// <summary>
    /// 선택된 스킬 리셋
    /// </summary>
    /// <param name="SkillId"></param>
    public void ResetSelectSkill(ushort SkillId)
    {
        // 히어로만 처리
        if (m_BaseObject.GetObjectType() != EOBJECT_TYPE.EOBJECT_TYPE_HERO)
        {
            return;
        }

        if (SkillId == m_UserSelectSkillId)
        {
            CBottomWindow TBWindow = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
            if (TBWindow != null)
            {
                TBWindow.ResetTween();
                m_UserSelectSkillId = 0;
            }
        }
    }

    /// <summary>
    /// 수동으로 누른 스킬 실행
    /// </summary>
    /// <returns>true : 사용함, false : 사용 못함</returns>
    public bool SelectSkillProcess()
    {
        if (m_UserSelectSkillId != 0)
        {
            if (Global.SkillMgr.ExecuteSkill(m_BaseObject, m_UserSelectSkillId))
            {
                return true;
            }
            else
            {
                SSkillDEF? SkillDef = IGlobal.DataMgr.GetSkillDef(m_UserSelectSkillId);
                if (SkillDef != null)
                {
                    if (SkillDef.Value.Mp > 0)
                    {
                        if (SkillDef.Value.Mp > Global.HERO.ObjectStatus.m_MP)
                        {
                            CBottomWindow TBWindow = Global.WindowMgr.GetActiveWindow<CBottomWindow>(EWINDOW_ID.BottomWindow);
                            if (TBWindow != null)
                            {
                                TBWindow.ResetTween();
                                m_UserSelectSkillId = 0;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 스킬 실행
    /// </summary>
    void ExecuteSkillProcess()
    {
        // Skills are not fired while the hero's skill delay is active or while following an attack
        // target. The delay is read from the hero even when this manager drives another object.
        if (Global.HERO.IsSkillDelay(0)) // 히어로만 체크
        {
            return;
        }

        if (m_BaseObject.ObjectState.IsAttackFollow)
        {
            return;
        }

        Dictionary<EQUICK_SLOT, SQuickSlotSkill> QuickSkillSLotList = Global.SlotMgr.GetQuickSkillSLotList();
        if (QuickSkillSLotList == null)
        {
            return;
        }

        if (SelectSkillProcess()) // 수동
        {
            return;
        }

        // Round-robin over quick slots. The index wraps to 0 after EQUICK_C and advances on every
        // call, even when the slot is empty or out of range. With rotation off, slot 0 is tried
        // every time.
        if (m_SKillRotationIDX > (int)EQUICK_SLOT.EQUICK_C)
        {
            m_SKillRotationIDX = 0;
        }

        EQUICK_SLOT Slot = (EQUICK_SLOT)m_SKillRotationIDX;
        if (SKillRotation)
        {
            m_SKillRotationIDX++;
        }
        else
        {
            m_SKillRotationIDX = 0;
        }

        // Fires only when the slot holds a skill, the target is in range for it, and MP covers its
        // cost. A failed cast sends the state to None to find another target. A successful one
        // keeps ExecuteSkill so another skill can be tried next frame.
        if (QuickSkillSLotList.ContainsKey(Slot))
        {
            SQuickSlotSkill QuickSlotSkill = QuickSkillSLotList[Slot];
            if (QuickSlotSkill.m_Skill != null)
            {
                if (Global.SkillMgr.CheckHeroSkillDistance(Global.HERO, QuickSlotSkill.m_Skill.m_SkillDef))
                {
                    if (QuickSlotSkill.m_Skill.m_SkillDef.Value.Mp <= Global.HERO.ObjectStatus.m_MP)
                    {
                        if (false == Global.SkillMgr.ExecuteSkill(m_BaseObject, QuickSlotSkill.m_Skill.m_SkillId))
                        {
                            m_AutoState = EAutoState.None; // 다음 타겟
                        }
                        else
                        {
                            m_AutoState = EAutoState.ExecuteSkill; // 다른 스킬을 바로 쏘기위해서
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region 공용
    /// <summary>
    /// 주변에 가장 가까운 ObjType 대상의 위치를 찾는다.
    /// </summary>
    /// <param name="radius">반경</param>
    /// <param name="ObjType">찾아서 가야하는 object타입</param>
    /// <returns>최종적으로 가야하는 위치를 반환</returns>
    Vector3 SearchTargetPos(float radius, EOBJECT_TYPE ObjType)
    {
        int iMask = 0;
        switch (ObjType)
        {
            case EOBJECT_TYPE.EOBJECT_TYPE_HERO:
                {
                    iMask = GlobalValue.MaskHero;
                }
                break;
            case EOBJECT_TYPE.EOBJECT_TYPE_PC:
                {
                    iMask = GlobalValue.MaskUnit;
                }
                break;
            case EOBJECT_TYPE.EOBJECT_TYPE_MONSTER:
                {
                    iMask = GlobalValue.MaskMonster;
                }
                break;
            case EOBJECT_TYPE.EOBJECT_TYPE_NPC:
                {
                    iMask = GlobalValue.MaskNpc;
                }
                break;
            default:
                {
                    iMask |= GlobalValue.MaskMonster;
                    iMask |= GlobalValue.MaskNpc;
                    iMask |= GlobalValue.MaskHero;
                    iMask |= GlobalValue.MaskUnit;
                }
                break;
        }

        if (m_BaseObject == null || m_BaseObject.Unit == null || m_BaseObject.Unit.UnitTransform == null)
        {
            return Vector3.zero;
        }

        // Colliders are sorted with CompareCollider, so the loop visits the closest candidates
        // first and returns the first one that passes.
        Collider[] colliders = Physics.OverlapSphere(m_BaseObject.Unit.UnitTransform.position, radius, iMask);
        if (colliders.Length > 0)
        {
            Array.Sort(colliders, CompareCollider);
        }

        for (int Idx = 0; Idx < colliders.Length; Idx++)
        {
            CBaseModelControl Model = colliders[Idx].gameObject.GetComponent<CBaseModelControl>();
            if (Model != null && Model.BaseObject != null)
            {
                // Skips dead objects and other types. Monsters must be attackable and must not
                // have the MERCY attribute. NPCs must be friendly. Any other type must pass the
                // PvP check.
                if (Model.BaseObject.ObjectState.IsDie == false
                    && Model.BaseObject.GetObjectType() == ObjType)
                {
                    bool bOk = false;
                    switch (Model.BaseObject.GetObjectType())
                    {
                        case EOBJECT_TYPE.EOBJECT_TYPE_MONSTER:
                            {
                                CMonster Monster = Model.BaseObject as CMonster;
                                if (Monster != null)
                                {
                                    // 공격할 수 있는 몬스터일때
                                    if (Global.SkillMgr.CheckPvpStateMonster(Global.HERO, Monster) == false)
                                    {
                                        continue;
                                    }

                                    if (Monster.m_MonsterDef != null && (Monster.m_MonsterDef.Value.Attrib & (uint)EMONSTER_ATTRIB.EMONSTER_ATTRIB_MERCY) > 0)
                                    {
                                        continue;
                                    }
                                    bOk = true;
                                }
                            }
                            break;
                        case EOBJECT_TYPE.EOBJECT_TYPE_NPC:
                            {
                                if (Global.SkillMgr.CheckObjectFriendlyState(Model.BaseObject) == false)
                                {
                                    continue;
                                }
                                bOk = true;
                            }
                            break;
                        default:
                            {
                                if (Global.SkillMgr.CheckPvpState(Global.HERO, Model.BaseObject) == false)
                                {
                                    continue;
                                }
                                bOk = true;
                            }
                            break;
                    }

                    if (bOk)
                    {
                        // Standoff point: from the target, step toward the hero by the skill reach
                        // from CalcNextSkill. For example, target at (0,0,0), hero at (10,0,0) and
                        // reach 8 give (8,0,0) before pathfinder adjustment.
                        Vector3 vTargetPos = Model.transform.position;
                        Vector3 vAim = Vector3.Normalize(m_BaseObject.Unit.UnitTransform.position - Model.UnitTransform.position);
                        vAim *= CalcNextSkill();

                        vTargetPos += vAim;

                        // 패스파인더 보정
                        MovePosCalculation(Model.BaseObject.ObjectRadius() + m_BaseObject.ObjectRadius(), ref vTargetPos);

                        // Candidates whose standoff point the unit cannot path to are skipped, and
                        // the next-nearest one is tried.
                        if (!m_BaseObject.Unit.IsMoveToPosition(vTargetPos))
                        {
                            continue;
                        }

                        return vTargetPos;
                    }
                }
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// 화면밖에 객체를 찾는다.
    /// </summary>
    /// <param name="ObjType"></param>
    /// <returns></returns>
    Vector3 SearchTargetPosAll(EOBJECT_TYPE ObjType)
    {
        Dictionary<uint, CBaseObject> CheckDics;
        switch (ObjType)
        {
            case EOBJECT_TYPE.EOBJECT_TYPE_PC:
                {
                    CheckDics = Global.ObjectMgr.PCs;
                }
                break;
            case EOBJECT_TYPE.EOBJECT_TYPE_MONSTER:
                {
                    CheckDics = Global.ObjectMgr.Monsters;
                }
                break;
            default:
                {
                    Debug.LogError("Out of Range... " + ObjType.ToString());
                    return Vector3.zero;
                }
        }

        Dictionary<uint, CBaseObject>.Enumerator Iter = CheckDics.GetEnumerator();
        while (Iter.MoveNext())
        {
            CBaseObject BaseObject = Iter.Current.Value;
            if (BaseObject != null && BaseObject.Unit != null)
            {
                if (BaseObject.ObjectState.IsDie == true)
                {
                    continue;
                }

                if (BaseObject.GetObjectType() != ObjType)
                {
                    continue;
                }

                if (m_BaseObject.GetTarget() == BaseObject)
                {
                    continue;
                }

                bool bOk = false;
                switch (BaseObject.GetObjectType())
                {
                    case EOBJECT_TYPE.EOBJECT_TYPE_MONSTER:
                        {
                            CMonster Monster = BaseObject as CMonster;
                            if (Monster != null)
                            {
                                // 공격할 수 있는 몬스터일때
                                if (Global.SkillMgr.CheckPvpStateMonster(m_BaseObject, Monster) == false)
                                {
                                    continue;
                                }

                                if (Monster.m_MonsterDef != null && (Monster.m_MonsterDef.Value.Attrib & (uint)EMONSTER_ATTRIB.EMONSTER_ATTRIB_MERCY) > 0)
                                {
                                    continue;
                                }
                                bOk = true;
                            }
                        }
                        break;
                    case EOBJECT_TYPE.EOBJECT_TYPE_NPC:
                        {
                            if (Global.SkillMgr.CheckObjectFriendlyState(BaseObject) == false)
                            {
                                continue;
                            }
                            bOk = true;
                        }
                        break;
                    default:
                        {
                            if (Global.SkillMgr.CheckPvpState(m_BaseObject, BaseObject) == false)
                            {
                                continue;
                            }
                            bOk = true;
                        }
                        break;
                }

                if (bOk)
                {
                    Vector3 vTargetPos = BaseObject.Unit.transform.position;
                    Vector3 vAim = Vector3.Normalize(m_BaseObject.Unit.UnitTransform.position - BaseObject.Unit.UnitTransform.position);
                    // Same standoff rule as SearchTargetPos: skill reach toward the hero, then
                    // pathfinder adjustment with both objects' radii combined.
                    vAim *= CalcNextSkill();

                    vTargetPos += vAim;

                    // 패스파인더 보정
                    MovePosCalculation(BaseObject.Unit.BaseObject.ObjectRadius() + m_BaseObject.ObjectRadius(), ref vTargetPos);
                    return vTargetPos;
                }
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// 거리로 소팅
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    int CompareCollider(Collider x, Collider y)
    {
        CBaseModelControl FirstObject = x.gameObject.GetComponent<CBaseModelControl>();
        CBaseModelControl SecondObject = y.gameObject.GetComponent<CBaseModelControl>();

        if (FirstObject == null || SecondObject == null)
        {
            return 1;
        }

        if (FirstObject.BaseObject == null || SecondObject.BaseObject == null)
        {
            return 1;
        }

        float fFirstDistance = (m_BaseObject.Unit.UnitTransform.position - FirstObject.UnitTransform.position).sqrMagnitude - (FirstObject.BaseObject.ObjectRadius() * 2.0f);
        float fSecondDistance = (m_BaseObject.Unit.UnitTransform.position - SecondObject.UnitTransform.position).sqrMagnitude - (SecondObject.BaseObject.ObjectRadius() * 2.0f);

        if (fFirstDistance > fSecondDistance)
        {
            return 1;
        }
        else
        {
            if (fFirstDistance == fSecondDistance)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// Ascending order by plain distance from this unit to each collider's transform.
    /// </summary>
    int CompareDropBox(Collider x, Collider y)
    {
        float fFirstDistance = Vector3.Distance(m_BaseObject.Unit.UnitTransform.position, x.transform.position);
        float fSecondDistance = Vector3.Distance(m_BaseObject.Unit.UnitTransform.position, y.transform.position);

        if (fFirstDistance > fSecondDistance)
        {
            return 1;
        }
        else
        {
            if (fFirstDistance == fSecondDistance)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
    }

    public ushort GetUserSelectSkill()
    {
        return m_UserSelectSkillId;
    }

    public void SetUserSelectSkill(ushort SkillID)
    {
        m_UserSelectSkillId = SkillID;
    }

    #endregion

    #region 자동처리
    /// <summary>
    /// 자동 처리 관리
    /// </summary>
    public void AutoUpdateData()
    {
        UpdateMoveToField();
        UpdateMoveToVip(0);
    }

    #endregion
    #region 퀘스트 처리

    /// <summary>
    /// 퀘스트 업데이트
    /// </summary>
    void AutoQuestUpdata()
    {
        if (m_bQuestMapMove == false)
        {
            return;
        }

        m_bQuestMapMove = false;

        switch (m_State)
        {
            case EQUEST_STATE.AVAILABLE:
                break;
            case EQUEST_STATE.ICANDO:
                {
                    AutoQuestActive();
                }
                break;
            case EQUEST_STATE.UNKNOWN:
            default:
                break;
        }
    }

    /// <summary>
    /// 퀘스트 이동중 여부
    /// </summary>
    /// <returns></returns>
    public bool IsAutoQuest()
    {
        if (m_QuestDef != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 퀘스트 이동 지우기
    /// </summary>
    public void ClearAutoQuest()
    {
        if (m_QuestDef != null)
        {
            m_QuestDef = null;
        }
    }

    /// <summary>
    /// 퀘스트 자동 진행
    /// </summary>
    /// <param name="Quest"></param>
    public void AutoQuest(SQuestDEF? Quest, EQUEST_STATE State)
    {
        if (Global.InputMgr.IsInputStop == true)
        {
            return;
        }

        if (Quest == null)
        {
            return;
        }

        if (m_BaseObject.ObjectState.IsAutoMove == true)
        {
            if (m_QuestDef != null)
            {
                if (m_QuestDef.Value.Id == Quest.Value.Id && m_State == State)
                {
                    return;
                }
            }
        }

        m_QuestDef = Quest;
        m_State = State;

        //********************* 예외
        // 퀘스트 보고할때 가지 이동과 완료됐을때도 이동
        bool bMove = true;
        switch (m_State)
        {
            case EQUEST_STATE.COMPLETE:
                if (Quest.Value.RewardNpcId == 0 || Quest.Value.RewardNpcFieldId == 0)
                {
                    bMove = false;
                }
                break;

            case EQUEST_STATE.ICANDO:
                SQuestProcess? QPInfo = IGlobal.DataMgr.GetQuestProcess(m_QuestDef.Value.ProcessId);
                if (QPInfo != null)
                {
                    if (IsOpenQuestUI(QPInfo) == true)
                    {
                        bMove = false;
                    }
                }
                break;
        }

        if (bMove)
        {
            // Hunting is stopped before travelling, except in dungeons.
            if (Global.InDungeonMgr.IsInDun == false)
            {
                StopAutoHunting();
            }

            // 공격중일때 목표 변경에 따른 문제
            if (IsAttack())
            {
                m_bAutoQuestWait = true;
                StartCoroutine("Co_AutoQuestWait");
                return;
            }
        }

        ushort nMoveNpcId = 0;
        ushort nMoveField = 0;

        switch (m_State)
        {
            case EQUEST_STATE.UNKNOWN: // 시작할수 없는(갱신 필요)
                break;

            // Available quests walk to the order NPC. A missing NPC or field id shows notice 609
            // and stops.
            case EQUEST_STATE.AVAILABLE: // 시작할수있는
                {
                    if (Quest.Value.OrderNpcId == 0)
                    {
                        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(609));
                        return;
                    }

                    if (Quest.Value.OrderNpcFieldId == 0)
                    {
                        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(609));
                        return;
                    }

                    nMoveNpcId = Quest.Value.OrderNpcId;
                    nMoveField = Quest.Value.OrderNpcFieldId;

                    SetQuestMoveNpc(nMoveNpcId, nMoveField);
                }
                break;

            case EQUEST_STATE.COMPLETE: // 완료할수 있는
                {
                    // Without a reward NPC or field, the reward is requested from the server
                    // straight away, unless a quest network lock is active.
                    if (Quest.Value.RewardNpcId == 0 || Quest.Value.RewardNpcFieldId == 0)
                    {
                        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.QUEST) == false)
                        {
                            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                            Global.NetworkMgr.ReqQuestReward(Quest.Value.Id);
                        }
                        return;
                    }

                    // Inside a dungeon the reward NPC cannot be reached. A stunned hero gets
                    // notice 197; otherwise a confirm box offers to leave the dungeon, and nothing
                    // moves until then.
                    if (Global.InDungeonMgr.IsInDun)
                    {
                        // 던젼 나가기
                        if (Global.HERO != null && Global.HERO.ObjectState.IsStun)
                        {
                            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(197));        // 정상적인 행동이 아닙니다.
                        }
                        else
                        {
                            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(165),           // 던전을 종료 하시겠습니까?
                                EMSG_BOX_STYLE.EMSG_BOX_STYLE_OK_CANCLE,
                                Global.WindowMgr.GetMsgBoxDefWindow(),
                                delegate (bool bResult)
                                {
                                    if (bResult == true)
                                    {
                                        Global.InDungeonMgr.IndunLogout();
                                    }
                                });
                        }
                    }
                    else
                    {
                        nMoveNpcId = Quest.Value.RewardNpcId;
                        nMoveField = Quest.Value.RewardNpcFieldId;

                        SetQuestMoveNpc(nMoveNpcId, nMoveField);
                    }
                }
                break;

            case EQUEST_STATE.ICANDO: // 진행할수 있는
                AutoQuestActive();
                break;

            default:
                break;
        }
    }


    /// <summary>
    /// 퀘스트 NPC 대사
    /// </summary>
    /// <param name="NpcId"></param>
    private void SetQuestMoveNpc(ushort NpcId, ushort MoveField)
    {
        if (Global.VipMgr.IsVipMove()) // 텔리포트(VIP)
        {
            m_bQuestMapMove = true;
            MoveToVip(MoveField, NpcId, 0f, 0f, delegate (bool bMove)
            {
                if (bMove)
                {
                    MoveToNpc(NpcId);
                }
                m_bQuestMapMove = false;
            });
        }
        else
        {
            if (MoveField != Global.SceneMgr.CurrentFieldID)
            {
                m_bQuestMapMove = true;
                MoveToField(MoveField, delegate (bool bMove)
                {
                    if (bMove)
                    {
                        MoveToNpc(NpcId);
                    }
                    m_bQuestMapMove = false;
                });
            }
            else
            {
                MoveToNpc(NpcId);
            }
        }
    }

    /// <summary>
    /// 퀘스트 조건 체크후 이동
    /// </summary>
    private void AutoQuestActive()
    {
        SQuestProcess? QProcess = IGlobal.DataMgr.GetQuestProcess(m_QuestDef.Value.ProcessId);
        if (QProcess == null)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(609));
            return;
        }

        if (QProcess.Value.SubjectType == (ushort)EQUEST_SUBJECTTYPE.OPENUI_GIVE)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(610));
            return;
        }

        // UI 오픈
        if (IsOpenQuestUI(QProcess) == true)
        {
            OpenQuestUI(QProcess);
            return;
        }

        // 이동
        if (QProcess.Value.FieldId == 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(609));
            return;
        }

        // A zero in either coordinate counts as no position, so a spot lying on an axis cannot be
        // used.
        if (QProcess.Value.PosX == 0 || QProcess.Value.PosY == 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(609));
            return;
        }

        if (QProcess.Value.FieldId != Global.SceneMgr.CurrentFieldID) // 필드 변경
        {
            MoveQuestField(QProcess);
        }
        else // 퀘스트 수락한 지역
        {
            QuestProcess();
        }
    }


    /// <summary>
    /// 퀘스트 UI 오픈
    /// </summary>
    /// <param name="QProcess"></param>
    private void OpenQuestUI(SQuestProcess? QProcess)
    {
        if (QProcess == null)
        {
            return;
        }

        CHeroMenuWindow TWindow = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (null == TWindow)
        {
            TWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        }

        if (null != TWindow)
        {
            if (false == TWindow.IsActive())
            {
                TWindow.SetActiveWindow(true);
            }

            switch ((EQUEST_SUBJECTTYPE)QProcess.Value.SubjectType)
            {
                case EQUEST_SUBJECTTYPE.OPENUI_ENHANCE:
                    {
                        TWindow.OnShowEnhanced();
                    }
                    break;

                case EQUEST_SUBJECTTYPE.OPENUI_ENHANCE_UPGRADE:
                    {
                        TWindow.OnShowEnhanced();

                        CItem Item = Global.ItemMgr.FindItem(QProcess.Value.ItemId);
                        if (Item != null)
                        {
                            CItemWorkshopWindow TGrindingWindow = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
                            if (TGrindingWindow != null)
                            {
                                TGrindingWindow.SetItem(Item);
                            }
                        }
                    }
                    break;

                case EQUEST_SUBJECTTYPE.OPENUI_DUNGEON:
                    {
                        TWindow.OnShowDescent();
                    }
                    break;

                case EQUEST_SUBJECTTYPE.OPENUI_POLISHING:
                    {
                        TWindow.OnShowPolishing();
                    }
                    break;

                case EQUEST_SUBJECTTYPE.OPENUI_CRAFT:
                    {
                        TWindow.OnShowCraft();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 퀘스트에서 UI 오픈 했는지 여부
    /// </summary>
    /// <param name="QProcess"></param>
    /// <returns></returns>
    public bool IsOpenQuestUI(SQuestProcess? QProcess)
    {
        if (QProcess.Value.SubjectType == (ushort)EQUEST_SUBJECTTYPE.OPENUI_ENHANCE        ||
            QProcess.Value.SubjectType == (ushort)EQUEST_SUBJECTTYPE.OPENUI_ENHANCE_UPGRADE ||
            QProcess.Value.SubjectType == (ushort)EQUEST_SUBJECTTYPE.OPENUI_CRAFT          ||
            QProcess.Value.SubjectType == (ushort)EQUEST_SUBJECTTYPE.OPENUI_DUNGEON        ||
            QProcess.Value.SubjectType == (ushort)EQUEST_SUBJECTTYPE.OPENUI_POLISHING)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 퀘스트 이동
    /// </summary>
    /// <param name="QProcess"></param>
    private void MoveQuestField(SQuestProcess? QProcess)
    {
        SFieldDEF? FieldDef = IGlobal.DataMgr.GetFieldDef(QProcess.Value.FieldId);
        if (FieldDef == null)
        {
            return;
        }

        // 필드가 던젼인경우
        if (FieldDef.Value.Type == (ushort)EFIELD_TYPE.EFIELD_TYPE_INDUN)
        {
            SIndunDEF ? IndunDef = IGlobal.DataMgr.GetIndunDef(FieldDef.Value.Id);
            if (IndunDef == null)
            {
                return;
            }

            bool bQuestDungeon = true;
            #region 강제로 창으로 이동을 위해서 제외
            if ((IndunDef.Value.Attrib & (uint)EINDUN_ATTRIB.ATTRIB_OUT_INDUN) > 0)
            {
                // 퀘스트에서 제외 시킨다.
                bQuestDungeon = false;
            }
            #endregion

            if (bQuestDungeon)
            {
                // 파티가 구축되었는지 확인
                if (Global.InDungeonMgr.IsMatching)
                {
                    Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText( (short)EResult_Def.RESULT_MATCH_REQUEST_PARTY ));
                }
                else
                {
                    Global.InDungeonMgr.ReqMatchingIndun(IndunDef.Value.Id);
                }
            }
            else
            {
                CHeroMenuWindow HeroWindow = Global.WindowMgr.GetDynamicWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (null != HeroWindow)
                {
                    HeroWindow.SetActiveWindow(true);
                    HeroWindow.OnShowDungeon();
                }

                CDungeonEnterWindow TGrindingWindow = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
                if (TGrindingWindow != null)
                {
                    if (IndunDef.Value.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_NORMAL)
                    {
                        TGrindingWindow.SetNormalTab();
                    }
                    else if (IndunDef.Value.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_HARD)
                    {
                        TGrindingWindow.SetHardTab();
                    }
                    else if (IndunDef.Value.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_CHAOS)
                    {
                        TGrindingWindow.SetChaosTab();
                    }
                    else
                    {
                        // Any dungeon type other than normal, hard or chaos opens challenge mode.
                        TGrindingWindow.SetChallengeMode();
                    }
                }
            }
        }
        else // 필드가 던젼이 아닌경우
        {
            if (Global.VipMgr.IsVipMove())
            {
                m_bQuestMapMove = true;

                MoveToVip(QProcess.Value.FieldId, 0, QProcess.Value.PosX, QProcess.Value.PosY, delegate (bool bMove)
                {
                    if (bMove)
                    {
                        QuestProcess();
                    }
                    m_bQuestMapMove = false;
                });
            }
            else
            {
                m_bQuestMapMove = true;
                MoveToField(QProcess.Value.FieldId, delegate (bool bMove)
                {
                    if (bMove)
                    {
                        QuestProcess();
                    }
                    m_bQuestMapMove = false;
                });
            }
        }
    }

    /// <summary>
    /// 퀘스트 처리
    /// </summary>
    public void QuestProcess()
    {
        if (m_QuestDef == null)
        {
            return;
        }

        SQuestProcess? QProcess = IGlobal.DataMgr.GetQuestProcess(m_QuestDef.Value.ProcessId);
        if (QProcess == null)
        {
            return;
        }

        Vector3 vPos = new Vector3((float)QProcess.Value.PosX, 0f, (float)QProcess.Value.PosY);

        if (QProcess.Value.SubjectType == (ushort)EQUEST_SUBJECTTYPE.KILL) // 몬스터 사냥
        {
            // 히어로
            float fSize = m_BaseObject.ObjectRadius();
            // Jitters kill targets within plus or minus the hero's radius on X and Z. For example,
            // radius 0.5 spreads arrivals over a 1 by 1 square.
            vPos.x += UnityEngine.Random.Range(-fSize, fSize);
            vPos.z += UnityEngine.Random.Range(-fSize, fSize);

            // 사냥 이동 / 없으면 즉시 실행
            bool bTN = MoveToPosition(vPos, delegate (bool bMove) {
                if (bMove)
                {
                    StartCoroutine("Co_AutoHunting", 0f);
                }
                if (m_BaseObject != null) m_BaseObject.ObjectState.IsAutoMove = false;
            });

            if (bTN)
            {
                m_BaseObject.ObjectState.IsAutoMove = true;
            }
            else
            {
                if (false == m_BaseObject.TryMoveToPosition(vPos, CPathFinder._MOVEMENT_THRESHOLD))
                {
                    StartCoroutine("Co_AutoHunting", 0f);
                }
            }
        }
        else if (QProcess.Value.SubjectType == (ushort)EQUEST_SUBJECTTYPE.KILL_EVENT)
        {
            // 히어로
            float fSize = m_BaseObject.ObjectRadius();
            vPos.x += UnityEngine.Random.Range(-fSize, fSize);
            vPos.z += UnityEngine.Random.Range(-fSize, fSize);


            // 사냥 이동 / 없으면 즉시 실행
            bool bTN = MoveToPosition(vPos, delegate (bool bMove) {
                if (bMove)
                {
                    StartCoroutine("Co_AutoHunting", 0f);
                }
                if (m_BaseObject != null) m_BaseObject.ObjectState.IsAutoMove = false;
            });

            if (bTN)
            {
                m_BaseObject.ObjectState.IsAutoMove = true;
            }
            else
            {
                if (false == m_BaseObject.TryMoveToPosition(vPos, CPathFinder._MOVEMENT_THRESHOLD))
                {
                    StartCoroutine("Co_AutoHunting", 0f);
                }
            }
        }
        else if (QProcess.Value.SubjectType == (ushort)EQUEST_SUBJECTTYPE.COLLECT) // 아이템 수집
        {
            // Collect steps walk to the spot without restarting hunting. IsAutoMove is set even if
            // the walk did not start.
            MoveToPosition(vPos, delegate (bool bMove) { if (m_BaseObject != null) m_BaseObject.ObjectState.IsAutoMove = false; });
            m_BaseObject.ObjectState.IsAutoMove = true;
        }
        else if (QProcess.Value.SubjectType == (ushort)EQUEST_SUBJECTTYPE.FIELDTIME) // 필드 체류 시간
        {
            // 위치 정보가 없음
            if (QProcess.Value.PosX == 0 && QProcess.Value.PosY == 0)
            {
                return;
            }

            bool bTN = MoveToPosition(vPos, delegate (bool bMove) { if (m_BaseObject != null) m_BaseObject.ObjectState.IsAutoMove = false; });
            if (bTN)
            {
                m_BaseObject.ObjectState.IsAutoMove = true;
            }
        }
    }
    #endregion
    #region nStep = 0;NPC 대화 (서버 NPC터치와 동일)
    /// <summary>
    /// 가장 가까운 오브젝트 리젠 위치
    /// </summary>
    /// <param name="DefID"></param>
    bool GetObjectRegenPos(EOBJECT_TYPE ObjectType, uint DefID, out Vector3 Pos)
    {
        Pos = Vector3.zero;
        float fDistance = 0f;

        Vector3 vPos = m_BaseObject.Unit.UnitTransform.position;

        Dictionary<ushort, List<SRegenDataDEF>>.Enumerator Iter = IGlobal.DataMgr.GetRegenDataDef().dic.GetEnumerator();
        while (Iter.MoveNext())
        {
            for (int Idx = 0; Idx < Iter.Current.Value.Count; Idx++)
            {
                if (Iter.Current.Value[Idx].ObjectType == (ushort)ObjectType)
                {
                    if (Iter.Current.Value[Idx].ObjectId == DefID)
                    {
                        Vector3 TempPos;
                        TempPos.x = Iter.Current.Value[Idx].PosX;
                        TempPos.y = 0f;
                        TempPos.z = Iter.Current.Value[Idx].PosZ;

                        float fTempDistance = Vector3.Distance(vPos, TempPos);
                        if (fDistance <= 0f || fDistance > fTempDistance)
                        {
                            fDistance = fTempDistance;
                            Pos = TempPos;
                        }
                    }
                }
            }
        }

        // No match leaves Pos at zero and returns false. A spawn exactly at the origin is reported
        // the same way.
        if (Pos == Vector3.zero)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// NPC 대사 이동
    /// </summary>
    /// <param name="DefID"></param>
    private void MoveToNpc(uint DefID, Action<bool> CallBack = null)
    {
        if (m_MoveToNpcCoroutine != null)
        {
            StopCoroutine(m_MoveToNpcCoroutine);
            m_MoveToNpcCoroutine = null;
        }

        SNpcDEF? NpcDef = IGlobal.DataMgr.GetNpcDef((ushort)DefID);
        if (NpcDef == null)
        {
            return;
        }

        Vector3 Pos;
        if( GetObjectRegenPos(EOBJECT_TYPE.EOBJECT_TYPE_NPC, DefID, out Pos) == false )
        {
            return;
        }

        Vector3 vHeroPos = m_BaseObject.Unit.UnitTransform.position;

        m_MovetoNpcId = DefID;
        m_MoveToNpcCallBack = CallBack;

        // 일정 거리 내에 있으면 즉시 대화 시작
        if (Vector3.Distance(vHeroPos, Pos) < m_NpcDistance)
        {
            CNpc TargetNpc = Global.ObjectMgr.GetObjectByNpcDefId(DefID);
            if (TargetNpc == null)
            {
                return;
            }

            if (Global.SkillMgr.CheckObjectFriendlyState(TargetNpc))
            {
                Global.NetworkMgr.ReqNpcTalk(TargetNpc.GetId());
                if (m_MoveToNpcCallBack != null)
                {
                    m_MoveToNpcCallBack(true);
                    m_MoveToNpcCallBack = null;
                }
            }
        }
        else
        {
            // The target takes the hero's height, then is adjusted by the NPC size plus the hero
            // radius so the hero stops beside the NPC.
            Pos.y = m_BaseObject.Unit.UnitTransform.position.y;            
            MovePosCalculation(NpcDef.Value.Size + m_BaseObject.ObjectRadius(), ref Pos);

            // 히어로의 움직일수 있는 상태인지?(씬 오브젝트 로드 체크)
            if (Global.HERO.CheckStateMove() == false)
            {
                m_MoveToNpcCoroutine = StartCoroutine(Co_MoveToNpc(DefID, CallBack));
            }
            else
            {
                // The completion callback talks to the NPC and turns the hero toward it only on
                // arrival. It always clears IsAutoMove and passes the result to the stored
                // callback once.
                m_BaseObject.MoveToPosition(Pos, delegate (bool bMove) {
                    if (bMove)
                    {
                        CNpc TargetNpc = Global.ObjectMgr.GetObjectByNpcDefId(DefID);
                        if (TargetNpc == null)
                        {
                            return;
                        }

                        // 이동완료시 대화 시도
                        if (Global.SkillMgr.CheckObjectFriendlyState(TargetNpc))
                        {
                            Global.NetworkMgr.ReqNpcTalk(TargetNpc.GetId());

                            // 대사 이후 NPC 방향으로 시선 고정
                            Vector3 vDir = TargetNpc.Unit.transform.position - m_BaseObject.Unit.transform.position;
                            vDir.Normalize();
                            if (m_BaseObject != null) m_BaseObject.Unit.LookAt(vDir);
                        }
                    }

                    m_BaseObject.ObjectState.IsAutoMove = false;

                    if (m_MoveToNpcCallBack != null)
                    {
                        m_MoveToNpcCallBack(bMove);
                        m_MoveToNpcCallBack = null;
                    }
                });
            }
            // Set in both branches. This is why Co_MoveToNpc retries: a cancel that clears
            // IsAutoMove in the meantime drops the retry.
            m_BaseObject.ObjectState.IsAutoMove = true;
        }
    }

    /// <summary>
    /// 히어로가 움직일수 있는 상태가 될때 까지 대기하고 실행
    /// </summary>
    /// <param name="DefID"></param>
    /// <param name="CallBack"></param>
    /// <returns></returns>
    IEnumerator Co_MoveToNpc(uint DefID, Action<bool> CallBack = null)
    {
        // Waits frame by frame until the hero can move. It retries only if the automatic move has
        // not been cleared.
        while (Global.HERO.CheckStateMove() == false)
        {
            yield return null;
        }

        if (m_BaseObject.ObjectState.IsAutoMove == true)
        {
            MoveToNpc(DefID, CallBack);
        }   
    }

    /// <summary>
    /// NPC 이동후 업데이트
    /// </summary>
    /// <param name="NpcId"></param>
    public void UpdateMoveToNpc(uint NpcId)
    {
        if (m_MovetoNpcId == NpcId)
        {
            if (m_MoveToNpcCallBack != null)
            {
                m_MoveToNpcCallBack(true);
            }

            m_MoveToNpcCallBack = null;
            m_BaseObject.ObjectState.IsAutoMove = false;
            m_BaseObject.Unit.AttachPathFinderMoveCallBack(null);
        }
    }
    #endregion
    #region 유령코루틴


    /// <summary>
    /// 대화 시작후
    /// </summary>
    public void AutoHuntingDelay(float DelayTime)
    {
        StartCoroutine("Co_AutoHunting", DelayTime);
    }

    IEnumerator Co_AutoHunting(float DelayTime)
    {
        if (DelayTime != 0f)
        {
            yield return new WaitForSeconds(DelayTime);
        }
        else
        {
            yield return null;
        }

        AutoHunting();
    }

    /// <summary>
    /// 공격동안 대기
    /// </summary>
    /// <returns></returns>
    IEnumerator Co_AutoQuestWait()
    {
        while (IsAttack() == true)
        {
            yield return null;
        }

        if (m_bAutoQuestWait)
        {
            AutoQuest(m_QuestDef, this.m_State);
            m_bAutoQuestWait = false;
        }
    }
    /// <summary>
    /// 유령버그 체크
    /// 공격중인지 - 서버에서 이동이 무시될수 있음
    /// </summary>
    /// <returns></returns>
    public bool IsAttack()
    {
        if (m_BaseObject.ObjectState.IsAttack == true)
        {
            return true;
        }

        if (m_BaseObject.GetObjectType() == EOBJECT_TYPE.EOBJECT_TYPE_HERO)
        {
            return Global.HERO.IsSkillDelay(0);
        }
        return false;
    }

    #endregion
    #region 이동관련
    /// <summary>
    /// 실제 이동후 이동좌표 보정
    /// </summary>
    /// <param name="MovePos">이동해야할 좌표</param>
    void MovePosCalculation(float Radius, ref Vector3 MovePos)
    {
        Vector3 vHeroPos = m_BaseObject.Unit.UnitTransform.position;

        Radius -= Mathf.Abs(MovePos[1] - vHeroPos[1]);
        SCircle2 circle = new SCircle2(MovePos[0], MovePos[2], Radius);

        Vector2 vTempPos;
        vTempPos.x = vHeroPos[0];
        vTempPos.y = vHeroPos[2];

        // Uses a randomized start near the hero. When that start is farther from the target than
        // the hero, the circle shrinks by the extra distance so arrival stays close.
        vTempPos = m_BaseObject.GetRandPos(vTempPos);

        Vector3 vRandPos = vHeroPos;
        vRandPos.x = vTempPos.x;
        vRandPos.z = vTempPos.y;

        float fHeroDistance = Vector3.Distance(vHeroPos, MovePos);
        float fRandDistance = Vector3.Distance(vRandPos, MovePos);

        if (fRandDistance > fHeroDistance)
        {
            circle.SetRadius(Radius - (fRandDistance - fHeroDistance));
        }

        // Only X and Z change, and only when an intersection is found. Height is kept as given.
        if (circle.Intersection(vTempPos, CPathFinder._MOVEMENT_THRESHOLD, ref vTempPos))
        {
            MovePos[0] = vTempPos[0];
            MovePos[2] = vTempPos[1];
        }

        m_BaseObject.SetRandPos();
    }

    /// <summary>
    /// NPC ID 완료후 해당 지역 이동
    /// </summary>
    public void MoveToNPC(uint NpcID, ushort MoveFieldID)
    {
        if (Global.VipMgr.IsVipMove()) // 텔리포트(VIP)
        {
            MoveToVip(MoveFieldID, (ushort)NpcID, 0f, 0f, delegate (bool bMove) {
                if (bMove)
                {
                    MoveToNpc(NpcID);
                }
            });
        }
        else
        {
            if (MoveFieldID != Global.SceneMgr.CurrentFieldID)
            {
                MoveToField(MoveFieldID, delegate (bool bMove) {
                    if (bMove)
                    {
                        MoveToNpc(NpcID);
                    }
                });
            }
            else
            {
                MoveToNpc(NpcID);
            }
        }
    }

    /// <summary>
    /// 필드 이동(일반 이동)
    /// </summary>
    public void MoveToField(ushort MoveFieldID, Action<bool> CallBack = null)
    {
        ushort CurrentField = Global.SceneMgr.CurrentFieldID;
        if (CurrentField == MoveFieldID)
        {
            return;
        }

        m_MoveToFieldInfo = Global.FieldMoveMgr.ShortestPathBetween(CurrentField, MoveFieldID);
        if (m_MoveToFieldInfo == null)
        {
            return;
        }

        m_bMoveToField = true;
        m_MoveFieldID = MoveFieldID;
        m_MoveToFieldCallBack = CallBack;
        m_MoveToFieldStep = 0;

        // Walks to the first portal NPC and advances the step to 1. Later portals are taken by
        // UpdateMoveToField. A failed walk ends the trip with a false callback.
        ushort nMoveNpcId = m_MoveToFieldInfo[m_MoveToFieldStep++].NpcId;
        MoveToNpc(nMoveNpcId, delegate (bool bMove) {                
            if (bMove == false)
            {
                if (m_MoveToFieldCallBack != null)
                {
                    m_MoveToFieldCallBack(false);
                    m_MoveToFieldCallBack = null;
                }
                m_bMoveToField = false;
            }
        });
    }

    /// <summary>
    /// 필드 이동 처리
    /// </summary>
    void UpdateMoveToField()
    {
        if (m_bMoveToField == false)
        {
            return;
        }

        ushort CurrentField = Global.SceneMgr.CurrentFieldID;
        if (CurrentField == m_MoveFieldID)
        {
            m_bMoveToField      = false;
            m_MoveFieldID       = 0;
            m_MoveToFieldInfo   = null;

            m_BaseObject.ObjectState.IsAutoMove = false;

            if (m_MoveToFieldCallBack != null)
            {
                m_MoveToFieldCallBack(true);
                m_MoveToFieldCallBack = null;
            }
            return;
        }

        if (m_MoveToFieldInfo == null)
        {
            m_bMoveToField = false;
            m_MoveFieldID = 0;
            m_MoveToFieldInfo = null;

            m_BaseObject.ObjectState.IsAutoMove = false;

            if (m_MoveToFieldCallBack != null)
            {
                m_MoveToFieldCallBack( false );
                m_MoveToFieldCallBack = null;
            }
            return;
        }

        if (m_MoveToFieldStep >= m_MoveToFieldInfo.Count)
        {
            m_bMoveToField = false;
            m_MoveFieldID = 0;
            m_MoveToFieldInfo = null;

            m_BaseObject.ObjectState.IsAutoMove = false;

            if (m_MoveToFieldCallBack != null)
            {
                m_MoveToFieldCallBack( false );
                m_MoveToFieldCallBack = null;
            }
            return;
        }

        ushort nMoveNpcId = m_MoveToFieldInfo[m_MoveToFieldStep++].NpcId;

        // The previous pathfinder callback is detached before the next walk, so the old one cannot
        // fire again.
        m_BaseObject.Unit.AttachPathFinderMoveCallBack(null);
        MoveToNpc(nMoveNpcId, delegate (bool bMove) {
            if (bMove == false)
            {
                if (m_MoveToFieldCallBack != null)
                {
                    m_MoveToFieldCallBack(false);
                    m_MoveToFieldCallBack = null;
                }
                m_bMoveToField = false;
            }
        });
    }

    /// <summary>
    /// Adjusts the point by this object's radius before walking. It returns whether the underlying
    /// move started.
    /// </summary>
    private bool MoveToPosition(Vector3 MovePos, Action<bool> MoveToPositionCallBack)
    {
        MovePosCalculation(m_BaseObject.ObjectRadius(), ref MovePos);
        return m_BaseObject.MoveToPosition(MovePos, MoveToPositionCallBack);
    }

    /// <summary>
    /// vip 이동
    /// </summary>
    public void MoveToVip(ushort MoveFieldID, ushort MoveNpcId, float PosX, float PosY, Action<bool> CallBack = null)
    {
        if (!Global.VipMgr.IsVipMove()) // 텔리포트(VIP)
        {
            return;
        }

        if (m_bMoveToVipLock)
        {
            return;
        }

        if (MoveFieldID == Global.SceneMgr.CurrentFieldID)
        {
            if (CallBack != null)
            {
                CallBack(true);
            }
            return;
        }

        m_bMoveToVip = true;
        m_bMoveToVipLock = true;
        m_MoveToVipCallBack = CallBack;

        Global.WindowMgr.WaitingWindow.Play(false, true, false, null);

        Global.NetworkMgr.ReqMoveWorldMap(MoveFieldID);
    }

    /// <summary>
    /// vip 지연 처리
    /// </summary>
    public void UpdateMoveToVip(ushort MoveNpcId)
    {
        m_bMoveToVipLock = false;

        if (m_bMoveToVip == false)
        {
            return;
        }

        m_bMoveToVip = false;

        // 0.3초 로딩 약속
        StopCoroutine("Co_UpdateMoveToVip");
        StartCoroutine("Co_UpdateMoveToVip");
    }

    IEnumerator Co_UpdateMoveToVip()
    {
        yield return new WaitForSeconds(0.3f);

        if (m_MoveToVipCallBack != null)
        {
            m_MoveToVipCallBack(true);
            m_MoveToVipCallBack = null;
        }
    }

    /// <summary>
    /// 다음 스킬 사용 거리 계산
    /// </summary>
    /// <returns></returns>
    float CalcNextSkill()
    {
        // 공격 중이라면
        if (IsAttack())
        {
            return 5f;
        }

        if (m_BaseObject.ObjectState.IsAttackFollow)
        {
            return 5f;
        }

        Dictionary<EQUICK_SLOT, SQuickSlotSkill> QuickSkillSLotList = Global.SlotMgr.GetQuickSkillSLotList();
        if (QuickSkillSLotList == null)
        {
            return 5f;
        }

        bool bUse = false;
        int iCycle = 0;
        int iIndex = m_ExecuteSkillSlotIndex;

        while (false == bUse)
        {
            // The index climbs up to EQUICK_F4 and then jumps to EQUICK_Q. iCycle stops the loop
            // after at most EQUICK_F4 plus 2 passes, and then the default 5 is used.
            if (iIndex < (int)EQUICK_SLOT.EQUICK_F4) // F1 - F4
            {
                iIndex++;
            }
            else
            {
                iIndex = (int)EQUICK_SLOT.EQUICK_Q;
            }

            if (iCycle > (int)EQUICK_SLOT.EQUICK_F4)
            {
                bUse = true;
            }

            EQUICK_SLOT Slot = (EQUICK_SLOT)iIndex;

            if (QuickSkillSLotList.ContainsKey(Slot))
            {
                SQuickSlotSkill QuickSlotSkill = QuickSkillSLotList[Slot];
                if (QuickSlotSkill.m_Skill != null)
                {
                    // 사용 가능한 MP인 경우
                    if (QuickSlotSkill.m_Skill.m_SkillDef.Value.Mp <= Global.HERO.ObjectStatus.m_MP)
                    {
                        SSkillDEF? SSkillDef = IGlobal.DataMgr.GetSkillDef(QuickSlotSkill.m_Skill.m_SkillId);
                        if (SSkillDef != null)
                        {
                            if( SSkillDef.Value.Range > 0 )
                            {
                                return Mathf.Min(SSkillDef.Value.Range + 5f, 24f); //사용거리의 + 5m
                            }
                            else
                            {
                                return Mathf.Min(10f, 24f);
                            }
                        }
                    }
                }
            }

            iCycle++;
        }

        return 5f; // 기본 검사 5m
    }
    #endregion

    /// <summary>
    ///  퀘스트 보정
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateQuestPos()
    {
        while (true)
        {
            yield return null;
            if (false == Global.QuestMgr.UpdateQuestPos())
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// 이동하면서 퀘스트 보정
    /// </summary>
    /// <param name="bActive"></param>
    public void SetUpdateQuestPos(bool bActive)
    {
        // Always stops the running update first, so enabling twice never leaves two loops running.
        StopCoroutine("UpdateQuestPos");
        if (bActive)
        {
            StartCoroutine("UpdateQuestPos");
        }
    }
}
