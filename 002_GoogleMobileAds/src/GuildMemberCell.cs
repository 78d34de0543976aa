/*
 * Shows one guild member row and builds the popup menu for it. UpdateData, and UpdateMember when
 * member info is present, fill the labels, fetch the permissions for the viewer's own guild
 * position, set the status and icons, and then rebuild the menu from those permissions.
 * OnCellClick opens that menu for other members and passes the member to the guild window's info
 * panel. Each menu callback forwards a click type to the same panel, which only acts while the
 * guild window and its info panel are active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PacketDataDef;

public class GuildMemberCell : UIReuseScrollViewCell
{
	public UILabel m_MemberName;			//길드원 이름
	public UILabel m_MemberState;			//접속상태
	public UILabel m_ContributionInfo;	//기여도
	public UILabel m_GearsCoreInfo;		//기어스코어
	public UILabel m_LevLabel;				//레벨
	public UILabel m_MemberGradeLabel;	//직급
	public UISprite m_MemberGrade;		//직급 표현
	public UISprite m_MemberRaceType;	//인종
	public UISprite m_MemberClassType;	//클레스

	private SGuildPermit? m_PermitData;
	private SPopUpMenuBtn[] m_MenuBtn;
	private List<EPOPUP_TYPE> m_PopupList = new List<EPOPUP_TYPE>();

	public CGuildMemberCellData m_Data;

	/// <summary>
	/// Unlike UpdateMember, this assumes the data is a CGuildMemberCellData with member info set.
	/// </summary>
	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data = CellData as CGuildMemberCellData;

		m_MemberName.text = m_Data.MemberInfo.Value.szName;
		m_ContributionInfo.text = string.Format("{0}", m_Data.MemberInfo.Value.Contrib);
		m_GearsCoreInfo.text = string.Format("{0}", m_Data.MemberInfo.Value.GearScore);
		m_LevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241), m_Data.MemberInfo.Value.Lev);

		m_PermitData = IGlobal.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);

		SetUserState();
		SetUserMark();

		SetPopupList();
	}

	public void UpdateMember()
	{
		if((null != m_Data) && m_Data.MemberInfo.HasValue)
		{
			m_MemberName.text = m_Data.MemberInfo.Value.szName;
			m_ContributionInfo.text = string.Format("{0}", m_Data.MemberInfo.Value.Contrib);
			m_GearsCoreInfo.text = string.Format("{0}", m_Data.MemberInfo.Value.GearScore);
			m_LevLabel.text = string.Format(IGlobal.DataMgr.GetInterFaceText(241), m_Data.MemberInfo.Value.Lev);

			m_PermitData = IGlobal.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition);

			SetUserState();
			SetUserMark();

			SetPopupList();
		}
	}

	/// <summary>
	/// LastConnect is divided as seconds, and 0 picks text 4122. Each unit is a whole total, not a
	/// remainder, and the largest nonzero one wins: 90000 gives Day 1, while 4000 gives Hour 1 and
	/// Min 66, so only the hour text shows. Values under 60 show text 4146.
	/// </summary>
	private void SetUserState()
	{
		if(m_Data.MemberInfo.Value.LastConnect == 0)
		{
			m_MemberState.text = IGlobal.DataMgr.GetInterFaceText(4122);

			return;
		}

		uint Day = m_Data.MemberInfo.Value.LastConnect / (24 * 60 * 60);
		uint Hour = m_Data.MemberInfo.Value.LastConnect / (60 * 60);
		uint Min = m_Data.MemberInfo.Value.LastConnect / (60);

		if(0 < Day)
		{
			m_MemberState.text = string.Format(IGlobal.DataMgr.GetInterFaceText(4144), Day);
			return;
		}
		else if(0 < Hour)
		{
			m_MemberState.text = string.Format(IGlobal.DataMgr.GetInterFaceText(4143), Hour);
			return;
		}
		else if(0 < Min)
		{
			m_MemberState.text = string.Format(IGlobal.DataMgr.GetInterFaceText(4123), Min);
			return;
		}
		else
		{
			m_MemberState.text = IGlobal.DataMgr.GetInterFaceText(4146);
		}
	}

	private void SetUserMark()
	{
		// Class values outside these cases leave the class sprite as the previous bind set it.
		switch((ECHARACTER_CLASS)m_Data.MemberInfo.Value.Class)
		{
		case ECHARACTER_CLASS.CHARACTER_CLASS_RUNNER:
			IGlobal.DataMgr.SetAtlasSprite(Convert.ToUInt32(eICON_IDX.ICON_IDX_UI_RUNNERICON), m_MemberClassType);
			break;
		case ECHARACTER_CLASS.CHARACTER_CLASS_GUARDIAN:
			IGlobal.DataMgr.SetAtlasSprite(Convert.ToUInt32(eICON_IDX.ICON_IDX_UI_GUARDIANICON), m_MemberClassType);
			break;
		case ECHARACTER_CLASS.CHARACTER_CLASS_STRIKER:
			IGlobal.DataMgr.SetAtlasSprite(Convert.ToUInt32(eICON_IDX.ICON_IDX_UI_STRIKERICON), m_MemberClassType);
			break;
		}

		// The grade sprite is always activated; positions outside the listed cases keep the
		// previous sprite and label.
		m_MemberGrade.gameObject.SetActive(true);
		switch((EGUILDMEMBER_POSITION)m_Data.MemberInfo.Value.Position)
		{
		case EGUILDMEMBER_POSITION.GUILDMEMBER_POSITION_LEADER:
			IGlobal.DataMgr.SetAtlasSprite(Convert.ToUInt32(eICON_IDX.ICON_IDX_UI_GUILDCLASS1), m_MemberGrade);
			m_MemberGradeLabel.text = IGlobal.DataMgr.GetInterFaceText(4350);
			break;
		case EGUILDMEMBER_POSITION.GUILDMEMBER_POSITION_MASTER:
			IGlobal.DataMgr.SetAtlasSprite(Convert.ToUInt32(eICON_IDX.ICON_IDX_UI_GUILDCLASS2), m_MemberGrade);
			m_MemberGradeLabel.text = IGlobal.DataMgr.GetInterFaceText(4351);
			break;
		case EGUILDMEMBER_POSITION.GUILDMEMBER_POSITION_ALLIANCE:
			IGlobal.DataMgr.SetAtlasSprite(Convert.ToUInt32(eICON_IDX.ICON_IDX_UI_GUILDCLASS3), m_MemberGrade);
			m_MemberGradeLabel.text = IGlobal.DataMgr.GetInterFaceText(4352);
			break;
		case EGUILDMEMBER_POSITION.GUILDMEMBER_POSITION_ELDER:
			IGlobal.DataMgr.SetAtlasSprite(Convert.ToUInt32(eICON_IDX.ICON_IDX_UI_GUILDCLASS4), m_MemberGrade);
			m_MemberGradeLabel.text = IGlobal.DataMgr.GetInterFaceText(4353);
			break;
		case EGUILDMEMBER_POSITION.GUILDMEMBER_POSITION_KNIGHT:
			IGlobal.DataMgr.SetAtlasSprite(Convert.ToUInt32(eICON_IDX.ICON_IDX_UI_GUILDCLASS5), m_MemberGrade);
			m_MemberGradeLabel.text = IGlobal.DataMgr.GetInterFaceText(4354);
			break;
		}

		// Race is added as an offset to the first race icon of the gender's set, so this relies on
		// race icons being consecutive in eICON_IDX; gender 0 uses one set and any other value the
		// other.
		if(m_Data.MemberInfo.Value.Gender == 0)
			IGlobal.DataMgr.SetAtlasSprite(Convert.ToUInt32(eICON_IDX.ICON_IDX_UI_RACEICON_HUMAN + m_Data.MemberInfo.Value.Race), m_MemberRaceType);
		else
			IGlobal.DataMgr.SetAtlasSprite(Convert.ToUInt32(eICON_IDX.ICON_IDX_UI_RACE_ICON_F_HUMAN + m_Data.MemberInfo.Value.Race), m_MemberRaceType);
	}

	private void SetPopupList()
	{
		// Cleared first because the list is a field reused on every rebind.
		m_PopupList.Clear();

		#region 팝업 알고리즘
		// Examine is always offered; whisper is added only for members who are online.
		m_PopupList.Add(EPOPUP_TYPE.EPOPUP_TYPE_EXAMINE);

		if (Global.GuildMgr.IsGuildMember_Online(m_Data.MemberInfo.Value.szName) == true)
		{
			m_PopupList.Add(EPOPUP_TYPE.EPOPUP_TYPE_WHISPER);
		}

		// All management and party entries require a permission record for the viewer's position.
		if(m_PermitData.HasValue)
		{
			if (m_PermitData.Value.ChangePosition == 1)
			{
				// Position changes are offered only for members whose position value is greater
				// than the viewer's; below Knight's value it offers demotion, at or above it the
				// three promotion targets.
				if (Global.GuildMgr.MyPosition < m_Data.MemberInfo.Value.Position)
				{
					if (m_Data.MemberInfo.Value.Position < (int)EGUILDMEMBER_POSITION.GUILDMEMBER_POSITION_KNIGHT)	//직급강등
						m_PopupList.Add(EPOPUP_TYPE.EPOPUP_TYPE_CHANGEPOSITION_DEGRADE);
					else	//승급
					{
						m_PopupList.Add(EPOPUP_TYPE.EPOPUP_TYPE_CHANGEPOSITION_SUBMASTER);
						m_PopupList.Add(EPOPUP_TYPE.EPOPUP_TYPE_CHANGEPOSITION_ELDER);
						m_PopupList.Add(EPOPUP_TYPE.EPOPUP_TYPE_CHANGEPOSITION_KNIGHT);
					}
				}
			}

			// Entrust appears only for a viewer in the leader position, regardless of the
			// permission flags.
			if (Global.GuildMgr.MyPosition == (int)EGUILDMEMBER_POSITION.GUILDMEMBER_POSITION_LEADER)
				m_PopupList.Add(EPOPUP_TYPE.EPOPUP_TYPE_ENTRUST);

			if (m_PermitData.Value.Reject == 1)
			{
				m_PopupList.Add(EPOPUP_TYPE.EPOPUP_TYPE_DEPORT);
			}

			if (Global.GuildMgr.IsGuildMember_Online(m_Data.MemberInfo.Value.szName) == true)
			{
				// A party invite needs the member online and either no current party, or a party
				// the viewer owns that is not full and does not already include this member.
				if( Global.PartyMgr.IsParty == false || 
					(Global.PartyMgr.IsPartyOwner == true && (Global.PartyMgr.IsPartyMember(m_Data.MemberInfo.Value.Idx) == false && Global.PartyMgr.IsPartyMax() == false)))
				{
					m_PopupList.Add(EPOPUP_TYPE.EPOPUP_TYPE_PARTY);
				}
			}
		}
		#endregion

		// Rebuilds the button array in the list's order, one entry per popup type, pairing each
		// with its interface text id and callback.
		m_MenuBtn = null;
		m_MenuBtn = new SPopUpMenuBtn[m_PopupList.Count];
		for(int i = 0; i < m_PopupList.Count; ++i)
		{
			switch(m_PopupList[i])
			{
				case EPOPUP_TYPE.EPOPUP_TYPE_EXAMINE:
					m_MenuBtn[i].InterfaceMsgID = 4021;
					m_MenuBtn[i].ClickCallBack = CallbackExamine;
					break;

				case EPOPUP_TYPE.EPOPUP_TYPE_WHISPER:
					m_MenuBtn[i].InterfaceMsgID = 3004;
					m_MenuBtn[i].ClickCallBack = Callbackwhisper;
					break;

				case EPOPUP_TYPE.EPOPUP_TYPE_CHANGEPOSITION_DEGRADE:
					m_MenuBtn[i].InterfaceMsgID = 4149;
					m_MenuBtn[i].ClickCallBack = CallbackChangePosDegrade;
					break;

				case EPOPUP_TYPE.EPOPUP_TYPE_CHANGEPOSITION_KNIGHT:
					m_MenuBtn[i].InterfaceMsgID = 4220;
					m_MenuBtn[i].ClickCallBack = CallbackChangePosKnight;
					break;

				case EPOPUP_TYPE.EPOPUP_TYPE_CHANGEPOSITION_ELDER:
					m_MenuBtn[i].InterfaceMsgID = 4221;
					m_MenuBtn[i].ClickCallBack = CallbackChangePosElder;
					break;

				case EPOPUP_TYPE.EPOPUP_TYPE_CHANGEPOSITION_SUBMASTER:
					m_MenuBtn[i].InterfaceMsgID = 4150;
					m_MenuBtn[i].ClickCallBack = CallbackChangePosSubMaster;
					break;

				case EPOPUP_TYPE.EPOPUP_TYPE_ENTRUST:
					m_MenuBtn[i].InterfaceMsgID = 4023;
					m_MenuBtn[i].ClickCallBack = CallbackEntrust;
					break;

				case EPOPUP_TYPE.EPOPUP_TYPE_DEPORT:
					m_MenuBtn[i].InterfaceMsgID = 4024;
					m_MenuBtn[i].ClickCallBack = CallbackDeport;
					break;

				case EPOPUP_TYPE.EPOPUP_TYPE_PARTY:
					m_MenuBtn[i].InterfaceMsgID = 3024;
					m_MenuBtn[i].ClickCallBack = CallbackParty;
					break;
			}
		}
	}

	/// <summary>
	/// The menu opens only when the viewer has a permission record, the member is not the hero by
	/// name, and the menu was built; the info panel update below runs regardless.
	/// </summary>
	public void OnCellClick()
	{
		if(IGlobal.DataMgr.GetGuildPermit(Global.GuildMgr.MyPosition).HasValue)
		{
			if (m_Data.MemberInfo.Value.szName != Global.HERO.ObjectIdentity.m_Name && m_MenuBtn != null)
			{
				CPopUpMenuWindow Win = Global.WindowMgr.GetDynamicWindow<CPopUpMenuWindow>(EWINDOW_ID.PopUpMenuWindow);
				if (Win != null)
				{
					Vector2 size = new Vector2();
					size.x = 140.0f;
					size.y = 60.0f;

					Win.SetPopUpMenu(m_MenuBtn, size, null, null);				
				}
			}
		}

		//길드원 누르면 정보창에 이름에 대한 획득을 보여준다.
		CGuildWindow GuildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
		if (GuildWindow != null && GuildWindow.IsActive() == true && GuildWindow.MyInfoWin.IsActive())
		{
			GuildWindow.MyInfoWin.SetClickCellInfo(m_Data.MemberInfo.Value.Idx, m_Data.MemberInfo.Value.Position, m_Data.MemberInfo.Value.szName);
		}
	}

	private void CallbackExamine()
	{
		CellClickInfo(EGUILD_CELLCLICK_TYPE.EGUILD_CELLCLICK_EXAMINE);
	}
	private void Callbackwhisper()
	{
		CellClickInfo(EGUILD_CELLCLICK_TYPE.EGUILD_CELLCLICK_WHISPER);
	}
	private void CallbackChangePosDegrade()
	{
		CellClickInfo(EGUILD_CELLCLICK_TYPE.EGUILD_CELLCLICK_DEGRADE);
	}
	private void CallbackChangePosSubMaster()
	{
		CellClickInfo(EGUILD_CELLCLICK_TYPE.EGUILD_CELLCLICK_SUBMASTER);
	}
	private void CallbackChangePosElder()
	{
		CellClickInfo(EGUILD_CELLCLICK_TYPE.EGUILD_CELLCLICK_ELDER);
	}
	private void CallbackChangePosKnight()
	{
		CellClickInfo(EGUILD_CELLCLICK_TYPE.EGUILD_CELLCLICK_KNIGHT);
	}
	private void CallbackEntrust()
	{
		CellClickInfo(EGUILD_CELLCLICK_TYPE.EGUILD_CELLCLICK_ENTRUST);
	}
	private void CallbackDeport()
	{
		CellClickInfo(EGUILD_CELLCLICK_TYPE.EGUILD_CELLCLICK_DEPORT);
	}
	private void CallbackParty()
	{
		CellClickInfo(EGUILD_CELLCLICK_TYPE.EGUILD_CELLCLICK_PARTY);
	}

	/// <summary>
	/// All menu callbacks end here; the click is dropped when the guild window or its info panel is
	/// inactive.
	/// </summary>
	private void CellClickInfo(EGUILD_CELLCLICK_TYPE eType)
	{
		CGuildWindow GuildWindow = Global.WindowMgr.GetActiveWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
		if (GuildWindow != null && GuildWindow.IsActive() == true && GuildWindow.MyInfoWin.IsActive())
		{
			GuildWindow.MyInfoWin.CellClick(eType);
		}
	}

	/// <summary>
	/// Menu order comes from the order SetPopupList adds entries, not from the order of this enum.
	/// </summary>
	public enum EPOPUP_TYPE
	{
		EPOPUP_TYPE_EXAMINE,							//열람하기
		EPOPUP_TYPE_WHISPER,							//귓속말
		EPOPUP_TYPE_CHANGEPOSITION_DEGRADE,	//직급 강등(길드 신규길드원)
		EPOPUP_TYPE_CHANGEPOSITION_KNIGHT,			//기사
		EPOPUP_TYPE_CHANGEPOSITION_ELDER,			//장로
		EPOPUP_TYPE_CHANGEPOSITION_SUBMASTER,	//부길드장
		EPOPUP_TYPE_ENTRUST,							//위임장
		EPOPUP_TYPE_DEPORT,							//추방하기
		EPOPUP_TYPE_PARTY							//파티 신청
	}

}
