using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using UnityEngine;
using Xunit;

/// <summary>
/// A second player beside the program: a second connection to the stand-in server, framed by the server's own
/// classes on the client's side of the socket, that logs in, enters its character and keeps the packets the server sends it.
/// </summary>
internal sealed class OtherPlayer : IDisposable
{
    private readonly GameServer.Link m_Link;
    private readonly BlockingCollection<byte[]> m_Got = new BlockingCollection<byte[]>();

    public OtherPlayer(ushort Port, string UId, ulong CharacterIdx)
    {
        Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        sock.Connect(IPAddress.Loopback, Port);
        m_Link = new GameServer.Link(sock, null);
        m_Link.OnPacket = (l, data, size) => m_Got.Add(data.Take(size).ToArray());
        new Thread(m_Link.Run) { IsBackground = true }.Start();

        REQ_LOGIN login = new REQ_LOGIN();
        login.Header.Cmd = (short)EPAKCETCMD.REQ_LOGIN;
        login.SId = (ushort)EACCOUNT_TYPE.ACCOUNT_GUEST;
        login.szUId = UId;
        Send(login);
        Assert.True(Wait(EPAKCETCMD.ANS_LOGIN) != null);
        Send(new REQ_CHARACTERINFO { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_CHARACTERINFO }, CharacterIdx = CharacterIdx });
        Assert.True(Wait(EPAKCETCMD.ANS_CHARACTERINFO) != null);
    }

    public void Send<T>(T Packet) where T : struct
    {
        byte[] data = CPacket.PacketToBytes(Packet);
        m_Link.Send(data, data.Length);
    }

    public void Chat(ECHAT_TYPE Type, string Text)
    {
        CPacketWriter writer = new CPacketWriter();
        writer.Write(new REQ_CHATTINGMSG { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_CHATTINGMSG }, Type = (ushort)Type, MsgLen = (ushort)Text.Length });
        writer.WriteString(Text);
        m_Link.Send(writer);
    }

    /// <summary>The next packet of this command (those before it are passed over), or null after 10 s.</summary>
    public CPacketReader Wait(EPAKCETCMD Cmd)
    {
        byte[] data;
        while (m_Got.TryTake(out data, 10000))
            if ((EPAKCETCMD)CPacket.BytesToStruct<PACKET_HEADER>(data).Cmd == Cmd)
                return new CPacketReader(data, data.Length);
        return null;
    }

    public void Dispose()
    {
        m_Link.Close();
    }
}

/// <summary>
/// The social part as the program runs it in the field, beside a second player (OtherPlayer).
/// </summary>
[Collection("Engine")]
public class SocialTests
{
    private static string Screen()
    {
        return Player.Screen();
    }

    private static void Click(string Path)
    {
        StringWriter output = new StringWriter();
        Player.Command("click " + Path, output);
        Assert.Equal(string.Empty, output.ToString());
    }

    /// <summary>Clicks the big chat's line that holds Text (its cell's own click, as a touch on it).</summary>
    private static void ClickLine(string Text)
    {
        UILabel line = Player.FindPath("ChatWindow(Clone)/Big").GetComponentsInChildren<UILabel>(false).First(l => l.text.Contains(Text));
        UICamera.Notify(line.transform.parent.gameObject, "OnClick", null);
        EngineHost.RunFrames(30);
    }

