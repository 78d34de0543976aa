/*
 * Runs the client side of a TCP game session. Each gameplay request becomes a packet struct, is
 * serialized with CPacket or CPacketWriter, and is handed to the base socket, while incoming data
 * is decompressed and queued on Global.RecvParser to be parsed elsewhere. Connection results and
 * closes travel through that same queue as synthetic packets, so their handlers run in order with
 * server packets. Two gates control outgoing traffic: m_NetSendLock blocks ordinary sends until
 * ClearNetLock(false) lifts it, and the m_NetLock bitmask records which request families still
 * await a reply. Update must be called every frame: it sends one queued item pick when nothing is
 * locked, and otherwise counts down the delay that Connect arms before the real base connect.
 */
using NetWork.Tcp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using PacketDataDef;
using PacketDef;

#region " CNetwork "

/// <summary>
/// Extends the TCP socket and replaces its Connect with a deferred one. Nearly every request method
/// follows one pattern: optionally set a lock bit, fill a PacketDef struct including Header.Cmd,
/// serialize it, then return the result of Send. The caller therefore learns only whether the bytes
/// were handed to the socket, not whether the server accepted the request.
/// </summary>
public class CNetworkManager : NetWork.Tcp.CSocket
{
    /// <summary>
    /// Starts as unknown. It is reset to unknown when a connect attempt fails and on every close.
    /// Other code sets the real type through ServerType, and SynApplicationState gates on it.
    /// </summary>
    protected PacketDataDef.ESERVER_TYPE m_ServerType = PacketDataDef.ESERVER_TYPE.SERVER_TYPE_UNKNOWN;
    /// <summary>
    /// Bitmask of ENET_LOCK values, one bit per request family that is waiting for a reply. NetLock
    /// ORs bits in, NetUnLock masks them out, and ClearNetLock zeroes the whole mask. While any bit
    /// is set, queued item picks are held back.
    /// </summary>
    protected uint m_NetLock;

    /// <summary>
    /// FIFO of pick requests built by ReqPickItem. SendPacketPickItemList sends at most one per
    /// Update. Map moves, logout and ClearNetLock(true) empty the queue, so picks queued for an old
    /// map or session are never sent.
    /// </summary>
    protected List<PacketDef.REQ_PICKITEM> m_SendPacketPickItemList = new List<PacketDef.REQ_PICKITEM>();

    /// <summary>
    /// While true, the two-argument Send refuses every packet, and the three-argument one refuses
    /// unless bNoLock is set. It starts true, so only heartbeats go out until ClearNetLock() runs
    /// with its default false. ClearNetLock(true) and a successful ReqLogout set it again. It also
    /// decides whether OnClose queues a disconnect notice.
    /// </summary>
    protected bool m_NetSendLock = true;

    private bool m_IsOverlapLogin;
    /// <summary>
    /// Remaining countdown before Update calls base.Connect. Connect sets it to 1000 and each
    /// Update subtracts DeltaTime from it. A value of zero means no connect is pending.
    /// </summary>
    protected int m_ReconnectDelay;
    protected int m_TimeOutCount;

    public CNetworkManager()
    {
    }

    public int TimeOutCount
    {
        get { return m_TimeOutCount; }        
        set { m_TimeOutCount = value; }
    }

    public PacketDataDef.ESERVER_TYPE ServerType
    {
        get { return m_ServerType; }
        set { m_ServerType = value; }
    }

    public bool OverlapLogin
    {
        get { return m_IsOverlapLogin; }
        set { m_IsOverlapLogin = value; }
    }

    public uint SystemTime { get; set; }

    /// <summary>
    /// Per-frame pump. A pending pick takes the whole tick: when SendPacketPickItemList sends one,
    /// the reconnect countdown is not advanced on that call. Otherwise the delay drops by
    /// DeltaTime, and the tick that takes it to zero or below clamps it and opens the real
    /// connection. Example: a delay of 1000 with a DeltaTime of 16 reaches -8 on the 63rd counted
    /// tick, and the connect happens then.
    /// </summary>
    public void Update(uint DeltaTime)
    {
        if (SendPacketPickItemList())
            return;

        if (m_ReconnectDelay > 0)
        {
            // DeltaTime is cast to int before subtracting. A value above int.MaxValue would wrap
            // to a negative number and add to the delay instead of reducing it.
            m_ReconnectDelay -= (int)DeltaTime;
            if (m_ReconnectDelay <= 0)
            {
                // Clamping to 0 restores the meaning "no connect pending". The next Update then
                // skips this block, so the connect fires exactly once per Connect call.
                m_ReconnectDelay = 0;
                // base.Connect is called directly because this class's own Connect only
                // reschedules. Calling the override here would reset the delay to 1000 and never
                // open the socket.
                base.Connect(m_Port, m_Ip);
            }
        }
    }

    /// <summary>
    /// Ordinary send path. While m_NetSendLock is set it returns false without touching the socket,
    /// so every request method that uses it reports a refused send as a failure.
    /// </summary>
    public override bool Send( byte[] Data, int DataSize )
    {
        if ( !m_NetSendLock )
            return base.Send( Data, DataSize );

        return false;
    }

    /// <summary>
    /// Uses the same gate, but bNoLock lets one packet through regardless of m_NetSendLock.
    /// SynHeartBeat relies on this so that keep-alives continue while the send lock is up.
    /// </summary>
    public bool Send( byte[] Data, int DataSize, bool bNoLock )
    {
        if (!m_NetSendLock || bNoLock )
            return base.Send( Data, DataSize );

        return false;
    }

    /// <summary>
    /// Does not connect. It records the endpoint in the inherited m_Port and m_Ip and arms a
    /// 1000-unit countdown, and Update makes the real base.Connect when the countdown expires.
    /// Update must therefore keep running for any connection to happen. It always returns true
    /// because nothing has been attempted yet. Calling it again while a connect is pending restarts
    /// the countdown and replaces the endpoint.
    /// </summary>
    public override bool Connect(ushort Port, string Ip)
    {
        m_ReconnectDelay = 1000;
        m_Port = Port;
        m_Ip = Ip;
        return true;
    }

    /// <summary>
    /// The order of steps matters. ClearNetLock(true) raises the send lock and discards queued
    /// picks and received packets before Close, so a close notice finds m_NetSendLock set and
    /// queues no disconnect packet. Connect then schedules a delayed connect to the Port and Ip
    /// inherited from CSocket. After reconnecting, the send lock stays up until ClearNetLock() is
    /// called with false.
    /// </summary>
    public bool Reconnect()
    {
        ClearNetLock( true );
        Close();
        return Connect(Port, Ip);
    }

    /// <summary>
    /// Follows the same sequence as the parameterless overload, but the delayed connect targets the
    /// given endpoint, which also replaces the stored one.
    /// </summary>
    public bool Reconnect(ushort Port, string Ip)
    {
        ClearNetLock( true );
        Close();
        return Connect(Port, Ip);
    }

    /// <summary>
    /// Closes without scheduling a reconnect. ClearNetLock(true) runs first, so if Close leads to
    /// OnClose, the raised send lock makes it skip the USER_DISCONNECT packet. A disconnect the
    /// client asked for is therefore never reported like a dropped connection.
    /// </summary>
    public void Disconnect()
    {
        ClearNetLock( true );
        Close();
    }

    /// <summary>
    /// Reports the connect outcome through the receive queue instead of acting on it here. A
    /// header-only packet with Cmd USER_CONNECT is queued on Global.RecvParser, with Rtn 1 on
    /// success and 0 on failure, so its handler runs in order with real server packets. A failed
    /// attempt also resets ServerType to unknown before the packet is queued.
    /// </summary>
    protected override void OnConnect(bool bConnected)
    {
        base.OnConnect(bConnected);

        if ( !bConnected )
        {
            ServerType = PacketDataDef.ESERVER_TYPE.SERVER_TYPE_UNKNOWN;
        }

        PacketDef.USERPACKET_HEADER Packet = new PacketDef.USERPACKET_HEADER();
        Packet.Cmd = (short)GlobalLocal.PACKET_CMD.USER_CONNECT;
        Packet.Rtn = (short)(bConnected ? 1 : 0);
        byte[] Data = CPacket.PacketToBytes(Packet);
        
        // The serialized bytes are copied into a pooled CBuffer of exactly Data.Length, which is
        // the form AddPacket takes. OnClose uses the same copy step.
        CBuffer Buff = CBufferPool.g_Instance.Alloc(Data.Length);
        Array.Copy(Data, Buff.Buff, Data.Length);
        Global.RecvParser.AddPacket(Buff);
    }

    /// <summary>
    /// Always resets ServerType. The synthetic USER_DISCONNECT packet is queued only while
    /// m_NetSendLock is false, that is, for a close during an unlocked session. Closes after
    /// Disconnect, Reconnect or a sent logout produce no such packet.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        ServerType = PacketDataDef.ESERVER_TYPE.SERVER_TYPE_UNKNOWN;
        
        if (m_NetSendLock)
            return;

        // Only Cmd is set on this plain header; Rtn keeps its default.
        PacketDef.PACKET_HEADER Packet = new PacketDef.PACKET_HEADER();
        Packet.Cmd = (short)GlobalLocal.PACKET_CMD.USER_DISCONNECT;
        byte[] Data = CPacket.PacketToBytes(Packet);

