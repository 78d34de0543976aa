// The stand-in game server, achievements, attendance and events (job 11): the hero's attendance books when it enters a
// field (ANS_ATTENDLIST), taking the day's attendance reward, and coupon codes. The books are the client's attenddef rows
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
