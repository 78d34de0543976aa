/*
 * Shows one transform entry in a reusable list: its name and level, whether it is the hero's
 * current transform, its skills and its experience bar. A blind cover is shown when the entry is
 * not unlocked. UpdateData resolves the transform definition for the booty's level, then its extra
 * definition, trying the generic one before the one for the hero's race and class, and only then
 * do the Set* steps fill the widgets. Skill buttons open a text panel describing the skill and its
 * next-level change. Other buttons register the transform or lead to the cash shop or the related
 * dungeon.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CTransformCell : UIReuseScrollViewCell
{
    public UILabel          m_NameLabel;
    public UILabel          m_LevelLabel;
    public UI2DSprite       m_TransformSprite;
    public CButtonControl   m_SelectBtn;
    public GameObject       m_Select;

    public GameObject       m_Skill;
    public CButtonControl[] m_SkillBtn;

    public GameObject       m_Upgrade;
    public UILabel          m_RateLabel;
    public TweenSlider      m_ExpBar;
    public CButtonControl[] m_UpBtn;

    public GameObject       m_Text;
    public UILabel          m_TextLabel;

    public GameObject       m_Blind;
    public UI2DSprite       m_BlindSprite;

    /// <summary>
    /// Reused by OnSkillClick, so each click builds its text without allocating a new builder.
    /// </summary>
    StringBuilder                         m_SB = new StringBuilder();
    /// <summary>
    /// Set by UpdateData and read by the Set* steps and the buttons, which expect it to be non-null
    /// once UpdateData has passed its checks.
    /// </summary>
    STransformDEF?                        m_TransformDef;
    STransformExDEF?                      m_TransformExDef;
    CTransformCellData                    m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CTransformCellData;

        
        // Reset for a reused cell: the skill panel is closed and no skill button stays
        // highlighted.
        m_Text.gameObject.SetActive(false);

        for (int i = 0; i < m_SkillBtn.Length; ++i)
            m_SkillBtn[i].SetHighlight(false);

        // With no booty the transform is not owned, so the level-0 definition is looked up.
        if(m_Data.m_Booty != null)
            m_TransformDef = IGlobal.DataMgr.GetTransformDef(m_Data.m_BootyDef.Value.Id, m_Data.m_Booty.GetLevel());
        else
            m_TransformDef = IGlobal.DataMgr.GetTransformDef(m_Data.m_BootyDef.Value.Id, 0);
    
        // With no definition for this level, only the blind is shown and the rest of the widgets
        // are not refreshed.
        if(m_TransformDef == null)
        {
            m_Blind.gameObject.SetActive(true);
            return;
        }

        // Race 0 and class 0 are tried first; the hero's own race and class are used only when
        // that lookup gives nothing.
        m_TransformExDef = IGlobal.DataMgr.GetTransformExDef(m_TransformDef.Value.ExId, 0, 0);            
        if(m_TransformExDef == null)
        {
            m_TransformExDef = IGlobal.DataMgr.GetTransformExDef(m_TransformDef.Value.ExId, Global.HERO.ObjectInfo.m_Race, Global.HERO.ObjectInfo.m_Class);
            if (m_TransformExDef == null)
            {
                m_Blind.gameObject.SetActive(true);
                return;
            }
        }

        SetName();
        SetSelect();
        SetSkill();
        SetUp();

        // An entry that is not owned, or is owned at level 0, shows the blind with AtlasId2 art. A
        // level above 0 removes the blind.
        if (m_Data.m_Booty == null)
        {
            IGlobal.DataMgr.SetAtlasSprite2D(m_TransformDef.Value.AtlasId2, m_BlindSprite, true);
            m_Blind.gameObject.SetActive(true);
        }
        else if(m_Data.m_Booty != null && m_Data.m_Booty.GetLevel() == 0)
        {
            IGlobal.DataMgr.SetAtlasSprite2D(m_TransformDef.Value.AtlasId2, m_BlindSprite, true);
            m_Blind.gameObject.SetActive(true);
        }        
        else
        {
            m_Blind.gameObject.SetActive(false);
        }
    }

    void SetName()
    {
        // The level and the AtlasId1 art are shown only for owned transforms above level 0;
        // otherwise the sprite is cleared.
        if(m_Data.m_Booty != null && m_Data.m_Booty.GetLevel() != 0)
        {
            m_LevelLabel.text = string.Format("Lv.{0}", m_Data.m_Booty.GetLevel());
            m_LevelLabel.gameObject.SetActive(true);
            IGlobal.DataMgr.SetAtlasSprite2D(m_TransformDef.Value.AtlasId1, m_TransformSprite, true);
        }
        else
        {
            m_LevelLabel.gameObject.SetActive(false);
            m_TransformSprite.sprite2D = null;
        }
        m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.m_BootyDef.Value.NameId);
        m_NameLabel.gameObject.SetActive(true);
    }

    void SetSelect()
    {
        if(m_Data.m_Booty != null && m_Data.m_Booty.GetLevel() != 0)
        {
            // When this is already the hero's current transform, the select button is hidden and
            // the selected marker is shown instead.
            if(Global.HERO.ObjectInfo.m_TransformId == m_TransformDef.Value.Id)
            {
                m_SelectBtn.gameObject.SetActive(false);
                m_Select.gameObject.SetActive(true);
            }
            else
            {
                m_SelectBtn.gameObject.SetActive(true);
                m_Select.gameObject.SetActive(false);
            }
        }
        else
        {
            m_SelectBtn.gameObject.SetActive(false);
            m_Select.gameObject.SetActive(false);
        }
    }

    void SetSkill()
    {
        if(m_Data.m_Booty != null && m_Data.m_Booty.GetLevel() != 0)
        {
            var List = IGlobal.DataMgr.GetTransformSkillDef(m_TransformExDef.Value.SkillListId);

            if (null == List)
                return;

            // Only as many skills as there are buttons are shown: 5 skills and 3 buttons fill 3. A
            // skill with no definition leaves its button as it was.
            int count = Mathf.Min(List.Count, m_SkillBtn.Length);
            for(int i=0; i<count; ++i)
            {
                SSkillDEF? Def = IGlobal.DataMgr.GetSkillDef(List[i].SkillId);
                if (null == Def)
                    continue;
                m_SkillBtn[i].SetSprite(Def.Value.IconId);
                // The skill record is stored on the button so that OnSkillClick can read it back.
                m_SkillBtn[i].m_TempData = List[i];
            }
            m_Skill.gameObject.SetActive(true);

        }
        else
        {
            m_Skill.gameObject.SetActive(false);
        }
    }

    void SetUp()
    {
        SBootyExp? BootyExp = null;
        if (m_Data.m_Booty != null)
        {
            // An owned booty shows its current exp against the table entry for its level.
            BootyExp = IGlobal.DataMgr.GetBootyExpTable(m_Data.m_Booty.Def.Value.ExpTableId, m_Data.m_Booty.GetLevel());
            if (BootyExp != null)
            {
                m_RateLabel.text = string.Format("{0} / {1}", m_Data.m_Booty.GetExp(), BootyExp.Value.Exp);
                // The bar tweens from its current value to the new fraction; for example, exp 30
                // of 120 animates to 0.25.
                m_ExpBar.from = m_ExpBar.value;
                m_ExpBar.to = ((float)m_Data.m_Booty.GetExp()) / BootyExp.Value.Exp;
                m_ExpBar.ResetToBeginning();
                m_ExpBar.PlayForward();
            }
        }
        else
        {
            // An unowned entry shows 0 against the level-0 requirement and tweens the bar to
            // empty.
            BootyExp = IGlobal.DataMgr.GetBootyExpTable(m_Data.m_BootyDef.Value.ExpTableId, 0);
            if (BootyExp != null)
            {
                m_RateLabel.text = string.Format("{0} / {1}", 0, BootyExp.Value.Exp);
                m_ExpBar.from = m_ExpBar.value;
                m_ExpBar.to = 0.0f;
                m_ExpBar.ResetToBeginning();
                m_ExpBar.PlayForward();
            }
        }
    }

    public void OnSelectBtn()
    {
        if(Global.NetworkMgr.IsNetLock(ENET_LOCK.TRANSFORM))
        {
            return;
        }

        // Registration is refused while the hero is transformed, and a popup notice is shown
        // instead.
        if(Global.HERO.ObjectState.IsTransform)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(902));
            return;
        }

        string Mesg = string.Format(IGlobal.DataMgr.GetInterFaceText(904), IGlobal.DataMgr.GetNameText(m_Data.m_BootyDef.Value.NameId));
        // The request is sent only when the user confirms the two-button box.
        Global.WindowMgr.CreateMsgBox(Mesg, EMSG_BOX_STYLE.TWOBTN, null, (bool bResult) => {
            if(bResult)
            {
                Global.NetworkMgr.ReqRegisterTransform(m_TransformDef.Value.Id);
            }
        });
    }

    public void OnUpgradeBtn0()
    {
        CHeroMenuWindow Win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if(Win != null)
        {
            Win.OnShowCashShopbyCategory(ECASHSHOP_TYPE.CASHSHOP_TYPE_CASH_1, ECASHSHOP_CATEGORY_TYPE.CASHSHOP_CATEGORY_TYPE_1);
        }
    }

    public void OnUpgradeBtn1()
    {
        // The checks run in order: the dungeon's minimum level (0 means no limit), being in a
        // dungeon, matching for a different dungeon, and whether dungeon content is active. The
        // first failed check stops the jump.
        SIndunDEF? def = IGlobal.DataMgr.GetIndunDef(m_TransformDef.Value.IndunId);

        if(def != null)
        {
            if(def.Value.LevMin != 0 && def.Value.LevMin > Global.HERO.ObjectInfo.m_Lev)
            {
                string Text = string.Format(IGlobal.DataMgr.GetInterFaceText(291), def.Value.LevMin);
                Global.WindowMgr.CreateMsgBox(Text, EMSG_BOX_STYLE.ONEBTN, null, null);
                return;
            }
        }

        if(Global.InDungeonMgr.IsInDun)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(419), EMSG_BOX_STYLE.ONEBTN, null, null);
            return;
        }

        if(Global.InDungeonMgr.IsMatching)
        {
            if(Global.InDungeonMgr.m_MatchingInDunId != m_TransformDef.Value.IndunId)
            {
                Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(418), EMSG_BOX_STYLE.ONEBTN, null, null);
                return;
            }
        }

        if ( !Global.ContentsMgr.IsActiveContents(ECONTENTS_LIMIT_TYPE.ECONTENTS_LIMIT_DUNGEON, true, null) )
        {
            return;
        }

        // The dungeon window is looked up only after the hero menu opens its challenge view. It is
        // pointed at this dungeon when a definition was found.
        CHeroMenuWindow Win = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if(Win != null)
        {
            Win.OnShowChallenge();

            CDungeonEnterWindow _Win = Global.WindowMgr.GetActiveWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
            if(_Win != null && def != null)
            {
                _Win.SelectDungeon(def);
            }
        }
    }
    
    public void OnSkillClick(CButtonControl Btn)
    {
        // The cast reads back the record that SetSkill stored on the button.
        STransformSkillDEF TransformSkillDef = (STransformSkillDEF)Btn.m_TempData;

        SSkillDEF? Def = IGlobal.DataMgr.GetSkillDef(TransformSkillDef.SkillId);
        if(Def == null)
        {
            return;
        }

        m_SB.Clear();
        
        m_SB.Append(IGlobal.DataMgr.GetNameText(Def.Value.NameId));
        m_SB.AppendLine();
        m_SB.AppendLine();
        m_SB.Append(IGlobal.DataMgr.GetGameText(Def.Value.SkillExplainId));
        m_SB.AppendLine();
        m_SB.AppendLine();
        m_SB.Append(IGlobal.DataMgr.GetInterFaceText(1004));
        m_SB.AppendLine();
        m_SB.Append(IGlobal.DataMgr.GetGameText(Def.Value.SkillAbilityExplainId));
        
        //다음레벨 변동 사항 표현
        var List = null as List<STransformSkillDEF>;
        STransformExDEF? _TransformExDef = null;

        // Next-level data is found by looking up the transform at the booty's level plus one. It
        // uses the same generic-then-race/class fallback as UpdateData.
        STransformDEF? _TransformDef = IGlobal.DataMgr.GetTransformDef(m_Data.m_BootyDef.Value.Id, (byte)(m_Data.m_Booty.GetLevel() + 1));
        if (_TransformDef != null)
        {
            _TransformExDef = IGlobal.DataMgr.GetTransformExDef(_TransformDef.Value.ExId, 0, 0);
            if (_TransformExDef == null)
            {
                _TransformExDef = IGlobal.DataMgr.GetTransformExDef(_TransformDef.Value.ExId, Global.HERO.ObjectInfo.m_Race, Global.HERO.ObjectInfo.m_Class);
            }

            if (_TransformExDef != null)
            {
                List = IGlobal.DataMgr.GetTransformSkillDef(_TransformExDef.Value.SkillListId);
            }

            // If the next level has no skill list, or a matching skill has no definition, the
            // method returns before the panel opens.
            if (null == List)
                return;

            for (int i = 0; i < List.Count; ++i)
            {
                // Skills are matched across levels by GroupId, and each match appends a next-level
                // section.
                if (TransformSkillDef.GroupId == List[i].GroupId)
                {
                    SSkillDEF? _Def = IGlobal.DataMgr.GetSkillDef(List[i].SkillId);
                    if (_Def == null)
                    {
                        return;
                    }

                    m_SB.AppendLine();
                    m_SB.AppendLine();
                    m_SB.Append(IGlobal.DataMgr.GetInterFaceText(1003));
                    m_SB.AppendLine();
                    m_SB.Append(IGlobal.DataMgr.GetGameText(_Def.Value.SkillAbilityExplainId));
                }
            }
        }

        CTransformWindow Win = Global.WindowMgr.GetActiveWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
        if (Win != null)
        {
            // The window is told a panel was added to its display stack; OnTextClose removes it
            // again.
            Win.AddDisplayStack();
        }
        m_TextLabel.text = m_SB.ToString();
        m_Text.gameObject.SetActive(true);

        for (int i = 0; i < m_SkillBtn.Length; ++i)
            m_SkillBtn[i].SetHighlight(false);

        Btn.SetHighlight(true);
    }

    public void OnTextClose()
    {
        CloseUI();
        CTransformWindow Win = Global.WindowMgr.GetActiveWindow<CTransformWindow>(EWINDOW_ID.TransformWindow);
        if (Win != null)
        {
            Win.RemoveDisplayStack();
        }
    }

    /// <summary>
    /// Closes the panel and clears the highlights without touching the window's display stack,
    /// unlike OnTextClose.
    /// </summary>
    public void CloseUI()
    {
        m_Text.gameObject.SetActive(false);
        for (int i = 0; i < m_SkillBtn.Length; ++i)
            m_SkillBtn[i].SetHighlight(false);
    }
}
