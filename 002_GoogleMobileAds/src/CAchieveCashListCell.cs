/*
 * Shows one achievement row in a recycled scroll list. UpdateData takes the row data and stops if
 * the definition, progress step or reward list is missing. It creates the reward icons once per
 * cell, then refreshes the name, reward slots and receive button from the same m_Data. Because
 * cells are reused, each refresh first resets state (slots hidden, button disabled) before
 * applying the new row. Pressing the button asks the network manager for the reward of the current
 * step.
 */
using UnityEngine;
using PacketDataDef;

public class CAchieveCashListCell : UIReuseScrollViewCell 
{
	public UILabel			m_AchieveNameLabel				= null;
	public UILabel[]		m_RewardLabel					= null;
	public GameObject[]		m_AchieveRwdIconPos				= null;
	/// <summary>
	/// Created on the first UpdateData, one icon per entry of m_AchieveRwdIconPos, and kept for the
	/// cell's lifetime; the null check on the array makes creation happen once.
	/// </summary>
	CIcon2D[]				m_AchieveRwdIcons				= null;
	public CButtonControl	m_RecvBtn						= null;

	CAchieveCashListData	m_Data							= null;

	public override void UpdateData(IReuseCellData CellData)
	{
		m_Data						= CellData as CAchieveCashListData;

		if( m_Data == null )			return;
		
		SAchieveDEF? Data			= m_Data.m_AchieveDef;		if(!Data.HasValue)			return;
		SAchieveProcess? Process	= m_Data.m_AchieveProcess;	if(!Process.HasValue)		return;
		if( m_Data.m_AchieveReward == null )					return;

		if( m_AchieveRwdIcons == null )
		{			
			m_AchieveRwdIcons		= new CIcon2D[m_AchieveRwdIconPos.Length];
			
			for(int i = 0; i < m_AchieveRwdIconPos.Length; i++)
			{
				if( m_AchieveRwdIcons[i] == null )
				{			
					m_AchieveRwdIcons[i]	= Global.WindowMgr.CreateIcon2D( m_AchieveRwdIconPos[i].gameObject ).GetComponent<CIcon2D>();
				}	
			}
		}

		SetAchieveInfo();
		SetReward();
		SetComplete();
		SetBtnState();
	}
	private void SetAchieveInfo()
	{
		// The localized name is a format string whose first placeholder receives this step's
		// required Progress value.
		m_AchieveNameLabel.text		= string.Format( IGlobal.DataMgr.GetGameText( m_Data.m_AchieveDef.Value.NameId ), m_Data.m_AchieveProcess.Value.Progress );
	}
	private void SetReward()
	{
		// All slots are hidden first so a reused cell showing fewer rewards than its previous row
		// keeps no stale icons; m_RewardLabel must have at least as many entries as the icon
		// array.
		for( int i = 0; i < m_AchieveRwdIcons.Length; i++ )
		{
			m_AchieveRwdIcons[i].gameObject.SetActive(false);
			m_AchieveRwdIconPos[i].SetActive( false );
			m_RewardLabel[i].gameObject.SetActive( false );
		}

		if( m_Data.m_AchieveReward == null )		return;
		
		for( int i = 0; i < m_Data.m_AchieveReward.Count; i++)
		{
			// Rewards beyond the slot count are dropped, e.g. four rewards with three slots shows
			// only the first three.
			if( i >= m_AchieveRwdIcons.Length )		return;						// 등록할 수 있는 보상 아이템의 개수를 넘어설 시에 리턴한다.				
			
			m_AchieveRwdIcons[i].gameObject.SetActive( true );
			m_AchieveRwdIconPos[i].SetActive( true );
			m_RewardLabel[i].gameObject.SetActive( true );
			
			switch( (EPROPERTY_TYPE)m_Data.m_AchieveReward[i].Type)
			{
			case EPROPERTY_TYPE.PROPERTY_POINT:
				m_AchieveRwdIcons[i].SetPointSprite( (EPOINT_TYPE)m_Data.m_AchieveReward[i].ItemId );
				// The n0 format adds group separators and no decimals, so 12345 shows as 12,345
				// under a culture that groups with commas.
				m_RewardLabel[i].text = string.Format("{0:n0}", m_Data.m_AchieveReward[i].Amount);
				break;
			case EPROPERTY_TYPE.PROPERTY_ITEM:
				SItemDEF? ItemData	= IGlobal.DataMgr.GetItemDef(m_Data.m_AchieveReward[i].ItemId);
				// An unknown item or booty id leaves the slot visible, but its icon and label are
				// not updated in this pass.
				if(ItemData.HasValue)
				{
					m_AchieveRwdIcons[i].SetItem(ItemData, 0, true);
					m_RewardLabel[i].text = string.Format("{0:n0}", m_Data.m_AchieveReward[i].Amount);						
				}
				break;
			case EPROPERTY_TYPE.PROPERTY_BOOTY:
				SBootyDEF? BootyData	= IGlobal.DataMgr.GetBootyDef(m_Data.m_AchieveReward[i].ItemId);
				if(BootyData.HasValue)
				{
					m_AchieveRwdIcons[i].SetBooty( BootyData , 0 );
					m_RewardLabel[i].text = string.Format("{0:n0}", m_Data.m_AchieveReward[i].Amount);						
				}
				break;
			}
		}
	}
	private void SetComplete()
	{
		if( m_Data.m_AchieveInfo != null )
		{
			if( m_Data.m_AchieveInfo.Value.ProcessId >= m_Data.m_AchieveProcess.Value.ProcessId )
			{
				
			}
		}
	}
	private void SetBtnState()
	{
		// Starts disabled on every refresh; only the claimable case below enables it.
		m_RecvBtn.SetEnabled( false );

		if( m_Data.m_bAheadState )			// 선행조건에 만족하느냐.
		{
			m_RecvBtn.SetText( 6104 );

			if( m_Data.m_AchieveInfo != null )
			{
				// A saved ProcessId at or past this row's step means this reward was already
				// received.
				if( m_Data.m_AchieveInfo.Value.ProcessId >= m_Data.m_AchieveProcess.Value.ProcessId )
				{
					m_RecvBtn.SetText(8052);							// 받기 완료
				}
				else if( m_Data.m_AchieveInfo.Value.ProcessId == m_Data.m_iBeforeId  )			// 단계가 이전 단계일때 진행도를 채웠다면 => 받기
				{
					// The button is enabled only when the saved record sits on the step just
					// before this one and its progress has reached this step's required Progress,
					// e.g. required 10 and saved 12 enables it.
					if( m_Data.m_AchieveProcess.Value.Progress <= m_Data.m_AchieveInfo.Value.Progress )	
					{
						m_RecvBtn.SetEnabled( true );
						m_RecvBtn.SetText(8051);						// 받기
					}					
				}
			}
		}
		else
		{
			m_RecvBtn.SetText(8050);			// 미달성
		}
	}

	public void OnBtnRecvClick()
	{	
		// No request is sent while the achievement network lock is held.
		if(Global.NetworkMgr.IsNetLock( ENET_LOCK.ACHIEVE ) == false)
		{
			Global.NetworkMgr.ReqRewardAchieve( m_Data.m_AchieveProcess.Value.ProcessId , m_Data.m_AchieveDef.Value.Id );
		}
	}
}
