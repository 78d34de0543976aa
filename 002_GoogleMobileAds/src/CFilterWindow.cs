/// <summary>
/// Switches full-screen filter sprites indexed by EFILTER_ID, with FilerStart showing one at a
/// time. FilerStart leaves an already visible filter running, and otherwise hides every sprite
/// before showing the requested one. FilterOff hides them all, restarts the given alpha tween from
/// its beginning and then deactivates the window.
/// </summary>
public class CFilterWindow : CWindow
{
    public UISprite[] m_SpriteList = null;

    public float m_fLowHPRate;
    
    public CFilterWindow()
        : base()
    {
    }
    #region MEMBER CALL METHODS

    public override void OnActive(bool bActive)
    {
        base.OnActive(bActive);
    }

    protected override void InitWindow()
    {
    }

    #endregion

    public void FilerStart(EFILTER_ID Type)
    {
        // 이벤트 재생중인 필터라면, 재생되도록 놔둔다.
        if (m_SpriteList[(int)Type].gameObject.activeSelf) return;


        for (int i = 0; i < m_SpriteList.Length; i++)
            m_SpriteList[i].gameObject.SetActive(false);
        
        m_SpriteList[(int)Type].gameObject.SetActive(true);
    }

    public void FilterAllOff()
    {
        for (int i = 0; i < m_SpriteList.Length; i++)
            m_SpriteList[i].gameObject.SetActive(false);
    }

    public void FilterOff(TweenAlpha Tween)
    {
        for (int i = 0; i < m_SpriteList.Length; i++)
            m_SpriteList[i].gameObject.SetActive(false);

        Tween.ResetToBeginning();
        Tween.enabled = true;

        SetActiveWindow(false);
    }
}
