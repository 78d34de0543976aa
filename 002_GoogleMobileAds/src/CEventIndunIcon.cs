/*
 * Drives an icon's countdown label for a cooldown. SetCoolTime records the start time and duration
 * and, when asked to reset, restarts a coroutine. Each frame the coroutine turns the remaining
 * seconds into days, hours, minutes and seconds and writes them with an interface-text format
 * picked by the largest non-zero unit. Cached unit values keep the label from being rewritten when
 * the shown digits have not changed. OnEnable restarts the coroutine because Unity stops
 * coroutines when the object is deactivated, and m_bCoolTime still marks a running countdown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

public class CEventIndunIcon : CIcon2D
{
	public GameObject 	m_Close;
	public UILabel 		m_CountLabel;

    protected bool      m_bReverse = false;
	protected bool		m_bCoolTime = false;
	protected float		m_CoolTime = 0.0f;		// 쿨타임 시간 
	protected float		m_CoolStartTime;		// 쿨타임 시작 
	protected float		m_CoolEndTime;			// 쿨타임 끝
	protected float		m_CoolDeltaTime;	    // 합산됀 시간
    protected float     m_CoolFillAmount = 1.0f;

    /// <summary>
    /// Last values written to the label, per unit. They start at -1 so the first comparison always
    /// differs and the label gets filled.
    /// </summary>
    private int m_Days = -1;
    private int m_Hours = -1;
    private int m_Minutes = -1;
    private int m_Seconds = -1;

    StringBuilder SB = new StringBuilder();

	void Awake()
	{
		// Binds m_CountLabel to the BottomRight slot so base label calls reach it.
		SetMatchingLabel( ELABEL.BottomRight, m_CountLabel );						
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

    /// <summary>
    /// Without bReset, only the timing fields change: the coroutine is not started and m_bCoolTime
    /// is left as it was. With bReset, the coroutine is only restarted while the object is active;
    /// otherwise OnEnable starts it later because m_bCoolTime is now true.
    /// </summary>
    public void SetCoolTime( float CoolTime, bool bReset )
    {
        m_CoolTime = CoolTime;
        m_CoolStartTime = Time.time;
        m_CoolEndTime = m_CoolStartTime + CoolTime;
        m_CoolFillAmount = 1.0f;

        if (bReset == true)
        {
            m_bCoolTime = true;
            m_CoolDeltaTime = 0.0f;

            if (this.gameObject.activeSelf == true && this.gameObject.activeInHierarchy == true)
            {
                // Stopping by name first keeps two copies from running at once. StopCoroutine by
                // string only stops coroutines that were also started by string.
                StopCoroutine("Coroutine_CoolTime");
                StartCoroutine("Coroutine_CoolTime");
            }
        }
    }

    public void SetCoolTime(float TotalCoolTime, float LeftCoolTime, bool bReset)
    {
        SetCoolTime(LeftCoolTime, bReset);
        // Example: total 10, left 4 gives 0.4. The Min caps the value at 1 when left exceeds
        // total.
        m_CoolFillAmount = Mathf.Min(LeftCoolTime / TotalCoolTime, 1.0f); 
    }

    public virtual void ResetCoolTime()
    {
        m_CoolTime = 0.0f;
        m_CoolDeltaTime = 0.0f;
        m_bCoolTime = false;
    }

    IEnumerator Coroutine_CoolTime()
    {
        while (m_bCoolTime == true)
        {            
            // 쿨 타임이 진행중에는 계속 위치를 선정한다
            m_CoolDeltaTime = Time.time - m_CoolStartTime;
            
            // With m_CoolTime at 0, no label update is made; the loop keeps yielding until
            // ResetCoolTime or a negative delta clears m_bCoolTime.
            if (m_bCoolTime == true && m_CoolDeltaTime >= 0 && m_CoolTime != 0.0f)
            {   
                float fNewTime = m_CoolTime - m_CoolDeltaTime;
                if (fNewTime <= 0.0f)
                {
                    fNewTime = 0.0f;
                }

                // Example: 3725 seconds gives 0 days, 1 hour, 2 minutes and 5 seconds, so the
                // hours branch runs with (1, 2).
                TimeSpan tsTime = TimeSpan.FromSeconds(fNewTime);
                int Days = tsTime.Days;
                int Hours = tsTime.Hours;
                int Minutes = tsTime.Minutes;
                int Seconds = tsTime.Seconds;
                              
                // SB is reused every frame, so it is cleared before any format is appended.
                SB.Clear();
                if( Days != 0 )
                {
                    if( m_Days != Days || m_Hours != Hours )
                    {
                        m_Days = Days;
                        m_Hours = Hours;
                    
                        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(325),  Days, Hours);              
                        m_CountLabel.text = SB.ToString();
                    }                                        
                } 
                else if( Hours != 0 )
                {
                    if( m_Hours != Hours || m_Minutes != Minutes )
                    {
                        m_Hours = Hours;
                        m_Minutes = Minutes;

                        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(326),  Hours, Minutes);                          
                        m_CountLabel.text = SB.ToString();
                    }                    
                }
                else if( Minutes != 0 )
                {                    
                    if( m_Minutes != Minutes || m_Seconds != Seconds )
                    {
                        m_Minutes = Minutes;
                        m_Seconds = Seconds;

                        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(327),  Minutes, Seconds);                           
                        m_CountLabel.text = SB.ToString();
                    }                                        
                }
                else if( Seconds != 0)
                {                    
                    if( m_Seconds != Seconds )
                    {
                        m_Seconds = Seconds;

                        SB.AppendFormat(IGlobal.DataMgr.GetInterFaceText(323),  Seconds);                           
                        m_CountLabel.text = SB.ToString(); 
                    }    
                }
                else
                {
                    // Once the countdown reaches zero, a non-empty label is replaced by "-". The
                    // loop keeps running, and later frames leave the "-" in place.
                    if(!string.IsNullOrEmpty(m_CountLabel.text))
                        m_CountLabel.text = "-"; 
                }

            }
            
            // A negative delta means the start time lies in the future, and the loop ends.
            if (m_CoolDeltaTime < 0)
            {
                m_bCoolTime = false;
            }
            
            yield return 0;
        }
    }
	
    public bool IsCoolTime()
    {
        return m_bCoolTime;
    }

    
}
