/*
 * Displays a skill on an icon with a cooldown overlay, level-up and lock markers. Init runs once:
 * it links the background, copies its depth and size, and saves its original sprite so
 * SetDefaultSprite can restore it after unbinding. BindSkill stores a two-way link, with the
 * skill's m_Icon pointing back here, and UnBindSkill clears it. BindSkill then turns the skill's
 * remaining cooldown into seconds for the overlay. SetLock either disables the button or only
 * makes it look disabled.
 */
using UnityEngine;


public class CSkillIcon : CIconEx2D
{ 
    // 스프라이트
    public UISprite   	m_Back;

    // 글씨
    public UILabel      m_CountLabel;

    // 레벨업
    public UISprite   	m_Levelup;


    // 락
    public UISprite   	m_Lock;

    //바인딩용
    [HideInInspector]
    public CSkill 		m_Skill;		// 바인딩된 데이터
    //바인딩 용
    public SSkillDEF?   m_SkillDef;     //스킬 디펜                  

    /// <summary>
    /// Guards Init so the linking and default-sprite capture happen once, whichever public method
    /// runs first.
    /// </summary>
    protected bool      m_bInit = false;       // 초기여부

    private bool        m_DefaultSprite = false;
    private string      m_DefaultSpriteName;
    private UIAtlas     m_DefaultAatlas;
    
    public override object Data
    {
        get { return m_Data; }
        set
        {
            m_Data = value;
        }
    }

    public void Init()
    {
        if (m_bInit == true)
        {
            return;
        }
		
        // 초기화 멤버 연결
        m_bInit = true;

		// 기준 배경(스프라이트)
        m_Background = m_Back;
		SetMatchingLabel( ELABEL.BottomRight, 	m_CountLabel );			


		// Later layout code uses depth and size from the background. Without a background they
		// keep their previous values.
		if( m_Background != null )
		{
			m_Depth 	= m_Background.depth;
			m_Width 	= m_Background.width;
			m_Height 	= m_Background.height;
		}
        
        SaveDefaultSprite();
        
        

        // 레벨업 아이콘
        if (m_Levelup != null)
        {            
            m_Levelup.gameObject.SetActive(false);
        }

        // 락
        if (m_Lock != null)
        {
            m_Lock.gameObject.SetActive(false);
        }
    }

    // 바인딩
    public void BindSkill( CSkill Skill, bool bActive = true )
    {
        Init();

        // A null skill unbinds, passing bActive through, so the caller still controls visibility.
        if (Skill == null)
        {            
            UnBindSkill(bActive);
            return;
        }

        m_Skill = Skill;       
        m_SkillDef = m_Skill.m_SkillDef;       
    

        if (m_Skill == null)
        {
            return;
        }

        // Back-reference from the skill to this icon; UnBindSkill clears it so the skill no longer
        // points at a reused icon.
        m_Skill.m_Icon = this;

        if (m_SkillDef != null)
        {
            SetBackSprite(m_SkillDef.Value.IconId);
        }   
        
        // 배경이 없을 수도 있다.
        SetBackActive(true);

        // 컬리젼
        SetEnabled(true);

        // 아이콘을 출력한다.
        gameObject.SetActive(bActive);

        // 쿨타임 리셋
        ResetCoolTime();

        // 쿨타임
        int RemainTime = (int)(m_Skill.m_CoolTime - CSyncTimer.g_Instance.SystemTime);
        // Example: definition 10000 and RemainTime 4000 give SetCoolTime(10, 4, true), so the
        // overlay starts 60% through. ResetCoolTime above runs first so an idle skill shows no
        // overlay.
        if (m_Skill.m_CoolTime > 0 && RemainTime > 0.0f )
        {
			if( m_Skill.m_SkillDef.Value.CoolTime > 0 )
			{
				float TotalTime = (float)m_Skill.m_SkillDef.Value.CoolTime / 1000.0f;
				float LeftTime = (float)RemainTime / 1000.0f;

				SetCoolTime( TotalTime, LeftTime, true );
			}
        }
        
    }
    
    public void UnBindSkill( bool bActive = false )
    {
        // Init is called because unbinding can run before any bind and still needs the saved
        // default sprite.
        Init();
                             
        if (m_Skill != null && m_Skill.m_Icon != null)
        {
            m_Skill.m_Icon = null;
        }
        m_Skill = null;
        SetHighlight(false);
        SetDefaultSprite();

        // 쿨타임
        ResetCoolTime();

        gameObject.SetActive( bActive );
    }
    
    public override void SetCountText( string Text )
    {
        // Init must run before the base call so BottomRight is already mapped to m_CountLabel.
        Init();

        base.SetCountText( Text );
    } 

    //스킬과 연결된 아이콘을 출력한다
    public void SetIconSprite()
    {
        // Without a skill or definition the background is hidden rather than left showing an old
        // icon.
        if (m_Skill == null || m_SkillDef == null)
        {           
            SetBackActive(false);
            return;
        }
        
        SetBackSprite(m_SkillDef.Value.IconId);
        SetBackActive(true);       
    }

    public void SetLevelUp( bool bActive )
    {        
        if( m_Levelup != null )
        {
            m_Levelup.gameObject.SetActive(bActive);
        }
    }
	
	public void SetLock( bool bLock = true, bool bClick = false )
	{                	
        if (m_Lock != null)
        {                        
            m_Lock.gameObject.SetActive( bLock );
        }
        if( bLock == true )
        {
            // With bClick false the button is disabled outright. With bClick true it stays enabled
            // and only takes its disabled color as its default color, so it still receives clicks.
            if( bClick == false )
            {
                m_Button.isEnabled	= bClick;
            }
            else
            {
                // UIButtonColor.Refresh(() =>() 함수 때문에 isEnabled 함수가 별로임 
                m_Button.defaultColor 	= m_Button.disabledColor;
            }
        }
        else
        {
			// Unlocking restores the original color and enables the button again, undoing either
			// locked form.
			m_Button.ResetDefaultColor();
            m_Button.isEnabled = true;
        }

	}
    

    // 원본 스프라이트로 돌아가는 함수
    public override void SetDefaultSprite()
    {
		if( null != m_Background )
		{
			// The atlas id is zeroed along with restoring the saved atlas and sprite, and the
			// button's normal sprite follows so hover and press states show the default.
			m_AtlasID = 0;

			m_Background.atlas = m_DefaultAatlas ;
			m_Background.spriteName = m_DefaultSpriteName; 
            			
            m_Button.normalSprite = m_DefaultSpriteName; 	
		}        
    }

    private void SaveDefaultSprite()
    {
        // Captures only the first sprite seen, so later calls cannot record a skill icon as the
        // default.
        if (m_DefaultSprite == true || m_Background == null)
            return;

        m_DefaultSpriteName = m_Background.spriteName;
        m_DefaultAatlas = m_Background.atlas;
        m_DefaultSprite = true;
    }

    public void SetHighlight( bool bActive )
    {    
        Init();

		// Size and position are set only when CreateSprite reports true; after that, calls only
		// toggle visibility.
		if( CreateSprite( ESPRITE.Center_0 ) == true )
		{
			SetSprite(ESPRITE.Center_0, EICON_SPRITE_ID.ICON_HIGHLIGHT, true, false );
			m_SpriteList[ (int)ESPRITE.Center_0 ].width  = 100;
    		m_SpriteList[ (int)ESPRITE.Center_0 ].height = 100;
			m_SpriteList[ (int)ESPRITE.Center_0 ].transform.localPosition = Vector3.zero;
		}

        SetSpriteActive( ESPRITE.Center_0, bActive );
            
    }	     
}
