/*
 * Wraps an NGUI button and its child label so other code can set the text, the enabled look, the
 * size and the overlays without handling the NGUI parts directly. Awake finds the UIButton and the
 * first child UILabel. If a text id is set and the data manager has loaded, Awake also fills in
 * the label. Start saves the button's normal sprite so that SetDisabledSprite(false) can put it
 * back later. The lock overlay is built lazily by SetLockSprite; SetLock only shows or hides it
 * once it exists. Because of ExecuteInEditMode, Awake and Start also run inside the editor.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class CButtonControl : MonoBehaviour
{
    public UISprite m_Background;

    public UISprite m_Highlight;

    /// <summary>
    /// The id is cast to uint before lookup, so 12.0 reads interface text 12. A value of 0 leaves
    /// the label's authored text in place.
    /// </summary>
    public double m_InterfaceTextID;

    public double m_InspectorTempData;

    /// <summary>
    /// Stays null until the first SetLockSprite call creates it, so SetLock does nothing before
    /// that call.
    /// </summary>
    private UISprite m_LockSprite;

    [HideInInspector]
    public UIButton m_Button;

    [HideInInspector]
    public UILabel m_Label;

    [HideInInspector]
    public object m_TempData;

    /// <summary>
    /// Only SetDisabledColor sets or clears this flag, and IsDisabledColor reports it.
    /// </summary>
    private bool m_bDisabledColor;

    /// <summary>
    /// Holds the button's normal sprite as it was in Start, for SetDisabledSprite(false) to
    /// restore.
    /// </summary>
    private string m_NormalSprite;

    public void Awake()
    {
        // Both references are fetched before the early returns below. This way the setters still
        // work when no text id is set or the data has not loaded yet.
        this.m_Button = base.gameObject.GetComponent<UIButton>();
        this.m_Label = base.gameObject.GetComponentInChildren<UILabel>();
        if (this.m_InterfaceTextID == 0.0)
        {
            return;
        }
        // Text lookups need the data manager to be loaded. Until it is, the label keeps its
        // authored text and only a warning is logged.
        if (!IGlobal.DataMgr.m_bIsLoad)
        {
            Debug.LogWarning("DataMgr m_bIsLoad == false");
            return;
        }
        this.SetText(IGlobal.DataMgr.GetInterFaceText((uint)this.m_InterfaceTextID));
    }

    public void Start()
    {
        if (this.m_Button != null)
        {
            // This copy is taken once. Later SetSprite calls change normalSprite but not this
            // copy, so SetDisabledSprite(false) returns to the sprite the button had at Start.
            this.m_NormalSprite = this.m_Button.normalSprite;
        }
    }

    /// <summary>
    /// When bLabel is false, only the button's isEnabled changes and the label keeps its current
    /// color.
    /// </summary>
    public void SetEnabled(bool bEnabled, bool bLabel = true)
    {
        this.m_Button.isEnabled = bEnabled;
        if (!bLabel)
        {
            return;
        }
        if (bEnabled)
        {
            if (this.m_Label != null)
            {
                this.m_Label.color = this.m_Label.defaultColor;
            }
        }
        else if (this.m_Label != null)
        {
            this.m_Label.color = this.m_Button.disabledColor;
        }
    }

    public void SetText(string szText)
    {
        if (this.m_Label != null)
        {
            this.m_Label.text = szText;
        }
    }

    /// <summary>
    /// Animates the label from the number it shows now to Point, using a TweenCountPoint on the
    /// label. Commas are removed before parsing, so the text "1,250" starts the tween at 1250.
    /// Empty text starts it at 0. Text that is still not a number after removing commas makes
    /// double.Parse throw.
    /// </summary>
    public void SetTextTweenCountEX(double Point)
    {
        double num = 0.0;
        if (!string.IsNullOrEmpty(this.m_Label.text))
        {
            num = double.Parse(this.m_Label.text.Replace(",", string.Empty));
        }
        // When the value is unchanged, no tween starts, so a running display is not restarted.
        if (num == Point)
        {
            return;
        }
        TweenCountPoint component = this.m_Label.GetComponent<TweenCountPoint>();
        if (component == null)
        {
            Debug.LogWarning("Tween == null");
            return;
        }
        component.from = num;
        component.to = Point;
        // Calling ResetToBeginning before PlayForward makes the tween run again from the new from
        // value, even if it has already played.
        component.ResetToBeginning();
        component.PlayForward();
    }

    public void SetText(uint InterfaceId)
    {
        if (this.m_Label != null)
        {
            this.m_Label.text = IGlobal.DataMgr.GetInterFaceText(InterfaceId);
        }
    }

    /// <summary>
    /// Changes only colors and never touches isEnabled, so the button still takes input. Disabling
    /// copies disabledColor into the button's defaultColor and the label color. Clearing calls
    /// CacheDefaultColor and then ResetDefaultColor, and puts the label back to its default color.
    /// </summary>
    public void SetDisabledColor(bool bDisabled)
    {
        if (bDisabled)
        {
            this.m_Button.defaultColor = this.m_Button.disabledColor;
            if (this.m_Label != null)
            {
                this.m_Label.color = this.m_Button.disabledColor;
            }
            this.m_bDisabledColor = true;
        }
        else
        {
            this.m_Button.CacheDefaultColor();
            this.m_Button.ResetDefaultColor();
            if (this.m_Label != null)
            {
                this.m_Label.color = this.m_Label.defaultColor;
            }
            this.m_bDisabledColor = false;
        }
    }

    public void SetDisabledSprite(bool bDisabled)
    {
        if (bDisabled)
        {
            // Only normalSprite is swapped. The reverse call depends on m_NormalSprite having been
            // captured in Start.
            this.m_Button.normalSprite = this.m_Button.disabledSprite;
        }
        else
        {
            this.m_Button.normalSprite = this.m_NormalSprite;
        }
    }

    public bool IsDisabledColor()
    {
        return this.m_bDisabledColor;
    }

    public virtual void SetSprite(uint AtlasId)
    {
        // normalSprite follows the background only when the atlas lookup succeeds. Otherwise both
        // keep their previous sprite.
        if (IGlobal.DataMgr.SetAtlasSprite(AtlasId, this.m_Background))
        {
            this.m_Button.normalSprite = this.m_Background.spriteName;
        }
    }

    /// <summary>
    /// Sizes the BoxCollider to match the background, so the clickable area equals the visible one;
    /// a missing BoxCollider makes the collider line throw. Example: 200 by 60 gives the background
    /// 200x60, a collider size of (200, 60, 0) and a label width of 200.
    /// </summary>
    public virtual void SetSize(int Width, int Height, bool bLabel = true)
    {
        this.m_Background.width = Width;
        this.m_Background.height = Height;
        BoxCollider component = base.GetComponent<BoxCollider>();
        component.size = new Vector3((float)Width, (float)Height, 0f);
        if (bLabel && this.m_Label != null)
        {
            this.m_Label.width = this.m_Background.width;
        }
    }

    public void SetHighlight(bool bActive)
    {
        if (this.m_Highlight != null)
        {
            GlobalUtill.GameObjectActive(this.m_Highlight, bActive);
        }
    }

    public void SetBackground(bool bActive)
    {
        if (this.m_Background != null)
        {
            GlobalUtill.GameObjectActive(this.m_Background, bActive);
        }
    }

    public void SetLock(bool bActive)
    {
        if (this.m_LockSprite != null)
        {
            GlobalUtill.GameObjectActive(this.m_LockSprite, bActive);
        }
    }

    /// <summary>
    /// Builds the lock overlay from a fixed atlas sprite id, at the given size.
    /// </summary>
    public virtual void SetLockSprite(int Width, int Height)
    {
        this.SetLockSprite(74u, Width, Height);
    }

    private void SetLockSprite(uint SpriteId, int Width, int Height)
    {
        // The sprite is created once and starts hidden, and SetLock shows it. Its depth is the
        // background depth plus 2, so it draws over the background.
        if (this.m_LockSprite == null)
        {
            this.m_LockSprite = NGUITools.AddSprite(base.gameObject, null, null, 2147483647);
            if (this.m_LockSprite == null)
            {
                Debug.Log("Error EquipSprite");
                return;
            }
            this.m_LockSprite.gameObject.name = "LockSprite";
            this.m_LockSprite.depth = this.m_Background.depth + 2;
            this.m_LockSprite.gameObject.SetActive(false);
        }
        // Size, centre pivot and zero local position are applied only when the atlas sprite loads,
        // which centres the overlay on the button.
        if (IGlobal.DataMgr.SetAtlasSprite(SpriteId, this.m_LockSprite))
        {
            this.m_LockSprite.width = Width;
            this.m_LockSprite.height = Height;
            this.m_LockSprite.pivot = UIWidget.Pivot.Center;
            this.m_LockSprite.gameObject.transform.localPosition = Vector3.zero;
        }
    }
}
