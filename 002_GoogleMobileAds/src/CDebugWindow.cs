/*
 * Shows an on-screen log. AddLog appends lines to a list that never shrinks on its own, and while
 * the window is active a coroutine redraws the label every frame from the last 20 entries. The
 * on/off button only hides the label, and the coroutine keeps running until deactivation.
 * OnBtnClear empties the list, so the next frame shows an empty label.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CDebugWindow : CWindow
{
    public UILabel m_label;
    /// <summary>
    /// Entries are never trimmed automatically; only OnBtnClear removes them.
    /// </summary>
    private List<string> m_List = new List<string>();

    private StringBuilder m_SB = new StringBuilder();

    public CDebugWindow()
    { }

    protected override void InitWindow()
    {
    }

    #region 
     
    public override void OnActive(bool bActive)
    {
        if (true == bActive)
        {
            // The coroutine is started by name because Unity's StopCoroutine(string) only stops
            // coroutines that were started by string.
            StartCoroutine("Coroutine_Log");
        }
        else
        {
            StopCoroutine("Coroutine_Log");
        }
    }

    public void AddLog(string szLog)
    {
        m_List.Add(szLog);
    }

    private IEnumerator Coroutine_Log()
    {
        while (true)
        {
            int begin = 0;
            int end = m_List.Count;

            // With 25 entries, begin is 5 and the label shows indices 5 to 24.
            if (20 < m_List.Count)
            {
                begin = m_List.Count - 20;
                end = m_List.Count;
            }

            m_label.text = string.Empty;
            // Remove(0, Length) empties the shared builder before it is refilled.
            m_SB.Remove(0, m_SB.Length);

            for (int ii = begin; ii < end; ++ii)
            {
                m_SB.AppendFormat("{0}\n", m_List[ii]);
            }
            m_label.text = m_SB.ToString();

            // Waits one frame before redrawing.
            yield return 0;
        }
    }
    #endregion

    public void OnBtnOnOff()
    {
        if (m_label.gameObject.activeSelf)
        {
            m_label.gameObject.SetActive(false);
        }
        else
        {
            m_label.gameObject.SetActive(true);
        }
    }

    public void OnBtnClear()
    {
        m_List.Clear();
    }
}
