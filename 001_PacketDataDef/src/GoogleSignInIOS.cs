/*
 * Handles Google sign-in on iOS through native functions linked into the app. SignIn stores a
 * callback and starts the native sign-in. The result arrives as a string in HandleSignIn, which
 * calls the callback. After sign-in, GetUserInfo reads the user's id, name and mail from the
 * native getters.
 */
using System.Runtime.InteropServices;
using System;

public class GoogleSignInIOS : AccountObject<GoogleSignInIOS>, IAccountObject
{
    /// <summary>
    /// Set by each SignIn call and never cleared here, so every HandleSignIn call invokes it again.
    /// </summary>
    System.Action<bool> SignInCall = null;

    protected UserInfo m_UserInfo;    //계정정보

    [DllImport("__Internal")]
    private static extern void iOSTest();
    [DllImport("__Internal")]
    private static extern void GoogleSignInInit();
    
    [DllImport("__Internal")]
    private static extern void GoogleSignIn();
    
    [DllImport("__Internal")]
    private static extern void GoogleSignOut();

    [DllImport("__Internal")]
    private static extern string GetUserId();
    [DllImport("__Internal")]
    private static extern string GetUserName();
    [DllImport("__Internal")]
    private static extern string GetUserMail();

    public void SignInInit()
    {
        GoogleSignInInit();
    }

    public void SignIn(System.Action<bool> signInCall)
    {
        //IOS 접속하기
        SignInCall = signInCall;
        GoogleSignIn();
    }

    public void SignOut()
    {
        GoogleSignOut();
    }

    public void HandleSignIn(string SignIn)
    {
        if (SignInCall != null)
            SignInCall(int.Parse(SignIn) > 0 ? true : false);
    }

    public void Initprocess()
    {
        SignInInit();
    }

    public void SignInProcess(System.Action<bool, string> SignInCall)
    {
        SignIn((Rtn) =>
        {
            if (SignInCall != null)
            {
                // Nulls the captured parameter, so only the first result reaches the caller. The
                // second argument is always empty.
                SignInCall(Rtn, string.Empty);
                SignInCall = null;
            }
        });
    }

    public void SignOutProcess()
    {
        SignOut();
    }

    public UserInfo? GetUserInfo()
    {
        UserInfo userInfo = new UserInfo();
        userInfo.ID = GetUserId();
        // An empty or missing name becomes "unknown", while an empty mail stays empty. Each getter
        // is called twice when it has a value.
        if (string.IsNullOrEmpty(GetUserName())) userInfo.Name = "unknown";
        else userInfo.Name = GetUserName();

        if(string.IsNullOrEmpty(GetUserMail()))
        {
            userInfo.EMail = string.Empty;
        }
        else
        {
            userInfo.EMail = GetUserMail();
        }
        return userInfo;
    }

    public void DestroyProcess()
    {
        if (this != null)
            UnityEngine.Object.Destroy(gameObject);
    }
}
