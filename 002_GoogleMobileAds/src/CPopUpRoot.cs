/*
 * Keeps a single popup root that holds the message box prefabs, the popup camera, an input blocker
 * and the waiting window.
 */
using UnityEngine;

public class CPopUpRoot : MonoBehaviour
{
    public GameObject m_PopUpUI;
    public Camera m_PopupCamera;
    public GameObject m_MsgBox_Prefab;
    public GameObject m_MsgBoxTime_Prefab;
    public GameObject m_MsgBox3Btn_Prefab;
    public GameObject m_MsgBoxCustom_Prefab;
    public GameObject m_MsgBoxPoint_Prefab;
    public GameObject m_MsgBoxEdit_Prefab;
    public GameObject m_MsgBoxTop_Prefab;
    public GameObject m_PopUpMenu_Prefab;
    public GameObject m_InputStop;
    public GameObject m_MsgBoxCheckBox_Prefab;
    public CWaitingWindow m_WaitingWindow;


    /// <summary>
    /// A later instance destroys its own GameObject, so the first registered root is the one kept
    /// across scene loads.
    /// </summary>
    void Awake()
    {
        if (Global.WindowMgr.PopUp_Root != null)
        {
            Destroy(gameObject);
            return;
        }

        Global.WindowMgr.PopUp_Root = this;
        DontDestroyOnLoad(this);
    }
}
