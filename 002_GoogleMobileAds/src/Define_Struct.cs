/*
 * Plain value structs that carry game data between systems: asset load requests, camera settings,
 * quest, item, skill and quick-slot records, patch metadata, social profile data and server event
 * windows. They hold fields only, with no methods or checks, so a rule such as a start time not
 * passing its end time is left to the code that fills them. Several fields are nullable, so a
 * default instance holds null there until set. Assigning one of these structs copies its fields,
 * but reference-typed members such as delegates, strings and textures still point to the same
 * object after the copy.
 */
using System;
using UnityEngine;

public struct SAssetModelLoadInfo
{
    public uint ModelId;
    /// <summary>
    /// Takes the loaded UnityEngine.Object as its argument; in a default-initialised struct the
    /// delegate is null.
    /// </summary>
    public Action<UnityEngine.Object> callbackAsyncLoadEnd;
}

public struct SCameraOption
{
    public float Near;
    public float Far;
    public float FollowDist;
    public float FollowHeight;
    public float FollowRot;
    public float FOV;
}

public struct SCharacterEventInfo
{
    public ushort EventId;
    public int InitTime;
    /// <summary>
    /// Null in a default struct, so readers must check it before use.
    /// </summary>
    public SCharacterEvent? CharEventData;
    public float EventStartTime;
    public float EventEndTime;
}

public struct SCompleteQuest
{
    public ushort QuestId;
    public ushort RewardNPCId;
    public SQuestDEF? QuestDef;
}

public struct SConnectServerInfo
{
    public string Ip;
    public int Port;
}

public struct SDownloadPatchData
{
    public string DownloadURLPath;
    /// <summary>
    /// Pairs the download location with the crc, version and length record of SPatchData.
    /// </summary>
    public SPatchData patchData;
}

public struct SDropItem
{
    public uint Id;
    public CEffect ItemObject;
    public ushort Type;
    public ushort ItemId;
    public int Amount;
}

public struct SEventDungeon
{
    public ushort Id;
    public ushort State;
    public float LifeTime;
    public float StartTime;
    public float EndTime;
}

public struct SFacebookFriendInfo
{
    public string Id;
    public string Name;
    public string PicUrl;
}

public struct SFacebookInviteFriendInfo
{
    public string InviteId;
    public string Name;
    public string PicUrl;
}

public struct SFacebookMyInfo
{
    public string szAccessToken;
    public string szId;
    public string szName;
    public EACCOUNT_GENDER eGender;
    public string szEmail;
    public Texture2D ProfileTexture;
}

public struct SGroupCoolTime
{
    public ushort GroupId;
    public ushort ItemDefId;
    public float StartCoolTime;
    public float EndCoolTime;
}

public struct SGrowingUpMaxInfo
{
    public EPOINT_TYPE UsePointType;
    public long UsePrice;
    public EPOINT_TYPE UsePointTypeEx;
    public long UsePriceEx;
    public ushort RecursiveCnt;
}

public struct SItemOwner
{
    public ECHARACTER_CLASS Class;
    public ushort Level;
}

public struct SMsgCashShopBoxData
{
    public EPROPERTY_TYPE Type;
    public ushort Id;
    public long Count;
    public string szAddMsg;
}

public struct SMsgItemBoxData
{
    public EMSGITEMBOX_TYPE Type;
    public ushort Id;
    public long Count;
    public byte RefogeLev;
}

public struct SPatchData
{
    public uint crc;
    public uint version;
    public long FileLength;
}

public struct SPopUpMenuBtn
{
    public uint InterfaceMsgID;
    public Action ClickCallBack;
}

internal struct SPostInfo
{
    public float RemoveTime;
    public PacketDataDef.POST_LIST Info;
}

public struct SQuickSlotAstra
{
    public PacketDataDef.QUICKSLOT_INFO m_SlotInfo;
}

public struct SQuickSlotItem
{
    public PacketDataDef.QUICKSLOT_INFO m_SlotInfo;
}

public struct SQuickSlotSkill
{
    public PacketDataDef.QUICKSLOT_INFO m_SlotInfo;
    public CSkill m_Skill;
}

public struct SSkillLearnList
{
    /// <summary>
    /// Both nullable definitions start as null in a default instance; m_LearnState then reads as
    /// NOT_LEARN, its zero value.
    /// </summary>
    public SSkillLearn? m_SkillLean;
    public SSkillDEF? m_SkillDef;
    public ushort m_SkillGroupId;
    public ushort m_SkilllGroupStep;
    public ESKILLLEARN_STATE m_LearnState;
}

public struct SSystemNoticePopup
{
    public string szExpain;
    public ESYSTEMNOTICE_UI_TYPE eType;
    public ushort iId;
    public uint iAtlasId;
    public uint iTempValue;
    public float fCoolTime;
}

public struct ServerEventInfo
{
    public uint Idx;
    public PacketDataDef.SERVEREVENT_INFO ServerEvent;
    /// <summary>
    /// In a new struct both DateTime fields default to DateTime.MinValue.
    /// </summary>
    public DateTime StartDateTime;
    public DateTime EndDateTime;
}
