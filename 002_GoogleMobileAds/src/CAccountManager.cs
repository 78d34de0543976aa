/*
 * Wraps a sign-in backend chosen by account type and builds the account data sent to the server at
 * login. Init picks the backend object, and SignIn, SignOut and the ID and email getters forward
 * to it; guests and unlisted types run with no backend. An MD5 hash of the user's email and name
 * is kept in PlayerPrefs so IsChangeData can tell whether the profile must be sent again.
 * Net_SynConnect_Entry requests server info, Net_SynConnect_Session sends the login with an
 * optional profile and push data, and Net_AnsLogin then stores the hash.
 */
using System;
using PacketDataDef;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class CAccountManager
{
    /// <summary>
    /// PlayerPrefs key holding the hashed email and name of the last profile saved after login.
    /// </summary>
    static readonly string Key = "UserInfo";

    // 멤버변수
    IAccountObject m_AccountObject = null;
    /// <summary>
    /// Set in Init; SignIn reads it rather than the backend, so a guest can succeed with no backend
    /// object.
    /// </summary>
    EACCOUNT_TYPE m_AccountType;


    // 멤버함수
    // Public

    public void Init( EACCOUNT_TYPE Type )
    {
        m_AccountType = Type;
       switch( Type )
       {
       case EACCOUNT_TYPE.ACCOUNT_GOOGLE:
            m_AccountObject = AccountObject<GoogleOAuth>.Instance;
            break;
        case EACCOUNT_TYPE.ACCOUNT_FACEBOOK:
			m_AccountObject = Global.FacebookMgr;
            break;
        case EACCOUNT_TYPE.ACCOUNT_GAMECENTER:
            m_AccountObject = AccountObject<CGameCenterforiOS>.Instance;
            break;
        // Guest and any unlisted type leave no backend, so SignOut does nothing and the getters
        // return null or empty data.
        default:
            m_AccountObject = null;
            break;
        }

        AccLog("Create :" + Type);
        // Initprocess runs right after the backend is chosen, once per Init call.
        if (m_AccountObject != null)
            m_AccountObject.Initprocess();
    }

    public void SignIn( Action<bool, string> CallBack )
    {
        AccLog("SignIn");
        switch (m_AccountType )
        {
        // A guest signs in at once with success and an empty message; no backend is asked.
        case EACCOUNT_TYPE.ACCOUNT_GUEST:
            if (CallBack != null)
                CallBack(true, string.Empty);
            break;
        default:
            // Any non-guest type without a backend reports failure through the callback instead.
            if (m_AccountObject != null)
                m_AccountObject.SignInProcess(CallBack);
            else
                CallBack(false, "Error - SignIn" );
            break;
        }

    }

    public void SignOut()
    {
        AccLog("SignOut");
        if (m_AccountObject == null)
            return;

        m_AccountObject.SignOutProcess();
    }

    public string GetUserID()
    {
        // Null with no backend, which includes guests.
        if (m_AccountObject == null)
            return null;

        return m_AccountObject.GetUserInfo().Value.ID;
    }

    public string GetEMail()
    {
        if (m_AccountObject == null)
            return null;

        return m_AccountObject.GetUserInfo().Value.EMail;
    }


    // Public Only Client

    public bool IsChangeData
    {
        // True means a profile should be sent: no hash stored yet, or the stored hash differs from
        // the current email and name. No backend or an empty user ID gives false, so nothing is
        // sent.
        get
        {
            // 로그인 정보가 없으면 자동으로 다른 UUID를 가지는 기기로 간주
            if (m_AccountObject == null)
                return false;

            UserInfo Info = m_AccountObject.GetUserInfo().Value;
            if (string.IsNullOrEmpty(Info.ID))
            {
                Debug.LogWarning("AccountObject UserInfo Err1");
                return false;
            }

            // 변경된 정보가 없으면 변경되지 않은것으로 간주
            string UserData = PlayerPrefs.GetString(Key, string.Empty);
            // An empty entry, as on a first run or after ClearUserInfo, counts as changed.
            if (string.IsNullOrEmpty(UserData))
                return true;

            // The format yields email, two spaces, name and a trailing space; SaveUserInfo builds
            // the same string, so equal data gives equal hashes.
            string CompanyInfo = GetUserInfo(string.Format("{0} {1} {2} {3}",Info.EMail,string.Empty, Info.Name,string.Empty));
            if (UserData == CompanyInfo)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Stores the hash of the current email and name so IsChangeData returns false until either
    /// changes; Save true also flushes PlayerPrefs to disk.
    /// </summary>
    public void SaveUserInfo(bool Save)
    {
        if (m_AccountObject == null)
            return;

        UserInfo Info = m_AccountObject.GetUserInfo().Value;
        if (string.IsNullOrEmpty(Info.ID))
        {
            Debug.LogWarning("SaveUserInfo Err1");
            return;
        }

        string CompanyInfo = GetUserInfo(string.Format("{0} {1} {2} {3}", Info.EMail,string.Empty, Info.Name,string.Empty));
        PlayerPrefs.SetString(Key, CompanyInfo);

        if (Save)
            PlayerPrefs.Save();

        return;
    }

    /// <summary>
    /// Empties the stored hash so the next IsChangeData returns true; it does not call
    /// PlayerPrefs.Save.
    /// </summary>
    public static void ClearUserInfo()
    {
        PlayerPrefs.SetString(Key, string.Empty);
    }

    /// <summary>
    /// Name and email come from the backend, gender and age are always 0, and both strings are
    /// empty when there is no backend.
    /// </summary>
    public PacketDataDef.USER_PROFILE ServerUserProfile
    {
         get
        {
            if ( m_AccountObject == null )
            {
                PacketDataDef.USER_PROFILE ProFile;
                ProFile.szName  = string.Empty;
                ProFile.Gender = 0;
                ProFile.Age = 0;
                ProFile.szEMail = string.Empty;
                return ProFile;
            }

            UserInfo Info = m_AccountObject.GetUserInfo().Value;
            PacketDataDef.USER_PROFILE NewProFile;
            NewProFile.szName = Info.Name;
            NewProFile.Gender = (byte)0;
            NewProFile.Age = (byte)0;
            NewProFile.szEMail = Info.EMail;
            return NewProFile;
        }
    }
    /// <summary>
    /// szRegId is filled only when a GCM object exists, its token is non-empty and the option
    /// reports the token as changed; OsType stays 0.
    /// </summary>
    public PacketDataDef.USER_PUSHINFO ServerUserPush
    {
        get
        {
            PacketDataDef.USER_PUSHINFO OnePush;
            OnePush.szRegId = string.Empty;
            OnePush.OsType = 0;

            if(Global.GCM != null )
            {
                if (Global.GameMgr.m_Option.IsChangeGCMData(Global.GCM.GCMToken))
                {
                    // The ASCII round trip turns any non-ASCII character of the token into '?'.
                    byte[] PushData = System.Text.Encoding.ASCII.GetBytes(Global.GCM.GCMToken);
                    if (PushData.Length > 0)
                        OnePush.szRegId = System.Text.Encoding.ASCII.GetString(PushData);
                }
            }
            return OnePush;
        }
    }

    /// <summary>
    /// Hashes the Encoding.Default bytes of text with MD5 and returns 32 lowercase hex digits, two
    /// per byte of the 16-byte hash.
    /// </summary>
    string GetUserInfo(string text)
    {
        using( MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(text));
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < hash.Length; i++)
                sb.Append(hash[i].ToString("x2"));

            return sb.ToString();
        }
    }

    // Public Only Network
    public void Net_SynConnect_Entry()
    {
        AccLog("Net_SynConnect_Entry");
        // Chooses by the saved option's account type, not m_AccountType; guests identify with the
        // game's own user ID, every other known type with GlobalValue.AccountID.
        switch (Global.GameMgr.m_Option.AccountType)
        {
            case EACCOUNT_TYPE.ACCOUNT_GUEST:
                Global.NetworkMgr.ReqServerInfo(EACCOUNT_TYPE.ACCOUNT_GUEST, Global.GameMgr.GetUserId());
                break;
            case EACCOUNT_TYPE.ACCOUNT_FACEBOOK:
                Global.NetworkMgr.ReqServerInfo(EACCOUNT_TYPE.ACCOUNT_FACEBOOK, GlobalValue.AccountID);
                break;
            case EACCOUNT_TYPE.ACCOUNT_GOOGLE:
                Global.NetworkMgr.ReqServerInfo(EACCOUNT_TYPE.ACCOUNT_GOOGLE, GlobalValue.AccountID);
                break;
            case EACCOUNT_TYPE.ACCOUNT_GAMECENTER:
                Global.NetworkMgr.ReqServerInfo(EACCOUNT_TYPE.ACCOUNT_GAMECENTER, GlobalValue.AccountID);
                break;
            default:
                AccLog("Net_SynConnect_Entry err");
                break;
        }
    }

  public  void Net_SynConnect_Session()
    {
        AccLog("Net_SynConnect_Session");
        // In every branch the login request is skipped while the LOGIN net lock is set.
        switch (Global.GameMgr.m_Option.AccountType)
        {
            case EACCOUNT_TYPE.ACCOUNT_GUEST:
                if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
                    Global.NetworkMgr.ReqLogin(EACCOUNT_TYPE.ACCOUNT_GUEST, Global.GameMgr.GetUserId(), (ushort)Global.GameMgr.m_Option.Language, null, ServerUserPush);
                break;
            case EACCOUNT_TYPE.ACCOUNT_FACEBOOK:
            case EACCOUNT_TYPE.ACCOUNT_GOOGLE:
            case EACCOUNT_TYPE.ACCOUNT_GAMECENTER:
                // The profile is attached only when it differs from the saved hash; otherwise null
                // goes out.
                PacketDataDef.USER_PROFILE? SendProFile = null;
                if( IsChangeData)
                    SendProFile = ServerUserProfile;
                if (Global.NetworkMgr.IsNetLock(ENET_LOCK.LOGIN) == false)
                    Global.NetworkMgr.ReqLogin(Global.GameMgr.m_Option.AccountType, GlobalValue.AccountID, (ushort)Global.GameMgr.m_Option.Language, SendProFile, ServerUserPush);
                break;
            default:
                AccLog("Net_SynConnect_Session err");
                break;
        }
    }

    public void Net_AnsLogin()
    {
        // Signed-in types save and flush the hash here so the same profile is not sent at the next
        // login; guests store nothing.
        switch( Global.GameMgr.m_Option.AccountType )
        {
            case EACCOUNT_TYPE.ACCOUNT_GUEST:
                break;
            case EACCOUNT_TYPE.ACCOUNT_FACEBOOK:
            case EACCOUNT_TYPE.ACCOUNT_GOOGLE:
            case EACCOUNT_TYPE.ACCOUNT_GAMECENTER:
                if (IsChangeData)
                    Global.AccountManager.SaveUserInfo(true);
                break;
        default:
            AccLog("Net_AnsLogin err");
            break;
        }

    }

    /// <summary>
    /// Empty body, so every AccLog call has no effect.
    /// </summary>
    public void AccLog(object msg)
    {
    }
}
