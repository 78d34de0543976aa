/*
 * Lowers or raises rendering load from the measured frame rate. Co_FPS samples frames per second
 * every half second of real time. After every five samples it stores their average and calls
 * SetAutoQuality, which records a frame-rate state in a rolling list of ten and runs Analysis
 * unless a wait counter is still counting down. Analysis counts list entries below a threshold and
 * asks PriorityQuality to step down or up. PriorityQuality moves one stage per call through
 * CurPriorityStep, and every QualityChangeState assignment is logged in a ten-entry history that
 * IsPingPongDownState reads.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoQuality : MonoBehaviour
{
    /// <summary>
    /// Stages in the order they are adjusted: stepping down moves the pointer forward from None
    /// toward End, and stepping up moves it back from End toward None.
    /// </summary>
    private enum EPRIORITY_STEP
    {
        None,

        ScreenUser,                 // 화면내에 출력되는 유저 수 관련

        EffectPoolSetHardLimit,     // EffectPool SetHardLimit() 설정, EffectPool에 등록된 개체는 강제 종료 된다.
        EffectPool,                 // EffectPool MaxCount 설정
        End,
    };

    /// <summary>
    /// Next slot to fill in FrameRates; it wraps to zero after FrameMax samples, which is also when
    /// an average is taken.
    /// </summary>
    private int CheckCnt;

    private enum EQUALITY_CHANGE_STATE
    {
        None,
        QualityUp,
        QualityDown
    }

    public int FramesPerSec { get; protected set; }

    private const int FrameMax = 5;
    /// <summary>
    /// Holds the last FrameMax samples; its literal length must stay equal to FrameMax, since
    /// Co_FPS indexes it with CheckCnt up to FrameMax - 1.
    /// </summary>
    private int[] FrameRates = new int[5];
    /// <summary>
    /// Capacity of both the frame-state list and the change-state history; the check UpPercent ==
    /// m_rgMaxFRS in Analysis relies on this size.
    /// </summary>
    private const int m_rgMaxFRS = 10;

    private EQUALITY_CHANGE_STATE m_eQualityChangeState;
    private List<int> m_rgFRS = new List<int>(m_rgMaxFRS);
    private List<EQUALITY_CHANGE_STATE> m_ListHistoryChangeState = new List<EQUALITY_CHANGE_STATE>(m_rgMaxFRS);

    /// <summary>
    /// Set after a ping-pong pattern forces a step down; while it is set, Analysis changes quality
    /// only on strong evidence and clears the flag when it does.
    /// </summary>
    private bool m_bBlockChangeOption;
    /// <summary>
    /// Number of upcoming averages to record without analysing; SetAutoQuality counts it down.
    /// </summary>
    private int m_WaitForAnalysis;

    /// <summary>
    /// Current stage for PriorityQuality; starting at ScreenUser makes the first step down adjust
    /// the on-screen user count.
    /// </summary>
    private EPRIORITY_STEP CurPriorityStep = EPRIORITY_STEP.ScreenUser;

    private void Awake()
    {
        // Only the first instance registers itself globally, and DontDestroyOnLoad keeps it alive
        // across scene loads.
        if (Global.autoQuality == null)
            Global.autoQuality = this;

        DontDestroyOnLoad(this);
    }

    void Start()
    {
    }

    public int AverageFPS { get; set; }

    public void SetPause()
    {
        // The coroutine is started by name, which is what lets the string overload of
        // StopCoroutine halt it.
        StopCoroutine("Co_FPS");
    }

    public void SetStart()
    {
        StartCoroutine("Co_FPS");
    }

    IEnumerator Co_FPS()
    {
        // One WaitForSeconds object is reused for every sample instead of being allocated on each
        // loop.
        WaitForSeconds wait = new WaitForSeconds(0.5f);

        for (; ; )
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;

            // WaitForSeconds counts scaled time, but the span below is measured with
            // realtimeSinceStartup, so the computed rate does not depend on how long the wait
            // actually took.
            yield return wait;

            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Frames divided by real seconds, then rounded; for example, 14 frames in 0.5 s gives
            // 28.
            FramesPerSec = FrameRates[CheckCnt++] = Mathf.RoundToInt(frameCount / timeSpan);

            if (CheckCnt >= FrameMax)
            {
                CheckCnt = 0;

                int i = 0;
                for (int loop = 0; loop < FrameMax; loop++)
                {
                    i = i + FrameRates[loop];
                }

                // Integer division truncates: samples 28, 29, 30, 27 and 31 sum to 145 and give
                // 29, and a sum of 146 also gives 29.
                AverageFPS = i / FrameMax;

                SetAutoQuality();
            }
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers see each later change.
    /// </summary>
    public List<int> GetFRPs() { return m_rgFRS; }

    // 프레임 상태에 따른 FRS Queue
    void AddFRS(EFRAME_RATE_STATE State)
    {
        // Queue 구조로 FrameState 구조체들을 쌓아둔다.
        if (m_rgFRS.Count >= m_rgMaxFRS)
        {
            // 최대값을 초과하여 들어오면 가장 오래된 State를 날린다.
            m_rgFRS.RemoveAt(0);
        }

        // 가장 최신에 발생한 State를 더해준다.
        m_rgFRS.Add((int)State);
    }

    // Frame상태를 기본적으로 보고 분석한다.
    protected void SetFrameRateState(EFRAME_RATE_STATE State)
    {
        // 현재 발생한 State를 list에 추가해준다.
        AddFRS(State);
    }

    // Frame의 상태가 얼마나 이어 지는지 검사를 한다.
    private void GetConsecutiveFrameState(int FrameRateState, out int UpPercent, out int DownPercent)
    {
        // Counts over the whole list, not a single run. Entries whose stored value is at least
        // FrameRateState add to UpPercent and the rest add to DownPercent, so the two always sum
        // to the list length, at most 10.
        UpPercent = DownPercent = 0;

        if (m_rgFRS.Count == 0) return;

        for (int loop = m_rgFRS.Count - 1; loop >= 0; loop--)
        {
            if (m_rgFRS[loop] >= FrameRateState)
                UpPercent++;
            else
                DownPercent++;
        }
    }


    private bool IsPingPongDownState()
    {
        // Needs at least three logged changes. Returns true when QualityUp or QualityDown entries
        // number four to six; for example, a history with five QualityUp entries returns true, but
        // one with seven does not.
        if (m_ListHistoryChangeState.Count < 3) return false;

        int nFixedOn = 0;
        int nFixedOff = 0;
        for (int loop = 0; loop < m_ListHistoryChangeState.Count; loop++)
        {
            switch (m_ListHistoryChangeState[loop])
            {
                case EQUALITY_CHANGE_STATE.QualityUp: nFixedOn++; break;
                case EQUALITY_CHANGE_STATE.QualityDown: nFixedOff++; break;
            }
        }

        if (nFixedOn >= 4 && nFixedOn <= 6)
            return true;

        if (nFixedOff >= 4 && nFixedOff <= 6)
            return true;

        return false;
    }


    /// <summary>
    /// Every set appends to the history, including None, and drops the oldest entry once ten are
    /// held. The history therefore records analyses that changed nothing as well as those that
    /// changed quality.
    /// </summary>
    private EQUALITY_CHANGE_STATE QualityChangeState
    {
        get { return m_eQualityChangeState; }
        set
        {
            if (m_ListHistoryChangeState.Count == m_rgMaxFRS)
            {
                m_ListHistoryChangeState.RemoveAt(0);
            }
            m_ListHistoryChangeState.Add(value);

            m_eQualityChangeState = value;
        }
    }

    // 현재 FrameRate의 상태를 List에 저장시킨다.
    // AutoQuality, AutoObjectPool.
    private void RecordFrameRateState()
    {  
        // Buckets the average according to the target frame rate; for example, an average of 22 is
        // Good at a target of 30 but Bad_21_25 otherwise.
        if (Application.targetFrameRate == 30)
        {
            if (AverageFPS > 25 && AverageFPS <= 35)
                SetFrameRateState(EFRAME_RATE_STATE.VeryGood);
            else
            if (AverageFPS > 20 && AverageFPS <= 25)
                SetFrameRateState(EFRAME_RATE_STATE.Good);
            else
            if (AverageFPS > 15 && AverageFPS <= 20)
                SetFrameRateState(EFRAME_RATE_STATE.Bad_21_25);
            else
            if (AverageFPS > 10 && AverageFPS <= 15)
                SetFrameRateState(EFRAME_RATE_STATE.Bad_11_20);
            else
                SetFrameRateState(EFRAME_RATE_STATE.Bad_00_10);
        }
        else
        {
            if (AverageFPS > 32)
                SetFrameRateState(EFRAME_RATE_STATE.VeryGood);
            else
            if (AverageFPS > 25 && AverageFPS <= 32)
                SetFrameRateState(EFRAME_RATE_STATE.Good);
            else
            if (AverageFPS > 20 && AverageFPS <= 25)
                SetFrameRateState(EFRAME_RATE_STATE.Bad_21_25);
            else
            if (AverageFPS > 10 && AverageFPS <= 20)
                SetFrameRateState(EFRAME_RATE_STATE.Bad_11_20);
            else
                SetFrameRateState(EFRAME_RATE_STATE.Bad_00_10);
        }
    }

    // Frame상태를 분석하여 최상을 유지 할수 있도록 여러 기능을 조정하여 준다.
    private void Analysis()
    {
        // analysis Frame Rate State.
        // Quality를 변경한 상태이고 잠겨있기 때문에 최대한 오래동안 고정시켜 준다.
        if (m_bBlockChangeOption)
        {
            int UpPercent, DownPercent;
            // In blocked mode, more than five entries below the threshold unblocks and steps down,
            // and all ten entries at or above it unblocks and steps up.
            GetConsecutiveFrameState(3, out UpPercent, out DownPercent);
            if (DownPercent > 5)
            { 
                m_bBlockChangeOption = false; 
                PriorityQuality( EQUALITY_CHANGE_STATE.QualityDown );
            }
            else
                QualityChangeState = EQUALITY_CHANGE_STATE.None;

            if (UpPercent == m_rgMaxFRS)
            { 
                m_bBlockChangeOption = false;
                PriorityQuality(EQUALITY_CHANGE_STATE.QualityUp);
            }
            else
                QualityChangeState = EQUALITY_CHANGE_STATE.None;

            // Blocked mode never falls through to the normal analysis below.
            return;
        }

        //  Quality를 변경하지 않고 변경사항과 현재상황을 비교해 본다.
        int UpPercent1, DownPercent1;
        // Normal mode chooses a step and a wait from how many entries are below the threshold; the
        // wait is the number of later averages that are only recorded.
        GetConsecutiveFrameState(3, out UpPercent1, out DownPercent1);

        // 상태에 따른 리턴값.
        if (DownPercent1 < 3)
        { 
            // 다운되지 않은 상태이고 Ping-Pong 상태로 판단하면 조정 하여 준다.
            if (IsPingPongDownState())
            {
                // Few drops but a ping-pong history: step down once and lock changes so that
                // quality stops alternating.
                m_bBlockChangeOption = true;
                PriorityQuality( EQUALITY_CHANGE_STATE.QualityDown );              
                SetWaitForAnalysis(1);
                return;
            }
        }
        else
        if (DownPercent1 > 2 && DownPercent1 < 6)
        {
            // 3~5번 다운 되었을때 재분석 시킨다.
            if (IsPingPongDownState())
            {
                m_bBlockChangeOption = true;
                PriorityQuality( EQUALITY_CHANGE_STATE.QualityDown );
                // Ping-pong with 3 to 5 drops waits the longest after locking, four averages.
                SetWaitForAnalysis(4);
                return;
            }

            PriorityQuality( EQUALITY_CHANGE_STATE.QualityDown );
            // For example, 4 drops with no ping-pong steps down and skips the next 3 averages.
            SetWaitForAnalysis(3);
            return;
        }
        else 
        if (DownPercent1 > 5 && DownPercent1 < 8)
        {
            // 6~7번 다운 되었을때 재분석 시킨다.
            PriorityQuality( EQUALITY_CHANGE_STATE.QualityDown );
            SetWaitForAnalysis(2);
            return;
        }
        else
        {
            // Eight or more drops steps down and rechecks after one average; because the list
            // holds at most ten entries, the up check below cannot also pass on this path.
            PriorityQuality( EQUALITY_CHANGE_STATE.QualityDown );
            SetWaitForAnalysis(1);
        }

        // 상태에 따른 리턴값, 안정 상태라 판단되면 Up 시킨다.
        if (UpPercent1 > 6)
        {
            // Reached only with fewer than three drops and no ping-pong, or with eight or more
            // drops; for example, 9 of 10 entries at or above the threshold steps up and waits 3
            // averages.
            PriorityQuality( EQUALITY_CHANGE_STATE.QualityUp );
            SetWaitForAnalysis(3);
        }

        // Logs None after every fall-through path, so an analysis that changed quality adds a None
        // entry right after its change entry.
        QualityChangeState = EQUALITY_CHANGE_STATE.None;
    }

    private void SetWaitForAnalysis(int WaitCnt)
    {
        m_WaitForAnalysis = WaitCnt;
    }

    private void SetAutoQuality()
    {
        // FrameRate의 상태에 따라 옵션을 수정시킨다.
        // 분석전에 현재를 기록을 한다.
        RecordFrameRateState();

        // Recording happens even while waiting, so the list is current when analysis resumes; a
        // wait of 3 skips three averages (about 7.5 s) and analyses the fourth.
        if (m_WaitForAnalysis == 0)
        {
            Analysis();
        }
        else
        {
            m_WaitForAnalysis--;
        }
    }

    /// <summary>
    /// Performs at most one stage change per call and recurses only when the pointer sits at a
    /// boundary, None going down or End going up. Success on a stage moves the pointer. Failure
    /// leaves the pointer in place but still logs the direction, so the same stage is retried next
    /// time.
    /// </summary>
    private void PriorityQuality(EQUALITY_CHANGE_STATE ChangeState)
    {
        switch (ChangeState)
        {
            // Up ============================================================================================
            case EQUALITY_CHANGE_STATE.QualityUp:
                {
                    switch (CurPriorityStep)
                    {
                        // 현재 퀄리티를 설정하기 위한 기본상태 none
                        case EPRIORITY_STEP.None:
                            QualityChangeState = EQUALITY_CHANGE_STATE.None;
                            break;

                        // 화면내 유저 출속 개체수를 +1
                        case EPRIORITY_STEP.ScreenUser:
                            // Raises the user count only while the configured minimum exceeds the
                            // loaded PC count; otherwise nothing is logged and the pointer stays
                            // at ScreenUser.
                            if( Global.GameMgr.m_Option.DeviceScreenUserCNTMin > Global.ObjectMgr.GetLoadPCCnt() )
                            { 
                                if (Global.GameMgr.m_Option.PriorityScreenUserCNTUp())
                                {
                                    // 화면내 출력되는 개체수를 firstCNTMin +1 한다.
                                    CurPriorityStep = EPRIORITY_STEP.None;
                                    QualityChangeState = EQUALITY_CHANGE_STATE.QualityUp;
                                }
                                else
                                {
                                    // 옵션 중지.
                                    QualityChangeState = EQUALITY_CHANGE_STATE.QualityUp;
                                }
                            }
                            break;

                        // 풀링 시킨 개체를 모두 쓰지않는 상태로 강제 변경하여준다.
                        case EPRIORITY_STEP.EffectPoolSetHardLimit:
                            // Lifts the hard limit on all pools, undoing the SetHardLimitAll(true)
                            // call made on the way down.
                            Global.DynamicPoolMgr.SetHardLimitAll(false);
                            CurPriorityStep = EPRIORITY_STEP.ScreenUser;
                            QualityChangeState = EQUALITY_CHANGE_STATE.QualityUp;
                            break;

                        case EPRIORITY_STEP.EffectPool:
                            if (Global.DynamicPoolMgr.CalcPoolHardLimit(true))
                            {
                                // 이펙트 풀을 1씩 증가 시킨다.
                                CurPriorityStep = EPRIORITY_STEP.EffectPoolSetHardLimit;
                                QualityChangeState = EQUALITY_CHANGE_STATE.QualityUp;
                            }
                            else
                            {
                                QualityChangeState = EQUALITY_CHANGE_STATE.QualityUp;
                            }
                            break;

                        case EPRIORITY_STEP.End:
                            CurPriorityStep = EPRIORITY_STEP.EffectPool;
                            // Stepping up from End first moves back to EffectPool and applies that
                            // stage in the same call.
                            PriorityQuality(EQUALITY_CHANGE_STATE.QualityUp);
                            break;
                    }
                }
                break;

            //Down ========================================================================================
            case EQUALITY_CHANGE_STATE.QualityDown:
                {
                    switch (CurPriorityStep)
                    {
                        case EPRIORITY_STEP.None:
                            CurPriorityStep = EPRIORITY_STEP.ScreenUser;
                            // None has nothing to lower, so the pointer moves to ScreenUser and
                            // that stage runs in the same call.
                            PriorityQuality(EQUALITY_CHANGE_STATE.QualityDown);
                            break;

                        case EPRIORITY_STEP.ScreenUser:
                            // Lowers the user count only while more PC objects exist than the
                            // configured minimum; otherwise it moves to EffectPool without
                            // changing or logging anything.
                            int nCurCharCnt = Global.ObjectMgr.GetObjectCnt(EOBJECT_TYPE.EOT_PC);
                            if (Global.GameMgr.m_Option.DeviceScreenUserCNTMin < nCurCharCnt)
                            {
                                if (Global.GameMgr.m_Option.PriorityScreenUserCNTDown())
                                {
                                    // 화면내 출력되는 개체수를 firstCNTMin -1 한다.
                                    CurPriorityStep = EPRIORITY_STEP.EffectPoolSetHardLimit;
                                    QualityChangeState = EQUALITY_CHANGE_STATE.QualityDown;
                                }
                                else
                                {
                                    // 옵션 중지.
                                    QualityChangeState = EQUALITY_CHANGE_STATE.QualityDown;
                                }
                            }
                            else
                            {
                                CurPriorityStep = EPRIORITY_STEP.EffectPool;
                            }

                            break;

                        // 강제로 POOL을 쓰지 않도록 설정
                        case EPRIORITY_STEP.EffectPoolSetHardLimit:
                            Global.DynamicPoolMgr.SetHardLimitAll(true);
                            CurPriorityStep = EPRIORITY_STEP.EffectPool;
                            QualityChangeState = EQUALITY_CHANGE_STATE.QualityDown;
                            break;

                        case EPRIORITY_STEP.EffectPool:
                            if (Global.DynamicPoolMgr.CalcPoolHardLimit(false))
                            {
                                // 이펙트 풀을 1씩 감소 시킨다.
                                CurPriorityStep = EPRIORITY_STEP.End;
                                QualityChangeState = EQUALITY_CHANGE_STATE.QualityDown;
                            }
                            else
                            {
                                QualityChangeState = EQUALITY_CHANGE_STATE.QualityDown;
                            }
                            break;

                        case EPRIORITY_STEP.End:
                            // Every stage is used up, so a step down only logs None.
                            QualityChangeState = EQUALITY_CHANGE_STATE.None;
                            break;
                    }
                }
                break;
        }
    }
}
