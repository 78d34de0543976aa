/*
 * Shows one astra skill line: a level-state header chosen by the row's UI type, one of two
 * backgrounds, and the skill's explanation text. Rows without data or skill info are left as they
 * were.
 */
using UnityEngine;

public class CAstraSkillInfoCell : UIReuseScrollViewCell
{
	public UISprite m_Back1;

	public UISprite m_Back2;

	public UILabel m_LevelStateLabel;

	public UILabel m_SkillExPlainLabel;

	private CAstraSkillInfoData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		this.m_Data = (CellData as CAstraSkillInfoData);
		if (this.m_Data == null)
		{
			return;
		}
		SSkillDEF? skillInfo = this.m_Data.m_SkillInfo;
		if (!skillInfo.HasValue)
		{
			return;
		}
		this.SetUI();
		this.SetInfo();
	}

	private void SetUI()
	{
		CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE eUIType = this.m_Data.m_eUIType;
		// Current uses interface text 1004 with the first background, and both next-level types
		// use text 1003 with the second. A type outside these three keeps the header and
		// backgrounds already on the cell.
		switch (eUIType)
		{
		case CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_CURRENT:
			this.m_LevelStateLabel.text = IGlobal.DataMgr.GetInterFaceText(1004u);
			GlobalUtill.GameObjectActive(this.m_Back1, true);
			GlobalUtill.GameObjectActive(this.m_Back2, false);
			break;
		case CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL:
			this.m_LevelStateLabel.text = IGlobal.DataMgr.GetInterFaceText(1003u);
			GlobalUtill.GameObjectActive(this.m_Back1, false);
			GlobalUtill.GameObjectActive(this.m_Back2, true);
			break;
		case CAstraSkillInfoData.EASTRA_SKILLINFO_UIYPE.EASTRA_SKILLINFO_UIYPE_NEXT_LEVEL_NEW:
			this.m_LevelStateLabel.text = IGlobal.DataMgr.GetInterFaceText(1003u);
			GlobalUtill.GameObjectActive(this.m_Back1, false);
			GlobalUtill.GameObjectActive(this.m_Back2, true);
			break;
		}
		this.m_SkillExPlainLabel.text = IGlobal.DataMgr.GetGameText(this.m_Data.m_SkillInfo.Value.SkillExplainId);
	}

	/// <summary>
	/// The explanation comes from the game text table through SkillExplainId.
	/// </summary>
	private void SetInfo()
	{
		this.m_SkillExPlainLabel.text = IGlobal.DataMgr.GetGameText(this.m_Data.m_SkillInfo.Value.SkillExplainId);
	}
}
