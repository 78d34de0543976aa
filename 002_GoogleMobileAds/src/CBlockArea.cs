/*
 * Frames one UI widget with four blocker widgets (left, right, top, bottom) that together cover
 * the screen around it, with a black screen behind them and an optional copy of another object
 * placed over the area. CalcBoxCorners sizes the four blocks from the target's bounds and from the
 * black screen's size, which it measures once and then reuses. CalcInBoxCorners instead uses only
 * the left block and hides the others until ClearCalcInBoxSetting shows them again. SetBlockAll
 * switches between the full-screen collider and the four-block group.
 */
using UnityEngine;

public class CBlockArea : MonoBehaviour
{
    public UIWidget m_Left;
    public UIWidget m_Top;
    public UIWidget m_Right;
    public UIWidget m_Bottom;

    public BoxCollider m_BlockAll;
    public GameObject m_BlackScreen;
    public GameObject m_Block4;

    /// <summary>
    /// Holds at most one instantiated copy; both SetCopy methods destroy the previous copy before
    /// making a new one.
    /// </summary>
    GameObject m_CopyGameObject;
    /// <summary>
    /// Zero means the screen size has not been measured yet; CalcBoxCorners fills this and
    /// ScreenHalfHeight on its first call.
    /// </summary>
    float ScreenHalfWidth = 0.0f;
    float ScreenHalfHeight = 0.0f;
    public UIWidget m_TargetWidget;

    private void Awake()
    {
        ScreenHalfWidth = 0.0f;
        ScreenHalfHeight = 0.0f;
    }

    void OnDestroy()
    {
        if (m_BlackScreen != null)
        {
            Destroy(m_BlackScreen);
            m_BlackScreen = null;
        }
    }

    [ContextMenu("CalcAreaBlock")]
    void CalcAreaBlock()
    {
        CalcBoxCorners(m_TargetWidget, true);
    }

    public void SetBlockAll(bool enable)
    {
        // The full-screen collider and the four-block object are toggled opposite each other, so
        // only one of them is in use.
        m_BlockAll.enabled = enable;
        m_Block4.SetActive(!enable);
    }

    public void CalcBoxCorners(UIWidget target, bool BlackScreen)
    {
        if (BlackScreen != m_BlackScreen.activeSelf)
        {
            m_BlackScreen.SetActive(BlackScreen);
        }

        // Measured once from the black screen's widget bounds; later calls reuse the cached half
        // sizes.
        if (ScreenHalfWidth == 0.0f)
        {
            Bounds BlackScreenBounds = m_BlackScreen.GetComponent<UIWidget>().CalculateBounds(transform);
            ScreenHalfWidth = BlackScreenBounds.size.x * 0.5f;
            ScreenHalfHeight = BlackScreenBounds.size.y * 0.5f;
        }

        // Bounds are in this transform's local space, the same space the blocks' localPosition
        // uses.
        Bounds targetBounds = target.CalculateBounds(transform);

        // Local Position , BoundRect
        float fMinX = targetBounds.min.x;
        float fMaxX = targetBounds.max.x;
        float fMaxY = targetBounds.max.y;
        float fMinY = targetBounds.min.y;

        // left
        float fFromX = -ScreenHalfWidth;
        float fFromY = fMaxY;
        float fToX = fMinX;
        float fToY = fMinY;

        int iWidth;
        int iHeight;
        float fHalfWidth;
        float fHalfHeight;
        float fPosX;
        float fPosY;

        iWidth = Mathf.RoundToInt(Mathf.Abs(fToX - fFromX));
        iHeight = Mathf.RoundToInt(Mathf.Abs(fToY - fFromY));
        fHalfWidth = iWidth * 0.5f;
        fHalfHeight = iHeight * 0.5f;

        fPosX = Mathf.Round(fFromX + fHalfWidth);
        fPosY = Mathf.Round(fFromY - fHalfHeight);
        Vector3 v3Pos = new Vector3(fPosX, fPosY, 0.0f);

        m_Left.transform.localPosition = v3Pos;
        m_Left.width = iWidth;
        m_Left.height = iHeight;

        // right
        fFromX = fMaxX;
        fToX = ScreenHalfWidth;

        iWidth = Mathf.RoundToInt(Mathf.Abs(fToX - fFromX));
        // Here the half width is rounded to a whole number, unlike in the left block.
        fHalfWidth = Mathf.RoundToInt(iWidth * 0.5f);

        fPosX = Mathf.Round(fFromX + fHalfWidth);
        fPosY = Mathf.Round(fFromY - fHalfHeight);
        v3Pos = new Vector3(fPosX, fPosY, 0.0f);


        m_Right.transform.localPosition = v3Pos;
        m_Right.width = iWidth;
        m_Right.height = iHeight;

        // top
        fFromY = ScreenHalfHeight;
        fToY = fMaxY;

        iWidth = Mathf.RoundToInt(ScreenHalfWidth * 2.0f);
        iHeight = Mathf.RoundToInt(Mathf.Abs(fToY - fFromY));
        fHalfHeight = iHeight * 0.5f;

        fPosX = 0.0f;
        fPosY = Mathf.Round(fFromY - fHalfHeight);
        v3Pos = new Vector3(fPosX, fPosY, 0.0f);


        m_Top.transform.localPosition = v3Pos;
        m_Top.width = iWidth;
        m_Top.height = iHeight;

        // bottom
        fFromY = fMinY;
        fToY = -ScreenHalfHeight;

        iHeight = Mathf.RoundToInt(Mathf.Abs(fToY - fFromY));
        fHalfHeight = Mathf.RoundToInt(iHeight * 0.5f);

        fPosX = 0.0f;
        fPosY = Mathf.Round(fFromY - fHalfHeight);
        v3Pos = new Vector3(fPosX, fPosY, 0.0f);


        m_Bottom.transform.localPosition = v3Pos;
        m_Bottom.width = iWidth;
        m_Bottom.height = iHeight;
    }

