// The stand-in game server, the siege bid: a guild's master, of a guild of level 5 or more, bids gold for the
// siege of the castle (indundef 2900); the bid must be above the highest bid so far, each guild bids once. The bidding
// ends at one time (State.SiegeBidTime after the first field entry); then the guild with the highest bid wins the siege,
// the next bidding opens, and the heroes in a field are told (the siege event; the winner's members, its status).
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class State
    {
        /// <summary>When the siege's bidding ends (UTC; MinValue until the first field entry opens it), and the seconds
        /// one runs (the stand-in's, as the guild war's).</summary>
        public DateTime SiegeBidEnds;
        public int SiegeBidTime = 600;
    }

    public partial class Server
    {
        /// <summary>The guild level a siege bid needs (CSiegeWindow.OnBidding, CGuildEventWindow.OpenGuildWarfare).</summary>
        public const ushort SiegeGuildLev = 5;

        private int SiegeHighestBid()
        {
            int highest = 0;
            foreach (Guild g in m_State.Guilds)
                if (g.SiegeBid > highest)
                    highest = g.SiegeBid;
            return highest;
        }

        /// <summary>The result of a siege bid, with the client's own codes where it is invalid.</summary>
        public static short SiegeBidResult(ushort IndunId, bool Master, ushort GuildLev, bool HasBid, int Price, int Highest, long Gold)
        {
            if (IndunId != SiegeId)
                return (short)EERROR_CODE.CLOSED_MATCHINGSIEGEWAR;
            if (!Master)
                return (short)EERROR_CODE.DONTHAVE_RIGHT;
            if (GuildLev < SiegeGuildLev)
                return (short)EERROR_CODE.NOTENOUGH_GUILDLEV;
            if (HasBid)
                return (short)EERROR_CODE.CANNOT_MATCHING_SIEGEWARGUILD;
            if (Price <= Highest)
                return (short)EERROR_CODE.TOOLOWPRICE_MATCHINGSIEGEWAR;
            if (Gold < Price)
                return (short)EERROR_CODE.NOTENOUGH_POINT;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_SIEGEWAREVENTMATCHING → the hero's gold goes down by the bid (SYN_UPDATEPOINT) and ANS_SIEGEWAREVENTMATCHING.</summary>
        private void SiegeBid(Link Link, REQ_SIEGEWAREVENTMATCHING Req)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            ushort gold = (ushort)EPOINT_TYPE.GOLD;
            int highest = SiegeHighestBid();
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : guild == null ? (short)EERROR_CODE.CANNOT_FIND_GUILDINFO
                : SiegeBidResult(Req.IndunId, guild.Master == c.Idx, guild.Lev, guild.SiegeBid > 0, Req.Price, highest, c.Point(gold));
            if (result == Rtn.SUCCESS)
            {
                guild.SiegeBid = Req.Price;
                AddPoint(Link, gold, -Req.Price);
            }
            ANS_SIEGEWAREVENTMATCHING ans = new ANS_SIEGEWAREVENTMATCHING();
            ans.Header = Head(CMD.ANS_SIEGEWAREVENTMATCHING, result);
            ans.IndunId = Req.IndunId;
            ans.Price = result == Rtn.SUCCESS ? Req.Price : highest;
            Answer(Link, ans, "siege " + Req.IndunId + " bid " + Req.Price + " rtn " + result);
        }

        /// <summary>REQ_SIEGEWAREVENTMATCHINGSTATE → its answer: the guild's bid (1) or none (0), with the highest bid as the least price.</summary>
        private void SiegeMatchingState(Link Link, ushort IndunId)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            bool hasBid = guild != null && guild.SiegeBid > 0;
            ANS_SIEGEWAREVENTMATCHINGSTATE ans = new ANS_SIEGEWAREVENTMATCHINGSTATE();
            ans.Header = Head(CMD.ANS_SIEGEWAREVENTMATCHINGSTATE, IndunId != SiegeId ? (short)EERROR_CODE.CLOSED_MATCHINGSIEGEWAR : hasBid ? (short)1 : Rtn.SUCCESS);
            ans.IndunId = IndunId;
            ans.Price = hasBid ? guild.SiegeBid : SiegeHighestBid();
            Answer(Link, ans, "siege " + IndunId + (hasBid ? " bid " : " no bid, highest ") + ans.Price);
        }

        /// <summary>The seconds left of the siege's bidding (the first call opens it).</summary>
        private uint SiegeBidLeft()
        {
            if (m_State.SiegeBidEnds == DateTime.MinValue)
                OpenSiegeBid();
            return (uint)Math.Max(0, Math.Ceiling((m_State.SiegeBidEnds - DateTime.UtcNow).TotalSeconds));
        }

        /// <summary>A bidding of State.SiegeBidTime; at its end the guild with the highest bid wins the siege, the bids are
        /// over and the next bidding opens, and each hero in a field (not a dungeon's) gets the siege event anew.</summary>
        private void OpenSiegeBid()
        {
            m_State.SiegeBidEnds = DateTime.UtcNow.AddSeconds(m_State.SiegeBidTime);
            After(m_State.SiegeBidTime * 1000, () =>
            {
                int highest = SiegeHighestBid();
                Guild winner = m_State.Guilds.Find(g => highest > 0 && g.SiegeBid == highest);
                if (winner != null)
                {
                    m_State.SiegeWinner = winner.Idx;
                    m_State.SiegeOver = false;
                }
                foreach (Guild g in m_State.Guilds)
                    g.SiegeBid = 0;
                OpenSiegeBid();
                foreach (Link l in InFields())
                    SiegeEventIn(l);
            });
        }
    }
}
