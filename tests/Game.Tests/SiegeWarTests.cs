// The siege: the master of a level-5 guild bids for it, and once the bidding closes (the stand-in server's
// State.SiegeBidTime, short here) its bid, the highest, has won: the master learns in the field that the siege is on,
// enters the castle's field from the guild window's siege event, takes the castle at its gate
// (the field's end point) and sees the result and its score; back in the field, the siege is over and the guild holds the
// castle, whose tax its master reserves a rate for and distributes.
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SiegeWarTests
{
    /// <summary>
    /// Carriage returns are stripped so that the expected texts, which are written with "\n" alone,
    /// match the screen dump whatever line endings it uses.
    /// </summary>
    static string Screen() { return Player.Screen().Replace("\r", ""); }

    /// <summary>
    /// The command itself is the assertion message, so a failed click or typing names the step that
    /// failed; the command's own output is discarded into TextWriter.Null.
    /// </summary>
    static void Do(string Line)
    {
        Assert.True(Player.Command(Line, TextWriter.Null), Line);
    }

    /// <summary>
    /// Runs the engine until the screen contains the text or the limit of 600 runs out; on a
    /// timeout the whole screen becomes the failure message, which shows what was displayed
    /// instead.
    /// </summary>
    static void Until(string Text)
    {
        Assert.True(EngineHost.RunUntil(() => Screen().Contains(Text), 600), Screen());
    }

    [Fact]
    public void WinningGuild_EntersTheSiege_TakesTheCastle()
    {
        // The setup runs before the hero enters the field. It makes the hero the master (position
        // 1) and only member of a level-5 guild with Idx 77, gives it 1000 gold, enough for the
        // 500 bid below, and sets a short bidding time so that the first round closes within the
        // test.
        using (var F = new InField((state, hero) =>
        {
            var guild = new GameServer.Guild { Idx = 77, Name = "Bidders", Master = hero.Idx, Lev = 5 };
            guild.Members.Add(hero);
            guild.Positions[hero.Idx] = 1;
            state.Guilds.Add(guild);
            hero.Points[GameServer.Server.Gold] = 1000;
            state.SiegeBidTime = 20;
        }))
        {
            Do("click GuideWindow(Clone)/Guid/Skip");
            Do("click MsgBox(Clone)/Yes");
            Do("click RightTopWindow(Clone)/Home");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/CommunityButton");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Community/GuildButton");
            // The guild window loads the guild's info from the server. The test waits for
            // GuildInfo before closing the window, so that the siege window opened next finds the
            // guild.
            Assert.True(EngineHost.RunUntil(() => Global.GuildMgr.GuildInfo.HasValue, 300));
            Do("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Do("click RightTopWindow(Clone)/Event");
            Do("click RightTopWindow(Clone)/EventIcons/EventIndunIcon(Clone)#3");
            Do("click SiegeWindow(Clone)/Back1/Bidding");
            Do("type BiddingWindow(Clone)/Count/Input 500");
            Do("click BiddingWindow(Clone)/Bidding");
            Do("click MsgBox(Clone)/Yes");
            // The bidding window shows the 500 gold that was bid once the server has accepted the
            // bid.
            Until("입찰한 골드: 500");
            lock (F.Server.State.Lock)
                F.Server.State.SiegeBidTime = 600;      // the next bidding runs long
            // Siege info for the castle appears only once the bidding has closed. The limit of 900
            // covers the short bidding time of 20 with room to spare.
            Assert.True(EngineHost.RunUntil(() => Global.InDungeonMgr.SiegeWar.GetSiegeWarInfo(GameServer.Server.SiegeId) != null, 900));
            lock (F.Server.State.Lock)
                Assert.Equal(77UL, F.Server.State.SiegeWinner);
            Do("click BiddingWindow(Clone)/Close");
            Do("click SiegeWindow(Clone)/Close");
            Do("click RightTopWindow(Clone)/Home");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/CommunityButton");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Community/GuildButton");
            Assert.True(EngineHost.RunUntil(() => Global.GuildMgr.GuildInfo.HasValue, 300));
            Do("click GuildWindow(Clone)/Tab/Tab1");
            // The guild's event tab lists the siege with an enter button. The siege is offered
            // only because this guild won the bidding.
            Assert.Contains("GuildEventCell(Clone)/Title: 공성전\n  Grid/GuildEventCell(Clone)/Explain: 입찰에서 이긴 길드가 성을 두고 겨루는 공성전입니다.\n  Grid/GuildEventCell(Clone)/Ok/Label: 입장", Screen());
            Do("click GuildWindow(Clone)/Event/Grid/GuildEventCell(Clone)#4/Ok");
            Until("Text: 공성전이 시작되었습니다. 입장하시겠습니까?");
            Do("click MsgBox(Clone)/Yes");
            // All four conditions must hold before the field is touched: the castle field is
            // current, its loading window is gone, and the client counts itself in a dungeon that
            // is a siege.
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == GameServer.Server.SiegeId && Global.WindowMgr.Win_Root.m_LoadingWindow == null
                && Global.InDungeonMgr.IsInDun && Global.InDungeonMgr.SiegeWar.IsSiegeWar, 900));
            // The extra frames let the map name and the timer window draw before the screen is
            // read.
            EngineHost.RunFrames(30);
            Assert.Contains("TopMapName: 고성 공성전", Screen());
            // Only the prefix "09 : 5" is checked, so the few seconds that pass while the field
            // loads do not change the outcome.
            Assert.Contains("TimerWindow(Clone)]\n  Back1/Time: 09 : 5", Screen());

            // Touching this point walks the hero to the field's end point, the castle gate, which
            // takes the castle and ends the siege.
            Do("touch 56 56");
            Until("Result/Victory/Label: 승리");
            Assert.Contains("Result/Guild/Name1: [00ff00]Bidders", Screen());
            Assert.Contains("Result/Guild/Name2: [00ff00]Keepers", Screen());
            Assert.Contains("Result/Reward1/Count: X500", Screen());
            // The personal rank row fills in after the guild result, so the test waits for it. The
            // hero's zero kills and zero deaths show that the gate alone won.
            Until("Result/MyRank/Name: Walker");
            Assert.Contains("Result/MyRank/Fighting: 0킬 0데스", Screen());
            lock (F.Server.State.Lock)
                Assert.True(F.Server.State.SiegeOver);

            Do("click SkirmishWindow(Clone)/Result/Exit");
            // Leaving the result returns the hero to field 1000, and the test waits until the hero
            // is out of the dungeon and that field has finished loading.
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null
                && !Global.InDungeonMgr.IsInDun, 900));
            // Once the client has learned that the siege is over, the castle's siege info carries
            // a Token of 0.
            Assert.True(EngineHost.RunUntil(() => Global.InDungeonMgr.SiegeWar.GetSiegeWarInfo(GameServer.Server.SiegeId).Value.Token == 0, 300));

            // The guild holds the castle: the siege window names it and its members (with their gear scores), and the
            // master's Reward opens the tax: the rate reserved, half the store's tax (here 1000) distributed to the master (the
            // guild window, opened once, has the members by position).
            Assert.True(EngineHost.RunUntil(() => Global.InDungeonMgr.SiegeWar.GetOwnerGuildId(GameServer.Server.SiegeId) == 77, 300));
            // Ownership passes to guild 77. The first member's gear score (10 here) comes through
            // in the owner guild's info.
            Assert.Equal(10u, Global.InDungeonMgr.SiegeWar.GetOwnerGuildInfo(GameServer.Server.SiegeId).MemberInfo[0].GearScore);
            long gold;
            lock (F.Server.State.Lock)
            {
                // The tax is set and the gold balance is read under one lock, so the balance is
                // taken before any distribution and both later comparisons start from it.
                F.Server.State.SiegeTax = 1000;
                gold = F.Hero.Point(GameServer.Server.Gold);
            }
            Do("click RightTopWindow(Clone)/Home");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/CommunityButton");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Community/GuildButton");
            Do("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Do("click RightTopWindow(Clone)/EventIcons/EventIndunIcon(Clone)#3");
            Assert.Contains("Back1/GuildName: Bidders\n  Back1/Guild1/Name: Walker", Screen());
            Do("click SiegeWindow(Clone)/Back1/Reward");
            // The Reward panel shows the 1000 of tax set above, with a thousands separator.
            Until("Back2/TotalTax: 1,000");
            Assert.Contains("Back2/CurrentTax: 현재 세율 5%", Screen());
            // A rate of 2 lies within the limit of 3 that SiegeTaxResult allows, so the server
            // accepts the reservation.
            Do("type SiegeWindow(Clone)/Back2/Tax 2");
            Do("click SiegeWindow(Clone)/Back2/TaxButton");
            Until("세율을 예약했습니다.");
            lock (F.Server.State.Lock)
                Assert.Equal(2, F.Server.State.SiegeTaxReserved);
            // Position 0 gets 50% of the 1000 tax, so 500 gold. The guild's one member in that
            // position makes the per-member sum 500 / 1, and 100 − 50 leaves the 50% shown as
            // remaining.
            Do("type SiegeWindow(Clone)/Back2/Division0/Input 50");
            Assert.Contains("Back2/Division0/Gold: 500\n  Back2/Division0/Sum: 500 / 1 =", Screen());
            Assert.Contains("Back2/TotalRate: 남은 비율 50%", Screen());
            Do("click SiegeWindow(Clone)/Back2/Division");
            Do("click MsgBox(Clone)/No");       // cancelled: nothing is distributed
            // The frames give a distribution request time to reach the server if one had been
            // sent, so an unchanged balance shows that declining sent none.
            EngineHost.RunFrames(30);
            lock (F.Server.State.Lock)
                Assert.Equal(gold, F.Hero.Point(GameServer.Server.Gold));
            Do("click SiegeWindow(Clone)/Back2/Division");
            Do("click MsgBox(Clone)/Yes");
            // After the confirmed distribution the panel shows the tax left: 1000 − 500 = 500.
            Until("Back2/TotalTax: 500");
            lock (F.Server.State.Lock)
                Assert.Equal(gold + 500, F.Hero.Point(GameServer.Server.Gold));
            // When the siege is done and the tax distributed, the in-dungeon network lock is
            // released and nothing is left waiting on it.
            Assert.False(Global.NetworkMgr.IsNetLock(ENET_LOCK.INDUNGEON));
        }
    }
}

