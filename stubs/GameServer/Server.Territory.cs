// The stand-in game server, the territory (job 14): a character's one territory (the herb garden, territorydef type 0,
// given at grade 1), its list with the time to the day's reset, and a production started when it is ready and the
// day's yield is not used up.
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

        /// <summary>Seconds to the day's reset of the productions that the list shows.</summary>
        public const int TerritoryInitTime = 3600;

        private bool OnTerritoryPacket(Link Link, CMD Cmd, NetWork.Tcp.CPacketReader Reader)
        {
            switch (Cmd)
            {
                case CMD.REQ_TERRITORYLIST: TerritoryList(Link); return true;
                case CMD.REQ_TERRITORY: Territory(Link, Reader.Read<REQ_TERRITORY>()); return true;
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
        public static short TerritoryResult(ushort Type, bool Producing, ushort Count)
        {
            if (Type != TerritoryType)
                return (short)EERROR_CODE.INVALID_TERRITORY;
            if (Producing)
                return (short)EERROR_CODE.CANNOT_REWARD_TERRITORY_STATE;
            if (Count >= TerritoryYield)
                return (short)EERROR_CODE.OVERFLOWYIELD_TERRITORY;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_TERRITORY → ANS_TERRITORY: the production starts (its time; nothing is paid for it).</summary>
        private void Territory(Link Link, REQ_TERRITORY Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : TerritoryResult(Req.Type, c.TerritoryEndTick != 0, c.TerritoryCount);
            ANS_TERRITORY ans = new ANS_TERRITORY();
            ans.Header = Head(CMD.ANS_TERRITORY, result);
            ans.Type = Req.Type;
            ans.PriceType = (ushort)EPROPERTY_TYPE.ITEM;     // no price record follows
            if (result == Rtn.SUCCESS)
            {
                c.TerritoryCount++;
                c.TerritoryEndTick = Environment.TickCount + (int)(TerritoryDuration * 1000);
                ans.DurationTime = TerritoryDuration;
            }
            Answer(Link, ans, "territory " + Req.Type + " rtn " + result + (result == Rtn.SUCCESS ? ", " + c.TerritoryCount + "/" + TerritoryYield : ""));
        }
    }
}
