/*
 * Shows one monster collection entry: name, model sprite, star level, experience bar, and the
 * skills linked to the current and next level. UpdateData stores the data and calls
 * SetMonsterCollect. When there is no definition, SetMonsterCollect blanks every field. Level and
 * experience come from the booty object, and the experience tables for that level and the next
 * drive the bar and both skill labels. Clicking opens the collection window's level-up page for
 * this monster.
 */
using UnityEngine;

public class CMonsterCollectCell : UIReuseScrollViewCell
{
    public UI2DSprite MonsterSprite;
    public UISlider m_ExpSlider;
    public CStartLevel m_LevelUI;
    public UILabel m_ExpLabel;
    public UILabel m_CurLabel;
    public UILabel m_NextLabel;
    public UILabel m_NameLabel;

    private CMonsterCollectCellData m_Data = null;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CMonsterCollectCellData;

        SetMonsterCollect();
    }

    public void ClearMonsterCollect()
    {
        MonsterSprite.sprite2D = null;
        m_ExpSlider.value = 0;
        m_LevelUI.SetLevel(0);
        m_ExpLabel.text = string.Empty;
        m_CurLabel.text = string.Empty;
        m_NextLabel.text = string.Empty;
        m_NameLabel.text = string.Empty;
    }

    public void SetMonsterCollect()
    {
        SBootyDEF? _Def = m_Data.m_Def;
        if (_Def == null)
        {
            ClearMonsterCollect();
            return;
        }

        m_NameLabel.text = IGlobal.DataMgr.GetNameText(m_Data.m_Def.Value.NameId);
        IGlobal.DataMgr.SetAtlasSprite2D(m_Data.m_Def.Value.ModelId, MonsterSprite);

        // Experience and level both read as 0 when there is no booty or its amount is 0 or less.
        ushort Exp = m_Data.m_Booty == null || m_Data.m_Booty.GetAmount() <= 0 ? (ushort)0 : m_Data.m_Booty.GetExp();
        byte MonsterLevel = m_Data.m_Booty == null || m_Data.m_Booty.GetAmount() <= 0 ? (byte)0 : m_Data.m_Booty.GetLevel();

        // 최대 레벨 설정
        int iMaxExpLev = IGlobal.DataMgr.GetBootyExpMaxLev(m_Data.m_Def.Value.Id);
        // The maximum level is set before the current level.
        m_LevelUI.SetMaxLevel(iMaxExpLev);

        // 레벨 설정
        m_LevelUI.SetLevel(MonsterLevel);

        // 현재 스테이지의 경험치 테이블
        SBootyExp? _CurTable = IGlobal.DataMgr.GetBootyExpTable(m_Data.m_Def.Value.ExpTableId, MonsterLevel);

        // 다음 스테이지의 경험치 테이블
        SBootyExp? _NextTable = IGlobal.DataMgr.GetBootyExpTable(m_Data.m_Def.Value.ExpTableId, (byte)(MonsterLevel + 1));

        // 최 하단 단계는 기본 셋팅.
        if (_CurTable != null)
        {
            if (_NextTable != null)
            {
                // The bar is experience over the current table's Exp. For example, 30 out of 120
                // gives 0.25 and the label "30 / 120".
                m_ExpSlider.value = ((float)Exp / _CurTable.Value.Exp);
                m_ExpLabel.text = string.Format("{0} / {1}", Exp, _CurTable.Value.Exp);
            }
            // 다음 테이블이 없다면 최고치로 설정한다.
            else
            {
                // When no next table exists the bar is full and the label reads "Max".
                m_ExpSlider.value = 1;
                m_ExpLabel.text = "Max";
            }

            // The current table's Value is used as a link skill list id. The first entry's skill
            // explanation is shown through text 844, and a null or empty list shows text 840. When
            // that skill has no definition, the label keeps its old text.
            var LinkList = IGlobal.DataMgr.GetLinkSkillList((ushort)_CurTable.Value.Value);
            if (LinkList == null)
            {
                m_CurLabel.text = IGlobal.DataMgr.GetInterFaceText(840);
            }
            else
            {
                if (LinkList.Count >= 1)
                {
                    SSkillDEF? _SkillDef = IGlobal.DataMgr.GetSkillDef(LinkList[0].SkillId);
                    if (_SkillDef != null)
                        m_CurLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(844), IGlobal.DataMgr.GetGameText(_SkillDef.Value.SkillExplainId));
                }
                else
                    m_CurLabel.text = IGlobal.DataMgr.GetInterFaceText(840);
            }
        }
        else
            m_CurLabel.text = IGlobal.DataMgr.GetInterFaceText(840);

        // 다음 단계가 없다면 기본 셋팅.
        if (_NextTable != null)
        {
            // The next level works the same way with text 845, or text 841 when there is no skill
            // or no next table.
            var LinkList = IGlobal.DataMgr.GetLinkSkillList((ushort)_NextTable.Value.Value);
            if (LinkList == null)
            {
                m_NextLabel.text = IGlobal.DataMgr.GetInterFaceText(841);
            }
            else
            {

                if (LinkList.Count >= 1)
                {
                    SSkillDEF? _SkillDef = IGlobal.DataMgr.GetSkillDef(LinkList[0].SkillId);
                    if (_SkillDef != null)
                        m_NextLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(845), IGlobal.DataMgr.GetGameText(_SkillDef.Value.SkillExplainId));
                }
                else
                    m_NextLabel.text = IGlobal.DataMgr.GetInterFaceText(841);
            }
        }
        else
            m_NextLabel.text = IGlobal.DataMgr.GetInterFaceText(841);
    }

    public void OnClick()
    {
        // The page opens only while the collection window is active, and is passed this entry's
        // definition and true.
        CMonsterCollectWindow Win = Global.WindowMgr.GetActiveWindow<CMonsterCollectWindow>(EWINDOW_ID.MonsterCollectWindow);
        if (Win != null && Win.IsActive())
            Win.SetLevelUpPage(m_Data.m_Def, true);
    }
}