    // 특정 위치를 블럭처리 없이 BlackScreen만으로 처리해 주는 기능
    public void CalcInBoxCorners(UIWidget target, bool BlackScreen)
    {
        if (BlackScreen != m_BlackScreen.activeSelf)
        {
            m_BlackScreen.SetActive(BlackScreen);
        }

        // The left block alone is set to the target's size and centre. The other three stay hidden
        // until ClearCalcInBoxSetting.
        Bounds targetBounds = target.CalculateBounds(transform);

        m_Left.width = Mathf.RoundToInt(targetBounds.size.x);
        m_Left.height = Mathf.RoundToInt(targetBounds.size.y);
        m_Left.transform.localPosition = targetBounds.center;

        m_Right.gameObject.SetActive(false);
        m_Bottom.gameObject.SetActive(false);
        m_Top.gameObject.SetActive(false);
    }

    public void ClearCalcInBoxSetting()
    {
        // Only reactivates the blocks; their size and position are set again only by the next
        // CalcBoxCorners.
        m_Right.gameObject.SetActive(true);
        m_Bottom.gameObject.SetActive(true);
        m_Top.gameObject.SetActive(true);
    }

    // 특정 위치를 트루토리얼 관련해서 찍어주기 
    public void SetCopyGameObject(GameObject go, UIWidget targetPos)
    {
        DestroyCopyGameObject();

        // The copy is parented under this area and placed at the centre of the target's bounds in
        // local space.
        m_CopyGameObject = Instantiate(go) as GameObject;
        m_CopyGameObject.transform.parent = transform;

        Bounds targetBounds = targetPos.CalculateBounds(transform);

        Vector3 v3Pos = targetBounds.center;
        m_CopyGameObject.transform.localPosition = v3Pos;
        // Scale is reset to one after reparenting.
        m_CopyGameObject.transform.localScale = Vector3.one;

        // The copy and all its children get this area's layer, so they render with it.
        m_CopyGameObject.layer = this.gameObject.layer;
        NGUITools.SetChildLayer(m_CopyGameObject.transform, this.gameObject.layer);
    }

    // 특정 위치를 트루토리얼 관련해서 찍어주기 
    public GameObject SetCopyGameObjectOverLay(GameObject go)
    {
        DestroyCopyGameObject();

        m_CopyGameObject = Instantiate(go) as GameObject;
        m_CopyGameObject.transform.parent = transform;

        m_CopyGameObject.transform.localScale = Vector3.one;

        m_CopyGameObject.layer = this.gameObject.layer;
        NGUITools.SetChildLayer(m_CopyGameObject.transform, this.gameObject.layer);

        // Moves the copy onto the source object's position, so it sits over the original.
        NGUIMath.OverlayPosition(m_CopyGameObject.transform, go.transform);

        return m_CopyGameObject;
    }

    public void DestroyCopyGameObject()
    {
        if (m_CopyGameObject != null)
        {
            Destroy(m_CopyGameObject);
            m_CopyGameObject = null;
        }
    }
}