/// <summary>The stand-in server's rules for the siege (no engine).</summary>
public class SiegeWarRuleTests
{
    [Fact]
    public void SiegeTax_OnlyTheCastlesMaster_ReservesUpToThree()
    {
        // The SiegeTaxAsk value is a query and gives 0. Any rate up to 3 is accepted with 0, while
        // 4 gives a negative result. A false value in either flag also gives a negative result,
        // even for a valid rate.
        Assert.Equal(0, GameServer.Server.SiegeTaxResult(GameServer.Server.SiegeId, true, true, GameServer.Server.SiegeTaxAsk));
        Assert.Equal(0, GameServer.Server.SiegeTaxResult(GameServer.Server.SiegeId, true, true, 3));
        Assert.True(GameServer.Server.SiegeTaxResult(GameServer.Server.SiegeId, true, true, 4) < 0);
        Assert.True(GameServer.Server.SiegeTaxResult(GameServer.Server.SiegeId, false, true, 1) < 0);
        Assert.True(GameServer.Server.SiegeTaxResult(GameServer.Server.SiegeId, true, false, 1) < 0);
    }

    [Fact]
    public void SiegeShares_SplitAPositionsRateAmongItsMembers()
    {
        var guild = new GameServer.Guild { Idx = 77, Name = "Bidders" };
        for (ulong i = 1; i <= 3; ++i)
        {
            guild.Members.Add(new GameServer.Character { Idx = i });
            guild.Positions[i] = (ushort)(i == 1 ? 1 : 5);
        }
        // The tax of 1001 is split by rate. Position 1 has 50%, so 1001 × 50 / 100 = 500.5, which
        // is paid as 500 to its one member. Position 5 has 30%, so 300.3 is split between two
        // members and each gets 150. Position 4 has no members, so its 10% is paid to no one and
        // is not added to the others.
        var shares = GameServer.Server.SiegeShares(guild, 1001, new[] { new PacketDataDef.SIEGEWARDISTRIB_INFO { Position = 1, Rate = 50 },
            new PacketDataDef.SIEGEWARDISTRIB_INFO { Position = 4, Rate = 10 }, new PacketDataDef.SIEGEWARDISTRIB_INFO { Position = 5, Rate = 30 } });
        Assert.Equal(500, shares[1]);
        Assert.Equal(150, shares[2]);
        Assert.Equal(150, shares[3]);
        // Rates that add up to more than 100 (here 60 + 50 = 110) give null, so nothing is paid.
        Assert.Null(GameServer.Server.SiegeShares(guild, 1000, new[] { new PacketDataDef.SIEGEWARDISTRIB_INFO { Position = 1, Rate = 60 },
            new PacketDataDef.SIEGEWARDISTRIB_INFO { Position = 5, Rate = 50 } }));
    }

