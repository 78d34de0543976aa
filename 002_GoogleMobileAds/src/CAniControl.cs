/*
 * Wraps the Unity Animation component on one model and turns gameplay requests into clip names,
 * either through data-table definitions from IGlobal.DataMgr (uint IDs) or through the fixed
 * ECommonAnimationID set mapped by ConvertToAnimationName. Every Play and CrossFade path records
 * the current ID and clip name, and most first call SetAniEndEvent so previously registered end
 * and return callbacks receive Cancel before the new clip starts. Completion is reported by
 * animation events injected onto clips, which call the CallBack methods by name, and by coroutines
 * that wait out a clip's length. Init must supply the model control before GetCommonAnimationID,
 * CrossFade(ECommonAnimationID) or the waiting-animation coroutine run, because they read m_Model.
 * The state queries classify the current ID by numeric ranges, with one set of rules for players
 * and another for everything else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CAniControl : MonoBehaviour
{
    /// <summary>
    /// Delegates to GetCommonAnimationID, so it needs Init to have run; for an NPC, every read of
    /// Idle advances the idle rotation counter.
    /// </summary>
    public ECommonAnimationID this[EAnimationType Type] { get { return GetCommonAnimationID(Type); } }

    #region Animation ID
    /// <summary>
    /// Clip names indexed by ConvertToAnimationName, so the order here must match the indexes in
    /// that switch: inserting an entry shifts every later index. Example: "Hit" is the 35th entry,
    /// index 34.
    /// </summary>
    private static readonly string[] s_rgAniName = 
    {
        "Idle",
        "Idle1",
        "Idle2",
        "Idle3",
        "Idle4",
        "Run",
        "Die",
        //Zephyr	            
        "Die11",
        "Die12",
        "Die13",
        "Die14",
        "Hit11",
        "Hit12",
        "Hit13",
        "Hit14",
        "Idle11",
        "Idle12",
        "Idle13",
        "Idle14",
        "Run11",
        "Run12",
        "Run13",
        "Run14",
        //Amon
        "Run21",
        "Run22",
        "Run23",
        "Run24",
        //Effect
        "Stun11",
        //Character_Select
        "Select11",
        "Select12",
        "Select13",
        "Select11_Choose",
        "Select12_Choose",
        "Select13_Choose",
        //추가
        "Hit"
    };
    #endregion

    #region Variables
    //현재 설정된 EAnimationID
    private uint m_CurPlayAnimationID = 0;
    //현재 설정된 Animation이름
    private string m_CurAniName = string.Empty;

    //Animation이 끝나고 호출 AniID 종료, AniName 종료, 에니메이션 종료 타입
    private AniEndEvent m_AniEndEvent;

    //Animation이 끝나지 않고 특정 구간에서 호출 AniID 리턴, AniName 리턴, 에니메이션 리턴 타입
    private AniReturnEvent m_AniReturnEvent;
    /// <summary>
    /// Queue of callbacks consumed front first, one per CallBackMultiAniReturn clip event;
    /// SetAniEndEvent sends each remaining entry Cancel and empties it.
    /// </summary>
    private List<AniReturnEvent> m_ListAniReturnEvent = new List<AniReturnEvent>();

    //무조건 Animation이 끝나고 호출됨
    private AniEndEvent m_AniUnconditionalEndEvent;

    //AniEndEvent를 중복 호출 막기위한 리스트
    private List<uint> m_EndEventClips = new List<uint>();

    //AniReturnEvent를 중복 호출 막기위한 리스트
    private List<uint> m_ReturnEventClips = new List<uint>();

    //HideInInspector
    //모든 애니메이션 클립들을 가지고 있다.
    [HideInInspector]
    public Animation m_Animation = null;

    //Model Control
    private CBaseModelControl m_Model = null;

    /// <summary>
    /// Nonzero while a Co_WaitingAniEndEvent started by CrossFade(uint) may still fire; the
    /// coroutine resets it to 0 when it reports Complete.
    /// </summary>
    private uint m_WaitingAniID = 0;
    /// <summary>
    /// Clip name reported by Co_WaitingAniEndEvent, kept apart from m_CurAniName so the completion
    /// names the clip that started the wait.
    /// </summary>
    private string m_WaitingAniName;
    /// <summary>
    /// True while Co_WaitingAnimation is running; the uint CrossFade overloads check it to stop
    /// that coroutine.
    /// </summary>
    private bool m_bStartWaitingAnimation = false;
    #endregion

    #region Mono
    /// <summary>
    /// Entries fire in the order they are added. Because SetAniEndEvent clears the list, and Play
    /// and most CrossFade overloads call it, entries added before such a call are cancelled at
    /// once.
    /// </summary>
    public void AddMulitAniReturnEvent(AniReturnEvent aniReturnEvent)
    {
        m_ListAniReturnEvent.Add(aniReturnEvent);
    }
    /// <summary>
    /// Caches the Animation component on the same GameObject and stops it, so nothing plays until a
    /// request arrives and the current ID starts at 0.
    /// </summary>
    public void Awake()
    {
        m_Animation = this.GetComponent<Animation>();
        m_CurPlayAnimationID = 0;
        m_Animation.Stop();
        m_CurAniName = string.Empty;
    }
    #endregion

    #region Utility
    /// <summary>
    /// Both tests are inclusive ranges over the enum values, so they depend on the numeric order of
    /// ECommonAnimationID. For non-players only values from Idle1 to Idle2 count as idle.
    /// </summary>
    public bool IsIdle(bool Player)
    {
        if(Player)
        {
            if(m_CurPlayAnimationID >= (uint)ECommonAnimationID.Idle11 && m_CurPlayAnimationID <= (uint)ECommonAnimationID.Idle14)
            {
                return true;
            }
            else return false;
        }
        else
        {
            if (m_CurPlayAnimationID >= (uint)ECommonAnimationID.Idle1 && m_CurPlayAnimationID <= (uint)ECommonAnimationID.Idle2)
            {
                return true;
            }
            else return false;
        }
    }
    /// <summary>
    /// IDs in the data-table ranges count as attacks. Within an attack the clip state's time is
    /// compared with 80 percent of its length. Example: length 1.5 s gives a threshold of 1.2 s, so
    /// time 1.3 returns AttackAnimation80_Over and time 1.0 returns Attack.
    /// </summary>
    public EAnimationState GetAnimationState(bool Player)
    {
        if(Player)
        {
            // The same player range, 10000 to 19999, and non-player range, 9 to 9999, are used by
            // SetAniEndEvent to decide whether a pending end-wait is stopped silently.
            if (m_CurPlayAnimationID >= 10000 && m_CurPlayAnimationID <= 19999)
            {                
                // Reads the state by m_CurAniName, so it assumes the current attack clip exists on
                // the component.
                float plus = m_Animation[m_CurAniName].length * 0.8f;
                if(m_Animation[m_CurAniName].time >= plus)
                {
                    return EAnimationState.AttackAnimation80_Over;
                }
                else
                {
                    return EAnimationState.Attack;
                }
            }
            else if (m_CurPlayAnimationID >= (uint)ECommonAnimationID.Run11 && m_CurPlayAnimationID <= (uint)ECommonAnimationID.Run24)
            {
                return EAnimationState.Move;
            }
            else if (m_CurPlayAnimationID >= (uint)ECommonAnimationID.Hit11 && m_CurPlayAnimationID <= (uint)ECommonAnimationID.Hit14)
            {
                return EAnimationState.Hit;
            }
            else
            {
                return EAnimationState.Other;
            }
        }
        else
        {
            if (m_CurPlayAnimationID >= 9 && m_CurPlayAnimationID <= 9999)
            {
                float plus = m_Animation[m_CurAniName].length * 0.8f;
                if (m_Animation[m_CurAniName].time >= plus)
                {
                    return EAnimationState.AttackAnimation80_Over;
                }
                else
                {
                    return EAnimationState.Attack;
                }
            }
            else if (m_CurPlayAnimationID == (uint)ECommonAnimationID.Run)
            {
                return EAnimationState.Move;
            }
            else if (m_CurPlayAnimationID == 1)
            {
                return EAnimationState.Hit;
            }
            else
            {
                return EAnimationState.Other;
            }
        }
    }
    /// <summary>
    /// Same test as IsRun: for players, any value from Run11 to Run24, which includes the
    /// transformed Run21 to Run24; for others, only Run.
    /// </summary>
    public bool IsMove(bool Player)
    {
        if (Player)
        {
            if (m_CurPlayAnimationID >= (uint)ECommonAnimationID.Run11 && m_CurPlayAnimationID <= (uint)ECommonAnimationID.Run24)
            {
                return true;
            }
            else return false;
        }
        else
        {
            if (m_CurPlayAnimationID == (uint)ECommonAnimationID.Run)
            {
                return true;
            }
            else return false;
        }
    }
    public bool IsHit(bool Player)
    {
        if (Player)
        {
            if (m_CurPlayAnimationID >= (uint)ECommonAnimationID.Hit11 && m_CurPlayAnimationID <= (uint)ECommonAnimationID.Hit14)
            {
                return true;
            }
            else return false;
        }
        else
        {
            if (m_CurPlayAnimationID == 1)
            {
                return true;
            }
            else return false;
        }
    }
    public bool IsRun(bool Player)
    {
        if (Player)
        {
            if (m_CurPlayAnimationID >= (uint)ECommonAnimationID.Run11 && m_CurPlayAnimationID <= (uint)ECommonAnimationID.Run24)
            {
                return true;
            }
            else return false;
        }
        else
        {
            if (m_CurPlayAnimationID == (uint)ECommonAnimationID.Run)
            {
                return true;
            }
            else return false;
        }
    }

    /// <summary>
    /// Chooses the mapping by model type. Any other type yields None, which every common Play and
    /// CrossFade overload ignores.
    /// </summary>
    public ECommonAnimationID GetCommonAnimationID(EAnimationType Type)
    {
        switch(m_Model.m_Model_TYPE)
        {
            case EMODEL_TYPE.Character:
                return GetAnimation_Character(Type);

            case EMODEL_TYPE.Monster:
                return GetAnimation_Monster(Type);

            case EMODEL_TYPE.Npc:
                return GetAnimation_Npc(Type);
        }

        return ECommonAnimationID.None;
    }
    /// <summary>
    /// A class-specific clip is chosen only when a weapon or costume weapon is equipped, BaseObject
    /// is not null, and the class is Fighter, Wizard or Cleric; every other case falls through to
    /// the variant ending in 14. Types other than Idle, Run, Die, Hit and CritcalHit return None.
    /// </summary>
    private ECommonAnimationID GetAnimation_Character(EAnimationType Type)
    {        
        switch(Type)
        {            
            case EAnimationType.Idle:
                {               
                    if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) || Global.ItemMgr.IsEquipCostumeWeapon(m_Model.BaseObject))
                    {                                               
                        if (m_Model.BaseObject != null)
                        {
                            switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                            {
                                case ECHARACTER_CLASS.Fighter: return ECommonAnimationID.Idle11;
                                case ECHARACTER_CLASS.Wizard: return ECommonAnimationID.Idle12;
                                case ECHARACTER_CLASS.Cleric: return ECommonAnimationID.Idle13;
                            }
                        }
                    }
                    return ECommonAnimationID.Idle14;
                }

            case EAnimationType.Run:
                {               
                    if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) || Global.ItemMgr.IsEquipCostumeWeapon(m_Model.BaseObject))
                    {                       
                        if (m_Model.BaseObject != null)
                        {
                            switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                            {
                                case ECHARACTER_CLASS.Fighter:
                                    {
                                        // Transformation switches to the 2x run set. Example: an
                                        // equipped, transformed Wizard asking for Run gets Run22;
                                        // untransformed, it gets Run12.
                                        if (m_Model.BaseObject.ObjectState.IsTransform)
                                            return ECommonAnimationID.Run21;
                                        else
                                            return ECommonAnimationID.Run11;
                                    }
                                case ECHARACTER_CLASS.Wizard:
                                    {
                                        if (m_Model.BaseObject.ObjectState.IsTransform)
                                            return ECommonAnimationID.Run22;
                                        else
                                            return ECommonAnimationID.Run12;
                                    }

                                case ECHARACTER_CLASS.Cleric:
                                    {
                                        if (m_Model.BaseObject.ObjectState.IsTransform)
                                            return ECommonAnimationID.Run23;
                                        else
                                            return ECommonAnimationID.Run13;
                                    }
                            }
                        }
                    }
                    return ECommonAnimationID.Run14;
                }
                
            case EAnimationType.Die:
                {
                    if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) || Global.ItemMgr.IsEquipCostumeWeapon(m_Model.BaseObject))
                    {
                        
                        if (m_Model.BaseObject != null)
                        {                            
                            switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                            {
                                case ECHARACTER_CLASS.Fighter: return ECommonAnimationID.Die11;
                                case ECHARACTER_CLASS.Wizard: return ECommonAnimationID.Die12;
                                case ECHARACTER_CLASS.Cleric: return ECommonAnimationID.Die13;
                            }
                        }
                    }
                    return ECommonAnimationID.Die14;
                }

            // A critical hit uses the same clip as a normal hit.
            case EAnimationType.Hit:
            case EAnimationType.CritcalHit:
                {
                    if (Global.ItemMgr.IsEquipWeapon(m_Model.BaseObject) || Global.ItemMgr.IsEquipCostumeWeapon(m_Model.BaseObject))
                    {                       
                        if (m_Model.BaseObject != null)
                        {                            
                            switch ((ECHARACTER_CLASS)m_Model.BaseObject.ObjectInfo.m_Class)
                            {
                                case ECHARACTER_CLASS.Fighter: return ECommonAnimationID.Hit11;
                                case ECHARACTER_CLASS.Wizard: return ECommonAnimationID.Hit12;
                                case ECHARACTER_CLASS.Cleric: return ECommonAnimationID.Hit13;
                            }
                        }
                    }
                    return ECommonAnimationID.Hit14;
                }
        }        

        return ECommonAnimationID.None;
    }

    /// <summary>
    /// Monsters share one set of common clips with no class or equipment checks; both hit types map
    /// to Hit.
    /// </summary>
    private ECommonAnimationID GetAnimation_Monster(EAnimationType Type)
    {        
        switch (Type)
        {
            case EAnimationType.Idle: return ECommonAnimationID.Idle;
            case EAnimationType.Run: return ECommonAnimationID.Run;
            case EAnimationType.Die: return ECommonAnimationID.Die;
            case EAnimationType.Hit: return ECommonAnimationID.Hit;
            case EAnimationType.CritcalHit: return ECommonAnimationID.Hit;
        }
        return ECommonAnimationID.None;
    }

    /// <summary>
    /// Rotation counter for NPC idles, kept per instance and advanced on each Idle request.
    /// </summary>
    private int m_NcpIdleCount = 0;
    /// <summary>
    /// Only Idle is mapped for NPCs. Over each cycle of eight calls the results are Idle1, Idle2,
    /// Idle1, Idle3, Idle1, Idle1, Idle1, Idle4, and the counter then returns to 0.
    /// </summary>
    private ECommonAnimationID GetAnimation_Npc(EAnimationType Type)
    {        
        switch (Type)
        {
            case EAnimationType.Idle:
                {
                    ++m_NcpIdleCount;
                    ECommonAnimationID nAniID = ECommonAnimationID.Idle1;
                    if (m_NcpIdleCount == 2)
                        nAniID = ECommonAnimationID.Idle2;
                    else if (m_NcpIdleCount == 4)
                        nAniID = ECommonAnimationID.Idle3;
                    else if (m_NcpIdleCount == 8)
                        nAniID = ECommonAnimationID.Idle4;

                    if (m_NcpIdleCount == 8)
                        m_NcpIdleCount = 0;
                    return nAniID;
                }
        }

        return ECommonAnimationID.None;
    }    

    /// <summary>
    /// Must run before any method that reads m_Model; it also clears the waiting-animation flag
    /// without stopping a running coroutine.
    /// </summary>
    public void Init(CBaseModelControl Model)
    {
        m_Model = Model;

        m_bStartWaitingAnimation = false;
    }

    //애니메이션이 캔슬 됬을때 아직 애니메이션이 Setting되지 않은 상황에서도 무조건 EventCancel을 보낸다.
    //이유는 애니메이션을 사용하는쪽에서 EventCancle을 확인하기 때문에 무조건 보낸다.
    public void SetAniEndEvent(uint AniID, AniEndEvent AniEndEvent, AniReturnEvent AniReturnEvent)
    {
        // The new callbacks are stored before the old ones are notified. Callers update
        // m_CurPlayAnimationID only after this returns, so the Cancel normally carries the
        // previous clip's ID and name.
        AniEndEvent BeforeAniEndEvent = m_AniEndEvent;
        AniReturnEvent BeforeAniReturnEvent = m_AniReturnEvent;

        m_AniEndEvent = AniEndEvent;
        m_AniReturnEvent = AniReturnEvent;

        //이전에 등록된 이벤트에 에니메이션이 종료되지 않았을 차
        if (BeforeAniEndEvent != null)
        {
            // When an end-wait coroutine is pending and the new ID lies in either attack range,
            // the wait is stopped and the old end callback gets no Cancel. Any other ID, including
            // the 0 passed by Stop and CrossFade(ECommonAnimationID, WrapMode), sends Cancel.
            if (m_WaitingAniID != 0 &&
                ((AniID >= 9 && AniID <= 9999) ||
                (AniID >= 10000 && AniID <= 19999)))
            {
                StopCoroutine("Co_WaitingAniEndEvent");
            }
            else
            {
                BeforeAniEndEvent(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Cancel);
            }            
        }

        if(BeforeAniReturnEvent != null)
        {
            // Cancelling a return callback also stops any pending end-wait coroutine.
            BeforeAniReturnEvent(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Cancel);
            StopCoroutine("Co_WaitingAniEndEvent");
        }

        // Every queued multi-return callback receives Cancel, then the queue is emptied, so a new
        // clip never inherits leftover hit callbacks.
        if (m_ListAniReturnEvent.Count != 0)
        {
            for(int i = 0; i < m_ListAniReturnEvent.Count; ++i)
            {
                m_ListAniReturnEvent[i](m_CurPlayAnimationID, m_CurAniName, EAniEventType.Cancel);
            }
            m_ListAniReturnEvent.Clear();
        }
    }
    
    /// <summary>
    /// Unlike Stop, this drops every callback without sending Cancel and stops all coroutines on
    /// this component. Emptying the two ID lists lets AddEndEvent and AddReturnEvent add events for
    /// those IDs again.
    /// </summary>
    public void Clear()
    {
        m_CurPlayAnimationID = 0;
        m_CurAniName = string.Empty;

        // Unity's object test, so a missing or destroyed Animation component is skipped.
        if (m_Animation)
            m_Animation.Stop();

        m_AniEndEvent = null;
        m_AniReturnEvent = null;
        m_AniUnconditionalEndEvent = null;

        m_ListAniReturnEvent.Clear();
        m_EndEventClips.Clear();
        m_ReturnEventClips.Clear();

        m_bStartWaitingAnimation = false;
        
        StopAllCoroutines();
    }
    /// <summary>
    /// Passes ID 0, which is outside both attack ranges, so a registered end callback always
    /// receives Cancel; the current ID and name are reset only afterwards, so the Cancel still
    /// names the stopped clip.
    /// </summary>
    public void Stop()
    {
        m_Animation.Stop();
        SetAniEndEvent(0, null, null);
        m_CurPlayAnimationID = 0;
        m_CurAniName = string.Empty;
    }
    #endregion

    #region Animation Utility Function
    //커먼 에니메이션이 아닌 경우 가져온다.
    public string GetAnimationDefNameAndSetEvent(uint AniID)
    {
        // Clip events are added at most once per ID, even on a failed play. Returns the clip name,
        // or null after logging when the ID has no definition; Play uses that null to do nothing.
        SAnimationDEF? animationDef = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (animationDef.HasValue)
        {
            if (animationDef.Value.EndEvent != 0)
            {
                AddEndEvent(animationDef.Value.AniName, AniID);
            }

            if (animationDef.Value.ReturnEventTime != 0)
            {
                AddReturnEvent(animationDef.Value.AniName, AniID, animationDef.Value.ReturnEventTime);
            }

            return animationDef.Value.AniName;
        }
        Debug.Log("Err: " + AniID);
        return null;
    }

    /// <summary>
    /// Like GetAnimationDefNameAndSetEvent but adds only the return event, because the
    /// CrossFade(uint) overloads report the end through a coroutine rather than a clip event.
    /// </summary>
    public SAnimationDEF? GetAnimationDefAndSetRetrunEvent(uint AniID)
    {
        SAnimationDEF? animationDef = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (animationDef.HasValue)
        {            
            if (animationDef.Value.ReturnEventTime != 0)
            {
                AddReturnEvent(animationDef.Value.AniName, AniID, animationDef.Value.ReturnEventTime);
            }

            return animationDef;
        }
        Debug.Log("Err... ID:" + AniID);
        return null;
    }

    /// <summary>
    /// True once a CallBackAniReturn event has been added for this ID since the last Clear.
    /// </summary>
    public bool IsReturnEventClips(uint AniID)
    {
        return m_ReturnEventClips.Contains(AniID);
    }

    public void SetMulitAnimationEvent(uint AniID, float CastingTime, uint Count, float CountDelayTime)
    {
        // Cancels earlier callbacks and empties the multi-return queue first. Nothing is played
        // here; a Count of 0 or 1 adds no extra events.
        SetAniEndEvent(AniID, null, null);

        SAnimationDEF? animationDef = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (animationDef.HasValue)
        {
            if (animationDef.Value.EndEvent != 0)
            {
                AddEndEvent(animationDef.Value.AniName, AniID);
            }

            if (animationDef.Value.ReturnEventTime != 0)
            {
                AddReturnEvent(animationDef.Value.AniName, AniID, animationDef.Value.ReturnEventTime);
            }

            // Starts at CastingTime, so the first extra event sits one delay after the casting
            // time.
            float accumulateTime = CastingTime;
            // Adds Count - 1 extra return events, since the first hit is expected from the
            // definition's ReturnEventTime. Times are in milliseconds: CastingTime 500, delay 200,
            // Count 3 gives events at 0.7 s and 0.9 s. Extra events left on the clip by an
            // earlier call are removed before these are added.
            AnimationClip multiClip = m_Animation[animationDef.Value.AniName].clip;
            List<AnimationEvent> keptEvents = new List<AnimationEvent>();
            foreach (AnimationEvent clipEvent in multiClip.events)
            {
                if (clipEvent.functionName != "CallBackMultiAniReturn")
                    keptEvents.Add(clipEvent);
            }
            multiClip.events = keptEvents.ToArray();
            for (uint i = 1 ; i < Count ; ++i)
            {
                accumulateTime = accumulateTime + CountDelayTime;
                AnimationEvent aniEvent = new AnimationEvent();
                aniEvent.functionName = "CallBackMultiAniReturn";
                aniEvent.time = accumulateTime * 0.001f;//milli to seconds
                m_Animation[animationDef.Value.AniName].clip.AddEvent(aniEvent);
            }
        }
    }


    //AniDef에 저장된놈을 가져옴
    public void Play(uint AniID)
    {
        // Order matters: clip events are added, old callbacks are cancelled, then the current
        // state is set and the clip plays. Both single callbacks are left null, so a caller
        // registers new ones with SetAniEndEvent after Play.
        string AniName = GetAnimationDefNameAndSetEvent(AniID);        
        if (AniName == null) return;

        SetAniEndEvent(AniID, null, null);

        m_CurPlayAnimationID = AniID;
        m_CurAniName = AniName;

        m_Animation.Play(m_CurAniName);
    }
    /// <summary>
    /// Leaves a looping clip alone when the same ID is already current, so repeated calls do not
    /// restart it. The wrap mode written to the state stays on that clip for later plays.
    /// </summary>
    public void Play(uint AniID, WrapMode WrapMode)
    {
        string AniName = GetAnimationDefNameAndSetEvent(AniID);        
        if (AniName == null) return;

        //루핑에니메이션이 이미 재생중이면 아무런 일도 하지 않는다.
        if (m_Animation[AniName].wrapMode == WrapMode.Loop &&
            m_CurPlayAnimationID == AniID)
        {
            return;
        }

        SetAniEndEvent(AniID, null, null);

        m_CurPlayAnimationID = AniID;
        m_CurAniName = AniName;
        m_Animation[m_CurAniName].wrapMode = WrapMode;

        m_Animation.Play(m_CurAniName);
    }

    //Common 애니매이션 가져옴, 루핑 옵션 없는것만
    public void Play(ECommonAnimationID AniID)
    {
        // None is ignored. Unlike the uint overloads, this adds no clip events, so it only reports
        // completion through events already on the clip.
        if (AniID == ECommonAnimationID.None)
            return;

        SetAniEndEvent((uint)AniID, null, null);

        m_CurPlayAnimationID = (uint)AniID;
        m_CurAniName = ConvertToAnimationName(AniID);

        m_Animation.Play(m_CurAniName);
    }

    /// <summary>
    /// The loop guard tests whether the clip is actually playing rather than comparing IDs, so a
    /// looping clip that was stopped or replaced is started again.
    /// </summary>
    public void Play(ECommonAnimationID AniID, WrapMode WrapMode)
    {
        if (AniID == ECommonAnimationID.None)
            return;

        string AniName = ConvertToAnimationName(AniID);

        //루핑에니메이션이 이미 재생중이면 아무런 일도 하지 않는다.
        
        if (m_Animation[AniName].wrapMode == WrapMode.Loop &&
            m_Animation.IsPlaying(AniName))
        {
            return;
        }
        
        SetAniEndEvent((uint)AniID, null, null);

        m_CurPlayAnimationID = (uint)AniID;
        m_CurAniName = AniName;

        m_Animation[m_CurAniName].wrapMode = WrapMode;

        m_Animation.Play(m_CurAniName);
    }

    /// <summary>
    /// Only the return event is added as a clip event; the end is reported by Co_WaitingAniEndEvent
    /// after the clip's playing time.
    /// </summary>
    public void CrossFade(uint AniID)
    {
        SAnimationDEF? animationDef = GetAnimationDefAndSetRetrunEvent(AniID);
        if (!animationDef.HasValue)
            return;

        SetAniEndEvent(AniID, null, null);        
        // Stopping first when the same ID is already playing makes the clip start over instead of
        // the crossfade blending into the running instance.
        if (m_Animation.isPlaying == true &&
            m_CurPlayAnimationID == AniID)
        {
            m_Animation.Stop();
        }
        m_CurPlayAnimationID = AniID;
        m_CurAniName = animationDef.Value.AniName;

        m_Animation.CrossFade(m_CurAniName);

        if (animationDef.Value.EndEvent != 0)
        {
            // Playing time is length divided by speed. Example: a 2 s clip at speed 2 waits 1 s;
            // at speed 0.5 it waits 4 s.
            float CurrnetAniTime = m_Animation[animationDef.Value.AniName].length;            
            if (m_Animation[animationDef.Value.AniName].speed != 1.0f)
                CurrnetAniTime /= m_Animation[animationDef.Value.AniName].speed;

            m_WaitingAniID = AniID;
            m_WaitingAniName = m_CurAniName;
            // Started by name so that StopCoroutine("Co_WaitingAniEndEvent") in SetAniEndEvent can
            // stop it.
            StartCoroutine("Co_WaitingAniEndEvent", CurrnetAniTime);
        }
        // Stops a pending return-to-idle so it cannot replace the clip that just started.
        if(m_bStartWaitingAnimation)
        {
            StopWaitingAnimation();
        }
    }
    public void CrossFade(uint AniID, WrapMode WrapMode)
    {
        SAnimationDEF? animationDef = GetAnimationDefAndSetRetrunEvent(AniID);
        if (!animationDef.HasValue)
            return;

        // Same loop guard as Play(uint, WrapMode). Unlike that overload, the given wrap mode is
        // never written to the state here.
        if(m_Animation[animationDef.Value.AniName].wrapMode == WrapMode.Loop &&
            m_CurPlayAnimationID == AniID)
        {
            return;
        }

        SetAniEndEvent(AniID, null, null);

        if (m_Animation.isPlaying == true &&
            m_CurPlayAnimationID == AniID)
        {
            m_Animation.Stop();
        }
        m_CurPlayAnimationID = AniID;
        m_CurAniName = animationDef.Value.AniName;

        m_Animation.CrossFade(m_CurAniName);

        if (animationDef.Value.EndEvent != 0)
        {
            float CurrnetAniTime = m_Animation[m_CurAniName].length;

            if (m_Animation[m_CurAniName].speed != 1.0f)
                CurrnetAniTime /= m_Animation[m_CurAniName].speed;

            m_WaitingAniID = AniID;
            m_WaitingAniName = m_CurAniName;
            StartCoroutine("Co_WaitingAniEndEvent", CurrnetAniTime);
        }
        if (m_bStartWaitingAnimation)
        {
            StopWaitingAnimation();
        }
    }

    /// <summary>
    /// Reports the ID and name saved when the wait began, not the current ones. The callback field
    /// and the waiting ID are cleared before the call, so a callback registered from inside the
    /// handler stays in place.
    /// </summary>
    private IEnumerator Co_WaitingAniEndEvent(float WaitTime)
    {
        yield return new WaitForSeconds(WaitTime);
        if (m_AniEndEvent != null)
        {
            AniEndEvent AniEvent = m_AniEndEvent;
            m_AniEndEvent = null;

            uint WatingAniID = m_WaitingAniID;
            m_WaitingAniID = 0;
            AniEvent(WatingAniID, m_WaitingAniName, EAniEventType.Complete);            
        }
    }

    //Common 애니매이션 가져옴, 오버랩 구분 추가됨
    public void CrossFade(ECommonAnimationID AniID)
    {
        if (AniID == ECommonAnimationID.None)
            return;

        m_CurPlayAnimationID = (uint)AniID;
        m_CurAniName = ConvertToAnimationName(AniID);


        bool IsPlayer = true;
        // Only monsters use the non-player rules; every other object type is treated as a player.
        if (m_Model.BaseObject.ObjectIdentity.m_Type == EOBJECT_TYPE.Monster)
            IsPlayer = false;

        if (IsHit(IsPlayer) == false)
            SetAniEndEvent((uint)AniID, null, null);

        m_Animation.CrossFade(m_CurAniName);
    }
    public void CrossFade(ECommonAnimationID AniID, WrapMode WrapMode)
    {
        if (AniID == ECommonAnimationID.None)
            return;

        string AniName = ConvertToAnimationName(AniID);

        // Returns when the component has no clip of that name.
        if (m_Animation[AniName] == null)
            return;

        if (m_Animation[AniName].wrapMode == WrapMode.Loop &&
            m_CurPlayAnimationID == (uint)AniID)
        {
            return;
        }

        // ID 0 means the old end callback always receives Cancel, even while an end-wait is
        // pending.
        SetAniEndEvent(0, null, null);

        m_CurPlayAnimationID = (uint)AniID;
        m_CurAniName = AniName;

        m_Animation[m_CurAniName].wrapMode = WrapMode;

        m_Animation.CrossFade(m_CurAniName);
    }
    //무조건 EndCallBack Event .. 루핑 옵션 없는것만
    public void SetUnconditionalEndAniamtionCallBack(AniEndEvent AniEndEvent)
    {
        // Restarting drops any earlier wait. The coroutine captures the current name and ID when
        // it starts, so this should follow the play call it is meant to track.
        StopCoroutine("Co_UnconditionalEndAnimation");
        m_AniUnconditionalEndEvent = AniEndEvent;
        StartCoroutine("Co_UnconditionalEndAnimation");
    }
    /// <summary>
    /// Waits the clip's length without dividing by speed, then fires once and clears the callback.
    /// SetAniEndEvent does not touch it; only Clear, Stop's state reset or a new registration
    /// affect it.
    /// </summary>
    private IEnumerator Co_UnconditionalEndAnimation()
    {
        string AniName = m_CurAniName;
        uint AniID = m_CurPlayAnimationID;
        yield return new WaitForSeconds(m_Animation[AniName].length);

        if (m_AniUnconditionalEndEvent != null)
        {
            m_AniUnconditionalEndEvent(AniID, AniName, EAniEventType.Complete);
            m_AniUnconditionalEndEvent = null;
        }
    }

    /// <summary>
    /// The ushort ID is widened for the data lookup; an unknown ID changes nothing.
    /// </summary>
    public void SetWrapMode(ushort AniID, WrapMode WrapMode)
    {
        SAnimationDEF? animationDef = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (!animationDef.HasValue)
            return;

        m_Animation[animationDef.Value.AniName].wrapMode = WrapMode;
    }
    /// <summary>
    /// An unknown ID returns the enum's zero value rather than an error.
    /// </summary>
    public WrapMode GetWrapMode(uint AniID)
    {
        SAnimationDEF? animationDef = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (!animationDef.HasValue)
            return new WrapMode();

        return m_Animation[animationDef.Value.AniName].wrapMode;
    }
    public bool IsPlaying(uint AniID)
    {
        SAnimationDEF? animationDef = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (!animationDef.HasValue)
            return false;

        return m_Animation.IsPlaying(animationDef.Value.AniName);
    }
    public uint PlayAnimationID { get { return m_CurPlayAnimationID; } }
    #endregion

    #region Animation Utility Function / AniID
    public void SetAnimationSpeed(uint AniID, float Speed)
    {
        SAnimationDEF? animationDef = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (!animationDef.HasValue)
            return;

        if (m_Animation[animationDef.Value.AniName] != null)
            m_Animation[animationDef.Value.AniName].speed = Speed;
    }
    /// <summary>
    /// Returns -1 when the ID has no definition, the definition has no name, or the component lacks
    /// that clip.
    /// </summary>
    public float GetAnimationSpeed(uint AniID)
    {
        SAnimationDEF? animationDef = IGlobal.DataMgr.GetAnimationDef(AniID);
        if(!animationDef.HasValue || animationDef.Value.AniName == null)
        {
            return -1;
        }
        if (m_Animation[animationDef.Value.AniName] != null)
            return m_Animation[animationDef.Value.AniName].speed;

        return -1;
    }
    /// <summary>
    /// Adds to the speed already set, so repeated calls add up: speed 1 with two calls adding 0.5
    /// gives 2.
    /// </summary>
    public void AddAnimationSpeed(uint AniID, float AddSpeed)
    {
        SAnimationDEF? animationDef = IGlobal.DataMgr.GetAnimationDef(AniID);
        if (!animationDef.HasValue)
            return;

        if (m_Animation[animationDef.Value.AniName] != null)
            m_Animation[animationDef.Value.AniName].speed += AddSpeed;
    }
    #endregion

    #region Animation Utility Function / AniName
    public void SetAnimationSpeed(string AniName, float Speed)
    {
        if (AniName == null)
            return;

        if (m_Animation[AniName] != null)
            m_Animation[AniName].speed = Speed;
    }
    /// <summary>
    /// Uses -1 for a null name or a missing clip, as the ID overload does.
    /// </summary>
    public float GetAnimationSpeed(string AniName)
    {
        if (AniName == null)
            return -1;

        if (m_Animation[AniName] != null)
            return m_Animation[AniName].speed;

        return -1;
    }
    public void AddAnimationSpeed(string AniName, float AddSpeed)
    {
        if (m_Animation[AniName] != null)
            m_Animation[AniName].speed += AddSpeed;
    }
    #endregion

    #region Animation Calback
    //원래 CallBackAniEnd임. 키값을 넣어야 되서
    public void AddEndEvent(string AniName, uint AniID)
    {
        // Duplicates are tracked by ID, not by clip, so two IDs sharing one clip each add an end
        // event to it.
        if (m_EndEventClips.Contains(AniID))
        {
            return;
        }

        AnimationEvent Aniend = new AnimationEvent();
        Aniend.functionName = "CallBackAniEnd";
        // Placed at the clip's full length so it fires as the clip finishes; Unity calls
        // CallBackAniEnd by name on this GameObject.
        Aniend.time = m_Animation[AniName].clip.length;
        
        m_Animation[AniName].clip.AddEvent(Aniend);

        m_EndEventClips.Add(AniID);
    }
    /// <summary>
    /// AniTime is used directly as the clip time in seconds, unlike the millisecond values in
    /// SetMulitAnimationEvent.
    /// </summary>
    public void AddReturnEvent(string AniName, uint AniID, float AniTime)
    {
        if (m_ReturnEventClips.Contains(AniID))
        {
            return;
        }

        AnimationEvent Aniend = new AnimationEvent();
        Aniend.functionName = "CallBackAniReturn";
        Aniend.time = AniTime;
        m_Animation[AniName].clip.AddEvent(Aniend);

        m_ReturnEventClips.Add(AniID);
    }
    #endregion

    #region CallBackFunction
    /// <summary>
    /// Fires once per registration: the field is cleared before the call, and the ID and name
    /// reported are whatever is current when the event fires.
    /// </summary>
    private void CallBackAniEnd()
    {
        if(m_AniEndEvent != null)
        {
            AniEndEvent AniEvent = m_AniEndEvent;
            m_AniEndEvent = null;
            AniEvent(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Complete);
        }
    }
    /// <summary>
    /// One-shot like CallBackAniEnd, but reports Return partway through the clip.
    /// </summary>
    private void CallBackAniReturn()
    {
        if(m_AniReturnEvent != null)
        {
            AniReturnEvent AniEvent = m_AniReturnEvent;
            m_AniReturnEvent = null;
            AniEvent(m_CurPlayAnimationID, m_CurAniName, EAniEventType.Return);
        }
    }
    /// <summary>
    /// Each injected multi event consumes the front callback. An event with nothing queued, for
    /// example after a cancel emptied the queue, only logs a warning.
    /// </summary>
    private void CallBackMultiAniReturn()
    {
        if(m_ListAniReturnEvent.Count == 0)
        {
            Debug.LogWarning("Check... Call");
            return;
        }
        m_ListAniReturnEvent[0](m_CurPlayAnimationID, m_CurAniName, EAniEventType.Return);
        m_ListAniReturnEvent.RemoveAt(0);

    }
    #endregion

    #region Waiting Animation
    /// <summary>
    /// Calling again while a wait is running restarts it, so the wait follows whichever clip is
    /// current at the latest call.
    /// </summary>
    public void StartWaitingAnimation()
    {
        //이미 대기중인 애니메이션이 있는 경우
        if (m_bStartWaitingAnimation)
        {
            StopCoroutine("Co_WaitingAnimation");
        }
        else
        {
            m_bStartWaitingAnimation = true;
        }

        StartCoroutine("Co_WaitingAnimation");
    }
    private void StopWaitingAnimation()
    {
        m_bStartWaitingAnimation = false;
        StopCoroutine("Co_WaitingAnimation");
    }

    /// <summary>
    /// Captures the clip name when it starts and polls each frame; a looping clip keeps IsPlaying
    /// true, so the wait lasts until the clip stops.
    /// </summary>
    private IEnumerator Co_WaitingAnimation()
    {
        string AniName = m_CurAniName;

        //대상 애니메이션이 끝날때까지 대기한다.
        while(m_Animation.IsPlaying(AniName))
        {
            yield return 0;
        }

        //대기 하는 시간동안 새로운 애니메이션이 플레이 되지 않은 경우
        if (m_CurAniName == AniName)
        {
            //이펙트 상태에 따른 애니메이션 변경
            if (m_Model.BaseObject.ObjectState.IsStun)
            {
                // Stunned players and NPCs cross-fade to Stun11; stunned monsters loop Idle
                // through the model's control; other object types change nothing.
                switch (m_Model.BaseObject.ObjectIdentity.m_Type)
                {
                    case EOBJECT_TYPE.Player:
                    case EOBJECT_TYPE.NPC:
                        {
                            CrossFade(ECommonAnimationID.Stun11);
                            break;
                        }
                    case EOBJECT_TYPE.Monster:
                        {
                            m_Model.m_AniContorl.Play(ECommonAnimationID.Idle, WrapMode.Loop);
                        }
                            break;
                    }
                }
            else
            {
                // Returns to the idle chosen by model type, which for an NPC also advances the
                // idle rotation.
                ECommonAnimationID nCommonAniID = GetCommonAnimationID(EAnimationType.Idle);
                CrossFade(nCommonAniID);
            }                        
        }

        m_bStartWaitingAnimation = false;
        yield break;
    }
    #endregion

    #region Utility
    /// <summary>
    /// Maps each listed ID to its index in s_rgAniName. Any other value, None included, logs an
    /// error and returns null, so callers filter out None first.
    /// </summary>
    public static string ConvertToAnimationName(ECommonAnimationID AniID)
    {
        switch (AniID)
        {
            case ECommonAnimationID.Idle: return s_rgAniName[0];
            case ECommonAnimationID.Idle1: return s_rgAniName[1];
            case ECommonAnimationID.Idle2: return s_rgAniName[2];
            case ECommonAnimationID.Idle3: return s_rgAniName[3];
            case ECommonAnimationID.Idle4: return s_rgAniName[4];
            case ECommonAnimationID.Run: return s_rgAniName[5];
            case ECommonAnimationID.Die: return s_rgAniName[6];

            case ECommonAnimationID.Die11: return s_rgAniName[7];
            case ECommonAnimationID.Die12: return s_rgAniName[8];
            case ECommonAnimationID.Die13: return s_rgAniName[9];
            case ECommonAnimationID.Die14: return s_rgAniName[10];
            case ECommonAnimationID.Hit11: return s_rgAniName[11];
            case ECommonAnimationID.Hit12: return s_rgAniName[12];
            case ECommonAnimationID.Hit13: return s_rgAniName[13];
            case ECommonAnimationID.Hit14: return s_rgAniName[14];
            case ECommonAnimationID.Idle11: return s_rgAniName[15];
            case ECommonAnimationID.Idle12: return s_rgAniName[16];
            case ECommonAnimationID.Idle13: return s_rgAniName[17];
            case ECommonAnimationID.Idle14: return s_rgAniName[18];
            case ECommonAnimationID.Run11: return s_rgAniName[19];
            case ECommonAnimationID.Run12: return s_rgAniName[20];
            case ECommonAnimationID.Run13: return s_rgAniName[21];
            case ECommonAnimationID.Run14: return s_rgAniName[22];

            case ECommonAnimationID.Run21: return s_rgAniName[23];
            case ECommonAnimationID.Run22: return s_rgAniName[24];
            case ECommonAnimationID.Run23: return s_rgAniName[25];
            case ECommonAnimationID.Run24: return s_rgAniName[26];

            case ECommonAnimationID.Stun11: return s_rgAniName[27];

            case ECommonAnimationID.Select11: return s_rgAniName[28];
            case ECommonAnimationID.Select12: return s_rgAniName[29];
            case ECommonAnimationID.Select13: return s_rgAniName[30];
            case ECommonAnimationID.Select11_Choose: return s_rgAniName[31];
            case ECommonAnimationID.Select12_Choose: return s_rgAniName[32];
            case ECommonAnimationID.Select13_Choose: return s_rgAniName[33];

            case ECommonAnimationID.Hit: return s_rgAniName[34]; //추가

        }

        Debug.LogError("Out of Range");
        return null;
    }
    #endregion
}
