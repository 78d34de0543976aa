// Job 14, dungeons: the dungeon enter window lists the dungeon of the data rows; entering it matches at once on the
// stand-in server, the client moves to the dungeon's server (logout, login, the dungeon's scene), the dungeon's
// states show its name and the timer, reaching its end clears it and the result shows; leaving takes the hero back
// to the field it came from.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DungeonTests
{
    static string Screen() { return Player.Screen().Replace("\r", ""); }

    [Fact]
    public void DungeonEnter_Clear_Result_AndEscapeBackToTheField()
    {
        using (InField Field = new InField())
        {
            // The hero menu's dungeon button (CHeroMenuWindow.OnDungeon) opens the window in dungeon mode.
            CDungeonEnterWindow Win = Global.WindowMgr.GetDynamicWindow<CDungeonEnterWindow>(EWINDOW_ID.DungeonEnterWindow);
            Win.SetDungeonMode();
            EngineHost.RunFrames(10);
            Assert.True(Player.Command("click DungeonEnterWindow(Clone)/Dungeon/NormalBack/Dungeon1", TextWriter.Null));
            Assert.Contains("Enter/Base/Level: 권장 레벨 1\n  Enter/Base/Info: 권장 인원 1", Screen());
            Assert.Contains("Enter/Name: 어둠의 동굴\n  Enter/OneEnter/Label: 입장", Screen());

            // Entering: matched at once, the client logs in on the dungeon's server and loads its scene; the states
            // show the timer and the way out.
            Assert.True(Player.Command("click DungeonEnterWindow(Clone)/Enter/OneEnter", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 2000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null
                && Global.InDungeonMgr.IsInDun, 900));
            EngineHost.RunFrames(30);
            Assert.Contains("Minimap/Name: 어둠의 동굴", Screen());
            Assert.Contains("TimerWindow(Clone)]\n  Back1/Time: 09 : 5", Screen());
            Assert.Contains("Back1/Text: 남은 시간", Screen());
            Assert.Contains("DungeonWindow(Clone)]\n  Exit/Button/Label: 던전 나가기", Screen());

            // Its end at 56, 56 clears it: the result with its time and grade.
            Assert.True(Player.Command("touch 56 56", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Result/Title: 클리어 성공"), 900));
            Assert.Contains("Result/ClearTime: 클리어 시간 0분", Screen());
            Assert.Equal(1u, Global.InDungeonMgr.GetClearCount(2000));

            // Leaving: the result's exit, the way out and its question take the hero back to field 1000 where it was.
            Assert.True(Player.Command("click DungeonWindow(Clone)/Result/Exit", TextWriter.Null));
            Assert.True(Player.Command("click DungeonWindow(Clone)/Exit/Button", TextWriter.Null));
            Assert.Contains("Text: 던전에서 나가시겠습니까?", Screen());
            Assert.True(Player.Command("click MsgBox(Clone)/Yes", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null
                && !Global.InDungeonMgr.IsInDun, 900));
            EngineHost.RunFrames(30);
            Assert.Contains("Minimap/Name: 초원\n  Minimap/Pos: 008, 008", Screen());
            Assert.DoesNotContain("DungeonWindow", Screen());
        }
    }
}
