// The stand-in game server, achievements, attendance and events: the hero's achievements (ANS_ACHIEVELIST on
// entering a field and after the day's attendance, SYN_ACHIEVEINFO when a coupon or a level-up moves one) and attendance books (ANS_ATTENDLIST) when it enters a
// field, taking an achievement's reward and the day's attendance reward (credited as its attendrewardlist row says),
// coupon codes (their rewards sent to the mailbox), and exchanging achievement points
// for gold. The achievements are the client's achievedef/achieveprocess/achievereward rows. The books are the client's attenddef rows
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

        /// <summary>The reward row of the day taken (the book's attendrewardlist rows in day order, wrapped at their count
        /// as the client shows them).</summary>
        public static SAttendReward? Reward(ushort Id, uint Attend)
        {
            int max = Data.Tables.GetAttendRewardMax(Id);
            return max == 0 ? null : Data.Tables.GetAttendReward(Id, (ushort)(Attend % max));
        }
    }

    /// <summary>One step of an achievement (an achieveprocess row): its target, the achievement points it gives
    /// (RewardPoint, EPOINT_TYPE.EPOINT_POINT) and its achievereward rows (points only: type and amount).</summary>
    public class AchieveStep
    {
        public ushort ProcessId;
        public uint Progress, RewardPoint;
        public ushort[] RewardPointTypes = new ushort[0];
        public long[] RewardAmounts = new long[0];
    }

    /// <summary>Where an achievement's progress comes from in the server's state.</summary>
    public enum AchieveSource { None, Level, Equipped, Friends, Coupons, DailyAttends }

    /// <summary>What the server knows of an achievement row (achievedef): its steps in order (the process chain),
    /// where its progress comes from, and whether it is a daily one (emptied on a new day).</summary>
    public class AchieveFacts
    {
        public ushort Id;
        public bool Daily;
        public AchieveSource Source;
        public AchieveStep[] Steps;
    }

    public partial class Character
    {
        /// <summary>The hero's achievements: the last process taken (0: none yet) and the progress, by achievement id.</summary>
        public readonly Dictionary<ushort, SYN_ACHIEVE_INFO> Achieves = new Dictionary<ushort, SYN_ACHIEVE_INFO>();
        public DateTime AchieveDay = DateTime.MinValue;
    }

    /// <summary>
    /// The achievement rules: the daily achievement 1 ("오늘 출석하기", one step with target 1) is fulfilled by taking the
    /// day's attendance reward; the hero achievements (categories 0-4) and the attendance event achievement (category
    /// 10) count what the state holds (level, worn items, friends, coupons used, days in the daily attendance book; the
    /// combat one has no count here), the growth plan's (category 17) the level. A step's reward is taken once, in the
    /// chain's order, when the progress has reached its target. A new day empties the daily achievements.
    /// </summary>
    public static class Achievements
    {
        public const short INVALID_ACHIEVE = -2700;
        public const short INVALID_ACHIEVEPROCESS = -2701;
        public const short ALREADYUPDATE_ACHIEVEPROCESS = -2702;
        public const ushort CONNECT = 1, LEVEL = 101, KILL = 111, EQUIP = 121, FRIEND = 131, COUPON = 141, ATTEND_EVENT = 201;
        public const ushort POINT_TYPE = 26;                  // EPOINT_TYPE.EPOINT_POINT, the daily tab's points
        public const ushort GOLD = 1;                         // EPOINT_TYPE.GOLD

        private static AchieveStep Step(ushort ProcessId, uint Progress, ushort PointType, long Amount, uint RewardPoint = 0)
        {
            return new AchieveStep { ProcessId = ProcessId, Progress = Progress, RewardPoint = RewardPoint,
                RewardPointTypes = new[] { PointType }, RewardAmounts = new[] { Amount } };
        }

        public static readonly AchieveFacts[] Rows =
        {
            new AchieveFacts { Id = CONNECT, Daily = true, Steps = new[] { Step(1, 1, GOLD, 100, 10) } },
            new AchieveFacts { Id = LEVEL, Source = AchieveSource.Level, Steps = new[] { Step(101, 1, GOLD, 100), Step(102, 5, GOLD, 500) } },
            new AchieveFacts { Id = KILL, Steps = new[] { Step(111, 10, GOLD, 200) } },
            new AchieveFacts { Id = EQUIP, Source = AchieveSource.Equipped, Steps = new[] { Step(121, 1, GOLD, 100), Step(122, 2, GOLD, 200) } },
            new AchieveFacts { Id = FRIEND, Source = AchieveSource.Friends, Steps = new[] { Step(131, 1, GOLD, 100) } },
            new AchieveFacts { Id = COUPON, Source = AchieveSource.Coupons, Steps = new[] { Step(141, 1, POINT_TYPE, 90) } },
            new AchieveFacts { Id = ATTEND_EVENT, Source = AchieveSource.DailyAttends,
                Steps = new[] { Step(201, 1, GOLD, 100), Step(202, 3, GOLD, 300), Step(203, 7, GOLD, 700) } },
            new AchieveFacts { Id = 21, Source = AchieveSource.Level,         // the growth plan's (cashproductitemlist product 5)
                Steps = new[] { Step(21, 2, (ushort)EPOINT_TYPE.CASH, 50), Step(22, 5, (ushort)EPOINT_TYPE.CASH, 100), Step(23, 10, (ushort)EPOINT_TYPE.CASH, 200) } },
        };

        public static AchieveFacts Find(ushort Id)
        {
            return Array.Find(Rows, r => r.Id == Id);
        }

        public static AchieveStep FindStep(ushort Id, ushort ProcessId)
        {
            AchieveFacts r = Find(Id);
            return r == null ? null : Array.Find(r.Steps, p => p.ProcessId == ProcessId);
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

        /// <summary>The day's attendance taken: the day's attendance achievement reaches its target.</summary>
        public static void Attend(Character c, DateTime Today)
        {
            NewDay(c, Today);
            SYN_ACHIEVE_INFO a;
            c.Achieves.TryGetValue(CONNECT, out a);
            a.AchieveId = CONNECT;
            a.Progress = Math.Max(a.Progress, 1u);
            c.Achieves[CONNECT] = a;
        }

        /// <summary>What the state counts for an achievement's source.</summary>
        public static uint Count(State s, Character c, AchieveSource Source, DateTime Today)
        {
            switch (Source)
            {
                case AchieveSource.Level: return c.Lev;
                case AchieveSource.Equipped: return (uint)c.Items.FindAll(i => i.Pos < Character.BagStart).Count;
                case AchieveSource.Friends: return s == null ? 0u : (uint)s.FriendsOf(c).Count;
                case AchieveSource.Coupons: return (uint)c.Coupons.Count;
                case AchieveSource.DailyAttends: return c.Attends.ContainsKey(Attendance.DAILY) ? c.Attends[Attendance.DAILY].Attend : 0u;
            }
            return 0;
        }

        /// <summary>Brings the counted achievements up to the state; the ones whose progress changed (a count that
        /// is still 0 and has no record is left out).</summary>
        public static List<ushort> Update(State s, Character c, DateTime Today)
        {
            NewDay(c, Today);
            List<ushort> changed = new List<ushort>();
            foreach (AchieveFacts r in Rows)
            {
                if (r.Source == AchieveSource.None)
                    continue;
                uint n = Count(s, c, r.Source, Today);
                SYN_ACHIEVE_INFO a;
                bool known = c.Achieves.TryGetValue(r.Id, out a);
                if (a.Progress == n || (!known && n == 0))
                    continue;
                a.AchieveId = r.Id;
                a.Progress = n;
                c.Achieves[r.Id] = a;
                changed.Add(r.Id);
            }
            return changed;
        }

        /// <summary>Takes ProcessId's reward of achievement Id: the points it gives are added to the character.</summary>
        public static short Reward(Character c, ushort Id, ushort ProcessId, DateTime Today)
        {
            NewDay(c, Today);
            AchieveFacts r = Find(Id);
            if (r == null)
                return INVALID_ACHIEVE;
            SYN_ACHIEVE_INFO a;
            c.Achieves.TryGetValue(Id, out a);
            int taken = Array.FindIndex(r.Steps, p => p.ProcessId == a.ProcessId);     // -1: none taken yet
            int asked = Array.FindIndex(r.Steps, p => p.ProcessId == ProcessId);
            if (asked < 0)
                return INVALID_ACHIEVEPROCESS;
            if (asked <= taken)
                return ALREADYUPDATE_ACHIEVEPROCESS;
            AchieveStep step = r.Steps[asked];
            if (asked != taken + 1 || a.Progress < step.Progress)
                return INVALID_ACHIEVEPROCESS;
            a.AchieveId = Id;
            a.ProcessId = ProcessId;
            c.Achieves[Id] = a;
            if (step.RewardPoint > 0)
                c.Points[POINT_TYPE] = c.Point(POINT_TYPE) + step.RewardPoint;
            for (int i = 0; i < step.RewardPointTypes.Length; ++i)
                c.Points[step.RewardPointTypes[i]] = c.Point(step.RewardPointTypes[i]) + step.RewardAmounts[i];
            return Rtn.SUCCESS;
        }
    }

    /// <summary>Exchanging points (pointdef's exchange columns): EPOINT_POINT for gold, one for one, at least 100 at a time;
    /// EERROR_CODE's point group otherwise.</summary>
    public static class Exchanges
    {
        public const short INVALID_POINT = -1700;
        public const short NOTENOUGH_POINT = -1699;
        public const short CANTEXCHANGE_POINT = -1698;

        public struct Rule { public ushort Type, ExchangeType; public float Rate; public long MinPoint; }

        public static readonly Rule[] Rules = { new Rule { Type = Achievements.POINT_TYPE, ExchangeType = Achievements.GOLD, Rate = 1.0f, MinPoint = 100 } };

        /// <summary>Exchanges Point of Type: Type goes down by Point, its exchange type up by Point times the rate.</summary>
        public static short Exchange(Character c, ushort Type, long Point, out ushort ExchangeType)
        {
            int n = Array.FindIndex(Rules, r => r.Type == Type);
            ExchangeType = n < 0 ? (ushort)0 : Rules[n].ExchangeType;
            if (n < 0)
                return INVALID_POINT;
            if (Point < Rules[n].MinPoint)
                return CANTEXCHANGE_POINT;
            if (c.Point(Type) < Point)
                return NOTENOUGH_POINT;
            c.Points[Type] = c.Point(Type) - Point;
            c.Points[ExchangeType] = c.Point(ExchangeType) + (long)(Point * Rules[n].Rate);
            return Rtn.SUCCESS;
        }
    }

    /// <summary>Coupon codes: each known code once per character, its reward sent to the mailbox; EERROR_CODE's coupon group
    /// otherwise.</summary>
    public static class Coupons
    {
        public const short INVALID_COUPON = -3500;
        public const short ALREADYUSED_COUPON = -3502;

        /// <summary>The known codes and what each one's letter carries.</summary>
        public static readonly Dictionary<string, POST_ITEM[]> Codes = new Dictionary<string, POST_ITEM[]>
        {
            { "WELCOME2026", new[] { new POST_ITEM { Type = (ushort)EPOSTITEM_TYPE.POINT, ItemId = Achievements.GOLD, Amount = 500 },
                                     new POST_ITEM { Type = (ushort)EPOSTITEM_TYPE.ITEM, ItemId = 7003, Amount = 5 },
                                     new POST_ITEM { Type = (ushort)EPOSTITEM_TYPE.POINT, ItemId = (ushort)EPOINT_TYPE.POINT_EXPBOOSTER, Amount = 100 } } },
        };

        public static short Use(State s, Character c, string Code)
        {
            string code = (Code ?? string.Empty).Trim().ToUpperInvariant();
            if (!Codes.ContainsKey(code))
                return INVALID_COUPON;
            if (!c.Coupons.Add(code))
                return ALREADYUSED_COUPON;
            s.AddPost(c, "운영자", "쿠폰 보상", "쿠폰 " + code + "의 보상입니다.", Codes[code]);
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
        /// <summary>On entering a field and after the day's attendance: ANS_ACHIEVELIST with the hero's achievements and
        /// the seconds to the next day.</summary>
        private void AchieveList(Link Link)
        {
            Character c = Link.Hero;
            if (c == null)
                return;
            Achievements.Update(m_State, c, DateTime.Today);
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
                AchieveStep step = Achievements.FindStep(Req.AchieveId, Req.ProcessId);
                if (step.RewardPoint > 0)
                    points.Add(new POINT_INFO { Type = Achievements.POINT_TYPE, Balance = c.Point(Achievements.POINT_TYPE) });
                foreach (ushort t in step.RewardPointTypes)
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
            if (result == Rtn.SUCCESS)
            {
                AttendRewardGiven(Link, Attendance.Reward(Req.Id, attend));
                Achievements.Attend(c, DateTime.Today);
                AchieveList(Link);
            }
        }

        /// <summary>The day's reward as its row says (RewardGiven).</summary>
        private void AttendRewardGiven(Link Link, SAttendReward? Reward)
        {
            if (Reward == null)
                return;
            SAttendReward r = Reward.Value;
            RewardGiven(Link, r.Type, r.ItemId, r.Amount, "출석 체크", "출석 보상", (r.Attend + 1) + "일째 출석 보상입니다.");
        }

        /// <summary>A reward row's gift (its EPROPERTY_TYPE): points onto the hero's points (SYN_UPDATEPOINT), an item by
        /// mail (a letter From, with its Title and Text).</summary>
        private void RewardGiven(Link Link, ushort Type, ushort ItemId, uint Amount, string From, string Title, string Text)
        {
            if (Type == (ushort)EPROPERTY_TYPE.POINT)
                AddPoint(Link, ItemId, Amount);
            else if (Type == (ushort)EPROPERTY_TYPE.ITEM)
                m_State.AddPost(Link.Hero, From, Title, Text, new POST_ITEM { Type = (ushort)EPOSTITEM_TYPE.ITEM, ItemId = ItemId, Amount = Amount });
        }

        /// <summary>REQ_RECVCOUPON → ANS_RECVCOUPON (a bare header with the result); the code's reward is in the mailbox.</summary>
        private void RecvCoupon(Link Link, REQ_RECVCOUPON Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Coupons.Use(m_State, c, Req.szSerial);
            ANS_RECVCOUPON ans = new ANS_RECVCOUPON();
            ans.Header = Head(CMD.ANS_RECVCOUPON, result);
            Answer(Link, ans, "'" + Req.szSerial + "' rtn " + result);
            if (result == Rtn.SUCCESS)
                AchievesChanged(Link);
        }

        /// <summary>After a change of the state that achievements count: SYN_ACHIEVEINFO for each one whose progress moved.</summary>
        private void AchievesChanged(Link Link)
        {
            Character c = Link.Hero;
            foreach (ushort id in Achievements.Update(m_State, c, DateTime.Today))
            {
                SYN_ACHIEVEINFO syn = new SYN_ACHIEVEINFO();
                syn.Header = Head(CMD.SYN_ACHIEVEINFO, Rtn.SUCCESS);
                syn.AchieveInfo = c.Achieves[id];
                Answer(Link, syn, "achieve " + id + " progress " + syn.AchieveInfo.Progress);
            }
        }

        /// <summary>REQ_EXCHANGEPOINT → ANS_EXCHANGEPOINT with both balances (or the rule's code).</summary>
        private void ExchangePoint(Link Link, REQ_EXCHANGEPOINT Req)
        {
            Character c = Link.Hero;
            ushort exchangeType = 0;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Exchanges.Exchange(c, Req.Type, Req.Point, out exchangeType);
            ANS_EXCHANGEPOINT ans = new ANS_EXCHANGEPOINT();
            ans.Header = Head(CMD.ANS_EXCHANGEPOINT, result);
            ans.Type = Req.Type;
            ans.ExchangeType = exchangeType;
            if (c != null)
            {
                ans.Balance = c.Point(Req.Type);
                ans.ExchangeBalance = c.Point(exchangeType);
            }
            Answer(Link, ans, "point " + Req.Type + " x" + Req.Point + " rtn " + result);
        }
    }
}
