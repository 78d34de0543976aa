/*
 * Binds one Facebook friend entry to a reusable scroll-list cell. It shows the name, and either
 * the picture or a loading indicator while the picture is null. It then picks one action for the
 * button from the friend manager's state: an entry with an id is looked up in social friend info,
 * and an entry with only an invite id is checked against recorded invites. The chosen action is
 * kept in m_BtnType, so a later OnBtnClick either sends a Facebook app request followed by a
 * server insert, or sends a reward request.
 */
using UnityEngine;
using PacketDataDef;


#region CFaceBookFriendListCell
public class CFaceBookFriendListCell : UIReuseScrollViewCell
{
    private enum eBtnType
    {
        NONE,//아무것도 아님
        INVITE,// 초대
        REWARD,// 보상 확인
    }
    /// <summary>
    /// The server's numeric State is cast straight to this enum, so the member order (NONE 0,
    /// REWARD_CONFIRM 1, REWARD_ACCEPT 2) is what maps the values.
    /// </summary>
    private enum eState
    {
        NONE,//친구에게 초대 보냄
        REWARD_CONFIRM,//친구 수락함
        REWARD_ACCEPT,//보상 받음
    }

    #region Define
    public UITexture m_Picture;
    public UILabel m_NameLabel;
    public CButtonControl m_Btn;
    public GameObject m_Loading;
    #endregion

    /// <summary>
    /// Set only by SetBtn and read by OnBtnClick; NONE makes a click do nothing.
    /// </summary>
    private eBtnType m_BtnType = eBtnType.NONE;
    private CFaceBookFriendListData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CFaceBookFriendListData;

        m_NameLabel.text = m_Data.m_Name.ToString();

        if (m_Data.m_Picture != null)
        {
            m_Picture.mainTexture = m_Data.m_Picture;
            m_Loading.gameObject.SetActive(false);
        }
        else
        {
            m_Picture.mainTexture = null;
            m_Loading.gameObject.SetActive(true);
        }

        SetBtn();
    }

    private void SetBtn()
    {
        // Reset first so a reused cell never keeps the previous entry's action. The id branch is
        // checked before the invite-id branch, so an entry with both is treated as an existing
        // friend.
        m_BtnType = eBtnType.NONE;

        if (!string.IsNullOrEmpty(m_Data.m_Id))
        {
            PacketDataDef.USER_SOCIALFRIENDINFO? info = Global.FriendMgr.GetSocialFriendInfo(m_Data.m_Id);
            if (info != null)
            {
                // Only REWARD_CONFIRM shows the button, un-highlighted and in reward mode; the
                // other two states hide it.
                switch ((eState)info.Value.State)
                {
                    case eState.NONE:
                        m_Btn.gameObject.SetActive(false);
                        break;
                    case eState.REWARD_ACCEPT:
                        m_Btn.gameObject.SetActive(false);
                        break;
                    case eState.REWARD_CONFIRM:
                        m_BtnType = eBtnType.REWARD;
                        m_Btn.gameObject.SetActive(true);
                        m_Btn.SetHighlight(false);
                        m_Btn.SetText(19013);
                        break;
                }
            }
            else
                m_Btn.gameObject.SetActive(false);

            return;
        }
        else if (!string.IsNullOrEmpty(m_Data.m_InviteId))
        {
            // An invite already recorded for this invite id hides the button, so it is not offered
            // again.
            if (Global.FriendMgr.GetSocialInvite(m_Data.m_InviteId) != null)
            {
                m_Btn.gameObject.SetActive(false);
            }
            else
            {
                m_BtnType = eBtnType.INVITE;
                m_Btn.gameObject.SetActive(true);
                m_Btn.SetHighlight(true);
                m_Btn.SetText(19012);
            }

            return;
        }
    }


    public void OnBtnClick()
    {
        switch (m_BtnType)
        {
            case eBtnType.INVITE:
                AppRequest();
                break;
            case eBtnType.REWARD:
                RewardRequest();
                break;
        }
    }

    private void AppRequest()
    {
        if (!string.IsNullOrEmpty(m_Data.m_InviteId))
        {
            // Checked again at click time because the invite may have been recorded after the cell
            // was bound.
            if (Global.FriendMgr.GetSocialInvite(m_Data.m_InviteId) != null)
                return;

            Global.FacebookMgr.AppRequest(IGlobal.DataMgr.GetInterFaceText(19010), IGlobal.DataMgr.GetInterFaceText(19011), m_Data.m_InviteId, delegate(bool bRtn, string SendUserID)
            {
                // On a true result the invite is recorded locally before the server insert is
                // requested, and the waiting window is shown; a false result changes nothing.
                if (bRtn)
                {
                    Global.FriendMgr.AddSocialInvite(m_Data.m_InviteId, SendUserID);
                    Global.WindowMgr.WaitingWindow.Play(true, true);
                    Global.NetworkMgr.ReqInsertSocialFriend(EACCOUNT_TYPE.ACCOUNT_FACEBOOK, SendUserID);
                }
            });
        }
    }

    private void RewardRequest()
    {
        if (string.IsNullOrEmpty(m_Data.m_Id))
            return;

        // Returns without sending while the ITEM net lock is set.
        if (Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM))
            return;

        Global.WindowMgr.WaitingWindow.Play(true, true);
        Global.NetworkMgr.ReqRecvSocialFriendReward(EACCOUNT_TYPE.ACCOUNT_FACEBOOK, m_Data.m_Id);
    }
}

#endregion CFaceBookFriendListCell
