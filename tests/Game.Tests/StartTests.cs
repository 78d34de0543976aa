// Start and load: through the Player's own setup, CPatch and CAssetBundleManager load the patch list and the
// data bundles from StreamingAssets, and once the login notice is closed and CDataManager has loaded, the login
// window shows its texts and its start button.
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoginWindowShowsItsTextsOnceTheDataIsLoaded()
    {
        CharacterSelectScene.Empty();
        Player.Start(Player.FindAssets(), Path.Combine(Path.GetTempPath(), "StartTests-" + Path.GetRandomFileName()));
        Global.GameMgr.m_DebugWindow = true;            // the scene's debug window on (Start reads it on the first frame)

        Assert.True(EngineHost.RunUntil(() => Player.FindPath("WebNoticeWindow(Clone)/Back") != null, 1000));
        Assert.True(Player.Command("click WebNoticeWindow(Clone)/Back", TextWriter.Null));
        Assert.True(EngineHost.RunUntil(() => IGlobal.DataMgr.m_bIsLoad, 300));

        string screen = Player.Screen();
        Assert.Contains("[Game UI Root/Camera/MainUI/LoginWindow]", screen);
        Assert.Contains("Version: Ver_G_1.00_KAT_1", screen);
        Assert.Contains("Login/GameStart/Label: 게임 시작", screen);
        Assert.Contains("(button) Login/GameStart", screen);

        // The debug window (opened so when the scene's CGameManager.m_DebugWindow is on): the engine's last log line
        // shows in its label; its buttons.
        Debug.Log("로그 한 줄");
        EngineHost.RunFrames(2);
        Assert.Matches(@"DebugWindow\(Clone\)]\n  Log: .+ / 로그 한 줄 / \n", Player.Screen().Replace("\r", ""));
        // A scene change's sweep (HideWindowAll) turns it back on, its log still running.
        Global.WindowMgr.HideWindowAll(null);
        Debug.Log("둘째 줄");
        EngineHost.RunFrames(2);
        Assert.Contains("로그 한 줄 / 둘째 줄 / ", Player.Screen());
        Assert.True(Player.Command("click DebugWindow(Clone)/OnOff", TextWriter.Null));
        Assert.DoesNotContain("로그 한 줄", Player.Screen());
    }
}
