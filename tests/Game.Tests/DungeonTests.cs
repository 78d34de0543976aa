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
            string s = Screen();
            Console.WriteLine(s);
            Assert.Contains("Enter/Name: 어둠의 동굴", s);
            Assert.True(Player.Command("click DungeonEnterWindow(Clone)/Enter/OneEnter", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 2000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null, 900));
            EngineHost.RunFrames(60);
            s = Screen();
            Console.WriteLine(s);
            Assert.True(Player.Command("touch 56 56", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("클리어 성공"), 900));
            EngineHost.RunFrames(60);
            s = Screen();
            Console.WriteLine(s);
            Assert.True(Player.Command("click DungeonWindow(Clone)/Result/Exit", TextWriter.Null));
            Assert.True(Player.Command("click DungeonWindow(Clone)/Exit/Button", TextWriter.Null));
            s = Screen();
            Console.WriteLine(s);
            Assert.True(Player.Command("click MsgBox(Clone)/Yes", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null, 900));
            EngineHost.RunFrames(30);
            s = Screen();
            Console.WriteLine(s);
        }
    }
}
