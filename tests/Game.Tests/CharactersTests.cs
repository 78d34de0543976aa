// Characters: from the start, through the Player's commands against the stand-in server, a guest reaches
// the character select scene (CSceneSelect), CCreateWindow refuses names by the client's own checks and by the
// server's codes, creates one, CSelectWindow lists it, deletes it after the typed confirmation, and choosing one
// sends the request to enter (REQ_CHARACTERINFO).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The Player from a fresh start up to the create window, against the stand-in server on a free port.</summary>
public sealed class CharacterSelectScene : IDisposable
{
    public readonly GameServer.Host Server;

    public CharacterSelectScene()
    {
        ushort Port = 0;
        for (int Try = 0; Server == null; ++Try)
        {
            TcpListener Probe = new TcpListener(IPAddress.Loopback, 0);
            Probe.Start();
            Port = (ushort)((IPEndPoint)Probe.LocalEndpoint).Port;
            Probe.Stop();
            try { Server = new GameServer.Host(Port); }
            catch (SocketException) when (Try < 5) { }
        }

        Empty();
        Player.Start(Player.FindAssets(), Path.Combine(Path.GetTempPath(), "CharactersTests-" + Path.GetRandomFileName()));
        Global.GameMgr.m_Addr = "127.0.0.1:" + Port;      // the client's server setting, at this test's server
        EngineHost.PaceFrames = true;                       // frames keep pace with the sockets

        Do("click WebNoticeWindow(Clone)/Back");
        Assert.True(EngineHost.RunUntil(() => IGlobal.DataMgr.m_bIsLoad, 300));
        Do("click TOSWindow(Clone)/Use/Toggle");
        Do("click TOSWindow(Clone)/Info/Toggle");
        Do("click MsgBox(Clone)/No");                       // no night-time notices
        Do("click MsgBox(Clone)/OK");
        Do("click LoginWindow/Login/GameStart");
        Do("click SelectLoginWindow(Clone)/Back/Guest");
        Do("click MsgBox(Clone)/Yes");
        Do("click List/Grid/ServerSelectCell(Clone)");
        Do("click List/Connect");
        Assert.True(EngineHost.RunUntil(() => Player.FindPath("CreateWindow(Clone)/Create") != null, 600), Player.Screen());
    }

    /// <summary>Runs a Player command once its object is on the screen (10 s at most).</summary>
    public static void Do(string Line)
    {
        string[] Words = Line.Split(' ');
        if (Words[0] == "click" || Words[0] == "type")
            Assert.True(EngineHost.RunUntil(() => Player.FindPath(Words[1]) != null, 300), "no " + Words[1] + " on\n" + Player.Screen());
        StringWriter Out = new StringWriter();
        Assert.True(Player.Command(Line, Out));
        Assert.Equal(string.Empty, Out.ToString());
    }

    /// <summary>Asks for a name in the create window's box and answers it.</summary>
    public static void CreateNamed(string Name)
    {
        Do("click CreateWindow(Clone)/Create");
        Do("type MsgBoxEdit(Clone)/Input " + Name);
        Do("click MsgBoxEdit(Clone)/Ok");
    }

    /// <summary>Waits for a message box with Text, returns the screen, then closes the box.</summary>
    public static string Message(string Text)
    {
        Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Text: " + Text), 150), Player.Screen());
        string Screen = Player.Screen();
        Do(Player.FindPath("MsgBox(Clone)/OK") != null ? "click MsgBox(Clone)/OK" : "click MsgBox(Clone)/Yes");
        return Screen;
    }

    public void Dispose()
    {
        EngineHost.PaceFrames = false;
        Global.NetworkMgr.Disconnect();
        Server.Dispose();
        Empty();
    }

    /// <summary>
    /// As a new process: no objects in the scene and the program's registries empty (the loaded data, the parser),
    /// so that a start shows the patch and the login notice whatever ran before.
    /// </summary>
    internal static void Empty()
    {
        foreach (GameObject Root in new List<GameObject>(EngineHost.Roots))
            UnityEngine.Object.DestroyImmediate(Root);
        foreach (Type Registry in new[] { typeof(Global), typeof(IGlobal) })
            foreach (FieldInfo Field in Registry.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!Field.IsInitOnly && !Field.IsLiteral && !Field.FieldType.IsValueType)
                    Field.SetValue(null, null);
    }
}

