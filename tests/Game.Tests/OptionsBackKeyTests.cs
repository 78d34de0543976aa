// The back key and the options window: in the field the back key (Escape) closes the open window and, with
// none open, opens the system menu, whose exit asks to quit; the right-top menu's notice button opens the web notice,
// whose Back closes it; the system menu's options button opens the game options
// window in the hero menu, whose tabs show the saved options; an option changed there is saved when the window
// closes; its payment log tab asks the server, which answers with the log of real-money payments (empty: the store
// stand-ins take none); its account tab deletes the guest account and its characters on the server; the server gone,
// the game goes back to login and its notice. The rules: which tabs and buttons each locale shows.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class OptionsBackKeyTests
{
    static string Screen() { return Player.Screen().Replace("\r", ""); }

    [Fact]
    public void BackKeyClosesAndOpensTheSystemMenu_OptionsTabsSaveAndThePaymentLogIsAsked()
    {
        using (InField Field = new InField())
        {
            // The first entry's shop event pop-up: the back key closes it first.
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("CashShopEventWindow(Clone)/Close") != null, 300));
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.DoesNotContain("CashShopEventWindow(Clone)]", Screen());

            // No window open: the back key opens the system menu, and closes it again.
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.Contains("SystemMenuWindow(Clone)]\n  WindowBack/Close/Label: 닫기", Screen());
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.DoesNotContain("SystemMenuWindow(Clone)]", Screen());

            // The hero menu open: the back key closes it (and opens nothing else).
            Assert.True(Player.Command("click RightTopWindow(Clone)/Home", TextWriter.Null));
            Assert.Contains("HeroMenuWindow(Clone)]", Screen());
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.DoesNotContain("HeroMenuWindow(Clone)]", Screen());
            Assert.DoesNotContain("SystemMenuWindow(Clone)]", Screen());

            // The alarm panel's list open (its mail button): the back key closes it, and the next opens the system menu.
            Assert.True(Player.Command("click NoticeListWindow(Clone)/Notice/Buttons/Mail", TextWriter.Null));
            Assert.Contains("NoticeListCell(Clone)/Label: 레벨 1 달성하기", Screen());
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.DoesNotContain("NoticeListCell(Clone)", Screen());
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.Contains("SystemMenuWindow(Clone)]", Screen());
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.DoesNotContain("SystemMenuWindow(Clone)]", Screen());

            // The notice: the right-top menu's notice button opens the web notice (the web view stand-in opens
            // nothing and says so), and its Back closes it.
            List<string> Logs = new List<string>();
            Application.LogCallback Keep = (Text, Stack, Type) => { lock (Logs) Logs.Add(Type + " " + Text); };
            Application.logMessageReceivedThreaded += Keep;
            try { Assert.True(Player.Command("click RightTopWindow(Clone)/Notice", TextWriter.Null)); }
            finally { Application.logMessageReceivedThreaded -= Keep; }
            Assert.Contains("Log CallOnError[No web view in this build: http://127.0.0.1/notice was not opened.]", Logs);
            Assert.Contains("WebNoticeWindow(Clone)]\n  Title: 공지사항\n  (button) Back", Screen());
            Assert.True(Player.Command("click WebNoticeWindow(Clone)/Back", TextWriter.Null));
            Assert.DoesNotContain("WebNoticeWindow(Clone)]", Screen());

            // The system menu's options: the game tab with the saved sound and auto battle options.
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.True(Player.Command("click SystemMenuWindow(Clone)/WindowBack/Container/GameOption", TextWriter.Null));
            Assert.Contains("WindowBack/Top/Title: 게임 설정", Screen());
            Assert.Contains("Option/Sound/BGMOnOff/Label: ON", Screen());
            Assert.Contains("Option/AutoBattle/Text: 물약 사용 HP 70%", Screen());
            Assert.Contains("(bar) Option/Sound/BGM: 0.80", Screen());

            // The graphics tab: skill effects turned off.
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Tabs/Option2", TextWriter.Null));
            Assert.Contains("(toggle True) Option2/Detail/Effect/On", Screen());
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Option2/Detail/Effect/Off", TextWriter.Null));
            Assert.Contains("(toggle False) Option2/Detail/Effect/On\n", Screen());
            Assert.Contains("(toggle True) Option2/Detail/Effect/Off\n", Screen());
            Assert.False(Global.GameMgr.m_Option.Effect);

            // The input tab: the target button turned off.
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Tabs/Input", TextWriter.Null));
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Input/TargetButton/Off", TextWriter.Null));
            Assert.Contains("(toggle True) Input/TargetButton/Off\n", Screen());

            // The account tab: the guest account and its link button.
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Tabs/Account", TextWriter.Null));
            Assert.Contains("Account/Account/Connect: 연결 계정 : 게스트", Screen());

            // The restore tab names the build's store (Google).
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Tabs/Restore", TextWriter.Null));
            Assert.Contains("Restore/Store: Google Play", Screen());

            // The payment log: asked of the server, which answers (the lock is free again) with no payment.
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Tabs/PaymentLog", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => !Global.NetworkMgr.IsNetLock(ENET_LOCK.CASH), 100));
            Assert.Contains("(bar) PaymentLog/Bar", Screen());
            Assert.DoesNotContain("PaymentLogCell", Screen());

            // The account deleted: the guest's warning, then the word 삭제 typed to confirm (another word leaves Ok shut); the
            // server deletes the account and its characters, the client forgets the guest (the box's OK would quit).
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Tabs/Account", TextWriter.Null));
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Account/Account/Destroy", TextWriter.Null));
            Assert.Contains("MsgBox(Clone)]\n  Text: 게스트 계정을 삭제하면 다시 찾을 수 없습니다. 계속하시겠습니까?", Screen());
            Assert.True(Player.Command("click MsgBox(Clone)/Yes", TextWriter.Null));
            Assert.Contains("MsgBoxEditCheck(Clone)]\n  Title: 계정 삭제", Screen());
            Assert.True(Player.Command("type MsgBoxEditCheck(Clone)/Input 삭", TextWriter.Null));
            Assert.True(Player.Command("click MsgBoxEditCheck(Clone)/Ok", TextWriter.Null));
            Assert.Contains("MsgBoxEditCheck(Clone)]", Screen());
            Assert.True(Player.Command("type MsgBoxEditCheck(Clone)/Input 삭제", TextWriter.Null));
            Assert.True(Player.Command("click MsgBoxEditCheck(Clone)/Ok", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("MsgBox(Clone)]\n  Text: 계정이 삭제되었습니다. 게임을 종료합니다."), 300), Screen());
            lock (Field.Server.State.Lock)
            {
                Assert.Empty(Field.Server.State.Accounts);
                Assert.Empty(Field.Server.State.Characters);
            }
            Assert.Equal(PacketDataDef.EACCOUNT_TYPE.ACCOUNT_NONE, Global.GameMgr.m_Option.AccountType);

            // Closing saves: the next start loads the effects and the target button off, the others as they were.
            Assert.True(Player.Command("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton", TextWriter.Null));
            Assert.DoesNotContain("GameOptionWindow(Clone)]", Screen());
            Assert.DoesNotContain("MsgBox(Clone)]", Screen());
            Assert.Equal(0, PlayerPrefs.GetInt(SGameOption.EPREF_NAME.Effect.ToString(), 1));
            Assert.Equal(1, PlayerPrefs.GetInt(SGameOption.EPREF_NAME.EffectMonster.ToString(), 1));
            Assert.Equal(0, PlayerPrefs.GetInt(SGameOption.EPREF_NAME.EnableInputButton.ToString(), 1));

            // The input tab alone changed (map touch move off) is saved too when the window closes.
            Assert.True(Player.Command("click SystemMenuWindow(Clone)/WindowBack/Container/GameOption", TextWriter.Null));
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Tabs/Input", TextWriter.Null));
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Input/MapTouch/Off", TextWriter.Null));
            Assert.True(Player.Command("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton", TextWriter.Null));
            Assert.Equal(0, PlayerPrefs.GetInt(SGameOption.EPREF_NAME.EnableMapTouchMove.ToString(), 1));

            // The graphics tab's default button shows the default effects (on) at once.
            Assert.True(Player.Command("click SystemMenuWindow(Clone)/WindowBack/Container/GameOption", TextWriter.Null));
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Tabs/Option2", TextWriter.Null));
            Assert.Contains("(toggle True) Option2/Detail/Effect/Off\n", Screen());
            Assert.True(Player.Command("click GameOptionWindow(Clone)/Option2/Detail/Default", TextWriter.Null));
            Assert.Contains("(toggle True) Option2/Detail/Effect/On\n", Screen());
            Assert.True(Player.Command("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton", TextWriter.Null));

            // The system menu's exit asks to quit; No keeps the game.
            Assert.True(Player.Command("click SystemMenuWindow(Clone)/WindowBack/Container/Exit", TextWriter.Null));
            Assert.Contains("MsgBox(Clone)]\n  Text: 게임을 종료하시겠습니까?", Screen());
            Assert.True(Player.Command("click MsgBox(Clone)/No", TextWriter.Null));
            Assert.DoesNotContain("MsgBox(Clone)]", Screen());

            // The server gone: its box's Yes goes back to login, where the notice opens again without an exception, and
            // its Back closes it.
            Logs.Clear();
            Application.logMessageReceivedThreaded += Keep;
            try
            {
                Field.Server.Dispose();
                Assert.True(EngineHost.RunUntil(() => Screen().Contains("Text: 서버와의 연결이 끊어졌습니다. 로그인 화면으로 돌아가시겠습니까?"), 300));
                Assert.True(Player.Command("click MsgBox(Clone)/Yes", TextWriter.Null));
                Assert.True(EngineHost.RunUntil(() => Player.FindPath("WebNoticeWindow(Clone)/Back") != null, 900), Screen());
                EngineHost.RunFrames(30);
            }
            finally { Application.logMessageReceivedThreaded -= Keep; }
            Assert.DoesNotContain(Logs, L => L.StartsWith("Exception") || L.Contains("Out of Range"));
            Assert.True(Player.Command("click WebNoticeWindow(Clone)/Back", TextWriter.Null));
            Assert.DoesNotContain("WebNoticeWindow(Clone)]", Screen());
        }
    }

    [Fact]
    public void EachLocaleShowsItsOptionTabs()
    {
        ELOCAL Was = GlobalLocal.Loacle;
        try
        {
            GlobalLocal.Loacle = ELOCAL.Korea_Test;
            Assert.True(GlobalLocal.UsePaymentLog);
            Assert.True(GlobalLocal.UseRestore);
            Assert.False(GlobalLocal.OptionFacebookBtn);
            Assert.False(GlobalLocal.UseSelectLanguage);

            GlobalLocal.Loacle = ELOCAL.Korea_ELVELIA_ios;
            Assert.False(GlobalLocal.UsePaymentLog);
            Assert.False(GlobalLocal.UseRestore);

            GlobalLocal.Loacle = ELOCAL.Japan;
            Assert.True(GlobalLocal.UsePaymentLog);
            Assert.False(GlobalLocal.UsePaymentLogWithdraw);

            GlobalLocal.Loacle = ELOCAL.Western_ios;
            Assert.False(GlobalLocal.UsePaymentLog);
            Assert.False(GlobalLocal.UseRestore);
            Assert.True(GlobalLocal.OptionFacebookBtn);
            Assert.True(GlobalLocal.UseSelectLanguage);
        }
        finally
        {
            GlobalLocal.Loacle = Was;
        }
    }
}
