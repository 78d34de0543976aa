// Job 15's bidding: the master of a level-5 guild opens the siege's bid from the siege window, bids 500 of the hero's
// 1000 gold on the stand-in server (the guild window opened first loads the guild's info), and the bidding window shows
// the bid.
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SiegeBidTests
{
    static string Screen() { return Player.Screen().Replace("\r", ""); }

    static void Do(string Line)
    {
        Assert.True(Player.Command(Line, TextWriter.Null), Line);
    }

    [Fact]
    public void GuildMaster_BidsForTheSiege()
    {
        using (var F = new InField((state, hero) =>
        {
            var guild = new GameServer.Guild { Idx = 77, Name = "Bidders", Master = hero.Idx, Lev = 5 };
            guild.Members.Add(hero);
            guild.Positions[hero.Idx] = 1;
            state.Guilds.Add(guild);
            hero.Points[(ushort)EPOINT_TYPE.GOLD] = 1000;
        }))
        {
            Do("click RightTopWindow(Clone)/Home");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/CommunityButton");
            Do("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Community/GuildButton");
            Assert.True(EngineHost.RunUntil(() => Global.GuildMgr.GuildInfo.HasValue, 300));
            Do("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Do("click RightTopWindow(Clone)/Event");
            Do("click RightTopWindow(Clone)/EventIcons/EventIndunIcon(Clone)#3");
            Do("click SiegeWindow(Clone)/Back1/Bidding");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("BiddingWindow(Clone)]\n  PointInfo: 보유 골드: 1000"), 300), Screen());
            Do("type BiddingWindow(Clone)/Count/Input 500");
            Do("click BiddingWindow(Clone)/Bidding");
            Do("click MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("입찰한 골드: 500"), 300), Screen());
            Assert.Contains("BiddingWindow(Clone)]\n  Info: 입찰한 골드: 500\n  PointInfo: 보유 골드: 500", Screen());
            Assert.Contains("Text: 입찰 신청을 완료 하였습니다.", Screen());
            lock (F.Server.State.Lock)
                Assert.Equal(500, F.Hero.Point((ushort)EPOINT_TYPE.GOLD));
        }
    }
}
