/*
 * Holds the labels and selection sprite of one server button; Init blanks all three labels and
 * hides the sprite so the button starts with no server shown.
 */
using UnityEngine;

public class CServerSelectBtn : MonoBehaviour 
{
    public UILabel m_szServerName;
    public UILabel m_szServerState;
    public UILabel m_szServerChrName;
    public UISprite m_ServerSelectSprite;

    //---------------------------------------------------------------------------------------------------
    public void Init()
    {
        m_szServerName.text = string.Empty;
        m_szServerState.text = string.Empty;
        m_szServerChrName.text = string.Empty;
        m_ServerSelectSprite.gameObject.SetActive(false);
    }
}