    /// <summary>Shows the alarm panel as closing the hero menu does, lists the alarms of its Button, answers the one
    /// that tells Text with the box's Answer button (left: 수락, right: 닫기) and opens the big chat again.</summary>
    private static void AnswerAlarm(string Button, string Text, string Answer = "Left")
    {
        Click("RightTopWindow(Clone)/Home");
        Click("HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
        Click("NoticeListWindow(Clone)/Notice/Buttons/" + Button);
        Click("NoticeListWindow(Clone)/Notice/List/Scroll/View/Grid/NoticeListCell(Clone)");
        Assert.Contains("MsgBox3Btn(Clone)]\n  Text: " + Text + "\n  Left/Label: 수락\n  Center/Label: 정보 보기\n  Right/Label: 닫기", Screen().Replace("\r", ""));
        Click("MsgBox3Btn(Clone)/" + Answer);
        for (int i = 0; i < 3 && !Screen().Contains("(toggle True) Big/Tab/Tab0"); ++i)
            Click("ChatWindow(Clone)/Small/ChatBtn");          // the big chat again, as the hero menu left it
    }

    /// <summary>Clicks the Index-th button of the open pop-up menu (they all bear the button prefab's name).</summary>
    private static void ClickMenu(int Index)
    {
        Transform back = Player.FindPath("PopUpMenuWindow(Clone)/Back").transform;
        UICamera.Notify(back.GetChild(Index).gameObject, "OnClick", null);
        EngineHost.RunFrames(30);
    }

    /// <summary>
    /// The hero says a line to everyone and the other player gets it; the other player whispers and the hero's
    /// chat shows it; the big chat's 일반 tab keeps the world line, its 시스템 tab doesn't list it, and the other's chat
    /// line's whisper button turns the input to a whisper to it; the hero invites it to a party from its chat line,
    /// it accepts, the party list shows it and party chat reaches the hero; the hero leaves the party; the other
    /// player's invitation waits on the alarm panel, is refused there (the inviter is told) and, sent again, accepted,
    /// and the hero leaves again; the hero asks it to
    /// be a friend, it agrees, the messenger lists it and the hero removes it (the other's list is told); the other
    /// player's request waits on the alarm panel and is accepted there, its leaving and entering again show in the
    /// messenger, and it is removed again; the hero blocks it from its chat line, its world chat no longer shows,
    /// and the block list is saved as the game saves it on quitting and read back; a coupon's letter in the mailbox is
    /// listed, read and its items taken, and 모두 받기 takes the other letter.
    /// </summary>
    [Fact]
    public void ChatWhisperPartyAndBlock_WithASecondPlayer()
    {
        GameServer.Character mate = null;
        using (InField F = new InField((state, hero) =>
        {
            bool inserted;
            GameServer.Account account = state.GetAccount((ushort)EACCOUNT_TYPE.ACCOUNT_GUEST, "mate", out inserted);
            mate = state.AddCharacter(account, hero.GrpId);
            mate.Name = "Mate";
            mate.Race = 2;
            mate.Class = 2;
            state.AddPost(hero, "운영자", "선물", "물약 하나", new POST_ITEM { Type = (ushort)EPOSTITEM_TYPE.ITEM, ItemId = 7003, Amount = 1 });
            GameServer.Coupons.Use(state, hero, "WELCOME2026");       // its reward (500 gold, five potions) comes by mail
        }))
        using (OtherPlayer other = new OtherPlayer(F.Server.State.Groups[0].Channels[0].Port, "mate", mate.Idx))
        {
            // World chat: the hero's line shows in its own chat and reaches the other player.
            Click("ChatWindow(Clone)/Small/ChatBtn");
            Player.Command("type ChatWindow(Clone)/Small/Input/Text 안녕하세요", TextWriter.Null);
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Grid/SmallChatCell(Clone)/Text: [일반] [Walker] 안녕하세요"), 300), Screen());
            CPacketReader got = other.Wait(EPAKCETCMD.ANS_CHATTINGMSG);
            ANS_CHATTINGMSG said = got.Read<ANS_CHATTINGMSG>();
            Assert.Equal("Walker", said.CharacterInfo.szName);
            Assert.Equal("안녕하세요", got.ReadUnicode(said.MsgLen));

            // A whisper from the other player.
            other.Chat(ECHAT_TYPE.WHISPER, "Walker 반가워요");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("[받음] [Mate] 반가워요"), 300), Screen());

            // The big chat: the 일반 tab keeps the world line, the 시스템 tab lists none; a chat line's whisper button.
            Click("ChatWindow(Clone)/Small/ChatBtn");
            Click("ChatWindow(Clone)/Big/Tab/Tab1");
            Assert.Contains("ChatMsgCell(Clone)/Text: [일반] [Walker] 안녕하세요", Screen());
            Click("ChatWindow(Clone)/Big/Tab/Tab5");
            Assert.DoesNotContain("[일반]", Screen());
            Click("ChatWindow(Clone)/Big/Tab/Tab1");
            Assert.Contains("ChatMsgCell(Clone)/Text: [일반] [Walker] 안녕하세요", Screen());
            Click("ChatWindow(Clone)/Big/Tab/Tab0");
            ClickLine("[Mate]");
            Click("ChatMsgCell(Clone)/Buttons/Whisper");
            Assert.Contains("Big/Input/Whisper/Label: Mate", Screen());
            Assert.Contains("(toggle True) Big/Tab/Tab4", Screen());
            Click("ChatWindow(Clone)/Big/Tab/Tab0");

            // The party invitation from the other player's chat line, accepted.
            ClickLine("[Mate]");
            Click("ChatMsgCell(Clone)/Buttons/Party");
            Assert.Contains("Mate님을 파티에 초대하시겠습니까?", Screen());
            Click("MsgBox(Clone)/Yes");
            got = other.Wait(EPAKCETCMD.REQ_JOINPARTY);
            Assert.NotNull(got);
            REQ_JOINPARTY invite = got.Read<REQ_JOINPARTY>();
            Assert.Equal("Walker", invite.MemberInfo.szName);
            other.Send(new ANS_JOINPARTY { Header = new USERPACKET_HEADER { Cmd = (short)EPAKCETCMD.ANS_JOINPARTY, Rtn = 1 }, MemberInfo = invite.MemberInfo });
            Assert.True(EngineHost.RunUntil(() => Global.PartyMgr.IsParty, 300));
            Assert.True(Global.PartyMgr.IsPartyOwner);
            Click("LeftPartyWindow(Clone)/OnOff");
            Assert.Contains("Back/Grid/LeftPartyCell(Clone)/Name: Mate", Screen());
            other.Chat(ECHAT_TYPE.PARTY, "같이 가요");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("[파티] [Mate] 같이 가요"), 300), Screen());

            // Leaving the party.
            Click("LeftPartyWindow(Clone)/Back/Quit");
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => !Global.PartyMgr.IsParty, 300));
            Assert.NotNull(other.Wait(EPAKCETCMD.ANS_QUITPARTY));

            // The other player's invitation: the alarm panel (shown as the hero menu closes) lists it; refused (the box's
            // third button), the inviter is told (NOT_OWERPARTY: 673) and no party is made; asked again, it is accepted.
            other.Send(new REQ_JOINPARTY { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_JOINPARTY }, MemberInfo = new PARTYMEMBER_INFO { Idx = F.Hero.Idx, szName = "Walker" } });
            Assert.True(EngineHost.RunUntil(() => Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.Party, ENoticeAlarmSubType.PartyInviteMember), 300));
            AnswerAlarm("Party", "Mate님이 파티에 초대했습니다.", "Right");
            Assert.Equal((short)ENETWORK_FAIL.NOT_OWERPARTY, other.Wait(EPAKCETCMD.ANS_JOINPARTY).Read<ANS_JOINPARTY>().Header.Rtn);
            Assert.False(Global.PartyMgr.IsParty);
            other.Send(new REQ_JOINPARTY { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_JOINPARTY }, MemberInfo = new PARTYMEMBER_INFO { Idx = F.Hero.Idx, szName = "Walker" } });
            Assert.True(EngineHost.RunUntil(() => Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.Party, ENoticeAlarmSubType.PartyInviteMember), 300));
            AnswerAlarm("Party", "Mate님이 파티에 초대했습니다.");
            Assert.True(EngineHost.RunUntil(() => Global.PartyMgr.IsParty && !Global.PartyMgr.IsPartyOwner, 300));
            Click("LeftPartyWindow(Clone)/Back/Quit");
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => !Global.PartyMgr.IsParty, 300));

            // A friend: asked from the chat line, the other player agrees; the messenger (opened as the hero menu's
            // messenger button opens it) lists it; removed from its cell's menu (info, whisper, remove, ...).
            ClickLine("[Mate]");
            Click("ChatMsgCell(Clone)/Buttons/Friend");
            Click("MsgBox(Clone)/Yes");
            got = other.Wait(EPAKCETCMD.REQ_INSERTFRIEND);
            Assert.NotNull(got);
            REQ_INSERTFRIEND ask = got.Read<REQ_INSERTFRIEND>();
            Assert.Equal("Walker", ask.FriendInfo.szName);
            other.Send(new ANS_INSERTFRIEND { Header = new USERPACKET_HEADER { Cmd = (short)EPAKCETCMD.ANS_INSERTFRIEND, Rtn = 0 }, FriendInfo = ask.FriendInfo });
            Assert.True(EngineHost.RunUntil(() => Global.FriendMgr.IsFriend(mate.Idx), 300));
            Global.WindowMgr.GetDynamicWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("FriendList/Grid/FriendListCell(Clone)/Name: Mate"), 300), Screen());
            Assert.Contains("FriendList/Grid/FriendListCell(Clone)/State: 접속", Screen());
            Assert.Contains("FriendList/Count: 1/50", Screen());
            Click("FriendListCell(Clone)");
            ClickMenu(2);
            Assert.True(EngineHost.RunUntil(() => !Global.FriendMgr.IsFriend(mate.Idx), 300));
            Assert.DoesNotContain("FriendListCell(Clone)", Screen());
            Assert.Equal(F.Hero.Idx, other.Wait(EPAKCETCMD.ANS_DELETEFRIEND).Read<ANS_DELETEFRIEND>().FriendIdx);

            // The other player's request, accepted on the alarm panel; its leaving and entering again reach the list.
            other.Send(new REQ_INSERTFRIEND { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_INSERTFRIEND }, FriendInfo = new FRIEND_INFO { szName = "Walker" } });
            Assert.True(EngineHost.RunUntil(() => Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.Community, ENoticeAlarmSubType.FriendRecommends), 300));
            AnswerAlarm("Community", "Mate님이 친구 신청을 했습니다.");
            Assert.True(EngineHost.RunUntil(() => Global.FriendMgr.IsFriend(mate.Idx), 300));
            Global.WindowMgr.GetDynamicWindow<CMessengerWindow>(EWINDOW_ID.MessengerWindow);
            other.Send(new REQ_LOGOUT { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_LOGOUT } });
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("FriendListCell(Clone)/State: 미접속"), 300), Screen());
            other.Send(new REQ_CHARACTERINFO { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_CHARACTERINFO }, CharacterIdx = mate.Idx });
            other.Send(new REQ_ENTERMAP { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_ENTERMAP } });
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("FriendListCell(Clone)/State: 접속"), 300), Screen());
            Click("FriendListCell(Clone)");
            ClickMenu(2);
            Assert.True(EngineHost.RunUntil(() => !Global.FriendMgr.IsFriend(mate.Idx), 300));

            // Blocking: the other player's chat no longer shows; the messenger's block tab lists it; the list is
            // saved and read back.
            ClickLine("[Mate]");
            Click("ChatMsgCell(Clone)/Buttons/Block");
            Click("MsgBox(Clone)/Yes");
            Assert.True(Global.FriendMgr.IsBlockUser(mate.Idx));
            other.Chat(ECHAT_TYPE.WORLD, "들리나요");
            Player.Command("type ChatWindow(Clone)/Big/Input/Text 끝", TextWriter.Null);
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("[일반] [Walker] 끝"), 300), Screen());
            Assert.DoesNotContain("들리나요", Screen());
            Click("MessengerWindow(Clone)/Tab/Block");
            Assert.Contains("FriendList/Grid/FriendListCell(Clone)/Name: Mate", Screen());

            Global.GameMgr.LoadServerData(F.Hero.GrpId);    // as the server select window does (InField goes round it)
            Global.FriendMgr.EndWriteBlockList();          // as CGameManager.OnApplicationQuit saves it
            CFriendManager again = new CFriendManager();
            again.LoadBlockList(Global.HERO.ObjectIdentity.m_Idx);
            Assert.Equal("Mate", Assert.Single(again.BlockList).szName);
            Assert.Equal(mate.Idx, again.BlockList[0].CharacterIdx);

            // The mailbox (opened as the hero menu's post button opens it): the letter is listed and read, its
            // items taken (the post's items open the box), and then it is gone.
            Global.WindowMgr.GetDynamicWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Post/Contents: 쿠폰 WELCOME2026의 보상입니다."), 300), Screen());
            Assert.Contains("List/Grid/MailCell(Clone)/Subject: 쿠폰 보상", Screen());
            Click("MailBoxWIndow(Clone)/Post/Recv");
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("MsgItemBox(Clone)"), 300), Screen());
            Assert.Contains("MsgItemBox(Clone)]\n  Text: 아이템을 받았습니다.\n  Scroll/Grid/MsgItemBoxCell(Clone)/Name: 빨간 물약\n  Scroll/Grid/MsgItemBoxCell(Clone)/Count: x5", Screen().Replace("\r", ""));

            // 모두 받기: after its wait, each letter's one-button box (text 1200) takes it.
            Click("MsgItemBox(Clone)/Yes");
            Click("MailBoxWIndow(Clone)/List/RemoveAll");
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Screen().Replace("\r", "").Contains("Text: 대기 시간이 지났습니다.\n  OK/Label: 확인"), 60), Screen());
            Click("MsgBox(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => !Screen().Contains("MailCell(Clone)"), 300), Screen());
            Assert.Equal(500, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Assert.Equal(6u, Global.ItemMgr.GetItemCount_Inven(7003));
            lock (F.Server.State.Lock)
            {
                Assert.Empty(F.Server.State.PostsOf(F.Hero));
                Assert.Equal(500, F.Hero.Point(GameServer.Server.Gold));
            }
        }
    }
}
