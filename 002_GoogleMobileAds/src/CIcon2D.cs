/*
 * Fills a 2D icon's labels and sprites from item, point and booty definitions on top of
 * CBaseIcon's slot system. SetItem clears the icon first by default, then sets the background,
 * count, level label and, for skill-type items, the grade frame. The CItem overload adds the
 * enhance level, the equip marker, and either a sub-grade sprite or a reforge number, all sharing
 * the TopRight slot. SetCountShowOne and SetShowEquip change how later SetCount and SetItem calls
 * behave, so they must be set before those calls.
 */
using UnityEngine;
using System.Text;


public class CIcon2D : CBaseIcon
{
    // 카운트 표시 1라인 보여줄지 처리
    bool m_bCountShowOne = false;
                
    StringBuilder SB = new StringBuilder();
	/// <summary>
	/// Composite format used by SetCount; "{0:n0}" prints the count with group separators, such as
	/// 12,345.
	/// </summary>
	protected 	string      m_CountString = "{0:n0}";
	bool 		m_bShowEquip = true;

	// 데이터를 넣어준다.
	public override object Data
	{
		get { return m_Data; }
		set
		{
			m_Data = value;
		}
	}	

	// 출력되는  글씨 출력
	public void SetCountStringFormat( string str )
	{
		m_CountString = str;
	}

	public void SetCountShowOne( bool bCountShowOne )
	{
		m_bCountShowOne = bCountShowOne;
	}

	//	개수
	public virtual void SetCountText( string Text )
	{		
		SetLabelText( ELABEL.BottomRight, Text );
	}	

	/// <summary>
	/// The count is shown only when it is above the lower bound: with the default bound 1, a count
	/// of 1 hides the label; with SetCountShowOne(true), 1 is shown. A count of 0 is always hidden.
	/// </summary>
	public void SetCount( uint Count )
    {
		SB.Clear();

		int iCountLower = 1;
		if( m_bCountShowOne == true )	iCountLower--;

		if( iCountLower < Count )
        {
			SB.AppendFormat( m_CountString, Count );
			SetCountText( SB.ToString() );
        }
        else
        {
            SetLabelActive(ELABEL.BottomRight, false);
        }
    }

	//	+제련 레벨
	public void SetSpecialView( SItemDEF? Def )
    {
		if( Global.ItemMgr.IsTrySpecialView( Def ) == true )
		{
			bool bNew = false;

			// Whether the Center label existed is checked before SetLabelText, so position, font
			// size and outline are set only the first time that label is filled.
			if( m_LabelList[(int)ELABEL.Center] == null )
			{
				bNew = true;
			}

        	// Def must have a value here; reading Value on an empty nullable throws
        	// InvalidOperationException.
        	SetLabelText(ELABEL.Center, string.Format( "[00FF00]Lv.{0}[-]", Def.Value.Value ) );       

			if( bNew == true )
			{
				m_LabelList[(int)ELABEL.Center].transform.localPosition = new Vector3( m_Width / 2.0f, -15.0f, 0.0f );	
				m_LabelList[(int)ELABEL.Center].fontSize = 18;
				m_LabelList[(int)ELABEL.Center].effectStyle = UILabel.Effect.Outline;
			}						
		}
    }
	
	//	+제련 레벨
	public void SetEnhanced( uint Count )
    {
		SB.Clear();

        if (Count > 0)
        {           
        	SB.AppendFormat("+{0:n0}", Count); 
            SetLabelText(ELABEL.TopLeft, SB.ToString() );
        }
        else
        {
            SetLabelActive(ELABEL.TopLeft, false);
        }
    }	

	//	재련 레벨
	public void SetReforge( uint Reforge )
    {
		SB.Clear();

        if( Reforge > 0)
        {           
			SetSprite( ESPRITE.TopRight, EICON_SPRITE_ID.GRAD_REFORGE, false, true );
			SetSpriteActive( ESPRITE.TopRight, true );

        	SB.AppendFormat("{0:n0}", Reforge); 
            SetLabelText(ELABEL.TopRight, SB.ToString() );
        }
        else
        {
			SetSpriteActive( ESPRITE.TopRight, false );
            SetLabelActive(ELABEL.TopRight, false);
        }
    }

	public void SetSubGrade( EITEM_SUB_GRADE Grade )                
	{	
		// The grade values 1 to 5 each map to a sprite. Any other value leaves 0, which hides the
		// TopRight sprite.
		EICON_SPRITE_ID	GradeSprite = 0;
		switch( Grade )
		{		
		case EITEM_SUB_GRADE.GRADE_1:				GradeSprite = EICON_SPRITE_ID.GRAD_SUB_LEGEND_1;		break;
		case EITEM_SUB_GRADE.GRADE_2:				GradeSprite = EICON_SPRITE_ID.GRAD_SUB_LEGEND_2;		break;
		case EITEM_SUB_GRADE.GRADE_3:				GradeSprite = EICON_SPRITE_ID.GRAD_SUB_LEGEND_3;		break;
		case EITEM_SUB_GRADE.GRADE_4:				GradeSprite = EICON_SPRITE_ID.GRAD_SUB_LEGEND_4;		break;
		case EITEM_SUB_GRADE.GRADE_5:				GradeSprite = EICON_SPRITE_ID.GRAD_SUB_LEGEND_5;		break;
		}		

		// TopRight is shared with SetReforge, so the reforge number label is hidden whenever a
		// sub-grade is shown or cleared.
		SetLabelActive( ELABEL.TopRight, false );

		if( GradeSprite != 0 )
		{
			SetSprite( ESPRITE.TopRight, GradeSprite, false, true );
			SetSpriteActive( ESPRITE.TopRight, true );
		}
		else
		{
			SetSpriteActive( ESPRITE.TopRight, false );
		}					
	}	

