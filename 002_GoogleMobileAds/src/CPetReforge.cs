/*
 * Drives a reforge panel for one target item. SetReforgeInfo locks the target and shows its level,
 * experience and abilities; SelectMaterialItem locks a material into a free slot and adds its
 * experience and price to running totals; OnClickMaterialIcon releases a material and subtracts
 * them again. m_Exp holds the target's own experience plus that of every selected material, and it
 * is walked through the reforge table to preview how many levels would be gained. Init_Reforge
 * must run before any other method. ReforgeSend checks the network lock, money and hero level
 * before requesting the reforge, and UpdateResult reloads the target after the work effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class CPetReforge : MonoBehaviour
{
	/// <summary>
	/// Pairs a material slot's locked item with the icon that shows it; Item is null when the slot
	/// is free.
	/// </summary>
	private struct SMaterialItemInfo
	{
		public CItem 	Item;
		public	CIcon2D	Icon;
	}


	public CPetWindow m_PetWindow;
	
	public GameObject		m_ReforgeIconPos;
	CIcon2D		m_ReforgeIcon;

	public GameObject[]	m_MaterialIconPos;
	public UISlider		m_ReforgeExpSlider;
	public UISlider		m_NextReforgeExpSlider;
	public UILabel		m_ReforgeExp;
	public UILabel		m_ReforgeLevel;
	public UILabel		m_ReforgeName;
	public UILabel		m_ReforgeInfo;			// 관련 능력치

	public UILabel		m_ErrLabel;
	
	public GameObject		m_CostIconPos;
	public UILabel			m_CostLabel;
	CIcon2D m_CostIcon = null;
	
	// Private
	SMaterialItemInfo[]	m_MaterialInfo;
	/// <summary>
	/// Number of occupied material slots; SelectMaterialItem refuses new materials once this equals
	/// the array length.
	/// </summary>
	int					m_MaterialCount;
	/// <summary>
	/// Sum over the selected materials of experience times the target's PriceRate, truncated
	/// separately for each material.
	/// </summary>
	ulong				m_Price;
	/// <summary>
	/// Starts at the target's own reforge experience, so m_Exp minus GetReforgeExp is the
	/// experience the materials add.
	/// </summary>
	uint				m_Exp;
	
	public CItem m_ReforgeItem;

	/// <summary>
	/// The material slots and their icons are rebuilt on every call, while the target and cost
	/// icons are created only the first time.
	/// </summary>
	public void Init_Reforge()
	{
		if( null == m_ReforgeIcon )
		{
			m_ReforgeIcon = Global.WindowMgr.CreateIcon2D(m_ReforgeIconPos, null, null).GetComponent<CIcon2D>();
			m_ReforgeIcon.SetSize(150, 150);
		}

		m_MaterialInfo = new SMaterialItemInfo[m_MaterialIconPos.Length];
		for( int i = 0; i < m_MaterialIconPos.Length; ++i )
		{
			m_MaterialInfo[i].Item = null;
			m_MaterialInfo[i].Icon = Global.WindowMgr.CreateIcon2D(m_MaterialIconPos[i], this, "OnClickMaterialIcon").GetComponent<CIcon2D>();
			m_MaterialInfo[i].Icon.SetSize(64, 64);
		}
		
		if( null == m_CostIcon )
		{
			m_CostIcon = Global.WindowMgr.CreateIcon2D( m_CostIconPos, null, null ).GetComponent<CIcon2D>();
			m_CostIcon.SetSize( 60, 60 );
			m_CostIcon.SetMatchingLabel( CBaseIcon.ELABEL.BottomRight, m_CostLabel );
			// The cost label shows the amount with an x prefix and thousands separators.
			m_CostIcon.SetCountStringFormat( "x{0:n0}" );
		}

		GlobalUtill.GameObjectActive( m_ErrLabel, false );

	}

	public void OnReforgeCloseBtn()
	{
		m_PetWindow.CloseReforge( m_ReforgeItem );
		
		Clear_Reforge();
	}
	
	// Send	
	public void OnSendReforgeBtn()
	{
		ReforgeSend();
	}

	
	// Clear ( 창 닫을시 )
	public void Clear_Reforge()
	{
		// Unlocks the target and every material before forgetting them, then zeroes the totals;
		// SetReforgeInfo sets m_Exp again afterwards.
		if( null != m_ReforgeItem )
			m_ReforgeItem.SetLock( false, true );
		
		m_ReforgeItem = null;		
		for( int i = 0; i < m_MaterialInfo.Length; ++i )
		{
			if( null != m_MaterialInfo[i].Item )
				m_MaterialInfo[i].Item.SetLock( false, true );
			
			m_MaterialInfo[i].Item = null;
			m_MaterialInfo[i].Icon.Reset();
		}
		m_MaterialCount = 0;
		m_Price = 0;
		m_Exp = 0;
		m_ReforgeInfo.text = string.Empty;
		m_CostIcon.Reset();
	}
	
	// 강화할 아이템 셋팅
	public void SetReforgeInfo( CItem Item )
	{
		// Clearing first unlocks any previous target and materials.
		Clear_Reforge();
		
		m_ReforgeItem = Item;
		
		m_ReforgeItem.SetLock( true, true );			// CItem, Lock ( Inner )
		
		m_ReforgeIcon.SetItem( Item );				// Icon, Image
		m_ReforgeName.text = IGlobal.DataMgr.GetNameText( Item.ItemDef.Value.NameId );	// Text Name
		m_ReforgeLevel.text = string.Format( "Lv.{0}", Item.GetReforgeLev() );					// Text Level	- Lv.1
		m_ReforgeExp.text = string.Format( "{0:n0} / {1:n0}", 
		                                  Item.GetReforgeExp(),
		                                  Item.ItemReforgeDef.Value.Exp );						// Text Exp		- 250 / 1000
		
		m_NextReforgeExpSlider.value = 0;								// 현재 선택한 아이템이 올리는 경험치 Slider
		m_ReforgeExpSlider.value = ((float)Item.GetReforgeExp() / (float)Item.ItemReforgeDef.Value.Exp);					// Reforge Exp Slider
		m_Exp = Item.GetReforgeExp();
		
		// 강화 레벨이 max 상태일 때;
		SItemReforge? ItemReforge = IGlobal.DataMgr.GetItemReforge( Item.ItemDef.Value.ReforgeId, (byte)(Item.GetReforgeLev() + 1) );
		// A missing table entry for the next level means the target is at its top level, so the
		// experience text and slider are overridden.
		if ( false== ItemReforge.HasValue )
		{
			m_ReforgeExp.text = "MAX";										// Text Exp		- max
			m_ReforgeExpSlider.value = 1;									// Exp Slider  - max
		}


		if( null != Global.HERO )
		{
			// The error label is shown while the target's reforge level has reached the hero's
			// level; ReforgeSend enforces the same rule.
			if( Item.GetReforgeLev() >= Global.HERO.ObjectInfo.m_Lev )
			{
				GlobalUtill.GameObjectActive( m_ErrLabel, true );
			}
			else
			{
				GlobalUtill.GameObjectActive( m_ErrLabel, false );
			}
		}

		// Passing 0 shows the current abilities without a level preview.
		SetAbilityText(0);
	}

	/// <summary>
	/// Returns the first free slot, or -1 when every slot is full.
	/// </summary>
	private int EmptyMaterialSlot()
	{
		for( int i = 0; i < m_MaterialInfo.Length; ++i )
		{
			if( null == m_MaterialInfo[i].Item )
				return i;
		}
		
		return -1;	
	}


	/// <summary>
	/// Requires m_ReforgeItem to be set; the target is at its top level when the table has no entry
	/// for the next level.
	/// </summary>
	public bool IsMaxLevel()
	{
		SItemReforge? ItemReforge = IGlobal.DataMgr.GetItemReforge( m_ReforgeItem.ItemDef.Value.ReforgeId, (byte)(m_ReforgeItem.GetReforgeLev() + 1) );
		if ( true == ItemReforge.HasValue )
		{
			return false;
		}

		return true;
	}
	
	// 소모할 아이템 선택
	public void SelectMaterialItem( CItem MaterialItem )
	{
		if( false == m_ReforgeItem.ItemReforgeDef.HasValue )
			return;
		
		if( m_MaterialInfo.Length == m_MaterialCount )
			return;
		
		if( null == MaterialItem )
			return;
		
		// This class locks the target and every chosen material, so those are refused here.
		if( true == MaterialItem.IsLock() )
			return;	// 현재 선택 Lock Item
		
		if( 0 == MaterialItem.ItemDef.Value.Exp )
			return;

		
		int nMaterialSlot = EmptyMaterialSlot();
		
		if( 0 > nMaterialSlot )
			return;
		
		
		// At the top level, materials are still accepted until the current level's experience is
		// full.
		SItemReforge? TargetReforgeDef = IGlobal.DataMgr.GetItemReforge( m_ReforgeItem.ItemDef.Value.ReforgeId, (byte)(m_ReforgeItem.GetReforgeLev() + 1));
		if( false == TargetReforgeDef.HasValue )
		{
			TargetReforgeDef = IGlobal.DataMgr.GetItemReforge( m_ReforgeItem.ItemDef.Value.ReforgeId, m_ReforgeItem.GetReforgeLev() );
			if( false == TargetReforgeDef.HasValue )
				return;

			if( (uint)m_ReforgeItem.GetReforgeExp() >= TargetReforgeDef.Value.Exp )
				return;
		}


		// The total may not exceed the summed Exp of every level from the current one up to one
		// below the hero level. For example, at reforge level 3 and hero level 5, with Exp 100 for
		// level 3 and 200 for level 4, the cap is 300; a total of 320 shows the notice and the
		// material is not taken.
		if( Global.HERO != null )
		{
			uint nAddExp = GetMaterialItemExp(MaterialItem);
			uint nTargetExp = m_Exp + (uint)nAddExp;
			uint nMinExp = 0;
			for( int nForLev = m_ReforgeItem.GetReforgeLev(); nForLev < Global.HERO.ObjectInfo.m_Lev; ++nForLev )
			{
				SItemReforge? NextReforgeDef = IGlobal.DataMgr.GetItemReforge( m_ReforgeItem.ItemDef.Value.ReforgeId, (byte)(nForLev) );
				if( false == NextReforgeDef.HasValue )
				{
					continue;
				}

				nMinExp += NextReforgeDef.Value.Exp;
			}

			if( nTargetExp > nMinExp )
			{
				Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(1280));
				return;
			}
		}


		// Condition
		if( m_ReforgeItem.ItemReforgeDef.Value.ItemId != MaterialItem.m_ItemDefID )
		{
			if( m_ReforgeItem.ItemReforgeDef.Value.ItemType != 0)
			{
				if( MaterialItem.ItemDef.Value.Type != m_ReforgeItem.ItemReforgeDef.Value.ItemType )
					return;

				if( m_ReforgeItem.ItemReforgeDef.Value.ItemSubType != 0)
				{
					if( MaterialItem.ItemDef.Value.SubType != m_ReforgeItem.ItemReforgeDef.Value.ItemSubType )
						return;
				}
			}
		}
		
		// Icon
		m_MaterialInfo[nMaterialSlot].Item = MaterialItem;
		m_MaterialInfo[nMaterialSlot].Item.SetLock( true, true );
		
		// The slot index stored in Data lets OnClickMaterialIcon find this slot.
		m_MaterialInfo[nMaterialSlot].Icon.Data = nMaterialSlot;
		m_MaterialInfo[nMaterialSlot].Icon.SetItem( m_MaterialInfo[nMaterialSlot].Item, m_MaterialInfo[nMaterialSlot].Item.GetItemCount() );
		
		
		uint AddExp = GetMaterialItemExp( m_MaterialInfo[nMaterialSlot].Item );			// 개별 소모 reforgeDef exp
		ulong AddPrice = (ulong)( (float)AddExp * m_ReforgeItem.ItemReforgeDef.Value.PriceRate );// 개별 소모 price ( 소모아이템 exp * 강화가격 비율 )

		{
			m_Price += AddPrice;		// 총 소모 price

			m_Exp += AddExp;			// 총 소모 exp

			
			// Subtracts each level's Exp from the total, starting at the current level, until
			// nothing remains. LevelCount is then reduced by one unless the total ended at exactly
			// zero. For example, at level 2 with m_Exp 350 and Exp 100, 200 and 300 for levels 2
			// to 4: 350 becomes 250, then 50, then -250 after three steps, so LevelCount is 2.
			int LastExp = (int)m_Exp;
			byte BaseLevel = m_ReforgeItem.GetReforgeLev();
			int LevelCount = 0;
			while( LastExp > 0 )	// Exp
			{
				SItemReforge? TargetReforge = IGlobal.DataMgr.GetItemReforge( m_ReforgeItem.ItemDef.Value.ReforgeId,
				                                                              (byte)(BaseLevel++) );
				if( true == TargetReforge.HasValue )
				{
					LastExp -= (int)TargetReforge.Value.Exp;
				}

				LevelCount++;

				// Missing table entries still count as a step without lowering the total, so the
				// walk is cut off after 256 steps.
				if( LevelCount > 255 )
				{
					break;
				}
			}
			LevelCount = ( 0 == LastExp ) ? LevelCount : LevelCount - 1;

			// Set Exp Text
			if( 0 < LevelCount )
			{
				// The bracketed hex codes are label colour tags; the green parts show the
				// experience the materials add and the level gain.
				m_ReforgeExp.text = string.Format( "[FFFFFF]{0}[00ff00]+{1}[FFFFFF] / {2} [00FF00]\n(▲Lv.{3})", 
				                                  m_ReforgeItem.GetReforgeExp(),
				                                  (m_Exp - m_ReforgeItem.GetReforgeExp()),
				                                  m_ReforgeItem.ItemReforgeDef.Value.Exp,
				                                  LevelCount );
			}
			else
			{
				m_ReforgeExp.text = string.Format( "[FFFFFF]{0}[00ff00]+{1}[FFFFFF] / {2}", 
				                                  m_ReforgeItem.GetReforgeExp(),
				                                  (m_Exp - m_ReforgeItem.GetReforgeExp()),
				                                  m_ReforgeItem.ItemReforgeDef.Value.Exp );
			}
			
			// Ratio of the total experience to the current level's Exp.
			m_NextReforgeExpSlider.value =  (float)m_Exp / (float)m_ReforgeItem.ItemReforgeDef.Value.Exp; // 현재 선택한 아이템이 올리는 경혐치
			
			SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef( EPOINT_TYPE.EMONEY );
			if( true == PointDef.HasValue )
				m_CostIcon.SetPoint( PointDef, (uint)m_Price );
			

			// The count goes up only after the material has been placed and every display has been
			// updated.
			++m_MaterialCount;
			
			SetAbilityText( (byte)LevelCount );
		}
	}

	/// <summary>
	/// For each ability type with a nonzero polishing value, appends a line from interface text
	/// 3300+i with the current value. When a previewed level has ability data, it also appends text
	/// 3400+i with the gain. Both values are scaled by a factor parsed from text 3500+i in
	/// invariant culture. Ability must hold an entry for every type below ABILLITYTYPE_END.
	/// </summary>
	private void SetAbilityText( byte AddLevel )
	{
		Dictionary<EITEMABILITY_TYPE, float> cTargetLevel = null;
		if( 0 != AddLevel )
		{
			SItemReforge? ReforgeDef = IGlobal.DataMgr.GetItemReforge( m_ReforgeItem.ItemDef.Value.ReforgeId, (byte)(m_ReforgeItem.GetReforgeLev() + AddLevel) );
			if( true == ReforgeDef.HasValue )
			{
				cTargetLevel = IGlobal.DataMgr.GetItemAbilitybyDic(ReforgeDef.Value.AbilityId);
			}
		}

		Dictionary<EITEMABILITY_TYPE, float> Ability = m_ReforgeItem.GetItemPolishingAbility();
		if( null == Ability )
		{
			m_ReforgeInfo.text = string.Empty;
			return;
		}

		StringBuilder Str = new StringBuilder();
		for( int i = 0; i < (int)EITEMABILITY_TYPE.ABILLITYTYPE_END; ++i )
		{
			float TargetAbility = (float)Ability[(EITEMABILITY_TYPE)i];
			float nValue = m_ReforgeItem.GetReforgeAbility_Polishingability((EITEMABILITY_TYPE)i);
			// When AddLevel is 0, cTargetLevel is still null here.
			float TargetLevel = Global.ItemMgr.Calculate_Ability( (EITEMABILITY_TYPE)i, cTargetLevel, m_ReforgeItem.GetItemPolishingAbility() );
			if( 0 != TargetAbility )
			{
				// This text must parse as a number, or Convert.ToSingle throws.
				float Add = Convert.ToSingle(IGlobal.DataMgr.GetInterFaceText((uint)(3500+i)), System.Globalization.CultureInfo.InvariantCulture);
				
				if( 0 < Str.Length )
					Str.Append('\n');
				
				if( 0 != TargetLevel )
				{
					Str.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)(3300+i)), (TargetAbility+nValue)*Add );
					Str.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)(3400+i)), (TargetLevel-nValue)*Add );
				}
				else
				{
					Str.AppendFormat(IGlobal.DataMgr.GetInterFaceText((uint)(3300+i)), (TargetAbility+nValue)*Add );
				}
			}
		}
		
		m_ReforgeInfo.text = Str.ToString();
	}
	
	
	// 강화 필요 경혐치
	protected uint GetMaterialItemExp( CItem MaterialItem ) 
	{
		// A material with a ReforgeId yields its Exp times the MinItemAmount of its own reforge
		// entry at its level, or 0 when that entry is missing or either amount is zero. Any other
		// material yields Exp times stack count; for example, Exp 50 on a stack of 4 gives 200.
		if( null == MaterialItem )
			return 0;
		
		if( false == MaterialItem.ItemDef.HasValue )
			return 0;
		
		if( 0 < MaterialItem.ItemDef.Value.ReforgeId )
		{
			SItemReforge? MaterialReforgeDef = IGlobal.DataMgr.GetItemReforge( MaterialItem.ItemDef.Value.ReforgeId, MaterialItem.GetReforgeLev() );
			if( true == MaterialReforgeDef.HasValue )
			{
				if( 0 < MaterialReforgeDef.Value.MaxItemAmount )	// 조합류 아이템은 exp 없음
				{
					ushort ExpItemAmount = MaterialReforgeDef.Value.MinItemAmount;
					if( 0 < ExpItemAmount )
					{
						SItemDEF? MaterialItemDef = MaterialItem.ItemDef;
						if( true == MaterialItemDef.HasValue )
							return (uint)(MaterialItemDef.Value.Exp * ExpItemAmount);
					}
				}
			}
		}
		else
		{
			return MaterialItem.ItemDef.Value.Exp * MaterialItem.GetItemCount();
		}

		return 0;
	}
	
	// 강화 소모 아이템 종류 ( OnClick시 )
	public void OnClickMaterialIcon( CBaseIcon Icon )
	{
		// Reverses SelectMaterialItem for the slot in Icon.Data: it unlocks the material, then
		// subtracts the same experience and price and recomputes every display.
		if( null == Icon )
			return;
		
		if( null == m_ReforgeItem )
			return;
		
		if( false == m_ReforgeItem.ItemReforgeDef.HasValue )
			return;

		if( null == m_MaterialInfo )
			return;
		
		int MSId = (int)Icon.Data;
		if( MSId >= m_MaterialInfo.Length )
			return;
		
		if( null == m_MaterialInfo[MSId].Item )
			return;
		
		if( false == m_MaterialInfo[MSId].Item.ItemDef.HasValue )
			return;
		
		
		m_MaterialInfo[ MSId ].Item.SetLock( false, true );
		m_MaterialInfo[ MSId ].Icon.Reset();
		


		uint SubExp = GetMaterialItemExp( m_MaterialInfo[MSId].Item );								// 개별 소모 아이템 Exp
		ulong SubPrice = (ulong)( (float)SubExp * m_ReforgeItem.ItemReforgeDef.Value.PriceRate ); // 개별 소모 Money		( 소모아이템 exp * 강화가격 비율 )
		{
			m_Price -= SubPrice;	// 가격 : 소모아이템 Exp * 강화가격 비율
			
			m_Exp -= (uint)SubExp;	// 총 소모 Exp
			
			
			// 상승수치별 레벨
			int LastExp = (int)m_Exp;
			// This is the same level walk as in SelectMaterialItem.
			byte BaseLevel = m_ReforgeItem.GetReforgeLev();
			int LevelCount = 0;
			while( LastExp > 0 )	// Exp
			{
				SItemReforge? TargetReforge = IGlobal.DataMgr.GetItemReforge( m_ReforgeItem.ItemDef.Value.ReforgeId,
				                                                              (byte)(BaseLevel++) );
				if( true == TargetReforge.HasValue )
				{
					LastExp -= (int)TargetReforge.Value.Exp;
				}

				LevelCount++;
				
				if( LevelCount > 255 )
				{
					break;
				}
			}
			LevelCount = ( 0 == LastExp ) ? LevelCount : LevelCount - 1;
			
			
			
			// Set Text
			if( 0 < LevelCount )
			{
				m_ReforgeExp.text = string.Format( "[FFFFFF]{0}[00ff00]+{1}[FFFFFF] / {2} [00FF00]\n(▲Lv.{3})", 
				                                  m_ReforgeItem.GetReforgeExp(),
				                                  (m_Exp - m_ReforgeItem.GetReforgeExp()),
				                                  m_ReforgeItem.ItemReforgeDef.Value.Exp,
				                                  LevelCount );
			}
			else if( m_Exp != m_ReforgeItem.GetReforgeExp() )
			{
				m_ReforgeExp.text = string.Format( "[FFFFFF]{0}[00ff00]+{1}[FFFFFF] / {2}", 
				                                  m_ReforgeItem.GetReforgeExp(),
				                                  (m_Exp - m_ReforgeItem.GetReforgeExp()),
				                                  m_ReforgeItem.ItemReforgeDef.Value.Exp );

			}
			else
			{
				m_ReforgeExp.text = string.Format( "[FFFFFF]{0} / {1}", 
				                  m_ReforgeItem.GetReforgeExp(),
				                  m_ReforgeItem.ItemReforgeDef.Value.Exp );

			}

			m_NextReforgeExpSlider.value =  (float)m_Exp / (float)m_ReforgeItem.ItemReforgeDef.Value.Exp; // 바로 재계산
			
			SPointDEF? PointDef = IGlobal.DataMgr.GetPointDef( EPOINT_TYPE.EMONEY );
			if( true == PointDef.HasValue )
				m_CostIcon.SetPoint( PointDef, (uint)m_Price );
			
			
			// The slot is freed only after GetMaterialItemExp has read the item.
			m_MaterialInfo[MSId].Item = null;
			
			m_MaterialCount--;
			
			SetAbilityText( (byte)LevelCount );
		}
	}
	
	// Send ( 강화 발동 )
	private void ReforgeSend()
	{
		// Nothing is sent while any network lock is set, with no material selected, when the
		// hero's money check on m_Price fails, or when the target level has reached the hero
		// level.
		if( true == Global.NetworkMgr.IsNetLock() )
			return;

		List<short> SendItemList = new List<short>();
		for( int i = 0; i < m_MaterialInfo.Length; ++i )
		{
			if( null != m_MaterialInfo[i].Item )
			{
				// Slot positions are narrowed to short for the request.
				SendItemList.Add((short)m_MaterialInfo[i].Item.m_SlotPos);
			}
		}
		
		if( 0 == SendItemList.Count )
			return;
		
		if( null!=Global.HERO && false==Global.HERO.Money.CheckPoint( EPOINT_TYPE.EMONEY, (long)m_Price, true ) )
			return;

		
		if( null != Global.HERO )
		{
			if( m_ReforgeItem.GetReforgeLev() >= Global.HERO.ObjectInfo.m_Lev )
			{
				GlobalUtill.GameObjectActive( m_ErrLabel, true );
				return;
			}
			else
			{
				GlobalUtill.GameObjectActive( m_ErrLabel, false );
			}
		}


		// The waiting window is shown before the request goes out.
		Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

		Global.NetworkMgr.ReqReforgeItem( m_ReforgeItem.m_SlotPos, SendItemList );

		Global.ItemMgr.HideToolTip();
	}

	public void UpdateResult()
	{
		// ShowResult runs as the effect's callback, with 1.3f passed along.
		CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
		Window.ShowWorkEffect( gameObject, ShowResult, 1.3f );
	}
	
	private void ShowResult()
	{
		CDirectorWindow Window = Global.WindowMgr.GetDynamicWindow<CDirectorWindow>(EWINDOW_ID.DirectorWindow);
		if( null == Window )
			return;

		// Clear_Reforge nulls the field, but the argument still holds the item, so the same target
		// is reloaded with fresh level and experience and its materials cleared.
		SetReforgeInfo( m_ReforgeItem );
	}
}
