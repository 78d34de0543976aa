// The stand-in game server, the territory: a character's one territory (the herb garden, territorydef type 0,
// given at grade 1), its list with the time to the day's reset, a production started when it is ready and the
// day's yield is not used up, its reward (gold, territoryrewardlist 1) collected when it is done, and the upgrade to
// grade 2 for its price (territorymateriallist 0: gold), and its list's booty (bootydef Type 0: the slime's jelly) sold for
// its row's price.
using System;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    /// <summary>A character's territory.</summary>
    public partial class Character
    {
        public ushort TerritoryGrade = 1, TerritoryCount;
        public int TerritoryEndTick;        // while producing: Environment.TickCount at its end; 0 when ready
    }

    public partial class Server
    {
        /// <summary>The herb garden's grade 1 (territorydef): 60 seconds a production, three a day.</summary>
        public const ushort TerritoryType = 0, TerritoryYield = 3;
        public const float TerritoryDuration = 60.0f;

        /// <summary>Its grade 2 (territorydef, the top grade): from level 1 for 500 gold, 120 seconds a production, five a day.</summary>
        public const ushort TerritoryMaxGrade = 2, TerritoryUpgradeLev = 1, TerritoryYield2 = 5;
        public const float TerritoryDuration2 = 120.0f;
        public const long TerritoryUpgradeGold = 500;

        /// <summary>A production's reward (territoryrewardlist 1, both grades): 50 to 100 gold.</summary>
        public const int TerritoryRewardMin = 50, TerritoryRewardMax = 100;
        private static readonly Random TerritoryDraw = new Random();

        /// <summary>Seconds to the day's reset of the productions that the list shows.</summary>
        public const int TerritoryInitTime = 3600;

        private bool OnTerritoryPacket(Link Link, CMD Cmd, NetWork.Tcp.CPacketReader Reader)
        {
            switch (Cmd)
            {
                case CMD.REQ_TERRITORYLIST: TerritoryList(Link); return true;
                case CMD.REQ_TERRITORY: Territory(Link, Reader.Read<REQ_TERRITORY>()); return true;
                case CMD.REQ_TERRITORYREWARD: TerritoryReward(Link, Reader.Read<REQ_TERRITORYREWARD>()); return true;
                case CMD.REQ_UPGRADETERRITORY: UpgradeTerritory(Link, Reader.Read<REQ_UPGRADETERRITORY>()); return true;
                case CMD.REQ_SELL_BOOTY: SellBooty(Link, Reader.Read<REQ_SELL_BOOTY>()); return true;
            }
            return false;
        }

        private static CHARACTER_TERRITORY TerritoryInfo(Character c)
        {
            int left = c.TerritoryEndTick == 0 ? 0 : Math.Max(0, c.TerritoryEndTick - Environment.TickCount);
            return new CHARACTER_TERRITORY { Type = TerritoryType, Grade = c.TerritoryGrade, Count = c.TerritoryCount,
                State = (byte)(c.TerritoryEndTick == 0 ? 0 : left > 0 ? 1 : 2), LeftTime = left / 1000.0f };
        }

        /// <summary>REQ_TERRITORYLIST → ANS_TERRITORYLIST: the reset time and the character's territory.</summary>
        private void TerritoryList(Link Link)
        {
            Character c = Link.Hero;
            ANS_TERRITORYLIST ans = new ANS_TERRITORYLIST();
            ans.Header = Head(CMD.ANS_TERRITORYLIST, c == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS);
            ans.InitTime = TerritoryInitTime;
            ans.TerritoryInfoNum = (ushort)(c == null ? 0 : 1);
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            if (c != null)
                writer.Write(TerritoryInfo(c));
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_TERRITORYLIST " + ans.TerritoryInfoNum + " territory, rtn " + ans.Header.Rtn);
        }

        /// <summary>The result of a production: the client's own codes for an unknown territory, one still producing and a used-up day.</summary>
        public static short TerritoryResult(ushort Type, bool Producing, ushort Count, ushort Yield = TerritoryYield)
        {
            if (Type != TerritoryType)
                return (short)EERROR_CODE.INVALID_TERRITORY;
            if (Producing)
                return (short)EERROR_CODE.CANNOT_REWARD_TERRITORY_STATE;
            if (Count >= Yield)
                return (short)EERROR_CODE.OVERFLOWYIELD_TERRITORY;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_TERRITORY → ANS_TERRITORY: the production starts (its time; nothing is paid for it).</summary>
        private void Territory(Link Link, REQ_TERRITORY Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : TerritoryResult(Req.Type, c.TerritoryEndTick != 0, c.TerritoryCount,
                c.TerritoryGrade >= TerritoryMaxGrade ? TerritoryYield2 : TerritoryYield);
            ANS_TERRITORY ans = new ANS_TERRITORY();
            ans.Header = Head(CMD.ANS_TERRITORY, result);
            ans.Type = Req.Type;
            ans.PriceType = (ushort)EPROPERTY_TYPE.ITEM;     // no price record follows
            if (result == Rtn.SUCCESS)
            {
                c.TerritoryCount++;
                ans.DurationTime = c.TerritoryGrade >= TerritoryMaxGrade ? TerritoryDuration2 : TerritoryDuration;
                c.TerritoryEndTick = Environment.TickCount + (int)(ans.DurationTime * 1000);
            }
            Answer(Link, ans, "territory " + Req.Type + " rtn " + result + (result == Rtn.SUCCESS ? ", " + c.TerritoryCount + " made" : ""));
            if (result == Rtn.SUCCESS)
                TerritoryDone(c, c.TerritoryEndTick);
        }

        /// <summary>SYN_NOTICETERRITORY when the production's time is up (the client then shows it collectable), on the
        /// hero's link then (a dungeon's way back logs in again) if it is on and has not collected it.</summary>
        private void TerritoryDone(Character c, int EndTick)
        {
            After(Math.Max(0, EndTick - Environment.TickCount) + 100, () =>
            {
                Link now = LinkOf(c);
                if (now != null && c.TerritoryEndTick == EndTick)
                    Answer(now, new SYN_NOTICETERRITORY { Header = Head(CMD.SYN_NOTICETERRITORY, Rtn.SUCCESS), Type = TerritoryType }, "territory " + TerritoryType + " done");
            });
        }

        /// <summary>The result of collecting: the client's own codes for an unknown territory, no production and one not
        /// yet done (the rows price no early collection, so bComplete changes nothing).</summary>
        public static short TerritoryRewardResult(ushort Type, bool Produced, bool Done)
        {
            if (Type != TerritoryType)
                return (short)EERROR_CODE.INVALID_TERRITORY;
            if (!Produced)
                return (short)EERROR_CODE.NOMORE_TERRITORY_REWARD;
            if (!Done)
                return (short)EERROR_CODE.CANNOT_REWARD_TERRITORY_STATE;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_TERRITORYREWARD → ANS_TERRITORYREWARD: the finished production's gold into the hero's points, the
        /// territory ready again.</summary>
        private void TerritoryReward(Link Link, REQ_TERRITORYREWARD Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO
                : TerritoryRewardResult(Req.Type, c.TerritoryEndTick != 0, c.TerritoryEndTick != 0 && TerritoryInfo(c).State == 2);
            ANS_TERRITORYREWARD ans = new ANS_TERRITORYREWARD();
            ans.Header = Head(CMD.ANS_TERRITORYREWARD, result);
            ans.Type = Req.Type;
            int amount = 0;
            if (result == Rtn.SUCCESS)
            {
                amount = TerritoryDraw.Next(TerritoryRewardMin, TerritoryRewardMax + 1);
                c.Points[(ushort)EPOINT_TYPE.GOLD] = c.Point((ushort)EPOINT_TYPE.GOLD) + amount;
                c.TerritoryEndTick = 0;
                ans.PointNum = 1;
            }
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            if (ans.PointNum > 0)
                writer.Write(new POINT_INFO { Type = (ushort)EPOINT_TYPE.GOLD, Balance = c.Point((ushort)EPOINT_TYPE.GOLD) });
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_TERRITORYREWARD territory " + Req.Type + " rtn " + result + (result == Rtn.SUCCESS ? ", gold +" + amount : ""));
        }

        /// <summary>The result of an upgrade: the client's own codes for an unknown territory, the top grade, a territory
        /// producing or not yet collected, a hero under the grade's level and gold short of its price.</summary>
        public static short UpgradeTerritoryResult(ushort Type, ushort Grade, bool Busy, ushort Lev, long Gold)
        {
            if (Type != TerritoryType)
                return (short)EERROR_CODE.INVALID_TERRITORY;
            if (Grade >= TerritoryMaxGrade)
                return (short)EERROR_CODE.NOMORE_TERRITORY_UPDATE;
            if (Busy)
                return (short)EERROR_CODE.CANNOT_REWARD_TERRITORY_STATE;
            if (Lev < TerritoryUpgradeLev)
                return (short)EERROR_CODE.NOTENOUGH_CHARACTERLEV;
            if (Gold < TerritoryUpgradeGold)
                return (short)EERROR_CODE.NOTENOUGH_POINT;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_UPGRADETERRITORY → ANS_UPGRADETERRITORY: the next grade for its gold (the gold's balance follows).</summary>
        private void UpgradeTerritory(Link Link, REQ_UPGRADETERRITORY Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO
                : UpgradeTerritoryResult(Req.Type, c.TerritoryGrade, c.TerritoryEndTick != 0, c.Lev, c.Point((ushort)EPOINT_TYPE.GOLD));
            ANS_UPGRADETERRITORY ans = new ANS_UPGRADETERRITORY();
            ans.Header = Head(CMD.ANS_UPGRADETERRITORY, result);
            ans.Type = Req.Type;
            if (result == Rtn.SUCCESS)
            {
                c.Points[(ushort)EPOINT_TYPE.GOLD] = c.Point((ushort)EPOINT_TYPE.GOLD) - TerritoryUpgradeGold;
                c.TerritoryGrade++;
                ans.Grade = c.TerritoryGrade;
                ans.PointNum = 1;
            }
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            if (ans.PointNum > 0)
                writer.Write(new POINT_INFO { Type = (ushort)EPOINT_TYPE.GOLD, Balance = c.Point((ushort)EPOINT_TYPE.GOLD) });
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_UPGRADETERRITORY territory " + Req.Type + " rtn " + result + (result == Rtn.SUCCESS ? ", grade " + ans.Grade : ""));
        }

        /// <summary>The result of a sale: the client's codes for a booty that the territory's list does not hold (its
        /// bootydef Type) and for none or more than the hero holds.</summary>
        public static short SellBootyResult(SBootyDEF? Row, short Held, ushort Amount)
        {
            if (Row == null || Row.Value.Type != (ushort)EREWARD_TYPE.TERRITORY)
                return (short)EERROR_CODE.INVALID_BOOTY;
            if (Amount == 0 || Amount > Held)
                return (short)EERROR_CODE.NOTENOUGH_BOOTY;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_SELL_BOOTY → ANS_SELL_BOOTY: the amount taken from the hero's booty, the row's price × amount paid
        /// in its point (the booty's amount left and the point's balance follow).</summary>
        private void SellBooty(Link Link, REQ_SELL_BOOTY Req)
        {
            Character c = Link.Hero;
            SBootyDEF? row = Data.Tables.GetBootyDef(Req.BootyId);
            short held = 0;
            if (c != null)
                FighterOf(c).Booty.TryGetValue(Req.BootyId, out held);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : SellBootyResult(row, held, Req.Amount);
            ANS_SELL_BOOTY ans = new ANS_SELL_BOOTY();
            ans.Header = Head(CMD.ANS_SELLBOOTY, result);
            ans.BootyId = Req.BootyId;
            if (result == Rtn.SUCCESS)
            {
                FighterOf(c).Booty[Req.BootyId] = held = (short)(held - Req.Amount);
                ans.PointType = row.Value.PriceType;
                c.Points[ans.PointType] = c.Point(ans.PointType) + row.Value.Price * Req.Amount;
                ans.PointBalance = c.Point(ans.PointType);
            }
            ans.Amount = (ushort)held;
            Answer(Link, ans, "booty " + Req.BootyId + " x" + Req.Amount + " rtn " + result
                + (result == Rtn.SUCCESS ? ", " + held + " left, point " + ans.PointType + " " + ans.PointBalance : ""));
        }
    }
}
