using UnityEngine;

/// <summary>
/// Not marshalled like the definition records, so its field order carries no layout meaning.
/// </summary>
public struct SChatData
{
    public ECHAT_TYPE ChatType;                   // 채팅 종류
    public string ChatMsg;                      // 채팅 내용    
    /// <summary>
    /// Details of the sending character as sent with the chat packet.
    /// </summary>
    public PacketDataDef.CHATCHARACTER_INFO SendInfo;  // 채팅 요청 캐릭터 정보
    public ushort LinkType;
    public ushort LinkId;
}
