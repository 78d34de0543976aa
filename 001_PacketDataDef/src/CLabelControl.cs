/*
 * Fills the UILabel on the same GameObject with interface text looked up by id, either once at
 * Start or later through SetInterFaceText.
 */
using System;
using UnityEngine;

public class CLabelControl : MonoBehaviour
{
    public double m_InterfaceTextID;

    private UILabel m_Label;

    private void Start()
    {
        this.m_Label = base.gameObject.GetComponent<UILabel>();
        if (this.m_Label != null)
        {
            this.m_Label.text = IGlobal.DataMgr.GetInterFaceText((uint)this.m_InterfaceTextID);
            // With a nonzero id the text is final, so the component removes itself. With id 0 it
            // stays, so SetInterFaceText can set the text later.
            if (this.m_InterfaceTextID != 0.0)
            {
                UnityEngine.Object.Destroy(base.GetComponent<CLabelControl>());
            }
            return;
        }
        Debug.LogError("m_Label == null");
    }

    public void SetInterFaceText(uint InterfaceTextID)
    {
        this.m_InterfaceTextID = InterfaceTextID;
        // This may run before Start, so the label is fetched here if it is not cached yet. An id
        // of 0 stores the id but leaves the text unchanged.
        if (this.m_Label == null)
        {
            this.m_Label = base.gameObject.GetComponent<UILabel>();
        }
        if (this.m_Label != null && this.m_InterfaceTextID != 0.0)
        {
            this.m_Label.text = IGlobal.DataMgr.GetInterFaceText((uint)this.m_InterfaceTextID);
        }
    }
}
