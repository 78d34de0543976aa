/// <summary>
/// Stores the rest-experience amount and rate given to SetRestExp, which sets the will-receive flag
/// only when the amount is above zero; SetWillRecv can override that flag directly. ShowRestExpUI
/// fetches the window through GetDynamicWindow and passes it the values along with a callback that
/// clears the flag and the amount. HideRestExpUI triggers the active window's OK handler and then
/// clears the same data. InitData leaves the rate unchanged, so ExpRate keeps its last value.
/// IsWindowActive only checks whether an active window is found.
/// </summary>
public class CRestExpManager
{
    bool m_bWillRecvRestExp;
    long m_RestExp;
    ushort m_RestExpRate;

    public ushort ExpRate { get { return m_RestExpRate; } }

    public void SetWillRecv(bool bRecv)
    {
        m_bWillRecvRestExp = bRecv;
    }

    public void SetRestExp(long RestExp, ushort RestExpRate)
    {
        m_RestExp = RestExp;
        m_RestExpRate = RestExpRate;
        if (0 >= RestExp)
            m_bWillRecvRestExp = false;
        else
            m_bWillRecvRestExp = true;
    }

    public long GetRestExp() { return m_RestExp; }
    public ushort GetRestExpRate() { return m_RestExpRate; }

    public bool IsWillRecv()
    {
        return m_bWillRecvRestExp;
    }

    public bool IsWindowActive()
    {
        CRestExpWindow RestExpWindow = Global.WindowMgr.GetActiveWindow<CRestExpWindow>(EWINDOW_ID.RestExpWindow);

        if (null == RestExpWindow)
            return false;

        return true;
    }

    public void ShowRestExpUI(ERESTEXP_UI_STATE eUIType, long ResetExp, ushort ResetExpRate)
    {
        CRestExpWindow RestExpWindow = Global.WindowMgr.GetDynamicWindow<CRestExpWindow>(EWINDOW_ID.RestExpWindow);

        if (RestExpWindow != null)
        {
            RestExpWindow.InitUI(eUIType, ResetExp, ResetExpRate, () =>
                {
                    InitData();
                });
        }
    }

    public void HideRestExpUI()
    {
        CRestExpWindow RestExpWindow = Global.WindowMgr.GetActiveWindow<CRestExpWindow>(EWINDOW_ID.RestExpWindow);
        if (null != RestExpWindow)
            RestExpWindow.OnClickAnsOKBtn();

        InitData();
    }

    private void InitData()
    {
        m_bWillRecvRestExp = false;
        m_RestExp = 0;
    }
}
