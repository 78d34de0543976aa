// Attendance, events and achievements: the bottom window's attendance button opens CEventWindow (through the hero
// menu; the hero menu's event button opens it on its daily book), whose daily and weekly books take the day's reward from
// the stand-in server (credited as its row says), and whose coupon page sends a code (a wrong one gets the code's own
// message; a right one's reward goes to the mailbox); the hero menu's achievement button opens CAchieveWindow, whose daily list
// takes the attendance achievement's reward, whose hero tab lists each category and takes a reward, and whose daily
// exchange turns achievement points into gold; the next field shows the attendance event achievement's window, which
// takes its first step; and the server's attendance, coupon, achievement and exchange rules.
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
    public void AttendanceTakesTheDaysRewardInEachBook_AndAWrongCouponGetsItsMessage_AndAchievementsAndEventAchievementsGiveTheirRewards()
    {
        using (InField Field = new InField())
        {
            // The day's rewards are waiting: the bottom window shows its attendance button, which opens the daily book;
            // opening a book takes its day's reward.
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("BottomWindow(Clone)/Attend") != null, 300));
            Run("click GuideWindow(Clone)/Guid/Skip");      // the event window stays hidden while the tutorial runs
            Run("click MsgBox(Clone)/Yes");
            // Before any attendance, the achievement window's daily tab counts down to the day's reset.
            Run("click RightTopWindow(Clone)/Home");
            Run("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/MissionButton");
            Assert.Contains("  InitTime: 초기화까지  ", Run("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Mission/AchieveButton"));
            Run("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            string Screen = Run("click BottomWindow(Clone)/Attend");
            Assert.Contains("EventWindow(Clone)]\n  Title: 출석 체크", Screen);
            Assert.Contains("EventWindow(Clone)/Attendance]\n  Fixed/Day0/Day: 1\n", Screen);
            Assert.Contains("Fixed/Day0/Complete/Label: 출석 완료", Screen);
            Assert.DoesNotContain("Fixed/Day1/Complete", Screen);
            Screen = Run("click EventWindow(Clone)/Tabs/Btn1");
            Assert.Contains("EventWindow(Clone)/WeekAttend]\n  Day0/Title: 1일째\n  Day0/Reward: 500 루나", Screen);
            Assert.Contains("Day0/Complete/Label: 출석 완료", Screen);
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(1u, Field.Hero.Attends[GameServer.Attendance.DAILY].Attend);
                Assert.Equal(1u, Field.Hero.Attends[GameServer.Attendance.WEEKLY].Attend);
                Assert.Equal(100 + 500, Field.Hero.Point((ushort)EPOINT_TYPE.LUNA));     // the first day's rows: 100 and 500 of point 25
            }
            Assert.Equal(600, Global.HERO.Money.GetCurrency(EPOINT_TYPE.LUNA));
            Assert.DoesNotContain("MsgItemBox", Screen);        // a point update opens no item box (only the rewards' logs do)

            // A wrong coupon code: the server's INVALID_COUPON and its own text.
            Run("click EventWindow(Clone)/Tabs/Btn2");
            Run("type EventWindow(Clone)/Coupon/Input NOSUCHCODE");
            Assert.Contains("Text: 유효하지 않은 쿠폰입니다.", Run("click EventWindow(Clone)/Coupon/Send"));
            Run("click MsgBox(Clone)/OK");
            Run("type EventWindow(Clone)/Coupon/Input WELCOME2026");
            Assert.Contains("Text: 쿠폰을 등록했습니다.", Run("click EventWindow(Clone)/Coupon/Send"));
            lock (Field.Server.State.Lock)
                Assert.Equal("쿠폰 보상", Assert.Single(Field.Server.State.PostsOf(Field.Hero)).Title);      // its reward: a letter
            Run("click MsgBox(Clone)/OK");
            Run("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");

            // The achievements: the hero menu's achievement button opens the daily list, where taking the attendance has
            // fulfilled the day's attendance achievement; taking its reward gives its points.
            Run("click RightTopWindow(Clone)/Home");
            Run("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/MissionButton");
            // (The hero menu's event button opens the event window on its first page, the daily book.)
            Screen = Run("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Mission/EventButton");
            Assert.Contains("EventWindow(Clone)]\n  Title: 출석 체크", Screen);
            Assert.Contains("EventWindow(Clone)/Attendance]\n  Fixed/Day0/Day: 1\n", Screen);
            Run("click HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Screen = Run("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Mission/AchieveButton");
            Assert.Contains("AchieveWindow(Clone)]\n  Tabs/Daily/Label: 일일 업적\n  Tabs/Hero/Label: 영웅 업적\n"
                + "  Daily/Grid/AchieveDailyListCell(Clone)/Name: 오늘 출석하기\n  Daily/Grid/AchieveDailyListCell(Clone)/Point: 10\n"
                + "  Daily/Grid/AchieveDailyListCell(Clone)/ExpLabel: 1 / 1\n", Screen);
            Assert.Contains("AchieveDailyListCell(Clone)/Move/Label: 보상 받기\n  Daily/Point: 0/100\n", Screen);
            Assert.DoesNotContain("AchieveDailyListCell(Clone)/Reward1/", Screen);      // one reward: its second slot is hidden
            Screen = Run("click AchieveWindow(Clone)/Daily/Grid/AchieveDailyListCell(Clone)/Move");
            Assert.Contains("AchieveDailyListCell(Clone)/Move/Label: 완료\n  Daily/Point: 10/100\n", Screen);
            Assert.Contains("WindowBack/Top/Points/Gold: 100\n", Screen);
            lock (Field.Server.State.Lock)
                Assert.Equal(10, Field.Hero.Point(GameServer.Achievements.POINT_TYPE));

            // The hero tab: each category lists its achievements; the growth one (level 1) gives its reward and shows
            // its next step, the event one (a coupon used) gives 90 achievement points.
            Screen = Run("click AchieveWindow(Clone)/Tabs/Hero");
            Assert.Contains("Hero/Grid/AchieveHeroListCell(Clone)/Name: 레벨 1 달성하기\n  Hero/Grid/AchieveHeroListCell(Clone)/ExpLabel: 1 / 1\n", Screen);
            Assert.Contains("Hero/Grid/AchieveHeroListCell(Clone)/Recv/Label: 보상 받기\n", Screen);
            Screen = Run("click AchieveWindow(Clone)/Hero/Grid/AchieveHeroListCell(Clone)/Recv");
            Assert.Contains("Hero/Grid/AchieveHeroListCell(Clone)/Name: 레벨 5 달성하기\n  Hero/Grid/AchieveHeroListCell(Clone)/ExpLabel: 1 / 5\n", Screen);
            Assert.Contains("Hero/Grid/AchieveHeroListCell(Clone)/Recv/Label: 진행 중\n", Screen);
            Assert.DoesNotContain("AchieveHeroListCell(Clone)/Reward1/", Screen);
            Assert.Contains("WindowBack/Top/Points/Gold: 200\n", Screen);
            Assert.Contains("Hero/Grid/AchieveHeroListCell(Clone)/Name: 몬스터 10마리 처치하기\n  Hero/Grid/AchieveHeroListCell(Clone)/ExpLabel: 0 / 10\n",
                Run("click AchieveWindow(Clone)/Hero/Tabs/Combat"));
            Assert.Contains("Hero/Grid/AchieveHeroListCell(Clone)/Name: 쿠폰 1장 등록하기\n  Hero/Grid/AchieveHeroListCell(Clone)/ExpLabel: 1 / 1\n",
                Run("click AchieveWindow(Clone)/Hero/Tabs/Event"));
            Assert.Contains("GameToolTip(Clone)]\n  Back/Text: 업적 포인트 / [-]업적을 이루면 쌓이고, 모으면 골드로 바꿀 수 있는 포인트. / 수량: 90",
                Run("click AchieveWindow(Clone)/Hero/Grid/AchieveHeroListCell(Clone)/Reward0/Icon2D(Clone)"));     // point 26's pointdef row
            Run("click AchieveWindow(Clone)/Hero/Grid/AchieveHeroListCell(Clone)/Recv");

            // The daily exchange: 100 achievement points held turn the exchange on; it gives 100 gold for them, and the
            // window shows the points left at once.
            Assert.Contains("Daily/Point: 100/100\n", Run("click AchieveWindow(Clone)/Tabs/Daily"));
            Screen = Run("click AchieveWindow(Clone)/Daily/Exchange");
            Assert.Contains("WindowBack/Top/Points/Gold: 300\n", Screen);
            Assert.Contains("Daily/Point: 0/100\n", Screen);
            lock (Field.Server.State.Lock)
                Assert.Equal(0, Field.Hero.Point(GameServer.Achievements.POINT_TYPE));
            Run("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");

            // The attendance event achievement: the day's attendance fulfilled its first step; the next field entered
            // shows the event achievement window (CSystemNoticePopupManager.ShowFirstPopup), whose step takes its reward.
            Run("click MapWindow(Clone)/Minimap/Open");
            Run("click MapWindow(Clone)/Tab/World");
            Run("click MapWindow(Clone)/WorldMap/Field1001");
            Run("click MsgBox3Btn(Clone)/Left");
            Run("click MsgBoxPoint(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("EventAchieveWindow(Clone)/Close") != null, 600));
            Screen = Run("wait 30");
            Assert.Contains("EventAchieveWindow(Clone)]\n  Title: 이벤트 업적\n  Explain: 목표를 이루고 보상을 받으세요.\n"
                + "  Scroll/Grid/EventAchieveCell(Clone)/Title: 1일째\n  Scroll/Grid/EventAchieveCell(Clone)/Reward/Amount: 골드 / x100\n"
                + "  Scroll/Grid/EventAchieveCell(Clone)/Recv/Label: 보상 받기\n  Scroll/Grid/EventAchieveCell(Clone)/Title: 3일째\n", Screen);
            Screen = Run("click EventAchieveWindow(Clone)/Scroll/Grid/EventAchieveCell(Clone)/Recv");
            Assert.Contains("EventAchieveCell(Clone)/Title: 1일째\n  Scroll/Grid/EventAchieveCell(Clone)/Reward/Amount: 골드 / x100\n"
                + "  Scroll/Grid/EventAchieveCell(Clone)/Complete/Label: 수령 완료\n", Screen);
            lock (Field.Server.State.Lock)
                Assert.Equal(201, Field.Hero.Achieves[GameServer.Achievements.ATTEND_EVENT].ProcessId);
            Assert.DoesNotContain("EventAchieveWindow", Run("click EventAchieveWindow(Clone)/Close"));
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

/// <summary>The stand-in server's counted achievements: progress follows the state, and a chain's steps are taken in order
/// once each has reached its target; and the point exchange.</summary>
public class AchievementChainRuleTests
{
    [Fact]
    public void CountedAchievementsFollowTheState_AndTheirStepsAreTakenInOrder()
    {
        GameServer.Character c = new GameServer.Character();
        DateTime Today = new DateTime(2026, 12, 13);
        ushort Id = GameServer.Achievements.ATTEND_EVENT;
        uint Day;
        System.Collections.Generic.List<ushort> Moved = GameServer.Achievements.Update(null, c, Today);
        Assert.Contains(GameServer.Achievements.LEVEL, Moved);                           // level 1
        Assert.DoesNotContain(Id, Moved);                                                // nothing attended: no record
        GameServer.Attendance.Take(c, GameServer.Attendance.DAILY, Today, out Day);
        Assert.Equal(new[] { Id }, GameServer.Achievements.Update(null, c, Today).ToArray());
        Assert.Equal(1u, c.Achieves[Id].Progress);
        Assert.Equal(GameServer.Achievements.INVALID_ACHIEVEPROCESS, GameServer.Achievements.Reward(c, Id, 202, Today));   // not the next step
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Achievements.Reward(c, Id, 201, Today));
        Assert.Equal(100, c.Point(GameServer.Achievements.GOLD));
        Assert.Equal(GameServer.Achievements.ALREADYUPDATE_ACHIEVEPROCESS, GameServer.Achievements.Reward(c, Id, 201, Today));
        Assert.Equal(GameServer.Achievements.INVALID_ACHIEVEPROCESS, GameServer.Achievements.Reward(c, Id, 202, Today));   // 1 of 3 days
        GameServer.Attendance.Take(c, GameServer.Attendance.DAILY, Today.AddDays(1), out Day);
        GameServer.Attendance.Take(c, GameServer.Attendance.DAILY, Today.AddDays(2), out Day);
        GameServer.Achievements.Update(null, c, Today.AddDays(2));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Achievements.Reward(c, Id, 202, Today.AddDays(2)));
        Assert.Equal(400, c.Point(GameServer.Achievements.GOLD));
        Assert.Equal(202, c.Achieves[Id].ProcessId);                                     // not a daily one: kept across days

        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Achievements.Reward(c, GameServer.Achievements.LEVEL, 101, Today));
        Assert.Equal(GameServer.Achievements.INVALID_ACHIEVEPROCESS, GameServer.Achievements.Reward(c, GameServer.Achievements.LEVEL, 102, Today));
        c.Lev = 5;
        Assert.Equal(new ushort[] { GameServer.Achievements.LEVEL, 21 }, GameServer.Achievements.Update(null, c, Today).ToArray());   // and the growth plan's
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Achievements.Reward(c, GameServer.Achievements.LEVEL, 102, Today));
        Assert.Equal(GameServer.Achievements.INVALID_ACHIEVEPROCESS, GameServer.Achievements.Reward(c, GameServer.Achievements.KILL, 111, Today));
    }

    [Fact]
    public void AchievementPointsAreExchangedForGold_AtLeastTheLeastAmountAndNoMoreThanHeld()
    {
        GameServer.Character c = new GameServer.Character();
        ushort Type = GameServer.Achievements.POINT_TYPE, To;
        c.Points[Type] = 150;
        Assert.Equal(GameServer.Exchanges.INVALID_POINT, GameServer.Exchanges.Exchange(c, GameServer.Achievements.GOLD, 100, out To));
        Assert.Equal(GameServer.Exchanges.CANTEXCHANGE_POINT, GameServer.Exchanges.Exchange(c, Type, 99, out To));
        Assert.Equal(GameServer.Exchanges.NOTENOUGH_POINT, GameServer.Exchanges.Exchange(c, Type, 200, out To));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Exchanges.Exchange(c, Type, 100, out To));
        Assert.Equal(GameServer.Achievements.GOLD, To);
        Assert.Equal(50, c.Point(Type));
        Assert.Equal(100, c.Point(GameServer.Achievements.GOLD));
        Assert.Equal(GameServer.Exchanges.NOTENOUGH_POINT, GameServer.Exchanges.Exchange(c, Type, 100, out To));
    }
}

/// <summary>The stand-in server's attendance and coupon rules: which day's reward a book gives, and each code once, its reward
/// sent to the mailbox.</summary>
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
    public void ACouponCodeIsTakenOnce_ItsRewardByMail_AndAnUnknownOneIsInvalid()
    {
        GameServer.State s = new GameServer.State(0, 0, 0);
        GameServer.Character c = new GameServer.Character();
        Assert.Equal(GameServer.Coupons.INVALID_COUPON, GameServer.Coupons.Use(s, c, "NOSUCHCODE"));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Coupons.Use(s, c, " welcome2026 "));
        Assert.Equal(GameServer.Coupons.ALREADYUSED_COUPON, GameServer.Coupons.Use(s, c, "WELCOME2026"));
        GameServer.Post Letter = Assert.Single(s.PostsOf(c));
        Assert.Equal(GameServer.Coupons.Codes["WELCOME2026"], Letter.Items.ToArray());
    }
}
