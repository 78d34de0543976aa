/*
 * Fills a popup describing one booty entry from game data and the player's copy of it, and handles
 * the popup's buttons. show stores the owning CAstraWindow. Init then resolves and caches the
 * definition, the owned CBooty, the experience row for the current level, and the NPC whose
 * friendship rewards include this booty. If any piece is missing, the popup is hidden. Only after
 * Init succeeds do the Set* methods fill the image, slider, labels, skill grid and equip button,
 * because they read the cached nullable values through .Value without checks. The click handlers
 * recheck that cached state through IsActionOK before acting.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class CAstraToolTip : MonoBehaviour
{
    public UI2DSprite           m_Image                     = null;
    public UILabel              m_TextLabel                 = null; // N명의 npc에게 도움이 됩니다.
    public UISlider             m_ExpSlider                 = null;
    public UILabel              m_ExpSliderLabel            = null; // ()/()
    public UILabel              m_NameLabel                 = null; // 이름
    public UILabel              m_GradeTextLabel            = null; // Lv.
    public UILabel              m_ToolTipLabel              = null; // 설명
    public UILabel              m_ProbabilityLabel          = null; // 획득 확률
    public UIButton             m_EquipBtn                  = null;
    public UIReuseGrid          m_Grid                      = null;

    /// <summary>
    /// Experience and level of the owned copy. Both stay 0 when the copy is null or its amount is 0
    /// or less, so an unowned booty reads as level 0 everywhere below.
    /// </summary>
    short                       m_CurExp                    = 0;
    byte                        m_CurLev                    = 0;

    /// <summary>
    /// Cached by Init and read with .Value by the Set* methods and click handlers, so they are only
    /// meaningful after Init returned true.
    /// </summary>
    SBootyDEF?                  m_BootyDef                  = null;
    SBootyExp?                  m_BootyExp                  = null;
    /// <summary>
    /// The player's copy from BootyMgr. It may be null, and a non-null copy with GetAmount() of 0
    /// or less is treated as not owned throughout this class.
    /// </summary>
    CBooty                      m_Bty                       = null;
    /// <summary>
    /// Set together by SetNpcDef; Init succeeds only when both have values.
    /// </summary>
    SNpcDEF?                    m_NpcDef                    = null;
    SNpcFriendshipInfo?         m_FriendshipInfoData        = null;

    CAstraWindow                m_AstraWin                  = null;

    /// <summary>
    /// Shared by the label setters; each use clears it first so text from the previous label does
    /// not carry over.
    /// </summary>
    StringBuilder               SB                          = new StringBuilder();

    // Public Func
    //-----------------------------------------------------------------------------
    public void show(SBootyDEF? BootyDef, CAstraWindow Win)
    {
        // The window is stored before Init because Init's first checks are that it exists and is
        // active.
        m_AstraWin = Win;
        // On failure the popup is hidden and no UI is refreshed, so the Set* calls below never
        // meet an empty cached value.
        if(false == Init(BootyDef))
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        SetAstraImage();
        SetAstraSlider();
        SetAstraText();
        SetAstraSkillInfoList();
        SetBtn();
    }

    // Private Func
    //-----------------------------------------------------------------------------
    bool Init(SBootyDEF? BootyDef)
    {
        if (null == m_AstraWin)
            return false;
        if (false == m_AstraWin.IsActive())
            return false;

        /////////////////////////////////////////////
        // 1. SBootyDEF
        /////////////////////////////////////////////
        m_BootyDef = BootyDef;
        if (false == m_BootyDef.HasValue)
            return false;

        /////////////////////////////////////////////
        // 2. !!!!게임 데이터!!!!
        /////////////////////////////////////////////
        m_Bty = Global.BootyMgr.GetBooty(m_BootyDef.Value.Id);
        // Unowned maps to exp 0 and level 0. For example, a copy with amount 2, level 3 and exp 40
        // gives m_CurLev 3 and m_CurExp 40, while the same copy with amount 0 gives 0 and 0.
        m_CurExp = m_Bty == null || m_Bty.GetAmount() <= 0 ? (short)0 : (short)m_Bty.GetExp();
        m_CurLev = m_Bty == null || m_Bty.GetAmount() <= 0 ? (byte)0 : m_Bty.GetLevel();

        /////////////////////////////////////////////
        // 3. 유물 SBootyExp
        /////////////////////////////////////////////        
        m_BootyExp = IGlobal.DataMgr.GetBootyExpTable(m_BootyDef.Value.ExpTableId, m_CurLev);
        // The row is looked up by the booty's ExpTableId and m_CurLev, so an unowned booty uses
        // the level 0 row; with no row for that level the popup is not shown.
        if (m_BootyExp.HasValue == false)
            return false;

        /////////////////////////////////////////////
        // 4. NPC/Goods
        ///////////////////////////////////////////// 
        SetNpcDef();
        // NPC
        if (!m_NpcDef.HasValue)
            return false;
        // goods
        if (false == m_FriendshipInfoData.HasValue)
            return false;

        /////////////////////////////////////////////
        // 5. 그리드 초기화
        /////////////////////////////////////////////
        m_Grid.InitData();
        return true;
    }
    /// <summary>
    /// Scans every NPC definition for one whose function list has an entry with FuncId 7 whose
    /// friendship gift rewards include an entry of Type 2 with ItemId equal to this booty's Id. The
    /// first match the dictionary enumeration reaches wins and the search stops. If nothing
    /// matches, both fields stay null and Init fails.
    /// </summary>
    void SetNpcDef()
    {
        // Cleared first so a match from an earlier booty cannot survive a search that finds
        // nothing.
        m_NpcDef = null;
        m_FriendshipInfoData = null;
        Dictionary<ushort, SNpcDEF> NpcDef = IGlobal.DataMgr.GetNpcDef();
        Dictionary<ushort, SNpcDEF>.Enumerator Enumerator = NpcDef.GetEnumerator();
        while (Enumerator.MoveNext())
        {
            // NPCs with FuncListId 0 have no function list to check and are skipped.
            if (0 != Enumerator.Current.Value.FuncListId)
            {
                List<SNpcFunc> funcList = IGlobal.DataMgr.GetNpcFuncList(Enumerator.Current.Value.FuncListId);
                for (int i = 0; i < funcList.Count; ++i)
                {
                    if (7 == funcList[i].FuncId)
                    {
                        SNpcFriendship? data = IGlobal.DataMgr.GetNpcFriendship(funcList[i].ListId);
                        if (data.HasValue)
                        {
                            List<SNpcFriendshipReward> friendShipRwdList =
                                IGlobal.DataMgr.GetNpcFriendshipRewardList(data.Value.GiftId);
                            // A null reward list skips this function entry instead of ending the
                            // search.
                            if (null != friendShipRwdList)
                            {
                                for (int j = 0; j < friendShipRwdList.Count; ++j)
                                {
                                    if (2 == friendShipRwdList[j].Type)
                                    {
                                        //유물 일치
                                        if (friendShipRwdList[j].ItemId == m_BootyDef.Value.Id)
                                        {
                                            m_NpcDef = Enumerator.Current.Value;
                                            // Friendship info is looked up by the NPC's Id and can
                                            // still come back empty, which also makes Init fail
                                            // even though the NPC matched.
                                            m_FriendshipInfoData = IGlobal.DataMgr.GetNpcFriendshipInfo(Enumerator.Current.Value.Id);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    void SetAstraImage()
    {
		IGlobal.DataMgr.SetAtlasSprite2D((uint)m_BootyDef.Value.ModelId, m_Image);
    }
    void SetAstraSlider()
    {
        // The slider is shown only at level 1 or above, so an unowned booty at level 0 hides it.
        // The fill is current exp over the Exp of the current level row: 30 exp against a row Exp
        // of 120 gives 0.25 and the label "30 / 120".
        if (true == m_BootyExp.HasValue && 0 < m_CurLev)
        {
            m_ExpSlider.gameObject.SetActive(true); 
            m_ExpSlider.value = (float)m_CurExp / (float)m_BootyExp.Value.Exp;

            SB.Clear();
            SB.AppendFormat("{0} / {1}", m_CurExp, m_BootyExp.Value.Exp);
            m_ExpSliderLabel.text = SB.ToString();
        }
        else
        {
            // The hidden state also empties the label so numbers from a previously shown booty do
            // not remain.
            m_ExpSlider.gameObject.SetActive(false);
            m_ExpSliderLabel.text = string.Empty;
        }
    }
    void SetAstraText()
    {
        // name
        SB.Clear();
        SB.AppendFormat("{0}", IGlobal.DataMgr.GetNameText(m_BootyDef.Value.NameId));
        m_NameLabel.text = SB.ToString();
        // Lv.
        SB.Clear();
        // Interface text 6500 serves as a format string filled with the level, which is 0 for an
        // unowned booty.
        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(6500), m_CurLev);
        m_GradeTextLabel.text = SB.ToString();
        // tool tip
        m_ToolTipLabel.text = IGlobal.DataMgr.GetGameText(m_BootyDef.Value.ToolTipId);
        // 확률
        SB.Clear();
        // Rate comes from the current level's exp row and is printed as stored, followed by " %".
        SB.AppendFormat("{0} %", m_BootyExp.Value.Rate);
        m_ProbabilityLabel.text = SB.ToString();
        // 도움이 되는 npc
        SB.Clear();
        // Interface text 288 is a format string taking the name of the NPC found by SetNpcDef.
        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(288), IGlobal.DataMgr.GetNameText(m_NpcDef.Value.NameId));
        m_TextLabel.text = SB.ToString();
    }
    /// <summary>
    /// Rebuilds the skill grid from link skill lists. An unowned booty lists the next level's
    /// skills as new. An owned one lists each current skill followed by the skill at the same index
    /// in the next level's list, then any extra next-level skills as new. For example, 2 current
    /// and 3 next skills give current0, next0, current1, next1, new2. At max level only current
    /// skills appear.
    /// </summary>
    void SetAstraSkillInfoList()
    {
        m_Grid.ClearItem(false);

        // The next row is the current row's Lev plus 1; for an unowned booty, whose current row is
        // level 0, that is the level 1 row.
        SBootyExp? nextExp = IGlobal.DataMgr.GetBootyExpTable(m_BootyDef.Value.ExpTableId, (byte)(m_BootyExp.Value.Lev +1));
        bool isMax = false;
        if(null != m_Bty)
        {
            // At max level, compared against the copy's own level, the next row is replaced by the
            // current row so there is still a row to read. isMax then keeps the next-level list
            // null.
            if(m_Bty.GetLevel() == IGlobal.DataMgr.GetBootyExpMaxLev(m_BootyExp.Value.Id))
            {
                nextExp = IGlobal.DataMgr.GetBootyExpTable(m_BootyDef.Value.ExpTableId, m_BootyExp.Value.Lev);
                isMax = true;
            }
        }

        // With no next row and not at max, nothing is added and the grid is refreshed empty.
        if (nextExp.HasValue)
        {
            // 스킬 리스트
            List<SLinkSkill> activeList = null;
            // 미보유
            if (null == m_Bty || 0 >= m_Bty.GetAmount())
            {
                // 이벤트에서 최초 뿌려줄 스킬 정보
                activeList = IGlobal.DataMgr.GetLinkSkillList((ushort)nextExp.Value.Value);
            }
            // 보유
            else
            {
                // 현재 스킬
                activeList = IGlobal.DataMgr.GetLinkSkillList((ushort)m_BootyExp.Value.Value);
            }

            // The next-level list is filled only for an owned copy below max. Otherwise it stays
            // null, which suppresses both the paired entries and the extra new entries.
            List<SLinkSkill> nextList = null;
            if (true == nextExp.HasValue)
            {
                if (null != m_Bty && 0 < m_Bty.GetAmount() && false == isMax)
                {
                    nextList = IGlobal.DataMgr.GetLinkSkillList((ushort)nextExp.Value.Value);
                }
            }

            // 스킬 정보 담기
            // 1. active 부르기
            if (null != activeList)
            {
                // Skills with no definition are skipped, and for an owned copy the paired
                // next-level skill at the same index is skipped with them.
                for (int i = 0; i < activeList.Count; ++i)
                {
                    SSkillDEF? skill = IGlobal.DataMgr.GetSkillDef(activeList[i].SkillId);
                    if (skill.HasValue)
                    {
                        CAstraSkillInfoData activeData = new CAstraSkillInfoData();
                        activeData.m_SkillInfo = skill;

                        // 미보유
                        if (null == m_Bty || 0 >= m_Bty.GetAmount())
                        {
                            activeData.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL_NEW;
                            m_Grid.AddItem(activeData);
                        }
                        // 보유
                        else
                        {
                            // 현재 능력 출력
                            activeData.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_CURRENT;
                            m_Grid.AddItem(activeData);

                            // 다음 보유시 능력
                            if (null != nextList)
                            {
                                // Pairing is by index; next-level skills beyond the current list's
                                // length are added after this loop.
                                if (nextList.Count > i)
                                {
                                    SSkillDEF? nextSkill = IGlobal.DataMgr.GetSkillDef(nextList[i].SkillId);
                                    if (nextSkill.HasValue)
                                    {
                                        CAstraSkillInfoData nextData = new CAstraSkillInfoData();
                                        nextData.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL;
                                        nextData.m_SkillInfo = nextSkill;
                                        m_Grid.AddItem(nextData);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // 2. 다음 레벨에서 추가되는 스킬 출력
            int activeCount = null == activeList ? 0 : activeList.Count;
            // Adds the next-level skills past the current list's count as new entries. activeCount
            // is 0 when there is no current list, so in that case every next-level skill is added
            // here.
            if (null != nextList && null != m_Bty && 0 < m_Bty.GetAmount() && nextList.Count > activeCount)
            {
                for (int i = activeCount; i < nextList.Count; ++i)
                {
                    SSkillDEF? skill = IGlobal.DataMgr.GetSkillDef(nextList[i].SkillId);
                    if (skill.HasValue)
                    {
                        CAstraSkillInfoData activeData = new CAstraSkillInfoData();
                        activeData.m_eUIType = CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL_NEW;
                        activeData.m_SkillInfo = skill;
                        m_Grid.AddItem(activeData);
                    }
                }
            }
        }
        // Called even when nothing was added, so an empty grid is redrawn as well.
        m_Grid.UpdateAllCellData();
    }
    void SetBtn()
    {
        SetEquipBtn();
    }
    void SetEquipBtn()
    {
        // The button is enabled only when a copy exists, the window's IsTryEquip accepts this
        // booty's Id, and the copy's amount is above 0.
        if (null == m_Bty || false == m_AstraWin.IsTryEquip(m_BootyDef.Value.Id))
            m_EquipBtn.isEnabled = false;
        else
        {
            if (0 >= m_Bty.GetAmount())
                m_EquipBtn.isEnabled = false;
            else
                m_EquipBtn.isEnabled = true;
        }
    }
    /// <summary>
    /// Repeats Init's checks on the cached state, including that the window is still active, so the
    /// handlers below never read an empty value through .Value.
    /// </summary>
    bool IsActionOK()
    {
        if (null == m_AstraWin)
            return false;
        if (false == m_AstraWin.IsActive())
            return false;
        if (false == m_BootyDef.HasValue)
            return false;
        if (false == m_BootyExp.HasValue)
            return false;
        if (false == m_NpcDef.HasValue)
            return false;
        if (false == m_FriendshipInfoData.HasValue)
            return false;
        return true;
    }

    // IBT
    //-----------------------------------------------------------------------------
    public void OnMoveToNPCBtnClick()
    {
        // Returns while InDungeonMgr reports being in a dungeon, before any UI changes.
        if (Global.InDungeonMgr.IsInDun)
            return;
        if (IsActionOK() == false)
            return;

        // The tooltip and the window's popup are closed before the confirmation box appears.
        gameObject.SetActive(false);
        m_AstraWin.ClosePopup();

        // Interface text 8008 is a format string taking the NPC's job name first, then its name.
        string msg = string.Format(IGlobal.DataMgr.GetInterFaceText(8008), IGlobal.DataMgr.GetNameText(m_NpcDef.Value.JobNameId), IGlobal.DataMgr.GetNameText(m_NpcDef.Value.NameId));
        // The callback reads m_NpcDef and m_FriendshipInfoData when the player answers, not at
        // click time, so a show call made before the answer changes the destination.
        Global.WindowMgr.CreateMsgBox(msg, EMSG_BOX_STYLE.YESNO, m_AstraWin, delegate(bool bResult)
        {
            if(bResult)
            {
                //자동사냥 해제
                if (Global.HERO.ObjectState.IsAutoHunting)
                {
                    Global.HERO.AutoManager.StopAutoHunting();
                }

                // 맵 이동
                Global.WindowMgr.HideSystemWindow();
                // The auto quest is cleared before MoveToNPC, which targets the NPC's Id on the
                // NpcFieldId from its friendship info.
                Global.HERO.AutoManager.ClearAutoQuest();
                Global.HERO.AutoManager.MoveToNPC(m_NpcDef.Value.Id, m_FriendshipInfoData.Value.NpcFieldId);
            }
        });
    }
    /// <summary>
    /// Only hides this tooltip; unlike OnClose, it does not call the window's ClosePopup.
    /// </summary>
    public void OnGradeUpBtnClick()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Same as OnGradeUpBtnClick: hides the tooltip without ClosePopup.
    /// </summary>
    public void OnLevelUpBtnClick()
    {
        gameObject.SetActive(false);
    }
    public void OnEquipBtnClick()
    {
        if (IsActionOK() == false)
            return;
        // Requires an owned copy (non-null, amount above 0) before asking the window to equip by
        // booty Id and closing.
        if (null == m_Bty)
            return;
        if (m_Bty.GetAmount() <= 0)
            return;

        m_AstraWin.TryEquipAstra(m_BootyDef.Value.Id);
        gameObject.SetActive(false);
        m_AstraWin.ClosePopup();
    }
    public void OnClose()
    {
        gameObject.SetActive(false);
        m_AstraWin.ClosePopup();
    }
}