    [Fact]
    public void Siege_IsOpenOnlyToTheWinningGuild_UntilItIsOver()
    {
        var winner = new GameServer.Guild { Idx = 77, Name = "Bidders" };
        var other = new GameServer.Guild { Idx = 78, Name = "Others" };
        // The siege is open only when the guild is the winner. A null guild, a winner of 0 or a
        // true value in either flag closes it.
        Assert.True(GameServer.Server.SiegeOpen(winner, 77, false, false));
        Assert.False(GameServer.Server.SiegeOpen(other, 77, false, false));
        Assert.False(GameServer.Server.SiegeOpen(null, 77, false, false));
        Assert.False(GameServer.Server.SiegeOpen(winner, 0, false, false));
        Assert.False(GameServer.Server.SiegeOpen(winner, 77, true, false));
        Assert.False(GameServer.Server.SiegeOpen(winner, 77, false, true));
    }

    [Fact]
    public void SiegeResult_GivesTheCastleToTheWinner()
    {
        // The result has two rows: the winning guild with the win grade, and the guild with
        // SiegeGuildIdx below it.
        var r = GameServer.Server.SiegeResult(new GameServer.Guild { Idx = 77, Name = "Bidders" });
        Assert.Equal(2, r.Length);
        Assert.Equal(77UL, r[0].GuildIdx);
        Assert.Equal(GameServer.Server.SiegeWinGrade, r[0].Grade);
        Assert.Equal(GameServer.Server.SiegeGuildIdx, r[1].GuildIdx);
        Assert.True(r[1].Grade < 2);            // the client's win is grade 2 only
    }
}