        CBuffer Buff = CBufferPool.g_Instance.Alloc(Data.Length);
        Array.Copy(Data, Buff.Buff, Data.Length);
        Global.RecvParser.AddPacket( Buff );
    }

    /// <summary>
    /// Each received block is decompressed into a pooled buffer and queued whole on RecvParser,
    /// where it is split and dispatched. The return value reports only whether decompression
    /// succeeded.
    /// </summary>
    protected override bool OnRecv( byte[] Data, int DataSize )
    {
        // The buffer starts at size 0 and is grown once the decompressed length is known.
        CBuffer Buff = CBufferPool.g_Instance.Alloc(0);
        int UncompressLen = 0;
        // The return value of this first call is ignored. Whatever it leaves in UncompressLen is
        // the size Buff.Expand grows the buffer to.
        Compression.CLHA.Uncompress( Data, DataSize, Buff.Buff, ref UncompressLen );
        Buff.Expand(UncompressLen );

        // This second call decompresses into the grown buffer, and only its result decides whether
        // the buffer is queued. On false, nothing reaches RecvParser.
        if ( Compression.CLHA.Uncompress(Data, DataSize, Buff.Buff, ref UncompressLen) )
        {
            Global.RecvParser.AddPacket( Buff );
            return true;
        }

        return false;
    }

    /// <summary>
    /// Conditional("UNITY_EDITOR") makes the compiler drop every call to this method, including
    /// evaluation of its arguments, unless UNITY_EDITOR is defined. The body is empty in any case.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void DisplayPacket(string MethodName, string Value)
    {
    }

    /// <summary>
    /// Sets Type's bits without touching any others. Setting a bit that is already set changes
    /// nothing, so several requests of one family need only one unlock. Example: locking ITEM and
    /// then MAIL leaves both bits set, as ReqGetPostItem does.
    /// </summary>
    public void NetLock( ENET_LOCK Type )
    {
        m_NetLock |= (uint)Type;
    }

    /// <summary>
    /// Clears only Type's bits. Other families stay locked, so IsNetLock() stays true while any
    /// other bit remains set.
    /// </summary>
    public void NetUnLock(ENET_LOCK Type)
    {
        m_NetLock &= ~(uint)Type;
    }

    /// <summary>
    /// True while any family bit is set. SendPacketPickItemList uses this test, so any outstanding
    /// request, not only an item request, holds back queued picks.
    /// </summary>
    public bool IsNetLock()
    {
        return m_NetLock == 0 ? false : true;
    }

    /// <summary>
    /// ITEM covers ITEM_PICK: asking about ITEM_PICK returns true while ITEM is set, even if the
    /// ITEM_PICK bit is clear. The reverse does not hold: asking about ITEM while only ITEM_PICK is
    /// set falls through to the plain test on ITEM's bits and returns false. Every other type gets
    /// a plain bit test.
    /// </summary>
    public bool IsNetLock(ENET_LOCK Type)
    {
        if (Type == ENET_LOCK.ITEM || Type == ENET_LOCK.ITEM_PICK)
        {
            if ((m_NetLock & (uint)ENET_LOCK.ITEM) > 0)
                return true;
        }

        // For a Type with several bits this is true when any one of them is set, not only when all
        // are.
        return (m_NetLock & (uint)Type) > 0 ? true : false;
    }

    /// <summary>
    /// Zeroes every family lock. With the default false it also lifts the send lock, which is what
    /// lets ordinary Sends start after connecting. With true it raises the send lock, drops queued
    /// picks and clears everything waiting in RecvParser, so nothing from the old connection is
    /// sent or handled afterwards.
    /// </summary>
    public void ClearNetLock( bool bSendLock = false )
    {
        m_NetLock = 0;
        m_NetSendLock = bSendLock;

        if (bSendLock)
        {
            m_SendPacketPickItemList.Clear();
            Global.RecvParser.ClearPacket();
        }
    }

    /// <summary>
    /// Returns the MD5 digest of Id as 32 lowercase hex characters, two for each of the 16 digest
    /// bytes through the "x2" format; for example, byte 10 becomes "0a". The input bytes come from
    /// Encoding.Default, whose encoding depends on the runtime platform, so Ids outside ASCII can
    /// produce different strings on different platforms. The result depends on Id alone.
    /// </summary>
    public string GetPwd( string Id )
    {
        // The using block disposes the hash object even if hashing throws.
        using (MD5 md5Hash = MD5.Create())
        {
            byte[] data = md5Hash.ComputeHash(Encoding.Default.GetBytes( Id ));
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }
    }

    /// <summary>
    /// Keep-alive packet sent with bNoLock true, so it goes out even while m_NetSendLock blocks
    /// every other packet. It sets no lock and carries only the command.
    /// </summary>
    public bool SynHeartBeat()
    {
        PacketDef.SYN_HEARTBEAT Packet = new PacketDef.SYN_HEARTBEAT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.SYN_HEARTBEAT;
        byte[] Data = CPacket.PacketToBytes(Packet);

        return Send(Data, Data.Length, true);
    }

    /// <summary>
    /// Identifies the account by SId, which is the account type cast to ushort, and by szUId, with
    /// szPwd derived from the same Id by GetPwd. OsType is fixed at 0. The signature and hash
    /// fields are filled through the out parameters of GlobalLocal.S1 and S2 before serializing.
    /// Unlike ReqServerInfoList, it sets no lock.
    /// </summary>
    public bool ReqServerInfo(PacketDataDef.EACCOUNT_TYPE type, string Id)
    {
        PacketDef.REQ_SERVERINFO Packet = new PacketDef.REQ_SERVERINFO();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SERVERINFO;
        Packet.SId = (ushort)type;
        Packet.szUId = Id;
        Packet.szPwd = GetPwd(Id);
        Packet.OsType = 0;
     
        GlobalLocal.S1(out Packet.Signature, out Packet.szSignatureHash);
        GlobalLocal.S2(out Packet.szAppHash);

        byte[] Data = CPacket.PacketToBytes(Packet);

        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the LOGIN lock before sending. The lock stays set even if the send is refused, until
    /// NetUnLock or ClearNetLock clears it. This holds for every locking request below.
    /// </summary>
    public bool ReqServerInfoList()
    {
        NetLock( ENET_LOCK.LOGIN );

        PacketDef.REQ_SERVERINFOLIST Packet = new PacketDef.REQ_SERVERINFOLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SERVERINFOLIST;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqEnterServer(ushort GrpId)
    {
        PacketDef.REQ_ENTERSERVER Packet = new PacketDef.REQ_ENTERSERVER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_ENTERSERVER;
        Packet.GrpId = GrpId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Builds a variable-length login packet with CPacketWriter. The fixed REQ_LOGIN struct comes
    /// first, then a USER_PROFILE if user has a value, then a USER_PUSHINFO if push has a value
    /// with a non-empty szRegId. The bUserProfile and bUserPushInfo bytes tell the server which
    /// optional blocks follow, so each flag uses exactly the test that writes its block. Example: a
    /// user value plus a push value with an empty szRegId gives flags 1 and 0, and only the profile
    /// follows the struct.
    /// </summary>
    public bool ReqLogin(PacketDataDef.EACCOUNT_TYPE type, string Id, ushort Language, PacketDataDef.USER_PROFILE? user, PacketDataDef.USER_PUSHINFO? push)
    {
        NetLock(ENET_LOCK.LOGIN);

        PacketDef.REQ_LOGIN Packet = new PacketDef.REQ_LOGIN();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_LOGIN;
        Packet.SId = (ushort)type;
        Packet.szUId = Id;
        // The session token is taken from Global.GameMgr rather than passed in, so it must be set
        // before this call.
        Packet.szToken = Global.GameMgr.m_Token;
        Packet.Language = Language;

        CPacketWriter Writer = new CPacketWriter();
        if (user != null)
            Packet.bUserProfile = 1;
        else
            Packet.bUserProfile = 0;

        // szRegId is read through push.Value, so it must be non-null whenever push has a value. An
        // empty string counts as no push info.
        if (push != null)
        {
            if (push.Value.szRegId.Length > 0)
                Packet.bUserPushInfo = 1;
            else
                Packet.bUserPushInfo = 0;
        }
        else
        {
            Packet.bUserPushInfo = 0;
        }

        // The write order is the wire order. The struct must come first so its flags precede the
        // blocks they describe.
        Writer.Write(Packet);
        if (user != null)
            Writer.Write(user.Value);

        if (push != null)
        {
            if (push.Value.szRegId.Length > 0)
                Writer.Write(push.Value);
        }

        return Send(Writer.Buff, Writer.Size);
    }

    /// <summary>
    /// Empties the pick queue first, so no pick goes out with or after the logout. After a
    /// successful send it raises m_NetSendLock, so later ordinary Sends return false and a
    /// following close queues no disconnect packet. A refused send leaves the lock as it was.
    /// </summary>
    public bool ReqLogout()
    {
        m_SendPacketPickItemList.Clear();

        PacketDef.REQ_LOGOUT Packet = new PacketDef.REQ_LOGOUT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_LOGOUT;

        byte[] Data = CPacket.PacketToBytes(Packet);
        bool IsSend = Send(Data, Data.Length);
        if (IsSend)
            m_NetSendLock = true;

        return IsSend;
    }

    /// <summary>
    /// Works like ReqServerInfo without the signature fields: it sends SId, szUId and the GetPwd
    /// hash of the same account ID.
    /// </summary>
    public bool ReqChangeUserSite( PacketDataDef.EACCOUNT_TYPE type, string AccountID )
    {
        PacketDef.REQ_CHANGEUSERSITE Packet = new PacketDef.REQ_CHANGEUSERSITE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHANGEUSERSITE;
        Packet.SId = (ushort)type;
        Packet.szUId = AccountID;
        Packet.szPwd = GetPwd( AccountID );

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Only the hashed ID is put in the packet; the account ID itself is not sent.
    /// </summary>
    public bool ReqDeleteUser( string AccountID )
    {
        PacketDef.REQ_DELETEUSER Packet = new PacketDef.REQ_DELETEUSER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_DELETEUSER;
        Packet.szPwd = GetPwd( AccountID );

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// PushInfo must have a value. Reading .Value on an empty nullable throws
    /// InvalidOperationException before any packet is built. bActive is sent as given.
    /// </summary>
    public bool ReqUpdateUserPush( USER_PUSHINFO? PushInfo, byte bActive )
    {
        PacketDef.REQ_UPDATEUSERPUSH Packet = new PacketDef.REQ_UPDATEUSERPUSH();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_UPDATEUSERPUSH;
        Packet.PushInfo = PushInfo.Value;
        Packet.bActive = bActive;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends the account type as SId along with the linked ID. It involves no password hash and no
    /// lock.
    /// </summary>
    public bool ReqUpdateSocialLink( PacketDataDef.EACCOUNT_TYPE type, string Id )
    {
        PacketDef.REQ_UPDATESOCIALLINK Packet = new PacketDef.REQ_UPDATESOCIALLINK();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_UPDATESOCIALLINK;
        Packet.SId = (ushort)type;
        Packet.szUId = Id;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// The paging values are copied as given. No lock is set, so several pages can be requested
    /// back to back.
    /// </summary>
    public bool ReqSocialFriendList(ushort Page, ushort PageSize)
    {
        PacketDef.REQ_SOCIALFRIENDLIST Packet = new PacketDef.REQ_SOCIALFRIENDLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SOCIALFRIENDLIST;
        Packet.Page = Page;
        Packet.PageSize = PageSize;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends SId and szUId as in the other social requests. It sets no lock.
    /// </summary>
    public bool ReqInsertSocialFriend(PacketDataDef.EACCOUNT_TYPE type, string Id)
    {
        PacketDef.REQ_INSERTSOCIALFRIEND Packet = new PacketDef.REQ_INSERTSOCIALFRIEND();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INSERTSOCIALFRIEND;
        Packet.SId = (ushort)type;
        Packet.szUId = Id;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Uses the same fields as ReqInsertSocialFriend under a different command, also without a
    /// lock.
    /// </summary>
    public bool ReqRecvSocialFriendReward(PacketDataDef.EACCOUNT_TYPE type, string Id)
    {
        PacketDef.REQ_RECVSOCIALFRIENDREWARD Packet = new PacketDef.REQ_RECVSOCIALFRIENDREWARD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_RECVSOCIALFRIENDREWARD;
        Packet.SId = (ushort)type;
        Packet.szUId = Id;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// The character-creation arguments are copied one-to-one into REQ_INSERTCHARACTER. No name or
    /// id checks happen here, and no lock is set, so repeated calls send repeated requests.
    /// </summary>
    public bool ReqCreateCharacter(string Name, ushort Race, ushort Class, byte Gender, byte Country, ushort Hair, ushort Face)
    {
        PacketDef.REQ_INSERTCHARACTER Packet = new PacketDef.REQ_INSERTCHARACTER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INSERTCHARACTER;
        Packet.szName = Name;
        Packet.Race = Race;
        Packet.Class = Class;
        Packet.Gender = Gender;
        Packet.Country = Country;
        Packet.Hair = Hair;
        Packet.Face = Face;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Identifies the character by its 64-bit index alone.
    /// </summary>
    public bool ReqDeleteCharacter(ulong Idx)
    {
        PacketDef.REQ_DELETECHARACTER Packet = new PacketDef.REQ_DELETECHARACTER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_DELETECHARACTER;
        Packet.Idx = Idx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// bList is forwarded unchanged as a byte flag.
    /// </summary>
    public bool ReqCharacterList( byte bList )
    {
        PacketDef.REQ_SELECTCHARACTERLIST Packet = new PacketDef.REQ_SELECTCHARACTERLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHARACTERLIST;
        Packet.bList = bList;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends only the character index. No lock is set.
    /// </summary>
    public bool ReqCharacterInfo(ulong CharacterIdx)
    {
        PacketDef.REQ_CHARACTERINFO Packet = new PacketDef.REQ_CHARACTERINFO();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHARACTERINFO;
        Packet.CharacterIdx = CharacterIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// All option bits travel together in one ushort.
    /// </summary>
    public bool ReqUpdateCharacterOption(ushort Options)
    {
        PacketDef.REQ_UPDATECHARACTEROPTION Packet = new PacketDef.REQ_UPDATECHARACTEROPTION();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_UPDATECHARACTEROPTION;
        Packet.Options = Options;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Copies the inventory position and every appearance field in one packet. No lock is set even
    /// though an inventory position is involved.
    /// </summary>
    public bool ReqUpdateCharacterStatus(ushort InvenPos, string strName, ushort Race, ushort Hair, byte Gender, byte Country)
    {
        PacketDef.REQ_UPDATECHARACTERSTATUS Packet = new PacketDef.REQ_UPDATECHARACTERSTATUS();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_UPDATECHARACTERSTATUS;
        Packet.InvenPos = InvenPos;
        Packet.szName = strName;
        Packet.Race = Race;
        Packet.Hair = Hair;
        Packet.Gender = Gender;
        Packet.Country = Country;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends only PriceId. No lock is set.
    /// </summary>
    public bool ReqCharacterRestExp(ushort PriceId)
    {
        PacketDef.REQ_CHARACTERRESTEXP Packet = new PacketDef.REQ_CHARACTERRESTEXP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHARACTERRESTEXP;
        Packet.PriceId = PriceId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Clears client-side drops through Global.ItemMgr before requesting entry. Those drops are
    /// gone even if the send is refused.
    /// </summary>
    public bool ReqEnterMap(uint Token, ushort FieldId)
    {
        Global.ItemMgr.ClearDropItem();

        PacketDef.REQ_ENTERMAP Packet = new PacketDef.REQ_ENTERMAP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_ENTERMAP;
        Packet.Token = Token;
        Packet.FieldId = FieldId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends a header-only request. Unlike the map moves, it does not empty the pick queue.
    /// </summary>
    public bool ReqExitMap()
    {
        PacketDef.REQ_EXITMAP Packet = new PacketDef.REQ_EXITMAP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_EXITMAP;
        byte[] Data = CPacket.PacketToBytes(Packet);

        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends the current and destination positions with their cell indices in one packet. The
    /// floats and ints go out as given, with no rounding or validation.
    /// </summary>
    public bool ReqMoveCharacter( float PosX, float PosY, float DestPosX, float DestPosY, int CellIdx, int DestCellIdx )
    {
        PacketDef.REQ_MOVECHARACTER Packet = new PacketDef.REQ_MOVECHARACTER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_MOVECHARACTER;
        Packet.PosX = PosX;
        Packet.PosY = PosY;
        Packet.DestPosX = DestPosX;
        Packet.DestPosY = DestPosY;
        Packet.CellIdx = CellIdx;
        Packet.DestCellIdx = DestCellIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// The position and cell come from the hero's path finder, not from parameters. Elements 0 and
    /// 2 of GetPathFinderMovePos fill PosX and PosY, and CellIdx is the move cell's Index(), or 0
    /// when there is no cell. TargetNum is fixed at 1, matching the single TARGET_INFO that the
    /// writer appends after the struct.
    /// </summary>
    public bool ReqUseSkill(ushort SkillId, uint TargetId, byte TargetType)
    {
        PacketDef.REQ_CHARACTERUSESKILL Packet = new PacketDef.REQ_CHARACTERUSESKILL();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHARACTERUSESKILL;
        Packet.SkillId = SkillId;
        Packet.PosX = Global.HERO.Unit.GetPathFinderMovePos()[0];
        Packet.PosY = Global.HERO.Unit.GetPathFinderMovePos()[2];

        Packet.CellIdx = Global.HERO.Unit.GetPathFinderMoveCell() != null ? Global.HERO.Unit.GetPathFinderMoveCell().Index() : 0;
        Packet.TargetNum = 1;

        TARGET_INFO TargetInfo = new TARGET_INFO();
        TargetInfo.Id = TargetId;
        TargetInfo.Type = TargetType;

        CPacketWriter Writer = new CPacketWriter();
        Writer.Write(Packet);
        Writer.Write(TargetInfo);
        return Send(Writer.Buff, Writer.Size);
    }

    /// <summary>
    /// Shows the waiting window and empties the pick queue before sending, so no queued pick is
    /// sent for the map being left. No lock is set.
    /// </summary>
    public bool ReqMoveMap(uint NpcId, ushort PortalId)
    {
        Global.WindowMgr.WaitingWindow.Play( true, true, false );
        m_SendPacketPickItemList.Clear();

        PacketDef.REQ_MOVEMAP Packet = new PacketDef.REQ_MOVEMAP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_MOVEMAP;
        Packet.NpcId = NpcId;
        Packet.PortalId = PortalId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends position 0,0 and leaves Npc at its default. The four-argument overload supplies a
    /// specific NPC and spot.
    /// </summary>
    public bool ReqMoveWorldMap(ushort FieldId)
    {
        m_SendPacketPickItemList.Clear();

        PacketDef.REQ_MOVEWORLDMAP Packet = new PacketDef.REQ_MOVEWORLDMAP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_MOVEWORLDMAP;
        Packet.FieldId = FieldId;
        Packet.PosX = 0.0f;
        Packet.PosY = 0.0f;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Like the one-argument overload, it empties the pick queue before sending, and it adds the
    /// caller's Npc and position.
    /// </summary>
    public bool ReqMoveWorldMap(ushort FieldId, ushort Npc, float PosX, float PosY)
    {
        m_SendPacketPickItemList.Clear();

        PacketDef.REQ_MOVEWORLDMAP Packet = new PacketDef.REQ_MOVEWORLDMAP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_MOVEWORLDMAP;
        Packet.FieldId = FieldId;
        Packet.Npc = Npc;
        Packet.PosX = PosX;
        Packet.PosY = PosY;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the ITEM lock. While ITEM is set, IsNetLock(ITEM_PICK) also reports true, as it does
    /// for every ITEM-locking request below.
    /// </summary>
    public bool ReqEquipItem(ushort EquipPos, ushort InvenPos)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_EQUIPITEM Packet = new PacketDef.REQ_EQUIPITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_EQUIPITEM;
        Packet.EquipPos = EquipPos;
        Packet.InvenPos = InvenPos;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// NpcId, Item and bDeposit are copied unchanged. The lock is ITEM, so a pending move also
    /// holds back picks.
    /// </summary>
    public bool ReqMoveItem(uint NpcId, ulong Item, byte bDeposit)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_MOVEITEM Packet = new PacketDef.REQ_MOVEITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_MOVEITEM;
        Packet.NpcId = NpcId;
        Packet.Item = Item;
        Packet.bDeposit = bDeposit;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the ITEM lock and sends the slot and amount as given.
    /// </summary>
    public bool ReqUseItem(ushort InvenPos, ushort Amount)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_USEITEM Packet = new PacketDef.REQ_USEITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_USEITEM;
        Packet.InvenPos = InvenPos;
        Packet.Amount = Amount;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Uses the same fields and lock as ReqUseItem under the box-item command.
    /// </summary>
    public bool ReqUseBoxItem(ushort InvenPos, ushort Amount)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_USEBOXITEM Packet = new PacketDef.REQ_USEBOXITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_USEBOXITEM;
        Packet.InvenPos = InvenPos;
        Packet.Amount = Amount;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the ITEM lock and sends only the slot.
    /// </summary>
    public bool ReqRemoveItem(ushort InvenPos)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_REMOVEITEM Packet = new PacketDef.REQ_REMOVEITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_REMOVEITEM;
        Packet.InvenPos = InvenPos;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqUpdateItemLifeTime(ushort InvenPos)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_UPDATEITEMLIFETIME Packet = new PacketDef.REQ_UPDATEITEMLIFETIME();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_UPDATEITEMLIFETIME;
        Packet.InvenPos = InvenPos;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Both the item slot and the aid slot are sent as inventory positions, under the ITEM lock.
    /// </summary>
    public bool ReqEnhanceItem(ushort InvenPos, ushort EnhanceAidPos)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_ENHANCEITEM Packet = new PacketDef.REQ_ENHANCEITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_ENHANCEITEM;
        Packet.InvenPos = InvenPos;
        Packet.EnhanceAidPos = EnhanceAidPos;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Variable-length packet: ItemPosNum holds the list count, and each short position is appended
    /// after the struct. The count is cast to ushort, so a list of 65536 entries would send a count
    /// of 0 while still writing every entry. The list must be non-null, since its Count is read
    /// without a check.
    /// </summary>
    public bool ReqReforgeItem(ushort InvenPos, List<short> ItemPosList)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_REFORGEITEM Packet = new PacketDef.REQ_REFORGEITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_REFORGEITEM;
        Packet.InvenPos = InvenPos;
        Packet.ItemPosNum = (ushort)ItemPosList.Count;

        CPacketWriter Writer = new CPacketWriter();
        Writer.Write(Packet);
        for (int i = 0; i < ItemPosList.Count; ++i)
            Writer.Write(ItemPosList[i]);

        return Send(Writer.Buff, Writer.Size);
    }

    /// <summary>
    /// Sets the ITEM lock and sends the item slot, the material slot and the option position.
    /// </summary>
    public bool ReqCraftItem(ushort InvenPos, ushort MatInvenPos, ushort OptionPos)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_CRAFTITEM Packet = new PacketDef.REQ_CRAFTITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CRAFTITEM;
        Packet.InvenPos = InvenPos;
        Packet.MatInvenPos = MatInvenPos;
        Packet.OptionPos = OptionPos;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqPolishingItem(ushort InvenPos, ushort AbilityPos)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_POLISHINGITEM Packet = new PacketDef.REQ_POLISHINGITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_POLISHINGITEM;
        Packet.InvenPos = InvenPos;
        Packet.AbilityPos = AbilityPos;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqExtractingItem(ushort InvenPos)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_EXTRACTINGITEM Packet = new PacketDef.REQ_EXTRACTINGITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_EXTRACTINGITEM;
        Packet.InvenPos = InvenPos;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqMakingItem(ushort MakingId, ushort Count)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_MAKINGITEM Packet = new PacketDef.REQ_MAKINGITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_MAKINGITEM;
        Packet.MakingId = MakingId;
        Packet.Count = Count;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Rejects a null or empty list before locking, so a rejected call leaves no ITEM lock behind.
    /// Otherwise it uses the ReqReforgeItem layout: InvenPosNum, then one ushort position per
    /// entry.
    /// </summary>
    public bool ReqDecomposeItem(List<ushort> ItemPosList)
    {
        if (ItemPosList == null)
            return false;

        if (ItemPosList.Count == 0)
            return false;

        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_DECOMPOSEITEM Packet = new PacketDef.REQ_DECOMPOSEITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_DECOMPOSEITEM;
        Packet.InvenPosNum = (ushort)ItemPosList.Count;

        CPacketWriter Writer = new CPacketWriter();
        Writer.Write(Packet);
        for (int i = 0; i < ItemPosList.Count; ++i)
            Writer.Write(ItemPosList[i]);

        return Send(Writer.Buff, Writer.Size);
    }

    /// <summary>
    /// Sets the ITEM lock. ItemId and Count are passed through, with no inventory slot involved.
    /// </summary>
    public bool ReqAlchemyItem(ushort ItemId, ushort Count)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_ALCHEMYITEM Packet = new PacketDef.REQ_ALCHEMYITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_ALCHEMYITEM;
        Packet.ItemId = ItemId;
        Packet.Count = Count;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqDescentItem(ushort InvenPos, ushort MatInvenPos)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_DESCENTITEM Packet = new PacketDef.REQ_DESCENTITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_DESCENTITEM;
        Packet.InvenPos = InvenPos;
        Packet.MatInvenPos = MatInvenPos;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Uses the same lock and layout as the alchemy request, with a gacha id.
    /// </summary>
    public bool ReqGachaItem(ushort GachaId, ushort Count)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_GACHAITEM Packet = new PacketDef.REQ_GACHAITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GACHAITEM;
        Packet.GachaId = GachaId;
        Packet.Count = Count;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the NPC lock and shows the waiting window before sending, so the window is shown even
    /// if the send is refused.
    /// </summary>
    public bool ReqNpcTalk(uint NpcId)
    {
        NetLock(ENET_LOCK.NPC);
        Global.WindowMgr.WaitingWindow.Play( true, true, false );

        PacketDef.REQ_NPCTALK Packet = new PacketDef.REQ_NPCTALK();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_NPCTALK;
        Packet.NpcId = NpcId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Uses the NPC lock; only the NPC id is sent.
    /// </summary>
    public bool ReqNpcFriendship(uint NpcId)
    {
        NetLock(ENET_LOCK.NPC);

        PacketDef.REQ_NPCFRIENDSHIP Packet = new PacketDef.REQ_NPCFRIENDSHIP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_NPCFRIENDSHIP;
        Packet.NpcId = NpcId;
        
        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Uses the NPC lock. Type and ItemId are sent as given.
    /// </summary>
    public bool ReqNpcFriendshipGift(uint NpcId, ushort Type, ushort ItemId )
    {
        NetLock(ENET_LOCK.NPC);

        PacketDef.REQ_NPCFRIENDSHIPGIFT Packet = new PacketDef.REQ_NPCFRIENDSHIPGIFT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_NPCFRIENDSHIPGIFT;
        Packet.NpcId = NpcId;
        Packet.Type = Type;
        Packet.ItemId = ItemId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqNpcFriendshipReward(uint NpcId)
    {
        NetLock(ENET_LOCK.NPC);

        PacketDef.REQ_NPCFRIENDSHIPREWARD Packet = new PacketDef.REQ_NPCFRIENDSHIPREWARD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_NPCFRIENDSHIPREWARD;
        Packet.NpcId = NpcId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Uses the NPC lock, with FuncId passed through next to the NPC id.
    /// </summary>
    public bool ReqNpcShopItemList(uint NpcId, ushort FuncId)
    {
        NetLock(ENET_LOCK.NPC);

        PacketDef.REQ_NPCSHOPITEMLIST Packet = new PacketDef.REQ_NPCSHOPITEMLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_NPCSHOPITEMLIST;
        Packet.NpcId = NpcId;
        Packet.FuncId= FuncId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Buying locks ITEM rather than NPC, so it holds back picks and is reported by
    /// IsNetLock(ITEM_PICK).
    /// </summary>
    public bool ReqBuyItem(uint NpcId, ushort ItemId, ushort Pos, ushort Amount, ushort FuncId )
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_BUYITEM Packet = new PacketDef.REQ_BUYITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_BUYITEM;
        Packet.NpcId = NpcId;
        Packet.ItemId = ItemId;
        Packet.Pos = Pos;
        Packet.Amount = Amount;
        Packet.FuncId = FuncId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Only queues the request. Nothing is sent and no lock is set here, so it always returns true.
    /// Update later sends queued picks one at a time in the order they were added, and the same
    /// drop id can be queued more than once.
    /// </summary>
    public bool ReqPickItem(uint DropItemId)
    {
        PacketDef.REQ_PICKITEM Packet = new PacketDef.REQ_PICKITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_PICKITEM;
        Packet.Id = DropItemId;
        m_SendPacketPickItemList.Add( Packet );

        return true;
    }

    /// <summary>
    /// Entries with ItemId 0 are skipped both in the count and in the records written, so ItemNum
    /// always equals the number of SELLITEM_INFO blocks that follow. Example: five entries, two of
    /// them with id 0, give ItemNum 3 and three records.
    /// </summary>
    public bool ReqSellItem( SELLITEM_INFO[] Info )
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_SELLITEM Packet = new PacketDef.REQ_SELLITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SELLITEM;

        // Counting starts from the full length and subtracts one for each empty entry.
        ushort ItemNum = (ushort)Info.Length;
        for ( int i = 0; i < Info.Length; ++i )
        {
            if (Info[i].ItemId == 0)
                ItemNum--;
        }
        Packet.ItemNum = ItemNum;

        CPacketWriter Writer = new CPacketWriter();
        Writer.Write(Packet);

        for (int i = 0; i < Info.Length; ++i)
        {
            if (Info[i].ItemId == 0)
                continue;

            Writer.Write(Info[i]);
        }

        return Send(Writer.Buff, Writer.Size);
    }

    /// <summary>
    /// Sends the group and position with no lock, unlike the exchange requests.
    /// </summary>
    public bool ReqChargePoint( ushort GroupId, ushort Pos )
    {
        PacketDef.REQ_CHARGEPOINT Packet = new PacketDef.REQ_CHARGEPOINT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHARGEPOINT;
        Packet.GroupId = GroupId;
        Packet.Pos = Pos;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }
    
    /// <summary>
    /// Sets the EXCHANGE lock. The point amount goes out as a signed 64-bit value.
    /// </summary>
    public bool ReqExchangePoint( ushort Type, long Point)
    {
        NetLock( ENET_LOCK.EXCHANGE );

        PacketDef.REQ_EXCHANGEPOINT Packet = new PacketDef.REQ_EXCHANGEPOINT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_EXCHANGEPOINT;
        Packet.Type = Type;
        Packet.Point = Point;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Shares the EXCHANGE lock with ReqExchangePoint, so IsNetLock(EXCHANGE) covers both.
    /// </summary>
    public bool ReqUsePoint(ushort Type)
    {
        NetLock(ENET_LOCK.EXCHANGE);

        PacketDef.REQ_USEPOINT Packet = new PacketDef.REQ_USEPOINT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_USEPOINT;
        Packet.Type = Type;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Empties the pick queue like the other map moves. The bool becomes 1 or 0 in bRandomPos
    /// because the packet field is a byte.
    /// </summary>
    public bool ReqCheatMoveMap(string szName, ushort FieldId, bool bMovePosRandom )
    {
        m_SendPacketPickItemList.Clear();

        PacketDef.REQ_CHEAT_MOVEMAP Packet = new PacketDef.REQ_CHEAT_MOVEMAP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_MOVEMAP;
        Packet.szName = szName;
        Packet.FieldId = FieldId;
        if (bMovePosRandom)
            Packet.bRandomPos = 1;
        else
            Packet.bRandomPos = 0;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Cheat requests target a character by szName and set no lock.
    /// </summary>
    public bool ReqCheatAddPoint(string szName, ushort PointType, long Balance )
    {
        PacketDef.REQ_CHEAT_ADDPOINT Packet = new PacketDef.REQ_CHEAT_ADDPOINT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_ADDPOINT;
        Packet.szName = szName;
        Packet.PointType = PointType;
        Packet.Balance = Balance;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatAddItem(string szName, ushort ItemId, ushort Amount, byte Lev)
    {
        PacketDef.REQ_CHEAT_ADDITEM Packet = new PacketDef.REQ_CHEAT_ADDITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_ADDITEM;
        Packet.szName = szName;
        Packet.ItemId = ItemId;
        Packet.Amount = Amount;
        Packet.Lev = Lev;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatAddBooty(string szName, ushort BootyId, ushort Amount)
    {
        PacketDef.REQ_CHEAT_ADDBOOTY Packet = new PacketDef.REQ_CHEAT_ADDBOOTY();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_ADDBOOTY;
        Packet.szName = szName;
        Packet.BootyId = BootyId;
        Packet.Amount = Amount;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatRecallMonster(string szName, ushort MonsterId, ushort Amount, ushort Lev)
    {
        PacketDef.REQ_CHEAT_RECALLMONSTER Packet = new PacketDef.REQ_CHEAT_RECALLMONSTER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_RECALLMONSTER;
        Packet.szName = szName;
        Packet.MonsterId = MonsterId;
        Packet.Amount = Amount;
        Packet.Lev = Lev;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatLevelUp(string szName, ushort LevelUpCount)
    {
        PacketDef.REQ_CHEAT_LEVELUP Packet = new PacketDef.REQ_CHEAT_LEVELUP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_LEVELUP;
        Packet.szName = szName;
        Packet.LevelUpCount = LevelUpCount;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatAddExp(string szName, long AddExp)
    {
        PacketDef.REQ_CHEAT_ADDEXP Packet = new PacketDef.REQ_CHEAT_ADDEXP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_ADDEXP;
        Packet.szName = szName;
        Packet.AddExp = AddExp;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatSetRestExp(string szName, long RestExp)
    {
        PacketDef.REQ_CHEAT_SETRESTEXP Packet = new PacketDef.REQ_CHEAT_SETRESTEXP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_SETRESTEXP;
        Packet.szName = szName;
        Packet.RestExp = RestExp;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatAddGuildExp( string szCharName, uint iAddExp )
    {
        PacketDef.REQ_CHEAT_ADDGUILDEXP Packet = new PacketDef.REQ_CHEAT_ADDGUILDEXP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_ADDGUILDEXP;
        Packet.szName = szCharName;
        Packet.AddExp = iAddExp;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatAddGuildMemberContrib( string szCharName, uint iAddContrib )
    {
        PacketDef.REQ_CHEAT_ADDGUILDMEMBERCONTRIB Packet = new PacketDef.REQ_CHEAT_ADDGUILDMEMBERCONTRIB();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_ADDGUILDMEMBERCONTRIB;
        Packet.szName = szCharName;
        Packet.AddContrib = iAddContrib;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Unlike most cheats, it targets a guild index plus the new master's name.
    /// </summary>
    public bool ReqCheatChangeGuildMaster( ulong iGuildIdx, string szChangeMasterName )
    {
        PacketDef.REQ_CHEAT_CHANGEGUILDMASTER Packet = new PacketDef.REQ_CHEAT_CHANGEGUILDMASTER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_CHANGEGUILDMASTER;

        Packet.GuildIdx = iGuildIdx;
        Packet.szMasterName = szChangeMasterName;

        byte[] Data = CPacket.PacketToBytes( Packet );
        return Send( Data, Data.Length );
    }

    /// <summary>
    /// Damage is a signed int sent as given.
    /// </summary>
    public bool ReqCheatDamageMonsterHp(string szName, uint TargetId, int Damage)
    {
        PacketDef.REQ_CHEAT_DAMAGE_MONSTERHP Packet = new PacketDef.REQ_CHEAT_DAMAGE_MONSTERHP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_DAMAGE_MONSTERHP;
        Packet.szName = szName;
        Packet.TargetId = TargetId;
        Packet.Damage = Damage;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatKillMonster(string szName, uint TargetId)
    {
        PacketDef.REQ_CHEAT_KILL_MONSTER Packet = new PacketDef.REQ_CHEAT_KILL_MONSTER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_KILL_MONSTER;
        Packet.szName = szName;
        Packet.TargetId = TargetId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Enhanced is narrowed to byte with an unchecked cast: 300 becomes 44, and -1 becomes 255.
    /// </summary>
    public bool ReqCheatEnhanceItem(string szName, int Enhanced )
    {
        PacketDef.REQ_CHEAT_ENHANCEITEM Packet = new PacketDef.REQ_CHEAT_ENHANCEITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_ENHANCEITEM;
        Packet.szName = szName;
        Packet.Enhanced = (byte)Enhanced;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Lev is narrowed to byte and Exp to uint, both unchecked; an Exp of -1 is sent as 4294967295.
    /// </summary>
    public bool ReqCheatReforgeItem(string szName, int Lev, int Exp )
    {
        PacketDef.REQ_CHEAT_REFORGEITEM Packet = new PacketDef.REQ_CHEAT_REFORGEITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_REFORGEITEM;
        Packet.szName = szName;
        Packet.Lev = (byte)Lev;
        Packet.Exp = (uint)Exp;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatClearInven( string szName, ushort Pos )
    {
        PacketDef.REQ_CHEAT_CLEARINVEN Packet = new PacketDef.REQ_CHEAT_CLEARINVEN();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_CLEARINVEN;
        Packet.szName = szName;
        Packet.Pos = Pos;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatExpandInven( string szName )
    {
        PacketDef.REQ_CHEAT_EXPANDINVEN Packet = new PacketDef.REQ_CHEAT_EXPANDINVEN();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_EXPANDINVEN;
        Packet.szName = szName;

        byte[] Data = CPacket.PacketToBytes( Packet );
        return Send( Data, Data.Length );
    }

    public bool ReqCheatInitAchieve()
    {
        PacketDef.REQ_CHEAT_INITACHIEVE Packet= new PacketDef.REQ_CHEAT_INITACHIEVE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_INITACHIEVE;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatClearQuest()
    {
        PacketDef.REQ_CHEAT_CLEARQUEST Packet = new PacketDef.REQ_CHEAT_CLEARQUEST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_CLEARQUEST;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }
    
    public bool ReqCheatResetQuest()
    {
        PacketDef.REQ_CHEAT_RESETQUEST Packet = new PacketDef.REQ_CHEAT_RESETQUEST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_RESETQUEST;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// QuestLevel is narrowed to ushort, so 70000 becomes 4464.
    /// </summary>
    public bool ReqCheatClearAllQuest( string szName, int QuestLevel)
    {
        PacketDef.REQ_CHEAT_CLEARALLQUEST Packet = new PacketDef.REQ_CHEAT_CLEARALLQUEST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_CLEARALLQUEST;
        Packet.Lev = (ushort)QuestLevel;
        Packet.szName = szName;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatWingGrowUp( ushort RecursiveCnt )
    {
        PacketDef.REQ_CHEAT_WINGGROWUP Packet = new PacketDef.REQ_CHEAT_WINGGROWUP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_WINGGROWUP;
        Packet.RecursiveCnt = RecursiveCnt;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatTerritoryReduceTime(uint LeftSec)
    {
        PacketDef.REQ_CHEAT_TERRITORYREDUCETIME Packet = new PacketDef.REQ_CHEAT_TERRITORYREDUCETIME();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_TERRITORYREDUCETIME;
        Packet.LeftSec = LeftSec;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatAddInfluence( string szName, ushort InfluenceId, uint TargetId )
    {
        PacketDef.REQ_CHEAT_ADDINFLUENCE Packet = new PacketDef.REQ_CHEAT_ADDINFLUENCE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_ADDINFLUENCE;
        Packet.szName = szName;
        Packet.InfluenceId = InfluenceId;
        Packet.TargetId = TargetId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatClearInfluence( string szName )
    {
        PacketDef.REQ_CHEAT_CLEARINFLUENCE Packet = new PacketDef.REQ_CHEAT_CLEARINFLUENCE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_CLEARINFLUENCE;
        Packet.szName = szName;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatChargeTp(string szName)
    {
        PacketDef.REQ_CHEAT_CHARGETP Packet = new PacketDef.REQ_CHEAT_CHARGETP();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_CHARGETP;
        Packet.szName = szName;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// The bool is sent as 1 or 0 because bOnOff is a byte.
    /// </summary>
    public bool ReqCheatTransformOnOff(string szName, bool bOnOff)
    {
        PacketDef.REQ_CHEAT_TRANSFORM Packet = new PacketDef.REQ_CHEAT_TRANSFORM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_TRANSFORM;
        Packet.szName = szName;
        if (bOnOff)
            Packet.bOnOff = 1;
        else
            Packet.bOnOff = 0;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCheatInitIndun(string szName, ushort IndunId)
    {
        PacketDef.REQ_CHEAT_INITINDUN Packet = new PacketDef.REQ_CHEAT_INITINDUN();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHEAT_INITINDUN;
        Packet.szName = szName;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends the revive type as given, with no lock.
    /// </summary>
    public bool ReqRevive(byte ReviveType)
    {
        PacketDef.REQ_REVIVE Packet = new PacketDef.REQ_REVIVE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_REVIVE;
        Packet.ReviveType = ReviveType;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the QUEST lock, which is shared with the reward and process requests.
    /// </summary>
    public bool ReqAddQuest(ushort Id)
    {
        NetLock(ENET_LOCK.QUEST);

        PacketDef.REQ_ADDQUEST Packet = new PacketDef.REQ_ADDQUEST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_ADDQUEST;
        Packet.QuestId = Id;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqQuestReward(ushort QuestId)
    {
        NetLock(ENET_LOCK.QUEST);

        PacketDef.REQ_QUESTREWARD Packet = new PacketDef.REQ_QUESTREWARD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_QUESTREWARD;
        Packet.QuestId = QuestId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqQuestProcess(ushort QuestId)
    {
        NetLock(ENET_LOCK.QUEST);

        PacketDef.REQ_QUESTPROCESS Packet = new PacketDef.REQ_QUESTPROCESS();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_QUESTPROCESS;
        Packet.QuestId = QuestId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the ACHIEVE lock and sends both the process id and the achievement id.
    /// </summary>
    public bool ReqRewardAchieve(ushort ProcessId, ushort AchieveId)
    {
        NetLock(ENET_LOCK.ACHIEVE);

        PacketDef.REQ_REWARDACHIEVE Packet = new PacketDef.REQ_REWARDACHIEVE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_REWARDACHIEVE;
        Packet.ProcessId = ProcessId;
        Packet.AchieveId = AchieveId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the MAIL lock, as does every mail request below.
    /// </summary>
    public bool ReqPostCount()
    {
        NetLock(ENET_LOCK.MAIL);

        PacketDef.REQ_POSTCOUNT Packet = new PacketDef.REQ_POSTCOUNT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_POSTCOUNT;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// PostIdx is a signed 64-bit cursor passed through as given.
    /// </summary>
    public bool ReqPostList(long PostIdx)
    {
        NetLock(ENET_LOCK.MAIL);

        PacketDef.REQ_POSTLIST Packet = new PacketDef.REQ_POSTLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_POSTLIST;
        Packet.PostIdx = PostIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqPostInfo(long Idx)
    {
        NetLock(ENET_LOCK.MAIL);

        PacketDef.REQ_POSTINFO Packet = new PacketDef.REQ_POSTINFO();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_POSTINFO;
        Packet.PostIdx = Idx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets both MAIL and ITEM. Releasing only one of them leaves IsNetLock() true, so picks keep
    /// waiting until both are cleared.
    /// </summary>
    public bool ReqGetPostItem(long Idx)
    {
        NetLock(ENET_LOCK.MAIL);
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_GET_POSTITEM Packet = new PacketDef.REQ_GET_POSTITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GET_POSTITEM;
        Packet.PostIdx = Idx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqDeletePost(long Idx)
    {
        NetLock(ENET_LOCK.MAIL);

        PacketDef.REQ_DELETEPOST Packet = new PacketDef.REQ_DELETEPOST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_DELETEPOST;
        Packet.PostIdx = Idx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqClearPostList()
    {
        NetLock(ENET_LOCK.MAIL);

        PacketDef.REQ_CLEARPOSTLIST Packet = new PacketDef.REQ_CLEARPOSTLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CLEARPOSTLIST;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }
    
    /// <summary>
    /// Sends the first queued pick only when no lock at all is set, then marks ITEM_PICK, so no
    /// further pick goes out until that bit is cleared by NetUnLock or ClearNetLock. It returns
    /// true when a pick was taken, which makes Update skip the rest of its tick. While any lock is
    /// set, the loop runs to the end without sending and returns false. The entry is removed
    /// whether or not Send accepted it.
    /// </summary>
    protected bool SendPacketPickItemList()
    {
        // IsNetLock() cannot change inside this loop, so either the first iteration sends or no
        // iteration does.
        for ( int i = 0; i < m_SendPacketPickItemList.Count; ++i )
        {
            if ( !IsNetLock() )
            {
                NetLock(ENET_LOCK.ITEM_PICK);

                PacketDef.REQ_PICKITEM Packet = m_SendPacketPickItemList[i];
                byte[] Data = CPacket.PacketToBytes(Packet);
                Send(Data, Data.Length);

                // i is always 0 when this line is reached, so the head is removed and FIFO order
                // is kept.
                m_SendPacketPickItemList.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets the TRANSFORM lock; the packet has no fields besides the header.
    /// </summary>
    public bool ReqTransform()
    {
        NetLock(ENET_LOCK.TRANSFORM);

        PacketDef.REQ_TRANSFORM Packet = new PacketDef.REQ_TRANSFORM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_TRANSFORM;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the SKILL lock for a single skill id.
    /// </summary>
    public bool ReqInitSkill( ushort SkillId )
    {
        NetLock(ENET_LOCK.SKILL);

        PacketDef.REQ_INITSKILL Packet = new PacketDef.REQ_INITSKILL();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INITSKILL;
        Packet.SkillId = SkillId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// When both ids are equal, CurSkillId is sent as 0: (12, 12) goes out as Cur 0 and Next 12,
    /// while (12, 13) is sent unchanged. The SKILL lock is set before the check, whatever the ids.
    /// </summary>
    public bool ReqLearnSkill(ushort CurSkillId, ushort NextSkillId)
    {
        NetLock(ENET_LOCK.SKILL);

        if (CurSkillId == NextSkillId)
            CurSkillId = 0;

        PacketDef.REQ_LEARNSKILL Packet = new PacketDef.REQ_LEARNSKILL();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_LEARNSKILL;
        Packet.CurSkillId = CurSkillId;
        Packet.NextSkillId = NextSkillId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// The lock is taken after the header is filled. The order does not matter because nothing is
    /// sent until Send.
    /// </summary>
    public bool ReqRegisterTransform(ushort TransformId)
    {
        PacketDef.REQ_REGISTERTRANSFORM Packet = new PacketDef.REQ_REGISTERTRANSFORM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_REGISTERTRANSFORM;

        NetLock(ENET_LOCK.TRANSFORM);
        Packet.TransformId = TransformId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Registers one slot with no lock. SlotId and ObjectId go into the nested QuickSlotInfo.
    /// </summary>
    public bool ReqRegisterQuickSlot(ushort SlotId, ushort ObjectId)
    {
        PacketDef.REQ_REGISTERQUICKSLOT Packet = new PacketDef.REQ_REGISTERQUICKSLOT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_REGISTERQUICKSLOT;
        Packet.QuickSlotInfo.SlotId = SlotId;
        Packet.QuickSlotInfo.ObjectId = ObjectId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// SlotNum holds Info.Length and is followed by one QUICKSLOT_INFO per entry. Info must be
    /// non-null, and the count is cast to ushort.
    /// </summary>
    public bool ReqRegisterQuickSlotList(QUICKSLOT_INFO[] Info)
    {
        PacketDef.REQ_REGISTERQUICKSLOTLIST Packet = new PacketDef.REQ_REGISTERQUICKSLOTLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_REGISTERQUICKSLOTLIST;

        Packet.SlotNum = (ushort)Info.Length;

        CPacketWriter Writer = new CPacketWriter();
        Writer.Write(Packet);

        for (int i = 0; i < Info.Length; ++i)
        {
            Writer.Write(Info[i]);
        }

        return Send( Writer.Buff, Writer.Size );
    }

    /// <summary>
    /// MsgLen is ChatMsg.Length, a count of UTF-16 code units rather than a byte count. The text is
    /// appended after the struct by WriteString. No lock is set, so messages can go out back to
    /// back.
    /// </summary>
    public bool ReqChattingMsg(ECHAT_TYPE Type, string ChatMsg)
    {
        PacketDef.REQ_CHATTINGMSG Packet = new PacketDef.REQ_CHATTINGMSG();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHATTINGMSG;
        Packet.Type = (ushort)Type;
        Packet.MsgLen = (ushort)ChatMsg.Length;

        CPacketWriter Writer = new CPacketWriter();
        Writer.Write( Packet );
        Writer.WriteString(ChatMsg);

        return Send( Writer.Buff, Writer.Size );
    }

    /// <summary>
    /// Sets the PKMODE lock and sends the new state byte.
    /// </summary>
    public bool ReqChangePvpState(byte PvpState)
    {
        NetLock(ENET_LOCK.PKMODE);

        PacketDef.REQ_CHANGEPVPSTATE Packet = new PacketDef.REQ_CHANGEPVPSTATE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHANGEPVPSTATE;
        Packet.PvpState = PvpState;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the INDUNGEON lock. bParty and bCreate are byte flags passed through unchanged.
    /// </summary>
    public bool ReqMatchingIndun(ushort FieldId, byte bParty, byte bCreate )
    {
        NetLock(ENET_LOCK.INDUNGEON);
        PacketDef.REQ_MATCHINGINDUN Packet = new PacketDef.REQ_MATCHINGINDUN();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_MATCHINGINDUN;
        Packet.FieldId = FieldId;
        Packet.bParty = bParty;
        Packet.bCreate = bCreate;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets no lock, so a cancel can go out while a matching request still holds INDUNGEON.
    /// </summary>
    public bool ReqCancelMatchingIndun()
    {
        PacketDef.REQ_CANCELMATCHINGINDUN Packet = new PacketDef.REQ_CANCELMATCHINGINDUN();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CANCELMATCHINGINDUN;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Like the cancel, it is lock-free and sends only the header.
    /// </summary>
    public bool ReqReadyMatchingIndun()
    {
        PacketDef.REQ_READYMATCHINGINDUN Packet = new PacketDef.REQ_READYMATCHINGINDUN();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_READYMATCHINGINDUN;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// UserNum holds the list count and is followed by one USER_INFO per entry. The list must be
    /// non-null.
    /// </summary>
    public bool ReqInviteMatchingIndun( List<USER_INFO> UserList )
    {
        PacketDef.REQ_INVITEMATCHINGINDUN Packet = new PacketDef.REQ_INVITEMATCHINGINDUN();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INVITEMATCHINGINDUN;
        Packet.UserNum = (ushort)UserList.Count;

        CPacketWriter Writer = new CPacketWriter();
        Writer.Write(Packet);

        for (int i=0; i < UserList.Count; ++i )
            Writer.Write( UserList[i] );

        return Send( Writer.Buff, Writer.Size );
    }

    /// <summary>
    /// Sends the inviting user's index and field without a lock.
    /// </summary>
    public bool ReqJoinMatchingIndun(ulong UserIdx, ushort FieldId)
    {
        PacketDef.REQ_JOINMATCHINGINDUN Packet = new PacketDef.REQ_JOINMATCHINGINDUN();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_JOINMATCHINGINDUN;
        Packet.UserIdx = UserIdx;
        Packet.FieldId = FieldId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the INDUNGEON lock, shared by most dungeon and event requests below.
    /// </summary>
    public bool ReqIndunReward(ushort FieldId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_INDUNREWARD Packet = new PacketDef.REQ_INDUNREWARD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INDUNREWARD;
        Packet.FieldId = FieldId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqIndunEnter(ushort FieldId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_INDUNENTER Packet = new PacketDef.REQ_INDUNENTER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INDUNENTER;
        Packet.FieldId = FieldId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqIndunList()
    {
        NetLock( ENET_LOCK.INDUNGEON );

        PacketDef.REQ_INDUNLIST Packet = new PacketDef.REQ_INDUNLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INDUNLIST;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqIndunMission( ushort IndunId )
    {
        NetLock( ENET_LOCK.INDUNGEON );

        PacketDef.REQ_INDUNMISSION Packet = new PacketDef.REQ_INDUNMISSION();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INDUNMISSION;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqConfirmIndunMission( ushort IndunId )
    {
        NetLock( ENET_LOCK.INDUNGEON );

        PacketDef.REQ_CONFIRMINDUNMISSION Packet = new PacketDef.REQ_CONFIRMINDUNMISSION();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CONFIRMINDUNMISSION;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqClearIndunMission(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_CLEARINDUNMISSION Packet = new PacketDef.REQ_CLEARINDUNMISSION();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CLEARINDUNMISSION;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Although it names an inventory slot, it locks INDUNGEON rather than ITEM.
    /// </summary>
    public bool ReqInitIndunCount(ushort InvenPos)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_INITINDUNCOUNT Packet = new PacketDef.REQ_INITINDUNCOUNT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INITINDUNCOUNT;
        Packet.InvenPos = InvenPos;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the GUILD lock. The name and recruit message go into fixed struct fields.
    /// </summary>
    public bool ReqCreateGuild( string GuildName, string GuildRecruit)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_CREATEGUILD Packet = new PacketDef.REQ_CREATEGUILD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CREATEGUILD;
        Packet.szGuildName = GuildName;
        Packet.szRecruitMsg = GuildRecruit;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets no lock. The two byte flags choose whether member and skill lists are included.
    /// </summary>
    public bool ReqGuildInfo(byte bMemberList, byte bSkillList)
    {
        PacketDef.REQ_GUILDINFO Packet = new PacketDef.REQ_GUILDINFO();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GUILDINFO;
        Packet.bMemberList = bMemberList;
        Packet.bSkillList = bSkillList;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqQuitGuild()
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_QUITGUILD Packet = new PacketDef.REQ_QUITGUILD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_QUITGUILD;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the GUILD lock. Page, search type and keyword are copied as given.
    /// </summary>
    public bool ReqGuildList( ushort Page, byte SearchType, string SearchKeyword)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_GUILDLIST Packet = new PacketDef.REQ_GUILDLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GUILDLIST;
        Packet.Page = Page;
        Packet.SearchKeyword = SearchKeyword;
        Packet.SearchType = SearchType;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqJoinWaitGuildInfo()
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_JOINWAITGUILDINFO Packet = new PacketDef.REQ_JOINWAITGUILDINFO();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_JOINWAITGUILDINFO;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqSetGuildRecruit(string szRecruit, byte JointState, ushort LimitLev)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_SETGUILDRECRUIT Packet = new PacketDef.REQ_SETGUILDRECRUIT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SETGUILDRECRUIT;
        Packet.JoinState = JointState;
        Packet.LimitLev = LimitLev;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqGuildHistoryList(ushort Page)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_GUILDHISTORYLIST Packet = new PacketDef.REQ_GUILDHISTORYLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GUILDHISTORYLIST;
        Packet.Page = Page;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqJoinGuild(ulong GuildId)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_JOINGUILD Packet = new PacketDef.REQ_JOINGUILD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_JOINGUILD;
        Packet.GuildIdx = GuildId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets no lock, unlike accepting a join request.
    /// </summary>
    public bool ReqRejectGuildMember(ulong CharIdx)
    {
        PacketDef.REQ_REJECTGUILDMEMBER Packet = new PacketDef.REQ_REJECTGUILDMEMBER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_REJECTGUILDMEMBER;
        Packet.CharacterIdx = CharIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqGuildWaitList(ushort Page)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_GUILDWAITLIST Packet = new PacketDef.REQ_GUILDWAITLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GUILDWAITLIST;
        Packet.Page = Page;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqGuildContribState()
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_GUILDCONTRIBSTATE Packet = new PacketDef.REQ_GUILDCONTRIBSTATE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GUILDCONTRIBSTATE;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqGuildContrib(ushort ContribType)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_GUILDCONTRIB Packet = new PacketDef.REQ_GUILDCONTRIB();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GUILDCONTRIB;
        Packet.ContribType = ContribType;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the GUILD lock and sends the target skill id next to the current one.
    /// </summary>
    public bool ReqInsertGuildSkill(ushort SkillId, ushort CurSkillId)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_INSERTGUILDSKILL Packet = new PacketDef.REQ_INSERTGUILDSKILL();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INSERTGUILDSKILL;
        Packet.SkillId = SkillId;
        Packet.CurSkillId = CurSkillId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqGuildShopItemList()
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_GUILDSHOPITEMLIST Packet = new PacketDef.REQ_GUILDSHOPITEMLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GUILDSHOPITEMLIST;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Buying from the guild shop locks ITEM, not GUILD, so it holds back picks.
    /// </summary>
    public bool ReqBuyGuildShopItem(ushort ItemId, ushort Pos, ushort Amount)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_BUYGUILDSHOPITEM Packet = new PacketDef.REQ_BUYGUILDSHOPITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_BUYGUILDSHOPITEM;
        Packet.ItemId = ItemId;
        Packet.Pos = Pos;
        Packet.Amount = Amount;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqGuildRecruitInfo()
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_GUILDRECRUITINFO Packet = new PacketDef.REQ_GUILDRECRUITINFO();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GUILDRECRUITINFO;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Fills the same packet as the three-argument overload from a join state and a level limit.
    /// </summary>
    public bool ReqSetGuildRecruit(byte JoinState, ushort LimitLev)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_SETGUILDRECRUIT Packet = new PacketDef.REQ_SETGUILDRECRUIT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SETGUILDRECRUIT;
        Packet.JoinState = JoinState;
        Packet.LimitLev = LimitLev;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends the recruit text under its own command, separate from the join settings.
    /// </summary>
    public bool ReqSetGuildRecruitMsg(string szRecruit)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_SETGUILDRECRUITMSG Packet = new PacketDef.REQ_SETGUILDRECRUITMSG();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SETGUILDRECRUITMSG;
        Packet.szRecruit = szRecruit;

        byte[] Data = CPacket.PacketToBytes( Packet );
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Invitations go out without a lock.
    /// </summary>
    public bool ReqInviteGuild(ulong CharacterIdx)
    {
        PacketDef.REQ_INVITEGUILD Packet = new PacketDef.REQ_INVITEGUILD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INVITEGUILD;
        Packet.CharacterIdx = CharacterIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Reply to an invitation, built from the answer struct. bAccept and GuildIdx travel back with
    /// the character index, and no lock is set.
    /// </summary>
    public bool AnsInviteGuild(ulong CharacterIdx, byte bAccept, ulong GuildIdx)
    {
        PacketDef.ANS_INVITEGUILD Packet = new PacketDef.ANS_INVITEGUILD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.ANS_INVITEGUILD;
        Packet.CharacterIdx = CharacterIdx;
        Packet.bAccept = bAccept;
        Packet.GuildIdx = GuildIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends only the new master's index. No lock is set.
    /// </summary>
    public bool ReqChangeGuildMater(ulong CharacterIdx)
    {
        PacketDef.REQ_CHANGEGUILDMASTER Packet = new PacketDef.REQ_CHANGEGUILDMASTER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHANGEGUILDMASTER;
        Packet.CharacterIdx = CharacterIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends the member index and new position, with no lock.
    /// </summary>
    public bool ReqChangeGuildPosition(ulong CharacterIdx, ushort Position)
    {
        PacketDef.REQ_CHANGEGUILDPOSITION Packet = new PacketDef.REQ_CHANGEGUILDPOSITION();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHANGEGUILDPOSITION;
        Packet.CharacterIdx = CharacterIdx;
        Packet.Position = Position;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the GUILD lock and carries the decision as a byte.
    /// </summary>
    public bool ReqAcceptJoinGuild(ulong CharacterIdx, byte bAccept)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_ACCEPTJOINGUILD Packet = new PacketDef.REQ_ACCEPTJOINGUILD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_ACCEPTJOINGUILD;
        Packet.CharacterIdx = CharacterIdx;
        Packet.bAccept = bAccept;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqDeleteGuild()
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_DELETEGUILD Packet = new PacketDef.REQ_DELETEGUILD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_DELETEGUILD;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the GUILD lock and copies the notice text into the struct.
    /// </summary>
    public bool ReqSetGuildNotice(string szNotice)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_SETGUILDNOTICE Packet = new PacketDef.REQ_SETGUILDNOTICE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SETGUILDNOTICE;
        Packet.szNotice = szNotice;

        byte[] Data = CPacket.PacketToBytes( Packet );
        return Send( Data, Data.Length );
    }

    public bool ReqCancelJoinGuild(ulong GuildIdx)
    {
        NetLock(ENET_LOCK.GUILD);

        PacketDef.REQ_CANCELJOINGUILD Packet = new PacketDef.REQ_CANCELJOINGUILD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CANCELJOINGUILD;
        Packet.GuildIdx = GuildIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets no lock; the packet has no fields besides the header.
    /// </summary>
    public bool ReqGuildBossList()
    {
        PacketDef.REQ_GUILDBOSSLIST Packet = new PacketDef.REQ_GUILDBOSSLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GUILDBOSSLIST;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sends only the monster id, with no lock.
    /// </summary>
    public bool ReqRecallGuildBoss(ushort MonsterId)
    {
        PacketDef.REQ_RECALLGUILDBOSS Packet = new PacketDef.REQ_RECALLGUILDBOSS();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_RECALLGUILDBOSS;
        Packet.MonsterId = MonsterId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Attendance requests set no lock.
    /// </summary>
    public bool ReqAttendList()
    {
        PacketDef.REQ_ATTENDLIST Packet = new PacketDef.REQ_ATTENDLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_ATTENDLIST;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqAttendReward(ushort Id)
    {
        PacketDef.REQ_ATTENDREWARD Packet = new PacketDef.REQ_ATTENDREWARD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_ATTENDREWARD;
        Packet.Id = Id;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Inventory expansion uses the ITEM lock. bInven is passed through as a byte.
    /// </summary>
    public bool ReqExpandInven(byte bInven)
    {
        NetLock(ENET_LOCK.ITEM);

        PacketDef.REQ_EXPANDINVEN Packet = new PacketDef.REQ_EXPANDINVEN();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_EXPANDINVEN;
        Packet.bInven = bInven;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqIndunEventRanking(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_INDUNEVENTRANKING Packet = new PacketDef.REQ_INDUNEVENTRANKING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INDUNEVENTRANKING;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Unlike the other arena requests, it sets no lock.
    /// </summary>
    public bool ReqArenaEventScore(ushort IndunId)
    {
        PacketDef.REQ_ARENAEVENTSCORE Packet = new PacketDef.REQ_ARENAEVENTSCORE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_ARENAEVENTSCORE;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqArenaEventRanking(ushort IndunId, ushort Page)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_ARENAEVENTRANKING Packet = new PacketDef.REQ_ARENAEVENTRANKING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_ARENAEVENTRANKING;
        Packet.IndunId = IndunId;
        Packet.Page = Page;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqArenaEventMatching(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_ARENAEVENTMATCHING Packet = new PacketDef.REQ_ARENAEVENTMATCHING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_ARENAEVENTMATCHING;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqSelectArenaCharacter(ushort IndunId, ulong SelectCharacterIdx)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_SELECTARENACHARACTER Packet = new PacketDef.REQ_SELECTARENACHARACTER();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SELECTARENACHARACTER;
        Packet.IndunId = IndunId;
        Packet.SelectCharacterIdx = SelectCharacterIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqPvpEventMatching(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_PVPEVENTMATCHING Packet = new PacketDef.REQ_PVPEVENTMATCHING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_PVPEVENTMATCHING;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCancelPvpEventMatching(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_CANCELPVPEVENTMATCHING Packet = new PacketDef.REQ_CANCELPVPEVENTMATCHING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CANCELPVPEVENTMATCHING;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqPvpEventMatchingState(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_PVPEVENTMATCHINGSTATE Packet = new PacketDef.REQ_PVPEVENTMATCHINGSTATE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_PVPEVENTMATCHINGSTATE;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqGuildWarEventMatching(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_GUILDWAREVENTMATCHING Packet = new PacketDef.REQ_GUILDWAREVENTMATCHING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GUILDWAREVENTMATCHING;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCancelGuildWarEventMatching(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_CANCELGUILDWAREVENTMATCHING Packet = new PacketDef.REQ_CANCELGUILDWAREVENTMATCHING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CANCELGUILDWAREVENTMATCHING;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqGuildWarEventMatchingState(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_GUILDWAREVENTMATCHINGSTATE Packet = new PacketDef.REQ_GUILDWAREVENTMATCHINGSTATE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GUILDWAREVENTMATCHINGSTATE;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Price is a signed int sent as given under the INDUNGEON lock.
    /// </summary>
    public bool ReqSiegeWarEventMatching(ushort IndunId, int Price)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_SIEGEWAREVENTMATCHING Packet = new PacketDef.REQ_SIEGEWAREVENTMATCHING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SIEGEWAREVENTMATCHING;
        Packet.IndunId = IndunId;
        Packet.Price = Price;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqSiegeWarEventMatchingState(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_SIEGEWAREVENTMATCHINGSTATE Packet = new PacketDef.REQ_SIEGEWAREVENTMATCHINGSTATE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SIEGEWAREVENTMATCHINGSTATE;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// TaxRate goes out as a ushort without range checks.
    /// </summary>
    public bool ReqUpdateSiegeWarEventTax(ushort IndunId, ushort TaxRate )
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_UPDATESIEGEWAREVENTTAX Packet = new PacketDef.REQ_UPDATESIEGEWAREVENTTAX();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_UPDATESIEGEWAREVENTTAX;
        Packet.IndunId = IndunId;
        Packet.TaxRate = TaxRate;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// DistribInfoNum holds Info.Length and is followed by one SIEGEWARDISTRIB_INFO per entry,
    /// after TotalTax. Info must be non-null.
    /// </summary>
    public bool ReqDistribSiegeWarEventTax(ushort IndunId, long TotalTax, SIEGEWARDISTRIB_INFO[] Info )
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_DISTRIBSIEGEWAREVENTTAX Packet = new PacketDef.REQ_DISTRIBSIEGEWAREVENTTAX();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_DISTRIBSIEGEWAREVENTTAX;
        Packet.IndunId = IndunId;
        Packet.TotalTax = TotalTax;
        Packet.DistribInfoNum = (ushort)Info.Length;

        CPacketWriter Writer = new CPacketWriter();
        Writer.Write(Packet);
        for (int i = 0; i < Info.Length; ++i)
            Writer.Write(Info[i]);

        return Send(Writer.Buff, Writer.Size);
    }

    public bool ReqSiegeWarEventGuild(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_SIEGEWAREVENTGUILD Packet = new PacketDef.REQ_SIEGEWAREVENTGUILD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SIEGEWAREVENTGUILD;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqBattleEventMatching(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_BATTLEEVENTMATCHING Packet = new PacketDef.REQ_BATTLEEVENTMATCHING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_BATTLEEVENTMATCHING;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCancelBattleEventMatching(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_CANCELBATTLEEVENTMATCHING Packet = new PacketDef.REQ_CANCELBATTLEEVENTMATCHING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CANCELBATTLEEVENTMATCHING;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqBattleEventMatchingState(ushort IndunId)
    {
        NetLock(ENET_LOCK.INDUNGEON);

        PacketDef.REQ_BATTLEEVENTMATCHINGSTATE Packet = new PacketDef.REQ_BATTLEEVENTMATCHINGSTATE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_BATTLEEVENTMATCHINGSTATE;
        Packet.IndunId = IndunId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the WING lock, shared by the costume and growth requests below.
    /// </summary>
    public bool ReqEquipWing(byte State)
    {
        NetLock(ENET_LOCK.WING);
        PacketDef.REQ_EQUIP_WING Packet = new PacketDef.REQ_EQUIP_WING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_EQUIP_WING;
        Packet.State = State;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqChangeWingCostume( ushort CostumeId )
    {
        NetLock(ENET_LOCK.WING);
        PacketDef.REQ_CHANGE_WING_COSTUME Packet = new PacketDef.REQ_CHANGE_WING_COSTUME();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHANGE_WING_COSTUME;
        Packet.CostumeId = CostumeId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// bUsePointEx and RecursiveCnt are forwarded unchanged.
    /// </summary>
    public bool ReqGrowingUpWing( byte bUsePointEx, ushort RecursiveCnt )
    {
        NetLock(ENET_LOCK.WING);
        PacketDef.REQ_GROWINGUP_WING Packet = new PacketDef.REQ_GROWINGUP_WING();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_GROWINGUP_WING;
        Packet.bUsePointEx = bUsePointEx;
        Packet.RecursiveCnt = RecursiveCnt;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqBuyWingCostume(ushort CostumeID)
    {
        NetLock(ENET_LOCK.WING);
        PacketDef.REQ_BUY_WING_COSTUME Packet = new PacketDef.REQ_BUY_WING_COSTUME();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_BUY_WING_COSTUME;
        Packet.CostumeId = CostumeID;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the TERRITORY lock, shared by territory and booty requests below.
    /// </summary>
    public bool ReqTerritoryList()
    {
        NetLock(ENET_LOCK.TERRITORY);

        PacketDef.REQ_TERRITORYLIST Packet = new PacketDef.REQ_TERRITORYLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_TERRITORYLIST;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqTerritory( ushort TypeId )
    {
        NetLock(ENET_LOCK.TERRITORY);

        PacketDef.REQ_TERRITORY Packet = new PacketDef.REQ_TERRITORY();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_TERRITORY;
        Packet.Type = TypeId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

	public bool ReqTerritoryReward(ushort TypeId, byte bComplete)
	{
        NetLock(ENET_LOCK.TERRITORY);

        PacketDef.REQ_TERRITORYREWARD Packet = new PacketDef.REQ_TERRITORYREWARD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_TERRITORYREWARD;
        Packet.Type = TypeId;
        Packet.bComplete = bComplete;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
	}

    public bool ReqUpGradeTerritory(ushort TypeId)
    {
        NetLock(ENET_LOCK.TERRITORY);

        PacketDef.REQ_UPGRADETERRITORY Packet = new PacketDef.REQ_UPGRADETERRITORY();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_UPGRADETERRITORY;
        Packet.Type = TypeId;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Selling booty uses TERRITORY rather than ITEM, so IsNetLock(ITEM_PICK) does not report it.
    /// </summary>
    public bool ReqSellBooty(ushort BootyId, ushort Amount)
    {
        NetLock(ENET_LOCK.TERRITORY);

        PacketDef.REQ_SELL_BOOTY Packet = new PacketDef.REQ_SELL_BOOTY();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_SELL_BOOTY;
        Packet.BootyId = BootyId;
        Packet.Amount = Amount;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqLevelUpBooty(ushort BootyId, ushort PriceType)
    {
        NetLock(ENET_LOCK.TERRITORY);

        PacketDef.REQ_LEVELUP_BOOTY Packet = new PacketDef.REQ_LEVELUP_BOOTY();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_LEVELUP_BOOTY;
        Packet.BootyId = BootyId;
        Packet.PriceType = PriceType;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Only MemberInfo.Idx is set; the other member fields keep their defaults. The overload that
    /// takes a PARTYMEMBER_INFO sends full details.
    /// </summary>
    public bool ReqJoinParty(ulong CharacterIdx)
    {
        PacketDef.REQ_JOINPARTY Packet = new PacketDef.REQ_JOINPARTY();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_JOINPARTY;
        Packet.MemberInfo.Idx = CharacterIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqJoinParty( PacketDataDef.PARTYMEMBER_INFO MemberInfo )
    {
        PacketDef.REQ_JOINPARTY Packet = new PacketDef.REQ_JOINPARTY();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_JOINPARTY;
        Packet.MemberInfo = MemberInfo;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send( Data, Data.Length );
    }

    /// <summary>
    /// Answers a join request. The result goes in Header.Rtn and is echoed with the member details,
    /// and no lock is set.
    /// </summary>
    public bool AnsJoinParty( PacketDataDef.PARTYMEMBER_INFO MemberInfo, short Rtn)
    {
        PacketDef.ANS_JOINPARTY Packet = new PacketDef.ANS_JOINPARTY();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.ANS_JOINPARTY;
        Packet.Header.Rtn = Rtn;
        Packet.MemberInfo = MemberInfo;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send( Data, Data.Length );
    }

    /// <summary>
    /// Sends the character index with no lock.
    /// </summary>
    public bool ReqQuitParty( ulong CharacterIdx )
    {
        PacketDef.REQ_QUITPARTY Packet = new PacketDef.REQ_QUITPARTY();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_QUITPARTY;
        Packet.CharacterIdx = CharacterIdx;

        byte[] Data = CPacket.PacketToBytes( Packet );
        return Send( Data, Data.Length );
    }

    /// <summary>
    /// Sets the VIEW lock for viewing another character.
    /// </summary>
    public bool ReqViewCharacterInfo(ulong CharacterIdx)
    {
        NetLock( ENET_LOCK.VIEW );

        PacketDef.REQ_VIEWCHARACTERINFO Packet = new PacketDef.REQ_VIEWCHARACTERINFO();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_VIEWCHARACTERINFO;
        Packet.CharacterIdx = CharacterIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send( Data, Data.Length );
    }

	/// <summary>
	/// Only szName of FriendInfo is filled; its other fields keep their defaults.
	/// </summary>
	public bool ReqInsertFriend(string FriendName)
	{
		PacketDef.REQ_INSERTFRIEND Packet = new PacketDef.REQ_INSERTFRIEND();
		Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_INSERTFRIEND;
		Packet.FriendInfo.szName = FriendName;

		byte[] Data = CPacket.PacketToBytes(Packet);
		return Send(Data, Data.Length);
	}

	/// <summary>
	/// Answer packet: Rtn carries the result in the header next to the friend info.
	/// </summary>
	public bool AnsInsertFriend(PacketDataDef.FRIEND_INFO FriendInfo, short Rtn)
	{
		PacketDef.ANS_INSERTFRIEND Packet = new PacketDef.ANS_INSERTFRIEND();
		Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.ANS_INSERTFRIEND;
		Packet.FriendInfo = FriendInfo;
		Packet.Header.Rtn = Rtn;

		byte[] Data = CPacket.PacketToBytes(Packet);
		return Send(Data, Data.Length);
	}

	public bool ReqDeleteFriend( string FriendName )
	{
	    PacketDef.REQ_DELETEFRIEND Packet = new PacketDef.REQ_DELETEFRIEND();
		Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_DELETEFRIEND;
		Packet.szFriendName = FriendName;

		byte[] Data = CPacket.PacketToBytes(Packet);
		return Send(Data, Data.Length);
	}

	/// <summary>
	/// Locks ITEM, so pending event rewards also hold back picks.
	/// </summary>
	public bool ReqCharacterEvent(ushort EventId)
	{
        NetLock(ENET_LOCK.ITEM);

	    PacketDef.REQ_CHARACTEREVENT Packet = new PacketDef.REQ_CHARACTEREVENT();
	    Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHARACTEREVENT;
	    Packet.EventId = EventId;

		byte[] Data = CPacket.PacketToBytes(Packet);
		return Send(Data, Data.Length);
	}

	/// <summary>
	/// Ranking requests set no lock.
	/// </summary>
	public bool ReqCharacterRankingList(ushort RankingType, ushort Page)
	{
	    PacketDef.REQ_CHARACTERRANKINGLIST Packet = new PacketDef.REQ_CHARACTERRANKINGLIST();
	    Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHARACTERRANKINGLIST;
        Packet.RankingType = RankingType;
        Packet.Page = Page;

		byte[] Data = CPacket.PacketToBytes(Packet);
		return Send(Data, Data.Length);
	}

    public bool ReqCharacterIndunRankingList(ushort IndunId, ushort RankingType, ushort Page)
    {
        PacketDef.REQ_CHARACTERINDUNRANKINGLIST Packet = new PacketDef.REQ_CHARACTERINDUNRANKINGLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CHARACTERINDUNRANKINGLIST;

        Packet.IndunId = IndunId;
        Packet.Page = Page;
        Packet.RankingType = RankingType;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the CASH lock. Store is the current Global.GameMgr.m_StoreType cast to ushort, as in
    /// the other store requests.
    /// </summary>
    public bool ReqCashItemList( ushort Id, ushort Category)
    {
        NetLock(ENET_LOCK.CASH);
        PacketDef.REQ_CASHITEMLIST Packet = new PacketDef.REQ_CASHITEMLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CASHITEMLIST;

        Packet.Id = Id;
        Packet.Store = (ushort)Global.GameMgr.m_StoreType;
        Packet.Category = Category;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqCashItemEventList(ushort Category)
    {
        NetLock(ENET_LOCK.CASH);
        PacketDef.REQ_CASHITEMEVENTLIST Packet = new PacketDef.REQ_CASHITEMEVENTLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CASHITEMEVENTLIST;

        Packet.Category = Category;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqBuyCashItem(ushort Id)
    {
        NetLock( ENET_LOCK.CASH );

        PacketDef.REQ_BUYCASHITEM Packet = new PacketDef.REQ_BUYCASHITEM();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_BUYCASHITEM;

        Packet.Id = Id;
        Packet.Store = (ushort)Global.GameMgr.m_StoreType;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqPaymentPayload( ushort ProductId )
    {
        NetLock( ENET_LOCK.CASH );

        PacketDef.REQ_PAYMENTPAYLOAD Packet = new PacketDef.REQ_PAYMENTPAYLOAD();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_PAYMENTPAYLOAD;

        Packet.ProductId = ProductId;
        Packet.Store = (ushort)Global.GameMgr.m_StoreType;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the CASH lock and copies the purchase strings unchanged, adding the store type.
    /// </summary>
    public bool ReqPaymentPurchaseProduct( string szProductCode, string szPurchaseToken, string szPurchaseCode, string szPayload)
    {
        NetLock(ENET_LOCK.CASH);

        PacketDef.REQ_PAYMENTPURCHASEPRODUCT Packet = new PacketDef.REQ_PAYMENTPURCHASEPRODUCT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_PAYMENTPURCHASEPRODUCT;
        Packet.Store = (ushort)Global.GameMgr.m_StoreType;
        Packet.szProductCode = szProductCode;
        Packet.szPurchaseToken = szPurchaseToken;
        Packet.szPurchaseCode = szPurchaseCode;
        Packet.szPayload = szPayload;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Sets the CASH lock and sends the payload together with the store type.
    /// </summary>
    public bool ReqCancelPaymentPurchase( string szPayload )
    {
        NetLock(ENET_LOCK.CASH);
        PacketDef.REQ_CANCELPAYMENTPURCHASE Packet = new PacketDef.REQ_CANCELPAYMENTPURCHASE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_CANCELPAYMENTPURCHASE;

        Packet.Store = (ushort)Global.GameMgr.m_StoreType;
        Packet.szPayload = szPayload;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqPaymentLogList( ulong PaymentIdx )
    {
        NetLock(ENET_LOCK.CASH);
        PacketDef.REQ_PAYMENTLOGLIST Packet = new PacketDef.REQ_PAYMENTLOGLIST();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_PAYMENTLOGLIST;

        Packet.PaymentIdx = PaymentIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    public bool ReqWithdrawPayment( ulong PaymentIdx )
    {
        NetLock(ENET_LOCK.CASH);
        PacketDef.REQ_WITHDRAWPAYMENT Packet = new PacketDef.REQ_WITHDRAWPAYMENT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_WITHDRAWPAYMENT;

        Packet.PaymentIdx = PaymentIdx;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }

    /// <summary>
    /// Coupon redemption also uses the CASH lock.
    /// </summary>
    public bool ReqRecvCoupon( string szSerial )
    {
        NetLock( ENET_LOCK.CASH );

        PacketDef.REQ_RECVCOUPON Packet = new PacketDef.REQ_RECVCOUPON();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_RECVCOUPON;
        Packet.szSerial = szSerial;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send( Data, Data.Length );
    }

	/// <summary>
	/// Sets no lock; the packet has no fields besides the header.
	/// </summary>
	public bool ReqRecvGift()
	{
        PacketDef.REQ_RECVGIFT Packet = new PacketDef.REQ_RECVGIFT();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.REQ_RECVGIFT;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
	}

    /// <summary>
    /// Sends only while Global.NetworkMgr.ServerType is the session type, and otherwise returns
    /// false without sending. OnConnect failure and OnClose reset ServerType to unknown, so after a
    /// drop nothing is sent until the type is set again. bPause is forwarded as a byte.
    /// </summary>
    public bool SynApplicationState(byte bPause)
    {
        if (Global.NetworkMgr.ServerType != PacketDataDef.ESERVER_TYPE.SERVER_TYPE_SESSION)
            return false;

        PacketDef.SYN_APPLICATIONSTATE Packet = new PacketDef.SYN_APPLICATIONSTATE();
        Packet.Header.Cmd = (short)GlobalLocal.PACKET_CMD.SYN_APPLICATIONSTATE;
        Packet.bPause = bPause;

        byte[] Data = CPacket.PacketToBytes(Packet);
        return Send(Data, Data.Length);
    }
}
#endregion
