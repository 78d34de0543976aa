/*
 * Builds an icon widget under its own GameObject from three layers: a background, up to seven
 * overlay sprites and up to five text labels. Child widgets are created lazily through NGUITools
 * the first time a slot is used. They are then cached in arrays indexed by ESPRITE or ELABEL, so
 * later calls only update them. Layout uses a top-left origin with y growing negative downward;
 * positions derive from m_Width, m_Height and m_SubSize, and depths are offsets from m_Depth.
 * SetSize and SetDepth reapply that layout to children that already exist. Press, drag and scroll
 * events are relayed to an optional parent object, and the concrete payload is left to subclasses
 * through the abstract Data property.
 */
using System;
using UnityEngine;

public abstract class CBaseIcon : MonoBehaviour
{
    /// <summary>
    /// Slots 0 to 6 index m_SpriteList and m_SpriteIdList, and Max (7) sizes both arrays. The three
    /// Center slots are full-size layers, while the four corner slots are m_SubSize squares. The
    /// alias names reuse slot values, so GRADE and TopRight, for example, address the same sprite.
    /// </summary>
    public enum ESPRITE : int
    {
        Center_0	= 0,// 중심부분
        Center_1,
        Center_2,

        TopLeft,//왼쪽 상단 EICON_SPRITE_ID
        TopRight,//오른쪽 상단 EICON_SPRITE_ID
        BottomLeft,//왼쪽 하단 EICON_SPRITE_ID
        BottomRight,//오른쪽 하단 EICON_SPRITE_ID

        Max,
        // 쓰임새 이름 (자리는 위와 같다)
        BACK_GRADE = Center_0,
        SELECT = Center_1,
        CHECK = Center_2,
        GRADE = TopRight,
        EQUIP = BottomLeft,
    }

    /// <summary>
    /// Five label slots, with Max (5) sizing m_LabelList. Every alias resolves to one of the five
    /// positions, so COUNT, BOTTOM and ICON_COUNT, for example, all write to the same bottom-right
    /// label.
    /// </summary>
    public enum ELABEL : int
    {
        TopLeft = 0,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,

        Max,
        // 쓰임새 이름 (자리는 위와 같다)
        TOP = TopLeft,
        FIRST = TopLeft,
        RIGHT = TopRight,
        TOP_RIGHT_0 = TopRight,
        TR_BOTTOMINSIDE = TopRight,
        BL = BottomLeft,
        BOTTOM = BottomRight,
        BOTTOM_RIGHT = BottomRight,
        COUNT = BottomRight,
        COUNT3 = BottomRight,
        ICON_COUNT = BottomRight,
        ICON_BOT_LABEL = BottomRight,
        UPPER = Center,
        CENTER = Center,
    }

    /// <summary>
    /// SetColor, SetDefaultSprite and the plain-sprite branch of SetBackSprite use this without a
    /// null check, so it must be assigned before those are called.
    /// </summary>
    public UIButton			m_Button		= null;

    public int				m_FontSize		= 16;
    public Font				m_Font			= null;

    /// <summary>
    /// Entries stay null until CreateSprite fills a slot; every per-slot method checks for null
    /// before touching one.
    /// </summary>
    protected UISprite[]	m_SpriteList	= new UISprite[(int)ESPRITE.Max];
    protected UISprite		m_Background	= null;
    protected UI2DSprite	m_Background_2D	= null;

    /// <summary>
    /// Default icon size of 80 by 80. Corner offsets are computed from it, for example the TopRight
    /// corner sits at x = 80 - 30 = 50.
    /// </summary>
    protected int			m_Width			= 80;
    protected int			m_Height		= 80;
    /// <summary>
    /// Base depth for the layers: the background sits at m_Depth, Center_0 and Center_1 at +10 when
    /// created, Center_2 at -1 so it draws below the background, corners at +1 and labels at +2.
    /// </summary>
    protected int			m_Depth			= 11;
	protected int			m_SubSize		= 30;

    /// <summary>
    /// Records the last ID successfully applied to each sprite slot, so the ref overload of
    /// SetSprite can skip reloading an unchanged ID.
    /// </summary>
    protected EICON_SPRITE_ID[]		m_SpriteIdList	= new EICON_SPRITE_ID[(int)ESPRITE.Max];
    protected UILabel[]				m_LabelList		= new UILabel[(int)ELABEL.Max];
    protected object				m_Data			= 0;
    /// <summary>
    /// Atlas entry currently used for the background. SetBackSprite only short-circuits when this
    /// is nonzero and equal to the request, so a value of 0 always forces a reload.
    /// </summary>
    protected uint					m_AtlasID		= 0;

