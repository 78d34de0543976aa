// Job 14, the rankings: the rank window's tabs ask the stand-in server for the characters' level and gear score
// rankings (the group's characters) and the dungeons' records (none yet); the hero's own rank shows below.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class RankTests
{
    static string Screen() { return Player.Screen().Replace("\r", ""); }

    [Fact]
    public void Rankings_ByLevel_ByGearScore_AndADungeonsEmptyRecord()
    {
        using (InField Field = new InField((State, Hero) =>
        {
            bool Inserted;
            GameServer.Character Other = State.AddCharacter(State.GetAccount(0, "veteran", out Inserted), 1);
            Other.Name = "Veteran";
            Other.Lev = 12;
            Other.Race = 2;
            Other.Class = 3;
        }))
        {
            // The hero menu's rank button (CHeroMenuWindow.OnShowRank) opens the window on the level ranking.
            Global.WindowMgr.GetDynamicWindow<CRankWindow>(EWINDOW_ID.RankWindow);
            EngineHost.RunFrames(30);
            string s = Screen();
            Assert.Contains("Title: 레벨 순위", s);
            Assert.Contains("RankCell(Clone)/Rank: 1st\n  Scroll/Grid/RankCell(Clone)/Name: Veteran\n  Scroll/Grid/RankCell(Clone)/Level: Lv.12", s);
            Assert.Contains("RankCell(Clone)/Rank: 2nd\n  Scroll/Grid/RankCell(Clone)/Name: Walker\n  Scroll/Grid/RankCell(Clone)/Level: Lv.1", s);
            Assert.Contains("MyRank: 내 순위: 2", s);

            Assert.True(Player.Command("click RankWindow(Clone)/Tab/GearScore", TextWriter.Null));
            Assert.Contains("Title: 전투력 순위", Screen());
            Assert.Contains("Name: Veteran\n  Scroll/Grid/RankCell(Clone)/Level: Lv.12\n  Scroll/Grid/RankCell(Clone)/Fighting: 전투력 1200", Screen());

            Assert.True(Player.Command("click RankWindow(Clone)/Tab/Klein", TextWriter.Null));
            Assert.Contains("Title: 클라인의 시련", Screen());
            Assert.Contains("MyRank: 내 순위: -", Screen());
            Assert.DoesNotContain("RankCell(Clone)", Screen());
        }
    }
}
