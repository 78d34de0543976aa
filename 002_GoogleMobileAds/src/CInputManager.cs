/*
 * Answers gameplay input questions: whether the pointer is over UI, whether the on-screen joystick
 * is held, and what the mouse points at in the world. World queries cast a ray or sphere from the
 * main camera through the mouse position. They use two layer masks built once in the constructor,
 * one for pickable monsters, NPCs and units and one for terrain. An input-stop flag is stored here
 * and can also be passed on to the window manager.
 */
using UnityEngine;

public class CInputManager
{
    public UIJoystick       m_UIJoystick;
    int                     m_LayerMask;
    int                     m_LayerMaskMove;
    private bool            m_InputStop;

    public CInputManager()
    {
        m_LayerMask = 0;
        m_LayerMask |= GlobalValue.MaskMonster;
        m_LayerMask |= GlobalValue.MaskNpc;
        m_LayerMask |= GlobalValue.MaskUnit;

        m_LayerMaskMove = GlobalValue.MaskTerrain;
    }

    public bool IsInputStop
    {
        get { return m_InputStop; }
    }

    /// <summary>
    /// When bUI is true and a window manager exists, the stop is forwarded to it as well; otherwise
    /// only this flag changes.
    /// </summary>
    public void SetInputStop(bool bStop, bool bUI)
    {
        m_InputStop = bStop;
        if(bUI && Global.WindowMgr != null)
            Global.WindowMgr.SetInputStop(bStop);
    }

    public bool IsUIHover()
    {
        if(UICamera.isOverUI == true)
            return true;

        return false;
    }

    public bool IsJoystick()
    {
        if(m_UIJoystick == null)
            return false;

        if(m_UIJoystick.mPressed == true)
            return true;

        return false;
    }

    /// <summary>
    /// m_UIJoystick must be assigned, so callers check IsJoystick first.
    /// </summary>
    public Vector2 GetUIJoystickPos()
    {
        return m_UIJoystick.position;
    }

    public Vector3 GetMouseScreenPos()
    {
        return Input.mousePosition;
    }

    public Vector3 GetMouseWorldPos()
    {
        Vector3 vMouseChk;
        vMouseChk = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return vMouseChk;
    }

    /// <summary>
    /// Casts up to 1000 units against terrain only. OutPos is left untouched on a miss or when
    /// there is no main camera.
    /// </summary>
    public bool GetMousePickPos(ref Vector3 OutPos)
    {
        if (Camera.main == null)
            return false;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit rayhitinfo;

        if (Physics.Raycast(ray, out rayhitinfo, 1000.0f, m_LayerMaskMove))
        {
            OutPos = rayhitinfo.point;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null while the pointer is over UI, so clicks on windows do not pick world objects.
    /// </summary>
    public GameObject GetMousePickObjectModel()
    {
        if (Camera.main == null)
            return null;
        if (IsUIHover())
            return null;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit rayhitinfo;

        if (Physics.Raycast(ray, out rayhitinfo, 1000.0f, m_LayerMask))
            return rayhitinfo.transform.gameObject;

        return null;
    }

    public GameObject GetMouseSphereCastPickObjectModel()
    {
        if (Camera.main == null)
            return null;
        if (IsUIHover())
            return null;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit rayhitinfo;

        // A sphere of radius 2 makes small targets easier to hit than the thin ray used above.
        if (Physics.SphereCast(ray, 2.0f, out rayhitinfo, 1000.0f, m_LayerMask))
            return rayhitinfo.transform.gameObject;

        return null;
    }

    /// <summary>
    /// Uses a radius of 1 and a range of 100. Returns the first hit in the result array whose model
    /// control has a base object that is not dead, skipping objects without the component.
    /// </summary>
    public CBaseModelControl GetMouseSphereCastPickBaseModelControl()
    {
        if (Camera.main == null)
            return null;
        if (IsUIHover())
            return null;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        RaycastHit[] rayhitinfo = Physics.SphereCastAll(ray, 1.0f, 100.0f, m_LayerMask);
        for (int i = 0; i < rayhitinfo.Length; ++i)
        {
            GameObject go = rayhitinfo[i].transform.gameObject;
            CBaseModelControl bmc = go.GetComponent<CBaseModelControl>();

            if (bmc != null && bmc.BaseObject != null && bmc.BaseObject.ObjectState.IsDie == false)
                return bmc;
        }

        return null;
    }
}
