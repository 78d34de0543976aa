using System.IO;
using System.Linq;
using PacketDataDef;
using PacketDef;
using UnityEngine;
using Xunit;

/// <summary>The guild as the program runs it in the field, beside a second player (OtherPlayer).</summary>
[Collection("Engine")]
public class GuildTests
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

    /// <summary>
    /// The guild window (opened as the hero menu's guild button opens it) offers creating a guild; a one-letter name is
    /// refused by the window's own rule, a good one creates the guild for its gold and shows it with the hero as its only member;
    /// the other player finds it by name and asks to join; the hero sees the request in the management tab, refuses it
    /// (the asker is told), and accepts the second request; the member list shows both, the history tells of both, and the new member's guild chat reaches
    /// the hero; the rank tab lists it, and its search every guild whose name holds the word; the hero sets the guild's notice and recruit line (the member hears them, the guild's
    /// lock is released) and contributes from the events tab: the guild's experience grows, the reward's guild points are the
    /// hero's and the next guild info keeps the contribution; from the member menu the hero makes the member its deputy (the
    /// notice names the rank), whispers to it and puts it out (its own contribution leaves with it); the hero disbands the guild (calling off the guild war that was
    /// never asked is no error); the other player's new guild invites the hero, who accepts from the alarm panel and joins.
    /// </summary>
    [Fact]
    public void CreateFindAskAndAccept_WithASecondPlayer()
    {
        GameServer.Character mate = null;
        using (InField F = new InField((state, hero) =>
        {
            bool inserted;
            mate = state.AddCharacter(state.GetAccount((ushort)EACCOUNT_TYPE.ACCOUNT_GUEST, "mate", out inserted), hero.GrpId);
            mate.Name = "Mate";
            hero.Points[GameServer.Server.Gold] = 800;
            mate.Points[GameServer.Server.Gold] = 500;
        }))
        using (OtherPlayer other = new OtherPlayer(F.Server.State.Groups[0].Channels[0].Port, "mate", mate.Idx))
        {
            Global.WindowMgr.GetDynamicWindow<CGuildWindow>(EWINDOW_ID.GuildWindow);
            EngineHost.RunFrames(30);
            Assert.Contains("Tab/Tab0/Label: 길드 창설", Screen());
            Assert.True(Screen().Contains("  Title: 길드 이름과 소개를 입력하세요."), Screen());

            // The name rule: fewer than two letters is refused before anything is sent.
            Player.Command("type GuildWindow(Clone)/Create/Name 용", TextWriter.Null);
            Click("GuildWindow(Clone)/Create/Submit");
            Assert.DoesNotContain("  Name/Label: 용\n", Screen());
            lock (F.Server.State.Lock)
                Assert.Empty(F.Server.State.Guilds);

            Player.Command("type GuildWindow(Clone)/Create/Name 용사들", TextWriter.Null);
            Player.Command("type GuildWindow(Clone)/Create/Explain 함께 모험해요", TextWriter.Null);
            Click("GuildWindow(Clone)/Create/Submit");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("  List/View/Grid/GuildMemberCell(Clone)/Name: Walker"), 300), Screen());
            Assert.Contains("  Name: 용사들", Screen());
            Assert.Contains("GuildMemberCell(Clone)/Gearscore: 10\n", Screen());      // the hero menu's gear score
            Assert.Contains("Tab/Tab6/Label: 길드 관리", Screen());
            Assert.Equal(1, Global.GuildMgr.MyPosition);
            lock (F.Server.State.Lock)
                Assert.Equal(300, F.Hero.Point(GameServer.Server.Gold));           // the createguild row's 500 gold

            // The hero invites the other player (as a chat line's Buttons/Guild does), who refuses: the hero reads text 673.
            Assert.True(Global.NetworkMgr.ReqInviteGuild(mate.Idx));
            ulong guildIdx = other.Wait(EPAKCETCMD.REQ_INVITEGUILD).Read<REQ_INVITEGUILD>().GuildIdx;
            other.Send(new ANS_INVITEGUILD { Header = new USERPACKET_HEADER { Cmd = (short)EPAKCETCMD.ANS_INVITEGUILD }, CharacterIdx = F.Hero.Idx, GuildIdx = guildIdx, szName = string.Empty });
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Mate님이 초대를 거절했습니다."), 300), Screen());

            // The other player finds the guild by name and asks to join it.
            other.Send(new REQ_GUILDLIST { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_GUILDLIST }, SearchType = (byte)EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_KEYWORD, SearchKeyword = "용사" });
            NetWork.Tcp.CPacketReader got = other.Wait(EPAKCETCMD.ANS_GUILDLIST);
            Assert.Equal(1, got.Read<ANS_GUILDLIST>().GuildNum);
            GUILDLIST found = got.Read<GUILDLIST>();
            Assert.Equal("용사들", found.szGuildName);
            other.Send(new REQ_JOINGUILD { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_JOINGUILD }, GuildIdx = found.Idx });
            Assert.NotNull(other.Wait(EPAKCETCMD.ANS_JOINWAITGUILD));

            // The hero refuses the request in the management tab (the cell shows the asker's gear score): the asker hears it
            // as its own call-off (its lists show the guild again) and may ask again; the hero accepts that request.
            Click("GuildWindow(Clone)/Tab/Tab6");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("  Grid/GuildJounRequestCell(Clone)/Name: Mate"), 300), Screen());
            Assert.Contains("GuildJounRequestCell(Clone)/Gearscore: 10\n", Screen());
            Click("GuildJounRequestCell(Clone)/Cancel");
            Assert.Equal(found.Idx, other.Wait(EPAKCETCMD.ANS_CANCELJOINGUILD).Read<ANS_CANCELJOINGUILD>().GuildIdx);
            lock (F.Server.State.Lock)
                Assert.Empty(F.Server.State.Guilds[0].Waits);
            other.Send(new REQ_JOINGUILD { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_JOINGUILD }, GuildIdx = found.Idx });
            Assert.NotNull(other.Wait(EPAKCETCMD.ANS_JOINWAITGUILD));
            Click("GuildWindow(Clone)/Tab/Tab0");
            Click("GuildWindow(Clone)/Tab/Tab6");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("  Grid/GuildJounRequestCell(Clone)/Name: Mate"), 300), Screen());
            Click("GuildJounRequestCell(Clone)/Ok");
            Assert.NotNull(other.Wait(EPAKCETCMD.ANS_JOINGUILD));
            Assert.True(EngineHost.RunUntil(() => Global.GuildMgr.GetGuildMemberName(mate.Idx) == "Mate", 300));

            Click("GuildWindow(Clone)/Tab/Tab0");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("GuildMemberCell(Clone)/Name: Mate"), 300), Screen());
            // The master's menu on the new member: its position and deporting it.
            Click("List/View/Grid/GuildMemberCell(Clone)#2");
            Assert.Contains("Back/PopUpButton(Clone)/Label: 부길드장 임명", Screen());
            Assert.Contains("Back/PopUpButton(Clone)/Label: 길드 추방", Screen());
            Assert.DoesNotContain("Err-INTERFACE", Screen());
            Player.Command("key Escape", TextWriter.Null);
            Click("GuildWindow(Clone)/Tab/Tab4");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Grid/GuildHistoryCell(Clone)/Text: Mate님이 길드에 가입했습니다."), 300), Screen());
            Assert.Contains("Grid/GuildHistoryCell(Clone)/Text: Walker님이 길드를 창설했습니다.", Screen());

            other.Chat(ECHAT_TYPE.GUILD, "잘 부탁해요");
            Assert.True(EngineHost.RunUntil(() => Global.ChatMgr.GetGuildChatList().Any(c => c.ChatMsg == "잘 부탁해요" && c.SendInfo.szName == "Mate"), 300));

            // The rank tab lists the guilds by experience.
            Click("GuildWindow(Clone)/Tab/Tab5");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Find/Grid/GuildInfoCell(Clone)/Name: 용사들"), 300), Screen());
            Assert.Contains("Find/Grid/GuildInfoCell(Clone)/Rank: 1st", Screen());
            // Its name search lists every guild whose name holds the word.
            lock (F.Server.State.Lock)
                F.Server.State.Guilds.Add(new GameServer.Guild { Idx = 98, Name = "용사단" });
            Player.Command("type GuildWindow(Clone)/Rank/Find/Name 용사", TextWriter.Null);
            Click("GuildWindow(Clone)/Rank/Find/Search");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Find/Grid/GuildInfoCell(Clone)/Name: 용사단"), 300), Screen());
            Assert.Contains("Find/Grid/GuildInfoCell(Clone)/Name: 용사들", Screen());

            // The notice (member tab) and the recruit line (management tab): the member hears each, and the guild's lock
            // is released.
            Click("GuildWindow(Clone)/Tab/Tab0");
            Player.Command("type GuildWindow(Clone)/MyInfo/NoticeInput 함께해요", TextWriter.Null);
            Assert.Equal("함께해요", other.Wait(EPAKCETCMD.SYN_SETGUILDNOTICE).Read<SYN_SETGUILDNOTICE>().szNotice);
            Assert.True(EngineHost.RunUntil(() => !Global.NetworkMgr.IsNetLock(ENET_LOCK.GUILD), 300));
            Click("GuildWindow(Clone)/Tab/Tab6");
            Player.Command("type GuildWindow(Clone)/Manage/RecruitInput 모두 환영", TextWriter.Null);
            Assert.Equal("모두 환영", other.Wait(EPAKCETCMD.SYN_SETGUILDRECRUITMSG).Read<SYN_SET_GUILDRECRUITMSG>().szRecruit);
            Assert.True(EngineHost.RunUntil(() => !Global.NetworkMgr.IsNetLock(ENET_LOCK.GUILD) && !Global.WindowMgr.WaitingWindow.IsActive(), 300));

            // Contribution from the events tab: the free one, with its reward; the guild's experience grows.
            Click("GuildWindow(Clone)/Tab/Tab1");
            Assert.True(Screen().Contains("Grid/GuildEventCell(Clone)/Title: 길드 기여"), Screen());
            Click("GuildEventCell(Clone)/Ok");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("GuildContribCell(Clone)/Name: 기본 기여"), 300), Screen());
            Assert.Contains("GuildContribCell(Clone)/Grid/GuildContribRewardCell(Clone)/Amount: 10", Screen());
            Click("GuildContribCell(Clone)/Contrib");
            Assert.True(EngineHost.RunUntil(() => (Global.GuildMgr.ContribInfo.ContribState & 1) != 0, 300));
            // The reward box shows the reward rows' guild contribution.
            Assert.Contains("MsgItemBox(Clone)]\n  Text: 길드 기여 보상\n  Scroll/Grid/MsgItemBoxCell(Clone)/Name: 길드 기여도\n"
                + "  Scroll/Grid/MsgItemBoxCell(Clone)/Count: x10", Screen().Replace("\r", ""));
            lock (F.Server.State.Lock)
            {
                Assert.Equal(10u, F.Server.State.Guilds[0].Exp);
                Assert.Equal(10, F.Server.State.Guilds[0].Contribs[F.Hero.Idx]);
            }
            // The reward row's point 20 (GUILD) x10 is the hero's; the next guild info (here the member's) keeps the
            // guild's contribution and the members' gear scores.
            Assert.True(EngineHost.RunUntil(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.GUILD) == 10, 300));
            other.Send(new REQ_GUILDINFO { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_GUILDINFO } });
            got = other.Wait(EPAKCETCMD.ANS_GUILDINFO);
            Assert.Equal(10, got.Read<ANS_GUILDINFO>().GuildInfo.ContribPoint);
            Assert.Equal(10u, got.Read<GUILDMEMBER_INFO>().GearScore);
            // The member contributes too (its free type); put out below, its contribution leaves the guild with it.
            other.Send(new REQ_GUILDCONTRIB { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_GUILDCONTRIB }, ContribType = 1 });
            Assert.Equal(0, other.Wait(EPAKCETCMD.ANS_GUILDCONTRIB).Read<ANS_GUILDCONTRIB>().Header.Rtn);

            // The member menu: the member made deputy (부길드장 임명), then put out (길드 추방); the guild disbanded.
            Click("GuildWindow(Clone)/Tab/Tab0");
            Click("GuildWindow(Clone)/MyInfo/List/View/Grid/GuildMemberCell(Clone)#2");
            Click("PopUpMenuWindow(Clone)/Back/PopUpButton(Clone)#3");
            Click("MsgBox(Clone)/Yes");
            Assert.Equal(2, other.Wait(EPAKCETCMD.SYN_CHANGEGUILDPOSITION).Read<SYN_CHANGEGUILDPOSITION>().Position);
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("GuildMemberCell(Clone)/Grade: 부길드장"), 300), Screen());
            Assert.Contains("Mate님의 직위가 부길드장(으)로 바뀌었습니다.", Screen());
            // Its 귓속말 opens the big chat's whisper tab, the input a whisper to the member.
            Click("GuildWindow(Clone)/MyInfo/List/View/Grid/GuildMemberCell(Clone)#2");
            Click("PopUpMenuWindow(Clone)/Back/PopUpButton(Clone)#2");
            Assert.Contains("(toggle True) Big/Tab/Tab4", Screen());
            Assert.Contains("Big/Input/Whisper/Label: Mate", Screen());
            Click("ChatWindow(Clone)/Big/Close");
            Click("GuildWindow(Clone)/MyInfo/List/View/Grid/GuildMemberCell(Clone)#2");
            Click("PopUpMenuWindow(Clone)/Back/PopUpButton(Clone)#5");
            Click("MsgBox(Clone)/Yes");
            Assert.Equal(1, other.Wait(EPAKCETCMD.ANS_QUITGUILD).Read<ANS_QUITGUILD>().bReject);
            lock (F.Server.State.Lock)
                Assert.Equal(new[] { F.Hero.Idx }, F.Server.State.Guilds[0].Contribs.Keys);
            Assert.True(EngineHost.RunUntil(() => !Screen().Contains("GuildMemberCell(Clone)/Name: Mate"), 300), Screen());
            Click("GuildWindow(Clone)/Leave");
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("길드가 해산되었습니다."), 300), Screen());
            Assert.DoesNotContain("매칭 상태가 올바르지 않습니다.", Screen());

            // The other player's new guild invites the hero, who accepts from the alarm panel; the inviter's client
            // confirms the acceptance (REQ_ACCEPTJOINGUILD), and the hero joins.
            other.Send(new REQ_CREATEGUILD { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_CREATEGUILD }, szGuildName = "늑대들", szRecruitMsg = string.Empty });
            Assert.NotNull(other.Wait(EPAKCETCMD.ANS_CREATEGUILD));
            other.Send(new REQ_INVITEGUILD { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_INVITEGUILD }, CharacterIdx = F.Hero.Idx });
            Assert.True(EngineHost.RunUntil(() => Global.NoticeMgr.IsNoticeAlarm(ENoticeAlarmType.GUILD, ENoticeAlarmSubType.INVITE), 300));
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Click("NoticeListWindow(Clone)/Notice/Buttons/Guild");
            Click("NoticeListWindow(Clone)/Notice/List/Scroll/View/Grid/NoticeListCell(Clone)");
            Click("MsgBox(Clone)/Yes");
            ANS_INVITEGUILD answer = other.Wait(EPAKCETCMD.ANS_INVITEGUILD).Read<ANS_INVITEGUILD>();
            Assert.Equal(F.Hero.Idx, answer.CharacterIdx);
            Assert.Equal(1, answer.bAccept);
            other.Send(new REQ_ACCEPTJOINGUILD { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_ACCEPTJOINGUILD }, CharacterIdx = answer.CharacterIdx, bAccept = 1 });
            Assert.True(EngineHost.RunUntil(() => Global.GuildMgr.GuildId != 0, 300));
            lock (F.Server.State.Lock)
                Assert.Equal("늑대들", F.Server.State.GuildOf(F.Hero).Name);
        }
    }
}
