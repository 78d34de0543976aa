/*
 * Adds a radial cooldown overlay to a 2D icon. SetCoolTime stores the duration and start time and,
 * on reset, restarts a coroutine that lerps m_CoolTimeSprite.fillAmount once per frame end.
 * m_bReverse picks the direction: filling toward 1 or draining toward 0. The loop clears
 * m_bCoolTime when the end value is reached, and OnEnable resumes it if the object was disabled
 * mid-cooldown.
 */
using UnityEngine;
using System.Collections;

public class CIconEx2D : CIcon2D
{
	// 2D 이미지
	public UISprite		m_CoolTimeSprite;

	protected bool		m_bReverse = false;
	protected bool		m_bCoolTime = false;
	
	protected float		m_CoolTime = 0.0f;		// 쿨타임 시간 
	protected float		m_CoolStartTime;		// 쿨타임 시작 
	protected float		m_CoolEndTime;			// 쿨타임 끝
	
	protected float		m_CoolDeltaTime;	    // 합산됀 시간
	/// <summary>
	/// Part of the cooldown already elapsed, as a 0–1 fraction; used as the lerp's starting offset.
	/// </summary>
	protected float		m_CoolFillAmount = 0.0f;		// 쿨타임 남은량

	public override void SetSize(int Width, int Height) 
	{
		base.SetSize( Width, Height );

		// The overlay is optional and is resized to match only when assigned.
		if( m_CoolTimeSprite )
		{
			m_CoolTimeSprite.width 	= Width;
			m_CoolTimeSprite.height	= Height;
		}
	}

	void OnEnable()
	{						
		if( this.m_bCoolTime == true ) StartCoroutine( "Coroutine_CoolTime" );
	}
	
	// 쿨타임
	public float GetCoolTime()
    {
        return m_CoolTime;
    }

    public void SetCoolTimeReverse( bool bReverse )
    {
        m_bReverse = bReverse;
    }

    public void SetCoolTime( float CoolTime, bool bReset )
    {
        m_CoolTime = CoolTime;       
        m_CoolStartTime = Time.time;
        m_CoolEndTime = m_CoolStartTime + CoolTime;                     
        // Cleared here so a plain call starts the sweep from its full range; the three-argument
        // overload sets it again afterwards.
        m_CoolFillAmount = 0.0f;

        if (bReset == true)
        {
            m_bCoolTime = true;
            m_CoolDeltaTime = 0.0f;
           
            if( m_CoolTimeSprite != null )
            {
                m_CoolTimeSprite.fillAmount = 0.0f;
            }
        
            if (this.gameObject.activeSelf == true && this.gameObject.activeInHierarchy == true)
            {
                StopCoroutine("Coroutine_CoolTime");
                StartCoroutine("Coroutine_CoolTime");
            }
        }
    }

	public void SetCoolTime(float TotalCoolTime, float LifeCoolTime, bool bReset)
	{
		SetCoolTime(LifeCoolTime, bReset);		

		if( TotalCoolTime >= LifeCoolTime )
		{
			// Example: total 10, left 4 gives 0.6. A draining overlay then starts at 0.4 and
			// reaches 0 over the remaining 4 seconds. When left exceeds total, the offset stays 0.
			m_CoolFillAmount = Mathf.Min( (TotalCoolTime-LifeCoolTime) / TotalCoolTime, 1.0f ); 
		}
	}    

    public virtual void ResetCoolTime()
    {
        m_CoolTime = 0.0f;
        m_CoolDeltaTime = 0.0f; 
       
        if( m_CoolTimeSprite != null )
        {
            m_CoolTimeSprite.fillAmount = 0.0f;
        }
        
        m_bCoolTime = false;
		m_CoolFillAmount = 0.0f;
        
    }
	
	IEnumerator Coroutine_CoolTime()
    {
		// One instance is reused every iteration instead of allocating a new one per frame.
		WaitForEndOfFrame endofFrame = new WaitForEndOfFrame(); // 너무 빠르면 지연한다.

		while (m_bCoolTime == true)
        {            
            // 쿨 타임이 진행중에는 계속 위치를 선정한다
            m_CoolDeltaTime = Time.time - m_CoolStartTime;

			float FillAmount = 0.0f;
			if( m_bReverse == true )
			{
				// Lerp clamps t to 0–1, so once the delta reaches m_CoolTime the fill is held at
				// the end value, which ends the loop below.
				FillAmount = Mathf.Lerp( m_CoolFillAmount, 1.0f, m_CoolDeltaTime / m_CoolTime );
			}
			else
			{
				FillAmount = Mathf.Lerp( 1.0f - m_CoolFillAmount, 0.0f, m_CoolDeltaTime / m_CoolTime );				
			}	
			
			if( m_CoolTimeSprite != null ) 
			{	
				m_CoolTimeSprite.fillAmount = FillAmount;
				if( m_CoolTimeSprite.gameObject.activeSelf == false )
					m_CoolTimeSprite.gameObject.SetActive( true );
			}

			if( m_bReverse == true )
			{
				if( FillAmount >= 1.0f )
				{
					m_bCoolTime = false;
				}
			}
			else
			{						
				if( FillAmount <= 0.0f )
				{
					m_bCoolTime = false;
				}
			}

            yield return endofFrame;
        }
    }    		

	public bool IsCoolTime()
	{
		return m_bCoolTime;
	}
}
