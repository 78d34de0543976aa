using UnityEngine;

public class GoogleIAP : MonoBehaviour
{
    private const string NAME_CLASS = "com.unity3d.player.UnityPlayer";
    
    private System.Action<string> m_IAPCallback;

    private System.Action<string> m_Callback;

    #region -=-=-=-=-=- UNITY FUNCTION -=-=-=-=-=-

    void Awake()
    {
        //Callback으로 오는 gameObject가 파괴되어서는 안되므로..
        DontDestroyOnLoad(this);

#if UNITY_EDITOR
        return;
#else

        using (AndroidJavaClass javaClass = new AndroidJavaClass(NAME_CLASS))
        using (AndroidJavaObject unityActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            if (unityActivity == null)
            {
                Debug.LogWarning("unityActivity == null");
                return;
            }
        }

#endif
    }

    #endregion

    #region GoogleIAP INIT

    public void RequestlAPInit(
        ELOCAL loacle
        , EPAYMENT_STORE storeType
        , int idx
        , string key
        , System.Action<string> callback)
    {
        if (m_IAPCallback != null)
        {
            Debug.LogError("RequestlAPInit check system");
        }

        m_IAPCallback = callback;

        if (m_IAPCallback == null)
        {
            Debug.LogWarning("RequestlAPInit m_Callback == null");
            return;
        }

        using (AndroidJavaClass javaClass = new AndroidJavaClass(NAME_CLASS))
        using (AndroidJavaObject unityActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            switch (idx)
            {
                case (int)SRAVIAPAPPKEY.SRAVIAPAPPKEY_0:
                    unityActivity.Call("IAPInit", Raptor.D(SRAV.g1(loacle, storeType, (int)EPAYMENT_DATA.EPAYMENT_DATA_APP_KEY), true, key));
                    break;
                case (int)SRAVIAPAPPKEY.SRAVIAPAPPKEY_1:
                    unityActivity.Call("IAPInit", Raptor.D(SRAV.g2(loacle, storeType, (int)EPAYMENT_DATA.EPAYMENT_DATA_APP_KEY), true, key));
                    break;
                case (int)SRAVIAPAPPKEY.SRAVIAPAPPKEY_2:
                    unityActivity.Call("IAPInit", Raptor.D(SRAV.g3(loacle, storeType, (int)EPAYMENT_DATA.EPAYMENT_DATA_APP_KEY), true, key));
                    break;
                case (int)SRAVIAPAPPKEY.SRAVIAPAPPKEY_3:
                    unityActivity.Call("IAPInit", Raptor.D(SRAV.g4(loacle, storeType, (int)EPAYMENT_DATA.EPAYMENT_DATA_APP_KEY), true, key));
                    break;
                case (int)SRAVIAPAPPKEY.SRAVIAPAPPKEY_4:
                    unityActivity.Call("IAPInit", Raptor.D(SRAV.g5(loacle, storeType, (int)EPAYMENT_DATA.EPAYMENT_DATA_APP_KEY), true, key));
                    break;
            }
        }
    }

    public void CallbackIAPInit(string text)
    {
        if (m_IAPCallback != null)
        {
            System.Action<string> temp = m_IAPCallback;
            m_IAPCallback = null;
            temp(text);
        }
        else
        {
            Debug.LogWarning(string.Format("CallbackIAPInit... m_IAPCallback == null : text:{0}", text));
        }
    }

    #endregion

    #region GoogleIAP PURCHASE

    public void RequestlAPBuy(
        string sku,
        string payload,
        System.Action<string> callback)
    {
#if UNITY_EDITOR
        return;
#endif

        if (m_Callback != null)
        {
            Debug.LogWarning("RequestlAPBuy check system");
        }

        m_Callback = callback;

        if (m_Callback == null)
        {
            Debug.LogWarning("RequestlAPBuy m_Callback == null");
            return;
        }

        using (AndroidJavaClass javaClass = new AndroidJavaClass(NAME_CLASS))
        using (AndroidJavaObject unityActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            try
            {
                unityActivity.Call("IAPBuy", sku, payload);
            }
            catch (AndroidJavaException e)
            {
                if (e.Message.Contains("Can't start async operation (launchPurchaseFlow)"))
                {
                    m_Callback(null);
                    m_Callback = null;
                }
                else
                {
                    m_Callback("error");
                    m_Callback = null;
                }

                Debug.LogException(e);
            }
        }
    }

    public void CallbackIAPBuy(string json)
    {
#if UNITY_EDITOR
        return;
#endif

        if (m_Callback != null)
        {
            // Event Loaded.. Remove Callback
            System.Action<string> temp = m_Callback;
            m_Callback = null;
            temp(json);
        }
    }

    #endregion

    #region GoogleIAP CONSUMPTION

    public void RequestlAPConsume(System.Action<string> callback)
    {
        if (m_Callback != null)
        {
            Debug.LogWarning("RequestlAPRestore check system");
        }

        m_Callback = callback;

        if (m_Callback == null)
        {
            Debug.LogWarning("RequestlAPRestore m_Callback == null");
            return;
        }

        using (AndroidJavaClass javaClass = new AndroidJavaClass(NAME_CLASS))
        using (AndroidJavaObject unityActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            unityActivity.Call("IAPConsume");
        }
    }

    public void CallbackIAPConsume(string json)
    {
        if (m_Callback != null)
        {
            // Event Loaded.. Remove Callback
            System.Action<string> temp = m_Callback;
            m_Callback = null;
            temp(json);
        }
    }



    #endregion

    #region GoogleIAP RESTORE

    /// <summary>
    /// 구글 'iAP RESTORE' 요청
    /// </summary>
    public void RequestlAPRestore(System.Action<string> callback)
    {
#if UNITY_EDITOR
        return;
#endif

        if (m_Callback != null)
        {
            Debug.LogWarning("RequestlAPRestore check system");
        }

        m_Callback = callback;

        if (m_Callback == null)
        {
            Debug.LogWarning("RequestlAPRestore m_Callback == null");
            return;
        }

        using (AndroidJavaClass javaClass = new AndroidJavaClass(NAME_CLASS))
        using (AndroidJavaObject unityActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            unityActivity.Call("IAPRestore");
        }
    }

    /// <summary>
    /// 구글 'iAP RESTORE' 콜백
    /// </summary>
    public void CallbackIAPRestore(string text)
    {
        if (m_Callback != null)
        {
            // Event Loaded.. Remove Callback
            System.Action<string> temp = m_Callback;
            m_Callback = null;
            temp(text);
        }
    }

    #endregion


}