	//	장비여부
	public void SetEquip( bool bActive )
    {
		// The sprite is set only when turning on; turning off just hides the existing one.
		if( bActive == true )
		{
        	SetSprite(ESPRITE.BottomLeft, EICON_SPRITE_ID.ICON_EQUIP, true, true ); 
		}
        SetSpriteActive(ESPRITE.BottomLeft, bActive);
    }

	public void SetShowEquip( bool ShowEquip )
	{
		m_bShowEquip = ShowEquip;
		// Hiding also clears a marker already on screen, since SetItem(CItem) stops touching the
		// equip sprite while m_bShowEquip is false.
		if( ShowEquip == false )
		{
			SetEquip( false );
		}
	}
	

	//	체크아이템
	public void SetCheck(bool bActive)
    {
		if( bActive == true )
		{
			SetSprite(ESPRITE.Center_1, EICON_SPRITE_ID.ICON_CHECK, false, true);
		}
        SetSpriteActive(ESPRITE.Center_1, bActive);
    }

    //	선택아이템
    public void SetSelect(bool bActive)
    {
		if( bActive == true )
		{
        	SetSprite(ESPRITE.Center_0, EICON_SPRITE_ID.ICON_SELECT, false, true);
		}
        SetSpriteActive(ESPRITE.Center_0, bActive);
    }

	public void SetGrade( EITEM_GRADE Grade )                
	{	
		EICON_SPRITE_ID	GradeSprite = 0;
		switch( Grade )
		{		
		case EITEM_GRADE.ITEM_GRADE_NORMAL:				GradeSprite = EICON_SPRITE_ID.GRAD_NORMAL;		break;
		case EITEM_GRADE.ITEM_GRADE_RARE:				GradeSprite = EICON_SPRITE_ID.GRAD_RARE;		break;
		case EITEM_GRADE.GRADE_EPIC:				GradeSprite = EICON_SPRITE_ID.GRAD_EPIC;		break;
		case EITEM_GRADE.ITEM_GRADE_LEGEND:				GradeSprite = EICON_SPRITE_ID.GRAD_LEGEND;		break;
		}		

		// Unlike SetSubGrade, an unknown grade leaves the Center_2 sprite as it was rather than
		// hiding it.
		if( GradeSprite != 0 )
		{
			SetSprite( ESPRITE.Center_2, GradeSprite, false, true );
			SetSpriteActive( ESPRITE.Center_2, true );
		}
	}	

	//	초기화
	public void Reset( bool bBackSprite = false )
	{
		// Restoring the default background is optional; in every case all sprites and labels are
		// hidden and all label texts are cleared.
		if( bBackSprite == true )
		{
			SetDefaultSprite();
		}
        SetSpriteActive(false);
		SetLabelActive(false);
		SetLabelTextAll(null);
	}
	
	public void SetItem( SItemDEF? Def, uint Count = 0, bool bReset = true )
	{		
		// An empty definition returns before Reset, so the icon keeps whatever it showed before.
		if( !Def.HasValue )
			return;
		
		if( bReset == true )
			Reset();

		SetSpecialView( Def );
		SetBackSprite(Def.Value.IconId);
    	SetCount(Count);

		// The grade frame is applied only to skill-type items.
		if( Def.Value.Type == (ushort)EITEM_TYPE.skill )
		{
			SetGrade( (EITEM_GRADE)Def.Value.Grade );		
		}
	}

	public void SetItem( SItemDEF? Def, EITEM_SUB_GRADE SubGrade, uint Count = 0, bool bReset = true )
	{		
		SetItem(Def, Count, bReset );
		if( Global.ItemMgr.IsTrySubGrade( Def ) == true )
		{
			SetSubGrade( SubGrade );
		}
	}

	public virtual void SetItem( CItem Item, uint Count = 0 )
	{		
		if( Item == null )
		{
			return;
		}

		if( Item.ItemDef == null )
		{
			return;
		}

		SetItem( Item.ItemDef, Count );
		SetEnhanced( Item.GetEnhanced() );

		if( m_bShowEquip == true )
		{
			// Items with a slot position below 32 get the equip marker; the rest have it hidden.
			if( Item.m_SlotPos < 32 )
			{
				SetEquip( true );
			}
			else
			{
				SetEquip( false );
			}
		}		
			

		// Sub-grade items show the reforge level as a sub-grade sprite. Other items with a reforge
		// definition show it as a number. SetReforge(0) clears the TopRight slot for all the rest.
		if( Global.ItemMgr.IsTrySubGrade( Item.ItemDef ) == true )
		{
			SetSubGrade( (EITEM_SUB_GRADE)Item.GetReforgeLev() );
		}
		else if( Item.ItemReforgeDef != null )
		{
			SetReforge( Item.GetReforgeLev() );
		}
		else
		{
			SetReforge( 0 );
		}
	}	
	
	public void SetBooty( SBootyDEF? Def, uint Count = 0 )
    {
        Reset();
		// Def must have a value; unlike SetItem, this method does not check it.
		SetBackSprite(Def.Value.IconId);
		SetCount(Count);
    }
	
	// 포인트
	public void SetPoint( SPointDEF? Def, uint Count = 0 )
	{
		Reset();
		SetBackSprite(Def.Value.IconId);
		SetCount(Count);		
	}

	//포인트 아이콘
 	public void SetPointSprite( EPOINT_TYPE Type )
	{
		SPointDEF ?PointDef = IGlobal.DataMgr.GetPointDef(Type);
		// A missing definition or an IconId of 0 leaves the current background untouched.
		if( PointDef != null && PointDef.Value.IconId != 0 )
		{	
			SetBackSprite( PointDef.Value.IconId );
		}
	}
}
