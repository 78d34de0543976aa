// Job 11, attendance, events and achievements: the bottom window's attendance button opens CEventWindow (through the hero
// menu), whose daily and weekly books take the day's reward from the stand-in server, and whose coupon page sends a code
// (a wrong one gets the code's own message); the hero menu's achievement button opens CAchieveWindow, whose daily list
// takes the attendance achievement's reward; and the server's attendance, coupon and achievement rules.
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
    public void AttendanceTakesTheDaysRewardInEachBook_AndAWrongCouponGetsItsMessage_AndAnAchievementsRewardIsTaken()
    {
        using (InField Field = new InField())
        {
            // The day's rewards are waiting: the bottom window shows its attendance button, which opens the daily book;
            // opening a book takes its day's reward.
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("BottomWindow(Clone)/Attend") != null, 300));
            Run("click GuideWindow(Clone)/Guid/Skip");      // the event window stays hidden while the tutorial runs
            Run("click MsgBox(Clone)/Yes");
            string Screen = Run("click BottomWindow(Clone)/Attend");
            Assert.Contains("EventWindow(Clone)]\n  Title: 출석 체크", Screen);
            Assert.Contains("EventWindow(Clone)/Attendance]\n  Fixed/Day0/Day: 1\n", Screen);
            Assert.Contains("Fixed/Day0/Complete/Label: 출석 완료", Screen);
            Assert.DoesNotContain("Fixed/Day1/Complete", Screen);
            Screen = Run("click EventWindow(Clone)/Tabs/Btn1");
            Assert.Contains("EventWindow(Clone)/WeekAttend]\n  Day0/Title: 1일째", Screen);
            Assert.Contains("Day0/Complete/Label: 출석 완료", Screen);
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(1u, Field.Hero.Attends[GameServer.Attendance.DAILY].Attend);
                Assert.Equal(1u, Field.Hero.Attends[GameServer.Attendance.WEEKLY].Attend);
            }

            // A wrong coupon code: the server's INVALID_COUPON and its own text.
            Run("click EventWindow(Clone)/Tabs/Btn2");
            Run("type EventWindow(Clone)/Coupon/Input NOSUCHCODE");
            Assert.Contains("Text: 유효하지 않은 쿠폰입니다.", Run("click EventWindow(Clone)/Coupon/Send"));
            Run("click MsgBox(Clone)/OK");
            Run("type EventWindow(Clone)/Coupon/Input WELCOME2026");
            Assert.Contains("Text: 쿠폰을 등록했습니다.", Run("click EventWindow(Clone)/Coupon/Send"));
            Run("click MsgItemBox(Clone)/Yes");
            Run("click MsgBox(Clone)/OK");
            Run("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");

            // The achievements: the hero menu's achievement button opens the daily list, where taking the attendance has
            // fulfilled the day's attendance achievement; taking its reward gives its points.
            Run("click RightTopWindow(Clone)/Home");
            Run("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/MissionButton");
            Screen = Run("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Mission/AchieveButton");
            Assert.Contains("AchieveWindow(Clone)]\n  Tabs/Daily/Label: 일일 업적\n  Tabs/Hero/Label: 영웅 업적\n"
                + "  Daily/Grid/AchieveDailyListCell(Clone)/Name: 오늘 출석하기\n  Daily/Grid/AchieveDailyListCell(Clone)/Point: 10\n"
                + "  Daily/Grid/AchieveDailyListCell(Clone)/ExpLabel: 1 / 1\n", Screen);
            Assert.Contains("AchieveDailyListCell(Clone)/Move/Label: 보상 받기\n  Daily/Point: 0/100\n", Screen);
            Screen = Run("click AchieveWindow(Clone)/Daily/Grid/AchieveDailyListCell(Clone)/Move");
            Assert.Contains("AchieveDailyListCell(Clone)/Move/Label: 완료\n  Daily/Point: 10/100\n", Screen);
            Assert.Contains("WindowBack/Top/Points/Gold: 100\n", Screen);
            lock (Field.Server.State.Lock)
                Assert.Equal(10, Field.Hero.Point(GameServer.Achievements.POINT_TYPE));
        }
    }
}

