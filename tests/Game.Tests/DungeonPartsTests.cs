// The dungeons' other parts: the territory's herb garden and a production, collected at the walk's end for its gold, and
// the upgrade to grade 2 for gold, and its store's jelly (a slain slime's, kept over a re-login) sold for gold; the siege event's window with the castle's
// guild; through the hero menu, the party entry of dungeon 2001 gathers a party on the stand-in server,
// whose ready window takes the hero in; the back key in the dungeon asks and escapes it; its party by invitation opens
// the invite window, whose friend tab lists a friend on the server (a second player), invited: the friend gets the
// invitation and the enter window counts its time down; its join fills the party and opens the hero's ready window,
// which counts the friend's ready (one of two, told to both), and whose cancel breaks the party up (a later join finds
// none); the cancel and the invite window's close end the matching. The challenge menu's skirmish
// shows the team scores and, at its end point, the won result with the team's members' kills and deaths; the battle zone
// its fighters and the hero's revivals (the golem beside its start kills the hero, the revival window stands it up with
// one revival fewer, twice) and the result; the mission dungeon draws a mission and pays it off with gold.
using System;
using System.IO;
using PacketDef;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DungeonPartsTests
{
    static string Screen() { return Player.Screen().Replace("\r", ""); }

    static void Do(string Line)
    {
        Assert.True(Player.Command(Line, TextWriter.Null), Line);
    }

    static void InDungeon(ushort Id)
    {
        Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == Id && Global.WindowMgr.Win_Root.m_LoadingWindow == null
            && Global.InDungeonMgr.IsInDun, 900));
        EngineHost.RunFrames(30);
    }

    static void BackInField()
    {
        Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null
            && !Global.InDungeonMgr.IsInDun, 900));
        EngineHost.RunFrames(30);
    }

    static void Challenge(string Button)
    {
        Do("click RightTopWindow(Clone)/Home");
        Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/ChallengeButton");
        Do("click DungeonEnterWindow(Clone)/Challenge/Back01/" + Button);
    }

    /// <summary>The bag's count ticket, used from its tool tip (사용).</summary>
    static void UseTicket()
    {
        Do("click RightTopWindow(Clone)/Home");
        Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/BagButton");
        Do("click InventoryWindow(Clone)/Tab/Tab0");
        for (int i = 1; !Screen().Contains("Info/Name: 던전 입장 초기화권"); ++i)
            Do("click InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#" + i + "/Back/ItemIcon2D(Clone)");
        Assert.Contains("Buttons/Btn3/Label: 사용", Screen());
        Do("click ItemToolTip(Clone)/Buttons/Btn3");
    }

    [Fact]
    public void Territory_Siege_ReadyWindow_Escape_InviteWindow_Skirmish_BattleZone_AndMission()
    {
        GameServer.Character mate = null;
        using (InField Field = new InField((state, hero) =>
        {
            bool inserted;
            mate = state.AddCharacter(state.GetAccount((ushort)PacketDataDef.EACCOUNT_TYPE.ACCOUNT_GUEST, "mate", out inserted), hero.GrpId);
            mate.Name = "Mate";
            state.FriendsOf(hero).Add(mate.Idx);
            state.FriendsOf(mate).Add(hero.Idx);
            hero.AddToBag(7367, 1);         // the dungeon count ticket (the NPC store's)
        }))
        using (OtherPlayer other = new OtherPlayer(Field.Server.State.Groups[0].Channels[0].Port, "mate", mate.Idx))
        {
            // A slime slain (the hero's strike, twice) for its jelly, then away from where it comes back.
            CMonster Slime = null;
            Assert.True(EngineHost.RunUntil(() => (Slime = Global.ObjectMgr.GetObject(EOBJECT_TYPE.EOT_MONSTER, 70001) as CMonster) != null
                && Slime.Unit != null && Vector3.Distance(Slime.Unit.UnitTransform.position, new Vector3(12f, 0f, 8f)) < 0.1f, 600));
            Do("touch 12 8");
            Do("click BottomWindow(Clone)/Skill/Q");
            Assert.True(EngineHost.RunUntil(() => Slime.ObjectStatus.m_HP == 28, 300));
            EngineHost.RunFrames(30);
            Do("click BottomWindow(Clone)/Skill/Q");
            Assert.True(EngineHost.RunUntil(() => Global.BootyMgr.GetBooty(601) != null, 600));
            Do("touch 8 8");
            // A re-login (the system menu's character select, then Start): the character info brings the jelly back.
            foreach (string Line in new[] { "click RightTopWindow(Clone)/SysMenu", "click SystemMenuWindow(Clone)/WindowBack/Container/Select", "click MsgBox(Clone)/Yes" })
                Do(Line);
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("SelectWindow(Clone)/Start") != null, 900));
            EngineHost.RunFrames(30);
            Do("click SelectWindow(Clone)/Start");
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("SelectWindow(Clone)/Start") == null, 300));
            BackInField();

            // The territory: the herb garden from the server's list, its information and a production started.
            Do("click RightTopWindow(Clone)/Home");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/TerritoryButton");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Map/Collection1/TimeObj/Name: 1단계 약초밭\n  Map/Collection1/TimeObj/Time: 생산 0 / 3"), 300));
            Do("click TerritoryWindow(Clone)/Map/Collection1");
            Assert.Contains("Info/Name: 1단계 약초밭", Screen());
            Do("click TerritoryWindow(Clone)/Info/Produce");
            Assert.Contains("Map/Collection1/TimeObj/Time: 00:00:5", Screen());
            lock (Field.Server.State.Lock)
                Assert.Equal(1, Field.Hero.TerritoryCount);
            // Its store: the jelly (bootydef Type 0) sold for its row's 10 gold; the count typed over the one held is held to it.
            Do("click TerritoryWindow(Clone)/InventoryButton");
            Assert.Contains("Inventory/Grid/TerritorySlotCell(Clone)/Name: 슬라임 젤리\n  Inventory/Grid/TerritorySlotCell(Clone)/Money: 10", Screen());
            Do("click TerritoryWindow(Clone)/Inventory/Grid/TerritorySlotCell(Clone)/Sell");
            Do("type NumberBox(Clone)/Count 5");
            Assert.Contains("NumberBox(Clone)]\n  Title: 판매\n  Name: 슬라임 젤리\n  Price: 판매 가격\n  Price/Total: 10\n", Screen());
            long Gold;
            lock (Field.Server.State.Lock)
                Gold = Field.Hero.Point((ushort)EPOINT_TYPE.GOLD);
            Do("click NumberBox(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Global.BootyMgr.GetBooty(601) == null, 300));
            Assert.DoesNotContain("TerritorySlotCell", Screen());
            lock (Field.Server.State.Lock)
                Assert.Equal(Gold + 10, Field.Hero.Point((ushort)EPOINT_TYPE.GOLD));
            Do("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");

            // The siege: its event (the third icon, after the boss and the arena), the castle's guild, a bid without a guild.
            Do("click RightTopWindow(Clone)/Event");
            Do("click RightTopWindow(Clone)/EventIcons/EventIndunIcon(Clone)#3");
            Assert.Contains("SiegeWindow(Clone)]\n  Title: 고성 공성전\n  Back1/GuildName: Keepers\n  Back1/Guild1/Name: Duelist", Screen());
            Do("click SiegeWindow(Clone)/Back1/Bidding");
            Assert.Contains("Text: 길드에 가입해야 입찰할 수 있습니다.", Screen());
            Do("click MsgBox(Clone)/OK");
            Do("click SiegeWindow(Clone)/Close");

            // The party entry: the ready window, then the dungeon; the back key escapes it.
            Do("click RightTopWindow(Clone)/Home");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/DungeonButton");
            Do("click DungeonEnterWindow(Clone)/Dungeon/NormalBack/Dungeon2");
            Assert.Contains("Enter/Name: 망각의 탑\n  Enter/OtherEnter/Label: 파티 입장", Screen());
            Do("click DungeonEnterWindow(Clone)/Enter/OtherEnter");
            Do("click DungeonEnterWindow(Clone)/OtherEnter/Random");
            Assert.Contains("DungeonReadyWindow(Clone)]\n  Title: 파티 던전 입장 준비\n  Name: 망각의 탑\n  Info: 준비 완료 0 / 2", Screen());
            Do("click DungeonReadyWindow(Clone)/Ready");
            InDungeon(2001);
            Assert.Contains("Minimap/Name: 망각의 탑", Screen());
            UseTicket();                    // the count ticket is not for a dungeon
            Assert.Contains("Text: 던전에서는 사용할 수 없습니다.", Screen());
            Do("click ItemToolTip(Clone)/Close");
            Do("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Do("key Escape");
            Assert.Contains("Text: 던전에서 탈출하시겠습니까?", Screen());
            Do("click MsgBox(Clone)/Yes");
            BackInField();
            Assert.Contains("Minimap/Name: 초원", Screen());

            // The party by invitation: the friend (on the server since the field was entered again) listed and invited.
            Do("click RightTopWindow(Clone)/Home");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/DungeonButton");
            Do("click DungeonEnterWindow(Clone)/Dungeon/NormalBack/Dungeon2");
            Do("click DungeonEnterWindow(Clone)/Enter/OtherEnter");
            Do("click DungeonEnterWindow(Clone)/OtherEnter/Invite");
            Assert.Contains("InviteWindow(Clone)]\n  Title: 파티 모집", Screen());
            Assert.Contains("Matching/Label: 함께할 모험가를 찾고 있습니다.", Screen());
            Do("click InviteWindow(Clone)/Tab/Friend");
            Assert.Contains("Community/Scroll/Grid/CommunityCell(Clone)/Name: Mate\n  Community/Scroll/Grid/CommunityCell(Clone)/Level: 1", Screen());
            Do("click InviteWindow(Clone)/Community/Scroll/Grid/CommunityCell(Clone)/Invite");
            Assert.Contains("Invite/Scroll/Grid/InviteCell(Clone)/Name: Mate", Screen());
            Do("click InviteWindow(Clone)/InviteButton");
            NetWork.Tcp.CPacketReader got = other.Wait(EPAKCETCMD.ANS_INVITEMATCHINGINDUN);
            Assert.NotNull(got);
            ANS_INVITEMATCHINGINDUN invite = got.Read<ANS_INVITEMATCHINGINDUN>();
            Assert.Equal(1, invite.Header.Rtn);
            Assert.Equal("Walker", invite.szCharacterName);
            Assert.Equal(2001, invite.FieldId);
            Assert.Equal(Field.Hero.AccountIdx, invite.UserIdx);
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Matching/Label: 모집 중 1명 ("), 300), Screen());
            Assert.DoesNotContain("InviteWindow(Clone)", Screen());
            // The friend accepts (its alarm's join): the party is full, the hero's ready window opens; the friend's ready
            // is one of two on both; the hero's cancel ends it on both, and a join then finds no party.
            other.Send(new REQ_JOINMATCHINGINDUN { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_JOINMATCHINGINDUN }, UserIdx = invite.UserIdx, FieldId = invite.FieldId });
            ANS_JOINMATCHINGINDUN join = other.Wait(EPAKCETCMD.ANS_JOINMATCHINGINDUN).Read<ANS_JOINMATCHINGINDUN>();
            Assert.Equal(0, join.Header.Rtn);
            Assert.Equal(0, join.UserNum);
            Assert.NotNull(other.Wait(EPAKCETCMD.REQ_READYMATCHINGINDUN));
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("DungeonReadyWindow(Clone)]\n  Title: 파티 던전 입장 준비\n  Name: 망각의 탑\n  Info: 준비 완료 0 / 2"), 300), Screen());
            other.Send(new REQ_READYMATCHINGINDUN { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_READYMATCHINGINDUN } });
            ANS_READYMATCHINGINDUN ready = other.Wait(EPAKCETCMD.ANS_READYMATCHINGINDUN).Read<ANS_READYMATCHINGINDUN>();
            Assert.Equal(0, ready.Header.Rtn);
            Assert.Equal(1, ready.ReadyUserNum);
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Info: 준비 완료 1 / 2"), 300), Screen());
            Do("click DungeonReadyWindow(Clone)/Cancel");
            Assert.Equal(0, other.Wait(EPAKCETCMD.ANS_CANCELMATCHINGINDUN).Read<ANS_CANCELMATCHINGINDUN>().Header.Rtn);
            Assert.True(EngineHost.RunUntil(() => !Global.InDungeonMgr.IsMatching, 300));
            Assert.DoesNotContain("Matching/Label", Screen());
            other.Send(new REQ_JOINMATCHINGINDUN { Header = new PACKET_HEADER { Cmd = (short)EPAKCETCMD.REQ_JOINMATCHINGINDUN }, UserIdx = invite.UserIdx, FieldId = invite.FieldId });
            Assert.Equal((short)EERROR_CODE.NOTFOUND_MATCHINGUSERINFO, other.Wait(EPAKCETCMD.ANS_JOINMATCHINGINDUN).Read<ANS_JOINMATCHINGINDUN>().Header.Rtn);
            Do("click RightTopWindow(Clone)/Home");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/DungeonButton");
            Do("click DungeonEnterWindow(Clone)/Dungeon/NormalBack/Dungeon2");

            // The invite window's close cancels the party it gathers.
            Do("click DungeonEnterWindow(Clone)/Enter/OtherEnter");
            Do("click DungeonEnterWindow(Clone)/OtherEnter/Invite");
            Assert.True(Global.InDungeonMgr.IsMatching);
            Do("click InviteWindow(Clone)/Close");
            Assert.True(EngineHost.RunUntil(() => !Global.InDungeonMgr.IsMatching, 300));
            Assert.DoesNotContain("InviteWindow(Clone)", Screen());
            Do("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");

            // The skirmish: the team scores, the end point won, the result with the members' scores (the hero's team: the
            // hero and its stand-in teammate, ranked by kills) and the way out.
            Challenge("Challenge3");
            Assert.Contains("Enter/Name: 쟁탈전\n  Enter/OneEnter/Label: 참가 신청", Screen());
            Do("click DungeonEnterWindow(Clone)/Enter/OneEnter");
            InDungeon(GameServer.Server.SkirmishId);
            Assert.Contains("Back/Team1: 0 [sub]/ 100\n  Back/Team2: 0 [sub]/ 100", Screen());
            Do("touch 56 56");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Result/Victory/Label: 승리"), 900));
            Assert.Contains("Back/Team1: 100 [sub]/ 100", Screen());
            Assert.Contains("Result/Reward1/Name: 골드\n  Result/Reward1/Count: X300", Screen());
            Assert.Contains("Result/Grid/SkirmishRankCell(Clone)/Rank: 1st\n  Result/Grid/SkirmishRankCell(Clone)/Level: Lv.1\n"
                + "  Result/Grid/SkirmishRankCell(Clone)/Name: Walker\n  Result/Grid/SkirmishRankCell(Clone)/Fighting: 2킬 0데스\n"
                + "  Result/Grid/SkirmishRankCell(Clone)/Rank: 2nd\n  Result/Grid/SkirmishRankCell(Clone)/Level: Lv.1\n"
                + "  Result/Grid/SkirmishRankCell(Clone)/Name: Duelist\n  Result/Grid/SkirmishRankCell(Clone)/Fighting: 0킬 0데스\n"
                + "  Result/MyRank/Rank: 1st\n  Result/MyRank/Level: Lv.1\n  Result/MyRank/Name: Walker\n  Result/MyRank/Fighting: 2킬 0데스", Screen());
            Do("click SkirmishWindow(Clone)/Result/Exit");
            BackInField();
            // The skirmish's and the battle zone's events, pushed on entering the field, are open; their matching state, asked
            // under the dungeons' net lock, is answered (the hero waits for none, so the client offers the event).
            Assert.Equal(1, Global.InDungeonMgr.GetEventDungeonInfo(GameServer.Server.SkirmishId).Value.State);
            Assert.Equal(1, Global.InDungeonMgr.GetEventDungeonInfo(GameServer.Server.BattleId).Value.State);
            Global.NetworkMgr.ReqPvpEventMatchingState(GameServer.Server.SkirmishId);
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Text: 쟁탈전이(가) 열려 있습니다. ("), 300));     // not waiting: the client offers it
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON));
            Do("click MsgBox(Clone)/No");

            // The battle zone: its fighters and the hero's revivals; beside the golem the hero dies, and the revival window
            // (a revival is left) stands it up when its time runs out, with one revival fewer, and so at a second death; the
            // end point won and the result.
            Challenge("Challenge4");
            Do("click DungeonEnterWindow(Clone)/Enter/OneEnter");
            InDungeon(2400);
            Assert.Contains("State/Count: 남은 인원 4명\n  State/Revive: 부활 2회", Screen());
            Do("touch 21.5 8");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("RevivalWindow(Clone)]\n  Back1/Sub: 9초 뒤 부활합니다.\n  Back1/Move/Label: 닫기"), 900));
            Assert.True(EngineHost.RunUntil(() => !Global.HERO.ObjectState.IsDie && Screen().Contains("State/Revive: 부활 1회"), 600));
            Assert.Equal(1u, Global.InDungeonMgr.Battle.ReviveCount);
            lock (Field.Server.State.Lock)
                Assert.Equal(GameServer.Server.BattleRevives - 1, Field.Hero.BattleRevives);
            Do("touch 21.5 8");     // a second death: the window opens again for the last revival
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("RevivalWindow(Clone)]\n  Back1/Sub: 9초 뒤 부활합니다."), 900));
            Assert.True(EngineHost.RunUntil(() => !Global.HERO.ObjectState.IsDie && Screen().Contains("State/Revive: 부활 0회"), 600));
            Do("touch 56 56");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Result/Info: 배틀 존에서 살아남았습니다."), 900));
            Assert.Contains("Result/MyRank: 내 기록 : 3킬 0데스", Screen());
            Do("click BattleWindow(Clone)/Result/Exit");
            BackInField();

            // The mission dungeon: a mission drawn and paid off with 100 gold.
            Challenge("Challenge2");
            Assert.Contains("Enter/Mission/Progress: 0 / 3", Screen());
            Do("click DungeonEnterWindow(Clone)/Enter/Mission/Random");
            Assert.Contains("Enter/Mission/Monster: 슬라임\n  Enter/Mission/Count: 3\n  Enter/Mission/Point: 100", Screen());
            lock (Field.Server.State.Lock)
                Gold = Field.Hero.Point((ushort)EPOINT_TYPE.GOLD);
            Do("click DungeonEnterWindow(Clone)/Enter/Mission/Clear");
            Assert.Contains("Text: 골드 100(으)로 임무를 완료하시겠습니까?", Screen());
            Do("click MsgBoxPoint(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Enter/Mission/Progress: 1 / 3"), 300));
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(1u, Field.Hero.MissionProgress);
                Assert.Equal(Gold - GameServer.Server.MissionPrice, Field.Hero.Point((ushort)EPOINT_TYPE.GOLD));
            }
            Do("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");

            // The challenge 시련의 제단 (2500) counts its entries, one a day: the count ticket asks for the limit first; entered
            // once, the next entry is refused (OVERFLOW_MATCHINGINDUNCOUNT); the ticket resets the count, and it is entered again.
            UseTicket();
            Assert.Contains("Text: 아직 입장 횟수가 남아 있습니다.", Screen());
            Do("click MsgBox(Clone)/OK");
            Do("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Challenge("Challenge1");
            Assert.Contains("0회[-] (일일 최대 1회)", Screen());
            Do("click DungeonEnterWindow(Clone)/Enter/OneEnter");
            InDungeon(2500);
            Do("key Escape");
            Do("click MsgBox(Clone)/Yes");
            BackInField();
            Challenge("Challenge1");
            Assert.Contains("1회[-] (일일 최대 1회)", Screen());
            Do("click DungeonEnterWindow(Clone)/Enter/OneEnter");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Template(Clone)/Text: 오늘 입장할 수 있는 횟수를 모두 사용했습니다."), 300));
            Assert.False(Global.InDungeonMgr.IsInDun);
            Do("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            UseTicket();
            Assert.True(EngineHost.RunUntil(() => Global.InDungeonMgr.GetEnterCount(2500) == 0 && Global.ItemMgr.GetItemCount_Inven(7367) == 0, 300));
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(0u, Field.Hero.Induns[2500].EnterCount);
                Assert.DoesNotContain(Field.Hero.Items, i => i.ItemId == 7367);
            }
            Do("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Challenge("Challenge1");
            Do("click DungeonEnterWindow(Clone)/Enter/OneEnter");
            InDungeon(2500);
            Do("key Escape");
            Do("click MsgBox(Clone)/Yes");
            BackInField();
            Do("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");      // the challenges' list, open again on the way back

            // The territory again: the production started at the walk's start is done (the server's list or its notice),
            // collected for its gold; then the upgrade to grade 2 for 500 gold.
            Do("click RightTopWindow(Clone)/Home");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/TerritoryButton");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Map/Collection1/NameObj/Name: " + IGlobal.DataMgr.GetInterFaceText(7116)), 2400));
            lock (Field.Server.State.Lock)
                Gold = Field.Hero.Point((ushort)EPOINT_TYPE.GOLD);
            Do("click TerritoryWindow(Clone)/Map/Collection1");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("WindowEffectConsign(Clone)]\n  Title: 수확했습니다"), 300));
            long Reward;
            lock (Field.Server.State.Lock)
            {
                Reward = Field.Hero.Point((ushort)EPOINT_TYPE.GOLD) - Gold;
                Assert.Equal(0, Field.Hero.TerritoryEndTick);
            }
            Assert.InRange(Reward, GameServer.Server.TerritoryRewardMin, GameServer.Server.TerritoryRewardMax);
            Assert.Contains("Count: x" + Reward, Screen());
            Do("click WindowEffectConsign(Clone)/OK");
            Assert.Contains("Map/Collection1/TimeObj/Name: 1단계 약초밭\n  Map/Collection1/TimeObj/Time: 생산 1 / 3\n  Map/Collection1/UpGrade/Label: 승급 가능", Screen());
            Assert.Contains(string.Format("Gold: {0:n0}", Gold + Reward), Screen());
            Do("click TerritoryWindow(Clone)/Map/Collection1");
            Assert.Contains("Info/Material1/Icon2D(Clone)/Label_TR_BOTTOMINSIDE: 500", Screen());
            Do("click TerritoryWindow(Clone)/Info/Upgrade");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Map/Collection1/TimeObj/Name: 2단계 약초밭\n  Map/Collection1/TimeObj/Time: 생산 1 / 5"), 300));
            Assert.Contains("약초밭 2단계로 승급했습니다.", Screen());
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(2, Field.Hero.TerritoryGrade);
                Assert.Equal(Gold + Reward - GameServer.Server.TerritoryUpgradeGold, Field.Hero.Point((ushort)EPOINT_TYPE.GOLD));
            }
        }
    }
}
