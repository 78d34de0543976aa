/*
 * Shows one quest in the left quest list with its texts, a state badge, a selection highlight and
 * an optional usable-item icon. UpdateData caches the quest index, item id, state and quest
 * process in fields, and the click handlers rely on those cached values. Clicking the item icon
 * during a proceeding quest sends a quest process request when the hero is close enough. Clicking
 * the row explains why a cancelled quest cannot start, or else starts auto questing and moves the
 * window's highlight to this row.
 */
using UnityEngine;

public class CLeftQuestCell : UIReuseScrollViewCell
{
    public UILabel m_QuestName;
    public UILabel m_QuestExplain;
    public UILabel m_QuestProgress;
	public UILabel m_QuestState;
	public UISprite m_QuestStateBack;
	public GameObject m_ItemIcon;
    public EQUEST_STATE m_State;
    public UISprite m_SelectSpirte;
    public UISprite m_SelectItemSpirte;
    public ushort m_QuestIdx;
    public ushort m_UseItemId;

    CIcon2D m_Icon = null;
    CLeftQuestData m_Data = null;
    SQuestProcess? m_QuestProcess;


    //=========================================================================================
    override public void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CLeftQuestData;
        m_QuestIdx = m_Data.m_QuestIdx;
        m_UseItemId = m_Data.m_UseItemId;

        m_QuestName.text = m_Data.m_QuestName;
        m_QuestExplain.text = m_Data.m_QuestExplain;
        m_QuestProgress.text = m_Data.m_QuestProgress;

        m_State = m_Data.m_State;
        // Only the cancel and end states show the badge, each with its own text and color; every
        // other state hides it.
        switch(m_State)
        {
		case EQUEST_STATE.EQUEST_STATE_CANCEL:
			m_QuestState.gameObject.SetActive(true);
			m_QuestState.text = IGlobal.DataMgr.GetInterFaceText(817);
			m_QuestState.color = Color.cyan;
			m_QuestStateBack.color = Color.cyan;
			break;
		case EQUEST_STATE.EQUEST_STATE_END:
			m_QuestState.gameObject.SetActive(true);
			m_QuestState.text = IGlobal.DataMgr.GetInterFaceText(816);
			m_QuestState.color = Color.green;
			m_QuestStateBack.color = Color.green;
			break;
		default:
			m_QuestState.gameObject.SetActive(false);
			break;
		}

		m_SelectSpirte.gameObject.SetActive(false);
		if( true == m_Data.m_bSelectSprite )
			m_SelectSpirte.gameObject.SetActive(true);

		if( m_Data.m_State != m_State )
			m_SelectSpirte.gameObject.SetActive(false);

		// The quest's process entry is cached here for OnIconClick, which reads its subject type
		// and target position.
		SQuestDEF? Def = IGlobal.DataMgr.GetQuestDef(m_QuestIdx);
		m_QuestProcess = IGlobal.DataMgr.GetQuestProcess(Def.Value.ProcessId);

		// 아이템 
		if ( 0 == m_UseItemId )
		{
			m_ItemIcon.SetActive(false);
			return;
		}

		SItemDEF? ItemDef = null;

		// For subject type 12 no item definition is looked up, so ItemDef stays null and the icon
		// is hidden just below.
		if ( m_QuestProcess.Value.SubjectType == 12 )
		{
		}
		else
		{
			ItemDef = IGlobal.DataMgr.GetItemDef(m_UseItemId);
		}

		if ( null == ItemDef )
		{
			m_ItemIcon.SetActive(false);
			return;
		}

		m_ItemIcon.SetActive(true);

		// The icon is created once per cell and reused on later updates, with OnIconClick as its
		// click callback.
		if ( null == m_Icon )
		{
			m_Icon = Global.WindowMgr.CreateIcon2D(m_ItemIcon, this, "OnIconClick").GetComponent<CIcon2D>();
			m_Icon.SetSize(64, 64);
		}

		m_Icon.SetItem(ItemDef, 0u );

