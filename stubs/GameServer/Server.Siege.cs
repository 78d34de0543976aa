// The stand-in game server, the siege itself: a member of the guild whose bid won (State.SiegeWinner) learns on
// entering a field that the siege of the castle (indundef 2900) is on (SYN_INDUNSTATUS with the siege field's server and
// a token) and may enter it (the guild window's siege event, the client's IndunLogin; the dungeons' move); there its
// states run as the dungeons' do, and reaching the castle's gate (the field's end point) takes the castle: SYN_INDUNCLEAR
// with the two guilds' grades and the gold won, then the guild's members (ANS_GUILDINFO) and the member's score
// (SYN_INDUNMEMBERSCORE). Then the siege is over (token 0), and the winning guild holds the castle (State.SiegeOwner): the
// siege window names it, and the NPC store's tax on gold prices (Server.Inventory.cs) is its to distribute. Its master asks
// for the tax and reserves a rate (REQ_UPDATESIEGEWAREVENTTAX) and distributes the tax to the members by position
// (REQ_DISTRIBSIEGEWAREVENTTAX). No fight: nobody is killed.
using System.Collections.Generic;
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

        /// <summary>The guild that holds the castle (its index; 0 while the stand-in guild holds it), the tax it has to
        /// distribute and the tax rate its master reserved.</summary>
        public ulong SiegeOwner;
        public long SiegeTax;
        public ushort SiegeTaxReserved;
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
            m_State.SiegeOwner = guild.Idx;
            m_State.SiegeTax = 0;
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

        /// <summary>The tax rate a master may reserve (CSiegeWindow.OnTexChange: 0 to 3 percent), the rate that only asks
        /// (CSiegeWindow.OnReward), and the least tax that is distributed (CSiegeWindow.OnDivisionButton).</summary>
        public const ushort SiegeTaxMax = 3, SiegeTaxAsk = 65535;
        public const long SiegeDistribMin = 100;

        /// <summary>The guild that holds the castle, or null while the stand-in guild holds it.</summary>
        private Guild SiegeOwner()
        {
            return m_State.Guilds.Find(g => g.Idx == m_State.SiegeOwner);
        }

        /// <summary>The result of a tax request: only the master of the castle's guild; a rate to reserve at most 3 (or the ask).</summary>
        public static short SiegeTaxResult(ushort IndunId, bool Owner, bool Master, ushort Rate)
        {
            if (IndunId != SiegeId)
                return (short)EERROR_CODE.CANNOT_FIND_SIEGEWARINFO;
            if (!Owner)
                return (short)EERROR_CODE.CANNOT_UPDATE_SIEGEWARTAXRATE;
            if (!Master)
                return (short)EERROR_CODE.DONTHAVE_RIGHT;
            if (Rate != SiegeTaxAsk && Rate > SiegeTaxMax)
                return (short)EERROR_CODE.OUTOFRANGE_SIEGEWARTAXRATE;
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// A distribution's shares as the client's window reckons them (CSiegeWindow.OnDivisionChange): each position's rate
        /// percent of the tax, floored, split evenly in whole gold among the guild's members of that position (none, none
        /// paid); by character index. Null when the rates add up to more than 100.
        /// </summary>
        public static Dictionary<ulong, long> SiegeShares(Guild Guild, long Tax, SIEGEWARDISTRIB_INFO[] Rows)
        {
            int rates = 0;
            Dictionary<ulong, long> shares = new Dictionary<ulong, long>();
            foreach (SIEGEWARDISTRIB_INFO row in Rows)
            {
                rates += row.Rate;
                List<Character> members = Guild.Members.FindAll(m => Guild.Positions[m.Idx] == row.Position);
                foreach (Character m in members)
                    shares[m.Idx] = (long)System.Math.Floor(Tax * (row.Rate * 1e-2f)) / members.Count;
            }
            return rates > 100 ? null : shares;
        }

        /// <summary>REQ_UPDATESIEGEWAREVENTTAX → ANS_UPDATESIEGEWAREVENTTAX: the rate, the tax and the reserved rate; a rate
        /// other than the ask is reserved.</summary>
        private void SiegeTax(Link Link, REQ_UPDATESIEGEWAREVENTTAX Req)
        {
            Character c = Link.Hero;
            Guild owner = SiegeOwner();
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO
                : SiegeTaxResult(Req.IndunId, owner != null && owner == m_State.GuildOf(c), owner != null && owner.Master == c.Idx, Req.TaxRate);
            if (result == Rtn.SUCCESS && Req.TaxRate != SiegeTaxAsk)
                m_State.SiegeTaxReserved = Req.TaxRate;
            ANS_UPDATESIEGEWAREVENTTAX ans = new ANS_UPDATESIEGEWAREVENTTAX();
            ans.Header = Head(CMD.ANS_UPDATESIEGEWAREVENTTAX, result);
            ans.IndunId = Req.IndunId;
            ans.TaxRate = SiegeTaxRate;
            ans.TotalTax = m_State.SiegeTax;
            ans.TaxRateReserved = m_State.SiegeTaxReserved;
            Answer(Link, ans, "siege " + Req.IndunId + " rate " + Req.TaxRate + " rtn " + result + ", tax " + ans.TotalTax + ", reserved " + ans.TaxRateReserved);
        }

        /// <summary>REQ_DISTRIBSIEGEWAREVENTTAX (and its SIEGEWARDISTRIB_INFO rows) → each member's share of the tax into its
        /// gold (SYN_UPDATEPOINT to those connected) and ANS_DISTRIBSIEGEWAREVENTTAX with the tax left.</summary>
        private void SiegeDistrib(Link Link, CPacketReader Reader)
        {
            REQ_DISTRIBSIEGEWAREVENTTAX req = Reader.Read<REQ_DISTRIBSIEGEWAREVENTTAX>();
            SIEGEWARDISTRIB_INFO[] rows = new SIEGEWARDISTRIB_INFO[req.DistribInfoNum];
            for (int i = 0; i < rows.Length; ++i)
                rows[i] = Reader.Read<SIEGEWARDISTRIB_INFO>();
            Character c = Link.Hero;
            Guild owner = SiegeOwner();
            Dictionary<ulong, long> shares = owner == null ? null : SiegeShares(owner, m_State.SiegeTax, rows);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO
                : SiegeTaxResult(req.IndunId, owner != null && owner == m_State.GuildOf(c), owner != null && owner.Master == c.Idx, SiegeTaxAsk);
            if (result == Rtn.SUCCESS && m_State.SiegeTax < SiegeDistribMin)
                result = (short)EERROR_CODE.TOOLOW_DISTRIB_SIEGEWARTAX;
            else if (result == Rtn.SUCCESS && shares == null)
                result = (short)EERROR_CODE.CANNOT_DISTRIB_SIEGEWARTAX;
            if (result == Rtn.SUCCESS)
            {
                foreach (Character m in owner.Members)
                {
                    long share;
                    if (!shares.TryGetValue(m.Idx, out share) || share == 0)
                        continue;
                    m_State.SiegeTax -= share;
                    Link l = LinkOf(m);
                    if (l != null)
                        AddPoint(l, Gold, share);
                    else
                        m.Points[Gold] = m.Point(Gold) + share;
                }
            }
            ANS_DISTRIBSIEGEWAREVENTTAX ans = new ANS_DISTRIBSIEGEWAREVENTTAX();
            ans.Header = Head(CMD.ANS_DISTRIBSIEGEWAREVENTTAX, result);
            ans.TatalTax = m_State.SiegeTax;
            Answer(Link, ans, "siege " + req.IndunId + " rtn " + result + ", tax left " + ans.TatalTax);
        }
    }
}
