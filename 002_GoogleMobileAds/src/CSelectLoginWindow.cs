/*
 * Lets the player pick Facebook, Google, Game Center or guest sign-in and runs it through
 * Global.AccountManager. A button handler sets the m_bLcok guard and calls SignInProcess.
 * SignInProcess shows the waiting window, initialises the account manager for the chosen type and
 * signs in, first signing out and pausing two seconds when StartSignOut is set.
 * SignInProcessCallBack records the account on success or shows the error, passes the result once
 * to the callback registered with SetSignInCallBack, clears the guard and destroys the window.
 */
using System;
using PacketDataDef;
using System.Collections;
using UnityEngine;

public class CSelectLoginWindow : CWindow
{
    public GameObject m_WinBack;
    public UILabel m_SelectLoginLabel;
    public UILabel m_SelectTextLabel;
    public GameObject m_FaceBookBtn;
    public GameObject m_GoogleBtn;
    public GameObject m_GameCenterBtn;
    public GameObject m_GuestBtn;

    /// <summary>
    /// Remembered so the result callback can report which account type was attempted.
    /// </summary>
    private EACCOUNT_TYPE m_SelectType;
    /// <summary>
    /// Invoked once per sign-in result and then cleared, so it must be registered again before each
    /// attempt that needs notifying.
    /// </summary>
    private Action<bool, EACCOUNT_TYPE> m_SignInCall;
    public bool StartSignOut { set; get; }
    /// <summary>
    /// Set by a button handler before sign-in starts and cleared only in SignInProcessCallBack, so
    /// repeated taps are ignored while one attempt runs.
    /// </summary>
    private bool m_bLcok;

    //==========================================================================
    protected override void InitWindow()
    {
        m_SelectLoginLabel.text = IGlobal.DataMgr.GetPatchText((uint)105);
        m_SelectTextLabel.text = IGlobal.DataMgr.GetPatchText((uint)106);
    }

    public void SetActiveUI(bool bActive)
    {
        m_WinBack.gameObject.SetActive(bActive);
    }

    /// <summary>
    /// Game Center is always hidden. With the guest button, the three shown buttons sit at x -110,
    /// 0 and 110; without it, the two sit at -55 and 55 so the row stays centred.
    /// </summary>
    public void SetLoginBtn(bool bGuest)
    {
        m_FaceBookBtn.SetActive(true);
        m_GoogleBtn.SetActive(true);
        m_GameCenterBtn.SetActive(false);

        if (bGuest)
        {
            m_GuestBtn.SetActive(true);
            m_FaceBookBtn.transform.localPosition = new Vector3(-110, 0, 0);
            m_GoogleBtn.transform.localPosition = new Vector3(0, 0, 0);
            m_GuestBtn.transform.localPosition = new Vector3(110, 0, 0);
        }
        else
        {
            m_GuestBtn.SetActive(false);
            m_FaceBookBtn.transform.localPosition = new Vector3(-55, 0, 0);
            m_GoogleBtn.transform.localPosition = new Vector3(55, 0, 0);
        }
    }

    public void SetSignInCallBack(Action<bool, EACCOUNT_TYPE> SignInCall)
    {
        m_SignInCall = SignInCall;
    }

    public void SignInProcess(EACCOUNT_TYPE Type)
    {
        m_SelectType = Type;

        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);

        Global.AccountManager.Init(Type);

        if (StartSignOut == true)
        {
            // Stopping by name first keeps only one sign-out and sign-in sequence pending if this
            // is called again before the wait ends.
            StopCoroutine("Co_WaitSignOut");
            StartCoroutine("Co_WaitSignOut");
        }
        else
        {
            Global.AccountManager.SignIn(this.SignInProcessCallBack);
        }
    }

    private IEnumerator Co_WaitSignOut()
    {
        Global.AccountManager.SignOut();
        // Gives the sign-out two seconds before the new sign-in starts.
        yield return new WaitForSeconds(2.0f);

        Global.AccountManager.SignIn(this.SignInProcessCallBack);
    }

    private void SignInProcessCallBack(bool bSignIn, string Error)
    {
        Global.AccountManager.AccLog("SignInProcessCallBack - " + bSignIn);

        // The waiting window shown by SignInProcess is closed whatever the outcome.
        Global.WindowMgr.WaitingWindow.Stop(0);

        if (bSignIn == true)
        {
            GlobalValue.AccountID = Global.AccountManager.GetUserID();
            GlobalValue.EMail = Global.AccountManager.GetEMail();

            Global.AccountManager.AccLog("AccountID - " + GlobalValue.AccountID);
        }
        else
        {
            // Text 93 is used as a format string with Error as its first argument.
            string ErrorMsg = string.Format(IGlobal.DataMgr.GetInterFaceText(93), Error);

            Global.WindowMgr.CreateMsgBox(ErrorMsg, EMSG_BOX_STYLE.ONE_BUTTON, null, null);
        }

        if (m_SignInCall != null)
        {
            Global.AccountManager.AccLog("SignInProcessCallBack return");
            m_SignInCall(bSignIn, m_SelectType);
            // Cleared after the call so a later result does not fire the same callback again.
            m_SignInCall = null;
        }

        // Releasing the guard and destroying the window here ends the attempt whether it succeeded
        // or failed.
        m_bLcok = false;
        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SelectLoginWindow);
    }

    public void OnSelectLoginCloseBtnClick()
    {
        // Releases the login window's button lock, if that window exists, before this window is
        // destroyed.
        if (Global.WindowMgr.LoginWindow != null)
        {
            Global.WindowMgr.LoginWindow.SetLoginBtnLock(false);
        }

        Global.WindowMgr.DestroyDynamicWindow(EWINDOW_ID.SelectLoginWindow);
    }

    public void OnGoogleBtn()
    {
        if (m_bLcok == true)
            return;

        m_bLcok = true;
        SignInProcess(EACCOUNT_TYPE.ACCOUNT_GOOGLE);
    }
    public void OnFaceBookBtn()
    {
        if (m_bLcok == true)
            return;

        m_bLcok = true;
        SignInProcess(EACCOUNT_TYPE.ACCOUNT_FACEBOOK);
    }

    public void OnGameCenterBtn()
    {
        if (m_bLcok == true)
            return;

        m_bLcok = true;
        SignInProcess(EACCOUNT_TYPE.ACCOUNT_GAMECENTER);
    }

    public void OnGuestBtn()
    {
        // Guest sign-in needs a yes on a two-button box. The guard is checked inside the handler,
        // so several boxes can open but only the first confirmed one starts a sign-in.
        MsgBoxEvent func = delegate(bool b)
        {
            if (b == true)
            {
                if (m_bLcok == true)
                    return;

                m_bLcok = true;
                SignInProcess(EACCOUNT_TYPE.ACCOUNT_GUEST);
            }
        };

        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(14900), EMSG_BOX_STYLE.TWO_BUTTON, this, func);
    }
}