/// <summary>The stand-in server's achievement rules: taking the day's attendance fulfils the day's attendance achievement, whose reward is
/// taken once, and a new day empties it.</summary>
public class AchievementRuleTests
{
    [Fact]
    public void TheAttendanceAchievementsRewardIsTakenOnceADay()
    {
        GameServer.Character c = new GameServer.Character();
        DateTime Today = new DateTime(2026, 12, 13);
        ushort Id = GameServer.Achievements.CONNECT;
        Assert.Equal(GameServer.Achievements.INVALID_ACHIEVEPROCESS, GameServer.Achievements.Reward(c, Id, 1, Today));
        GameServer.Achievements.Attend(c, Today);
        Assert.Equal(GameServer.Achievements.INVALID_ACHIEVE, GameServer.Achievements.Reward(c, 99, 1, Today));
        Assert.Equal(GameServer.Achievements.INVALID_ACHIEVEPROCESS, GameServer.Achievements.Reward(c, Id, 2, Today));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Achievements.Reward(c, Id, 1, Today));
        Assert.Equal(10, c.Point(GameServer.Achievements.POINT_TYPE));
        Assert.Equal(100, c.Point(GameServer.Achievements.GOLD));
        Assert.Equal(GameServer.Achievements.ALREADYUPDATE_ACHIEVEPROCESS, GameServer.Achievements.Reward(c, Id, 1, Today));
        GameServer.Achievements.Attend(c, Today.AddDays(1));
        Assert.Equal(0, c.Achieves[Id].ProcessId);
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Achievements.Reward(c, Id, 1, Today.AddDays(1)));
        Assert.Equal(20, c.Point(GameServer.Achievements.POINT_TYPE));
    }
}

/// <summary>The stand-in server's attendance and coupon rules: which day's reward a book gives, and each code once.</summary>
public class AttendanceRuleTests
{
    [Fact]
    public void EachBookGivesOneRewardADay_TheWeeklyOneStartsAgainInANewWeek()
    {
        GameServer.Character c = new GameServer.Character();
        DateTime Sunday = new DateTime(2026, 12, 13), Monday = Sunday.AddDays(1);
        uint Day;
        Assert.True(GameServer.Attendance.CanTake(c, GameServer.Attendance.DAILY, Sunday));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Attendance.Take(c, GameServer.Attendance.DAILY, Sunday, out Day));
        Assert.Equal(0u, Day);
        Assert.False(GameServer.Attendance.CanTake(c, GameServer.Attendance.DAILY, Sunday));
        Assert.Equal(GameServer.Attendance.CANTRECV_EVENTREWARD, GameServer.Attendance.Take(c, GameServer.Attendance.DAILY, Sunday, out Day));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Attendance.Take(c, GameServer.Attendance.DAILY, Monday, out Day));
        Assert.Equal(1u, Day);                                       // the daily book counts on across weeks

        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Attendance.Take(c, GameServer.Attendance.WEEKLY, Sunday.AddDays(-1), out Day));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Attendance.Take(c, GameServer.Attendance.WEEKLY, Sunday, out Day));
        Assert.Equal(1u, Day);                                       // Saturday and Sunday: one week
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Attendance.Take(c, GameServer.Attendance.WEEKLY, Monday, out Day));
        Assert.Equal(0u, Day);                                       // Monday begins a new week
        Assert.Equal(GameServer.Attendance.INVALID_EVENT, GameServer.Attendance.Take(c, 9, Monday, out Day));
    }

    [Fact]
    public void ACouponCodeIsTakenOnce_AndAnUnknownOneIsInvalid()
    {
        GameServer.Character c = new GameServer.Character();
        Assert.Equal(GameServer.Coupons.INVALID_COUPON, GameServer.Coupons.Use(c, "NOSUCHCODE"));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Coupons.Use(c, " welcome2026 "));
        Assert.Equal(GameServer.Coupons.ALREADYUSED_COUPON, GameServer.Coupons.Use(c, "WELCOME2026"));
    }
}