    /// <summary>
    /// Target of the relayed OnPress, OnDrag and OnScroll messages; while it is null the events are
    /// dropped.
    /// </summary>
    protected GameObject			m_OnParentEvent	= null;
	protected UIABPlaySound			m_Sound			= null;

    public void SetEventParent(GameObject Parent)
    {
        m_OnParentEvent = Parent;
    }

    /// <summary>
    /// Relays the event to the parent with SendMessage; DontRequireReceiver keeps Unity from
    /// logging an error when the parent has no handler. OnDrag and OnScroll below follow the same
    /// pattern.
    /// </summary>
    protected virtual void OnPress(bool pressed)
    {
        if (m_OnParentEvent != null)
        {
            m_OnParentEvent.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (m_OnParentEvent != null)
        {
            m_OnParentEvent.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected virtual void OnScroll(float delta)
    {
        if (m_OnParentEvent != null)
        {
            m_OnParentEvent.SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver);
        }
    }

	/// <summary>
	/// The UIABPlaySound component is added only on the first call, and later calls just
	/// reconfigure the same component with the new ID and trigger.
	/// </summary>
	public void SetSound( uint Id = 9003, UIABPlaySound.Trigger Trigger = UIABPlaySound.Trigger.OnClick )
	{
		if( m_Sound == null )
		{
			m_Sound = this.gameObject.AddComponent<UIABPlaySound>();
		}

		if( m_Sound == null )
			return;

		m_Sound.m_ID		= (int)Id;
		m_Sound.trigger		= Trigger;
	}

	private void GameObjectActive( UIWidget UW, bool bActive )
    {
        if (UW != null)
        {
            GameObjectActive(UW.gameObject, bActive);
        }
    }

    /// <summary>
    /// Calls SetActive only when the state actually changes, and silently ignores a null object;
    /// the UIWidget overload above funnels into this one.
    /// </summary>
    private void GameObjectActive( GameObject Go, bool bActive  )
    {
        if( Go != null )
        {
            if( bActive == true )
            {
                if( Go.activeSelf == false)
                   Go.SetActive(true);
            }
            else
            {
                if (Go.activeSelf == true)
                    Go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Adds a child sprite with no atlas assigned and applies the name, pivot, depth, size and
    /// active state. On failure it logs and returns null, so callers must check the result.
    /// </summary>
    private UISprite CreateUISprite( string ObjectName, int Width, int Height, int Depth, UIWidget.Pivot Pivot, bool bActive )
    {
        UISprite UW = NGUITools.AddSprite(this.gameObject, null, null);

        if (UW == null)
        {
            Debug.Log("CreateUISprite" + ObjectName );
            return null;
        }

        UW.gameObject.name  = ObjectName;
        UW.pivot            = Pivot;
        UW.depth            = Depth;
        UW.width            = Width;
        UW.height           = Height;

        UW.gameObject.SetActive(bActive);

     
        return UW;
    }

    private UI2DSprite CreateUISprite2D(string ObjectName, int Width, int Height, int Depth, UIWidget.Pivot Pivot, bool bActive)
    {
        UI2DSprite UW = NGUITools.AddWidget<UI2DSprite>(this.gameObject);

        if (UW == null)
        {
            Debug.Log("CreateUISprite" + ObjectName);
            return null;
        }

        UW.gameObject.name = ObjectName;
        UW.pivot = Pivot;
        UW.depth = Depth;
        UW.width = Width;
        UW.height = Height;
        UW.gameObject.SetActive(bActive);

        return UW;
    }


    public void SetEnabled(bool bEnabled)
    {
        if (m_Button != null)
        {
            m_Button.isEnabled = bEnabled;
        }
    }

    /// <summary>
    /// Clearing m_AtlasID to 0 guarantees the next SetBackSprite call reloads, even for the ID that
    /// was shown before.
    /// </summary>
    public virtual void SetDefaultSprite()
    {
        m_AtlasID = 0;

        if( null != m_Background )
        {
            m_Background.atlas		= null;
            m_Background.spriteName = null;
            m_Button.normalSprite   = null;
        }

        if( null != m_Background_2D)
        {
            m_Background_2D.sprite2D    = null;
            m_Button.normalSprite2D     = null;
        }
    }

    public void SetColor(Color color)
    {
		m_Button.defaultColor = color; 

		if( m_Background != null )
		{
			m_Background.color = color;   
		}
        if (m_Background_2D != null)
        {
            m_Background_2D.color = color;
        }
        for (int i = 0; i < m_LabelList.Length; i++)
        {
            if (m_LabelList[i])
            {
                m_LabelList[i].color = color;
            }
        }
    }

    /// <summary>
    /// Example: calling SetBackSprite(5) twice makes the second call return here immediately.
    /// Because m_AtlasID is stored before the lookup, an ID whose lookup failed is also remembered,
    /// and repeating that same ID returns early without retrying.
    /// </summary>
    public void SetBackSprite( uint AtlasID )
    {
        if (m_AtlasID != 0u && m_AtlasID == AtlasID)
        {
            return;
        }

		m_AtlasID = AtlasID;

        SAtlasFileList? AtlasList   = IGlobal.DataMgr.GetAtlasFileList(m_AtlasID);

        if (!AtlasList.HasValue)
        {
            return;
        }
        
        SAtlasFileList Data         = AtlasList.Value;

        // The atlas entry's Type decides which background widget is used. Any other type leaves
        // both widgets as they are, with only m_AtlasID updated.
        switch ((ESpriteType)Data.Type)
        {
            case ESpriteType.Sprite:
                if (m_Background == null)
                {
                    m_Background = CreateUISprite("Background", m_Width, m_Height, m_Depth, UIWidget.Pivot.TopLeft, true);
                    m_Background.transform.localPosition = Vector3.zero;
                }

                // Hiding the other background kind keeps exactly one background visible when an
                // icon switches between atlas types.
                if (m_Background_2D != null)
                {
                    GameObjectActive(m_Background_2D, false);
                }

                // The button's normal sprite follows the background only when the data manager
                // reports that it applied the sprite.
                if (IGlobal.DataMgr.SetAtlasSprite(m_AtlasID, m_Background))
                {
                    m_Button.normalSprite = m_Background.spriteName;
                }

                GameObjectActive( m_Background, true );
                break;

            case ESpriteType.Sprite_2D:
                if (m_Background_2D == null)
                {
                    m_Background_2D = CreateUISprite2D("Background2D", m_Width, m_Height, m_Depth, UIWidget.Pivot.TopLeft, true);
                    m_Background_2D.transform.localPosition = Vector3.zero;
                }

                if (m_Background != null)
                {
                    GameObjectActive(m_Background, false);
                }
                
                // The sprite arrives through a callback. The ID comparison drops a result whose ID
                // no longer matches m_AtlasID, for example after another SetBackSprite call has
                // replaced it, so a stale image cannot overwrite a newer one.
                IGlobal.DataMgr.SetAtlasSprite2D(m_AtlasID, (uint ID, Sprite Obj) =>
                {
                    if (Obj == null)
                    {
                        return;
                    }

                    if (m_AtlasID != ID)
                    {
                        return;
                    }

                    if (m_Background_2D != null)
                    {
                        m_Background_2D.sprite2D = Obj;
                    }

                    if (m_Button != null)
                    {
                        m_Button.normalSprite2D = Obj;
                    }
                    return;
                });

                GameObjectActive(m_Background_2D, true);
                break;
        }

    }

    public void SetBackSprite( EICON_SPRITE_ID ID )
    {
        
        SetBackSprite((uint)ID  );
    }

    /// <summary>
    /// Creates the child sprite for one slot. It returns false if the slot already exists or
    /// creation failed, and true otherwise, including for a Type with no case. Example with 80 by
    /// 80 and m_SubSize 30: BottomRight is placed at (50, -50) and BottomLeft at (0, -50).
    /// </summary>
    protected bool CreateSprite( ESPRITE Type )
    {
        if( m_SpriteList[(int)Type] != null )
        {
            return false;
        }

        switch( Type )
        {
            case ESPRITE.Center_0:
                m_SpriteList[(int)Type] = CreateUISprite(GlobalUtill.IconSpriteName[(int)Type], m_Width, m_Height, m_Depth + 10, UIWidget.Pivot.TopLeft, true);

                if( null == m_SpriteList[(int)Type] )
                {
                    return false;
                }

                m_SpriteList[(int)Type].transform.localPosition = Vector3.zero;
                break;

            case ESPRITE.Center_1:
                m_SpriteList[(int)Type] = CreateUISprite(GlobalUtill.IconSpriteName[(int)Type], m_Width, m_Height, m_Depth + 10, UIWidget.Pivot.TopLeft, true);

                if( null == m_SpriteList[(int)Type] )
                {
                    return false;
                }
                m_SpriteList[(int)Type].transform.localPosition = Vector3.zero;
                break;

            case ESPRITE.Center_2:
                m_SpriteList[(int)Type] = CreateUISprite(GlobalUtill.IconSpriteName[(int)Type], m_Width, m_Height, m_Depth - 1, UIWidget.Pivot.TopLeft, true);

                if( null == m_SpriteList[(int)Type] )
                {
                    return false;
                }
                m_SpriteList[(int)Type].transform.localPosition = Vector3.zero;
                break;

            case ESPRITE.TopLeft:
                m_SpriteList[(int)Type] = CreateUISprite( GlobalUtill.IconSpriteName[(int)Type], m_SubSize, m_SubSize, m_Depth + 1, UIWidget.Pivot.TopLeft, true);

                if( null == m_SpriteList[(int)Type] )
                {
                    return false;
                }
                m_SpriteList[(int)Type].transform.localPosition = Vector3.zero;
                break;

            case ESPRITE.TopRight:
                m_SpriteList[(int)Type] = CreateUISprite( GlobalUtill.IconSpriteName[(int)Type], m_SubSize, m_SubSize, m_Depth + 1, UIWidget.Pivot.TopLeft, true);

                if( null == m_SpriteList[(int)Type] )
                {
                    return false;
                }
                m_SpriteList[(int)Type].transform.localPosition = new Vector3( m_Width - m_SubSize, 0 , 0);
                break;

            case ESPRITE.BottomLeft:
                m_SpriteList[(int)Type] = CreateUISprite( GlobalUtill.IconSpriteName[(int)Type], m_SubSize, m_SubSize, m_Depth + 1, UIWidget.Pivot.TopLeft, true);

                if( null == m_SpriteList[(int)Type] )
                {
                    return false;
                }
                m_SpriteList[(int)Type].transform.localPosition = new Vector3( 0, (m_Height - m_SubSize)*-1, 0);
                break;

            case ESPRITE.BottomRight:
                m_SpriteList[(int)Type] = CreateUISprite( GlobalUtill.IconSpriteName[(int)Type], m_SubSize, m_SubSize, m_Depth + 1, UIWidget.Pivot.TopLeft, true);

                if( null == m_SpriteList[(int)Type] )
                {
                    return false;
                }
                m_SpriteList[(int)Type].transform.localPosition = new Vector3( m_Width - m_SubSize, (m_Height - m_SubSize)*-1, 0);
                break;
        }


        return true;

    }

    /// <summary>
    /// Applies an atlas entry only when it is of the plain Sprite type; Sprite_2D entries or
    /// unknown IDs return false. With bAtlasSize set, the widget is resized to the sprite's native
    /// size from the atlas.
    /// </summary>
    protected bool SetSprite( EICON_SPRITE_ID ID, UISprite Sprite, bool bAtlasSize = false)
    {
        if( Sprite == null )
        {
            Debug.LogWarning( "Sprite==null" );
            return false;
        }

        SAtlasFileList? AtlasList = IGlobal.DataMgr.GetAtlasFileList((uint)ID);

        if (!AtlasList.HasValue )
        {
            return false;
        }

        SAtlasFileList Data = AtlasList.Value;

        if (Data.Type != (int)ESpriteType.Sprite)
        {
            return false;
        }

        Sprite.atlas    = IGlobal.ResMgr.LoadUIAtlas(AtlasList.Value.AtlasPrefab);
        Sprite.spriteName = AtlasList.Value.SpriteName;

        if( bAtlasSize == true )
        {
            UISpriteData sd = Sprite.atlas.GetSprite(Sprite.spriteName);

            if (sd != null)
            {
                Sprite.width  = sd.width;
                Sprite.height = sd.height;
            }
        }
        
        return true;
    }


    /// <summary>
    /// SaveID is updated only on success, so a failed apply will be attempted again on the next
    /// call with the same ID.
    /// </summary>
    protected void SetSprite(ref EICON_SPRITE_ID SaveID, EICON_SPRITE_ID ID, UISprite Sprite, bool bAtlasSize = false)
    {
        if (ID == SaveID)
        {
            return;
        }

        if (SetSprite(ID, Sprite, bAtlasSize))
        {
            SaveID = ID;
        }
    }

    /// <summary>
    /// When bCreate is false and the slot has never been created, the inner SetSprite gets null,
    /// logs a warning and returns false, and no ID is recorded.
    /// </summary>
    public void SetSprite( ESPRITE Type, EICON_SPRITE_ID ID, bool bAtlasSize = false, bool bCreate = true)
    {
        if (bCreate)
        {
            CreateSprite(Type);
        }

        SetSprite( ref m_SpriteIdList[(int)Type],  ID, m_SpriteList[(int)Type], bAtlasSize);
        
    }

    public void SetSpriteActive( bool bActive )
    {
        for (int i = 0; i < m_SpriteList.Length; i++)
        {
            GameObjectActive(m_SpriteList[i], bActive);
        }
    }

    public void SetSpriteActive( ESPRITE Type, bool bActive )
    {
        GameObjectActive(m_SpriteList[(int)Type], bActive);
    }

    public void SetBackActive( bool bActive )
    {
        if (m_Background != null)
        {
            GameObjectActive(m_Background, bActive);
        }
        if (m_Background_2D != null)
        {
            GameObjectActive(m_Background_2D, bActive);
        }
    }

    /// <summary>
    /// The check is against m_Font rather than the LabelFont argument, so no label can be created
    /// until m_Font is assigned. Labels resize freely to fit their text and use a black outline.
    /// </summary>
    private UILabel CreateLabel(string Name, Font LabelFont, int FontSize, int Depth, UIWidget.Pivot Pivot)
    {
        if (m_Font == null)
        {
            Debug.LogWarning("m_Font Null");
            return null;
        }

        UILabel Label = NGUITools.AddWidget<UILabel>(this.gameObject);

        if (Label != null)
        {
            Label.gameObject.name    = Name;
            Label.trueTypeFont      = LabelFont;
            Label.fontStyle         = FontStyle.Normal;
            Label.fontSize          = FontSize;
            Label.alignment         = NGUIText.Alignment.Automatic;

            Label.overflowMethod    = UILabel.Overflow.ResizeFreely;

            Label.effectStyle       = UILabel.Effect.Outline;
            Label.effectColor       = Color.black;
			
            Label.depth             = Depth;
            Label.pivot             = Pivot;
        }
        return Label;
    }

    /// <summary>
    /// Creates a label once per slot; an existing or matched label is left in place. Example at
    /// height 80: BottomRight is placed at (75, -58) and BottomLeft, with a center pivot, at (15,
    /// -68).
    /// </summary>
    public void Createlabel(ELABEL Type, int FontSize = 16)
    {
        if (Type >= ELABEL.Max)
        {
            Debug.LogWarning("Createlabel NotLabel....");
            return;
        }

        if( m_LabelList[(int)Type] != null )
        {
            return;
        }

        switch (Type)
        {
            case ELABEL.TopLeft:
                m_LabelList[0] = CreateLabel(GlobalUtill.IconLabelName[(int)Type], m_Font, FontSize, m_Depth + 2, UIWidget.Pivot.TopLeft);

                if (m_LabelList[0] == null)
                {
                    return;
                }
                m_LabelList[0].transform.localPosition = new Vector3(5, -5, 0);
                break;

            case ELABEL.TopRight:
                m_LabelList[1] = CreateLabel(GlobalUtill.IconLabelName[(int)Type], m_Font, FontSize, m_Depth + 2, UIWidget.Pivot.TopRight);

                if (m_LabelList[1] == null)
                {
                    return;
                }
                m_LabelList[1].transform.localPosition = new Vector3(m_Width - 5, -5, 0);
                break;

            case ELABEL.BottomLeft:
                m_LabelList[2] = CreateLabel(GlobalUtill.IconLabelName[(int)Type], m_Font, FontSize, m_Depth + 2, UIWidget.Pivot.Center);

                if (m_LabelList[2] == null)
                {
                    return;
                }
				m_LabelList[2].transform.localPosition = new Vector3(15, (m_Height-12) * -1, 0);
                break;

            case ELABEL.BottomRight:
                m_LabelList[3] = CreateLabel(GlobalUtill.IconLabelName[(int)Type], m_Font, FontSize, m_Depth + 2, UIWidget.Pivot.TopRight);

                if (m_LabelList[3] == null)
                {
                    return;
                }
                m_LabelList[3].transform.localPosition = new Vector3(m_Width - 5, (m_Height - 22) * -1, 0);
                break;

            case ELABEL.Center:
                m_LabelList[4] = CreateLabel(GlobalUtill.IconLabelName[(int)Type], m_Font, FontSize, m_Depth + 2, UIWidget.Pivot.Center);

                if (m_LabelList[4] == null)
                {
                    return;
                }
                m_LabelList[4].transform.localPosition = new Vector3(m_Width / 2f, m_Height / 2f * -1, 0);
                break;

            default:
                Debug.LogWarning("NotLabel....");
                break;
        }
    }


    /// <summary>
    /// Puts an externally owned label into the slot. Later text, color, depth, active and size
    /// calls then act on it, and Createlabel will not replace it because the slot is no longer
    /// null.
    /// </summary>
    public void SetMatchingLabel(ELABEL Type, UILabel MatchingLabel)
    {
        if (Type >= ELABEL.Max)
        {
            Debug.LogWarning("SetMatchingLabel NotLabel....");
            return;
        }

        m_LabelList[(int)Type] = MatchingLabel;
    }

    private void SetWidgetPos( UIWidget UW, Vector3 Pos, UIWidget.Pivot Pivot )
    {
        if (UW != null)
        {
            UW.pivot = Pivot;
            UW.transform.localPosition = Pos;
        }
    }

    /// <summary>
    /// Empty or null text both clears the label and hides it; non-empty text shows it again.
    /// </summary>
    protected void SetLabelText(UILabel Label, string Text)
    {
        if (Label != null)
        {
            if (String.IsNullOrEmpty(Text) == true)
            {
                if (Label.gameObject.activeSelf == true)
                    Label.gameObject.SetActive(false);

                Label.text = String.Empty;
            }
            else
            {
                if (Label.gameObject.activeSelf == false)
                    Label.gameObject.SetActive(true);

                Label.text = Text;
            }
        }
    }

    /// <summary>
    /// A label is created only for non-empty text, so clearing a slot that was never created does
    /// nothing.
    /// </summary>
    public void SetLabelText( ELABEL Type, string Text = "")
    {
        if (Type >= ELABEL.Max)
        {
            Debug.LogWarning("SetLabelText NotLabel....");
            return;
        }
        
        if (String.IsNullOrEmpty(Text) == false)
        {
            Createlabel(Type, m_FontSize);
        }
        SetLabelText(m_LabelList[(int)Type], Text);
    }

    /// <summary>
    /// Only labels that already exist are affected; null slots are skipped by SetLabelText.
    /// </summary>
    public void SetLabelTextAll( string Text)
    {
        for (int i = 0; i < m_LabelList.Length; i++)
        {
            SetLabelText(m_LabelList[i], Text);
        }
    }

    public void SetLabelActive( bool bActive )
    {
        for (int i = 0; i < m_LabelList.Length; i++)
        {
            GameObjectActive(m_LabelList[i], bActive);
        }
    }

    public void SetLabelActive( ELABEL Type, bool bActive )
    {
        if (Type >= ELABEL.Max)
        {
            Debug.LogWarning("SetLabelActive NotLabel....");
            return;
        }

        GameObjectActive(m_LabelList[(int)Type], bActive);
    }

    public void SetLabelPos( ELABEL Type, Vector3 Pos, UIWidget.Pivot Pivot )
    {
        if (Type >= ELABEL.Max)
        {
            Debug.LogWarning("SetLabelPos NotLabel....");
            return;
        }

        SetWidgetPos(m_LabelList[(int)Type], Pos, Pivot);
    }

    //이하 함수는 사용되는 화면에서 재작성 (Size 변경시 -좌표 이동) 
    public virtual void SetSize( int Width, int Height )
    {
        m_Width  = Width;
        m_Height = Height;
        
        var BC = this.gameObject.GetComponent<BoxCollider>();
        BC.size = new Vector3(Width, Height, 0);
        BC.center = new Vector3(Width / 2f, Height / 2f * -1, 0);

        if ( m_Background != null )
        {
            m_Background.width 	= m_Width;
            m_Background.height = m_Height;
            m_Background.transform.localPosition = Vector3.zero;
        }
        if ( m_Background_2D != null )
        {
            m_Background_2D.width = m_Width;
            m_Background_2D.height = m_Height;
            m_Background_2D.transform.localPosition = Vector3.zero;
        }

        if ( m_SpriteList[0] != null )
        {
	        m_SpriteList[0].width	= m_Width;
	        m_SpriteList[0].height  = m_Height;
            m_SpriteList[0].transform.localPosition = Vector3.zero;
        }
        if ( m_SpriteList[1] != null )
        {
	        m_SpriteList[1].width	= m_Width;
	        m_SpriteList[1].height  = m_Height;
            m_SpriteList[1].transform.localPosition = Vector3.zero;
        }
        if ( m_SpriteList[2] != null )
        {
	        m_SpriteList[2].width	= m_Width;
	        m_SpriteList[2].height  = m_Height;
            m_SpriteList[2].transform.localPosition = Vector3.zero;
        }
        if ( m_SpriteList[3] != null )
        {
            m_SpriteList[3].transform.localPosition = Vector3.zero;
        }
        if ( m_SpriteList[4] != null )
        {
            m_SpriteList[4].transform.localPosition = new Vector3(m_Width - m_SubSize, 0, 0);
        }
        if ( m_SpriteList[5] != null )
        {
            m_SpriteList[5].transform.localPosition = new Vector3(0, (m_Height - m_SubSize) * -1, 0);
        }
        if ( m_SpriteList[6] != null )
        {
            m_SpriteList[6].transform.localPosition = new Vector3(m_Width - m_SubSize, (m_Height - m_SubSize) * -1, 0);
        }
        
        if ( m_LabelList[0] )
        {
            m_LabelList[0].transform.localPosition = new Vector3(5, -5, 0);
        }
        if ( m_LabelList[1] )
        {
            m_LabelList[1].transform.localPosition = new Vector3(m_Width - 5, -5, 0);
        }
        if ( m_LabelList[2] )
        {
            m_LabelList[2].transform.localPosition = new Vector3(8, (m_Height - 20)  * -1, 0);
        }
        if ( m_LabelList[3] )
        {
            m_LabelList[3].transform.localPosition = new Vector3(m_Width - 5, (m_Height - 20) * -1, 0);
        }
        if ( m_LabelList[4] )
        {
            m_LabelList[4].transform.localPosition = new Vector3(m_Width / 2f, m_Height / 2f * -1, 0);
        }
        
	}

	/// <summary>
	/// Reapplies the depth offsets to existing children. Here Center_1 receives depth + 11, one
	/// above Center_0, whereas at creation both use + 10.
	/// </summary>
	public void SetDepth( int depth )
	{
	    m_Depth = depth;
	    
	    if( m_Background != null )
			m_Background.depth = depth;
		if( m_Background_2D != null )
		    m_Background_2D.depth = depth;

		if( m_SpriteList[0] != null )
		    m_SpriteList[0].depth = depth+10;
		if( m_SpriteList[1] != null )
		    m_SpriteList[1].depth = depth+11;
		if( m_SpriteList[2] != null )
		    m_SpriteList[2].depth = depth-1;

		if( m_SpriteList[3] != null )
		    m_SpriteList[3].depth = depth+1;

		if( m_SpriteList[4] != null )
		    m_SpriteList[4].depth = depth+1;

		if( m_SpriteList[5] != null )
		    m_SpriteList[5].depth = depth+1;

		if( m_SpriteList[6] != null )
		    m_SpriteList[6].depth = depth+1;
		
		if( m_LabelList[0] )
		    m_LabelList[0].depth = depth+2;
		if( m_LabelList[1] )
		    m_LabelList[1].depth = depth+2;
		if( m_LabelList[2] )
		    m_LabelList[2].depth = depth+2;
		if( m_LabelList[3] )
		    m_LabelList[3].depth = depth+2;
		if( m_LabelList[4] )
		    m_LabelList[4].depth = depth+2;
		
	}
    /// <summary>
    /// Subclasses define what payload the icon shows and how setting it updates the widgets.
    /// </summary>
    public abstract object Data { get; set; }
}
