/*
 * Drives a floating card that follows a model and shows a name label, an optional icon and an
 * optional slider bar. The icon is built on demand as one of two sprite kinds. The slider is
 * instantiated from a prefab held by the shared CNameCardRoot. Both are created lazily and reused
 * across SetTarget calls, which only hide them and blank the label; only Reset destroys them. Both
 * are shown only while the label's GameObject is active. Damage text takes its colours, effects
 * and motion curves from the CNameCardRoot registered on Global.WindowMgr, so that root must have
 * started before DamageText is called.
 */
using UnityEngine;

public class CNameCard : MonoBehaviour
{
    public HUDText m_Hud;
    /// <summary>
    /// Positions the card over its target; SetNameHeight writes its height offset.
    /// </summary>
    public HUDFollowTarget m_FollowTarget;

    #region Label
    public UILabel m_NameLabel;
    #endregion Label

    #region Icon
    public GameObject m_IconRoot;
    /// <summary>
    /// Created at runtime under m_IconRoot by CreateIcon; its concrete type is UISprite or
    /// UI2DSprite, matching m_SpriteType.
    /// </summary>
    UIBasicSprite m_Icon;
    /// <summary>
    /// (ESpriteType)(-1) marks that no icon exists; CreateIcon compares this value with the atlas
    /// file's Type to decide whether the current icon can be kept.
    /// </summary>
    ESpriteType m_SpriteType;
    #endregion Icon

    #region Slider
    /// <summary>
    /// Instantiated by SetSlider from the root's prefab and destroyed in Reset.
    /// </summary>
    CNameCardSlider m_NameCardSlider;
    #endregion Slider

    /// <summary>
    /// Tears the card down fully: icon and slider objects are destroyed and their references
    /// nulled, so the next SetIcon or SetSlider builds new ones.
    /// </summary>
    public void Reset()
    {
        m_FollowTarget.Reset();

        if (string.IsNullOrEmpty(m_NameLabel.text) == false)
            m_NameLabel.text = string.Empty;

        if (m_Icon != null)
            NGUITools.Destroy(m_Icon.gameObject);
        m_Icon = null;
        m_SpriteType = (ESpriteType)(-1);

        if (m_NameCardSlider != null)
        {
            // Clear runs before destruction so the slider hands its depth block back to the shared
            // pool.
            m_NameCardSlider.Clear();
            NGUITools.Destroy(m_NameCardSlider.gameObject);
        }
        m_NameCardSlider = null;
    }

    /// <summary>
    /// Rebinds the card to a new model without destroying anything; icon and slider are only hidden
    /// and must be shown again through SetIcon or SetSlider.
    /// </summary>
    public void SetTarget(CBaseModelControl Target)
    {
        m_FollowTarget.SetTarget(Target);

        if (string.IsNullOrEmpty(m_NameLabel.text) == false)
            m_NameLabel.text = string.Empty;

        if (m_Icon != null && m_Icon.gameObject.activeSelf == true)
            m_Icon.gameObject.SetActive(false);

        if (m_NameCardSlider != null && m_NameCardSlider.gameObject.activeSelf == true)
            m_NameCardSlider.gameObject.SetActive(false);
    }

    public void SetNameHeight(float Height)
    {
        m_FollowTarget.fHeight = Height;
    }

    /// <summary>
    /// A null or empty name disables the label component but still assigns the text; the label
    /// GameObject stays active, so the visibility checks for icon and slider are unaffected.
    /// </summary>
    public void SetName(string Name)
    {
        if (string.IsNullOrEmpty(Name))
        {
            m_NameLabel.enabled = false;
        }
        else
        {
            if (m_NameLabel.enabled == false)
                m_NameLabel.enabled = true;
        }
        m_NameLabel.text = Name;
    }

