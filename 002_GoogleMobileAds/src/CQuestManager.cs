/*
 * Holds the client's quest state: active quests grouped by quest type, plus lists of quests
 * waiting for reward, completed quests, quests an NPC can offer next, auto-granted quest
 * definitions and auto requests still awaiting an answer, and map markers for GOTO quests. Server
 * data enters in two ways. A login batch goes through AnsQuestList, SortQuestList and
 * ProcessQuestList. Single updates go through SynQuestInfo and AnsAddQuest. Each path moves quest
 * Ids between the lists, then refreshes NPC quest markers and any open quest windows. Init must
 * run before any method that indexes m_QuestList by type, because the outer list starts empty and
 * Clear empties it again.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using PacketDataDef;

public class CQuestManager
{
    /// <summary>
    /// Buffer for quest packets received by AnsQuestList; SortQuestList orders it and
    /// ProcessQuestList consumes and clears it.
    /// </summary>
    private List<SYN_QUEST_INFO> m_TempQuestDataList = new List<SYN_QUEST_INFO>();

    /// <summary>
    /// Indexed by the numeric quest type from SQuestDEF.Type; Init creates one inner list per
    /// EQUEST_TYPE value below EQUEST_TYPE_NONE. AddQuest keeps each quest Id at most once within
    /// its type list.
    /// </summary>
    private List<List<CQuest>> m_QuestList = new List<List<CQuest>>();
    /// <summary>
    /// Each entry's RewardNPCId is what IsRewardStandbyNPC and NpcQuestState match against an NPC.
    /// </summary>
    private List<SCompleteQuest> m_Rewardstandby = new List<SCompleteQuest>(); // 보상 대기 퀘스트
    private List<SCompleteQuest> m_CompleteQuest = new List<SCompleteQuest>(); // 완료한 퀘스트
    /// <summary>
    /// When entries arrive through WIllRecvQuest, CanWillRecvQuestType allows at most one entry per
    /// quest type.
    /// </summary>
    private List<SCompleteQuest> m_WillRecvQuest = new List<SCompleteQuest>(); // 다음에 받을 퀘스트
    private List<SQuestDEF> m_AutoQuestList = new List<SQuestDEF>(); // 자동 받을 퀘스트 퀘스트
    /// <summary>
    /// AutoQuestReq adds an entry when it sends a request; SynQuestInfo, AnsAddQuest and
    /// ClearDailyQuest remove it. While present, IsAnsAutoQuest stops the same request from being
    /// sent again.
    /// </summary>
    private List<SQuestDEF> m_AutoQuestAnsList = new List<SQuestDEF>(); // 서버로 부터 대답 받을 퀘스트
    /// <summary>
    /// Keyed by quest Id; entries are added inside the effect-creation callback of AddQuestPos and
    /// polled by UpdateQuestPos.
    /// </summary>
    private Dictionary<ushort, CQuestPos> m_QuestPos = new Dictionary<ushort, CQuestPos>();

    /// <summary>
    /// Created on first use by QuestPosParents and shared by every marker effect.
    /// </summary>
    private Transform m_QuestPosParent = null;

    private ushort m_iSelectId;
    public ushort iSelectId {
        get { return m_iSelectId; }
        set { m_iSelectId = value; }
    }

    /// <summary>
    /// Shared builder for notice text in SynQuestInfo and AnsAddQuest; each use clears it first.
    /// </summary>
    private StringBuilder SB = new StringBuilder();

    /// <summary>
    /// Sums the quests across all type lists; returns 0 after ListClear because the outer list is
    /// emptied.
    /// </summary>
    public int GetQuestCount()
    {
        int nReturn = 0;
        for (int i = 0; i < m_QuestList.Count; ++i)
            nReturn += m_QuestList[i].Count;
        return nReturn;
    }

    /// <summary>
    /// Clear runs first, so calling Init again rebuilds the per-type lists from empty instead of
    /// appending a second set of them.
    /// </summary>
    public void Init()
    {
        Clear();

        for (int i = 0; i < (int)(EQUEST_TYPE.EQUEST_TYPE_NONE); ++i)
            m_QuestList.Add(new List<CQuest>());

        // Replaces the auto-quest list with the definitions from DataMgr; ListClear may already
        // have emptied the previous list.
        m_AutoQuestList = IGlobal.DataMgr.GetQuestDefAuto();
    }

    /// <summary>
    /// After this, m_QuestList has no type lists, so GetQuestList(type), IsActiveQuest, AddQuest
    /// and similar indexing calls need Init first.
    /// </summary>
    public void Clear()
    {
        m_iSelectId = 0;
        ListClear();
        // GetActiveWindow yields a window only while it is active, so the tracker grid is cleared
        // only when it is showing.
        CLeftQuestWindow LeftWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
        if (LeftWindow != null) LeftWindow.GridClear();
    }

    /// <summary>
    /// Inner lists are cleared before the outer list is emptied; the auto lists are null-checked
    /// because m_AutoQuestList comes from DataMgr and may be null.
    /// </summary>
    public void ListClear()
    {
        for (int i = 0; i < m_QuestList.Count; ++i)
            m_QuestList[i].Clear();
        m_QuestList.Clear();

        m_TempQuestDataList.Clear();
        m_Rewardstandby.Clear();
        m_CompleteQuest.Clear();
        m_WillRecvQuest.Clear();
        m_QuestPos.Clear();

        if (m_AutoQuestList != null) m_AutoQuestList.Clear();
        if (m_AutoQuestAnsList != null) m_AutoQuestAnsList.Clear();
    }

    /// <summary>
    /// Resets every quest of one type, using Type as the index into m_QuestList. For each active
    /// quest it removes the tracker row and map marker, then its entries in the complete,
    /// pending-auto and reward lists, then the quest itself. Auto definitions of the same type are
    /// scrubbed the same way, followed by will-receive and completed entries by type. AutoQuestReq
    /// at the end re-requests any auto quests this made eligible again.
    /// </summary>
    public void ClearDailyQuest(ushort Type)
    {
        CLeftQuestWindow LeftWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
        CQuestWindow QuestWindow = Global.WindowMgr.GetActiveWindow<CQuestWindow>(EWINDOW_ID.QuestWindow);

        // Works on a copy because RemoveQuest deletes from m_QuestList[Type] while this loop runs.
        List<CQuest> DailyList = new List<CQuest>(m_QuestList[Type]);
        for (int i = 0; i < DailyList.Count; ++i)
        {
            if (LeftWindow != null) LeftWindow.RemoveWindQuest(DailyList[i].m_QuestID);
            DeleteQuestPos(DailyList[i].m_QuestID);

            RemoveCompleteQuest(DailyList[i].m_QuestID);
            RemoveAnsAutoQUest(DailyList[i].m_QuestID);
            RemoveRewardStandbyQuest(DailyList[i].m_QuestID);

            // RemoveQuest only uses QuestId; Progress and State are set so that every field of the
            // local struct is assigned before it is passed.
            SYN_QUEST_INFO Data;
            Data.QuestId = DailyList[i].m_QuestID;
            Data.Progress = 0;
            Data.State = 0;
            RemoveQuest(Data);
        }
        
        // Covers auto quests of this type that are not active, for example ones only recorded as
        // complete or waiting for reward.
        for (int i = 0; i < m_AutoQuestList.Count; ++i)
        {
            if (m_AutoQuestList[i].Type == Type)
            {
                RemoveCompleteQuest(m_AutoQuestList[i].Id);
                RemoveAnsAutoQUest(m_AutoQuestList[i].Id);
                RemoveRewardStandbyQuest(m_AutoQuestList[i].Id);

                SYN_QUEST_INFO Data;
                Data.QuestId = m_AutoQuestList[i].Id;
                Data.Progress = 0;
                Data.State = 0;
                RemoveQuest(Data);
            }
        }

        // Empties the type list even for entries RemoveQuest could not match, such as a quest
        // whose definition lookup fails.
        m_QuestList[Type].Clear();

        // Both ByType removals compare against QuestDef.Type, the same value used to index
        // m_QuestList.
        RemoveWillRecvQuestByType(Type);
        RemoveCompleteQuestByType(Type);

        if (null != QuestWindow) QuestWindow.UpdateQuest();

        AutoQuestReq();
    }     

    /// <summary>
    /// Returns the live inner list, so callers that modify it change the manager's state directly.
    /// </summary>
    public List<CQuest> GetQuestList(EQUEST_TYPE Type)
    {
        return m_QuestList[(int)Type];
    }

    public List<List<CQuest>> GetQuestList() { return m_QuestList; }

    public List<SCompleteQuest> GetWillRecvList()
    {
        return m_WillRecvQuest;
    }

    /// <summary>
    /// Searches every type list and returns the first quest with this Id, or null if none matches.
    /// </summary>
    public CQuest GetQuest(ushort Id)
    {
        if (null == m_QuestList) return null;
        for (int i = 0; i < m_QuestList.Count; ++i)
        {
            for(int j = 0; j < m_QuestList[i].Count; ++j)
                if (m_QuestList[i][j].m_QuestID == Id)
                {
                    return m_QuestList[i][j];
                }
        }
        return null;
    }

    // 완료한 퀘스트 유무
    public bool IsCompleteQuest(ushort QuestId)
    {
        // Id 0 counts as complete, so a quest whose PrevQuestId is 0 passes every prerequisite
        // check in this class.
        if (QuestId == 0) return true;

        if (null == m_CompleteQuest) return false;
        for (int i = 0; i < m_CompleteQuest.Count; ++i)
        {
            if (m_CompleteQuest[i].QuestId == QuestId)
            {
                return true;
            }
        }
        return false;
    }

    // 완료 그룹 퀘스트
    public bool IsCompleteGroupQuest(ushort GroupId)
    {
        // Group 0 means no group and never blocks a quest.
        if (GroupId == 0) return false;

        if (null == m_CompleteQuest) return false;
        // A group counts as taken if any quest of that group is completed or sits in any active
        // type list. For example, if quests 10 and 11 share group 5 and quest 10 is active, then
        // AutoQuestReq skips 11 and AddWillRecvQuest refuses it.
        for (int i = 0; i < m_CompleteQuest.Count; ++i)
        {
            SCompleteQuest Q = m_CompleteQuest[i];
            if (Q.QuestDef.Value.GroupId != 0)
            {
                SCompleteQuest DefQuest = m_CompleteQuest[i];
                if (DefQuest.QuestDef.Value.GroupId == GroupId) return true;
            }
        }

        for (int i = 0; i < m_QuestList.Count; ++i)
        {
            for (int j = 0; j < m_QuestList[i].Count; ++j)
            {
                if (m_QuestList[i][j].m_QuestDef.Value.GroupId != 0)
                {
                    if (m_QuestList[i][j].m_QuestDef.Value.GroupId == GroupId) return true;
                }
            }
        }

        return false;
    }

    // 보상 대기 중인 퀘스트 유무
    public bool IsRewardStandby(ushort QuestId)
    {
        if (null == m_Rewardstandby) return false;
        for (int i = 0; i < m_Rewardstandby.Count; ++i)
        {            
            if (m_Rewardstandby[i].QuestId == QuestId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the Id of the first reward-waiting quest paid out by this NPC, or 0 when there is
    /// none.
    /// </summary>
    public ushort IsRewardStandbyNPC(ushort NPCId)
    {
        if (null == m_Rewardstandby) return 0;
        for (int i = 0; i < m_Rewardstandby.Count; ++i)
        {
            if (m_Rewardstandby[i].RewardNPCId == NPCId)
            {
                return m_Rewardstandby[i].QuestId;
            }
        }
        return 0;
    }

    // 활성화 중인 퀘스트 유무    
    public bool IsActiveQuest(ushort QuestId)
    {
        SQuestDEF? Data = IGlobal.DataMgr.GetQuestDef(QuestId);
        if (!Data.HasValue) return false;


        for (int j = 0; j < m_QuestList[(int)Data.Value.Type].Count; ++j)
        {
            if (m_QuestList[(int)Data.Value.Type][j].m_QuestID == QuestId)
                return true;
        }        

        return false;
    }

    // 자동 퀘스트로 서버로 부터 대답 받을 퀘스트       
    private bool IsAnsAutoQuest(ushort QuestId)
    {
        SQuestDEF? Data = IGlobal.DataMgr.GetQuestDef(QuestId);
        if (!Data.HasValue) return false;

        for (int i = 0; i < m_AutoQuestAnsList.Count; ++i)
        {
            if (m_AutoQuestAnsList[i].Id == QuestId)
            {
                return true;
            }
        }
                
        return false;
    }

    public bool IsWillRecvQuest(ushort QuestId)
    {
        if (null == m_WillRecvQuest) return false;
        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            if (m_WillRecvQuest[i].QuestId == QuestId) return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the definition of the first will-receive quest whose OrderNpcId is this NPC, or
    /// null.
    /// </summary>
    public SQuestDEF? IsWillRecvQuestbyNPC(ushort NPCId)
    {
        if (null == m_WillRecvQuest) return null;
        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            SCompleteQuest Q = m_WillRecvQuest[i];
            if (Q.QuestDef.Value.OrderNpcId == NPCId)
                return m_WillRecvQuest[i].QuestDef;
        }

        return null;
    }

    /// <summary>
    /// Registers an active quest only if both its definition and its process data exist; if the Id
    /// is already active, the call does nothing.
    /// </summary>
    public void AddQuest(SYN_QUEST_INFO Data)
    {
        CQuest CliQuest = new CQuest();

        CliQuest.m_QuestID = Data.QuestId;
        CliQuest.m_QuestInfo = Data;

        SQuestDEF? Querst = IGlobal.DataMgr.GetQuestDef(Data.QuestId);
        SQuestProcess? Q_Process = Querst.HasValue ? IGlobal.DataMgr.GetQuestProcess(Querst.Value.ProcessId) : null;

        if (!Querst.HasValue) return;
        if (!Q_Process.HasValue) return;
        
        CliQuest.m_QuestDef = Querst;
        CliQuest.m_QuestProcess = Q_Process;

        // Because of this duplicate check, a repeat add leaves the existing CQuest and its
        // m_QuestInfo unchanged; progress changes go through UpdateQuest instead.
        for (int j = 0; j < m_QuestList[(int)CliQuest.m_QuestDef.Value.Type].Count; ++j)
        {
            if (m_QuestList[(int)CliQuest.m_QuestDef.Value.Type][j].m_QuestID == CliQuest.m_QuestID)
                return;
        }

        m_QuestList[(int)CliQuest.m_QuestDef.Value.Type].Add(CliQuest);
        
        // Markers are requested only for quests in PROCESS; AddQuestPos then filters further by
        // field and subject type.
        if (Data.State == (int)EQUEST_STATE.EQUEST_STATE_PROCESS)
            AddQuestPos(CliQuest.m_QuestID, CliQuest.m_QuestProcess);
    }

    /// <summary>
    /// Keeps at most one completed entry per Id and stores the definition looked up at this moment.
    /// </summary>
    public void AddCompleteQuest(ushort QuestId, ushort NpcId)
    {
        bool bAdd = true;
        if (null == m_CompleteQuest) return;

        for (int i = 0; i < m_CompleteQuest.Count; ++i)
        {
            if (m_CompleteQuest[i].QuestId == QuestId)
                bAdd = false;
        }

        if (bAdd)
        {
            SCompleteQuest CQuest;
            CQuest.QuestId = QuestId;
            CQuest.RewardNPCId = NpcId;
            CQuest.QuestDef = IGlobal.DataMgr.GetQuestDef(QuestId);
            m_CompleteQuest.Add(CQuest);
        }
    }

    /// <summary>
    /// Same de-duplication as AddCompleteQuest, applied to the reward-waiting list.
    /// </summary>
    public void AddRewardStandby(ushort QuestId, ushort NpcId)
    {
        bool bAdd = true;
        if (null == m_Rewardstandby) return;

        for (int i = 0; i < m_Rewardstandby.Count; ++i)
        {
            if (m_Rewardstandby[i].QuestId == QuestId)
                bAdd = false;
        }

        if (bAdd)
        {
            SCompleteQuest CQuest;
            CQuest.QuestId = QuestId;
            CQuest.RewardNPCId = NpcId;
            CQuest.QuestDef = IGlobal.DataMgr.GetQuestDef(QuestId);
            m_Rewardstandby.Add(CQuest);
        }
    }

    /// <summary>
    /// Refuses unknown Ids and quests whose group is already completed or active, then adds the Id
    /// once with the given NPC.
    /// </summary>
    public void AddWillRecvQuest(ushort QuestId, ushort NpcId)
    {
        SQuestDEF? QuestDef = IGlobal.DataMgr.GetQuestDef(QuestId);
        if (!QuestDef.HasValue) return;
        if (null == m_WillRecvQuest) return;

        if (IsCompleteGroupQuest(QuestDef.Value.GroupId)) return;

        bool bAdd = true;
        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            if (m_WillRecvQuest[i].QuestId == QuestId)
                bAdd = false;
        }

        if (bAdd)
        {
            SCompleteQuest CQuest;
            CQuest.QuestId = QuestId;
            CQuest.RewardNPCId = NpcId;
            CQuest.QuestDef = IGlobal.DataMgr.GetQuestDef(QuestId);
            m_WillRecvQuest.Add(CQuest);
        }
    }

    /// <summary>
    /// Finds the quest's type from its definition and removes the entry with a matching Id from
    /// that type list; the other fields of Data are not used.
    /// </summary>
    public void RemoveQuest(SYN_QUEST_INFO Data)
    {
        CQuest CliQuest = new CQuest();

        CliQuest.m_QuestID = Data.QuestId;
        CliQuest.m_QuestInfo = Data;

        SQuestDEF? Querst = IGlobal.DataMgr.GetQuestDef(Data.QuestId);

        if (!Querst.HasValue) return;

        CliQuest.m_QuestDef = Querst;

        for (int j = 0; j < m_QuestList[(int)CliQuest.m_QuestDef.Value.Type].Count; ++j)
        {
            if (m_QuestList[(int)CliQuest.m_QuestDef.Value.Type][j].m_QuestID == CliQuest.m_QuestID)
                m_QuestList[(int)CliQuest.m_QuestDef.Value.Type].Remove(m_QuestList[(int)CliQuest.m_QuestDef.Value.Type][j]);
        }
    }

    /// <summary>
    /// AddCompleteQuest keeps Ids unique, so at most one entry matches here.
    /// </summary>
    public void RemoveCompleteQuest(ushort Id)
    {
        if (null == m_CompleteQuest) return;

        for (int i = 0; i < m_CompleteQuest.Count; ++i)
        {
            if (m_CompleteQuest[i].QuestId == Id)
                m_CompleteQuest.Remove(m_CompleteQuest[i]);
        }
    }

    /// <summary>
    /// Matches are collected first and removed afterwards, so the list is not changed during the
    /// scan; Remove on the struct matches by value.
    /// </summary>
    public void RemoveCompleteQuestByType(ushort Type)
    {
        List<SCompleteQuest> Temp = new List<SCompleteQuest>();
        for (int i = 0; i < m_CompleteQuest.Count; ++i)
        {
            SCompleteQuest Q = m_CompleteQuest[i];
            if (Q.QuestDef.Value.Type == Type)
            {
                SCompleteQuest DefQuest = m_CompleteQuest[i];
                Temp.Add(DefQuest);
            }
        }

        for (int i = 0; i < Temp.Count; ++i)
            m_CompleteQuest.Remove(Temp[i]);
        Temp.Clear();
    }

    /// <summary>
    /// Removes the reward-waiting entry for this Id, of which AddRewardStandby keeps at most one.
    /// </summary>
    public void RemoveRewardStandbyQuest(ushort Id)
    {
        if (null == m_Rewardstandby) return;

        for (int i = 0; i < m_Rewardstandby.Count; ++i)
        {
            if (m_Rewardstandby[i].QuestId == Id)
                m_Rewardstandby.Remove(m_Rewardstandby[i]);
        }
    }

    /// <summary>
    /// Removes the will-receive entry for this Id.
    /// </summary>
    public void RemoveWillRecvQuest(ushort Id)
    {
        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            if (m_WillRecvQuest[i].QuestId == Id)
                m_WillRecvQuest.Remove(m_WillRecvQuest[i]);
        }
    }

    /// <summary>
    /// Same collect-then-remove pattern as RemoveCompleteQuestByType, applied to the will-receive
    /// list.
    /// </summary>
    public void RemoveWillRecvQuestByType(ushort Type)
    {
        List<SCompleteQuest> Temp = new List<SCompleteQuest>();
        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            SCompleteQuest Q = m_WillRecvQuest[i];
            if (Q.QuestDef.Value.Type == Type)
            {
                SCompleteQuest DefQuest = m_WillRecvQuest[i];
                Temp.Add(DefQuest);
            }
        }

        for (int i = 0; i < Temp.Count; ++i)
            m_WillRecvQuest.Remove(Temp[i]);
        Temp.Clear();
    }

    /// <summary>
    /// Clears the pending-answer mark so AutoQuestReq may consider this quest again.
    /// </summary>
    public void RemoveAnsAutoQUest(ushort Id)
    {        
        for (int i = 0; i < m_AutoQuestAnsList.Count; ++i)
        {
            if (m_AutoQuestAnsList[i].Id == Id)
                m_AutoQuestAnsList.Remove(m_AutoQuestAnsList[i]);
        }
    }    

    /// <summary>
    /// Replaces the stored packet of an already active quest and refreshes the windows. If the
    /// definition is missing or the quest is not in its type list, it logs an error and changes
    /// nothing.
    /// </summary>
    public void UpdateQuest(SYN_QUEST_INFO Data)
    {
        CQuest Q = null;
        SQuestDEF? DefQuest = IGlobal.DataMgr.GetQuestDef(Data.QuestId);
        if (!DefQuest.HasValue)
        {
            Debug.LogError("QuestDef == null... Id" + Data.QuestId);
            return;
        }
        
        for (int j = 0; j < m_QuestList[(int)DefQuest.Value.Type].Count; ++j)
        {
            if (m_QuestList[(int)DefQuest.Value.Type][j].m_QuestID == Data.QuestId)
            {
                Q = m_QuestList[(int)DefQuest.Value.Type][j];
                break;
            }
        }

        if (null == Q)
        {
            Debug.LogError(string.Format("Serach Not Found... m_QuestList type:{0} id:{1}", ((EQUEST_TYPE)DefQuest.Value.Type).ToString(), Data.QuestId));
            return;
        }
        Q.m_QuestInfo = Data;

        LeftWindowUpdate(Q);
    }

    /// <summary>
    /// Runs through the auto-quest definitions. Those with AutoGet 0 are only offered through an
    /// NPC via WIllRecvQuest. The rest are requested from the server when the hero's level is
    /// within MinLev..MaxLev inclusive, the race is 0 or matches, the prerequisite is complete, and
    /// the quest is not yet complete, active, waiting for reward, pending or blocked by its group.
    /// For example, with hero level 10, MinLev 5, MaxLev 20, Race 0 and PrevQuestId 0, the quest is
    /// requested unless it is already tracked.
    /// </summary>
    public void AutoQuestReq()
    {
        if (null == m_AutoQuestList) return;

        bool bAuto = false;        
        for (int i = 0; i < m_AutoQuestList.Count; ++i)
        {
            if (m_AutoQuestList[i].AutoGet == 0) 
            {
                WIllRecvQuest(m_AutoQuestList[i].Id);
                continue;
            }

            if (Global.HERO.ObjectInfo.m_Lev < m_AutoQuestList[i].MinLev) continue;
            if (Global.HERO.ObjectInfo.m_Lev > m_AutoQuestList[i].MaxLev) continue;

            if (m_AutoQuestList[i].Race != 0)
            {
                if (Global.HERO.ObjectInfo.m_Race != m_AutoQuestList[i].Race) continue;
            }
            
            if (m_AutoQuestList[i].PrevQuestId != 0)
            {
                if (!IsCompleteQuest(m_AutoQuestList[i].PrevQuestId)) continue;
            }

            if (IsCompleteQuest(m_AutoQuestList[i].Id)) continue;
            if (IsActiveQuest(m_AutoQuestList[i].Id)) continue;
            if (IsRewardStandby(m_AutoQuestList[i].Id)) continue;
            if (IsAnsAutoQuest(m_AutoQuestList[i].Id)) continue;
            if (IsCompleteGroupQuest(m_AutoQuestList[i].GroupId)) continue;

            // One waiting window is shown per request sent; the pending entry recorded next blocks
            // a second request until the answer arrives.
            Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
            Global.NetworkMgr.ReqAddQuest(m_AutoQuestList[i].Id);
            m_AutoQuestAnsList.Add(m_AutoQuestList[i]);
            bAuto = true;
        }

        // 자동 퀘스트가 없으면 가이드를 갱신한다.       
        if (!bAuto)
        {
            if (Global.GameMgr.m_GuideData != null)
            {
                CGuideWindow GWindow = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
                GWindow.UpdateState();
            }

            Global.CashShopMgr.ReqCashShopEvent();
        }
    }    

    /// <summary>
    /// The tracker is updated only when all three values are present, while the quest window is
    /// refreshed whenever it is active.
    /// </summary>
    public void LeftWindowUpdate(SYN_QUEST_INFO? InfoData, SQuestDEF? QuestData, SQuestProcess? QuestProcessData)
    {
        if (InfoData.HasValue && QuestData.HasValue && QuestProcessData.HasValue)
        {
            CLeftQuestWindow LeftWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
            if (null != LeftWindow && LeftWindow.IsActive())
                LeftWindow.LeftWindowUpdate(InfoData, QuestData, QuestProcessData);
        }

        CQuestWindow QuestWindow = Global.WindowMgr.GetActiveWindow<CQuestWindow>(EWINDOW_ID.QuestWindow);
        if (null != QuestWindow && QuestWindow.IsActive())
            QuestWindow.UpdateQuest();
    }
    
    /// <summary>
    /// Pushes one quest to the tracker, then refreshes the quest window, each only if active.
    /// </summary>
    public void LeftWindowUpdate(CQuest QData)
    {
        CLeftQuestWindow LeftWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
        if (null != LeftWindow && LeftWindow.IsActive())
            LeftWindow.LeftWindowUpdate(QData);

        CQuestWindow QuestWindow = Global.WindowMgr.GetActiveWindow<CQuestWindow>(EWINDOW_ID.QuestWindow);
        if (null != QuestWindow && QuestWindow.IsActive())
            QuestWindow.UpdateQuest();
    }
    
    /// <summary>
    /// Refreshes the whole tracker and the quest window, each only if active.
    /// </summary>
    public void LeftWindowUpdate()
    {
        CLeftQuestWindow LeftWindow = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
        if (null != LeftWindow && LeftWindow.IsActive())
            LeftWindow.UpdateLeftQuest();

        CQuestWindow QuestWindow = Global.WindowMgr.GetActiveWindow<CQuestWindow>(EWINDOW_ID.QuestWindow);
        if (null != QuestWindow && QuestWindow.IsActive())
            QuestWindow.UpdateQuest();
    }

    /// <summary>
    /// Places a marker only for a GOTO subject on the field the hero is in now. PosX and PosY map
    /// to world X and Z with Y set to 0. The effect is created through a callback, so the marker
    /// may not be in m_QuestPos right after this returns.
    /// </summary>
    public void AddQuestPos(ushort QuestId, SQuestProcess? Data)
    {   
        if (!Data.HasValue) return;

        if (Global.HERO.ObjectInfo.m_FieldId != Data.Value.FieldId) return;
        if (Data.Value.SubjectType != (int)EQUEST_SUBJECT_TYPE.GOTO) return;

        Vector3 MarkPOS = new Vector3(Data.Value.PosX, 0.0f, Data.Value.PosY);
        // The callback may receive a null effect; the marker entry is still built and stored, only
        // without an object.
        Global.EffectMgr.CreateEffect(71, MarkPOS, (CEffect eff) =>
        {
            if (eff != null)
            {
                eff.Play();
            }

            CQuestPos QPos = new CQuestPos();            
            QPos.Id = QuestId;
            QPos.FieldId = Data.Value.FieldId;
            QPos.Pos = MarkPOS;
            QPos.bPick = false;
            QPos.QuestObject = eff;
            if (QPos.QuestObject != null)
            {
                // The effect faces Vector3.back and is parented under the shared QuestPos object.
                QPos.QuestObject.transform.localRotation = Quaternion.LookRotation(Vector3.back);
                QPos.QuestObject.transform.parent = QuestPosParents();
                QPos.QuestObject.SetEffectEndCallBack(null, QPos.Id);
                QPos.QuestObject.m_LifeType = EEFFECT_LIFE_TYPE.NONE;
            }
            else Debug.LogWarning("eff==null FileID: 601");

            // Only the first marker for a quest Id is kept in the dictionary.
            if (!m_QuestPos.ContainsKey(QPos.Id))
            {
                m_QuestPos.Add(QPos.Id, QPos);
            }
        });

        // Tells the hero's AutoManager to refresh marker positions, whether or not the callback
        // has run yet.
        if (Global.HERO != null)
        {
            if (Global.HERO.AutoManager != null)
            {
                Global.HERO.AutoManager.SetUpdateQuestPos(true);
            }
        }
    }

    /// <summary>
    /// With the default false, the marker is re-armed so UpdateQuestPos can send its request again.
    /// </summary>
    public void QuestPosReset(ushort Id, bool bPickCheck = false)
    {
        CQuestPos QBase = GetQuestPos(Id);
        if (QBase != null) 
        {
            QBase.bPick = bPickCheck;
        }
    }

    /// <summary>
    /// Rebuilds markers from scratch for the hero's current field, for active quests in PROCESS
    /// whose subject is GOTO. It reads m_QuestProcess.Value on every active quest, which AddQuest
    /// guarantees for the quests it adds.
    /// </summary>
    public void CheckQuestPos()
    {
        m_QuestPos.Clear();
        if (m_QuestList == null) return;

        for (int i = 0; i < (int)EQUEST_TYPE.EQUEST_TYPE_NONE; ++i)
        {
            for (int j = 0; j < m_QuestList[i].Count; ++j)
            {
                if (m_QuestList[i][j].m_QuestProcess.Value.SubjectType == (int)EQUEST_SUBJECT_TYPE.GOTO)
                {
                    if (Global.HERO.ObjectInfo.m_FieldId == m_QuestList[i][j].m_QuestProcess.Value.FieldId)
                    {
                        if (m_QuestList[i][j].m_QuestInfo.Value.State == (int)EQUEST_STATE.EQUEST_STATE_PROCESS)
                        {
                            AddQuestPos(m_QuestList[i][j].m_QuestID, m_QuestList[i][j].m_QuestProcess);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends the marker's effect when it has one, then forgets the entry.
    /// </summary>
    public void DeleteQuestPos(ushort Id)
    {             
        if (m_QuestPos.ContainsKey(Id))
        {
            if (m_QuestPos[Id].QuestObject != null)
            {
                m_QuestPos[Id].QuestObject.EffectEnd(false);
            }
            m_QuestPos.Remove(Id);
        }      
    }

    public CQuestPos GetQuestPos(ushort Id)
    {         
        if (m_QuestPos.ContainsKey(Id))
        {
            return m_QuestPos[Id]; 
        }
        return null;       
    }

    /// <summary>
    /// Creates a single "QuestPos" GameObject on first use and returns the same transform
    /// afterwards.
    /// </summary>
    private Transform QuestPosParents()
    {
        if (m_QuestPosParent == null)
        {
            GameObject Obj = new GameObject("QuestPos");
            m_QuestPosParent = Obj.transform;
        }
        return m_QuestPosParent;
    }

    /// <summary>
    /// Returns false when there are no markers. Otherwise, each marker not yet picked that is
    /// within 3 units of the hero is marked picked and triggers one ReqQuestProcess. For example,
    /// with the marker at (10,0,10) and the hero at (11,0,12) the distance is about 2.24, so the
    /// request is sent. bPick then blocks repeats until QuestPosReset.
    /// </summary>
    public bool UpdateQuestPos()
    {
        if (m_QuestPos.Count == 0) return false;

        Dictionary<ushort, CQuestPos>.Enumerator QDIC = m_QuestPos.GetEnumerator();
        while (QDIC.MoveNext())
        {            
            CQuestPos QData = QDIC.Current.Value;
            if (QData != null)
            {
                if (QData.bPick == true) continue;
                float distance = Vector3.Distance(QData.Pos, Global.HERO.Unit.UnitTransform.position);
                if (distance < 3.0f)
                {
                    QData.bPick = true;
                    Global.NetworkMgr.ReqQuestProcess(QData.Id);
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Only buffers the packet; nothing is applied until ProcessQuestList.
    /// </summary>
    public void AnsQuestList(SYN_QUEST_INFO Data)
    {
        m_TempQuestDataList.Add(Data);        
    }

    /// <summary>
    /// Orders the buffer by QuestId, highest first.
    /// </summary>
    public void SortQuestList()
    {        
        m_TempQuestDataList.Sort(CompareGuildMember); ;
    }

    /// <summary>
    /// Returns -1 when the first Id is larger, so larger Ids sort earlier; Ids 3, 9 and 5 end up as
    /// 9, 5, 3.
    /// </summary>
    private int CompareGuildMember(SYN_QUEST_INFO rhs, SYN_QUEST_INFO lhs)
    {
        if (rhs.QuestId > lhs.QuestId) return -1;
        else if (rhs.QuestId < lhs.QuestId) return 1;
        return 0;
    }

    /// <summary>
    /// Applies the buffered batch. PROCESS quests become active and leave the will-receive list.
    /// REWARDSTANDBY quests are recorded as waiting and also made active. COMPLETE quests are
    /// recorded and their NextQuestId is offered through WIllRecvQuest. Any other state is ignored.
    /// When a follow-up quest has a higher Id, the descending order registers it as active before
    /// its predecessor tries to offer it.
    /// </summary>
    public void ProcessQuestList()
    {        
        if (null == m_TempQuestDataList) return;
        for (int i = 0; i < m_TempQuestDataList.Count; ++i)
        {
            SYN_QUEST_INFO Data = m_TempQuestDataList[i];
            SQuestDEF? DefQuest = IGlobal.DataMgr.GetQuestDef(Data.QuestId);
            if (!DefQuest.HasValue) continue;
            if (Data.State == (int)EQUEST_STATE.EQUEST_STATE_PROCESS)
            {
                SQuestProcess? pro = IGlobal.DataMgr.GetQuestProcess(DefQuest.Value.ProcessId);
                if (!pro.HasValue) continue;

                // Progress at or above the target counts as finished: Progress 5 with SubjectValue
                // 5 becomes REWARDSTANDBY.
                if (Data.Progress >= pro.Value.SubjectValue) Data.State = (int)EQUEST_STATE.EQUEST_STATE_REWARDSTANDBY;
            }

            switch ((EQUEST_STATE)Data.State)
            {
                case EQUEST_STATE.EQUEST_STATE_PROCESS:
                    AddQuest(Data);
                    RemoveWillRecvQuest(Data.QuestId);
                    break;
                case EQUEST_STATE.EQUEST_STATE_REWARDSTANDBY:
                    AddRewardStandby(Data.QuestId, DefQuest.Value.RewardNpcId);                    
                    AddQuest(Data);
                    break;
                case EQUEST_STATE.EQUEST_STATE_COMPLETE:
                    AddCompleteQuest(Data.QuestId, DefQuest.Value.RewardNpcId);                    
                    // UI updates are suppressed here because the windows are refreshed once after
                    // the loop.
                    WIllRecvQuest(DefQuest.Value.NextQuestId, false);
                    break;
            }            
        }
        m_TempQuestDataList.Clear();

        LeftWindowUpdate();

        NpcQuestState();        
    }
    
    /// <summary>
    /// Applies one quest update from the server. PROCESS and REWARDSTANDBY are first recomputed
    /// from progress, then the stored info is replaced and any pending auto-request mark is
    /// cleared. The branch that follows runs notices, list moves and NPC refreshes for the new
    /// state, and the hero menu is refreshed in every case.
    /// </summary>
    public void SynQuestInfo(PacketDef.SYN_QUESTINFO Data)
    {
        SYN_QUEST_INFO QInfo = Data.QuestInfo;

        SQuestDEF? DefQuest = IGlobal.DataMgr.GetQuestDef(QInfo.QuestId);
        SQuestProcess? pro = DefQuest.HasValue ? IGlobal.DataMgr.GetQuestProcess(DefQuest.Value.ProcessId) : null;

        if (!DefQuest.HasValue) return;
        if (!pro.HasValue) return;

        // Example: PROCESS with progress 3 of 3 becomes REWARDSTANDBY, and REWARDSTANDBY with
        // progress 2 of 3 goes back to PROCESS.
        if (QInfo.State == (int)EQUEST_STATE.EQUEST_STATE_PROCESS || QInfo.State == (int)EQUEST_STATE.EQUEST_STATE_REWARDSTANDBY)
        {
            if (QInfo.Progress >= pro.Value.SubjectValue)
                QInfo.State = (int)EQUEST_STATE.EQUEST_STATE_REWARDSTANDBY;
            else
                QInfo.State = (int)EQUEST_STATE.EQUEST_STATE_PROCESS;
        }
        UpdateQuest(QInfo);
        RemoveAnsAutoQUest(QInfo.QuestId);

        switch ((EQUEST_STATE)QInfo.State)
        {
            case EQUEST_STATE.EQUEST_STATE_PROCESS:
                // The progress notice is sent only for active quests; its text is the explanation
                // passed through GlobalUtill.CutString with 24 and "..", followed by
                // "[progress/target]", such as "[3/10]".
                if (IsActiveQuest(QInfo.QuestId))
                {
                    NpcQuestState();
                    SB.Clear();
                    SB.AppendFormat("{0} [{1}/{2}]", GlobalUtill.CutString(IGlobal.DataMgr.GetGameTextList(DefQuest.Value.QuestExplainId).Value.Text, 24, ".."), QInfo.Progress, IGlobal.DataMgr.GetQuestProcess(DefQuest.Value.ProcessId).Value.SubjectValue);
                    Global.NoticeMgr.AddNotic_Quest((int)EGameNotieType.GAMENOTICETYPE_QUEST1, QInfo.QuestId, SB.ToString());
                }
                break;
            case EQUEST_STATE.EQUEST_STATE_REWARDSTANDBY:
                
                // The marker goes away once the goal is met; the popup and NPC refresh run only on
                // the first transition, because IsRewardStandby is checked before
                // AddRewardStandby.
                DeleteQuestPos(QInfo.QuestId);
                RemoveWillRecvQuest(QInfo.QuestId);
                if (!IsRewardStandby(QInfo.QuestId))
                {
                    AddRewardStandby(QInfo.QuestId, DefQuest.Value.RewardNpcId);
                    NpcQuestState();
                    SB.Clear();
                    SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(607), IGlobal.DataMgr.GetGameText(DefQuest.Value.NameId));
                    Global.NoticeMgr.AddPopUpNotice(SB.ToString());
                    if (pro.Value.SubjectType == (int)EQUEST_SUBJECT_TYPE.TIME)
                    {
                        Global.HERO.SetAttachEffect(GlobalDefine.nEqipPosMax + 7);
                    }
                }

                break;
            // The lists are updated before NpcQuestState and AutoQuestReq run, so both already see
            // this quest as complete when they check prerequisites.
            case EQUEST_STATE.EQUEST_STATE_COMPLETE:
                RemoveRewardStandbyQuest(QInfo.QuestId);
                RemoveQuest(QInfo);
                AddCompleteQuest(QInfo.QuestId, DefQuest.Value.RewardNpcId);
                WIllRecvQuest(DefQuest.Value.NextQuestId);

                NpcQuestState();
                AutoQuestReq();

                CNpcWindow NpcWindow = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
                if (NpcWindow != null && NpcWindow.IsActive()) NpcWindow.ClearQuest();
                SB.Clear();
                SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(608), IGlobal.DataMgr.GetGameText(DefQuest.Value.NameId)); ;
                Global.NoticeMgr.AddPopUpNotice(SB.ToString());

                // GPGS 업적체크.
                switch (Global.GameMgr.m_StoreType)
                {
                  case EPAYMENT_STORE.EPAYMENT_STORE_GPG_GLOBAL:
                  case EPAYMENT_STORE.EPAYMENT_STORE_GPG_KOREA:
                    if (Application.isEditor == false) Global.GPG.SubmitScroe((int)GSPs.Grand_Theft);
                    break;
                }

                // 가이드 완료.
                if (Global.GameMgr.m_GuideData != null)
                {
                    CGuideWindow GWindow = Global.WindowMgr.GetDynamicWindow<CGuideWindow>(EWINDOW_ID.GuideWindow);
                    GWindow.UpdateState();
                    GWindow.CheckEndGuide(QInfo.QuestId);
                }
                IGlobal.SoundAction.PlaySFX(9017, false);
                break;
        }

        // Runs for every state, including states not handled by the switch.
        CHeroMenuWindow HeroMenu = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (HeroMenu != null && HeroMenu.IsActive())
        {
            HeroMenu.UpdateContentsLimit();
        }
    }

    /// <summary>
    /// Handles the answer to ReqAddQuest: it registers the quest, clears its pending and
    /// will-receive entries, refreshes NPC markers, shows a popup and updates the windows. It
    /// returns early if the definition or process data is missing.
    /// </summary>
    public void AnsAddQuest(PacketDef.ANS_ADDQUEST Data)
    {
        SYN_QUEST_INFO QInfo = Data.QuestInfo;

        SQuestDEF? DefQuest = IGlobal.DataMgr.GetQuestDef(QInfo.QuestId);
        if (!DefQuest.HasValue) return;
        SQuestProcess? DefPro = IGlobal.DataMgr.GetQuestProcess(DefQuest.Value.ProcessId);
        if (!DefPro.HasValue) return;

        AddQuest(QInfo);
        RemoveAnsAutoQUest(QInfo.QuestId);
        RemoveWillRecvQuest(QInfo.QuestId);
        NpcQuestState();
        SB.Clear();
        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(606), IGlobal.DataMgr.GetGameText(DefQuest.Value.NameId)); ;
        Global.NoticeMgr.AddPopUpNotice(SB.ToString());
        LeftWindowUpdate(QInfo, DefQuest, DefPro);
    }

    /// <summary>
    /// Offers a quest through its NPC. It must pass WillRecvQuestList and leave its type without
    /// another will-receive entry. A quest the hero can take now gets READY; one not yet eligible
    /// is still listed with state NONE, but only for MAIN and SUB types; other types are dropped.
    /// The computed state only feeds the tracker refresh, because AddWillRecvQuest stores just the
    /// Id and NPC.
    /// </summary>
    public void WIllRecvQuest(ushort QuestId, bool bUIUpdate = true)
    {
        if (!WillRecvQuestList(QuestId)) return;

        SQuestDEF? DefQuest = IGlobal.DataMgr.GetQuestDef(QuestId);
        if (!DefQuest.HasValue) return;

        if (!CanWillRecvQuestType(DefQuest.Value.Type)) return;

        SYN_QUEST_INFO QInfo = new SYN_QUEST_INFO();

        if ((Global.HERO.ObjectInfo.m_Lev >= DefQuest.Value.MinLev) &&
            (Global.HERO.ObjectInfo.m_Lev <= DefQuest.Value.MaxLev) &&
            IsCompleteQuest(DefQuest.Value.PrevQuestId))
        {
            QInfo.State = (int)EQUEST_STATE.EQUEST_STATE_READY;
        }
        else
        {
            if (DefQuest.Value.Type == (int)EQUEST_TYPE.EQUEST_TYPE_MAIN ||
                DefQuest.Value.Type == (int)EQUEST_TYPE.EQUEST_TYPE_SUB)
            {
                QInfo.State = (int)EQUEST_STATE.EQUEST_STATE_NONE;
            }
            else return;
        }      

        QInfo.Progress = 0;
        QInfo.QuestId = QuestId;
        CQuest CliQuest = new CQuest();

        CliQuest.m_QuestID = QuestId;
        CliQuest.m_QuestInfo = QInfo;

        // This repeats the DefQuest lookup for the same Id.
        SQuestDEF? Querst = IGlobal.DataMgr.GetQuestDef(DefQuest.Value.Id);
        SQuestProcess? Q_Process = IGlobal.DataMgr.GetQuestProcess(Querst.Value.ProcessId);

        if (!Querst.HasValue) return;
        if (!Q_Process.HasValue) return;

        CliQuest.m_QuestDef = Querst;
        CliQuest.m_QuestProcess = Q_Process;

        AddWillRecvQuest(DefQuest.Value.Id, DefQuest.Value.OrderNpcId);
        
        if (bUIUpdate)
            LeftWindowUpdate(CliQuest);
    }

    /// <summary>
    /// Returns false for quests already complete, waiting for reward, active or without a
    /// definition. It then follows NextQuestId from Id until it reaches 0, and returns false if any
    /// quest on that chain is already in the will-receive list or lacks a definition. Example: for
    /// the chain 100→101→0 with 101 already listed, offering 100 returns false.
    /// </summary>
    public bool WillRecvQuestList(ushort Id)
    {
        if (IsCompleteQuest(Id)) return false;
        if (IsRewardStandby(Id)) return false;
        if (IsActiveQuest(Id)) return false;

        SQuestDEF? WQ = IGlobal.DataMgr.GetQuestDef(Id);
        if (!WQ.HasValue) return false;
        
        ushort CQ = Id;
        bool bRecv = true;
        while (true)
        {
            if (CQ == 0)
            {
                bRecv = true;
                break;
            }

            if (IsWillRecvQuest(CQ) == false)
            {
                SQuestDEF? QDef = IGlobal.DataMgr.GetQuestDef(CQ);
                if (!QDef.HasValue)
                {
                    bRecv = false;
                    break;
                }
                CQ = QDef.Value.NextQuestId;
            }
            else
            {
                bRecv = false;
                break;
            }
        }

        return bRecv;
    }

    /// <summary>
    /// Returns false when a will-receive entry of the same quest type already exists; entries
    /// without a definition are skipped.
    /// </summary>
    public bool CanWillRecvQuestType(ushort Type)
    {
        if (null == m_WillRecvQuest) return true;

        for (int i = 0; i < m_WillRecvQuest.Count; ++i)
        {
            SCompleteQuest Q = m_WillRecvQuest[i];
            SQuestDEF? DefQuest = Q.QuestDef;
            if (DefQuest.HasValue)
            {
                SCompleteQuest DefQ = m_WillRecvQuest[i];
                if (DefQ.QuestDef.Value.Type == Type) return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A reward waiting at this NPC takes priority and returns REWARDRECV with that quest's Id.
    /// Otherwise the first will-receive quest ordered by this NPC decides the result: QUESTRECV if
    /// level and prerequisite are met, NONE if not, with QuestId set in both cases. When nothing
    /// matches, QuestId is left unchanged.
    /// </summary>
    public ENPCQUEST_STATE NpcQuestState(ushort NpcId, ref ushort QuestId)
    {
        ENPCQUEST_STATE NState = ENPCQUEST_STATE.NONE;

        for (int i = 0; i < m_Rewardstandby.Count; ++i)
        {
            if (m_Rewardstandby[i].RewardNPCId == NpcId)
            {
                NState = ENPCQUEST_STATE.ENPCQUEST_REWARDRECV;
                QuestId = m_Rewardstandby[i].QuestId;
                return NState;
            }
        }
        
        if (NState == ENPCQUEST_STATE.NONE)
        {
            for (int i = 0; i < m_WillRecvQuest.Count; ++i)
            {                
                SCompleteQuest CQ = m_WillRecvQuest[i];
                if (CQ.QuestDef.Value.OrderNpcId == NpcId)
                {
                    QuestId = m_WillRecvQuest[i].QuestId;
                    SQuestDEF? QuestDef1 = IGlobal.DataMgr.GetQuestDef(QuestId);

                    if ((Global.HERO.ObjectInfo.m_Lev >= QuestDef1.Value.MinLev) &&
                        (Global.HERO.ObjectInfo.m_Lev <= QuestDef1.Value.MaxLev) &&
                        IsCompleteQuest(QuestDef1.Value.PrevQuestId))
                    {
                        NState = ENPCQUEST_STATE.ENPCQUEST_QUESTRECV;
                    }
                    else
                    {
                        NState = ENPCQUEST_STATE.NONE;
                    }

                    return NState;
                }
            }
        }
                
        return NState;
    }

    /// <summary>
    /// Asks every object in the OBJECT_PC_NPC dictionary that is a CNpc to refresh its quest
    /// marker; other object types are skipped.
    /// </summary>
    public void NpcQuestState()
    {
        Dictionary<uint, CBaseObject> NpcDic = Global.ObjectMgr.GetObjectDic(EOBJECT_TYPE.OBJECT_PC_NPC);
        if (null == NpcDic) return;

        Dictionary<uint, CBaseObject>.Enumerator Npc = NpcDic.GetEnumerator();
        while (Npc.MoveNext())
        {
            CNpc CNpcUnit = Npc.Current.Value as CNpc;           
            if (null != CNpcUnit)
            {
                CNpcUnit.SetQuestObject();
            }
        }
    }

    /// <summary>
    /// Counts the definitions from GetQuestDefNPC(Id) that the hero could accept now. A quest
    /// counts when race matches or is 0, RepeatType is not 1, it is not waiting, complete or
    /// active, its prerequisite is done and the level is within range. The backward loop does not
    /// affect the count.
    /// </summary>
    public int JudgmentQuestFunc(ushort Id)
    {        
        List<SQuestDEF> FQuestList = IGlobal.DataMgr.GetQuestDefNPC(Id);
        int All = 0;
        if (FQuestList != null)
        {
            for (int i = FQuestList.Count - 1; i >= 0; --i)
            {
                // The race test skips only when the races differ and the definition's race is
                // nonzero.
                if (Global.HERO.ObjectInfo.m_Race != (int)FQuestList[i].Race)
                    if (FQuestList[i].Race != 0) continue;

                if (FQuestList[i].RepeatType == 1) continue;
                if (IsRewardStandby(FQuestList[i].Id)) continue;
                if (IsCompleteQuest(FQuestList[i].Id)) continue;
                if (IsActiveQuest(FQuestList[i].Id)) continue;

                if (FQuestList[i].PrevQuestId != 0)
                {
                    if (!IsCompleteQuest(FQuestList[i].PrevQuestId)) continue;
                }

                if ((Global.HERO.ObjectInfo.m_Lev < FQuestList[i].MinLev) ||
                    (Global.HERO.ObjectInfo.m_Lev > FQuestList[i].MaxLev)) continue;
                ++All;
            }
        }
        return All;
    }
}
