/*
 * Shows the player's quests in a reusable grid and, when one is picked, its description, progress
 * and reward icons. Tab buttons set m_QuestTabState and call UpdateQuest; only the normal tab
 * fills the grid, listing the quest manager's quests followed by the entries of GetWillRecvList,
 * which are shown with zero progress. BtnClick highlights the chosen sprite, fills the two labels
 * and passes the definition to SetQuestReward, which fills at most one icon per position in
 * m_QuestRewardPos. OnRwdClick uses each icon's Data, its slot index, to find the reward and show
 * a tooltip. Clear resets the labels, the selection and the grid, and runs on every activation
 * change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CQuestWindow : CWindow
{
    /// <summary>
    /// Selected tab: 0 for none, 1 for normal, 2 for mission and 3 for achievement; UpdateQuest
    /// treats 0 as 1.
    /// </summary>
    private byte m_QuestTabState;

    public UIReuseGrid m_Grid;

    public UILabel m_QuestExplain;

    public UILabel m_QuestSubject;

    public GameObject m_QuestReward;

    public UISprite[] m_QuestRewardPos;

    /// <summary>
    /// One icon per reward position, created in InitWindow; each icon's Data holds its slot index,
    /// which OnRwdClick uses to index m_RwdList.
    /// </summary>
    private CIcon2D[] m_QuestRewards;

    private UISprite m_SelectData;

    private List<SQuestReward> m_RwdList;

    /// <summary>
    /// Stays null until SetQuestReward receives a definition.
    /// </summary>
    private SQuestDEF? m_SelectQuestData;

    public CQuestWindow()
    {
    }

    protected override void InitWindow()
    {
        // Icons are created under each position sprite with OnRwdClick as the click handler, and
        // they show a count label that formats 1234 as x1,234.
        this.m_QuestRewards = new CIcon2D[(int)this.m_QuestRewardPos.Length];
        for (int i = 0; i < (int)this.m_QuestRewardPos.Length; i++)
        {
            this.m_QuestRewards[i] = Global.WindowMgr.CreateIcon2D(this.m_QuestRewardPos[i].gameObject, this, "OnRwdClick").GetComponent<CIcon2D>();
            this.m_QuestRewards[i].Data = i;
            this.m_QuestRewards[i].Createlabel(CBaseIcon.ELABEL.BottomRight, 16);
            this.m_QuestRewards[i].SetLabelPos(CBaseIcon.ELABEL.BottomRight, new Vector3(40f, -95f, 0f), UIWidget.Pivot.Center);
            this.m_QuestRewards[i].SetCountStringFormat("x{0:n0}");
        }
        this.m_QuestTabState = 0;
        this.m_Grid.InitData(null);
        this.Clear();
    }

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        // Clear also resets the tab to 0, so each activation starts on the normal tab through
        // UpdateQuest.
        this.Clear();
        if (bActive)
        {
            this.UpdateQuest();
        }
        else
        {
            this.m_QuestTabState = 0;
        }
    }

    public void OnBtnNormal()
    {
        this.m_QuestTabState = 1;
        this.UpdateQuest();
    }

    public void OnBtnMission()
    {
        this.m_QuestTabState = 2;
        this.UpdateQuest();
    }

    public void OnBtnAchivement()
    {
        this.m_QuestTabState = 3;
        this.UpdateQuest();
    }

    public void Clear()
    {
        this.m_QuestTabState = 0;
        this.m_QuestReward.SetActive(false);
        this.m_QuestExplain.text = string.Empty;
        this.m_QuestSubject.text = string.Empty;
        this.m_RwdList = null;
        this.m_SelectQuestData = null;
        this.m_SelectData = null;
        this.m_Grid.ClearItem(true);
    }

    /// <summary>
    /// Rebuilds the grid from two sources in order: the quest manager's nested quest lists, then
    /// its GetWillRecvList entries. Items are added without a refresh, and the grid is updated once
    /// at the end.
    /// </summary>
    private void SetNormalQuest()
    {
        this.m_QuestTabState = 1;
        // Old items are removed only when the grid holds some.
        if (this.m_Grid.MaxCellData != 0)
        {
            this.m_Grid.ClearItem(false);
        }
        List<List<CQuest>> questList = Global.QuestMgr.GetQuestList();
        for (int i = 0; i < questList.Count; i++)
        {
            for (int j = 0; j < questList[i].Count; j++)
            {
                CQuestData questData = new CQuestData();
                questData.m_QuestIdx = questList[i][j].m_QuestID;
                string typeText = string.Empty;
                string explainText = string.Empty;
                // A quest without a definition ends the whole rebuild here, skipping the remaining
                // quests, the second list and UpdateAllCellData.
                if (!questList[i][j].m_QuestDef.HasValue)
                {
                    return;
                }
                EQUEST_TYPE type = (EQUEST_TYPE)questList[i][j].m_QuestDef.Value.Type;
                // The type prefix is interface text chosen by quest type; any other type leaves
                // the prefix empty.
                switch (type)
                {
                    case EQUEST_TYPE.QUEST_TYPE_MAIN:
                        {
                            typeText = IGlobal.DataMgr.GetInterFaceText(809);
                            break;
                        }
                    case EQUEST_TYPE.QUEST_TYPE_SUB:
                        {
                            typeText = IGlobal.DataMgr.GetInterFaceText(810);
                            break;
                        }
                    case EQUEST_TYPE.QUEST_TYPE_DAILY:
                        {
                            typeText = IGlobal.DataMgr.GetInterFaceText(811);
                            break;
                        }
                    case EQUEST_TYPE.QUEST_TYPE_WEEK:
                        {
                            typeText = IGlobal.DataMgr.GetInterFaceText(812);
                            break;
                        }
                    case EQUEST_TYPE.QUEST_TYPE_REPEAT:
                        {
                            typeText = IGlobal.DataMgr.GetInterFaceText(813);
                            break;
                        }
                }
                string nameText = IGlobal.DataMgr.GetGameTextList(questList[i][j].m_QuestDef.Value.NameId).Value.Text;
                // Builds the text "explain (progress/target)"; progress 3 with a SubjectValue of
                // 10 gives "explain (3/10)".
                string[] explainParts = new string[] { IGlobal.DataMgr.GetGameTextList(questList[i][j].m_QuestDef.Value.QuestExplainId).Value.Text, " (", null, null, null, null };
                // m_QuestInfo, the text lookups and the process lookup are all read with .Value,
                // so each must be present or the call throws.
                PacketDataDef.SYN_QUEST_INFO questInfo = questList[i][j].m_QuestInfo.Value;
                explainParts[2] = questInfo.Progress.ToString();
                explainParts[3] = "/";
                CDataManager dataMgr = IGlobal.DataMgr;
                SQuestDEF questDef = questList[i][j].m_QuestDef.Value;
                SQuestProcess? questProcess = dataMgr.GetQuestProcess(questDef.ProcessId);
                SQuestProcess process = questProcess.Value;
                explainParts[4] = process.SubjectValue.ToString();
                explainParts[5] = ")";
                explainText = string.Concat(explainParts);
                questData.m_QuestName = string.Concat(typeText, nameText);
                questData.m_QuestExplain = explainText;
                questData.m_State = (EQUEST_STATE)questList[i][j].m_QuestInfo.Value.State;
                this.m_Grid.AddItem(questData, false);
            }
        }
        // These entries are appended after all of the quest manager's quests.
        List<SCompleteQuest> willRecvList = Global.QuestMgr.GetWillRecvList();
        for (int k = 0; k < willRecvList.Count; k++)
        {
            SCompleteQuest completeQuest = willRecvList[k];
            SQuestDEF? completeQuestDef = completeQuest.QuestDef;
            // Unlike in the first loop, an entry without a definition is skipped here rather than
            // ending the rebuild.
            if (!completeQuestDef.HasValue)
            {
                continue;
            }
            CQuestData recvData = new CQuestData();
            recvData.m_QuestIdx = willRecvList[k].QuestId;
            string recvTypeText = string.Empty;
            string recvExplainText = string.Empty;
            SCompleteQuest typeQuest = willRecvList[k];
            EQUEST_TYPE recvType = (EQUEST_TYPE)typeQuest.QuestDef.Value.Type;
            switch (recvType)
            {
                case EQUEST_TYPE.QUEST_TYPE_MAIN:
                    {
                        recvTypeText = IGlobal.DataMgr.GetInterFaceText(809);
                        break;
                    }
                case EQUEST_TYPE.QUEST_TYPE_SUB:
                    {
                        recvTypeText = IGlobal.DataMgr.GetInterFaceText(810);
                        break;
                    }
                case EQUEST_TYPE.QUEST_TYPE_DAILY:
                    {
                        recvTypeText = IGlobal.DataMgr.GetInterFaceText(811);
                        break;
                    }
                case EQUEST_TYPE.QUEST_TYPE_WEEK:
                    {
                        recvTypeText = IGlobal.DataMgr.GetInterFaceText(812);
                        break;
                    }
                case EQUEST_TYPE.QUEST_TYPE_REPEAT:
                    {
                        recvTypeText = IGlobal.DataMgr.GetInterFaceText(813);
                        break;
                    }
            }
            object[] nameArgs = new object[] { recvTypeText, null, null };
            string recvNameText = IGlobal.DataMgr.GetGameTextList(willRecvList[k].QuestDef.Value.NameId).Value.Text;
            CDataManager nameDataMgr = IGlobal.DataMgr;
            nameArgs[1] = recvNameText;
            nameArgs[2] = nameDataMgr.GetInterFaceText(817);
            // The name joins the type prefix, the quest name and a fixed interface-text suffix
            // with no separators.
            recvData.m_QuestName = string.Format("{0}{1}{2}", nameArgs);
            string recvQuestExplain = IGlobal.DataMgr.GetGameTextList(completeQuest.QuestDef.Value.QuestExplainId).Value.Text;
            string progressPrefix = " ( 0/";
            CDataManager processDataMgr = IGlobal.DataMgr;
            SCompleteQuest processQuest = willRecvList[k];
            SQuestDEF processQuestDef = processQuest.QuestDef.Value;
            SQuestProcess? recvQuestProcess = processDataMgr.GetQuestProcess(processQuestDef.ProcessId);
            SQuestProcess recvProcess = recvQuestProcess.Value;
            // Progress here is always shown as 0; a SubjectValue of 10 gives " ( 0/10)".
            recvExplainText = string.Concat(recvQuestExplain, progressPrefix, recvProcess.SubjectValue.ToString(), ")");
            recvData.m_QuestExplain = recvExplainText;
            // These entries are always listed with the inactive state.
            recvData.m_State = EQUEST_STATE.QUEST_STATE_INACTIVE;
            this.m_Grid.AddItem(recvData, false);
        }
        this.m_Grid.UpdateAllCellData();
    }

    private void SetMissionQuest()
    {
    }

    private void SetAchivementQuest()
    {
    }

    /// <summary>
    /// Sets an unset tab to the normal tab; values outside 1 to 3 do nothing.
    /// </summary>
    public void UpdateQuest()
    {
        if (this.m_QuestTabState == 0)
        {
            this.m_QuestTabState = 1;
        }
        switch (this.m_QuestTabState)
        {
            case 1:
                {
                    this.SetNormalQuest();
                    return;
                }
            case 2:
                {
                    this.SetMissionQuest();
                    return;
                }
            case 3:
                {
                    this.SetAchivementQuest();
                    return;
                }
            default:
                {
                    return;
                }
        }
    }

    /// <summary>
    /// Only one highlight sprite is visible at a time: the previous one is hidden before the new
    /// one is shown. The highlight changes even when the quest id has no definition, in which case
    /// the labels and rewards keep their previous content.
    /// </summary>
    public void BtnClick(UISprite SpriteData, ushort QuestIdx)
    {
        if (this.m_SelectData != null)
        {
            this.m_SelectData.gameObject.SetActive(false);
            this.m_SelectData = null;
        }
        this.m_SelectData = SpriteData;
        this.m_SelectData.gameObject.SetActive(true);
        SQuestDEF? questDef = IGlobal.DataMgr.GetQuestDef(QuestIdx);
        if (!questDef.HasValue)
        {
            return;
        }
        this.m_QuestReward.SetActive(true);
        CQuest quest = Global.QuestMgr.GetQuest(QuestIdx);
        this.m_QuestExplain.text = string.Empty;
        this.m_QuestSubject.text = string.Empty;
        // A quest known to the quest manager shows its live progress; any other shows the target
        // text, a colour-tagged line with the quest's MinLev between two interface texts, and zero
        // progress.
        if (quest != null)
        {
            this.m_QuestExplain.text = string.Format("{0}", IGlobal.DataMgr.GetGameTextList(questDef.Value.QuestTargetId).Value.Text);
            // Gives "explain(progress/target)", such as "explain(3/10)".
            this.m_QuestSubject.text = string.Format("{0}({1}/{2})", new object[] { IGlobal.DataMgr.GetGameTextList(quest.m_QuestDef.Value.QuestExplainId).Value.Text, quest.m_QuestInfo.Value.Progress, IGlobal.DataMgr.GetQuestProcess(quest.m_QuestDef.Value.ProcessId).Value.SubjectValue });
        }
        else
        {
            this.m_QuestExplain.text = string.Format("{0}\n[CC3D3D]{1} : {2}{3}", new object[] { IGlobal.DataMgr.GetGameTextList(questDef.Value.QuestTargetId).Value.Text, IGlobal.DataMgr.GetInterFaceText(604), questDef.Value.MinLev, IGlobal.DataMgr.GetInterFaceText(14) });
            this.m_QuestSubject.text = string.Format("{0}(0/{1})", IGlobal.DataMgr.GetGameTextList(questDef.Value.QuestExplainId).Value.Text, IGlobal.DataMgr.GetQuestProcess(questDef.Value.ProcessId).Value.SubjectValue);
        }
        this.SetQuestReward(questDef);
    }

    /// <summary>
    /// Stores the selection and fills the reward slots from the reward list for the definition's
    /// PostRewardId and the hero's class, so Global.HERO must be set.
    /// </summary>
    private void SetQuestReward(SQuestDEF? QuestDef)
    {
        this.m_SelectQuestData = QuestDef;
        SQuestDEF? selectQuestData = this.m_SelectQuestData;
        if (!selectQuestData.HasValue)
        {
            return;
        }
        this.m_QuestReward.SetActive(true);
        this.m_RwdList = IGlobal.DataMgr.GetQuestRewardList(this.m_SelectQuestData.Value.PostRewardId, Global.HERO.ObjectInfo.m_Class);
        // Every slot is reset to a count of 0 and hidden before the list is applied, so slots
        // beyond the reward count stay hidden.
        for (int i = 0; i < (int)this.m_QuestRewards.Length; i++)
        {
            this.m_QuestRewards[i].SetCount(0);
        }
        for (int j = 0; j < (int)this.m_QuestRewards.Length; j++)
        {
            this.m_QuestRewards[j].gameObject.SetActive(false);
            this.m_QuestRewardPos[j].gameObject.SetActive(false);
        }
        for (int k = 0; k < this.m_RwdList.Count; k++)
        {
            // Rewards beyond the number of slots are not shown; 5 rewards with 4 slots show only
            // the first 4.
            if (k >= (int)this.m_QuestRewards.Length)
            {
                break;
            }
            this.m_QuestRewards[k].gameObject.SetActive(true);
            this.m_QuestRewardPos[k].gameObject.SetActive(true);
            // Each branch sets the slot's sprite and count from the reward's ObjectId and Value.
            EQUEST_REWARDTYPE type = (EQUEST_REWARDTYPE)this.m_RwdList[k].Type;
            switch (type)
            {
                case EQUEST_REWARDTYPE.QUESTREWARD_POINT_EXP:
                    {
                        this.m_QuestRewards[k].SetBackSprite(EICON_SPRITE_ID.ICON_SPRITE_ID_INCREXP);
                        CIcon2D icon = this.m_QuestRewards[k];
                        SQuestReward reward = this.m_RwdList[k];
                        icon.SetCount(reward.Value);
                        break;
                    }
                case EQUEST_REWARDTYPE.QUESTREWARD_POINT:
                    {
                        this.m_QuestRewards[k].SetPointSprite((EPOINT_TYPE)this.m_RwdList[k].ObjectId);
                        CIcon2D icon = this.m_QuestRewards[k];
                        SQuestReward reward = this.m_RwdList[k];
                        icon.SetCount(reward.Value);
                        break;
                    }
                case EQUEST_REWARDTYPE.QUESTREWARD_ITEM:
                    {
                        SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(this.m_RwdList[k].ObjectId);
                        // An unknown item id leaves the slot shown with its count reset to 0.
                        if (itemDef.HasValue)
                        {
                            CIcon2D icon = this.m_QuestRewards[k];
                            SQuestReward reward = this.m_RwdList[k];
                            icon.SetItem(itemDef, reward.Value, true);
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }
                // These reward kinds get no icon here, so their slots are hidden again.
                case EQUEST_REWARDTYPE.QUESTREWARD_SUMMON:
                case EQUEST_REWARDTYPE.QUESTREWARD_HUNTING:
                case EQUEST_REWARDTYPE.QUESTREWARD_FREELIFT:
                case EQUEST_REWARDTYPE.QUESTREWARD_MONSTERBOOK:
                case EQUEST_REWARDTYPE.QUESTREWARD_SKILL:
                    {
                        this.m_QuestRewards[k].gameObject.SetActive(false);
                        this.m_QuestRewardPos[k].gameObject.SetActive(false);
                        break;
                    }
                case EQUEST_REWARDTYPE.QUESTREWARD_BOOTY:
                    {
                        SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(this.m_RwdList[k].ObjectId);
                        if (bootyDef.HasValue)
                        {
                            CIcon2D icon = this.m_QuestRewards[k];
                            SQuestReward reward = this.m_RwdList[k];
                            icon.SetBooty(bootyDef, reward.Value);
                        }
                        break;
                    }
                // Unlisted types are hidden and logged.
                default:
                    {
                        this.m_QuestRewards[k].gameObject.SetActive(false);
                        this.m_QuestRewardPos[k].gameObject.SetActive(false);
                        Debug.Log(string.Format("[ Type : {0} ] : That does not support Type.", this.m_RwdList[k].Type));
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Looks up the reward by the icon's slot index and shows a tooltip chosen by its raw Type
    /// code; codes without a branch do nothing. m_RwdList must already have been filled by
    /// SetQuestReward.
    /// </summary>
    public void OnRwdClick(CBaseIcon RwdSprite)
    {
        if (this.m_RwdList[(int)RwdSprite.Data].Type == 3)
        {
            SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef(this.m_RwdList[(int)RwdSprite.Data].ObjectId);
            if (!itemDef.HasValue)
            {
                return;
            }
            Global.ItemMgr.ShowSimpleToolTip(itemDef, false, 0f);
        }
        if (this.m_RwdList[(int)RwdSprite.Data].Type == 9)
        {
            var bootyId = this.m_RwdList[(int)RwdSprite.Data].ObjectId;
            SBootyDEF? bootyDef = IGlobal.DataMgr.GetBootyDef(bootyId);
            if (!bootyDef.HasValue)
            {
                return;
            }
            Global.BootyMgr.ShowToolTip(bootyDef);
        }
        if (this.m_RwdList[(int)RwdSprite.Data].Type == 2)
        {
            // Point and experience tooltips take the reward value widened to long.
            CCurrencyManager.ShowToolTip((EPOINT_TYPE)this.m_RwdList[(int)RwdSprite.Data].ObjectId, (long)this.m_RwdList[(int)RwdSprite.Data].Value);
        }
        if (this.m_RwdList[(int)RwdSprite.Data].Type == 1)
        {
            CCurrencyManager.ShowToolTipExp((long)this.m_RwdList[(int)RwdSprite.Data].Value);
        }
    }
}
