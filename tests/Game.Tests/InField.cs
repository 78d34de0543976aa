// The way into field 1000 that the tests in the field begin with: the program's start, the web notice closed and the data
// loaded, a guest on the stand-in server's first channel, a character chosen on the select window;
// Dispose disconnects, stops the server and empties the scene.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public sealed class InField : IDisposable
{
    public GameServer.Host Server;
    public GameServer.Character Hero;
    /// <summary>The stand-in server's entry port (the client's server setting for a later login).</summary>
    public ushort Port;

    /// <summary>Starts the program and the stand-in server and walks into field 1000 with a new character;
    /// Prepare (may be null) changes the character in the server's state before it is chosen.</summary>
    public InField(Action<GameServer.State, GameServer.Character> Prepare = null)
    {
        CharacterSelectScene.Empty();
        Player.Start(Player.FindAssets(), Path.Combine(Path.GetTempPath(), "InField-" + Path.GetRandomFileName()));
        EngineHost.PaceFrames = true;
        Assert.True(EngineHost.RunUntil(() => Player.FindPath("WebNoticeWindow(Clone)/Back") != null, 1000));
        Player.Command("click WebNoticeWindow(Clone)/Back", TextWriter.Null);
        Assert.True(EngineHost.RunUntil(() => IGlobal.DataMgr.m_bIsLoad, 300));

        Server = StartHost(out Port);
        Global.GameMgr.m_Option.SaveDataAccountType(PacketDataDef.EACCOUNT_TYPE.ACCOUNT_GUEST);
        Global.NetworkMgr.Connect(Port, "127.0.0.1");     // the entry server's list, then its first channel (CChannelManager keeps it)
        Assert.True(EngineHost.RunUntil(() => Player.FindPath("ServerSelectWindow(Clone)/List/Connect") != null, 300));
        Player.Command("click ServerSelectWindow(Clone)/List/Grid/ServerSelectCell(Clone)", TextWriter.Null);
        Player.Command("click ServerSelectWindow(Clone)/List/Connect", TextWriter.Null);
        Assert.True(EngineHost.RunUntil(() => Server.State.Accounts.Count > 0 && Global.ChannelMgr.m_CurServerInfo != null, 300));
        lock (Server.State.Lock)
        {
            Hero = Server.State.AddCharacter(Server.State.Accounts[0], 1);
            Hero.Name = "Walker";
            Hero.Race = 1;
            Hero.Class = 1;
            if (Prepare != null)
                Prepare(Server.State, Hero);
        }
        Assert.True(EngineHost.RunUntil(() => Player.FindPath("SelectWindow(Clone)/Start") != null, 600));
        EngineHost.RunFrames(30);
        Player.Command("click SelectWindow(Clone)/Start", TextWriter.Null);
        Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1000 && Global.HERO != null && Global.HERO.Unit != null
            && Global.WindowMgr.Win_Root.m_LoadingWindow == null, 900));
        EngineHost.RunFrames(30);
    }

    public void Dispose()
    {
        EngineHost.PaceFrames = false;
        Global.NetworkMgr.Disconnect();
        Server.Dispose();
        CharacterSelectScene.Empty();
    }

    /// <summary>The stand-in server on free ports of 127.0.0.1 (the entry port and the channels after it).</summary>
    public static GameServer.Host StartHost(out ushort Port)
    {
        for (int Try = 0; ; ++Try)
        {
            TcpListener Probe = new TcpListener(IPAddress.Loopback, 0);
            Probe.Start();
            Port = (ushort)((IPEndPoint)Probe.LocalEndpoint).Port;
            Probe.Stop();
            try
            {
                return new GameServer.Host(Port);
            }
            catch (SocketException) when (Try < 5)
            {
            }
        }
    }
}
