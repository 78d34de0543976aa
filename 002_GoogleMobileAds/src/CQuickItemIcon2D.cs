/*
 * Shows a quick-slot item by definition id rather than by an inventory instance. Update polls the
 * inventory count every half second and refreshes the count label and the bottom window's notice.
 * The cooldown overlay follows the item group's shared cooldown from the item manager. UseItem
 * consumes one matching inventory item or, when none is left, offers to clear the slot locally and
 * on the server.
 */
using UnityEngine;

public class CQuickItemIcon2D : CItemIcon2D
{
    //바인딩용
    [HideInInspector]
    public ushort		m_ItemDefID;                // 아이템 아이디 
    //바인딩 용	



    // 스프라이트
    public UI2DSprite   m_Back;

	// 글씨
	public UILabel		m_CountLabel;


    // 아이템 정의서
    private SItemDEF?   m_ItemDef;

    // 아이템 개수
    private uint        m_ItemCount = 0;
    

    /// <summary>
    /// Next Time.time at which Update may recheck the inventory count.
    /// </summary>
    private float       m_UpdateTime = 0.0f;

    private bool        m_bInit = false;


    //=========================================================
    // 생성 및 초기화 
    //=========================================================
    public void Init()
    {
        // Init runs its setup only once. Each public entry point calls it, so the label mapping
        // exists before any count is written.
        if (m_bInit == true)
        {
            return;
        }

        // 초기화 멤버 연결
        m_bInit = true;
        
        // 스프라이트    
        m_Background_2D = m_Back;
		SetMatchingLabel( ELABEL.BottomRight, 	m_CountLabel );			

    }

    //=========================================================
    // 바인딩
    //=========================================================
    public void BindQuickItem(ushort ItemDefID)
    {
        Init();

        m_ItemDefID = ItemDefID;         
        
        // 바탕 백그라운드를 설정한다
        if (ItemDefID == 0)
        {
            // An id of 0 clears and hides the slot through the inherited item unbinding.
            UnBindItem();
            return;
        }

        
        // 아이템 테이블에서 정보를 받는다.
        m_ItemDef = IGlobal.DataMgr.GetItemDef(ItemDefID);

        if (m_ItemDef == null)
        {
            return;
        }
		
		// The count starts at 0, so SetCount hides the label until Update reads the real inventory
		// count.
		m_ItemCount = 0;
        SetItem(m_ItemDef, m_ItemCount);
       
        SetEnabled(true);

        gameObject.SetActive(true);

        //쿨타임
        ResetCoolTime();
    }
	
	public override void ResetCoolTime ()
	{
		// Without an overlay sprite the method returns before clearing anything, so the previous
		// cooldown state is kept.
		if( m_CoolTimeSprite == null )
		{
			return;
		}

		m_CoolTime = 0.0f;
		m_CoolDeltaTime = 0.0f;       
		m_CoolTimeSprite.fillAmount = 0.0f;			  
		m_bCoolTime = false;

		if( m_ItemDef != null )
		{		
			float	StartTime;
			float	EndTime;

			// 쿨타임 리셋이 있다.
			if( Global.ItemMgr.GetItemGroupCoolTime( m_ItemDef.Value.GroupId, out StartTime, out EndTime ) == true )
			{
				// The group cooldown is applied only while active. Otherwise m_bCoolTime stays
				// false, so OnEnable does not resume it.
				if( gameObject.activeSelf == true && gameObject.activeInHierarchy == true )
				{					
           			m_bCoolTime = true;        

            		// The definition stores cooldown in milliseconds: 1500 becomes 1.5 seconds.
            		m_CoolTime = (float)m_ItemDef.Value.CoolTime / 1000.0f;
            		m_CoolStartTime = StartTime;
            		m_CoolEndTime = EndTime;
            		m_CoolDeltaTime = Time.time - m_CoolStartTime;       

					StopCoroutine("Coroutine_CoolTime");
                	StartCoroutine("Coroutine_CoolTime");
				}			
			}			
		}		
	}

    //=========================================================
    // 바인딩 해제
    //=========================================================
    public void UnBindQuickItem()
    {
        Init();

        m_ItemDefID = 0;         
        m_ItemDef = null;
        m_ItemCount = 0;

        SetEnabled(true);

        gameObject.SetActive(false);
    }   

	//=========================================================
    // 쿨타임 재설정
    //=========================================================
    public void SetCoolTime()
    {     
		// 아이템이 없다 쿨타임은 0;
		if( m_ItemDef == null )
		{
			return;
		}


        // Starts a full cooldown from the definition; the 1000 divisor again converts milliseconds
        // to seconds.
        SetCoolTime((float)m_ItemDef.Value.CoolTime / 1000.0f, true);		  
    }

    //=========================================================
    // 아이템 사용
    //=========================================================
    public void UseItem(EQUICK_SLOT Id)
    {           
        // 인벤 아이템을 찾은 다음 사용 시킨다.
		CItem Item = Global.ItemMgr.Find_Inven_DefID_Count( m_ItemDefID, false );
        if (Item != null)
        {           
            Global.ItemMgr.ItemUse( Item.m_SlotPos, 1, true );
        }
        else
        {
            // 인벤에 품목이 없다면 구매 유도
            Global.WindowMgr.CreateMsgBox( IGlobal.DataMgr.GetInterFaceText(334), EMSG_BOX_STYLE.OK_CANCEL, null,
                delegate( bool b )
                {
                    // Confirming clears slot Id locally with id 0 and sends the same empty
                    // assignment to the server.
                    if( b == true )
                    {
                        Global.SlotMgr.AddQuitSlotItem( Id, 0 );                    
                        Global.NetworkMgr.ReqRegisterQuickSlot( (ushort)Id, 0 );
                    }
                });
        }
    }

    //=========================================================
    // 아이템이 얼마나 있는지 체크해준다.
    //=========================================================
    public void Update()
    {
        // m_UpdateTime throttles the inventory lookup to one check every 0.5 seconds while a
        // definition is bound.
        if (m_ItemDefID != 0 && m_UpdateTime < Time.time)
        {
            m_UpdateTime = Time.time + 0.5f;

			// 아이템 체크
			uint ItemCount = Global.ItemMgr.GetItemCount_Inven( m_ItemDefID );
			// The label and the bottom window's notice are touched only when the count actually
			// changes.
			if (m_ItemCount != ItemCount)
			{
				m_ItemCount = ItemCount;
				SetCount(m_ItemCount);

				CBottomWindow BottomWindow = Global.WindowMgr.GetActiveWindow< CBottomWindow >( EWINDOW_ID.BottomWindow );
				if( null != BottomWindow && BottomWindow.IsActive() )
				{
					BottomWindow.SetNoticeAlarm();
				}
			}
        }
    }
}
