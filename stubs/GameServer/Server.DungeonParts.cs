// The stand-in game server, the rest of the dungeons and PvP: a group entry that gathers a party (the hero and
// a stand-in partner, who is ready at once) and asks the hero to be ready; the skirmish (PvP) and the battle zone,
// their events open on entering a field, matched at once against a stand-in team (so the hero never waits for one), where reaching the dungeon's end point wins the bout; the mission
// dungeon's missions (draw one, pay it off with gold, or clear the dungeon to fulfil it); the siege of the castle
// (indundef 2900), open for bids, held by a stand-in guild of the arena's three fighters until a guild takes it (the siege
// itself and the owner's tax: Server.Siege.cs).
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    /// <summary>A character's missions of the mission dungeon.</summary>
    public partial class Character
    {
        public ushort MissionRegen;     // the drawn mission (1-based step of indunregen), 0 while none is drawn
        public uint MissionValue, MissionProgress;
        public uint BattleRevives;      // the revivals left to the hero in the battle zone
    }

    public partial class Server
    {
        public const ushort SkirmishId = 2300, BattleId = 2400, MissionId = 2600;

        /// <summary>Seconds the client's ready window waits for the hero.</summary>
        public const float ReadyTimeout = 10.0f;

        /// <summary>The mission dungeon's mission (indunmission 2600: three to fulfil; indunregen 2600 step 0: paid off with 100 gold).</summary>
        public const uint MissionGoal = 3, MissionPoints = 100;
        public const long MissionPrice = 100;

        /// <summary>The party a group entry gathers, waiting for the hero to be ready.</summary>
        private class Gather
        {
            public DungeonInfo Dungeon;
            public bool Recruiting;     // gathered by invitation (Server.DungeonInvite.cs): no ready check yet
            public ushort Ready;        // the members ready (the stand-in partner at once)
        }

        private readonly Dictionary<Character, Gather> m_Gathers = new Dictionary<Character, Gather>();

        private bool OnDungeonPartPacket(Link Link, CMD Cmd, NetWork.Tcp.CPacketReader Reader)
        {
            switch (Cmd)
            {
                case CMD.REQ_READYMATCHINGINDUN: ReadyMatching(Link); return true;
                case CMD.REQ_CANCELMATCHINGINDUN: CancelMatching(Link); return true;
                case CMD.REQ_INVITEMATCHINGINDUN: InviteMatching(Link, Reader); return true;
                case CMD.REQ_JOINMATCHINGINDUN: JoinMatching(Link, Reader.Read<REQ_JOINMATCHINGINDUN>()); return true;
                case CMD.REQ_PVPEVENTMATCHING: TeamMatching(Link, Reader.Read<REQ_PVPEVENTMATCHING>().IndunId, EINDUN_TYPE.EINDUN_TYPE_PVP); return true;
                case CMD.REQ_BATTLEEVENTMATCHING: TeamMatching(Link, Reader.Read<REQ_BATTLEEVENTMATCHING>().IndunId, EINDUN_TYPE.EINDUN_TYPE_BATTLE); return true;
                case CMD.REQ_CANCELPVPEVENTMATCHING: CancelTeamMatching(Link, Reader.Read<REQ_CANCELPVPEVENTMATCHING>().IndunId, EINDUN_TYPE.EINDUN_TYPE_PVP); return true;
                case CMD.REQ_CANCELBATTLEEVENTMATCHING: CancelTeamMatching(Link, Reader.Read<REQ_CANCELBATTLEEVENTMATCHING>().IndunId, EINDUN_TYPE.EINDUN_TYPE_BATTLE); return true;
                case CMD.REQ_PVPEVENTMATCHINGSTATE: TeamMatchingState(Link, Reader.Read<REQ_PVPEVENTMATCHINGSTATE>().IndunId, EINDUN_TYPE.EINDUN_TYPE_PVP); return true;
                case CMD.REQ_BATTLEEVENTMATCHINGSTATE: TeamMatchingState(Link, Reader.Read<REQ_BATTLEEVENTMATCHINGSTATE>().IndunId, EINDUN_TYPE.EINDUN_TYPE_BATTLE); return true;
                case CMD.REQ_INDUNMISSION: Mission(Link, Reader.Read<REQ_INDUNMISSION>().IndunId, CMD.ANS_INDUNMISSION); return true;
                case CMD.REQ_CONFIRMINDUNMISSION: Mission(Link, Reader.Read<REQ_CONFIRMINDUNMISSION>().IndunId, CMD.ANS_CONFIRMINDUNMISSION); return true;
                case CMD.REQ_CLEARINDUNMISSION: ClearMission(Link, Reader.Read<REQ_CLEARINDUNMISSION>().IndunId); return true;
                case CMD.REQ_SIEGEWAREVENTGUILD: SiegeGuild(Link, Reader.Read<REQ_SIEGEWAREVENTGUILD>().IndunId); return true;
                case CMD.REQ_SIEGEWAREVENTMATCHINGSTATE: SiegeMatchingState(Link, Reader.Read<REQ_SIEGEWAREVENTMATCHINGSTATE>().IndunId); return true;
                case CMD.REQ_SIEGEWAREVENTMATCHING: SiegeBid(Link, Reader.Read<REQ_SIEGEWAREVENTMATCHING>()); return true;
                case CMD.REQ_UPDATESIEGEWAREVENTTAX: SiegeTax(Link, Reader.Read<REQ_UPDATESIEGEWAREVENTTAX>()); return true;
                case CMD.REQ_DISTRIBSIEGEWAREVENTTAX: SiegeDistrib(Link, Reader); return true;
            }
            return false;
        }

        /// <summary>
        /// A group entry: the matching goes on (ANS_MATCHINGINDUN with no server), the stand-in partner joins, and the
        /// server asks the hero to be ready (REQ_READYMATCHINGINDUN with the party's size and the time to answer).
        /// </summary>
        private void GatherParty(Link Link, Character c, DungeonInfo d, ANS_MATCHINGINDUN Ans)
        {
            m_Gathers[c] = new Gather { Dungeon = d, Ready = (ushort)(d.Party - 1) };
            Answer(Link, Ans, "dungeon " + d.Id + " gathering a party of " + d.Party);
            AskReady(Link, d);
        }

        /// <summary>The ready check of a full party: REQ_READYMATCHINGINDUN with the party's size and the time to answer.</summary>
        private void AskReady(Link Link, DungeonInfo d)
        {
            REQ_READYMATCHINGINDUN ask = new REQ_READYMATCHINGINDUN();
            ask.Header.Cmd = (short)CMD.REQ_READYMATCHINGINDUN;
            ask.FieldId = d.Id;
            ask.UserNum = d.Party;
            ask.bParty = 1;
            ask.Timeout = ReadyTimeout;
            Answer(Link, ask, "dungeon " + d.Id + ", " + d.Party + " members, " + ReadyTimeout + " s");
        }

        /// <summary>The result of the hero's ready answer: the client's own code when no party is gathering for it.</summary>
        public static short ReadyResult(bool Gathering)
        {
            return Gathering ? Rtn.SUCCESS : (short)EERROR_CODE.NOTFOUND_MATCHINGUSERINFO;
        }

        /// <summary>The hero whose party the link's hero gathers or joined (Server.DungeonInvite.cs).</summary>
        private Character GatherOf(Link Link)
        {
            foreach (KeyValuePair<Character, List<Link>> j in m_Joined)
                if (j.Value.Contains(Link))
                    return j.Key;
            return Link.Hero;
        }

        /// <summary>The links of the party the hero gathers: its own and those of the members who joined it.</summary>
        private List<Link> PartyOf(Character c)
        {
            List<Link> party = m_Online.FindAll(l => l.Hero == c);
            List<Link> joined;
            if (m_Joined.TryGetValue(c, out joined))
                party.AddRange(joined);
            return party;
        }

        /// <summary>REQ_READYMATCHINGINDUN → ANS_READYMATCHINGINDUN to every member (the members ready), then, all ready, the dungeon's server to each.</summary>
        private void ReadyMatching(Link Link)
        {
            Character c = GatherOf(Link);
            Gather g = null;
            bool gathering = c != null && m_Gathers.TryGetValue(c, out g) && !g.Recruiting;
            ANS_READYMATCHINGINDUN ans = new ANS_READYMATCHINGINDUN();
            ans.Header = Head(CMD.ANS_READYMATCHINGINDUN, ReadyResult(gathering));
            if (!gathering)
            {
                Answer(Link, ans, "no party gathering, rtn " + ans.Header.Rtn);
                return;
            }
            ans.ReadyUserNum = ++g.Ready;
            List<Link> party = PartyOf(c);
            foreach (Link l in party)
                Answer(l, ans, "ready " + ans.ReadyUserNum + " of " + g.Dungeon.Party);
            if (g.Ready < g.Dungeon.Party)
                return;
            m_Gathers.Remove(c);
            m_Joined.Remove(c);
            foreach (Link l in party)
                if (l.Channel != null)
                    EnterDungeon(l, l.Hero, g.Dungeon.Id);
        }

        /// <summary>REQ_CANCELMATCHINGINDUN → ANS_CANCELMATCHINGINDUN: the party breaks up (0, to every member); the client's code, to the canceller, when none was gathering.</summary>
        private void CancelMatching(Link Link)
        {
            Character c = GatherOf(Link);
            bool gathering = c != null && m_Gathers.Remove(c);
            List<Link> party = gathering ? PartyOf(c) : new List<Link> { Link };
            if (gathering)
                m_Joined.Remove(c);
            ANS_CANCELMATCHINGINDUN ans = new ANS_CANCELMATCHINGINDUN();
            ans.Header = Head(CMD.ANS_CANCELMATCHINGINDUN, gathering ? Rtn.SUCCESS : (short)EERROR_CODE.NOTFOUND_MATCHINGUSERINFO);
            foreach (Link l in party)
                Answer(l, ans, gathering ? "party broken up" : "no party gathering");
        }

        /// <summary>The result of a skirmish or battle zone request: the dungeon must be of that kind, and the hero free and of its level.</summary>
        public static short TeamMatchingResult(ushort IndunId, EINDUN_TYPE Type, ushort HeroLev, bool Busy)
        {
            DungeonInfo? d = FindDungeon(IndunId);
            if (d == null || d.Value.Type != (ushort)Type)
                return (short)(Type == EINDUN_TYPE.EINDUN_TYPE_PVP ? EERROR_CODE.CLOSED_MATCHINGPVP : EERROR_CODE.CLOSED_MATCHINGBATTLE);
            return EnterResult(IndunId, HeroLev, Busy);
        }

        /// <summary>
        /// REQ_PVPEVENTMATCHING / REQ_BATTLEEVENTMATCHING → their answer; the stand-in team is found at once, so the
        /// dungeon's server follows (ANS_MATCHINGINDUN).
        /// </summary>
        private void TeamMatching(Link Link, ushort IndunId, EINDUN_TYPE Type)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : TeamMatchingResult(IndunId, Type, c.Lev, m_Visits.ContainsKey(c) || m_Gathers.ContainsKey(c));
            if (Type == EINDUN_TYPE.EINDUN_TYPE_PVP)
            {
                ANS_PVPEVENTMATCHING ans = new ANS_PVPEVENTMATCHING();
                ans.Header = Head(CMD.ANS_PVPEVENTMATCHING, result);
                ans.IndunId = IndunId;
                Answer(Link, ans, "skirmish " + IndunId + " rtn " + result);
            }
            else
            {
                ANS_BATTLEEVENTMATCHING ans = new ANS_BATTLEEVENTMATCHING();
                ans.Header = Head(CMD.ANS_BATTLEEVENTMATCHING, result);
                ans.IndunId = IndunId;
                Answer(Link, ans, "battle zone " + IndunId + " rtn " + result);
            }
            if (result == Rtn.SUCCESS && Link.Channel != null)
                EnterDungeon(Link, c, IndunId);
        }

        /// <summary>The cancel of a skirmish or battle zone request: it was matched at once, so nothing is waiting.</summary>
        private void CancelTeamMatching(Link Link, ushort IndunId, EINDUN_TYPE Type)
        {
            short result = (short)EERROR_CODE.NOTFOUND_MATCHINGUSERINFO;
            if (Type == EINDUN_TYPE.EINDUN_TYPE_PVP)
            {
                ANS_CANCELPVPEVENTMATCHING ans = new ANS_CANCELPVPEVENTMATCHING();
                ans.Header = Head(CMD.ANS_CANCELPVPEVENTMATCHING, result);
                Answer(Link, ans, "nothing waiting");
            }
            else
            {
                ANS_CANCELBATTLEEVENTMATCHING ans = new ANS_CANCELBATTLEEVENTMATCHING();
                ans.Header = Head(CMD.ANS_CANCELBATTLEEVENTMATCHING, result);
                Answer(Link, ans, "nothing waiting");
            }
        }

        /// <summary>On entering a field: the skirmish's and the battle zone's events, open for an hour.</summary>
        private void TeamEventsIn(Link Link)
        {
            SYN_PVPEVENTUPDATE pvp = new SYN_PVPEVENTUPDATE();
            pvp.Header = Head(CMD.SYN_PVPEVENTUPDATE, Rtn.SUCCESS);
            pvp.PvpEventInfo = new PVPEVENT_INFO { IndunId = SkirmishId, State = 1, LeftTime = 3600 };
            Answer(Link, pvp, "skirmish " + SkirmishId + " open");
            SYN_BATTLEEVENTUPDATE battle = new SYN_BATTLEEVENTUPDATE();
            battle.Header = Head(CMD.SYN_BATTLEEVENTUPDATE, Rtn.SUCCESS);
            battle.PvpEventInfo = new BATTLEEVENT_INFO { IndunId = BattleId, State = 1, LeftTime = 3600 };
            Answer(Link, battle, "battle zone " + BattleId + " open");
        }

        /// <summary>The matching state of the skirmish or the battle zone: 0, the hero waits for none (each is matched at
        /// once); the closed code for a dungeon not of that kind.</summary>
        public static short TeamMatchingStateResult(ushort IndunId, EINDUN_TYPE Type)
        {
            DungeonInfo? d = FindDungeon(IndunId);
            if (d == null || d.Value.Type != (ushort)Type)
                return (short)(Type == EINDUN_TYPE.EINDUN_TYPE_PVP ? EERROR_CODE.CLOSED_MATCHINGPVP : EERROR_CODE.CLOSED_MATCHINGBATTLE);
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_PVPEVENTMATCHINGSTATE / REQ_BATTLEEVENTMATCHINGSTATE → their answer (TeamMatchingStateResult).</summary>
        private void TeamMatchingState(Link Link, ushort IndunId, EINDUN_TYPE Type)
        {
            short result = TeamMatchingStateResult(IndunId, Type);
            if (Type == EINDUN_TYPE.EINDUN_TYPE_PVP)
            {
                ANS_PVPEVENTMATCHINGSTATE ans = new ANS_PVPEVENTMATCHINGSTATE();
                ans.Header = Head(CMD.ANS_PVPEVENTMATCHINGSTATE, result);
                ans.IndunId = IndunId;
                Answer(Link, ans, "skirmish " + IndunId + " rtn " + result);
            }
            else
            {
                ANS_BATTLEEVENTMATCHINGSTATE ans = new ANS_BATTLEEVENTMATCHINGSTATE();
                ans.Header = Head(CMD.ANS_BATTLEEVENTMATCHINGSTATE, result);
                ans.IndunId = IndunId;
                Answer(Link, ans, "battle zone " + IndunId + " rtn " + result);
            }
        }

        /// <summary>Points a team needs in the skirmish; the hero's team takes them all by reaching the end point.</summary>
        public const ushort SkirmishMaxScore = 100;

        /// <summary>Revivals the battle zone allows the hero.</summary>
        public const uint BattleRevives = 2;

        /// <summary>
        /// After the dungeon's states: the skirmish's teams (the hero's is team 1, with the first stand-in fighter; the
        /// others are team 2), scores and members' scores, the battle zone's fighters and the hero's revivals.
        /// </summary>
        private void TeamsIn(Link Link, Character c, DungeonVisit v)
        {
            if (v.Dungeon.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_PVP)
            {
                SYN_PVPTEAMMEMBER team = new SYN_PVPTEAMMEMBER();
                team.Header = Head(CMD.SYN_PVPTEAMMEMBER, Rtn.SUCCESS);
                team.TeamId = 1;
                team.MemberInfoNum = 2;
                NetWork.Tcp.CPacketWriter members = new NetWork.Tcp.CPacketWriter();
                members.Write(team);
                foreach (Character m in new[] { c, ArenaFighters[0] })
                    members.Write(new PVPTEAMMEMBER_INFO { UserIdx = m.AccountIdx, Idx = m.Idx, szName = m.Name, Race = m.Race, Class = m.Class, Gender = m.Gender, Lev = m.Lev, bConnect = 1 });
                Link.Send(members);
                Log.Write(Link.Name, "-> SYN_PVPTEAMMEMBER team 1: " + c.Name + ", " + ArenaFighters[0].Name);
                SkirmishScore(Link, v.Dungeon.Id, 0);
                MemberScores(Link, c, v, false);
            }
            else if (v.Dungeon.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_BATTLE)
            {
                c.BattleRevives = BattleRevives;
                SYN_INDUNSCORE syn = new SYN_INDUNSCORE();
                syn.Header = Head(CMD.SYN_INDUNSCORE, Rtn.SUCCESS);
                syn.FieldId = v.Dungeon.Id;
                syn.InfoNum = 1;
                NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
                writer.Write(syn);
                writer.Write(new BATTLEINDUNSCORE_INFO { MemberCnt = (ushort)(1 + ArenaFighters.Length) });
                Link.Send(writer);
                Log.Write(Link.Name, "-> SYN_INDUNSCORE battle zone, " + (1 + ArenaFighters.Length) + " fighters");
                MemberScores(Link, c, v, false);
            }
        }

        /// <summary>A fighter's kills and deaths in the skirmish or the battle zone: none until the hero wins the bout; then
        /// the hero has killed each fighter of the other side once (the skirmish's team 2: all but the hero's teammate).</summary>
        public static void KillsAndDeaths(bool Pvp, int Fighter, bool Won, out uint Kill, out uint Death)
        {
            int foes = Pvp ? ArenaFighters.Length - 1 : ArenaFighters.Length;
            bool foe = Fighter >= 0 && (!Pvp || Fighter > 0);
            Kill = Won && Fighter < 0 ? (uint)foes : 0;
            Death = Won && foe ? 1u : 0;
        }

        /// <summary>
        /// SYN_INDUNMEMBERSCORE: the skirmish's members (the hero and every stand-in fighter) with their kills and deaths;
        /// the battle zone's hero with its lives (the client stores one less: the revivals left).
        /// </summary>
        private static void MemberScores(Link Link, Character c, DungeonVisit v, bool Won)
        {
            bool pvp = v.Dungeon.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_PVP;
            SYN_INDUNMEMBERSCORE syn = new SYN_INDUNMEMBERSCORE();
            syn.Header = Head(CMD.SYN_INDUNMEMBERSCORE, Rtn.SUCCESS);
            syn.FieldId = v.Dungeon.Id;
            syn.MemberInfoNum = (ushort)(pvp ? 1 + ArenaFighters.Length : 1);
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(syn);
            if (pvp)
                for (int i = -1; i < ArenaFighters.Length; ++i)
                {
                    uint kill, death;
                    KillsAndDeaths(true, i, Won, out kill, out death);
                    writer.Write(new PVPINDUNMEMBERSCORE_INFO { Idx = i < 0 ? c.Idx : ArenaFighters[i].Idx, Kill = kill, Death = death });
                }
            else
                writer.Write(new BATTLEINDUNMEMBERSCORE_INFO { Idx = c.Idx, Revive = c.BattleRevives + 1 });
            Link.Send(writer);
            Log.Write(Link.Name, "-> SYN_INDUNMEMBERSCORE " + (pvp ? syn.MemberInfoNum + " members" : "revivals " + c.BattleRevives) + (Won ? ", won" : ""));
        }

        private static void SkirmishScore(Link Link, ushort FieldId, ushort HeroScore)
        {
            SYN_INDUNSCORE syn = new SYN_INDUNSCORE();
            syn.Header = Head(CMD.SYN_INDUNSCORE, Rtn.SUCCESS);
            syn.FieldId = FieldId;
            syn.InfoNum = 2;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(syn);
            writer.Write(new PVPINDUNSCORE_INFO { TeamId = 1, Score = HeroScore, MaxScore = SkirmishMaxScore });
            writer.Write(new PVPINDUNSCORE_INFO { TeamId = 2, Score = 0, MaxScore = SkirmishMaxScore });
            Link.Send(writer);
            Log.Write(Link.Name, "-> SYN_INDUNSCORE skirmish " + HeroScore + " : 0");
        }

        /// <summary>
        /// Reaching the end point of the skirmish or the battle zone wins the bout: the score, then SYN_INDUNCLEAR with
        /// the gold won and the teams (skirmish) or the fighters (battle zone). False for the other dungeons.
        /// </summary>
        private bool BoutWon(Link Link, Character c, DungeonVisit v)
        {
            bool pvp = v.Dungeon.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_PVP;
            if (!pvp && v.Dungeon.Type != (ushort)EINDUN_TYPE.EINDUN_TYPE_BATTLE)
                return false;
            if (pvp)
                SkirmishScore(Link, v.Dungeon.Id, SkirmishMaxScore);
            // the first place (the skirmish's win is ClearGrade <= 1, the battle zone's ClearGrade != 0)
            NetWork.Tcp.CPacketWriter writer = GoldClear(c, v, 1, (ushort)(pvp ? 2 : 1 + ArenaFighters.Length));
            if (pvp)
            {
                writer.Write(new PVPINDUNTEAM_INFO { TeamId = 1, Ranking = 1, Score = SkirmishMaxScore });
                writer.Write(new PVPINDUNTEAM_INFO { TeamId = 2, Ranking = 2, Score = 0 });
            }
            else
                for (int i = -1; i < ArenaFighters.Length; ++i)
                {
                    uint kill, death;
                    KillsAndDeaths(false, i, true, out kill, out death);
                    Character o = i < 0 ? c : ArenaFighters[i];
                    writer.Write(new BATTLEINDUNMEMBER_INFO { Idx = o.Idx, szName = o.Name, Kill = kill, Death = death });
                }
            Link.Send(writer);
            Log.Write(Link.Name, "-> SYN_INDUNCLEAR " + (pvp ? "skirmish" : "battle zone") + " " + v.Dungeon.Id + " won, gold " + v.Dungeon.Gold);
            // After the result (which clears the skirmish's list): the members' scores that fill it.
            if (pvp)
                MemberScores(Link, c, v, true);
            return true;
        }

        /// <summary>
        /// A won bout's SYN_INDUNCLEAR (the skirmish, the battle zone, the siege): the dungeon's gold paid to the hero, the
        /// clear with its grade and its one gold reward written; the caller writes the InfoNum infos and sends it.
        /// </summary>
        private static NetWork.Tcp.CPacketWriter GoldClear(Character c, DungeonVisit v, byte Grade, ushort InfoNum)
        {
            c.Points[(ushort)EPOINT_TYPE.GOLD] = c.Point((ushort)EPOINT_TYPE.GOLD) + v.Dungeon.Gold;
            SYN_INDUNCLEAR syn = new SYN_INDUNCLEAR();
            syn.Header = Head(CMD.SYN_INDUNCLEAR, Rtn.SUCCESS);
            syn.FieldId = v.Dungeon.Id;
            syn.bClear = 1;
            syn.Timeout = ClearTimeout;
            syn.ClearTime = Environment.TickCount - v.EnterTick;
            syn.ClearGrade = Grade;
            syn.RewardNum = 1;
            syn.InfoNum = InfoNum;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(syn);
            writer.Write(new INDUNREWARD_INFO { Type = (byte)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT, ItemId = (ushort)EPOINT_TYPE.POINT_GOLD, Amount = v.Dungeon.Gold });
            return writer;
        }

        /// <summary>The battle zone's revival needs one left to the hero; elsewhere a dead hero may always revive.</summary>
        private bool CanReviveIn(Character c)
        {
            DungeonVisit v;
            return !m_Visits.TryGetValue(c, out v) || !v.Inside || v.Dungeon.Type != (ushort)EINDUN_TYPE.EINDUN_TYPE_BATTLE || c.BattleRevives > 0;
        }

        /// <summary>
        /// On a revival in the battle zone: the hero stands up at the zone's start, with one revival fewer, and its score
        /// tells it (SYN_INDUNMEMBERSCORE).
        /// </summary>
        private void Revived(Link Link, Character c)
        {
            DungeonVisit v;
            if (!m_Visits.TryGetValue(c, out v) || !v.Inside || v.Dungeon.Type != (ushort)EINDUN_TYPE.EINDUN_TYPE_BATTLE)
                return;
            c.BattleRevives--;
            c.PosX = v.Dungeon.StartX;
            c.PosY = v.Dungeon.StartY;
            MemberScores(Link, c, v, false);
        }

        /// <summary>Clearing the mission dungeon with a mission drawn fulfils it.</summary>
        private static void MissionCleared(Character c, DungeonVisit v)
        {
            if (v.Dungeon.Type != (ushort)EINDUN_TYPE.EINDUN_TYPE_MISSION || c.MissionRegen == 0)
                return;
            c.MissionRegen = 0;
            c.MissionValue = 0;
            c.MissionProgress++;
        }

        /// <summary>
        /// REQ_INDUNMISSION → ANS_INDUNMISSION (the hero's mission state); REQ_CONFIRMINDUNMISSION →
        /// ANS_CONFIRMINDUNMISSION (draws the mission when none is drawn and missions are left).
        /// </summary>
        private void Mission(Link Link, ushort IndunId, CMD AnsCmd)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : IndunId != MissionId ? (short)EERROR_CODE.NOTFOUND_INDUNMISSION : Rtn.SUCCESS;
            if (result == Rtn.SUCCESS && AnsCmd == CMD.ANS_CONFIRMINDUNMISSION)
            {
                if (c.MissionRegen != 0 || c.MissionProgress >= MissionGoal)
                    result = (short)EERROR_CODE.INVALID_MATCHINGSTATE;
                else
                {
                    c.MissionRegen = 1;
                    c.MissionValue = MissionPoints;
                }
            }
            ANS_INDUNMISSION ans = new ANS_INDUNMISSION();
            ans.Header = Head(AnsCmd, result);
            ans.IndunId = IndunId;
            if (c != null)
            {
                ans.RegenId = c.MissionRegen;
                ans.Value = c.MissionValue;
                ans.Progress = c.MissionProgress;
            }
            // ANS_CONFIRMINDUNMISSION has ANS_INDUNMISSION's layout.
            Answer(Link, ans, "mission " + IndunId + " rtn " + result + ", drawn " + ans.RegenId + ", " + ans.Progress + "/" + MissionGoal);
        }

        /// <summary>The result of paying a mission off: a drawn mission and the gold for it.</summary>
        public static short ClearMissionResult(ushort IndunId, ushort Regen, long Gold)
        {
            if (IndunId != MissionId)
                return (short)EERROR_CODE.NOTFOUND_INDUNMISSION;
            if (Regen == 0)
                return (short)EERROR_CODE.INVALID_MATCHINGSTATE;
            if (Gold < MissionPrice)
                return (short)EERROR_CODE.NOTENOUGH_POINT;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_CLEARINDUNMISSION → ANS_CLEARINDUNMISSION: the drawn mission paid off with gold, fulfilled, and its reward (exp).</summary>
        private void ClearMission(Link Link, ushort IndunId)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : ClearMissionResult(IndunId, c.MissionRegen, c.Point((ushort)EPOINT_TYPE.GOLD));
            ANS_CLEARINDUNMISSION ans = new ANS_CLEARINDUNMISSION();
            ans.Header = Head(CMD.ANS_CLEARINDUNMISSION, result);
            ans.IndunId = IndunId;
            ans.PointType = (ushort)EPOINT_TYPE.GOLD;
            if (result == Rtn.SUCCESS)
            {
                c.Points[(ushort)EPOINT_TYPE.GOLD] = c.Point((ushort)EPOINT_TYPE.GOLD) - MissionPrice;
                c.MissionRegen = 0;
                c.MissionValue = 0;
                c.MissionProgress++;
                ans.PointBalance = c.Point((ushort)EPOINT_TYPE.GOLD);
                ans.Progress = c.MissionProgress;
                ans.RewardNum = 1;
            }
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            if (ans.RewardNum > 0)
                writer.Write(new INDUNREWARD_INFO { Type = (byte)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP, Amount = 50 });
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_CLEARINDUNMISSION mission " + IndunId + " rtn " + result + ", " + ans.Progress + "/" + MissionGoal + ", gold " + ans.PointBalance);
        }
    
        public const ushort SiegeId = 2900;
        public const ulong SiegeGuildIdx = 900100;
        public const string SiegeGuildName = "Keepers";
        public const ushort SiegeTaxRate = 5;             // percent, on the NPC store's gold prices (Server.Inventory.cs)

        /// <summary>On entering a field: the siege event, open for bids until the bidding's end (Server.SiegeBid.cs), its tax rate and its owner guild.</summary>
        private void SiegeEventIn(Link Link)
        {
            Guild owner = SiegeOwner();
            SYN_SIEGEWAREVENTUPDATE syn = new SYN_SIEGEWAREVENTUPDATE();
            syn.Header = Head(CMD.SYN_SIEGEWAREVENTUPDATE, Rtn.SUCCESS);
            syn.SiegeWarEventInfo = new SIEGEWAREVENT_INFO { IndunId = SiegeId, GuildIdx = owner != null ? owner.Idx : SiegeGuildIdx, TaxRate = SiegeTaxRate, State = 1, LeftTime = SiegeBidLeft() };
            Answer(Link, syn, "siege " + SiegeId + " open, held by guild " + syn.SiegeWarEventInfo.GuildIdx);
            SiegeStatus(Link);
        }

        /// <summary>REQ_SIEGEWAREVENTGUILD → ANS_SIEGEWAREVENTGUILD: the castle's guild and its members (the first is its master).</summary>
        private void SiegeGuild(Link Link, ushort IndunId)
        {
            Guild owner = SiegeOwner();
            ANS_SIEGEWAREVENTGUILD ans = new ANS_SIEGEWAREVENTGUILD();
            ans.Header = Head(CMD.ANS_SIEGEWAREVENTGUILD, IndunId == SiegeId ? Rtn.SUCCESS : (short)EERROR_CODE.CLOSED_MATCHINGSIEGEWAR);
            ans.IndunId = IndunId;
            if (IndunId == SiegeId)
            {
                ans.GuildIdx = owner != null ? owner.Idx : SiegeGuildIdx;
                ans.szGuildName = owner != null ? owner.Name : SiegeGuildName;
                ans.MemberNum = (ushort)(owner != null ? owner.Members.Count : ArenaFighters.Length);
            }
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            for (int i = 0; i < ans.MemberNum; ++i)
            {
                Character o = owner != null ? owner.Members[i] : ArenaFighters[i];
                writer.Write(owner != null ? GuildMember(owner, o)
                    : new GUILDMEMBER_INFO { Idx = o.Idx, Position = (ushort)(i == 0 ? 1 : 3), szName = o.Name, Class = o.Class, Race = o.Race, Lev = o.Lev, GearScore = TotalGearScore(o) });
            }
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_SIEGEWAREVENTGUILD siege " + IndunId + " rtn " + ans.Header.Rtn + ", " + ans.MemberNum + " members");
        }
    }
}
