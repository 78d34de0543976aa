// Saved options: the game manager's SGameOption is saved as CGameOptionWindow saves it when it closes, and
// the next start (PlayerPrefs read again from the persistent folder) loads the same options as CGameManager.Awake
// loads them.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GameOptionTests
{
    private static SGameOption LoadedOnNextStart(string Persistent)
    {
        EngineHost.Configure(Player.FindAssets(), Persistent);
        SGameOption Option = new SGameOption();
        Option.CameraDefault();
        Option.LoadData();
        return Option;
    }

    [Fact]
    public void OptionsSavedByTheGameLoadAgainOnTheNextStart()
    {
        string Persistent = Path.Combine(Path.GetTempPath(), "GameOptionTests-" + Path.GetRandomFileName());
        CharacterSelectScene.Empty();
        Player.Start(Player.FindAssets(), Persistent);
        try
        {
            SaveAsTheOptionsWindowDoes();
        }
        finally
        {
            // The program's objects go, so that a later start begins on an empty scene.
            foreach (GameObject Root in new List<GameObject>(EngineHost.Roots))
                Object.DestroyImmediate(Root);
        }

        SGameOption Loaded = LoadedOnNextStart(Persistent);

        Assert.False(Loaded.BGM);
        Assert.Equal(0.25f, Loaded.BGMVolume);
        Assert.False(Loaded.SE);
        Assert.Equal(0.5f, Loaded.SEVolume);
        Assert.False(Loaded.SEOtherUser);
        Assert.True(Loaded.UserSetting);
        Assert.False(Loaded.Effect);
        Assert.False(Loaded.EffectOtherUser);
        Assert.False(Loaded.EffectMonster);
        Assert.False(Loaded.EffectDamage);
        Assert.False(Loaded.PP_Bloom);
        Assert.False(Loaded.PP_Color);
        Assert.False(Loaded.PP_Vignette);
        Assert.Equal(2, Loaded.TerrainViewLevel);
        Assert.Equal(4, Loaded.FrameRateIdx);
        Assert.Equal(0.3f, Loaded.ScreenUserCNTPercent);
        Assert.Equal(15, Loaded.ScreenUserCNT);
        Assert.False(Loaded.ViewTimeNetwork);
        Assert.False(Loaded.autoQuality);
        Assert.Equal(EINPUT_SYSTEM.Touch, Loaded.InputSystem);
        Assert.False(Loaded.EnableTargetButton);
        Assert.False(Loaded.EnableMapTouchMove);
        Assert.False(Loaded.UseGCM);
        Assert.Equal(1, Loaded.NightPush);
        Assert.Equal(2, Loaded.Language);
    }

    /// <summary>
    /// Sets the game manager's options as the options window's handlers do, then saves them in the order of its
    /// OnDestroy: the writes without a flush first, then SaveData, which writes the file.
    /// </summary>
    private static void SaveAsTheOptionsWindowDoes()
    {
        Global.GameMgr.m_Option.BGM = false;
        Global.GameMgr.m_Option.BGMVolume = 0.25f;
        Global.GameMgr.m_Option.SE = false;
        Global.GameMgr.m_Option.SEVolume = 0.5f;
        Global.GameMgr.m_Option.SEOtherUser = false;
        Global.GameMgr.m_Option.UserSetting = true;
        Global.GameMgr.m_Option.Effect = false;
        Global.GameMgr.m_Option.EffectOtherUser = false;
        Global.GameMgr.m_Option.EffectMonster = false;
        Global.GameMgr.m_Option.EffectDamage = false;
        Global.GameMgr.m_Option.PP_Bloom = false;
        Global.GameMgr.m_Option.PP_Color = false;
        Global.GameMgr.m_Option.PP_Vignette = false;
        Global.GameMgr.m_Option.TerrainViewLevel = 2;
        Global.GameMgr.m_Option.FrameRateIdx = 4;
        Global.GameMgr.m_Option.ScreenUserCNTPercent = 0.3f;
        Global.GameMgr.m_Option.ViewTimeNetwork = false;
        Global.GameMgr.m_Option.autoQuality = false;
        Global.GameMgr.m_Option.InputSystem = EINPUT_SYSTEM.Touch;
        Global.GameMgr.m_Option.EnableTargetButton = false;
        Global.GameMgr.m_Option.EnableMapTouchMove = false;
        Global.GameMgr.m_Option.NightPush = 1;
        Global.GameMgr.m_Option.Language = 2;

        Global.GameMgr.m_Option.SaveViewTimeNetwork();
        Global.GameMgr.m_Option.SaveAutoQuality();
        Global.GameMgr.m_Option.SaveDataInput();
        Global.GameMgr.m_Option.SaveData();
        Global.GameMgr.m_Option.SaveDataUseGCM(false, true);
        Global.GameMgr.m_Option.SaveLanguage();
    }

    /// <summary>
    /// With nothing saved the options load as their defaults (sound, effects and notices on, the far camera);
    /// the camera view cycles through its four presets and is loaded again where it was left.
    /// </summary>
    [Fact]
    public void NothingSavedLoadsTheDefaults_AndTheCameraViewCyclesThroughFour()
    {
        string Persistent = Path.Combine(Path.GetTempPath(), "GameOptionTests-" + Path.GetRandomFileName());
        SGameOption Option = LoadedOnNextStart(Persistent);

        Assert.True(Option.BGM);
        Assert.Equal(0.8f, Option.BGMVolume);
        Assert.True(Option.SE);
        Assert.Equal(1.0f, Option.SEVolume);
        Assert.False(Option.UserSetting);
        Assert.True(Option.Effect && Option.EffectOtherUser && Option.EffectMonster && Option.EffectDamage);
        Assert.Equal(1, Option.TerrainViewLevel);
        Assert.True(Option.UseGCM);
        Assert.True(Option.ViewTimeNetwork);
        Assert.True(Option.autoQuality);
        Assert.Equal(EINPUT_SYSTEM.Joystick, Option.InputSystem);
        Assert.Equal(3, Option.CameraViewIndex);

        Assert.Equal(0, Option.NextCameraView());
        PlayerPrefs.Save();
        Assert.Equal(0, LoadedOnNextStart(Persistent).CameraViewIndex);
    }
}
