// The siege's bidding: the master of a level-5 guild opens the siege's bid from the siege window (the guild's info came
// with the field entry after the login; no guild window asked for it); a rival's bid of 600 comes in meanwhile, so the stand-in server refuses a bid of 500
// (its error text shows, the least price becomes 600); 700 of the hero's 1000 gold then is the bid the window shows.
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
            Do("click RightTopWindow(Clone)/Event");
            Do("click RightTopWindow(Clone)/EventIcons/EventIndunIcon(Clone)#3");
            Do("click SiegeWindow(Clone)/Close");           // closed, it opens again
            Do("click RightTopWindow(Clone)/EventIcons/EventIndunIcon(Clone)#3");
            Do("click SiegeWindow(Clone)/Back1/Bidding");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("BiddingWindow(Clone)]\n  PointInfo: 보유 골드: 1000"), 300), Screen());
            lock (F.Server.State.Lock)      // a rival guild bids 600 while the window is open
                F.Server.State.Guilds.Add(new GameServer.Guild { Idx = 78, Name = "Rivals", Lev = 5, SiegeBid = 600 });
            Do("type BiddingWindow(Clone)/Count/Input 500");
            Do("click BiddingWindow(Clone)/Bidding");
            Do("click MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("입찰 금액이 최고 입찰가보다 높아야 합니다."), 300), Screen());
            Assert.Contains("PointInfo: 보유 골드: 1000\n  Warning: 입찰은 한 번만 할 수 있습니다.\n  MinInfo: 최소 입찰 골드: 600", Screen());
            Do("type BiddingWindow(Clone)/Count/Input 700");
            Do("click BiddingWindow(Clone)/Bidding");
            Do("click MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("입찰한 골드: 700"), 300), Screen());
            Assert.Contains("BiddingWindow(Clone)]\n  Info: 입찰한 골드: 700\n  PointInfo: 보유 골드: 300", Screen());
            Assert.Contains("Text: 입찰 신청을 완료 하였습니다.", Screen());
            lock (F.Server.State.Lock)
                Assert.Equal(300, F.Hero.Point((ushort)EPOINT_TYPE.GOLD));
        }
    }
}
