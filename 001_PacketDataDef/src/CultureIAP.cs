using UnityEngine;
using SimpleJSON;

public struct SCulturePurchase
{
    private string m_RetCode;
    private string m_ErrorMsg;
    private string m_Token;

    public SCulturePurchase(string json)
    {
        SimpleJSON.JSONNode jsonNodedata = JSON.Parse(json);

        m_RetCode = jsonNodedata["retCode"].Value;
        m_ErrorMsg = jsonNodedata["errorMessage"].Value;
        var data = jsonNodedata["data"];
        if (data != null)
        {
            if (data["controlCode"] != null)
            {
                m_Token = data["controlCode"].Value;
            }
            else
            {
                m_Token = null;
            }
        }
        else
        {
            m_Token = null;
        }
    }

    public string RetCode
    {
        get
        {
            return m_RetCode;
        }
    }

    public string ErrorMsg
    {
        get
        {
            return m_ErrorMsg;
        }
    }

    public string Token
    {
        get
        {
            return m_Token;
        }
    }
}

public class CultureIAP : MonoBehaviour
{
    private int m_idx = 0;
    private ELOCAL m_loacle;
    private EPAYMENT_STORE m_storeType;
    private string m_key = null;

    //TEST
    private bool m_TestMode = false;

    private AndroidJavaObject m_Activity = null;

    private System.Action<string> m_Callback;

    private readonly string NAME_CLASS = "com.unity3d.player.UnityPlayer";

    #region -=-=-=-=-=- UNITY FUNCTION -=-=-=-=-=-

    void Awake()
    {
        //Callback으로 오는 gameObject가 파괴되어서는 안되므로..
        DontDestroyOnLoad(this);

#if UNITY_EDITOR
        return;
#endif
    }

    private void Destroy()
    {
        //Java와 맺은 관계 해지.
        if (m_Activity != null)
        {
            m_Activity.Dispose();
        }
    }

    #endregion

    #region -=-=-=-=-=- CultureIAP 기능 -=-=-=-=-=-

    public void RequestlAPInit(ELOCAL loacle, EPAYMENT_STORE storeType, int idx, string key, System.Action<string> callback)
    {
        m_TestMode = true;
        if (m_TestMode)
        {
            Debug.LogWarning("-------------------------------------------------------------");
            Debug.LogWarning("Culture Store : TestMode == TRUE.... CHECK CHECK CHECK CHECK");
            Debug.LogWarning("-------------------------------------------------------------");
        }

        m_idx = idx;
        m_loacle = loacle;
        m_storeType = storeType;
        m_key = key;

        using (AndroidJavaClass javaClass = new AndroidJavaClass(NAME_CLASS))
        using (AndroidJavaObject unityActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            if (unityActivity == null)
            {
                Debug.LogWarning("unityActivity == null");
                callback("1");
                return;
            }

            try
            {
                m_Activity = new AndroidJavaObject("com.ELVELIA.theia.kr.culture.CultureIAPUnity", new object[]{});
                if (m_Activity != null)
                {
                    m_Activity.Call("Init", unityActivity, m_TestMode);
                    callback("0");
                }
                else
                {
                    callback("1");
                }
            }
            catch (AndroidJavaException e)
            {
                Debug.LogWarning(e.Message);
                callback("1");
            }
        }
    }

    public void RequestlAPBuy(
        string purchaseId,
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

        if (m_Activity == null)
        {
            Debug.LogWarning("m_Activity == null");
            return;
        }

        try
        {
            int _EPAYMENT_DATA = 0;

            if (m_TestMode)
            {
                _EPAYMENT_DATA = (int)EPAYMENT_DATA.EPAYMENT_DATA_TEST_VOTE;
            }
            else
            {
                _EPAYMENT_DATA = (int)EPAYMENT_DATA.EPAYMENT_DATA_VOTE;
            }

            switch (m_idx)
            {
                case (int)SRAVIAPAPPKEY.SRAVIAPAPPKEY_0:
                    m_Activity.Call("IAPBuy", Raptor.D(
                        SRAV.g1(m_loacle, m_storeType, _EPAYMENT_DATA),
                        true, m_key),
                        purchaseId,
                        Raptor.D(
                        SRAV.g1(m_loacle, m_storeType, (int)EPAYMENT_DATA.EPAYMENT_DATA_APP_KEY),
                        true,
                        m_key),
                        payload
                        );
                    break;
                case (int)SRAVIAPAPPKEY.SRAVIAPAPPKEY_1:
                    m_Activity.Call("IAPBuy", Raptor.D(
                        SRAV.g2(m_loacle, m_storeType, _EPAYMENT_DATA),
                        true, m_key),
                        purchaseId,
                        Raptor.D(
                        SRAV.g2(m_loacle, m_storeType, (int)EPAYMENT_DATA.EPAYMENT_DATA_APP_KEY),
                        true,
                        m_key),
                        payload
                        );
                    break;
                case (int)SRAVIAPAPPKEY.SRAVIAPAPPKEY_2:
                    m_Activity.Call("IAPBuy", Raptor.D(
                        SRAV.g3(m_loacle, m_storeType, _EPAYMENT_DATA),
                        true, m_key),
                        purchaseId,
                        Raptor.D(
                        SRAV.g3(m_loacle, m_storeType, (int)EPAYMENT_DATA.EPAYMENT_DATA_APP_KEY),
                        true,
                        m_key),
                        payload
                        );
                    break;
                case (int)SRAVIAPAPPKEY.SRAVIAPAPPKEY_3:
                    m_Activity.Call("IAPBuy", Raptor.D(
                        SRAV.g4(m_loacle, m_storeType, _EPAYMENT_DATA),
                        true, m_key),
                        purchaseId,
                        Raptor.D(
                        SRAV.g4(m_loacle, m_storeType, (int)EPAYMENT_DATA.EPAYMENT_DATA_APP_KEY),
                        true,
                        m_key),
                        payload
                        );
                    break;
                case (int)SRAVIAPAPPKEY.SRAVIAPAPPKEY_4:
                    m_Activity.Call("IAPBuy", Raptor.D(
                        SRAV.g5(m_loacle, m_storeType, _EPAYMENT_DATA),
                        true, m_key),
                        purchaseId,
                        Raptor.D(
                        SRAV.g5(m_loacle, m_storeType, (int)EPAYMENT_DATA.EPAYMENT_DATA_APP_KEY),
                        true,
                        m_key),
                        payload
                        );
                    break;
            }
        }
        catch (AndroidJavaException e)
        {
            m_Callback("error");
            m_Callback = null;
            Debug.LogException(e);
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
}
