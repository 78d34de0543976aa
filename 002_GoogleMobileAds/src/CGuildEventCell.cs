/*
 * Fills one row of the guild event list and routes its button to the matching window of the owning
 * guild window. UpdateData sets the title, explanation and image from the event's text and image
 * ids. For event types 3 and 4 it picks the button caption from live war state, and otherwise from
 * the event's own button text id. OnbtnClick checks the stored data, the type range and the owning
 * window before it dispatches, passing TempId where a war window needs it.
 */
using UnityEngine;

public class CGuildEventCell : UIReuseScrollViewCell
{
    public UILabel m_TitleLabel;
    public UILabel m_ExplainLabel;
    public UISprite m_Image;
    public CButtonControl m_OkBtn;

    private CGuildEventCellData m_Data;

    public override void UpdateData(IReuseCellData CellData)
    {
        m_Data = CellData as CGuildEventCellData;
        if (null == m_Data)
        {
            return;
        }

        SGuildEvent? _EventData = m_Data.m_EventData;
        if (false == _EventData.HasValue)
        {
            return;
        }

        m_TitleLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)m_Data.m_EventData.Value.TitleTextId);
        m_ExplainLabel.text = IGlobal.DataMgr.GetInterFaceText((uint)m_Data.m_EventData.Value.ExplainTextId);
        
        // Type 3 reads guild war info for the event's TempId; a token count above zero gives
        // caption 19, otherwise the caption depends on whether a guild war request is pending.
        if (m_Data.m_EventType == 3)
        {
            CGuildWar.SGuildWarInfo? _GuildWarInfo = Global.InDungeonMgr.GuildWar.GetGuildWarInfo((ushort)m_Data.m_EventData.Value.TempId);
            if (null != _GuildWarInfo && _GuildWarInfo.Value.Token > 0)
            {
                m_OkBtn.gameObject.SetActive(true);
                m_OkBtn.SetText(IGlobal.DataMgr.GetInterFaceText(19));
            }
            else
            {
                if (Global.InDungeonMgr.GuildWar.IsGuildWarRequest == true)
                {
                    m_OkBtn.gameObject.SetActive(true);
                    m_OkBtn.SetText(IGlobal.DataMgr.GetInterFaceText(106));
                }
                else
                {
                    m_OkBtn.gameObject.SetActive(true);
                    m_OkBtn.SetText(IGlobal.DataMgr.GetInterFaceText(590));
                }
            }

            // Inside a dungeon the button is hidden whatever caption was chosen above.
            if (Global.InDungeonMgr.IsInDun == true)
            {
                m_OkBtn.gameObject.SetActive(false);
            }
        }
        else if (m_Data.m_EventType == 4)
        {
            // Type 4 uses siege war info the same way but has no pending request case: a positive
            // token gives caption 19, and no info or no token gives 590.
            CSiegeWar.SSiegeWarInfo? _SiegeWarInfo = Global.InDungeonMgr.SiegeWar.GetSiegeWarInfo((ushort)m_Data.m_EventData.Value.TempId);
            if (null != _SiegeWarInfo)
            {
                if (_SiegeWarInfo.Value.Token > 0)
                {
                    m_OkBtn.gameObject.SetActive(true);
                    m_OkBtn.SetText(IGlobal.DataMgr.GetInterFaceText(19));
                }
                else
                {
                    m_OkBtn.gameObject.SetActive(true);
                    m_OkBtn.SetText(IGlobal.DataMgr.GetInterFaceText(590));
                }
            }
            else
            {
                m_OkBtn.gameObject.SetActive(true);
                m_OkBtn.SetText(IGlobal.DataMgr.GetInterFaceText(590));
            }

            if (Global.InDungeonMgr.IsInDun == true)
            {
                m_OkBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            // Other types keep the button's current active state and only take the caption from
            // the event data.
            m_OkBtn.SetText((uint)m_Data.m_EventData.Value.BtnTextId);
        }

        IGlobal.DataMgr.SetAtlasSprite(m_Data.m_EventData.Value.ImageId, m_Image);
    }

    public void OnbtnClick()
    {
        if (m_Data == null)
        {
            return;
        }

        SGuildEvent? _EventData = m_Data.m_EventData;
        if (false == _EventData.HasValue)
        {
            return;
        }

        // Only types 1 through 4 are handled; 0 and values of 5 or more return before the switch.
        if (1 > m_Data.m_EventType ||
            5 <= m_Data.m_EventType)
        {
            return;
        }

        if (null == m_Data.m_Win)
        {
            return;
        }

        // A click on a row whose owning window is no longer active is dropped.
        if (false == m_Data.m_Win.IsActive())
        {
            return;
        }

        switch ((EGUILD_EVENTTYPE)m_Data.m_EventType)
        {
            case EGUILD_EVENTTYPE.EGUILD_EVENTTYPE_CONTRIB:
                m_Data.m_Win.OpenContribWin();
                break;

            case EGUILD_EVENTTYPE.EGUILD_EVENTTYPE_GUILDBOSS:
                m_Data.m_Win.OpenGuildBossWin();
                break;

            case EGUILD_EVENTTYPE.EGUILD_EVENTTYPE_GUILDWAR:
                // The war windows receive TempId cut to ushort, the same key UpdateData used to
                // look up the war info.
                m_Data.m_Win.OpenGuildWar((ushort)m_Data.m_EventData.Value.TempId);
                break;

            case EGUILD_EVENTTYPE.SIEGEWAR:
                m_Data.m_Win.OpenGuildWarfare((ushort)m_Data.m_EventData.Value.TempId);
                break;

            default:
                // Reached only if a value from 1 to 4 matches none of the listed enum members.
                Debug.LogError("Out of Range... EGUILD_EVENTTYPE");
                break;
        }

    }
}
