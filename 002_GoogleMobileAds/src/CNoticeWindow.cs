/*
 * Drives an on-screen notice overlay with three independent channels: an item/booty pop-up, a
 * sliding right-side text notice, and stacked point counters. Item and booty entries are pushed
 * into lists, merged when they match, and shown one at a time; named coroutines time the scale
 * tween forward, hold, reverse, and then CheckShowObj pulls the next entry. An item that beats the
 * equipped gear score, or a usable gasha, pauses the chain until OnBtnEquip or OnBtnPass runs
 * RestartItemShow. Right notices advance on tween-finish callbacks. Point counters are keyed by
 * type, and each one expires 3 seconds after its last update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CNoticeWindow : CWindow
{
	public struct SNoticInfo
	{
		public ENoticType	Type;
		public ushort		Id;
		public uint			SpriteId;
		public string		Notic;
	};

	public struct SNoticItemInfo
	{
		public SItemDEF?	Def;
		public ushort		ItemCount;
		public ushort		ItemPos;
	};

	public struct SNoticeBootyCollectInfo
	{
		public SBootyDEF?	Def;
		public ushort		ItemCount;
	};

	public struct SPointNotice
	{
		public EPointNoticType	Type;
		public GameObject		PointNotice;
		public TweenCountPoint Point;
		public float			ShowEndTime;
	};

	/// <summary>
	/// Selects the pop-up layout: ItemGetInfo is a 100-high panel with no button, while ItemEquip
	/// and ItemUse use a 180-high panel with a button and wait for input.
	/// </summary>
	enum EShowItemType
	{
		ItemGetInfo	= 0,
		ItemEquip	= 1,
		ItemUse		= 2,
	};

	/// <summary>
	/// Pending item entries, consumed from index 0 so they show in push order.
	/// </summary>
	private List<SNoticItemInfo>				m_NoticItemInfo = new List<SNoticItemInfo>();
	private List<SNoticeBootyCollectInfo>		m_NoticBootyInfo = new List<SNoticeBootyCollectInfo>();

	public GameObject m_IconPos;
	private CIcon2D m_ItemIcon;
	public TweenScale m_ItemTweenScale;
	public UILabel m_ItemName;
	public UILabel m_ItemFightingPower;
	public UISprite				m_ItemBack;

	public GameObject m_ItemEquip;
	public UILabel m_ItemEquipBtnLable;

	private Queue<SNoticInfo>	m_NoticInfo = new Queue<SNoticInfo>();
	public TweenPosition m_RightNoticeTweenPosition;
	public UISprite m_RightNoticeSprite;
	public UI2DSprite m_RightNoticeSprite2D;
	public UILabel m_RightNoticeText1;
	public UILabel m_RightNoticeText2;

	/// <summary>
	/// True while the item/booty channel is busy, so PopItem and PopBooty do nothing; only
	/// CheckShowObj (once both lists are empty) and Clear reset it.
	/// </summary>
	private bool	m_ItemShow = false;
	private bool	m_NoticShow = false;
	private SNoticInfo	m_CurNotic;

	private Dictionary<EPointNoticType, SPointNotice>	m_PointNoticeList = new Dictionary<EPointNoticType, SPointNotice>();
	public GameObject m_PointNotice;
	public GameObject m_PointNotice_Prefab;
	private bool m_bPointCheck = false;

	/// <summary>
	/// Tracks whether AddDisplayPopup has registered this window, so PopDisplayStack is called at
	/// most once per registration.
	/// </summary>
	private		bool	isOpenPopup = false;

	/// <summary>
	/// Set when the equip/use button is shown; it blocks ShowItem and stops the automatic hide
	/// timer until RestartItemShow clears it.
	/// </summary>
	bool    m_WaitingInputNoticeItem = false;
	/// <summary>
	/// Slot and count captured by SetShowItem for OnBtnEquip to act on later.
	/// </summary>
	ushort m_EquipItemCount = 0;
	ushort m_EquipItemPos = 0;

	override protected void InitWindow()
	{
		m_ItemIcon	= Global.WindowMgr.CreateIcon2D( m_IconPos, null, null ).GetComponent<CIcon2D>();
	}

	public override void OnActive (bool bActive)
	{
		base.OnActive (bActive);
		
		// Each activation starts from empty queues and destroys any leftover point-counter
		// children.
		if(bActive == true)
		{
			Clear ();
			PointNoticeCler();
		}
	}

	public override bool AndroidBackBtn()
	{
		// Clearing the flag first means RestartItemShow skips its PopDisplayStack call; returning
		// true reports the back press as handled.
		if(isOpenPopup == true)
		{
			isOpenPopup = false;
		}

		OnBtnPass();

		return true;
	}

	public void Clear()
	{
		m_NoticItemInfo.Clear();
		m_NoticBootyInfo.Clear();
		m_NoticInfo.Clear();

		// A pop-up that is waiting for a button press stays visible; any other pop-up is rewound
		// and hidden.
		if(gameObject.activeSelf == true)
		{
			if(m_WaitingInputNoticeItem == true)
			{
				m_ItemTweenScale.gameObject.SetActive(true);
			}
			else
			{
				m_ItemTweenScale.ResetToBeginning();
				m_ItemTweenScale.gameObject.SetActive(false);
			}

			m_RightNoticeTweenPosition.ResetToBeginning();
			m_RightNoticeTweenPosition.gameObject.SetActive(false);
		}

		m_ItemShow = false;
		m_NoticShow = false;

		// Hides the point-counter parent; AddPointNotice turns it back on.
		m_PointNotice.gameObject.SetActive(false);
	}

	public void PushItem( SItemDEF? Def, ushort ItemCount, ushort SlotPos )
	{
		// Def must be non-null because Def.Value is read before any check. Only stackable
		// definitions (Amount > 1) merge, and only with an entry of the same id in the same slot;
		// for example, pushes of counts 2 and 4 for id 5 in slot 3 become a single entry of 6.
		if( Def.Value.Amount > 1 )
		{
			for( int i=0; i<m_NoticItemInfo.Count; ++i )
			{
				SNoticItemInfo Info = m_NoticItemInfo[i];
				if( Info.Def.Value.Id == Def.Value.Id && SlotPos == Info.ItemPos )
				{
					// List elements are struct copies, so the modified copy is written back by
					// index.
					Info.ItemCount += ItemCount;
					m_NoticItemInfo[i] = Info;
					return;
				}
			}
		}

		SNoticItemInfo NoticItemInfo;
		NoticItemInfo.Def = Def;
		NoticItemInfo.ItemCount = ItemCount;
		NoticItemInfo.ItemPos = SlotPos;
		m_NoticItemInfo.Add( NoticItemInfo );
	}
	
	public void PushBooty( SBootyDEF? Def, ushort ItemCount )
	{
		if( Def == null )
		{
			return;
		}

		// Booty merges by id alone, with no slot involved.
		for( int i=0; i<m_NoticBootyInfo.Count; ++i )
		{
			SNoticeBootyCollectInfo Info = m_NoticBootyInfo[i];
			if( Info.Def.Value.Id == Def.Value.Id )
			{
				Info.ItemCount += ItemCount;
				m_NoticBootyInfo[i] = Info;
				return;
			}
		}
		
		SNoticeBootyCollectInfo NoticItemInfo;
		NoticItemInfo.Def = Def;
		NoticItemInfo.ItemCount = ItemCount;
		m_NoticBootyInfo.Add( NoticItemInfo );
	}

	/// <summary>
	/// Only starts the channel when it is idle; later entries are pulled by CheckShowObj after each
	/// pop-up finishes.
	/// </summary>
	public void PopItem()
	{
		if( m_ItemShow == true || m_NoticItemInfo.Count == 0 )
		{
			return;
		}

		if( ShowItem() == true )
		{
			m_ItemShow = true;
		}
	}

	public void PopBooty()
	{
		if( m_ItemShow == true || m_NoticBootyInfo.Count == 0 )
		{
			return;
		}
		
		if( ShowBooty() == true )
		{
			m_ItemShow = true;
		}
	}

	public bool ShowItem()
	{
		if (Global.HERO == null)
			return false;

		if( m_NoticItemInfo.Count == 0 )
		{
			return false;
		}

        if (m_WaitingInputNoticeItem == true)
        {
            return false;
        }

		// The entry is removed before SetShowItem runs, so an entry with a null Def is dropped
		// rather than retried.
		SNoticItemInfo Def = m_NoticItemInfo[0];
		m_NoticItemInfo.RemoveAt(0);


		if(SetShowItem(Def) == true)
		{
			m_ItemTweenScale.gameObject.SetActive(true);
			m_ItemTweenScale.PlayForward();

			StopCoroutine("Coroutine_ItemShowTime");
            StopCoroutine("Coroutine_ItemShowStart");
			// Coroutines are started by name so the StopCoroutine calls above can cancel pending
			// timers from an earlier pop-up.
			StartCoroutine("Coroutine_ItemShowStart", false);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the equip slot from the item's limit record when the hero passes every limit; a
	/// Class, MinLev or MaxLev of 0 means no restriction. For example, MinLev 10 and MaxLev 0 with
	/// hero level 12 passes. ITEM_EQUIP_MAX means the item cannot be equipped.
	/// </summary>
	private	EITEM_EQUIP TryEqupItem( SItemDEF? ItemDef )
	{
		SItemLimit? Limit = IGlobal.DataMgr.GetItemLimit( ItemDef.Value.LimitId );
		if( Limit != null )
		{
			bool bLimitOK = true;
			//직업
			if( Limit.Value.Class > 0 )
			{
				if( Global.HERO.ObjectInfo.m_Class != (uint)Limit.Value.Class )
				{
				    bLimitOK = false;
				}
			}
			
			//최소 제한 레벨 체크
			if( Limit.Value.MinLev > 0 )
			{
				if( Global.HERO.ObjectInfo.m_Lev < Limit.Value.MinLev )
				{
					bLimitOK = false;
				}
			}
			
			//최대 제한 레벨 체크
			if( Limit.Value.MaxLev > 0 )
			{
				if( Global.HERO.ObjectInfo.m_Lev > Limit.Value.MaxLev )
				{
					bLimitOK = false;
				}
			}
			
			if( true == bLimitOK )
			{
				return (EITEM_EQUIP)Limit.Value.Equip;
			}
		}
		
		return EITEM_EQUIP.ITEM_EQUIP_MAX;
	}

	bool SetShowItem( SNoticItemInfo NoticItemInfo )
	{
		SItemDEF? ItemDef = NoticItemInfo.Def;
		if( ItemDef == null )
		{
			return false;
		}

		CItem Item = Global.ItemMgr.FindItem( NoticItemInfo.ItemPos );

		// Shows the inventory instance at the slot when it exists, otherwise only the definition.
		if( Item != null )
		{
			m_ItemIcon.SetItem( Item, NoticItemInfo.ItemCount );
		}
		else
		{
			m_ItemIcon.SetItem( NoticItemInfo.Def, NoticItemInfo.ItemCount );
		}

		m_ItemName.text = string.Format( IGlobal.DataMgr.GetInterFaceText(20000), IGlobal.DataMgr.GetNameText(NoticItemInfo.Def.Value.NameId), NoticItemInfo.ItemCount );
		
		bool bEqup = true;
		// Attribute bit 12 turns off the equip and use checks, so the pop-up only shows the gain.
		if( (NoticItemInfo.Def.Value.Attrib & (1<<12)) > 0 )
		{
			bEqup = false;
		}
		
		EShowItemType Type = EShowItemType.ItemGetInfo;
		
		//장착 가능한지 여부 체크
		SItemOwner Owner;
		Owner.Class = (ECHARACTER_CLASS)Global.HERO.ObjectInfo.m_Class;
		Owner.Level = Global.HERO.ObjectInfo.m_Lev;
		
		// CompNewValue holds the score of the item already in the equip slot (-1 if the slot is
		// empty), and CompOldValue holds the score of the received item (0 if it is not found).
		float CompNewValue = -1.0f;
		float CompOldValue = 0.0f;
		
		m_EquipItemPos = 0;
		m_EquipItemCount = 1;
		if( true == bEqup )
		{
			switch( (EITEM_TYPE)NoticItemInfo.Def.Value.Type )
			{
			case EITEM_TYPE.ITEM_TYPE_WEAPON:
			case EITEM_TYPE.ITEM_TYPE_ARMOR:
			case EITEM_TYPE.ITEM_TYPE_ACCESSORY:
			case EITEM_TYPE.ITEM_TYPE_COSTUME:
				{
					EITEM_EQUIP Equip = TryEqupItem( NoticItemInfo.Def );
					if( Equip != EITEM_EQUIP.ITEM_EQUIP_MAX )
					{
						CItem EquipedItem = Global.ItemMgr.FindItem( (ushort)Equip );
						
						if( EquipedItem != null )
						{
							CompNewValue = Global.ItemMgr.Calculate_ItemGearscore( EquipedItem, Owner );
						}
						
						CItem NewItem = Global.ItemMgr.FindItem( NoticItemInfo.ItemPos );
						if( NewItem != null )
						{
							CompOldValue = Global.ItemMgr.Calculate_ItemGearscore( NewItem, Owner );
						}
						
						// Equip is offered only when the received item scores higher. For example,
						// equipped 120 and received 150 offers it; an empty slot (-1) with a
						// received score of 80 also offers it.
						if( CompOldValue > CompNewValue )
						{
							m_EquipItemPos = NoticItemInfo.ItemPos;
							Type = EShowItemType.ItemEquip;
						}
					}
					break;
				}
			case EITEM_TYPE.ITEM_TYPE_TRINKET:
				{
					EITEM_EQUIP Equip = TryEqupItem( NoticItemInfo.Def );
					if( Equip != EITEM_EQUIP.ITEM_EQUIP_MAX )
					{
						CItem EquipedItem = Global.ItemMgr.FindItem( (ushort)Equip );
						
						// A trinket is offered only when its equip slot is empty; scores are not
						// compared.
						if( EquipedItem == null )
						{
							CItem NewItem = Global.ItemMgr.FindItem( NoticItemInfo.ItemPos );
							if( NewItem != null )
							{
								CompOldValue = Global.ItemMgr.Calculate_ItemGearscore( NewItem, Owner );
							}
							
							m_EquipItemPos = NoticItemInfo.ItemPos;
							Type = EShowItemType.ItemEquip;
						}
					}
					break;
				}
			case EITEM_TYPE.ITEM_TYPE_CASH_GASHA:
				{
					// Attribute bit 6 marks a gasha as usable from the pop-up, and the whole
					// received count is used.
					if( (NoticItemInfo.Def.Value.Attrib & (1<<6)) > 0 )
		 			{
						m_EquipItemPos = NoticItemInfo.ItemPos;
						m_EquipItemCount = NoticItemInfo.ItemCount;
		 				Type = EShowItemType.ItemUse;
		 			}
					break;
				}
			}
		}
		
		switch( Type )
		{
		case EShowItemType.ItemGetInfo:
			{
				m_ItemBack.height = 100;
				
				m_ItemEquip.SetActive(false);
				break;
			}
		case EShowItemType.ItemEquip:
			{
				m_ItemBack.height = 180;
				
				m_ItemEquip.SetActive(true);

                m_WaitingInputNoticeItem = true;

				if( CompOldValue > 0.0f || CompNewValue > 0.0f)
				{
					// Shows the received score and its gain over the equipped one, with a negative
					// equipped score counted as 0; for example, 150 and 120 shows 150 and 30.
					m_ItemFightingPower.text = string.Format( IGlobal.DataMgr.GetInterFaceText(20010), (int)CompOldValue, (int)CompOldValue - ((int)(CompNewValue>0?CompNewValue:0)) );
				}
				else
				{
					m_ItemFightingPower.text = string.Empty;
				}
				
				m_ItemEquipBtnLable.text = IGlobal.DataMgr.GetInterFaceText(20008);
				
				// Only the equip layout registers the window as a display popup; the use layout
				// does not.
				if(isOpenPopup == false)
				{
					isOpenPopup = true;						
					Global.WindowMgr.AddDisplayPopup( EWINDOW_ID.NoticeWindow, this );
				}
				
				break;
			}
		case EShowItemType.ItemUse:
			{
				m_ItemBack.height = 180;
				
				m_ItemEquip.SetActive(true);

                m_WaitingInputNoticeItem = true;

				m_ItemFightingPower.text = string.Empty;
				
				m_ItemEquipBtnLable.text = IGlobal.DataMgr.GetInterFaceText(20011);
				
				break;
			}
		}
		return true;
	}

	public bool ShowBooty()
	{
		if( m_NoticBootyInfo.Count == 0 )
		{
			return false;
		}
		
		SNoticeBootyCollectInfo Def = m_NoticBootyInfo[0];
		m_NoticBootyInfo.RemoveAt(0);
		
		SBootyDEF? BootyDef = Def.Def;
		if( BootyDef != null )
		{
			// Booty always uses the plain layout, so it never waits for input and always hides on
			// its timer.
			m_ItemBack.height = 100;
			
			m_ItemEquip.SetActive(false);
			
			m_ItemIcon.SetBooty( Def.Def, Def.ItemCount );
			
			m_ItemName.text = string.Format( IGlobal.DataMgr.GetInterFaceText(20000), IGlobal.DataMgr.GetNameText(Def.Def.Value.NameId), Def.ItemCount );
			
			m_ItemTweenScale.gameObject.SetActive(true);
			
			m_ItemTweenScale.PlayForward();			
			
			StopCoroutine("Coroutine_ItemShowTime");
			StopCoroutine("Coroutine_ItemShowStart");
			StartCoroutine("Coroutine_ItemShowStart", false );
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Closes the popup registration, releases the input wait, reverses the scale tween, and after
	/// the 0.2-second delay in Coroutine_ItemShowStart lets CheckShowObj pull the next entry.
	/// </summary>
	void RestartItemShow()
	{
		if(isOpenPopup == true)
		{
			isOpenPopup = false;
			Global.WindowMgr.PopDisplayStack(false);
		}

        m_WaitingInputNoticeItem = false;
		if( m_ItemTweenScale != null )
		{
			m_ItemTweenScale.PlayReverse();
		}
		
		StopCoroutine("Coroutine_ItemShowStart");
		StartCoroutine("Coroutine_ItemShowStart", true );
	}
	
	IEnumerator Coroutine_ItemShowStart(bool bReverse)
	{
		// The 0.2-second delay lets the scale tween play before the next step.
		yield return new WaitForSeconds( 0.2f );

        if (bReverse == true)
        {
            CheckShowObj();
        }
        else
        {
            // A pop-up that is waiting for a button gets no auto-hide; the chain resumes only from
            // RestartItemShow.
            if (m_WaitingInputNoticeItem == true)
            {
                yield break;
            }
            
            StopCoroutine("Coroutine_ItemShowTime");
            StartCoroutine("Coroutine_ItemShowTime");
        }
	}
	
	IEnumerator Coroutine_ItemShowTime()
	{
		// Holds a plain pop-up for 0.5 seconds (about 0.7 seconds after it appears) before
		// reversing it and chaining to the next entry.
		yield return new WaitForSeconds( 0.5f );		
		m_ItemTweenScale.PlayReverse();
		
		StopCoroutine("Coroutine_ItemShowStart");
		StartCoroutine("Coroutine_ItemShowStart", true );
	}
	
	private void CheckShowObj()
	{
		// Items take priority over booty; booty is shown only once the item list is empty.
		if( m_NoticItemInfo.Count != 0 )
		{
			if( ShowItem() == false )
			{
				// When ShowItem cannot show anything, any popup registration is released so the
				// window does not stay on the display stack.
				if(isOpenPopup == true)
				{
					isOpenPopup = false;
					Global.WindowMgr.PopDisplayStack(false);
				}
			}
		}
		else if( m_NoticBootyInfo.Count != 0 )
		{
			ShowBooty();
		}
		else
		{
			// Both lists are empty, so the channel goes idle and PopItem or PopBooty can start it
			// again.
			m_ItemShow = false;
			m_ItemTweenScale.gameObject.SetActive(false);
		}
	}

	public void OnBtnPass()
	{
		RestartItemShow();	
	}
	
	public void OnBtnEquip()
	{		
        // RestartItemShow shows the next entry only after a delay, so m_EquipItemPos still refers
        // to this pop-up's item when it is read below.
        RestartItemShow();

		CItem EquipItem = Global.ItemMgr.FindItem( m_EquipItemPos );
		if( EquipItem != null )
		{
            if ( EquipItem.IsLock() )
            {
                // A locked item is not equipped or used; an error popup is shown instead.
                Global.NoticeMgr.AddPopUpNotice( IGlobal.DataMgr.GetErrorText(1629) );
            }
            else
            {
				switch( (EITEM_TYPE)EquipItem.ItemDef.Value.Type )
				{
				case EITEM_TYPE.ITEM_TYPE_WEAPON:
				case EITEM_TYPE.ITEM_TYPE_ARMOR:
				case EITEM_TYPE.ITEM_TYPE_ACCESSORY:
				case EITEM_TYPE.ITEM_TYPE_COSTUME:
				case EITEM_TYPE.ITEM_TYPE_TRINKET:
					{
						Global.ItemMgr.UseEquip( EquipItem );
						break;
					}
				case EITEM_TYPE.ITEM_TYPE_CASH_GASHA:
	 				{
						Global.ItemMgr.ItemUse( m_EquipItemPos, m_EquipItemCount, true );
	 					break;
	 				}
				}
            }
		}

		// Resetting the slot stops a repeated press from acting on the same item again.
		m_EquipItemPos = 0;
	}

	public void AddRightNotic_Quest( uint SpriteId, ushort Id, string Notic )
	{
		// When the notice on screen is a quest with the same nonzero id, its text is updated in
		// place instead of queuing a duplicate.
		if( m_NoticShow == true && m_CurNotic.Type == ENoticType.TYPE_QUEST && m_CurNotic.Id != 0  && m_CurNotic.Id == Id )
		{
			m_RightNoticeText2.text = Notic;
		}
		else
		{
			SNoticInfo Info;
			Info.Type = ENoticType.TYPE_QUEST;
			Info.Id = Id;
			Info.Notic = Notic;
			Info.SpriteId = SpriteId;

			m_NoticInfo.Enqueue( Info );
			
			// Display starts only when the channel is idle and this is the only queued notice;
			// otherwise the tween-finish chain reaches it.
			if(m_NoticShow == false && m_NoticInfo.Count == 1 )
			{
				m_NoticShow = true;
				ShowRightNotic();
			}
		}
	}

	public void AddRightNotic( ushort Id, uint SpriteId, string Notic )
	{
		SNoticInfo Info;
		Info.Type = ENoticType.TYPE_DEFAULT;
		Info.Id = Id;
		Info.Notic = Notic;
		Info.SpriteId = SpriteId;
		m_NoticInfo.Enqueue( Info );
		
		if(m_NoticShow == false && m_NoticInfo.Count == 1 )
		{
			m_NoticShow = true;
			ShowRightNotic();
		}
	}

	public void ShowRightNotic()
	{
		// Dequeue throws on an empty queue, so every caller checks the count or has just enqueued.
		m_CurNotic = m_NoticInfo.Dequeue();

		switch( m_CurNotic.Type )
		{
		case ENoticType.TYPE_QUEST:
		case ENoticType.TYPE_DEFAULT:
			// With a sprite id, the code tries an atlas sprite, then a 2D sprite, then no image,
			// and puts the text in the first label. Without one, only the second label is used.
			if( m_CurNotic.SpriteId > 0 )
			{
				if( IGlobal.DataMgr.SetAtlasSprite(m_CurNotic.SpriteId, m_RightNoticeSprite) == false )
				{
					m_RightNoticeSprite.gameObject.SetActive(false);

					if( IGlobal.DataMgr.SetAtlasSprite2D(m_CurNotic.SpriteId, m_RightNoticeSprite2D) == false )
					{
						m_RightNoticeSprite2D.gameObject.SetActive(false);
					}
					else
					{
						m_RightNoticeSprite2D.gameObject.SetActive(true);
					}
				}
				else
				{				
					m_RightNoticeSprite.gameObject.SetActive(true);
					m_RightNoticeSprite2D.gameObject.SetActive(false);
				}

				m_RightNoticeText1.gameObject.SetActive(true);
				m_RightNoticeText1.text = m_CurNotic.Notic;
				m_RightNoticeText2.gameObject.SetActive(false);
			}
			else
			{
				m_RightNoticeSprite.gameObject.SetActive(false);
				m_RightNoticeSprite2D.gameObject.SetActive(false);
				m_RightNoticeText1.gameObject.SetActive(false);
				m_RightNoticeText2.gameObject.SetActive(true);
				m_RightNoticeText2.text = m_CurNotic.Notic;
			}
			break;
		}

		m_RightNoticeTweenPosition.gameObject.SetActive(true);
		m_RightNoticeTweenPosition.PlayForward();
	}

	public void OnRightNoticTweenFinish()
	{
		// In NGUI, UITweener.current is the tweener firing this callback; a positive
		// amountPerDelta means the forward slide just ended, which starts a 1.5-second hold. A
		// finished reverse slide moves to the next notice.
		if( UITweener.current.amountPerDelta > 0 )
		{
			StartCoroutine("Coroutine_RightNoticShowTime");
		}
		else
		{			
			CheckShowRightNotic();
		}
	}
	 
	IEnumerator Coroutine_RightNoticShowTime()
	{
		yield return new WaitForSeconds(1.5f);
		m_RightNoticeTweenPosition.PlayReverse();
	}

	void CheckShowRightNotic()
	{
		if( m_NoticInfo.Count != 0 )
		{
			ShowRightNotic();
		}
		else
		{
			m_NoticShow = false;

			m_RightNoticeTweenPosition.gameObject.SetActive(false);

			// Resetting the current notice stops later quest updates from matching a notice that
			// has already left the screen.
			m_CurNotic.Type = ENoticType.TYPE_DEFAULT;
			m_CurNotic.Id = 0;
			m_CurNotic.SpriteId = 0;
			m_CurNotic.Notic = null;
		}
	}

	public bool SetPointNotice( EPointNoticType Type )
	{
		// Each type has at most one counter child; an existing one counts as success.
		if( m_PointNoticeList.ContainsKey( Type ) == true )
		{
			return true;
		}
		
		GameObject Obj = m_PointNotice_Prefab;
		if( Obj != null )
		{
			Obj = NGUITools.AddChild( m_PointNotice, Obj );
			if( null != Obj )
			{
				NGUITools.SetChildLayer(m_PointNotice.transform, m_PointNotice.layer);
				Obj.SetActive(true);

				UI2DSprite Sprite = Obj.GetComponentInChildren<UI2DSprite>();
				if( null != Sprite )
				{
					EPOINT_TYPE Type2 = GlobalUtill.NoticTypeToType( Type );
					if(Type2 == EPOINT_TYPE.PT_EXP )
					{
						// The experience type uses its own sprite setter; every other type is
						// mapped to a point type.
						IGlobal.DataMgr.SetExpSprite2D(Sprite);
					}
					else
					{
						IGlobal.DataMgr.SetPointSprite2D(Type2, Sprite);
					}
				}
				
				SPointNotice Notic;
				Notic.Type = Type;
				Notic.PointNotice = Obj;

                Notic.ShowEndTime = Time.time + 3.0f;
				
				Notic.Point = Obj.GetComponentInChildren<TweenCountPoint>();

				// A new counter starts at 0 so the first AddPointNotice animates up from zero.
				Notic.Point.from = 0;
				Notic.Point.to = 0;
				
				m_PointNoticeList.Add(Type, Notic);
				
				RePosition();

				return true;
			}
		}

		return false;
	}

	public void AddPointNotice( EPOINT_TYPE Type, long AddPoint )
	{
		AddPointNotice( GlobalUtill.TypeToNoticType(Type), AddPoint );
	}

	public void AddPointNotice( EPointNoticType Type, long AddPoint )
	{	
		// Re-enables the parent that Clear hides.
		if( m_PointNotice.gameObject.activeSelf == false )
		{
			m_PointNotice.gameObject.SetActive(true);
		}
		
		if( SetPointNotice( Type ) == false )
		{
			return;
		}
		
		SPointNotice Notic = m_PointNoticeList[Type];


        // Each addition pushes expiry to 3 seconds from now. The counter animates from its current
        // displayed value to the previous target plus AddPoint; for example, a target of 100 shown
        // mid-tween at 60, plus 50, animates from 60 to 150.
        Notic.ShowEndTime = Time.time + 3.0f;
		Notic.Point.from = Notic.Point.value;
		Notic.Point.to = Notic.Point.to + AddPoint;
		
		Notic.Point.ResetToBeginning();
		Notic.Point.PlayForward();

		m_PointNoticeList[Type] = Notic;

		// Only one polling coroutine runs; it clears the flag itself when no counters remain.
		if( m_bPointCheck == false )
		{
			m_bPointCheck = true;
			StopCoroutine("Coroutine_PointNotice");
			StartCoroutine( "Coroutine_PointNotice" );
		}
	}

	void PointNoticeCler()
	{
		m_bPointCheck = false;
		StopCoroutine("Coroutine_PointNotice");
		// Walks the integer range 0 up to EPNOTIC_MAX, so only keys inside that range are
		// destroyed. Removing is safe here because the loop runs over integers rather than the
		// dictionary.
		for(int i=0; i<(int)EPointNoticType.EPNOTIC_MAX; ++i )
		{
			if( m_PointNoticeList.ContainsKey((EPointNoticType)i) == true )
			{
				GameObject.Destroy(m_PointNoticeList[(EPointNoticType)i].PointNotice);
				m_PointNoticeList.Remove((EPointNoticType)i);
			}
		}
	}

	/// <summary>
	/// Stacks the live counters 30 units apart in type order, closing gaps; for example, types 0
	/// and 3 land at y 0 and y 30.
	/// </summary>
	void RePosition()
	{
		int i = 0;
		for(int j=0; j<(int)EPointNoticType.EPNOTIC_MAX; ++j )
		{
			if( m_PointNoticeList.ContainsKey((EPointNoticType)j) == true )
			{
				SPointNotice Notic = m_PointNoticeList[(EPointNoticType)j];
				if(Notic.PointNotice != null )
				{
					Notic.PointNotice.transform.localPosition = new Vector3(0, 30*i, 0);
					++i;
				}
			}
		}
	}

	IEnumerator Coroutine_PointNotice()
	{
		WaitForSeconds Wait = new WaitForSeconds(0.5f);

		// Every 0.5 seconds, removes counters past their expiry and restacks the rest. After the
		// list empties, the flag is cleared and the loop exits on the next check.
		while(m_bPointCheck == true )
		{
			if(m_PointNoticeList.Count == 0 )
			{
				m_bPointCheck = false;
			}

			for(int i=0; i<(int)EPointNoticType.EPNOTIC_MAX; ++i )
			{
				if( m_PointNoticeList.ContainsKey((EPointNoticType)i ) == true )
				{
					SPointNotice Notic = m_PointNoticeList[(EPointNoticType)i];
					if(Notic.ShowEndTime < Time.time)
					{
						GameObject.Destroy(Notic.PointNotice);
						m_PointNoticeList.Remove((EPointNoticType)i);
					}
				}
			}
			
			RePosition();

			yield return Wait;
		}
	}
}
