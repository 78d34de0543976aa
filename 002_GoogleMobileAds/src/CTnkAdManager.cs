#if UNITY_ANDROID && !UNITY_EDITOR || UNITY_IPHONE && !UNITY_EDITOR
#endif

public class CTnkAdManager
{
	public CTnkAdManager()
	{
	}
	public void Init()
	{
        if (IsRunOK() == false)
            return;

#if UNITY_ANDROID && !UNITY_EDITOR || UNITY_IPHONE && !UNITY_EDITOR
		Plugin.Instance.applicationStarted();
#endif
		
	}
	bool IsRunOK()
	{
		if (Global.GameMgr.m_StoreType != EPAYMENT_STORE.ePAYMENT_STORE_GOOGLE)
			return false;

		return true;
	}
}
