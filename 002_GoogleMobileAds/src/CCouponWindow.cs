/*
 * Lets the player type a coupon code and send it to the server. On activation it loads the logo
 * from the login title atlas, gives it a fixed size for atlas ids 1 to 3, and resets the form.
 * OnClickCouponSend checks the input, sends it, and disables the send button. Only AnsRecvCoupon,
 * called when the answer arrives, or the next activation turns the button back on.
 */
using UnityEngine;

public class CCouponWindow : CWindow
{
    public UISprite m_TheiaLogoSprite;
    public UIInput m_CouponInput;
    public UIButton m_SendCouponBtn;

    public CCouponWindow()
    { }

    protected override void InitWindow()
    {
    }

    #region

    public override void OnActive(bool bActive)
    {
        if (bActive == true)
        {
            IGlobal.DataMgr.SetAtlasSprite(GlobalLocal.LoginTitleAtlasId, m_TheiaLogoSprite);

            // Any atlas id other than 1, 2 or 3 keeps the sprite's current size.
            switch (GlobalLocal.LoginTitleAtlasId)
            {
                case 1:
                    m_TheiaLogoSprite.width = 536;
                    m_TheiaLogoSprite.height = 250;
                    break;
                case 2:
                    m_TheiaLogoSprite.width = 402;
                    m_TheiaLogoSprite.height = 263;
                    break;
                case 3:
                    m_TheiaLogoSprite.width = 333;
                    m_TheiaLogoSprite.height = 255;
                    break;
            }

            Clear();
        }
    }

    private void Clear()
    {
        m_CouponInput.value = string.Empty;
        m_SendCouponBtn.isEnabled = true;
        // This limit matches the 50-character check in OnClickCouponSend.
        m_CouponInput.characterLimit = 50;
    }
    #endregion
    public void OnClickCouponSend()
    {
        // While the CASH network lock is held, clicks are ignored and the player sees nothing
        // happen.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH) == true)
        {
            return;
        }
        if (string.IsNullOrEmpty(m_CouponInput.value) == true)
        {
            return;
        }
        // Rejects anything over 50 characters, for example a value pasted in past the limit. Empty
        // input was already refused above.
        if (m_CouponInput.value.Length > 50)
        {
            return;
        }

        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
        Global.NetworkMgr.ReqRecvCoupon(m_CouponInput.value);
        // After the request the input is cleared and the button disabled. Until the reply comes
        // in, the form cannot send again.
        m_CouponInput.value = string.Empty;
        m_SendCouponBtn.isEnabled = false;
    }

    public void AnsRecvCoupon()
    {
        m_CouponInput.value = string.Empty;
        m_SendCouponBtn.isEnabled = true;
    }
}
