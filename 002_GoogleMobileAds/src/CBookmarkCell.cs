/*
 * Shows one chat bookmark entry with its name, class mark and race mark. The entry can remove
 * itself through the chat window or request the character's details.
 */
using UnityEngine;

public class CBookmarkCell : UIReuseScrollViewCell
{
	public UILabel m_NameLabel;

	public UISprite m_ClassMark;

	public UISprite m_RaceMark;

	private CBookmarkCellData m_Data;

	public override void UpdateData(IReuseCellData CellData)
	{
		this.m_Data = (CellData as CBookmarkCellData);
		this.m_NameLabel.text = this.m_Data.m_Info.Value.szName;
		// The class sprite is 99 + Class; the race sprite is 300 + Race for Gender 0, otherwise
		// 400 + Race.
		IGlobal.DataMgr.SetAtlasSprite((uint)(99 + this.m_Data.m_Info.Value.Class), this.m_ClassMark);
		if (this.m_Data.m_Info.Value.Gender == 0)
		{
			IGlobal.DataMgr.SetAtlasSprite((uint)(300 + this.m_Data.m_Info.Value.Race), this.m_RaceMark);
		}
		else
		{
			IGlobal.DataMgr.SetAtlasSprite((uint)(400 + this.m_Data.m_Info.Value.Race), this.m_RaceMark);
		}
	}

	public void OnDeleteButton()
	{
		CChatWindow activeWindow = Global.WindowMgr.GetActiveWindow<CChatWindow>(EWINDOW_ID.ChatWindow);
		activeWindow.DelBookmark(this.m_Data);
	}

	public void OnClick()
	{
		if (!Global.NetworkMgr.IsNetLock(ENET_LOCK.VIEW))
		{
			Global.NetworkMgr.ReqViewCharacterInfo(this.m_Data.m_Info.Value.Idx);
		}
	}
}
