using UnityEngine;
using SimpleJSON;

public class GoogleOAuth : AccountObject<GoogleOAuth>, IAccountObject
{
    private AndroidJavaObject unityActivity;
    private AndroidJavaClass javaClass;
    private System.Action<string> m_Callback;
    protected UserInfo m_UserInfo;

    void Awake()
    {
#if UNITY_EDITOR            
        return;
#else
        using (javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            unityActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        if (unityActivity == null)
        {
            Debug.Log("GoogleOAuth unityActivity == null");
            return;
        }
#endif
    }

    #region -=-=-=-=-=- UNITY FUNCTION -=-=-=-=-=-
    public void RequestGoogleSignInInit(System.Action<string> callback)
    {
        m_Callback = callback;

        if (m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }

        unityActivity.Call("GoogleSignInInit");
    }

    public void CallbackGoogleSignIn(string jsondata)
    {
        if (m_Callback != null)
        {
            m_Callback(jsondata);
            m_Callback = null;
        }
    }

    public void RequestLogOut(System.Action<string> callback)
    {
        m_Callback = callback;

        if (m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }

        unityActivity.Call("GoogleSignOut");
    }

    public void RequestChangeAccount(System.Action<string> callback)
    {
        m_Callback = callback;

        if (m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }

        unityActivity.Call("GoogleChangeAccount");
    }

    public void CallbackGoogleSignOut(string text)
    {
        if (m_Callback != null)
        {
            m_Callback(text);
            m_Callback = null;
        }
    }

    public void RequestGoogleRevokeAccess(System.Action<string> callback)
    {
        if (m_Callback != null)
        {
            Debug.LogError("err");
            m_Callback = null;
        }

        m_Callback = callback;

        if (m_Callback == null)
        {
            Debug.LogError("callback == null");
            return;
        }

        unityActivity.Call("GoogleRevokeAccess");
    }

    public void CallbackGoogleRevokeAccess(string text)
    {
        if (m_Callback != null)
        {
            m_Callback(text);
            m_Callback = null;
        }
    }
    #endregion

    public void Initprocess()
    {
        return;
    }

    public void SignInProcess(System.Action<bool, string> SignInCall)
    {
        RequestGoogleSignInInit((string jsonData) =>
        {
            string strErrCode;
            bool isSuccess = GoogleParser(jsonData, out strErrCode);

            if (SignInCall != null)
            {
                SignInCall(isSuccess, strErrCode);
                SignInCall = null;
            }

            return;
        }
        );
    }

    public void SignOutProcess()
    {
        // 구글 Platfrom에 로그 아웃한 정보를 보냄.
        RequestLogOut((string text) =>
        {
            return;
        }
        );
    }

    public UserInfo? GetUserInfo()
    {
        return m_UserInfo;
    }

    public void DestroyProcess()
    {
        if (this != null)
            Destroy(gameObject);
    }

    #region JSON 처리

    public bool GoogleParser(string JsonData, out string Err)
    {
        JSONNode jsonNodedata = JSON.Parse(JsonData);

        int ResultCode = jsonNodedata["resultcode"].AsInt;
        if (ResultCode != 0)
        {
            Err = string.Format("Error... Google Login ErrorCode:{0}", ResultCode);
            return false;
        }

        Err = null;

        m_UserInfo.ID = jsonNodedata["id"];

        if(string.IsNullOrEmpty(jsonNodedata["name"]))
        {
            m_UserInfo.Name = "unknown";
        }
        else
        {
            m_UserInfo.Name = jsonNodedata["name"];
        }

        if (string.IsNullOrEmpty(jsonNodedata["email"]))
        {
            m_UserInfo.EMail = string.Empty;
        }
        else
        {
            m_UserInfo.EMail = jsonNodedata["email"];
        }
        
        return true;
    }
    #endregion
}
