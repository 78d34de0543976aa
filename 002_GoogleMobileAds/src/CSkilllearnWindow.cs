/*
 * Shows the hero's learnable skills as passive and active icons, shows costs and step details for
 * the selected skill, sends learn, level-up and reset requests, and runs a built-in mode that
 * assigns active skills to quick slots. LoadSkillLearnList rebuilds m_LearnSkillUI, the map from
 * skill id to its icon. CheckSlotEquip, CheckSkillLevelUp, SetSkillLearnExplain and the built-in
 * lock pass all read that map, so it must be loaded before they run. Selection lives in
 * m_CurrentDef, and the step a learn request targets lives in m_NextDef. m_bBuiltIn switches
 * between the detail panel and the slot panel. EnableGuide hooks tutorial steps onto specific
 * icons and buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSkilllearnWindow : CWindow
{
    /// <summary>
    /// Ties one learnable skill's list entry to the icon it was placed in, so later passes can
    /// update that icon by skill id.
    /// </summary>
    private struct SLearnSkillUI
    {
        public ushort m_SkillId;
        public SSkillLearnList m_SkillLearnList;
        public CSkillIcon m_Icon;
    }

    public CButtonControl m_LvUpButton;
    public CButtonControl m_SkillResetButton;
    public CButtonControl m_BuiltInButton;

    public UISprite m_SkillIcon;
    public UILabel m_SkillName;
    public UILabel m_NeedMp;
    public UILabel m_CoolTime;
    public UILabel m_Explain;
    public UILabel m_SkillExplain;
    public UILabel m_NextExplain;
    public UILabel m_NextSkillExplain;
    public UILabel m_NotLearnLabel;
    public UILabel m_GoldPoint;
    public UILabel m_SkillPoint;

    public GameObject m_SKillExplainBottom;

    public GameObject m_SkillBuiltIn;
    public GameObject m_SkillBuiInOKButton;

    public GameObject m_PassiveLock;

    /// <summary>
    /// Quick-slot icons for built-in mode. UpdateSkillSlot reads indexes 0 to 4, so this array
    /// needs at least five entries. The active and passive arrays set how many skills of each kind
    /// can be shown.
    /// </summary>
    public CSkillIcon[] m_BuiltInIcon;
    public CSkillIcon[] m_ActiveIcon;
    public CSkillIcon[] m_PassiveIcon;

    public GameObject m_BuiltInNotice;

    /// <summary>
    /// True while the slot-assignment panel is open. BuiltIn flips it, and closing the window
    /// resets it to false.
    /// </summary>
    private bool m_bBuiltIn = false;

    /// <summary>
    /// Set true by SetSkillLearnExplain and back to false when the selected skill is not yet
    /// learned. Reset is allowed only while this is true. LevelUp uses it to choose whose learn
    /// cost to quote.
    /// </summary>
    private bool m_bLearn = false;

    private List<SSkillLearnList> m_HeroLearnList;
    /// <summary>
    /// The skill selected in the list. m_NextDef holds the step a learn request would move to, and
    /// it is written at the end of SetSkillLearnExplain.
    /// </summary>
    private SSkillDEF? m_CurrentDef = null;
    private SSkillDEF? m_NextDef = null;

    /// <summary>
    /// Rebuilt on every LoadSkillLearnList. Dictionary.Add throws if the learn list contains the
    /// same skill id twice.
    /// </summary>
    private Dictionary<UInt16, SLearnSkillUI> m_LearnSkillUI = new Dictionary<ushort, SLearnSkillUI>();

    /// <summary>
    /// Initialises every icon in all three arrays before Clear resets the panels, so icon state is
    /// ready before the first OnActive.
    /// </summary>
    protected override void InitWindow()
    {
        for (int i = 0; i < m_PassiveIcon.Length; i++)
        {
            m_PassiveIcon[i].Init();
        }

        for (int i = 0; i < m_ActiveIcon.Length; i++)
        {
            m_ActiveIcon[i].Init();
        }

        for (int i = 0; i < m_BuiltInIcon.Length; i++)
        {
            m_BuiltInIcon[i].Init();
        }

        Clear();
    }

    /// <summary>
    /// Resets the bottom labels and m_bLearn, shows the detail panel and hides the slot panel. It
    /// does not touch m_CurrentDef, m_NextDef or the icons.
    /// </summary>
    private void Clear()
    {
        m_LvUpButton.gameObject.SetActive(true);

        m_Explain.text = string.Empty;
        m_SkillExplain.text = string.Empty;
        m_NextSkillExplain.text = string.Empty;
        m_GoldPoint.text = "0";
        m_SkillPoint.text = "0";

        m_bLearn = false;

        m_SKillExplainBottom.SetActive(true);

        m_SkillBuiltIn.SetActive(false);

        // The held list is null until the first LoadSkillLearnList call fills it through the out
        // parameter.
        if (m_HeroLearnList != null)
        {
            m_HeroLearnList.Clear();
        }

        m_BuiltInNotice.SetActive(false);
    }

    /// <summary>
    /// Clear runs on both opening and closing. When opening, both defs are nulled first so that
    /// LoadSkillLearnList can pick the first active skill as the default selection. The detail
    /// panel, equip marks and level-up marks then follow that load.
    /// </summary>
    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
        Clear();

        if (bActive)
        {
            m_CurrentDef = null;
            m_NextDef = null;

            ResetHighlightIcon();
            ResetBuiltInSkillIcon();
            LoadSkillLearnList();

            if (m_CurrentDef != null)
            {
                SetSkillLearnExplain(m_CurrentDef);
            }

            CheckSlotEquip();

            CheckSkillLevelUp();
        }
        else
        {
            // Closing leaves built-in mode, so the next opening starts on the detail panel.
            m_bBuiltIn = false;

            Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.SKILL, ENoticeAlarmSubType.SKILL_LEARNABLE_GROUND, true);
        }
    }

    /// <summary>
    /// Removes the selection highlight from every list icon. Quick-slot icons are left unchanged.
    /// </summary>
    private void ResetHighlightIcon()
    {
        for (int i = 0; i < m_PassiveIcon.Length; i++)
        {
            m_PassiveIcon[i].SetHighlight(false);
        }

        for (int i = 0; i < m_ActiveIcon.Length; i++)
        {
            m_ActiveIcon[i].SetHighlight(false);
        }
    }

    /// <summary>
    /// Walks the hero's learn list in order and hands out icons in sequence: passive skills go to
    /// m_PassiveIcon and all other types to m_ActiveIcon. Once an array is full, further skills of
    /// that kind are skipped and never enter the map. For example, with three passive icons and
    /// five passive skills, only the first three appear. A second pass gives each mapped icon its
    /// def, sprite and step count.
    /// </summary>
    public void LoadSkillLearnList()
    {
        m_LearnSkillUI.Clear();

        Global.SkillMgr.GetSkillLearnList(out m_HeroLearnList);

        int nAcitveCount = 0;
        int nPassiveCount = 0;

        // With an empty list the map stays empty and no default selection is made.
        if (m_HeroLearnList.Count > 0)
        {
            for (int i = 0; i < m_HeroLearnList.Count; i++)
            {
                SSkillLearnList kLearnList = m_HeroLearnList[i];
                if (kLearnList.m_SkillDef.Value.Type == (Byte)SKILL_TYPE.PASSIVE)
                {
                    if (nPassiveCount >= m_PassiveIcon.Length)
                    {
                        continue;
                    }

                    SLearnSkillUI kLearnSkill = new SLearnSkillUI();
                    kLearnSkill.m_SkillId = m_HeroLearnList[i].m_SkillDef.Value.Id;
                    kLearnSkill.m_SkillLearnList = m_HeroLearnList[i];
                    kLearnSkill.m_Icon = m_PassiveIcon[nPassiveCount];

                    m_LearnSkillUI.Add(kLearnSkill.m_SkillId, kLearnSkill);

                    ++nPassiveCount;
                }
                else
                {
                    if (nAcitveCount >= m_ActiveIcon.Length)
                    {
                        continue;
                    }

                    SLearnSkillUI kLearnSkill = new SLearnSkillUI();
                    kLearnSkill.m_SkillId = m_HeroLearnList[i].m_SkillDef.Value.Id;
                    kLearnSkill.m_SkillLearnList = m_HeroLearnList[i];
                    kLearnSkill.m_Icon = m_ActiveIcon[nAcitveCount];

                    m_LearnSkillUI.Add(kLearnSkill.m_SkillId, kLearnSkill);

                    // Only an active skill can become the default selection. The first one placed
                    // is highlighted, and only if nothing was selected before the call.
                    if (m_CurrentDef == null)
                    {
                        m_CurrentDef = m_HeroLearnList[i].m_SkillDef;
                        kLearnSkill.m_Icon.SetHighlight(true);
                    }

                    ++nAcitveCount;
                }

            }
        }

        foreach (KeyValuePair<ushort, SLearnSkillUI> iter in m_LearnSkillUI)
        {            
            iter.Value.m_Icon.m_SkillDef = iter.Value.m_SkillLearnList.m_SkillDef;

            iter.Value.m_Icon.SetBackSprite(iter.Value.m_SkillLearnList.m_SkillDef.Value.IconId);

            // The count shows current step over the group's maximum. For example, a skill learned
            // at step 2 of a five-step group shows "2/5", and an unlearned one shows "0/5".
            ushort maxGroupStep = Global.SkillMgr.GetMaxGroupStep(iter.Value.m_SkillLearnList.m_SkillDef.Value.GroupId);

            if (iter.Value.m_SkillLearnList.m_LearnState == ESKILLLEARN_STATE.NOT_LEARN)
            {
                iter.Value.m_Icon.SetCountText(string.Format("{0}/{1}", 0, maxGroupStep));
               
            }
            else
            {
                iter.Value.m_Icon.SetCountText(string.Format("{0}/{1}", iter.Value.m_SkillLearnList.m_SkilllGroupStep, maxGroupStep));
            }
        }  
    }

    /// <summary>
    /// Marks each active skill that SlotMgr reports as slotted. Passive skills are always shown as
    /// not equipped.
    /// </summary>
    private void CheckSlotEquip()
    {
        foreach (KeyValuePair<ushort, SLearnSkillUI> iter in m_LearnSkillUI)
        {
            SLearnSkillUI kLearnSkill = iter.Value;

            if(kLearnSkill.m_SkillLearnList.m_SkillDef.Value.Type != (Byte)SKILL_TYPE.PASSIVE)
            {
                if (Global.SlotMgr.IsAddSkillSlot(kLearnSkill.m_SkillId))
                {
                    kLearnSkill.m_Icon.SetEquip(true);
                }
                else
                {
                    kLearnSkill.m_Icon.SetEquip(false);
                }
            }
            else
            {
                kLearnSkill.m_Icon.SetEquip(false);
            }
        }           
    }

    /// <summary>
    /// Sets the level-up mark on each mapped icon. For a learned skill it compares the hero's level
    /// with the requirement of the next group step. For example, if the next step needs level 30
    /// and the hero is 28, no mark is shown. For an unlearned skill it uses the skill's own
    /// requirement, and if that is out of reach it also locks the icon. Any other state gets no
    /// mark.
    /// </summary>
    private void CheckSkillLevelUp()
    {
        foreach (KeyValuePair<ushort, SLearnSkillUI> iter in m_LearnSkillUI)
        {
            SLearnSkillUI kLearnSkill = iter.Value;

            // Clears any lock left by an earlier pass or by built-in mode, so only the
            // unreachable-unlearned case below re-locks.
            kLearnSkill.m_Icon.SetLock(false, false);

            if(kLearnSkill.m_SkillLearnList.m_LearnState == ESKILLLEARN_STATE.LEARN)
            {
                var kNextSkillLearnData = Global.SkillMgr.GetNextGroupStepData(kLearnSkill.m_SkillLearnList.m_SkillDef.Value.GroupId, kLearnSkill.m_SkillLearnList.m_SkillDef.Value.GroupStep);
                if (kNextSkillLearnData.Value.m_SkillLean.Value.Lev <= Global.HERO.ObjectInfo.m_Lev)
                {
                    kLearnSkill.m_Icon.SetLevelUp(true);
                }
                else
                {
                    kLearnSkill.m_Icon.SetLevelUp(false);
                }
            }
            else if(kLearnSkill.m_SkillLearnList.m_LearnState == ESKILLLEARN_STATE.NOT_LEARN)
            {
                var kSkillLearnData = kLearnSkill.m_SkillLearnList;
                if (kSkillLearnData.m_SkillLean.Value.Lev <= Global.HERO.ObjectInfo.m_Lev)
                {
                    kLearnSkill.m_Icon.SetLevelUp(true);
                }
                else
                {
                    kLearnSkill.m_Icon.SetLevelUp(false);
                    kLearnSkill.m_Icon.SetLock(true, true);
                }
            }
            else
            {
                kLearnSkill.m_Icon.SetLevelUp(false);
                continue;
            }
        }
    }
       
    /// <summary>
    /// Rebuilds the list, marks and quick slots, then blanks the detail panel. It ends with no
    /// selected skill, so Reset and Level-up do nothing until another icon is clicked.
    /// </summary>
    public void ResetSkillLean()
    {
        ResetBuiltInSkillIcon();
        ResetHighlightIcon();
        LoadSkillLearnList();
        CheckSkillLevelUp();
        UpdateSkillSlot();
        ClearSkillLearnExplain();
        m_SkillResetButton.SetEnabled(false);

        m_CurrentDef = null;
        m_NextDef = null;
    }

    /// <summary>
    /// Fills the detail panel for Def from its entry in m_LearnSkillUI. A skill with no icon
    /// returns early, which leaves m_NextDef unchanged but m_bLearn already true. The MP and
    /// cooldown lines are left blank when their values are zero.
    /// </summary>
    private void SetSkillLearnExplain(SSkillDEF? Def)
    {
        m_bLearn = true;

        if (!m_LearnSkillUI.ContainsKey(Def.Value.Id))
        {
            return;
        }

        SSkillLearnList? kLearnList = m_LearnSkillUI[Def.Value.Id].m_SkillLearnList;

        if (kLearnList == null)
        {
            return;
        }

        SSkillLearnList? kNextLearnList = null;

        IGlobal.DataMgr.SetAtlasSprite(kLearnList.Value.m_SkillDef.Value.IconId, m_SkillIcon);

        m_SkillName.text = string.Format("{0} Lv.{1}", IGlobal.DataMgr.GetNameText(kLearnList.Value.m_SkillDef.Value.NameId), kLearnList.Value.m_SkilllGroupStep);

        if (kLearnList.Value.m_SkillDef.Value.Mp != 0)
        {
            m_NeedMp.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1010), kLearnList.Value.m_SkillDef.Value.Mp);
        }
        else
        {
            m_NeedMp.text = string.Empty;
        }

        if (kLearnList.Value.m_SkillDef.Value.CoolTime != 0)
        {
            // The cooldown is cut by DELAY_RATE percent. For example, 10000 ms at a rate of 20
            // gives 10000 - (uint)(10000 * 0.2) = 8000 ms, shown as seconds with up to two
            // decimals. The cast drops any fractional milliseconds.
            float acceleRate = Global.HERO.ObjectStatusEx.GetStatus(ESTATUS_TYPE.DELAY_RATE);

            uint coolTerm = kLearnList.Value.m_SkillDef.Value.CoolTime;
            if(acceleRate > 0)
            {
                coolTerm -= (uint)(coolTerm * (acceleRate / 100));

                string strCoolTime = string.Format("{0:0.##}", CSyncTimer.ConvertMillisecondsToSeconds(coolTerm));

                m_CoolTime.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1011), strCoolTime);
            }
            else
            {
                m_CoolTime.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1011), CSyncTimer.ConvertMillisecondsToSeconds(coolTerm));
            }
        }
        else
        {
            m_CoolTime.text = string.Empty;
        }

        m_Explain.text = string.Format(IGlobal.DataMgr.GetGameText(kLearnList.Value.m_SkillDef.Value.SkillExplainId));
        m_SkillExplain.text = string.Format(IGlobal.DataMgr.GetGameText(kLearnList.Value.m_SkillDef.Value.SkillAbilityExplainId));

        // Reset is enabled here. The not-learned case below disables it again.
        m_SkillResetButton.SetEnabled(true);

        switch (kLearnList.Value.m_LearnState)
        {
            // An unlearned skill's first step is its own entry, so the next step equals the
            // current one. The panel shows the required level and that step's gold and skill-point
            // cost.
            case ESKILLLEARN_STATE.NOT_LEARN:                
                kNextLearnList = kLearnList;

                m_NotLearnLabel.gameObject.SetActive(true);
                m_NotLearnLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1013), kNextLearnList.Value.m_SkillLean.Value.Lev);
                m_NextSkillExplain.gameObject.SetActive(false);
                m_NextExplain.gameObject.SetActive(false);
                m_GoldPoint.text = string.Format("{0:n0}", kLearnList.Value.m_SkillLean.Value.Money);
                m_SkillPoint.text = string.Format("{0:n0}", kLearnList.Value.m_SkillLean.Value.SkillPoint);
                m_LvUpButton.SetText(IGlobal.DataMgr.GetInterFaceText(950));
                m_LvUpButton.gameObject.SetActive(true);

                m_bLearn = false;

                m_SkillResetButton.SetEnabled(false);
              
                break;
            case ESKILLLEARN_STATE.LEARN:
                // A learned skill shows the next group step: its step out of the group maximum,
                // its required level, its MP and cooldown, and its cost. The level-up button gets
                // a different label than in the unlearned case.
                kNextLearnList = Global.SkillMgr.GetNextGroupStepData(kLearnList.Value.m_SkillDef.Value.GroupId, kLearnList.Value.m_SkillDef.Value.GroupStep);
                m_NotLearnLabel.gameObject.SetActive(false);
                m_NextSkillExplain.gameObject.SetActive(true);
                m_NextExplain.gameObject.SetActive(true);
                ushort maxGroupStep = Global.SkillMgr.GetMaxGroupStep(kLearnList.Value.m_SkillDef.Value.GroupId);
                m_NextSkillExplain.text = string.Format(IGlobal.DataMgr.GetInterFaceText(1012), kNextLearnList.Value.m_SkilllGroupStep, maxGroupStep, kNextLearnList.Value.m_SkillLean.Value.Lev);
                if (kNextLearnList.Value.m_SkillDef.Value.Mp != 0)
                {
                    m_NextSkillExplain.text += "\n";
                    m_NextSkillExplain.text += string.Format(IGlobal.DataMgr.GetInterFaceText(1010), kNextLearnList.Value.m_SkillDef.Value.Mp);
                }
                if (kNextLearnList.Value.m_SkillDef.Value.CoolTime != 0)
                {
                    m_NextSkillExplain.text += "\n";

                    float acceleRate = Global.HERO.ObjectStatusEx.GetStatus(ESTATUS_TYPE.DELAY_RATE);

                    uint coolTerm = kNextLearnList.Value.m_SkillDef.Value.CoolTime;
                    if(acceleRate > 0)
                    {
                        // This applies the same percentage reduction as the current-step cooldown,
                        // and it starts from the next step's cooldown value.
                        coolTerm -= (uint)(coolTerm * (acceleRate / 100));

                        string strCoolTime = string.Format("{0:0.##}", CSyncTimer.ConvertMillisecondsToSeconds(coolTerm));
                        m_NextSkillExplain.text += string.Format(IGlobal.DataMgr.GetInterFaceText(1011), strCoolTime);
                    }
                    else
                    {
                        m_NextSkillExplain.text += string.Format(IGlobal.DataMgr.GetInterFaceText(1011), CSyncTimer.ConvertMillisecondsToSeconds(coolTerm));
                    }
                    
                }
                m_NextExplain.text = string.Format(IGlobal.DataMgr.GetGameText(kNextLearnList.Value.m_SkillDef.Value.SkillAbilityExplainId));
                m_GoldPoint.text = string.Format("{0:n0}", kNextLearnList.Value.m_SkillLean.Value.Money);
                m_SkillPoint.text = string.Format("{0:n0}", kNextLearnList.Value.m_SkillLean.Value.SkillPoint);
                m_LvUpButton.SetText(IGlobal.DataMgr.GetInterFaceText(951));
                m_LvUpButton.gameObject.SetActive(true);

                break;
            // At the last step there is no next step. Costs show zero and the level-up button is
            // hidden.
            case ESKILLLEARN_STATE.MAX_STEP:
                kNextLearnList = null;
                m_NotLearnLabel.gameObject.SetActive(true);
                m_NotLearnLabel.text = IGlobal.DataMgr.GetInterFaceText(1014);
                m_NextSkillExplain.gameObject.SetActive(false);
                m_NextExplain.gameObject.SetActive(false);
                m_GoldPoint.text = "0";
                m_SkillPoint.text = "0";
                m_LvUpButton.gameObject.SetActive(false);
                break;
        }

        // For an unlearned skill this makes m_NextDef equal to m_CurrentDef, so the later learn
        // request sends the same id twice.
        if (kNextLearnList == null)
        {
            m_NextDef = null;
        }
        else
        {
            m_NextDef = kNextLearnList.Value.m_SkillDef;
        }
    }

    /// <summary>
    /// Blanks only the detail labels and sprite. Selection and flags stay as they are.
    /// </summary>
    private void ClearSkillLearnExplain()
    {
        m_SkillIcon.spriteName = null;
        m_SkillName.text = string.Empty;
        m_NeedMp.text = string.Empty;
        m_CoolTime.text = string.Empty;
        m_Explain.text = string.Empty;
        m_SkillExplain.text = string.Empty;
        m_NextExplain.text = string.Empty;
        m_NextSkillExplain.text = string.Empty;
        m_NotLearnLabel.text = string.Empty;
        m_GoldPoint.text = "0";
        m_SkillPoint.text = "0";
    }

    /// <summary>
    /// Rebuilds the list, then moves the selection to m_NextDef so the panel follows the targeted
    /// step. For example, a skill at step 2 with step 3 as next is shown at step 3, provided the
    /// reloaded map holds that step's id.
    /// </summary>
    public void UpdateSkillLearnList()
    {
        Clear();
        LoadSkillLearnList();
        m_CurrentDef = m_NextDef;
        if (m_CurrentDef != null)
        {
            SetSkillLearnExplain(m_CurrentDef);
        }
        CheckSkillLevelUp();
    }

    /// <summary>
    /// Fills quick-slot icons 0 to 4 from SlotMgr, casting each index to EQUICK_SLOT. An empty slot
    /// gets the default sprite and a null def. A slot holding a skill from the class default
    /// skill's group is locked so it cannot be replaced.
    /// </summary>
    public void UpdateSkillSlot()
    {
        for (int i = 0; i <= 4; i++)
        {
            m_BuiltInIcon[i].gameObject.SetActive(true);
            CSkill skill = Global.SlotMgr.GetSKill((EQUICK_SLOT)i);
            if (skill == null)
            {
                m_BuiltInIcon[i].m_SkillDef = null;
                m_BuiltInIcon[i].SetDefaultSprite();
            }
            else
            {
                m_BuiltInIcon[i].m_SkillDef = skill.m_SkillDef;
                m_BuiltInIcon[i].SetBackSprite(skill.m_SkillDef.Value.IconId);
                
                // 클레스 기본 스킬 잠금 처리
                var baseSkillId = IGlobal.DataMgr.GetCharacterDefaultSkillId(Global.HERO.ObjectInfo.m_Class);
                var baseSkillDef = IGlobal.DataMgr.GetSkillDef(baseSkillId);

                if(true == baseSkillDef.HasValue)
                {
                    if(skill.m_SkillDef.Value.GroupId == baseSkillDef.Value.GroupId)
                    {
                        m_BuiltInIcon[i].SetLock(true);
                    }
                }
            }
        }

        CheckSlotEquip();
    }

    /// <summary>
    /// Button handler that forwards to LevelUp, where all the checks happen.
    /// </summary>
    public void OnBtnLvup()
    {
        LevelUp();
    }

    /// <summary>
    /// Needs a selected, learned skill and no pending skill network lock. The lambda reads
    /// m_CurrentDef when the box is confirmed, not when it opens.
    /// </summary>
    public void OnBtnSkillReset()
    {
        if (m_CurrentDef == null)
        {
            return;
        }

        if (!m_bLearn)
        {
            return;
        }

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.SKILL))
        {
            return;
        }

        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(948), EMSG_BOX_STYLE.OK_CANCEL, this, (bResult) =>
        {
            if (bResult)
            {
                // The waiting window is shown before the request, so it covers the time until a
                // reply arrives.
                Global.WindowMgr.WaitingWindow.Play(true, true, false);
                Global.NetworkMgr.ReqInitSkill(m_CurrentDef.Value.Id);
            }
        });   
    }

    /// <summary>
    /// The Built-in and Cancel buttons both toggle the same mode.
    /// </summary>
    public void OnBtnBuiltin()
    {
        BuiltIn();
    }

    /// <summary>
    /// Acts only in built-in mode: it sends the slot layout first, then BuiltIn toggles back to the
    /// detail panel.
    /// </summary>
    public void OnBtnBuiltinOk()
    {
        if (m_bBuiltIn)
        {
            SendBuiltIn();
            BuiltIn();
        }
    }

    public void OnBtnBuiltinCancel()
    {
        BuiltIn();
    }

    /// <summary>
    /// Quotes the cost and asks for confirmation; the request itself is sent from MsgBoxLevUp. It
    /// returns early when the next-step lookup gives back the same skill id as the selection. An
    /// unlearned skill is quoted its own learn cost, and a learned one the next step's cost.
    /// </summary>
    private void LevelUp()
    {
        if (m_CurrentDef == null)
        {
            return;
        }

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.SKILL))
        {
            return;
        }

        SSkillLearnList? kNextSkillLearnList = Global.SkillMgr.GetNextGroupStepData(m_CurrentDef.Value.GroupId, m_CurrentDef.Value.GroupStep);
        if (kNextSkillLearnList.Value.m_SkillDef.Value.Id == m_CurrentDef.Value.Id)
        {
            return;
        }

        ushort usChgTgSkillID = 0;
        if (m_bLearn == false)
        {
            usChgTgSkillID = m_CurrentDef.Value.Id;
        }
        else
        {
            usChgTgSkillID = kNextSkillLearnList.Value.m_SkillDef.Value.Id;
        }

        SSkillLearn? kSkillLearn = IGlobal.DataMgr.GetSkillLearn(usChgTgSkillID);
        if (kSkillLearn == null)
        {
            return;
        }

        string msg = string.Format(IGlobal.DataMgr.GetInterFaceText(1102), IGlobal.DataMgr.GetNameText(m_CurrentDef.Value.NameId), kSkillLearn.Value.Money, kSkillLearn.Value.SkillPoint);

        Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.OK_CANCEL, this, MsgBoxLevUp);
    }

    /// <summary>
    /// The network lock is checked again because it may have changed while the box was open. The
    /// request carries the current and next step ids set by SetSkillLearnExplain.
    /// </summary>
    private void MsgBoxLevUp(bool bResult)
    {
        if (bResult == false)
        {
            return;
        }

        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.SKILL))
        {
            return;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true, false);
        Global.NetworkMgr.ReqLearnSkill(m_CurrentDef.Value.Id, m_NextDef.Value.Id);
    }

    /// <summary>
    /// Toggles between detail mode and slot-assignment mode. Entering hides the detail panel, loads
    /// the quick slots and locks icons that cannot be slotted. Leaving unlocks the list, then
    /// reruns CheckSkillLevelUp so unreachable unlearned skills get their lock back.
    /// </summary>
    private void BuiltIn()
    {
        if (m_bBuiltIn)
        {
            m_bBuiltIn = false;

            m_SKillExplainBottom.SetActive(true);

            m_SkillBuiltIn.SetActive(false);

            ResetBuiltInSkillIcon();

            m_BuiltInButton.gameObject.SetActive(true);

            CheckSkillLevelUp();

            m_BuiltInNotice.SetActive(false);

        }
        else
        {
            m_bBuiltIn = true;

            m_SKillExplainBottom.SetActive(false);

            m_SkillBuiltIn.SetActive(true);

            UpdateSkillSlot();

            SetBuiltInSkillIcon();

            m_BuiltInButton.gameObject.SetActive(false);
        }        
    }

    /// <summary>
    /// In slot mode, passive icons get the lock style and their button is disabled. Unlearned
    /// active skills are locked, and so are learned skills in the class default skill's group. It
    /// then clears the selection and detail panel, so each placement starts from a fresh list
    /// click.
    /// </summary>
    private void SetBuiltInSkillIcon()
    {
        foreach (KeyValuePair<ushort, SLearnSkillUI> iter in m_LearnSkillUI)
        {
            SLearnSkillUI kLearnSkill = iter.Value;

            if(kLearnSkill.m_SkillLearnList.m_SkillDef.Value.Type == (Byte)SKILL_TYPE.PASSIVE)
            {
                kLearnSkill.m_Icon.SetLock(false, true);
                kLearnSkill.m_Icon.m_Button.isEnabled = false;

            }
            else if (kLearnSkill.m_SkillLearnList.m_LearnState == ESKILLLEARN_STATE.NOT_LEARN)
            {
                kLearnSkill.m_Icon.SetLock(true);
            }
            else
            {                
                // 클레스 기본 스킬 잠금 처리
                var baseSkillId = IGlobal.DataMgr.GetCharacterDefaultSkillId(Global.HERO.ObjectInfo.m_Class);
                var baseSkillDef = IGlobal.DataMgr.GetSkillDef(baseSkillId);

                if (true == baseSkillDef.HasValue)
                {
                    if (kLearnSkill.m_SkillLearnList.m_SkillDef.Value.GroupId == baseSkillDef.Value.GroupId)
                    {
                        kLearnSkill.m_Icon.SetLock(true);
                    }
                }


            }
        }

        m_PassiveLock.SetActive(true);

        ClearSkillLearnExplain();

        m_BuiltInNotice.SetActive(false);

        ResetHighlightIcon();

        m_CurrentDef = null;
    }

    /// <summary>
    /// Removes all locks from the list icons and hides the passive cover. Level-up locks are not
    /// restored here.
    /// </summary>
    private void ResetBuiltInSkillIcon()
    {
        for (int i = 0; i < m_PassiveIcon.Length; i++)
        {
            m_PassiveIcon[i].SetLock(false);
        }

        for (int i = 0; i < m_ActiveIcon.Length; i++)
        {
            m_ActiveIcon[i].SetLock(false);
        }

        m_PassiveLock.SetActive(false);
    }

    /// <summary>
    /// Builds one entry per quick-slot icon, using the index as the slot id and 0 as the object id
    /// for an empty slot. SlotMgr and the equip marks are updated before the request is sent, so
    /// the UI changes without waiting for a reply.
    /// </summary>
    private void SendBuiltIn()
    {
        PacketDataDef.QUICKSLOT_INFO[] kQuickSlotInfo = new PacketDataDef.QUICKSLOT_INFO[m_BuiltInIcon.Length];
        for (int i = 0; i < m_BuiltInIcon.Length; i++)
        {
            kQuickSlotInfo[i].SlotId = (ushort)i;
            if (null == m_BuiltInIcon[i].m_SkillDef)
            {
                kQuickSlotInfo[i].ObjectId = 0;
            }
            else
            {
                kQuickSlotInfo[i].ObjectId = m_BuiltInIcon[i].m_SkillDef.Value.Id;

            }

            Global.SlotMgr.AddQuitSlot(kQuickSlotInfo[i]);
        }

        Global.SlotMgr.UpdateSkillUI();

        CheckSlotEquip();

        Global.NetworkMgr.ReqRegisterQuickSlotList(kQuickSlotInfo);
    }

    /// <summary>
    /// Ignores a null icon, a non-skill icon or an icon with no def. Otherwise it moves the
    /// highlight, makes this the selection and fills the detail panel. In slot mode it also shows
    /// the notice.
    /// </summary>
    public void OnSkillIconClick(CIcon2D Icon)
    {
        if (null == Icon)
        {
            return;
        }

        CSkillIcon kSkillIcon = Icon as CSkillIcon;
        if (null == kSkillIcon)
        {
            return;
        }

        if (null == kSkillIcon.m_SkillDef)
        {
            return;
        }

        ResetHighlightIcon();
        kSkillIcon.SetHighlight(true);

        m_CurrentDef = kSkillIcon.m_SkillDef;
        SetSkillLearnExplain(kSkillIcon.m_SkillDef);

        if (m_bBuiltIn)
        {
            m_BuiltInNotice.SetActive(true);
        }
    }

    /// <summary>
    /// A slot holding a skill from the class default skill's group ignores clicks, so that skill
    /// cannot be replaced or removed here.
    /// </summary>
    public void OnSlotIconClick(CIcon2D Icon)
    {
        // 클레스 기본 스킬로 변경 금지
        var kSkillIcon = Icon as CSkillIcon;
        var baseSkillId = IGlobal.DataMgr.GetCharacterDefaultSkillId(Global.HERO.ObjectInfo.m_Class);
        var baseSkillDef = IGlobal.DataMgr.GetSkillDef(baseSkillId);

        if (true == baseSkillDef.HasValue)
        {
            if(null != kSkillIcon.m_SkillDef)
            {
                if(kSkillIcon.m_SkillDef.Value.GroupId == baseSkillDef.Value.GroupId)
                {
                    // 클레스 기본 스킬이라 처리 하지 않음.
                    return;
                }
            }
        }

        BuiltInIconClick(kSkillIcon);
    }

    /// <summary>
    /// With no selection, a click on a filled slot empties it. With a selection, the skill is first
    /// removed from any slot that already holds it, so it appears only once. For example, a skill
    /// in slot 1 placed into slot 3 leaves slot 1 empty. SetBuiltInSkillIcon then clears the
    /// selection.
    /// </summary>
    private void BuiltInIconClick(CSkillIcon SkillIcon)
    {
        if (m_CurrentDef == null)
        {
            if (null != SkillIcon.m_SkillDef)
            {                
                SkillIcon.m_SkillDef = null;
                SkillIcon.SetDefaultSprite();

            }
            return;
        }

        for (int i = 0; i < m_BuiltInIcon.Length; i++)
        {            
            SSkillDEF? kSkillDef = m_BuiltInIcon[i].m_SkillDef;
            if (null != kSkillDef)
            {                
                if (m_BuiltInIcon[i].m_SkillDef.Value.Id == m_CurrentDef.Value.Id)
                {
                    m_BuiltInIcon[i].m_SkillDef = null;
                    m_BuiltInIcon[i].SetDefaultSprite();
                }
            }
        }

        SkillIcon.m_SkillDef = m_CurrentDef;
        SkillIcon.SetBackSprite(m_CurrentDef.Value.IconId);

        SetBuiltInSkillIcon();
    }

    /// <summary>
    /// Returns the world position of the first slot whose m_Skill is null, checked in index order.
    /// If every slot is filled it returns the origin.
    /// </summary>
    public Vector3 EmptySLotPos()
    {
        for (int i = 0; i < m_BuiltInIcon.Length; i++)
        {
            if (m_BuiltInIcon[i].m_Skill == null)
            {
                return m_BuiltInIcon[i].transform.position;
            }
        }

        return new Vector3(0, 0, 0);
    }

    /// <summary>
    /// True when any slot's m_Skill carries this skill id; slots with no m_Skill are skipped.
    /// </summary>
    public bool IsSlotBuit(ushort Id)
    {
        for (int i = 0; i < m_BuiltInIcon.Length; i++)
        {
            if (m_BuiltInIcon[i].m_Skill == null)
            {
                continue;
            }

            if (m_BuiltInIcon[i].m_Skill.m_SkillId == Id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// For each tutorial step, returns the object and widget to point at and adds the guide's named
    /// method to that object's UIButton click list, so the guide sees the click. Some steps first
    /// change state by selecting the third active icon or placing it in the third slot. An unknown
    /// step logs an error and leaves both outputs null.
    /// </summary>
    public void EnableGuide(EGUIDE_STEP curStep, MonoBehaviour target, string FunctionName, out UIWidget widget, out GameObject go)
    {        
        widget = null;
        go = null;

        switch (curStep)
        {
            case EGUIDE_STEP.MAIN_QUEST_227_239:              // 스킬 아이콘 클릭 - 팽이버섯 쇼크  
                {
                    // Fixed index 2, so m_ActiveIcon needs at least three entries.
                    go = m_ActiveIcon[2].gameObject;
                    widget = m_ActiveIcon[2].transform.GetComponentInChildren<UIWidget>();
                    UIButton eventobj = m_ActiveIcon[2].GetComponent<UIButton>();
                    if (eventobj != null)
                    {
                        EventDelegate ed = new EventDelegate(target, FunctionName);
                        eventobj.onClick.Add(ed);
                    }
                }
                break;
            case EGUIDE_STEP.MAIN_QUEST_240_251: // 배우기 클릭
                {
                    OnSkillIconClick(m_ActiveIcon[2]);

                    go = m_LvUpButton.gameObject;
                    UIButton eventobj = m_LvUpButton.GetComponent<UIButton>();
                    if (eventobj != null)
                    {
                        EventDelegate ed = new EventDelegate(target, FunctionName);
                        eventobj.onClick.Add(ed);
                    }
                    widget = m_LvUpButton.GetComponentInChildren<UIWidget>();
                }
                break;
            case EGUIDE_STEP.MAIN_QUEST_307_317: // 스킬 창 내장
                {
                    go = m_BuiltInButton.gameObject;
                    UIButton eventobj = m_BuiltInButton.transform.GetComponent<UIButton>();
                    if (eventobj != null)
                    {
                        EventDelegate ed = new EventDelegate(target, FunctionName);
                        eventobj.onClick.Add(ed);
                    }
                    widget = m_BuiltInButton.transform.GetComponentInChildren<UIWidget>();
                }
                break;
            case EGUIDE_STEP.MAIN_QUEST_318_336: // 내장하기 페이지로 이동 &  스킬 아이콘 클릭 - 팽이버섯 쇼크
                {
                    go = m_ActiveIcon[2].gameObject;
                    widget = m_ActiveIcon[2].transform.GetComponentInChildren<UIWidget>();
                    UIButton eventobj = m_ActiveIcon[2].GetComponent<UIButton>();
                    // The handler is added only when the list has exactly one entry, which stops
                    // it being added again on a repeated call for this step.
                    if (eventobj != null && eventobj.onClick.Count == 1)
                    {
                        EventDelegate ed = new EventDelegate(target, FunctionName);
                        eventobj.onClick.Add(ed);
                    }
                
                    
                }
                break;
            case EGUIDE_STEP.MAIN_QUEST_337_345: // 2번 슬롯 클릭.
                {
                    OnSkillIconClick(m_ActiveIcon[2]);
                    
                    go = m_BuiltInIcon[2].gameObject;
                    widget = m_BuiltInIcon[2].transform.GetComponentInChildren<UIWidget>();
                    UIButton eventobj = m_BuiltInIcon[2].GetComponent<UIButton>();
                    if (eventobj != null)
                    {
                        EventDelegate ed = new EventDelegate(target, FunctionName);
                        eventobj.onClick.Add(ed);
                    }
                }
                break;
            case EGUIDE_STEP.MAIN_QUEST_497_508: // 내장 OK.
                {
                    // Sets the selection directly, without a click, so that BuiltInIconClick
                    // places the third active skill into the third slot.
                    m_CurrentDef = m_ActiveIcon[2].m_SkillDef;
                    BuiltInIconClick(m_BuiltInIcon[2]);

                    go = m_SkillBuiInOKButton;
                    // Looks up the OK button by child name under the slot panel. If it is missing,
                    // the method returns with go already set and widget left null.
                    var child = m_SkillBuiltIn.transform.Find("BuiltInOkButton");
                    if(child == null)
                    {
                        Debug.LogError("child == null");
                        return;
                    }
                    UIButton eventobj = child.GetComponent<UIButton>();
                    if (eventobj != null)
                    {
                        EventDelegate ed = new EventDelegate(target, FunctionName);
                        eventobj.onClick.Add(ed);
                    }
                    widget = child.GetComponentInChildren<UIWidget>();
                }
                break;
            default:
                Debug.LogError("Out of Range..." + curStep.ToString());
                return;
        }
    }
}