[Collection("Engine")]
public class CharactersTests
{
    [Fact]
    public void FromTheStart_CreateListDeleteAndChooseACharacter()
    {
        using (CharacterSelectScene Scene = new CharacterSelectScene())
        {
            CharacterSelectScene.CreateNamed("");
            CharacterSelectScene.Message("이름은 2자 이상이어야 합니다.");

            CharacterSelectScene.Do("click CreateWindow(Clone)/Race/Race1");
            CharacterSelectScene.Do("click CreateWindow(Clone)/Class/Class2");
            CharacterSelectScene.Do("click CreateWindow(Clone)/Gender/Female");
            Assert.Contains("Race/Text: 에이디아: 자연과 함께하는 종족.", Player.Screen());
            CharacterSelectScene.Do("click CreateWindow(Clone)/Hair/Hair2");        // hair group 2, sub 1: hair 7
            CharacterSelectScene.Do("click CreateWindow(Clone)/Hair/Sub1");
            CharacterSelectScene.CreateNamed("모험가");

            Assert.True(EngineHost.RunUntil(() => Player.FindPath("SelectWindow(Clone)/Start") != null, 300), Player.Screen());
            string Screen = Player.Screen();
            Assert.Contains("Hero/Name: 모험가", Screen);
            Assert.Contains("Hero/Race: 에이디아", Screen);
            Assert.Contains("Hero/Class: 마법사", Screen);
            GameServer.Character Made = Scene.Server.State.Characters.Find(c => c.Name == "모험가");
            Assert.Equal(2, Made.Race);
            Assert.Equal(3, Made.Class);
            Assert.Equal(1, Made.Gender);
            Assert.Equal(7, Made.Hair);

            // Deleting asks for the word shown in the box; the emptied list opens the create window again.
            CharacterSelectScene.Do("click SelectWindow(Clone)/Delete");
            Assert.Contains("Text: 캐릭터를 삭제하려면 '삭제'를 입력하세요.", Player.Screen());
            CharacterSelectScene.Do("type MsgBoxEdit(Clone)/Input 삭제");
            CharacterSelectScene.Do("click MsgBoxEdit(Clone)/Ok");
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("CreateWindow(Clone)/Create") != null, 300), Player.Screen());
            Assert.DoesNotContain(Made, Scene.Server.State.Characters);

            // Back to login and into the other server (the reloaded login scene's pool manager gives way to the
            // first): a second character there enters the field.
            CharacterSelectScene.CreateNamed("용사");
            CharacterSelectScene.Do("click SelectWindow(Clone)/Back");
            CharacterSelectScene.Do("click Login/GameStart");
            CharacterSelectScene.Do("click ServerSelectWindow(Clone)/Enter/Server");
            CharacterSelectScene.Do("click List/Grid/ServerSelectCell(Clone)#2");
            CharacterSelectScene.Do("click List/Connect");
            CharacterSelectScene.CreateNamed("궁수");
            CharacterSelectScene.Do("click SelectWindow(Clone)/Start");
            ulong Idx = Scene.Server.State.Characters.Find(c => c.Name == "궁수").Idx;
            Assert.Equal(Idx, GlobalValue.CharacterIdx);
            // The server's answer to the request to enter is taken: the select data are cleared for the field.
            Assert.True(EngineHost.RunUntil(() => Global.SelectMgr.GetCharacterInfo(Idx) == null, 150));
            Assert.True(EngineHost.RunUntil(() => Global.HERO != null && Global.HERO.Unit != null, 900), Player.Screen());
        }
    }
}

/// <summary>
/// The character name rules: CCreateWindow's own checks (shorter than 2, a filter word of the data in any case)
/// refuse before a request goes out; the server refuses a name taken in its group, a name the window would not
/// have sent, and a full character list, and the create answer shows its code.
/// </summary>
[Collection("Engine")]
public class CharacterNameTests : IClassFixture<CharacterSelectScene>
{
    private readonly CharacterSelectScene m_Scene;

    public CharacterNameTests(CharacterSelectScene Scene)
    {
        m_Scene = Scene;
    }

    [Theory]
    [InlineData("", "이름은 2자 이상이어야 합니다.")]
    [InlineData("가", "이름은 2자 이상이어야 합니다.")]
    [InlineData("운영자", "사용할 수 없는 단어가 들어 있습니다.")]
    [InlineData("SuperAdmin", "사용할 수 없는 단어가 들어 있습니다.")]
    public void TheCreateWindowRefusesAShortOrFilteredName(string Name, string Text)
    {
        CharacterSelectScene.CreateNamed(Name);
        CharacterSelectScene.Message(Text);
        Assert.Empty(m_Scene.Server.State.Characters);
    }

    [Fact]
    public void TheServerRefusesANameTakenInItsGroup()
    {
        bool Inserted;
        GameServer.Account Other = m_Scene.Server.State.GetAccount(0, "other", out Inserted);
        GameServer.Character Taken = m_Scene.Server.State.AddCharacter(Other, 1);
        Taken.Name = "기사";
        try
        {
            CharacterSelectScene.CreateNamed("기사");
            CharacterSelectScene.Message("캐릭터를 만들지 못했습니다. (-1222)");
            Assert.Single(m_Scene.Server.State.Characters);
        }
        finally
        {
            m_Scene.Server.State.Characters.Remove(Taken);
        }
    }

    [Fact]
    public void TheServerRefusesAShortNameAndAFullList()
    {
        // The client's own request, as the window would send it, without the window's checks.
        Assert.True(Global.NetworkMgr.ReqCreateCharacter("가", 1, 1, 0, 0, 0, 0));
        CharacterSelectScene.Message("캐릭터를 만들지 못했습니다. (-1201)");

        GameServer.Account Mine = m_Scene.Server.State.Accounts.Find(a => a.UId != "other");
        for (int i = 0; i < GameServer.State.MaxCharacters; ++i)
            m_Scene.Server.State.AddCharacter(Mine, 1).Name = "자리" + i;
        try
        {
            CharacterSelectScene.CreateNamed("빈자리");
            CharacterSelectScene.Message("캐릭터를 만들지 못했습니다. (-1203)");
        }
        finally
        {
            m_Scene.Server.State.Characters.Clear();
        }
    }
}
