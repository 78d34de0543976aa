/// <summary>
/// The ad boost (a character event of type BOOST): when such an event starts or changes, the
/// boost gauge of the hero state window is shown or hidden again.
/// </summary>
public class CBoostManager
{
    private static CBoostManager s_Instance;

    public static CBoostManager Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new CBoostManager();
            return s_Instance;
        }
    }

    public void UpdateCharacterEvent()
    {
        CHeroStateWindow Window = Global.WindowMgr.GetActiveWindow<CHeroStateWindow>(EWINDOW_ID.HeroStateWindow);
        if (Window != null)
            Window.CheckContentsLimit();
    }
}
