// The stand-in game server, growth's wings: every character has a wing (grade 1, taken off) that the character info
// carries; the wing window puts it on and takes it off and grows it by one exp a step, for the grade's material and gold
// or, without the material, for its gold and cash, to the next grade when its exp is full; its costume tab sells a costume
// (a bootydef row of BootyType.WING with a price) for the row's price, and one the character has is worn. It knows the
// client's wingdef rows by the few facts its answers need. No game rules beyond them.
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
        /// <summary>The wing (WING_INFO): its grade, exp in the grade, worn (1) or not (0), costume (booty id, 0: none).</summary>
        public ushort WingGrade = 1, WingExp, WingCostume;
        public byte WingState;
        /// <summary>The wing costumes bought (booty ids), which the character info carries among its booty.</summary>
        public readonly HashSet<ushort> WingCostumes = new HashSet<ushort>();
    }

    /// <summary>EERROR_CODE's wing, item and point members as they cross the wire (see Rtn).</summary>
    public static class WingRtn
    {
        public const short INVALID_WING = -2800;
        public const short NOMORE_GROWINGUP = -2802;
        public const short ALREADY_EXISTS_WING = -2803;
        public const short ALREADY_EQUIP_WING = -2804;
        public const short ALREADY_TAKEOFF_WING = -2805;
        public const short DONTHAVE_WING = -2806;
        public const short CANNOT_BUY = -2807;
        public const short NOTENOUGH_ITEM = -1602;
        public const short NOTENOUGH_POINT = -1701;
    }

    public partial class Server
    {
        /// <summary>A grade of the wing (wingdef): the exp it holds, its material and the price of one step.</summary>
        public struct WingRow
        {
            public ushort Grade, Exp, MaterialItemId;
            public uint Amount, Price, PriceEx;
        }

        /// <summary>Three grades; the last is the highest. The price is gold, the price without material gold and cash.</summary>
        public static readonly WingRow[] WingRows =
        {
            new WingRow { Grade = 1, Exp = 3, MaterialItemId = 7004, Amount = 1, Price = 100, PriceEx = 10 },
            new WingRow { Grade = 2, Exp = 5, MaterialItemId = 7004, Amount = 1, Price = 200, PriceEx = 20 },
            new WingRow { Grade = 3, Exp = 1, MaterialItemId = 7004, Amount = 1, Price = 0, PriceEx = 0 },
        };

        private static WingRow? FindWing(ushort Grade)
        {
            foreach (WingRow r in WingRows)
                if (r.Grade == Grade)
                    return r;
            return null;
        }

        private static int BagCount(Character c, ushort ItemId)
        {
            int held = 0;
            foreach (ITEM_INFO i in c.Items)
                if (i.ItemId == ItemId && i.Pos >= Character.BagStart && i.Pos < Character.BagEnd)
                    held += i.Amount;
            return held;
        }

        /// <summary>
        /// Whether the wing may grow Steps steps (0 counts as 1; no more than the exp left in its grade): a grade below the
        /// highest, and for each step the material and gold, or without material (UsePointEx) the gold and cash.
        /// </summary>
        public static short CheckGrowingUpWing(Character c, bool UsePointEx, ushort Steps)
        {
            WingRow? row = FindWing(c.WingGrade);
            if (row == null)
                return WingRtn.INVALID_WING;
            if (c.WingGrade >= WingRows[WingRows.Length - 1].Grade)
                return WingRtn.NOMORE_GROWINGUP;
            int n = Math.Min(Math.Max(1, (int)Steps), row.Value.Exp - c.WingExp);
            if (!UsePointEx && BagCount(c, row.Value.MaterialItemId) < n * row.Value.Amount)
                return WingRtn.NOTENOUGH_ITEM;
            if (c.Point(GoldType) < n * (long)row.Value.Price)
                return WingRtn.NOTENOUGH_POINT;
            if (UsePointEx && c.Point((ushort)EPOINT_TYPE.CASH) < n * (long)row.Value.PriceEx)
                return WingRtn.NOTENOUGH_POINT;
            return Rtn.SUCCESS;
        }

        /// <summary>The character info's wing record (bWingInfo 1).</summary>
        private static void WriteGrowthWing(CPacketWriter Writer, Character c)
        {
            Writer.Write(new WING_INFO { Grade = c.WingGrade, Exp = c.WingExp, State = c.WingState, CostumeId = c.WingCostume });
        }

        /// <summary>
        /// REQ_GROWINGUP_WING → ANS_GROWINGUPWING: the wing's new grade and exp, the material's bag records (amount 0:
        /// used up) and the balances paid; a refused request gets its code and changes nothing.
        /// </summary>
        private void GrowingUpWing(Link Link, REQ_GROWINGUP_WING Req)
        {
            Character c = Link.Hero;
            bool usePointEx = Req.bUsePointEx != 0;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : CheckGrowingUpWing(c, usePointEx, Req.RecursiveCnt);
            ANS_GROWINGUP_WING ans = new ANS_GROWINGUP_WING();
            ans.Header = Head(CMD.ANS_GROWINGUPWING, result);
            List<ITEM_INFO> items = new List<ITEM_INFO>();
            List<POINT_INFO> points = new List<POINT_INFO>();
            if (result == Rtn.SUCCESS)
            {
                WingRow row = FindWing(c.WingGrade).Value;
                int n = Math.Min(Math.Max(1, (int)Req.RecursiveCnt), row.Exp - c.WingExp);
                if (!usePointEx)
                    TakeItem(c, row.MaterialItemId, n * (int)row.Amount, items);
                c.Points[GoldType] = c.Point(GoldType) - n * (long)row.Price;
                points.Add(new POINT_INFO { Type = GoldType, Balance = c.Point(GoldType) });
                if (usePointEx)
                {
                    c.Points[(ushort)EPOINT_TYPE.CASH] = c.Point((ushort)EPOINT_TYPE.CASH) - n * (long)row.PriceEx;
                    points.Add(new POINT_INFO { Type = (ushort)EPOINT_TYPE.CASH, Balance = c.Point((ushort)EPOINT_TYPE.CASH) });
                }
                c.WingExp = (ushort)(c.WingExp + n);
                if (c.WingExp >= row.Exp)
                {
                    c.WingGrade++;
                    c.WingExp = 0;
                }
            }
            if (c != null)
            {
                ans.WingGrade = c.WingGrade;
                ans.WingExp = c.WingExp;
            }
            ans.ItemNum = (ushort)items.Count;
            ans.PointNum = (ushort)points.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (ITEM_INFO i in items)
                writer.Write(i);
            foreach (POINT_INFO p in points)
                writer.Write(p);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_GROWINGUPWING grade " + ans.WingGrade + " exp " + ans.WingExp + " rtn " + result);
        }

        /// <summary>REQ_EQUIP_WING → ANS_EQUIPWING: the wing put on (1) or taken off (0); the same state again is refused.</summary>
        private void EquipWing(Link Link, REQ_EQUIP_WING Req)
        {
            Character c = Link.Hero;
            byte state = (byte)(Req.State != 0 ? 1 : 0);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO
                : c.WingState == state ? (state == 1 ? WingRtn.ALREADY_EQUIP_WING : WingRtn.ALREADY_TAKEOFF_WING) : Rtn.SUCCESS;
            if (result == Rtn.SUCCESS)
                c.WingState = state;
            ANS_EQUIP_WING ans = new ANS_EQUIP_WING();
            ans.Header = Head(CMD.ANS_EQUIPWING, result);
            ans.State = c != null ? c.WingState : state;
            Answer(Link, ans, "state " + ans.State + " rtn " + result);
        }

        /// <summary>REQ_CHANGE_WING_COSTUME → ANS_CHANGEWINGCOSTUME: the costume worn, 0 takes it off; a costume the hero
        /// does not have is refused.</summary>
        private void ChangeWingCostume(Link Link, REQ_CHANGE_WING_COSTUME Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO
                : Req.CostumeId != 0 && !c.WingCostumes.Contains(Req.CostumeId) ? WingRtn.DONTHAVE_WING : Rtn.SUCCESS;
            if (result == Rtn.SUCCESS)
                c.WingCostume = Req.CostumeId;
            ANS_CHANGE_WING_COSTUME ans = new ANS_CHANGE_WING_COSTUME();
            ans.Header = Head(CMD.ANS_CHANGEWINGCOSTUME, result);
            ans.CostumeId = Req.CostumeId;
            Answer(Link, ans, "costume " + Req.CostumeId + " rtn " + result);
        }

        /// <summary>Whether the hero may buy a wing costume: a row that the costume tab lists (BootyType.WING, with a price),
        /// of a grade its wing has reached, not had yet, for the row's points.</summary>
        public static short CheckBuyWingCostume(Character c, SBootyDEF? Row)
        {
            if (Row == null || Row.Value.Type != (ushort)BootyType.WING || Row.Value.Price == 0)
                return WingRtn.INVALID_WING;
            if (c.WingGrade < Row.Value.Grade)
                return WingRtn.CANNOT_BUY;
            if (c.WingCostumes.Contains(Row.Value.Id))
                return WingRtn.ALREADY_EXISTS_WING;
            if (c.Point(Row.Value.PriceType) < Row.Value.Price)
                return WingRtn.NOTENOUGH_POINT;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_BUY_WING_COSTUME → ANS_BUYWINGCOSTUME: the row's price taken (its point's balance follows) and the
        /// costume given (its booty record); a refused request gets its code and changes nothing.</summary>
        private void BuyWingCostume(Link Link, REQ_BUY_WING_COSTUME Req)
        {
            Character c = Link.Hero;
            SBootyDEF? row = Data.Tables.GetBootyDef(Req.CostumeId);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : CheckBuyWingCostume(c, row);
            ANS_BUY_WING_COSTUME ans = new ANS_BUY_WING_COSTUME();
            ans.Header = Head(CMD.ANS_BUYWINGCOSTUME, result);
            if (result == Rtn.SUCCESS)
            {
                c.Points[row.Value.PriceType] = c.Point(row.Value.PriceType) - row.Value.Price;
                c.WingCostumes.Add(Req.CostumeId);
                ans.PointType = row.Value.PriceType;
                ans.PointBalance = c.Point(ans.PointType);
                ans.BootyNum = 1;
            }
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            if (ans.BootyNum > 0)
                writer.Write(new BOOTY_INFO { BootyId = Req.CostumeId, Amount = 1 });
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_BUYWINGCOSTUME costume " + Req.CostumeId + " rtn " + result
                + (result == Rtn.SUCCESS ? ", point " + ans.PointType + " " + ans.PointBalance : ""));
        }
    }
}
