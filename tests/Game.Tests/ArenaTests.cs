// Job 14, the arena: the arena event opens on entering the field; the arena window shows the hero's record and the
// ranking, finds opponents, and a chosen opponent takes the hero to the arena, where the stand-in server decides the
// bout at once; the result shows and leaving takes the hero back to the field with its new score.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ArenaTests
{
    static string Screen() { return Player.Screen().Replace("\r", ""); }

    [Fact]
    public void Arena_RankAndScore_Opponents_Bout_Result_AndBack()
    {
        using (InField Field = new InField())
        {
            Assert.True(Global.InDungeonMgr.Arena.IsActiveArena);
            // The hero menu's arena button (CHeroMenuWindow.OnShowArena) opens the window.
            Global.WindowMgr.GetDynamicWindow<CArenaWindow>(EWINDOW_ID.ArenaWindow);
            EngineHost.RunFrames(30);
            string s = Screen();
            Assert.Contains("ArenaRankCell(Clone)/Name: Walker\n  Main/Rank/Scroll/Grid/ArenaRankCell(Clone)/Rank: 3rd\n  Main/Rank/Scroll/Grid/ArenaRankCell(Clone)/Score: 1000점", s);
            Assert.Contains("Main/Time: 남은 시간 / 59분 ", s);
            Assert.Contains("Main/Hero/Score: 1000점\n  Main/Hero/RankRate: 상위 75%\n  Main/Hero/Rank: 3rd", s);

            // Three opponents; the first (level 1, as the hero) is challenged for no fee.
            Assert.True(Player.Command("click ArenaWindow(Clone)/Main/Start", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Matching/Card3/Name: [000000]Mage"), 300));
            Assert.Contains("Matching/Card1/Name: [000000]Duelist\n  Matching/Card1/Info: Lv.1", Screen());
            Assert.True(Player.Command("click ArenaWindow(Clone)/Matching/Card1", TextWriter.Null));
            Assert.Contains("Text: 이 상대에게 도전하시겠습니까?", Screen());
            Assert.True(Player.Command("click MsgBoxPoint(Clone)/OK", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 2100 && Global.WindowMgr.Win_Root.m_LoadingWindow == null, 900));

            // The bout is won at once: the result with the reward and the new score; leaving returns to field 1000.
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Result/Score/Icon2D(Clone)/Label_TR_BOTTOMINSIDE: 1020"), 300));
            Assert.Contains("ArenaResultWindow(Clone)]\n  Show/Win/Label: 승리", Screen());
            Assert.True(Player.Command("click ArenaResultWindow(Clone)/Exit", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null
                && !Global.InDungeonMgr.IsInDun, 900));
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(1020u, Field.Hero.ArenaScore);
                Assert.Equal(1u, Field.Hero.ArenaWin);
            }
        }
    }
}