    /// <summary>
    /// With bActive false the icon is only hidden, never destroyed. When CreateIcon fails, because
    /// the atlas id is unknown or its type is unsupported, nothing changes.
    /// </summary>
    public void SetIcon(uint AtlasId, bool bActive, Vector2 Size)
    {
        if (bActive == true)
        {
            if (CreateIcon(AtlasId) == true)
            {
                switch (m_SpriteType)
                {
                    case ESpriteType.NGUI:      IGlobal.DataMgr.SetAtlasSprite(AtlasId, (UISprite)m_Icon); break;
                    case ESpriteType.NGUI_2D:   IGlobal.DataMgr.SetAtlasSprite2D(AtlasId, (UI2DSprite)m_Icon, true); break;
                }
                if (m_NameLabel.gameObject.activeSelf == true && m_Icon.gameObject.activeSelf == false)
                    m_Icon.gameObject.SetActive(true);

                m_Icon.width = (int)Size.x;
                m_Icon.height = (int)Size.y;
                // The icon sits left of the label with a 5-unit gap. For Size (32, 32) the left
                // edge is 37 and the right edge 5 left of the label's left edge, giving width 32.
                // Top and bottom use no target, with absolute offsets of +16 and -16.
                m_Icon.leftAnchor.Set(m_NameLabel.transform, 0, (Size.x + 5) * -1);
                m_Icon.rightAnchor.Set(m_NameLabel.transform, 0, -5);
                m_Icon.bottomAnchor.Set(null, 0, Size.y / 2 * -1);
                m_Icon.topAnchor.Set(null, 0, Size.y / 2);
            }
        }
        else
        {
            // Hide
            if (m_Icon != null && m_Icon.gameObject.activeSelf == true)
                m_Icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns true with m_Icon ready for the atlas type. An existing icon is kept when its sprite
    /// kind matches the atlas file's Type and is destroyed otherwise. A type that is neither NGUI
    /// nor NGUI_2D leaves m_Icon null and returns false.
    /// </summary>
    bool CreateIcon(uint AtlasId)
    {
        SAtlasFileList? FileData = IGlobal.DataMgr.GetAtlasFileList(AtlasId);
        if (FileData == null)
        {
            return false;
        }

        if (m_Icon != null)
        {
            if ((int)m_SpriteType != FileData.Value.Type)
            {
                NGUITools.Destroy(m_Icon.gameObject);
                m_Icon = null;
                m_SpriteType = (ESpriteType)(-1);
            }
        }

        if (m_Icon == null)
        {
            switch ((ESpriteType)FileData.Value.Type)
            {
                case ESpriteType.NGUI:
                    m_Icon = NGUITools.AddSprite(m_IconRoot, null, null);
                    m_SpriteType = ESpriteType.NGUI;
                    break;

                case ESpriteType.NGUI_2D:
                    m_Icon = NGUITools.AddWidget<UI2DSprite>(m_IconRoot);
                    m_SpriteType = ESpriteType.NGUI_2D;
                    break;
            }
        }

        if (m_Icon == null)
        {
            m_SpriteType = (ESpriteType)(-1);
            return false;
        }

        return true;
    }

    #region Slider Control
    /// <summary>
    /// Builds the slider once from the root's prefab. Later calls skip creation and only show it
    /// again, so nSliderCount takes effect only on the first call after a Reset.
    /// </summary>
    public void SetSlider(int nSliderCount)
    {
        if (m_NameCardSlider == null)
        {
            GameObject NewSlider = NGUITools.AddChild(gameObject, Global.WindowMgr.NameCard_Root.m_NameCardSlider_Prefab);
            if (NewSlider != null)
            {
                m_NameCardSlider = NewSlider.GetComponent<CNameCardSlider>();
                if (m_NameCardSlider == null)
                {
                    Debug.LogWarning("Error - SetSlider");
                    return;
                }
                m_NameCardSlider.transform.localPosition = Vector3.zero;
                m_NameCardSlider.SetSliderCount(nSliderCount);

                UIWidget SliderWidget = NewSlider.GetComponent<UIWidget>();
                if (SliderWidget != null)
                {
                    SliderWidget.leftAnchor.Set(null, 0, 0);
                    SliderWidget.rightAnchor.Set(null, 0, 0);
                    // Relative 1 anchors to the label's top edge, so the bar runs from 10 to 20
                    // units above the label, 10 units high. Left and right use no target and zero
                    // offsets.
                    SliderWidget.bottomAnchor.Set(m_NameLabel.transform, 1, 10);
                    SliderWidget.topAnchor.Set(m_NameLabel.transform, 1, 20);
                }
            }
        }

        if (m_NameLabel.gameObject.activeSelf == true &&
            m_NameCardSlider != null &&
            m_NameCardSlider.gameObject.activeSelf == false)
            m_NameCardSlider.gameObject.SetActive(true);
    }

    /// <summary>
    /// This and the slider setters below forward to the slider when one exists; before SetSlider or
    /// after Reset they do nothing.
    /// </summary>
    public void SetSliderValue(int IDX, float Value)
    {
        if (m_NameCardSlider != null)
            m_NameCardSlider[IDX] = Value;        
    }

    public void SetSliderFill(int IDX, UIProgressBar.FillDirection Fill)
    {
        if (m_NameCardSlider != null)
            m_NameCardSlider.SetSliderFill(IDX, Fill);
    }

    public void SetSliderColor(int IDX, Color BarColor)
    {
        if (m_NameCardSlider != null)
            m_NameCardSlider.SetSliderColor(IDX, BarColor);
    }

    /// <summary>
    /// The slider is hidden only while the label's GameObject is active; otherwise this call leaves
    /// it as it is.
    /// </summary>
    public void HideSlider()
    {
        if (m_NameLabel.gameObject.activeSelf == true &&
            m_NameCardSlider != null &&
            m_NameCardSlider.gameObject.activeSelf == true)
            m_NameCardSlider.gameObject.SetActive(false);
    }

    public void SetTimeEvent(int IDX, float RemainTime_sec, float TotalTime_sec)
    {
        if (m_NameCardSlider != null)
            m_NameCardSlider.SetTimeEvent(IDX, RemainTime_sec, TotalTime_sec);
    }
    #endregion Slider Control

    #region HUD Control
    /// <summary>
    /// GradientIndex picks one entry from each of the root's parallel style arrays, so it must be
    /// below the length of every array. Motion always uses the Damage curves.
    /// </summary>
    public void DamageText(string Text, int GradientIndex)
    {
        CNameCardRoot NameCard = Global.WindowMgr.NameCard_Root;
        m_Hud.Add(Text
        , NameCard.m_GradientTop[GradientIndex]
        , NameCard.m_GradientBottom[GradientIndex]
        , NameCard.m_Effect[GradientIndex]
        , NameCard.m_EffectColor[GradientIndex]
        , NameCard.m_EffectDistance[GradientIndex]
        , NameCard.m_Spacing[GradientIndex]
        , NameCard.m_DamageX, NameCard.m_DamageY, NameCard.m_DamageA, NameCard.m_DamageS, 0.0f);
    }

    /// <summary>
    /// Same as the index overload, with the colour-type enum value cast to the array index.
    /// </summary>
    public void DamageText(string Text, ENAME_CARD_COLOR_TYPE Type)
    {
        CNameCardRoot NameCard = Global.WindowMgr.NameCard_Root;
        m_Hud.Add(Text
        , NameCard.m_GradientTop[(int)Type]
        , NameCard.m_GradientBottom[(int)Type]
        , NameCard.m_Effect[(int)Type]
        , NameCard.m_EffectColor[(int)Type]
        , NameCard.m_EffectDistance[(int)Type]
        , NameCard.m_Spacing[(int)Type]
        , NameCard.m_DamageX, NameCard.m_DamageY, NameCard.m_DamageA, NameCard.m_DamageS, 0.0f);
    }
    #endregion HUD Control
}