		// The item highlight shows only while the quest is proceeding.
		if( EQUEST_STATE.EQUEST_STATE_PROCEEDING == m_State )
			m_SelectItemSpirte.gameObject.SetActive(true);
		else
			m_SelectItemSpirte.gameObject.SetActive(false);
    }

    private void OnIconClick(CBaseIcon Icon)
    {
		SQuestProcess? Def = m_QuestProcess;
		if( null == Def )
			return;

		// Icon clicks do nothing unless the quest is proceeding.
		if( EQUEST_STATE.EQUEST_STATE_PROCEEDING != m_State )
			return;

		if ( m_QuestProcess.Value.SubjectType == 12 )
		{
			OnBtnClick();
		}
		else
		{
			// A process position of (0, 0) sends the request without any distance check.
			if (0 == m_QuestProcess.Value.PosX && 0 == m_QuestProcess.Value.PosY)
			{
				Global.NetworkMgr.ReqQuestProcess(m_QuestIdx);
			}
			else
			{
				Vector3 CurPos = Global.HERO.Unit.GetPathFinderPos();

				// The hero must be within 15 units of the target on x and on z, and PosY is
				// compared against z. With target (100, 200), a hero at x 110, z 190 passes, but a
				// hero at x 120 gets notice 821 instead.
				if (m_QuestProcess.Value.PosX - 15 <= CurPos.x && m_QuestProcess.Value.PosX + 15 >= CurPos.x
					&& m_QuestProcess.Value.PosY - 15 <= CurPos.z && m_QuestProcess.Value.PosY + 15 >= CurPos.z)
				{
					Global.NetworkMgr.ReqQuestProcess(m_QuestIdx);
				}
				else
				{
					Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(821));
				}
			}
		}
    }

	public void OnBtnClick()
	{
		SQuestDEF? Def = IGlobal.DataMgr.GetQuestDef(m_QuestIdx);

        if (null == Def)
            return;

		// A cancelled quest is never started here; it only shows notices. A low level and an
		// unfinished previous quest can each add their own notice.
		if( EQUEST_STATE.EQUEST_STATE_CANCEL == m_State )
		{
			if( Global.HERO.ObjectInfo.m_Lev < Def.Value.MinLev )
			{
				// 퀘스트 진행 가능 레벨이 아닙니다.
				Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(8006), Def.Value.MinLev));
			}

			if ( !Global.QuestMgr.IsCompleteQuest(Def.Value.PrevQuestId) )
			{
				SQuestDEF? PrevDef = IGlobal.DataMgr.GetQuestDef( Def.Value.PrevQuestId );
				if ( PrevDef != null )
				{
					// "선행 퀘스트 미완료 : {0}"
					Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(8007), IGlobal.DataMgr.GetGameTextList(PrevDef.Value.NameId)));
				}
			}
		}
		else
		{
			// Inside a dungeon a row click neither starts auto questing nor moves the highlight.
			if ( Global.InDungeonMgr.IsInDun )
				return;

			Global.HERO.AutoManager.AutoQuest(Def, m_State);
			SelectCellSprite(Def);
		}
	}

	/// <summary>
	/// Moves the window's highlight to this quest only when the quest has somewhere to go. Notice
	/// needs an order NPC and its field, and end needs a reward NPC and its field. Proceeding needs
	/// a process that is not subject type 9, with a nonzero field and both coordinates nonzero. Any
	/// other state passes straight through.
	/// </summary>
	void SelectCellSprite(SQuestDEF? Data)
	{
		if( null == Data )
			return;

		CLeftQuestWindow QuestWin = Global.WindowMgr.GetActiveWindow<CLeftQuestWindow>(EWINDOW_ID.LeftQuestWindow);
		if( QuestWin == null)
			return;

		switch( m_State )
		{
		case EQUEST_STATE.EQUEST_STATE_NOTICE:
			if( 0 == Data.Value.OrderNpcId )
				return;

			if( 0 == Data.Value.OrderNpcFieldId )
				return;

			break;
		case EQUEST_STATE.EQUEST_STATE_END:
			if ( 0 == Data.Value.RewardNpcId )
				return;

			if( 0 == Data.Value.RewardNpcFieldId )
				return;

			break;
		case EQUEST_STATE.EQUEST_STATE_PROCEEDING:
			SQuestProcess? _QuestProcess = IGlobal.DataMgr.GetQuestProcess((ushort)Data.Value.ProcessId);
			if( _QuestProcess == null)
				return;

			if( _QuestProcess.Value.SubjectType == 9 )
				return;

			if( _QuestProcess.Value.FieldId == 0 )
				return;

			if( _QuestProcess.Value.PosX == 0.0f || _QuestProcess.Value.PosY == 0.0f )
				return;

			break;
		}

		// Every highlight is cleared first, so only this row stays selected.
		QuestWin.AllSelectSpriteOff();
		QuestWin.SelectSpriteOn((ushort)Data.Value.Id);

	}
}
