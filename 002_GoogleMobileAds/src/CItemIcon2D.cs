/*
 * Binds a CItem to an item icon. BindItem draws it, marks locked items, sets visibility, then
 * copies the item's own cooldown timing so the overlay matches time already spent. Visibility is
 * set before ResetCoolTime because the coroutine only starts on an active object.
 */
using UnityEngine;

public class CItemIcon2D : CIconEx2D
{
	[HideInInspector]
	public CItem 	m_Item;				

	[HideInInspector]
	public bool 	m_IconLockUse	= true;

	
	// 아이템 바인딩
	public void BindItem( CItem Itme, bool bActive = true )
	{				
		if( Itme == null )
		{
			UnBindItem();

			return;
		}

		m_Item = Itme;
		// Itme was checked for null above, so after this assignment m_Item is never null at this
		// point.
		if( m_Item == null ) return;
		
		SetItem( m_Item, m_Item.GetItemCount() );

        if (m_IconLockUse && m_Item.IsLock())
        {
            SetCheck(true);
        }

		// 아이콘을 출력한다.
		gameObject.SetActive( bActive );
		
		// 아이템 쿨타임
		ResetCoolTime();
	}

	public override void ResetCoolTime()
    {
		//상속
		base.ResetCoolTime();
		
        if (m_Item == null)
        {
            return;
        }
        
        if (m_Item.IsCoolTime() == false)
        {
            return;
        }
           
        m_bCoolTime = true;        
       
        m_CoolTime = m_Item.GetCoolTimeDef();
        m_CoolStartTime = m_Item.GetStartCoolTime();
        m_CoolEndTime = m_Item.GetEndCoolTime();
        m_CoolDeltaTime = Time.time - m_CoolStartTime;       

       // When inactive, m_bCoolTime is already true, so OnEnable starts the coroutine later.
       if (gameObject.activeSelf == true && gameObject.activeInHierarchy == true)
        {
            StopCoroutine("Coroutine_CoolTime");
            StartCoroutine("Coroutine_CoolTime");
        }
    }
    

    // 바인딩 해제
    public void UnBindItem( bool bDefaultSprite = true )
    {
        m_Item = null;
        
		// Restores the default background and hides all sprites and labels before the icon is
		// hidden.
		Reset(true);

		gameObject.SetActive( false );
	}
}
