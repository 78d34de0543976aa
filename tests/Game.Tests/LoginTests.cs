// Account and server, as the user runs them: the Player in its own process (a program starts once per
// process) on a copy of Assets whose client setting points at the stand-in server on a free port of 127.0.0.1,
// driven by command lines. Account: the terms are agreed, Google and Facebook sign-ins fail on their stand-ins and the
// code's own failure box shows, a guest signs in and gets the server list that the server sends. Server: back to
// login from the list, the start button signs the guest in again, choosing a server enters its first channel and the
// login there leaves the login screen for the next scene.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class LoginTests
{
    /// <summary>A line between screens in the output (the Player answers "no object ----").</summary>
    private const string Mark = "click ----";

    private static GameServer.Host StartServer(out ushort Port)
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

    private static void Copy(string From, string To)
    {
        Directory.CreateDirectory(To);
        foreach (string File_ in Directory.GetFiles(From))
            File.Copy(File_, Path.Combine(To, Path.GetFileName(File_)));
        foreach (string Dir in Directory.GetDirectories(From))
            Copy(Dir, Path.Combine(To, Path.GetFileName(Dir)));
    }

    /// <summary>Runs the Player with these command lines against the server's port; its output.</summary>
    private static string RunPlayer(ushort Port, params string[] Lines)
    {
        string Dir = Path.Combine(Path.GetTempPath(), "LoginTests-" + Path.GetRandomFileName());
        string Assets = Path.Combine(Dir, "Assets");
        Copy(Player.FindAssets(), Assets);
        string Scene = Path.Combine(Assets, "Scenes", "Login.prefab.json");
        File.WriteAllText(Scene, File.ReadAllText(Scene).Replace("\"127.0.0.1:10100\"", "\"127.0.0.1:" + Port + "\""));

        ProcessStartInfo Info = new ProcessStartInfo("dotnet");
        Info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        Info.ArgumentList.Add(Assets);
        Info.ArgumentList.Add(Path.Combine(Dir, "persistent"));
        Info.RedirectStandardInput = true;
        Info.RedirectStandardOutput = true;
        using (Process Run = Process.Start(Info))
        {
            Run.StandardInput.Write(string.Join("\n", Lines) + "\nquit\n");
            Run.StandardInput.Close();
            string Output = Run.StandardOutput.ReadToEnd();
            Assert.True(Run.WaitForExit(120000), "the Player did not end");
            File.WriteAllText(Path.Combine(Dir, "output.txt"), Output);     // beside its persistent folder, to look at
            return Output;
        }
    }

    [Fact]
    public void Account_TermsAgreed_GoogleAndFacebookNotSignedIn_GuestGetsTheServerList()
    {
        ushort Port;
        using (GameServer.Host Server = StartServer(out Port))
        {
            string Output = RunPlayer(Port,
                "wait 300", "click WebNoticeWindow(Clone)/Back", "wait 60",
                "click TOSWindow(Clone)/Use/Toggle", "click TOSWindow(Clone)/Info/Toggle", "wait 30", "screen", Mark,
                "click MsgBox(Clone)/Yes", "screen", Mark, "click MsgBox(Clone)/OK",
                "click LoginWindow/Login/GameStart", "click SelectLoginWindow(Clone)/Back/Google", "wait 90", "screen", Mark,
                "click MsgBox(Clone)/OK",
                "click LoginWindow/Login/GameStart", "click SelectLoginWindow(Clone)/Back/FaceBook", "wait 90", "screen", Mark,
                "click MsgBox(Clone)/OK",
                "click LoginWindow/Login/GameStart", "click SelectLoginWindow(Clone)/Back/Guest", "click MsgBox(Clone)/Yes",
                "wait 150", "screen");
            string[] Screens = Output.Split(new[] { "no object ----" }, StringSplitOptions.None);

            Assert.Contains("Text: 야간(21시~08시)에도 게임 알림을 받으시겠습니까?", Screens[0]);
            Assert.DoesNotContain("TOSWindow", Screens[1]);
            Assert.Contains("Text: 야간 알림 수신에 동의하셨습니다.", Screens[1]);
            Assert.Contains("Text: 로그인하지 못했습니다. (Error... Google Login ErrorCode:4)", Screens[2]);
            Assert.Contains("Text: 로그인하지 못했습니다. ()", Screens[3]);
            Assert.Contains("List/Grid/ServerSelectCell(Clone)/Name: Server 1", Screens[4]);
            Assert.Contains("List/Grid/ServerSelectCell(Clone)/Name: Server 2", Screens[4]);
            Assert.Contains("List/Grid/ServerSelectCell(Clone)/State: 원활", Screens[4]);
            lock (Server.State.Lock)
                Assert.Equal((ushort)PacketDataDef.EACCOUNT_TYPE.ACCOUNT_GUEST, Assert.Single(Server.State.Accounts).SId);
        }
    }

    [Fact]
    public void Server_BackToLogin_SignInAgain_ChooseServer_EnterItsChannel()
    {
        ushort Port;
        using (GameServer.Host Server = StartServer(out Port))
        {
            string Output = RunPlayer(Port,
                "wait 300", "click WebNoticeWindow(Clone)/Back", "wait 60",
                "click LoginWindow/Login/GameStart", "click SelectLoginWindow(Clone)/Back/Guest", "click MsgBox(Clone)/Yes",
                "wait 150", "click ServerSelectWindow(Clone)/BackToLogin", "screen", Mark,
                "click LoginWindow/Login/GameStart", "wait 90", "screen", Mark,
                "click ServerSelectWindow(Clone)/List/Grid/ServerSelectCell(Clone)", "click ServerSelectWindow(Clone)/List/Connect",
                "wait 120", "screen");
            string[] Screens = Output.Split(new[] { "no object ----" }, StringSplitOptions.None);

            Assert.Equal(3, Screens.Length);
            Assert.Contains("(button) Login/GameStart", Screens[0]);
            Assert.DoesNotContain("ServerSelectWindow", Screens[0]);
            Assert.Contains("List/Grid/ServerSelectCell(Clone)/Name: Server 1", Screens[1]);
            Assert.DoesNotContain("ServerSelectWindow", Screens[2]);       // ANS_LOGIN took the login screen away
            Assert.DoesNotContain("LoginWindow]", Screens[2]);
            Assert.Contains("[Game UI Root/Camera/MainUI/CreateWindow(Clone)]", Screens[2]);   // the character select scene
            lock (Server.State.Lock)
                Assert.Single(Server.State.Accounts);       // the same guest on the entry server both times and on the channel
        }
    }
}
