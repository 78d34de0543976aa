// The stand-in game server, achievements, attendance and events (job 11): the hero's achievements (ANS_ACHIEVELIST) and
// attendance books (ANS_ATTENDLIST) when it enters a field, taking an achievement's reward and the day's attendance
// reward, and coupon codes. The achievements are the client's achievedef/achieveprocess/achievereward rows. The books are the client's attenddef rows
// (1 daily, 2 weekly, seven rewards each); the rules are in Attendance and Coupons, the answers here.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    /// <summary>One attendance book of the hero: the days taken and the date of the last one.</summary>
    public class AttendState
    {
        public uint Attend;
        public DateTime LastDay = DateTime.MinValue;
    }

    public partial class Character
    {
        /// <summary>The hero's attendance books by SAttendDef id.</summary>
        public readonly Dictionary<ushort, AttendState> Attends = new Dictionary<ushort, AttendState>();
    }

    /// <summary>
    /// The attendance rules: one reward a day in each book; the daily book (1) counts on (the client wraps it at its
    /// seven rewards), the weekly book (2) starts again on the first day taken in a new week (weeks begin on Monday).
    /// </summary>
    public static class Attendance
    {
        public const ushort DAILY = 1, WEEKLY = 2;
        public const short INVALID_EVENT = -3600;
        public const short CANTRECV_EVENTREWARD = -3601;

        public static bool IsBook(ushort Id)
        {
            return Id == DAILY || Id == WEEKLY;
        }

        /// <summary>The book as it stands on Today (a new week empties the weekly one).</summary>
        public static AttendState Book(Character c, ushort Id, DateTime Today)
        {
            AttendState a;
            if (!c.Attends.TryGetValue(Id, out a))
                c.Attends[Id] = a = new AttendState();
            if (Id == WEEKLY && a.LastDay != DateTime.MinValue && WeekStart(a.LastDay) != WeekStart(Today))
                a.Attend = 0;
            return a;
        }

        public static DateTime WeekStart(DateTime Day)
        {
            return Day.Date.AddDays(-(((int)Day.DayOfWeek + 6) % 7));
        }

        /// <summary>Whether the day's reward is still to take (ATTEND_INFO.bReward).</summary>
        public static bool CanTake(Character c, ushort Id, DateTime Today)
        {
            return Book(c, Id, Today).LastDay != Today.Date;
        }

        /// <summary>Takes the day's reward: Attend is the day taken (its index before the count goes on).</summary>
        public static short Take(Character c, ushort Id, DateTime Today, out uint Attend)
        {
            Attend = 0;
            if (!IsBook(Id))
                return INVALID_EVENT;
            AttendState a = Book(c, Id, Today);
            Attend = a.Attend;
            if (a.LastDay == Today.Date)
                return CANTRECV_EVENTREWARD;
            a.Attend++;
            a.LastDay = Today.Date;
            return Rtn.SUCCESS;
        }
    }

    /// <summary>What the server knows of an achievement row: its first process, that process's target, reward rows and
    /// points (EPOINT_TYPE.EPOINT_POINT), and whether it is a daily one (emptied on a new day).</summary>
    public class AchieveFacts
    {
        public ushort Id, ProcessId, NextProcessId;
        public uint Progress, RewardPoint;
        public bool Daily;
        public ushort[] RewardPointTypes = new ushort[0];
        public long[] RewardAmounts = new long[0];
    }

    public partial class Character
    {
        /// <summary>The hero's achievements: the last process taken (0: none yet) and the progress, by achievement id.</summary>
        public readonly Dictionary<ushort, SYN_ACHIEVE_INFO> Achieves = new Dictionary<ushort, SYN_ACHIEVE_INFO>();
        public DateTime AchieveDay = DateTime.MinValue;
    }

    /// <summary>
    /// The achievement rules: the daily achievement 1 ("오늘 접속하기", one step with target 1) is fulfilled by entering a
    /// field; its reward is taken once, for the process that follows the last one taken, when the progress has reached
    /// its target. A new day empties the daily achievements.
    /// </summary>
    public static class Achievements
    {
        public const short INVALID_ACHIEVE = -2700;
        public const short INVALID_ACHIEVEPROCESS = -2701;
        public const short ALREADYUPDATE_ACHIEVEPROCESS = -2702;
        public const ushort CONNECT = 1;
        public const ushort POINT_TYPE = 26;                  // EPOINT_TYPE.EPOINT_POINT, the daily tab's points
        public const ushort GOLD = 1;                         // EPOINT_TYPE.GOLD

        public static readonly AchieveFacts[] Rows =
        {
            new AchieveFacts { Id = CONNECT, ProcessId = 1, Progress = 1, RewardPoint = 10, Daily = true,
                RewardPointTypes = new ushort[] { GOLD }, RewardAmounts = new long[] { 100 } },
        };

        public static AchieveFacts Find(ushort Id)
        {
            return Array.Find(Rows, r => r.Id == Id);
        }

        /// <summary>A new day empties the daily achievements.</summary>
        public static void NewDay(Character c, DateTime Today)
        {
            if (c.AchieveDay == Today.Date)
                return;
            c.AchieveDay = Today.Date;
            foreach (AchieveFacts r in Rows)
                if (r.Daily)
                    c.Achieves.Remove(r.Id);
        }

        /// <summary>Entering a field: the day's connect achievement reaches its target.</summary>
        public static void Enter(Character c, DateTime Today)
        {
            NewDay(c, Today);
            SYN_ACHIEVE_INFO a;
            c.Achieves.TryGetValue(CONNECT, out a);
            a.AchieveId = CONNECT;
            a.Progress = Math.Max(a.Progress, 1u);
            c.Achieves[CONNECT] = a;
        }

        /// <summary>Takes ProcessId's reward of achievement Id: the points it gives are added to the character.</summary>
        public static short Reward(Character c, ushort Id, ushort ProcessId, DateTime Today)
        {
            NewDay(c, Today);
            AchieveFacts r = Find(Id);
            if (r == null)
                return INVALID_ACHIEVE;
            if (ProcessId != r.ProcessId)
                return INVALID_ACHIEVEPROCESS;
            SYN_ACHIEVE_INFO a;
            c.Achieves.TryGetValue(Id, out a);
            if (a.ProcessId == ProcessId)
                return ALREADYUPDATE_ACHIEVEPROCESS;
            if (a.Progress < r.Progress)
                return INVALID_ACHIEVEPROCESS;
            a.AchieveId = Id;
            a.ProcessId = ProcessId;
            c.Achieves[Id] = a;
            c.Points[POINT_TYPE] = c.Point(POINT_TYPE) + r.RewardPoint;
            for (int i = 0; i < r.RewardPointTypes.Length; ++i)
                c.Points[r.RewardPointTypes[i]] = c.Point(r.RewardPointTypes[i]) + r.RewardAmounts[i];
            return Rtn.SUCCESS;
        }
    }

    /// <summary>Coupon codes: each known code once per character, EERROR_CODE's coupon group otherwise.</summary>
    public static class Coupons
    {
        public const short INVALID_COUPON = -3500;
        public const short ALREADYUSED_COUPON = -3502;

        public static readonly string[] Codes = { "WELCOME2026" };

        public static short Use(Character c, string Code)
        {
            string code = (Code ?? string.Empty).Trim().ToUpperInvariant();
            if (Array.IndexOf(Codes, code) < 0)
                return INVALID_COUPON;
            if (!c.Coupons.Add(code))
                return ALREADYUSED_COUPON;
            return Rtn.SUCCESS;
        }
    }

    public partial class Character
    {
        /// <summary>The coupon codes this character has used.</summary>
        public readonly HashSet<string> Coupons = new HashSet<string>();
    }

    public partial class Server
    {
        /// <summary>After ANS_ENTERMAP: the day's connect achievement is fulfilled, then ANS_ACHIEVELIST with the hero's
        /// achievements and the seconds to the next day.</summary>
        private void AchieveList(Link Link)
        {
            Character c = Link.Hero;
            if (c == null)
                return;
            Achievements.Enter(c, DateTime.Today);
            ANS_ACHIEVELIST ans = new ANS_ACHIEVELIST();
            ans.Header = Head(CMD.ANS_ACHIEVELIST, Rtn.SUCCESS);
            ans.InitTime = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
            ans.AchieveNum = (ushort)c.Achieves.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (SYN_ACHIEVE_INFO a in c.Achieves.Values)
                writer.Write(a);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_ACHIEVELIST " + ans.AchieveNum + " achievements");
        }

        /// <summary>REQ_REWARDACHIEVE → ANS_REWARDACHIEVE with the process taken and the new balances of its points.</summary>
        private void RewardAchieve(Link Link, REQ_REWARDACHIEVE Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Achievements.Reward(c, Req.AchieveId, Req.ProcessId, DateTime.Today);
            ANS_REWARDACHIEVE ans = new ANS_REWARDACHIEVE();
            ans.Header = Head(CMD.ANS_REWARDACHIEVE, result);
            ans.AchieveId = Req.AchieveId;
            ans.ProcessId = Req.ProcessId;
            List<POINT_INFO> points = new List<POINT_INFO>();
            if (result == Rtn.SUCCESS)
            {
                AchieveFacts r = Achievements.Find(Req.AchieveId);
                points.Add(new POINT_INFO { Type = Achievements.POINT_TYPE, Balance = c.Point(Achievements.POINT_TYPE) });
                foreach (ushort t in r.RewardPointTypes)
                    points.Add(new POINT_INFO { Type = t, Balance = c.Point(t) });
            }
            ans.PointNum = (ushort)points.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (POINT_INFO p in points)
                writer.Write(p);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_REWARDACHIEVE achieve " + Req.AchieveId + " process " + Req.ProcessId + " rtn " + result);
        }

        /// <summary>After ANS_ENTERMAP: ANS_ATTENDLIST with both books as they stand today.</summary>
        private void AttendList(Link Link)
        {
            Character c = Link.Hero;
            if (c == null)
                return;
            ushort[] books = { Attendance.DAILY, Attendance.WEEKLY };
            ANS_ATTENDLIST ans = new ANS_ATTENDLIST();
            ans.Header = Head(CMD.ANS_ATTENDLIST, Rtn.SUCCESS);
            ans.AttendInfoNum = (ushort)books.Length;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (ushort id in books)
            {
                ATTEND_INFO info = new ATTEND_INFO();
                info.Id = id;
                info.Attend = Attendance.Book(c, id, DateTime.Today).Attend;
                info.bReward = (byte)(Attendance.CanTake(c, id, DateTime.Today) ? 1 : 0);
                writer.Write(info);
            }
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_ATTENDLIST " + ans.AttendInfoNum + " books");
        }

        /// <summary>REQ_ATTENDREWARD → ANS_ATTENDREWARD with the day taken (or the rule's code).</summary>
        private void AttendReward(Link Link, REQ_ATTENDREWARD Req)
        {
            Character c = Link.Hero;
            uint attend = 0;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Attendance.Take(c, Req.Id, DateTime.Today, out attend);
            ANS_ATTENDREWARD ans = new ANS_ATTENDREWARD();
            ans.Header = Head(CMD.ANS_ATTENDREWARD, result);
            ans.Id = Req.Id;
            ans.Attend = attend;
            Answer(Link, ans, "book " + Req.Id + " day " + attend + " rtn " + result);
        }

        /// <summary>REQ_RECVCOUPON → ANS_RECVCOUPON (a bare header with the result).</summary>
        private void RecvCoupon(Link Link, REQ_RECVCOUPON Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Coupons.Use(c, Req.szSerial);
            ANS_RECVCOUPON ans = new ANS_RECVCOUPON();
            ans.Header = Head(CMD.ANS_RECVCOUPON, result);
            Answer(Link, ans, "'" + Req.szSerial + "' rtn " + result);
        }
    }
}
