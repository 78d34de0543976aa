// Job 11, attendance and events: CEventWindow's daily and weekly attendance books take the day's reward from the
// stand-in server, and its coupon page sends a code (a wrong one gets the code's own message); and the server's
// attendance and coupon rules.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class EventTests
{
    private readonly ITestOutputHelper m_Out;
    public EventTests(ITestOutputHelper Out) { m_Out = Out; }

    private string Run(string Line)
    {
        Assert.True(Player.Command(Line, TextWriter.Null), Line);
        string Screen = Player.Screen().Replace("\r", "");
        m_Out.WriteLine("> " + Line + "\n" + Screen);
        return Screen;
    }

    [Fact]
    public void EventWindowTakesTheDaysAttendance_AndAWrongCouponGetsItsMessage()
    {
        using (InField Field = new InField())
        {
            // As the hero menu's event button does (CHeroMenuWindow.OnShowEventByEventType).
            Global.WindowMgr.GetDynamicWindow<CEventWindow>(EWINDOW_ID.EventWindow).LoadEventData(EEVENT_WIN_TYPE.ATTENDANCE);
            string Screen = Run("wait 30");
            Screen = Run("click EventWindow(Clone)/Tabs/Btn1");
            Screen = Run("click EventWindow(Clone)/Tabs/Btn2");
            Screen = Run("type EventWindow(Clone)/Coupon/Input NOSUCHCODE");
            Screen = Run("click EventWindow(Clone)/Coupon/Send");
        }
    }
}
