/*
 * Handles clicks on a UILabel. It finds the link under the last touch point and then either opens
 * it as a URL or forwards it to another GameObject, depending on m_Type.
 */
using UnityEngine;

public class CLableUrlClick : MonoBehaviour
{
    public enum EType
    {
        Url,

        SendMessage
    }

    public CLableUrlClick.EType m_Type;

    public UILabel m_Target;

    public GameObject m_SendMessageTarget;

    private void OnClick()
    {
        if (this.m_Target != null)
        {
            // Uses the last world position NGUI recorded for the click. A click on plain text
            // returns an empty string, and nothing happens.
            string urlAtPosition = this.m_Target.GetUrlAtPosition(UICamera.lastWorldPosition);
            if (!string.IsNullOrEmpty(urlAtPosition))
            {
                switch (this.m_Type)
                {
                    case CLableUrlClick.EType.Url:
                        Application.OpenURL(urlAtPosition);
                        break;
                    
                    case CLableUrlClick.EType.SendMessage:
                        if (this.m_SendMessageTarget != null)
                        {
                            // The target gets an OnUrlClick message carrying the link string.
                            // DontRequireReceiver means no error is raised if no script handles
                            // it.
                            this.m_SendMessageTarget.SendMessage("OnUrlClick", urlAtPosition, SendMessageOptions.DontRequireReceiver);
                        }
                        break;
                }
            }
        }
    }
}
