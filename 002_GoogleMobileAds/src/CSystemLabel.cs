/*
 * Ends a system message label: the open system message window removes it from its list, otherwise
 * this object destroys itself.
 */
using UnityEngine;

public class CSystemLabel : MonoBehaviour {

    public GameObject m_SystemLabel;
    public void CenterAddMesgOff()
    {
		CSystemMsgWindow Win = Global.WindowMgr.GetActiveWindow<CSystemMsgWindow>(EWINDOW_ID.SystemMsgWindow);
        if(Win != null)
        {
            Win.RemoveList(m_SystemLabel);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
