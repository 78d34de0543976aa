// The stand-in game server, growth: the hero's points, stats and gear score that the status windows show (sent
// when the hero enters a field and after each change), learning a skill and resetting it for its steps' skill points (the
// skill learn window), receiving the rest exp (the rest exp window), raising a monster of the collection (the monster
// collection window) and registering a transform (the transform window). It knows the skill, rest exp price, collection and transform rows of the client's
// data tables (skilldef, skilllearn, characterexpprice, bootydef, bootyexptable, bootyexppricetable, transformdef) by
// the few facts its answers need; the stats are the class's base plus its growth per level. Its own rules (Levels): the
// exp a hero gains raises its level at each level's need (the client's maxpointlist rows of the exp type), carries the
// rest and gives a skill point a level (SYN_CHARACTERLEVELUP, the new stats and the achievements it moves follow); the
// exp gained fills the transform points (TP), which a transform of the registered transform spends (REQ_TRANSFORM, for its transformdef
// row's time); time spent logged out gives rest exp (10% of a full rest a minute, the rest rate's share of the level's
// need); the exp booster's use (REQ_USEPOINT, the pointuse row EXP1000POINT) takes its cost of booster points and gives
// 1000 exp.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Character
    {
        /// <summary>The skills learned (SSkillDEF ids), one step of each skill group.</summary>
        public List<ushort> Skills = new List<ushort>();

        /// <summary>Exp in the current level (CHARACTER_INFO.Exp).</summary>
        public long Exp;

        /// <summary>The monster collection: each collected monster's level (SBootyDEF id of a monster booty).</summary>
        public Dictionary<ushort, byte> Collection = new Dictionary<ushort, byte>();

        /// <summary>The transforms the character has (booty id, level: a new character has the first one at level 1) and
        /// the one it has registered (0: none).</summary>
        public Dictionary<ushort, byte> Transforms = new Dictionary<ushort, byte> { { 9601, 1 } };
        public ushort TransformId;

        /// <summary>Rest exp waiting to be received, and how long the hero rested (percent of a full rest, 0-100).</summary>
        public long RestExp;
        public ushort RestExpRate;

        /// <summary>When the hero last left the game (its rest exp is counted from it on its next entry); null while in it.</summary>
        public DateTime? LeftAt;

        /// <summary>Transform points (CHARACTER_INFO.CurTp), and whether the hero is transformed now.</summary>
        public int Tp;
        public bool Transformed;
    }

    /// <summary>The level rules: each level's exp need, the levels an exp gain makes, the TP it fills, the rest exp of
    /// time spent logged out.</summary>
    public static class Levels
    {
        public const long SkillPointsPerLevel = 1;
        public const int MaxTp = 100;
        /// <summary>Percent of a full rest for each whole minute spent logged out.</summary>
        public const int RestRatePerMinute = 10;

        /// <summary>The exp need of each level (the client's maxpointlist rows of the exp type, the row at the level's
        /// place from level 0); the last row's level is the highest.</summary>
        private static List<SMaxPoint> Rows
        {
            get { return Data.Tables.GetMaxPointTable((ushort)EPOINT_TYPE.Exp) ?? new List<SMaxPoint>(); }
        }

        public static long Need(ushort Lev)
        {
            List<SMaxPoint> rows = Rows;
            return Lev < rows.Count ? rows[Lev].MaxPoint : 0;
        }

        /// <summary>Adds the exp: while it reaches the level's need and a next level has a row, the level rises and the
        /// rest carries (at the highest level it stops at the need); a skill point a level; the TP fills by the exp.</summary>
        public static void Gain(Character c, long Exp)
        {
            List<SMaxPoint> rows = Rows;
            c.Exp += Exp;
            while (c.Lev + 1 < rows.Count && c.Exp >= rows[c.Lev].MaxPoint)
            {
                c.Exp -= rows[c.Lev].MaxPoint;
                c.Lev++;
                c.Points[SkillPointType] = c.Point(SkillPointType) + SkillPointsPerLevel;
            }
            if (c.Lev + 1 >= rows.Count && c.Lev < rows.Count)
                c.Exp = Math.Min(c.Exp, rows[c.Lev].MaxPoint);
            c.Tp = (int)Math.Min(MaxTp, c.Tp + Exp);
        }

        /// <summary>Time spent logged out: RestRatePerMinute of a full rest a whole minute (up to 100%); the rest exp
        /// waiting is the rest rate's share of the level's need.</summary>
        public static void Rest(Character c, TimeSpan Away)
        {
            int minutes = (int)Math.Min(100, Math.Max(0, Away.TotalMinutes));
            if (minutes == 0)
                return;
            c.RestExpRate = (ushort)Math.Min(100, c.RestExpRate + minutes * RestRatePerMinute);
            c.RestExp = Need(c.Lev) * c.RestExpRate / 100;
        }

        private const ushort SkillPointType = (ushort)EPOINT_TYPE.SKILL;
    }

    /// <summary>EERROR_CODE's members that growth's answers use, as they cross the wire (see Rtn).</summary>
    public static class GrowthRtn
    {
        public const short NOTFOUND_CHARACTERRESTEXP = -1214;
        public const short NOTFOUND_CHARACTERRESTEXPPRICE = -1215;
        public const short INVALID_SKILL = -1500;
        public const short INVALID_CHARACTER_CLASS = -1508;
        public const short INVALID_CHARACTER_LEVEL = -1509;
        public const short NOTENOUGH_SKILLPOINT = -1510;
        public const short NOTENOUGH_SKILLMONEY = -1511;
        public const short INVALID_POINT = -1700;
        public const short NOTENOUGH_POINT = -1701;
        public const short INVALID_TRANSFORM = -1900;
        public const short NOTENOUGH_TRANSFORMPOINT = -1901;
        public const short ALREADY_TRANSFORMED = -1902;
        public const short INVALID_BOOTY = -2900;
        public const short MAXLEVELUP_BOOTY = -2905;
    }

    public partial class Server
    {
        private const ushort GoldType = (ushort)EPOINT_TYPE.GOLD, SkillPointType = (ushort)EPOINT_TYPE.SKILL;

        /// <summary>A skill of the data tables: its SSkillDEF group and step and gear score, its SSkillLearn row.</summary>
        public struct SkillRow
        {
            public ushort Id;
            public ushort Class;
            public ushort GroupId;
            public ushort Step;
            public uint GearScore;
            public ushort Lev;
            public uint Money;
            public uint SkillPoint;
        }

        /// <summary>One group of two steps for each class (skilldef, skilllearn).</summary>
        public static readonly SkillRow[] SkillRows =
        {
            new SkillRow { Id = 9101, Class = 1, GroupId = 91, Step = 1, GearScore = 10, Lev = 1, Money = 100, SkillPoint = 1 },
            new SkillRow { Id = 9102, Class = 1, GroupId = 91, Step = 2, GearScore = 20, Lev = 5, Money = 200, SkillPoint = 2 },
            new SkillRow { Id = 9201, Class = 2, GroupId = 92, Step = 1, GearScore = 10, Lev = 1, Money = 100, SkillPoint = 1 },
            new SkillRow { Id = 9202, Class = 2, GroupId = 92, Step = 2, GearScore = 20, Lev = 5, Money = 200, SkillPoint = 2 },
            new SkillRow { Id = 9301, Class = 3, GroupId = 93, Step = 1, GearScore = 10, Lev = 1, Money = 100, SkillPoint = 1 },
            new SkillRow { Id = 9302, Class = 3, GroupId = 93, Step = 2, GearScore = 20, Lev = 5, Money = 200, SkillPoint = 2 },
        };

        /// <summary>A way to receive the rest exp (characterexpprice): its price (MinPrice..MaxPrice by the rest rate; the
        /// free way's row names LUNA, the point row the client has, the other gold) and the bonus on the rest exp.</summary>
        public struct ExpPriceRow
        {
            public ushort Id;
            public int MinPrice, MaxPrice;
            public float ExpBonus;
        }

        /// <summary>Free as it is, or half as much again for gold.</summary>
        public static readonly ExpPriceRow[] ExpPriceRows =
        {
            new ExpPriceRow { Id = 1, MinPrice = 0, MaxPrice = 0, ExpBonus = 0f },
            new ExpPriceRow { Id = 2, MinPrice = 100, MaxPrice = 1000, ExpBonus = 0.5f },
        };

        /// <summary>
        /// Each class's base stats and growth per level: physical attack, physical defence, magic attack, magic
        /// defence, hit, dodge (by class 1-3: warrior, ranger, mage).
        /// </summary>
        private static readonly float[][] StatBase =
        {
            new float[] { 20, 15, 5, 10, 100, 50 },
            new float[] { 18, 10, 5, 10, 110, 60 },
            new float[] { 5, 8, 22, 15, 100, 50 },
        };
        private static readonly float[][] StatPerLev =
        {
            new float[] { 4, 3, 1, 2, 2, 1 },
            new float[] { 4, 2, 1, 2, 3, 2 },
            new float[] { 1, 2, 5, 3, 2, 1 },
        };

        /// <summary>Rates every class has (fractions): critical chance and critical damage.</summary>
        private const float CriticalRate = 0.05f, CriticalDamage = 0.5f;

        /// <summary>A monster of the collection (bootydef, bootyexptable, bootyexppricetable): its highest level and the
        /// cash price of each level up (Price[level now]).</summary>
        public struct CollectRow
        {
            public ushort Id;
            public byte MaxLev;
            public long[] Price;
        }

        public static readonly CollectRow[] CollectRows =
        {
            new CollectRow { Id = 9501, MaxLev = 3, Price = new long[] { 10, 20, 30 } },
            new CollectRow { Id = 9502, MaxLev = 3, Price = new long[] { 10, 20, 30 } },
        };

        /// <summary>Whether the hero may raise a collected monster's level with this point type: a monster of the
        /// collection below its highest level, priced in cash, and the cash for it.</summary>
        public static short CheckCollectLevelUp(Character c, ushort BootyId, ushort PriceType)
        {
            CollectRow? row = null;
            foreach (CollectRow r in CollectRows)
                if (r.Id == BootyId)
                    row = r;
            if (row == null)
                return GrowthRtn.INVALID_BOOTY;
            byte lev;
            c.Collection.TryGetValue(BootyId, out lev);
            if (lev >= row.Value.MaxLev)
                return GrowthRtn.MAXLEVELUP_BOOTY;
            if (PriceType != (ushort)EPOINT_TYPE.CASH)
                return GrowthRtn.INVALID_POINT;
            if (c.Point(PriceType) < row.Value.Price[lev])
                return GrowthRtn.NOTENOUGH_POINT;
            return Rtn.SUCCESS;
        }

        /// <summary>The price of a way to receive rest exp (as CRestExpWindow.GetExpPrice): MaxPrice by the rest rate
        /// in percent, within MinPrice..MaxPrice.</summary>
        public static int RestExpPrice(ExpPriceRow Row, ushort RestExpRate)
        {
            if (RestExpRate <= 0)
                return Row.MinPrice;
            return Math.Min(Row.MaxPrice, Math.Max(Row.MinPrice, (int)(Row.MaxPrice * (RestExpRate / 100f))));
        }

        private static SkillRow? FindSkill(ushort Id)
        {
            foreach (SkillRow s in SkillRows)
                if (s.Id == Id)
                    return s;
            return null;
        }

        /// <summary>The hero's stats: its class's base plus the growth per level above the first.</summary>
        public static SYN_CHARACTERSTAT Stats(Character c)
        {
            int k = Math.Max(1, Math.Min(StatBase.Length, (int)c.Class)) - 1;
            int lev = Math.Max(1, (int)c.Lev) - 1;
            float[] v = new float[StatBase[k].Length];
            for (int i = 0; i < v.Length; ++i)
                v[i] = StatBase[k][i] + StatPerLev[k][i] * lev;

            SYN_CHARACTERSTAT syn = new SYN_CHARACTERSTAT();
            syn.Header = Head(CMD.SYN_CHARACTERSTAT, Rtn.SUCCESS);
            syn.Id = (uint)c.Idx;
            syn.PhyAttack = v[0];
            syn.PhyDefense = v[1];
            syn.MagAttack = v[2];
            syn.MagDefense = v[3];
            syn.Hit = v[4];
            syn.Dodge = v[5];
            syn.Critical = CriticalRate;
            syn.CriticalAttack = CriticalDamage;
            return syn;
        }

        /// <summary>The hero's gear score: 10 a level, and the learned skills' own scores.</summary>
        public static SYN_CHARACTERGEARSCORE GearScore(Character c)
        {
            SYN_CHARACTERGEARSCORE syn = new SYN_CHARACTERGEARSCORE();
            syn.Header = Head(CMD.SYN_CHARACTERGEARSCORE, Rtn.SUCCESS);
            syn.Id = (uint)c.Idx;
            syn.LevScore = 10u * c.Lev;
            foreach (ushort id in c.Skills)
            {
                SkillRow? s = FindSkill(id);
                if (s != null)
                    syn.SkillScore += s.Value.GearScore;
            }
            return syn;
        }

        /// <summary>A character's gear score as the hero menu adds it up from GearScore's parts; the one that character info
        /// and the rankings show.</summary>
        public static uint TotalGearScore(Character c)
        {
            SYN_CHARACTERGEARSCORE s = GearScore(c);
            return s.LevScore + s.SkillScore + s.AstraScore + s.ItemScore + s.WingScore;
        }

        /// <summary>ANS_CHARACTERINFO's growth part: the rest exp waiting (with that of the time since the hero left) and the
        /// count of booty records (WriteGrowthBooty); a new character's first skill points, those of its level (a skill
        /// point a level above the first), go into its points (which the answer carries).</summary>
        private void GrowthInfo(Character c, ref ANS_CHARACTERINFO Ans)
        {
            if (!c.Points.ContainsKey(SkillPointType))
                c.Points[SkillPointType] = (c.Lev - 1) * Levels.SkillPointsPerLevel;
            if (c.LeftAt != null)
                Levels.Rest(c, DateTime.UtcNow - c.LeftAt.Value);
            c.LeftAt = null;
            Ans.RestExp = c.RestExp;
            Ans.RestExpRate = c.RestExpRate;
            Ans.BootyNum = (ushort)(c.Transforms.Count + c.Collection.Count + c.Astras.Count + c.WingCostumes.Count + FighterOf(c).Booty.Count);
            Ans.bWingInfo = 1;
        }

        /// <summary>After ANS_ENTERMAP (whose character info carries the points, transforms, collected monsters and learned
        /// skills): the hero's stats and gear score.</summary>
        private void GrowthIn(Link Link)
        {
            Character c = Link.Hero;
            if (c == null)
                return;
            SYN_CHARACTERSTAT stat = Stats(c);
            Answer(Link, stat, "id " + stat.Id + " phy " + stat.PhyAttack + "/" + stat.PhyDefense + " mag " + stat.MagAttack + "/" + stat.MagDefense);
            SYN_CHARACTERGEARSCORE score = GearScore(c);
            Answer(Link, score, "lev " + score.LevScore + " skill " + score.SkillScore);
        }

        /// <summary>
        /// Whether the hero may learn Next (Cur 0: the first step of a group not learned yet; else the step after
        /// the learned Cur): a skill of its class, at its level, with the skill points and gold the row asks.
        /// </summary>
        public static short CheckLearnSkill(Character c, ushort Cur, ushort Next)
        {
            SkillRow? next = FindSkill(Next);
            if (next == null)
                return GrowthRtn.INVALID_SKILL;
            if (next.Value.Class != c.Class)
                return GrowthRtn.INVALID_CHARACTER_CLASS;
            if (Cur == 0)
            {
                if (next.Value.Step != 1 || c.Skills.Exists(id => FindSkill(id) != null && FindSkill(id).Value.GroupId == next.Value.GroupId))
                    return GrowthRtn.INVALID_SKILL;
            }
            else
            {
                SkillRow? cur = FindSkill(Cur);
                if (cur == null || !c.Skills.Contains(Cur) || cur.Value.GroupId != next.Value.GroupId || cur.Value.Step + 1 != next.Value.Step)
                    return GrowthRtn.INVALID_SKILL;
            }
            if (c.Lev < next.Value.Lev)
                return GrowthRtn.INVALID_CHARACTER_LEVEL;
            if (c.Point(SkillPointType) < next.Value.SkillPoint)
                return GrowthRtn.NOTENOUGH_SKILLPOINT;
            if (c.Point(GoldType) < next.Value.Money)
                return GrowthRtn.NOTENOUGH_SKILLMONEY;
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// REQ_LEARNSKILL → ANS_LEARNSKILL with the skill-point and gold balances after paying (and the new gear
        /// score), and the skill slot that held the learned step, which now holds the next; a refused request gets its
        /// code and changes nothing.
        /// </summary>
        private void LearnSkill(Link Link, REQ_LEARNSKILL Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : CheckLearnSkill(c, Req.CurSkillId, Req.NextSkillId);
            ANS_LEARNSKILL ans = new ANS_LEARNSKILL();
            ans.Header = Head(CMD.ANS_LEARNSKILL, result);
            ans.CurSkillId = Req.CurSkillId;
            ans.NextSkillId = Req.NextSkillId;
            int slot = result == Rtn.SUCCESS && Req.CurSkillId != 0 ? SkillSlot(c, Req.CurSkillId) : -1;
            ans.QuickSlotId = slot >= 0 ? slot : byte.MaxValue;     // the slot moved to the next step, else none (the client takes ids under 22)
            List<POINT_INFO> points = new List<POINT_INFO>();
            if (result == Rtn.SUCCESS)
            {
                SkillRow next = FindSkill(Req.NextSkillId).Value;
                c.Skills.Remove(Req.CurSkillId);
                c.Skills.Add(Req.NextSkillId);
                if (slot >= 0)
                    c.AstraSlots[(ushort)slot] = Req.NextSkillId;
                c.Points[SkillPointType] = c.Point(SkillPointType) - next.SkillPoint;
                c.Points[GoldType] = c.Point(GoldType) - next.Money;
                points.Add(new POINT_INFO { Type = (ushort)EPOINT_TYPE.SKILL, Balance = c.Point(SkillPointType) });
                points.Add(new POINT_INFO { Type = (ushort)EPOINT_TYPE.GOLD, Balance = c.Point(GoldType) });
            }
            ans.PointNum = (ushort)points.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (POINT_INFO p in points)
                writer.Write(p);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_LEARNSKILL " + Req.CurSkillId + " -> " + Req.NextSkillId + " slot " + ans.QuickSlotId + " rtn " + result);
            if (result == Rtn.SUCCESS)
            {
                SYN_CHARACTERGEARSCORE score = GearScore(c);
                Answer(Link, score, "lev " + score.LevScore + " skill " + score.SkillScore);
            }
        }

        /// <summary>
        /// Resets a learned skill: it is forgotten, the skill points of its group's steps up to it come back, and the
        /// skill slot that holds it is emptied (Slot: that slot, -1 none); a skill not learned gets the client's code.
        /// </summary>
        public static short ResetSkill(Character c, ushort SkillId, out int Slot)
        {
            Slot = -1;
            SkillRow? skill = FindSkill(SkillId);
            if (skill == null || !c.Skills.Contains(SkillId))
                return GrowthRtn.INVALID_SKILL;
            c.Skills.Remove(SkillId);
            foreach (SkillRow s in SkillRows)
                if (s.GroupId == skill.Value.GroupId && s.Step <= skill.Value.Step)
                    c.Points[SkillPointType] = c.Point(SkillPointType) + s.SkillPoint;
            Slot = SkillSlot(c, SkillId);
            if (Slot >= 0)
                c.AstraSlots[(ushort)Slot] = 0;
            return Rtn.SUCCESS;
        }

        /// <summary>The skill slot (0..4) that holds the skill, -1 none.</summary>
        private static int SkillSlot(Character c, ushort SkillId)
        {
            foreach (KeyValuePair<ushort, ushort> q in c.AstraSlots)
                if (q.Key <= SkillSlotLast && q.Value == SkillId)
                    return q.Key;
            return -1;
        }

        /// <summary>
        /// REQ_INITSKILL → ANS_INITSKILL (ResetSkill) with the skill-point balance and the slot it emptied (and the new
        /// gear score); a refused request gets its code and changes nothing.
        /// </summary>
        private void InitSkill(Link Link, REQ_INITSKILL Req)
        {
            Character c = Link.Hero;
            int slot = -1;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : ResetSkill(c, Req.SkillId, out slot);
            ANS_INITSKILL ans = new ANS_INITSKILL();
            ans.Header = Head(CMD.ANS_INITSKILL, result);
            ans.CurSkillId = Req.SkillId;
            ans.QuickSlotId = slot >= 0 ? slot : byte.MaxValue;     // the slot emptied (NextSkillId 0), else none
            ans.PointNum = (ushort)(result == Rtn.SUCCESS ? 1 : 0);
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            if (result == Rtn.SUCCESS)
                writer.Write(new POINT_INFO { Type = (ushort)EPOINT_TYPE.SKILL, Balance = c.Point(SkillPointType) });
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_INITSKILL " + Req.SkillId + " slot " + ans.QuickSlotId + " rtn " + result);
            if (result == Rtn.SUCCESS)
            {
                SYN_CHARACTERGEARSCORE score = GearScore(c);
                Answer(Link, score, "lev " + score.LevScore + " skill " + score.SkillScore);
            }
        }

        /// <summary>
        /// REQ_CHARACTERRESTEXP → ANS_CHARACTER_RESTEXP: the waiting rest exp, with the way's bonus, for the way's price
        /// in gold (the gold balance follows); then SYN_CHARACTEREXP with the hero's new exp. Without rest exp, with an
        /// unknown way or too little gold, the client's codes.
        /// </summary>
        private void CharacterRestExp(Link Link, REQ_CHARACTERRESTEXP Req)
        {
            Character c = Link.Hero;
            ExpPriceRow? row = null;
            foreach (ExpPriceRow r in ExpPriceRows)
                if (r.Id == Req.PriceId)
                    row = r;
            int price = row == null || c == null ? 0 : RestExpPrice(row.Value, c.RestExpRate);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : c.RestExp <= 0 ? GrowthRtn.NOTFOUND_CHARACTERRESTEXP
                : row == null ? GrowthRtn.NOTFOUND_CHARACTERRESTEXPPRICE : c.Point(GoldType) < price ? GrowthRtn.NOTENOUGH_POINT : Rtn.SUCCESS;
            ANS_CHARACTERRESTEXP ans = new ANS_CHARACTERRESTEXP();
            ans.Header = Head(CMD.ANS_CHARACTER_RESTEXP, result);
            ushort lev = c != null ? c.Lev : (ushort)0;
            int tp = c != null ? c.Tp : 0;
            if (result == Rtn.SUCCESS)
            {
                ans.Exp = (uint)(c.RestExp * (1f + row.Value.ExpBonus));
                Levels.Gain(c, ans.Exp);
                c.Points[GoldType] = c.Point(GoldType) - price;
                c.RestExp = 0;
                c.RestExpRate = 0;
                if (price > 0)
                {
                    ans.PointType = (ushort)EPOINT_TYPE.GOLD;
                    ans.PointBalance = c.Point(GoldType);
                }
            }
            Answer(Link, ans, "price " + Req.PriceId + " (" + price + " gold) exp " + ans.Exp + " rtn " + result);
            if (result == Rtn.SUCCESS)
                ExpGained(Link, c, 0, lev, tp);
        }

        /// <summary>The exp that the exp booster's use (pointuse EXP1000POINT) buys.</summary>
        public const long ExpBoosterExp = 1000;

        /// <summary>Whether the hero may make a point use: only the exp booster's (EXP1000POINT), with its pointuse row's cost.</summary>
        public static short CheckUsePoint(Character c, ushort Type)
        {
            SPointUse? use = Data.Tables.GetPointUse((EPOINTUSE_TYPE)Type);
            if (use == null || Type != (ushort)EPOINTUSE_TYPE.EPOINTUSE_TYPE_EXP1000POINT)
                return GrowthRtn.INVALID_POINT;
            if (c.Point(use.Value.PointType) < use.Value.PointBalance)
                return GrowthRtn.NOTENOUGH_POINT;
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// REQ_USEPOINT → ANS_USEPOINT: the use's pointuse row's cost is taken from its point (the booster's balance in
        /// the answer), and the hero gains the exp it buys (ExpBoosterExp); otherwise the client's codes.
        /// </summary>
        private void UsePoint(Link Link, REQ_USEPOINT Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : CheckUsePoint(c, Req.Type);
            ANS_USEPOINT ans = new ANS_USEPOINT();
            ans.Header = Head(CMD.ANS_USEPOINT, result);
            if (result == Rtn.SUCCESS)
            {
                SPointUse use = Data.Tables.GetPointUse((EPOINTUSE_TYPE)Req.Type).Value;
                c.Points[use.PointType] = c.Point(use.PointType) - use.PointBalance;
                ans.Type = use.PointType;
                ans.Balance = c.Point(use.PointType);
            }
            Answer(Link, ans, "use " + Req.Type + " rtn " + result + ", point " + ans.Type + " now " + ans.Balance);
            if (result == Rtn.SUCCESS)
                GainExp(Link, c, ExpBoosterExp);
        }

        /// <summary>The hero gains exp (Levels.Gain), and hears of it (ExpGained).</summary>
        private void GainExp(Link Link, Character c, long Exp)
        {
            ushort lev = c.Lev;
            int tp = c.Tp;
            Levels.Gain(c, Exp);
            ExpGained(Link, c, Exp, lev, tp);
        }

        /// <summary>
        /// After an exp gain (Shown: the exp its notice shows): SYN_CHARACTEREXP with the hero's exp now, SYN_CHARACTERTP
        /// when the TP changed, and when the level rose from WasLev, the new stats and gear score, the skill points
        /// (SYN_UPDATEPOINT), SYN_CHARACTERLEVELUP (the level, the exp in it, its need), whose checks see them, and the
        /// achievements that the level moved (AchievesChanged).
        /// </summary>
        private void ExpGained(Link Link, Character c, long Shown, ushort WasLev, int WasTp)
        {
            SYN_CHARACTEREXP exp = new SYN_CHARACTEREXP();
            exp.Header = Head(CMD.SYN_CHARACTEREXP, Rtn.SUCCESS);
            exp.Id = (uint)c.Idx;
            exp.Exp = (uint)Shown;
            exp.CurExp = c.Exp;
            Answer(Link, exp, "exp " + exp.Exp + " cur " + exp.CurExp);
            if (c.Tp != WasTp)
            {
                SYN_CHARACTERTP tp = new SYN_CHARACTERTP();
                tp.Header = Head(CMD.SYN_CHARACTERTP, Rtn.SUCCESS);
                tp.Id = (uint)c.Idx;
                tp.CurTp = c.Tp;
                tp.MaxTp = Levels.MaxTp;
                Answer(Link, tp, "tp " + tp.CurTp);
            }
            if (c.Lev == WasLev)
                return;
            SYN_CHARACTERSTAT stat = Stats(c);
            Answer(Link, stat, "id " + stat.Id + " phy " + stat.PhyAttack + "/" + stat.PhyDefense + " mag " + stat.MagAttack + "/" + stat.MagDefense);
            SYN_CHARACTERGEARSCORE score = GearScore(c);
            Answer(Link, score, "lev " + score.LevScore + " skill " + score.SkillScore);
            AddPoint(Link, SkillPointType, 0);     // the balance with the skill points that Levels.Gain gave
            SYN_CHARACTERLEVELUP up = new SYN_CHARACTERLEVELUP();
            up.Header = Head(CMD.SYN_CHARACTERLEVELUP, Rtn.SUCCESS);
            up.Id = (uint)c.Idx;
            up.Lev = c.Lev;
            up.Exp = (uint)c.Exp;
            up.MaxExp = Levels.Need(c.Lev);
            Answer(Link, up, "lev " + up.Lev + " exp " + up.Exp + "/" + up.MaxExp);
            AchievesChanged(Link);
        }

        /// <summary>The hero leaves the game (logout, back to the select, the connection closed): its rest begins, and the
        /// heroes of its field are told (PlayerOut).</summary>
        private void HeroLeaves(Link Link)
        {
            if (Link.Hero != null)
                Link.Hero.LeftAt = DateTime.UtcNow;
            PlayerOut(Link);
        }

        /// <summary>
        /// REQ_LEVELUP_BOOTY → ANS_LEVELUP_BOOTY: a monster of the collection one level up for its cash price, with its
        /// record and the cash balance; otherwise the client's codes.
        /// </summary>
        private void LevelUpBooty(Link Link, REQ_LEVELUP_BOOTY Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : CheckCollectLevelUp(c, Req.BootyId, Req.PriceType);
            ANS_LEVELUP_BOOTY ans = new ANS_LEVELUP_BOOTY();
            ans.Header = Head(CMD.ANS_LEVELUPBOOTY, result);
            if (result == Rtn.SUCCESS)
            {
                byte lev;
                c.Collection.TryGetValue(Req.BootyId, out lev);
                foreach (CollectRow r in CollectRows)
                    if (r.Id == Req.BootyId)
                        c.Points[Req.PriceType] = c.Point(Req.PriceType) - r.Price[lev];
                c.Collection[Req.BootyId] = ++lev;
                ans.BootyInfo = new BOOTY_INFO { BootyId = Req.BootyId, Amount = 1, Lev = lev };
                ans.PointType = Req.PriceType;
                ans.PointBalance = c.Point(Req.PriceType);
            }
            Answer(Link, ans, "booty " + Req.BootyId + " lev " + ans.BootyInfo.Lev + " rtn " + result);
        }

        /// <summary>ANS_CHARACTERINFO's booty records (BootyNum of them): the hero's transforms, collected monsters, astras, wing
        /// costumes and the booty picked up.</summary>
        private void WriteGrowthBooty(CPacketWriter Writer, Character c)
        {
            foreach (KeyValuePair<ushort, byte> b in c.Transforms)
                Writer.Write(new BOOTY_INFO { BootyId = b.Key, Amount = 1, Lev = b.Value });
            foreach (KeyValuePair<ushort, byte> b in c.Collection)
                Writer.Write(new BOOTY_INFO { BootyId = b.Key, Amount = 1, Lev = b.Value });
            foreach (KeyValuePair<ushort, byte> b in c.Astras)
                Writer.Write(new BOOTY_INFO { BootyId = b.Key, Amount = 1, Lev = b.Value, Exp = c.AstraExp.GetValueOrDefault(b.Key) });
            foreach (ushort b in c.WingCostumes)
                Writer.Write(new BOOTY_INFO { BootyId = b, Amount = 1 });
            foreach (KeyValuePair<ushort, short> b in FighterOf(c).Booty)
                Writer.Write(new BOOTY_INFO { BootyId = b.Key, Amount = b.Value });
        }

        /// <summary>Whether the hero may register this transform: one it has, above level 0.</summary>
        public static short CheckRegisterTransform(Character c, ushort TransformId)
        {
            byte lev;
            return c.Transforms.TryGetValue(TransformId, out lev) && lev > 0 ? Rtn.SUCCESS : GrowthRtn.INVALID_TRANSFORM;
        }

        /// <summary>Whether the hero may transform: a registered transform with a transformdef row at its level, not
        /// transformed already, with full TP.</summary>
        public static short CheckTransform(Character c)
        {
            byte lev;
            if (c.TransformId == 0 || !c.Transforms.TryGetValue(c.TransformId, out lev) || Data.Tables.GetTransformDef(c.TransformId, lev) == null)
                return GrowthRtn.INVALID_TRANSFORM;
            if (c.Transformed)
                return GrowthRtn.ALREADY_TRANSFORMED;
            if (c.Tp < Levels.MaxTp)
                return GrowthRtn.NOTENOUGH_TRANSFORMPOINT;
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// REQ_TRANSFORM → ANS_TRANSFORM: the hero takes its registered transform for its row's time (LifeTime, ms) and
        /// spends its TP; when the time is over, ANS_TRANSFORM without a transform ends it.
        /// </summary>
        private void Transform(Link Link)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : CheckTransform(c);
            ANS_TRANSFORM ans = new ANS_TRANSFORM();
            ans.Header = Head(CMD.ANS_TRANSFORM, result);
            ans.MaxTp = Levels.MaxTp;
            if (c != null)
                ans.CurTp = c.Tp;
            if (result == Rtn.SUCCESS)
            {
                ans.TransformId = c.TransformId;
                ans.TransformLev = c.Transforms[c.TransformId];
                ans.TransformTime = Data.Tables.GetTransformDef(ans.TransformId, ans.TransformLev).Value.LifeTime;
                ans.CurTp = c.Tp = 0;
                c.Transformed = true;
            }
            Answer(Link, ans, "transform " + ans.TransformId + " lev " + ans.TransformLev + " for " + ans.TransformTime + " ms rtn " + result);
            if (result != Rtn.SUCCESS || ans.TransformTime == 0)
                return;
            After((int)ans.TransformTime, () =>
            {
                c.Transformed = false;
                ANS_TRANSFORM end = new ANS_TRANSFORM();
                end.Header = Head(CMD.ANS_TRANSFORM, Rtn.SUCCESS);
                end.CurTp = c.Tp;
                end.MaxTp = Levels.MaxTp;
                if (Link.Hero == c)
                    Answer(Link, end, "transform ends");
            });
        }

        /// <summary>REQ_REGISTERTRANSFORM → ANS_REGISTERTRANSFORM: the transform the hero has becomes its registered one.</summary>
        private void RegisterTransform(Link Link, REQ_REGISTERTRANSFORM Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : CheckRegisterTransform(c, Req.TransformId);
            if (result == Rtn.SUCCESS)
                c.TransformId = Req.TransformId;
            ANS_REGISTERTRANSFORM ans = new ANS_REGISTERTRANSFORM();
            ans.Header = Head(CMD.ANS_REGISTERTRANSFORM, result);
            ans.TransformId = Req.TransformId;
            Answer(Link, ans, "transform " + Req.TransformId + " rtn " + result);
        }
    }
}
