// The stand-in game server, growth (job 9): the hero's points, stats and gear score that the status windows show (sent
// when the hero enters a field and after each change), learning a skill (the skill learn window), receiving the rest exp
// (the rest exp window), raising a monster of the collection (the monster collection window) and registering a
// transform (the transform window). It knows the skill, rest exp price, collection and transform rows of the client's
// data tables (skilldef, skilllearn, characterexpprice, bootydef, bootyexptable, bootyexppricetable, transformdef) by
// the few facts its answers need; the stats are the class's base plus its growth per level. No game rules beyond them.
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
        public const short INVALID_BOOTY = -2900;
        public const short MAXLEVELUP_BOOTY = -2905;
    }

    public partial class Server
    {
        private const ushort GoldType = (ushort)EPOINT_TYPE.GOLD, SkillPointType = (ushort)EPOINT_TYPE.SKILL;

        /// <summary>The skill points a character finds on first entering the field.</summary>
        public const long StartSkillPoints = 3;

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

        /// <summary>ANS_CHARACTERINFO's growth part: the rest exp waiting and the count of booty records (WriteGrowthBooty);
        /// a new character's first skill points go into its points (which the answer carries).</summary>
        private static void GrowthInfo(Character c, ref ANS_CHARACTERINFO Ans)
        {
            if (!c.Points.ContainsKey(SkillPointType))
                c.Points[SkillPointType] = StartSkillPoints;
            Ans.RestExp = c.RestExp;
            Ans.RestExpRate = c.RestExpRate;
            Ans.BootyNum = (ushort)(c.Transforms.Count + c.Collection.Count + c.Astras.Count);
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
        /// score); a refused request gets its code and changes nothing.
        /// </summary>
        private void LearnSkill(Link Link, REQ_LEARNSKILL Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : CheckLearnSkill(c, Req.CurSkillId, Req.NextSkillId);
            ANS_LEARNSKILL ans = new ANS_LEARNSKILL();
            ans.Header = Head(CMD.ANS_LEARNSKILL, result);
            ans.CurSkillId = Req.CurSkillId;
            ans.NextSkillId = Req.NextSkillId;
            ans.QuickSlotId = byte.MaxValue;        // not put in a quick slot (the client takes ids under 22)
            List<POINT_INFO> points = new List<POINT_INFO>();
            if (result == Rtn.SUCCESS)
            {
                SkillRow next = FindSkill(Req.NextSkillId).Value;
                c.Skills.Remove(Req.CurSkillId);
                c.Skills.Add(Req.NextSkillId);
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
            Log.Write(Link.Name, "-> ANS_LEARNSKILL " + Req.CurSkillId + " -> " + Req.NextSkillId + " rtn " + result);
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
            if (result == Rtn.SUCCESS)
            {
                ans.Exp = (uint)(c.RestExp * (1f + row.Value.ExpBonus));
                c.Exp += ans.Exp;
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
            {
                SYN_CHARACTEREXP exp = new SYN_CHARACTEREXP();
                exp.Header = Head(CMD.SYN_CHARACTEREXP, Rtn.SUCCESS);
                exp.Id = (uint)c.Idx;
                exp.CurExp = c.Exp;
                Answer(Link, exp, "cur " + exp.CurExp);
            }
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

        /// <summary>ANS_CHARACTERINFO's booty records (BootyNum of them): the hero's transforms, collected monsters and astras.</summary>
        private static void WriteGrowthBooty(CPacketWriter Writer, Character c)
        {
            foreach (KeyValuePair<ushort, byte> b in c.Transforms)
                Writer.Write(new BOOTY_INFO { BootyId = b.Key, Amount = 1, Lev = b.Value });
            foreach (KeyValuePair<ushort, byte> b in c.Collection)
                Writer.Write(new BOOTY_INFO { BootyId = b.Key, Amount = 1, Lev = b.Value });
            foreach (KeyValuePair<ushort, byte> b in c.Astras)
                Writer.Write(new BOOTY_INFO { BootyId = b.Key, Amount = 1, Lev = b.Value });
        }

        /// <summary>Whether the hero may register this transform: one it has, above level 0.</summary>
        public static short CheckRegisterTransform(Character c, ushort TransformId)
        {
            byte lev;
            return c.Transforms.TryGetValue(TransformId, out lev) && lev > 0 ? Rtn.SUCCESS : GrowthRtn.INVALID_TRANSFORM;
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
