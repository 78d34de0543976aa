// The stand-in game server, the siege itself (job 14): a member of the guild whose bid won (State.SiegeWinner) learns on
// entering a field that the siege of the castle (indundef 2900) is on (SYN_INDUNSTATUS with the siege field's server and
// a token) and may enter it (the guild window's siege event, the client's IndunLogin; job 14's dungeon move); there its
// states run as the dungeons' do, and reaching the castle's gate (the field's end point) takes the castle: SYN_INDUNCLEAR
// with the two guilds' grades and the gold won, then the guild's members (ANS_GUILDINFO) and the member's score
// (SYN_INDUNMEMBERSCORE). Then the siege is over (token 0). No fight: nobody is killed.
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class State
    {
        /// <summary>The guild whose siege bid won (its index; 0 while none has won), and whether its siege is over.</summary>
        public ulong SiegeWinner;
        public bool SiegeOver;
    }

    public partial class Server
    {
        /// <summary>The client's grades of a siege's guilds (SIEGEWARINDUNGUILD_INFO.Grade: 2 took the castle).</summary>
        public const byte SiegeWinGrade = 2, SiegeLoseGrade = 1;

        /// <summary>Whether a character may enter the siege: its guild's bid won, the siege is not over, it is in no dungeon.</summary>
        public static bool SiegeOpen(Guild Guild, ulong Winner, bool Over, bool Busy)
        {
            return Guild != null && Winner != 0 && Guild.Idx == Winner && !Over && !Busy;
        }

        /// <summary>The siege's result: the guild that reached the gate took the castle from its guild.</summary>
        public static SIEGEWARINDUNGUILD_INFO[] SiegeResult(Guild Winner)
        {
            return new[]
            {
                new SIEGEWARINDUNGUILD_INFO { GuildIdx = Winner.Idx, szGuildName = Winner.Name, Grade = SiegeWinGrade },
                new SIEGEWARINDUNGUILD_INFO { GuildIdx = SiegeGuildIdx, szGuildName = SiegeGuildName, Grade = SiegeLoseGrade },
            };
        }

        /// <summary>
        /// On entering a field (with the siege event): a member of the winning guild gets the siege's server and a token, and
        /// its way in and back is kept as the guild war's is (again on each field, from there); once the siege is over, the
        /// winning guild's token is 0.
        /// </summary>
        private void SiegeStatus(Link Link)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            if (guild == null || guild.Idx != m_State.SiegeWinner || Link.Channel == null)
                return;
            DungeonVisit was;
            bool busy = m_Visits.TryGetValue(c, out was) && was.Dungeon.Id != SiegeId || m_Gathers.ContainsKey(c);
            bool open = SiegeOpen(guild, m_State.SiegeWinner, m_State.SiegeOver, busy);
            SYN_INDUNSTATUS syn = new SYN_INDUNSTATUS();
            syn.Header = Head(CMD.SYN_INDUNSTATUS, Rtn.SUCCESS);
            syn.FieldId = SiegeId;
            syn.Token = open ? (uint)c.Idx : 0;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(syn);
            if (open)
            {
                writer.Write(Info(Link.Channel));
                m_Visits[c] = new DungeonVisit { Dungeon = FindDungeon(SiegeId).Value, ReturnFieldId = c.FieldId, ReturnX = c.PosX, ReturnY = c.PosY };
            }
            Link.Send(writer);
            Log.Write(Link.Name, "-> SYN_INDUNSTATUS siege " + SiegeId + (open ? " on, token " + syn.Token : " over"));
        }

        /// <summary>Reaching the gate in the siege takes the castle (SYN_INDUNCLEAR, then the guild and the member's score); false elsewhere.</summary>
        private bool SiegeWon(Link Link, Character c, DungeonVisit v)
        {
            Guild guild = m_State.GuildOf(c);
            if (v.Dungeon.Id != SiegeId || guild == null)
                return false;
            m_State.SiegeOver = true;
            SIEGEWARINDUNGUILD_INFO[] guilds = SiegeResult(guild);
            // the client's siege is won at a grade above 1
            CPacketWriter writer = GoldClear(c, v, SiegeWinGrade, (ushort)guilds.Length);
            foreach (SIEGEWARINDUNGUILD_INFO g in guilds)
                writer.Write(g);
            Link.Send(writer);
            Log.Write(Link.Name, "-> SYN_INDUNCLEAR siege " + SiegeId + " won by guild " + guild.Idx + ", gold " + v.Dungeon.Gold);

            GuildInfo(Link, new REQ_GUILDINFO());      // the guild's members, whom the client's score names
            SYN_INDUNMEMBERSCORE score = new SYN_INDUNMEMBERSCORE();
            score.Header = Head(CMD.SYN_INDUNMEMBERSCORE, Rtn.SUCCESS);
            score.FieldId = SiegeId;
            score.MemberInfoNum = 1;
            writer = new CPacketWriter();
            writer.Write(score);
            writer.Write(new SIEGEWARINDUNMEMBERSCORE_INFO { Idx = c.Idx });
            Link.Send(writer);
            Log.Write(Link.Name, "-> SYN_INDUNMEMBERSCORE siege " + SiegeId + ", " + c.Name + " 0 kills 0 deaths");
            return true;
        }
    }
}
