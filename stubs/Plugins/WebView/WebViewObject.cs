// Stand-in for WebViewObject (unity-webview plug-in): no web view exists, so nothing is opened or
// drawn; each LoadURL says so through the error callback given to Init.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private Action<string> m_OnError;

    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null)
    {
        m_OnError = err;
    }

    /// <summary>
    /// Places the view on the screen; nothing is drawn.
    /// </summary>
    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    /// <summary>
    /// Shows or hides the view; nothing is drawn.
    /// </summary>
    public void SetVisibility(bool v)
    {
    }

    public void LoadURL(string url)
    {
        if (m_OnError != null)
            m_OnError("No web view in this build: " + url + " was not opened.");
    }
}
