// The stand-in game server, dungeons and the arena: the matching request of the dungeon enter window, the
// move to the dungeon "server" (this same channel) and back by the client's logout and login, the dungeon's states (and
// its boss's cut scene) on entering it and its clear when the hero reaches the dungeon's end (its destroy state, the client's way out, at the clear's time-out); the arena event, its scores and ranking, the
// opponents offered (three stand-in fighters beside the group's other characters) and a bout, decided at once by
// level (the higher wins, a tie is the hero's); a cleared dungeon's reward picks (its indundef RewardId's indunreward rows,
// in turn, priced by its indunrewardprice rows) and the enter counts of the dungeons with an indundef EnterLimit (kept,
// listed, refused past the limit, reset by the count ticket). It knows the dungeon and the arena of the client's data rows
// (indundef, fielddef 2000 and 2100) by the few facts its answers need; no monsters, no fight.
using System;
using System.Collections.Generic;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    /// <summary>A character's arena record.</summary>
    public partial class Character
    {
        public uint ArenaScore = 1000, ArenaWin, ArenaTotal;
        public readonly Dictionary<ushort, INDUN_INFO> Induns = new Dictionary<ushort, INDUN_INFO>();    // the counts of the dungeons with an EnterLimit
    }

    public partial class State
    {
        /// <summary>When the arena's event first opened (UTC; MinValue until the first field entry opens it), and the
        /// seconds it is open, then closed, by turns.</summary>
        public DateTime ArenaOpens;
        public int ArenaTime = 3600;
    }

    public partial class Server
    {
        /// <summary>A dungeon: its field (SIndunDEF.Id = SFieldDEF.Id), level gate, start, end and clear rewards.</summary>
        public struct DungeonInfo
        {
            public ushort Id;
            public ushort LevMin;
            public float StartX, StartY;
            public float EndX, EndY;
            public uint Exp, Gold;
            public bool Arena;
            public ushort Type;     // SIndunDEF.Type where the answers differ (EINDUN_TYPE: PvP, battle, mission)
            public ushort Party;    // the party a group entry gathers (SIndunDEF.UserRecd); 0 for solo dungeons
            public ushort CutSceneId;   // the boss's cut scene on entering (the client's cutscenedef row), 0 for none
        }

        public static readonly DungeonInfo[] Dungeons =
        {
            new DungeonInfo { Id = 2000, LevMin = 1, StartX = 8, StartY = 8, EndX = 56, EndY = 56, Exp = 120, Gold = 500, CutSceneId = 1 },
            new DungeonInfo { Id = ArenaId, LevMin = 1, StartX = 32, StartY = 32, EndX = -100, EndY = -100, Exp = 50, Arena = true },
            new DungeonInfo { Id = GuildDungeonId, LevMin = 1, StartX = 8, StartY = 8, EndX = -100, EndY = -100 },     // the guild's and the guild war's
            new DungeonInfo { Id = GuildWarId, LevMin = 1, StartX = 8, StartY = 8, EndX = -100, EndY = -100 },         // (Server.GuildParts.cs): no end
            new DungeonInfo { Id = 2001, LevMin = 1, StartX = 8, StartY = 8, EndX = 56, EndY = 56, Exp = 150, Gold = 600, Party = 2 },
            new DungeonInfo { Id = SkirmishId, LevMin = 1, StartX = 8, StartY = 8, EndX = 56, EndY = 56, Gold = 300, Type = (ushort)EINDUN_TYPE.EINDUN_TYPE_PVP },
            new DungeonInfo { Id = BattleId, LevMin = 1, StartX = 8, StartY = 8, EndX = 56, EndY = 56, Gold = 300, Type = (ushort)EINDUN_TYPE.EINDUN_TYPE_BATTLE },
            new DungeonInfo { Id = 2500, LevMin = 1, StartX = 8, StartY = 8, EndX = 56, EndY = 56, Exp = 200, Gold = 800, Type = (ushort)EINDUN_TYPE.EINDUN_TYPE_CHALLENGE },
            new DungeonInfo { Id = MissionId, LevMin = 1, StartX = 8, StartY = 8, EndX = 56, EndY = 56, Exp = 100, Gold = 200, Type = (ushort)EINDUN_TYPE.EINDUN_TYPE_MISSION },
            new DungeonInfo { Id = SiegeId, LevMin = 1, StartX = 8, StartY = 8, EndX = 56, EndY = 56, Gold = 500, Type = (ushort)EINDUN_TYPE.EINDUN_TYPE_SIEGEWAR },   // the castle's gate (Server.Siege.cs)
        };

        public const ushort ArenaId = 2100;

        /// <summary>The boss event (its dungeon is not entered here: the event is shown closed, with its ranking).</summary>
        public const ushort BossId = 2200;

        /// <summary>The boss event's ranking (milliseconds the fight took, as the client divides them by 1000).</summary>
        public static readonly INDUNEVENTRANK_INFO[] BossRanks =
        {
            new INDUNEVENTRANK_INFO { Rank = 1, szName = "Duelist", Score = 95000 },
            new INDUNEVENTRANK_INFO { Rank = 2, szName = "Ranger", Score = 128000 },
            new INDUNEVENTRANK_INFO { Rank = 3, szName = "Mage", Score = 143000 },
        };

        /// <summary>The arena's stand-in fighters (a character's opponents besides the group's other characters).</summary>
        public static readonly Character[] ArenaFighters =
        {
            new Character { Idx = 900001, Name = "Duelist", Race = 1, Class = 1, Lev = 1, ArenaScore = 1100 },
            new Character { Idx = 900002, Name = "Ranger", Race = 2, Class = 2, Lev = 3, ArenaScore = 1050 },
            new Character { Idx = 900003, Name = "Mage", Race = 3, Class = 3, Lev = 2, ArenaScore = 950 },
        };

        /// <summary>How near the dungeon's end the hero must come to clear it.</summary>
        private const float ClearRange = 8.0f;

        /// <summary>A character's way into a dungeon and back: the field it left and when it entered.</summary>
        private class DungeonVisit
        {
            public DungeonInfo Dungeon;
            public bool Inside;                 // false while the client moves to the dungeon's server
            public bool Cleared;
            public ushort ReturnFieldId;
            public float ReturnX, ReturnY;
            public int EnterTick;
            public ushort Picks;                // the reward picks made after the clear
            public Character Opponent;          // the arena's
        }

        private readonly Dictionary<Character, Character> m_ArenaChoice = new Dictionary<Character, Character>();

        private readonly Dictionary<Character, DungeonVisit> m_Visits = new Dictionary<Character, DungeonVisit>();

        public static DungeonInfo? FindDungeon(ushort Id)
        {
            foreach (DungeonInfo d in Dungeons)
                if (d.Id == Id)
                    return d;
            return null;
        }

        /// <summary>The result of a matching request: the client's own codes for an unknown dungeon and a hero below its level.</summary>
        public static short EnterResult(ushort DungeonId, ushort HeroLev, bool Matching)
        {
            DungeonInfo? d = FindDungeon(DungeonId);
            if (d == null)
                return (short)EERROR_CODE.INVALID_PORTALINFO;
            if (HeroLev < d.Value.LevMin)
                return (short)EERROR_CODE.INVALID_CHARACTER_LEVEL;
            if (Matching)
                return (short)EERROR_CODE.ALREADY_MATCHINGINDUN;
            return Rtn.SUCCESS;
        }

        /// <summary>Dungeon requests; false for a command that is not the dungeons'.</summary>
        private bool OnDungeonPacket(Link Link, CMD Cmd, NetWork.Tcp.CPacketReader Reader)
        {
            switch (Cmd)
            {
                case CMD.REQ_MATCHINGINDUN: MatchingIndun(Link, Reader.Read<REQ_MATCHINGINDUN>()); return true;
                case CMD.REQ_ARENAEVENTSCORE: ArenaScore(Link, Reader.Read<REQ_ARENAEVENTSCORE>()); return true;
                case CMD.REQ_ARENAEVENTRANKING: ArenaRanking(Link, Reader.Read<REQ_ARENAEVENTRANKING>()); return true;
                case CMD.REQ_ARENAEVENTMATCHING: ArenaMatching(Link, Reader.Read<REQ_ARENAEVENTMATCHING>()); return true;
                case CMD.REQ_SELECTARENACHARACTER: SelectArenaCharacter(Link, Reader.Read<REQ_SELECTARENACHARACTER>()); return true;
                case CMD.REQ_INDUNEVENTRANKING: BossRanking(Link, Reader.Read<REQ_INDUNEVENTRANKING>()); return true;
                case CMD.REQ_CHARACTERRANKINGLIST: CharacterRanking(Link, Reader.Read<REQ_CHARACTERRANKINGLIST>()); return true;
                case CMD.REQ_CHARACTERINDUNRANKINGLIST: CharacterIndunRanking(Link, Reader.Read<REQ_CHARACTERINDUNRANKINGLIST>()); return true;
                case CMD.REQ_INDUNREWARD: IndunReward(Link, Reader.Read<REQ_INDUNREWARD>()); return true;
                case CMD.REQ_INITINDUNCOUNT: InitIndunCount(Link, Reader.Read<REQ_INITINDUNCOUNT>()); return true;
            }
            return OnDungeonPartPacket(Link, Cmd, Reader) || OnTerritoryPacket(Link, Cmd, Reader);
        }

        /// <summary>
        /// REQ_MATCHINGINDUN → ANS_MATCHINGINDUN: a solo entry is matched at once; the answer names the dungeon's
        /// server (this channel) with a token, and the client logs out and in again there.
        /// </summary>
        private void MatchingIndun(Link Link, REQ_MATCHINGINDUN Req)
        {
            Character c = Link.Hero;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : EnterResult(Req.FieldId, c.Lev, m_Visits.ContainsKey(c) || m_Gathers.ContainsKey(c));
            if (result == Rtn.SUCCESS && (Req.FieldId == ArenaId && !m_ArenaChoice.ContainsKey(c) || Req.FieldId == SiegeId))     // the siege: by its token only
                result = (short)EERROR_CODE.INVALID_PORTALINFO;
            if (result == Rtn.SUCCESS)
                result = EnterCountResult(Req.FieldId, EnterCount(c, Req.FieldId));
            ANS_MATCHINGINDUN ans = new ANS_MATCHINGINDUN();
            ans.Header = Head(CMD.ANS_MATCHINGINDUN, result);
            ans.FieldId = Req.FieldId;
            if (result != Rtn.SUCCESS || Link.Channel == null)
            {
                Answer(Link, ans, "dungeon " + Req.FieldId + " rtn " + result);
                return;
            }
            if (Req.bParty != 0 && FindDungeon(Req.FieldId).Value.Party > 1)
            {
                if (Req.bCreate != 0)
                    RecruitParty(Link, c, FindDungeon(Req.FieldId).Value, ans);
                else
                    GatherParty(Link, c, FindDungeon(Req.FieldId).Value, ans);
                return;
            }
            EnterDungeon(Link, c, Req.FieldId);
        }

        /// <summary>The matched answer: the dungeon's server (this channel) with a token; the client logs out and in again there.</summary>
        private void EnterDungeon(Link Link, Character c, ushort FieldId)
        {
            ANS_MATCHINGINDUN ans = new ANS_MATCHINGINDUN();
            ans.Header = Head(CMD.ANS_MATCHINGINDUN, Rtn.SUCCESS);
            ans.FieldId = FieldId;
            Character opponent;
            m_ArenaChoice.TryGetValue(c, out opponent);
            m_ArenaChoice.Remove(c);
            Count(c, FieldId, 1, 0);
            m_Visits[c] = new DungeonVisit { Dungeon = FindDungeon(FieldId).Value, ReturnFieldId = c.FieldId, ReturnX = c.PosX, ReturnY = c.PosY,
                Opponent = FieldId == ArenaId ? opponent : null };
            ans.ServerNum = 1;
            ans.Token = (uint)c.Idx;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            writer.Write(Info(Link.Channel));
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_MATCHINGINDUN dungeon " + FieldId + " rtn 0 server port " + Link.Channel.Port);
        }

        /// <summary>
        /// Before REQ_LOGOUT: the logout that leaves the field for a matched dungeon puts the hero at the dungeon's
        /// start; the one that leaves the dungeon puts it back where it was.
        /// </summary>
        private void DungeonLogout(Link Link)
        {
            DungeonVisit v;
            Character c = Link.Hero;
            if (c == null || !m_Visits.TryGetValue(c, out v))
                return;
            if (!v.Inside)
            {
                v.Inside = true;
                c.FieldId = v.Dungeon.Id;
                c.PosX = v.Dungeon.StartX;
                c.PosY = v.Dungeon.StartY;
            }
            else
            {
                m_Visits.Remove(c);
                c.FieldId = v.ReturnFieldId;
                c.PosX = v.ReturnX;
                c.PosY = v.ReturnY;
            }
        }

        /// <summary>After ANS_ENTERMAP in a dungeon: its states wait, begin (3 seconds) and run (the time limit).</summary>
        private void DungeonEntered(Link Link)
        {
            DungeonVisit v;
            Character c = Link.Hero;
            if (c != null && FindDungeon(c.FieldId) == null)
            {
                SYN_INDUNEVENTUPDATE boss = new SYN_INDUNEVENTUPDATE();
                boss.Header = Head(CMD.SYN_INDUNEVENTUPDATE, Rtn.SUCCESS);
                boss.IndunEventInfo = new INDUNEVENT_INFO { IndunId = BossId, State = 0 };
                Answer(Link, boss, "boss " + BossId + " closed");
                ArenaEventIn(Link);
                SiegeEventIn(Link);
                TeamEventsIn(Link);
            }
            if (c == null || !m_Visits.TryGetValue(c, out v) || !v.Inside || c.FieldId != v.Dungeon.Id)
                return;
            v.EnterTick = Environment.TickCount;
            IndunState(Link, 0, 0.0f);          // CInDungeonManager.ESTATE.STATE_WAIT
            IndunState(Link, 1, 3.0f);          // STATE_BEGIN
            IndunState(Link, 2, v.Dungeon.Id == GuildWarId ? GuildWarLeft(c) : v.Dungeon.Arena ? 180.0f : v.Dungeon.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_PVP || v.Dungeon.Type == (ushort)EINDUN_TYPE.EINDUN_TYPE_BATTLE ? 300.0f : 600.0f);        // STATE_RUN (indundef's TimeLimit)
            if (v.Dungeon.Id == GuildWarId)
                GuildWarEntered(c);
            if (v.Dungeon.Arena)
                ArenaBout(Link, c, v);
            else
                TeamsIn(Link, c, v);
            if (v.Dungeon.CutSceneId != 0)
                CutScene(Link, v);
        }

        private bool m_ArenaTurns;          // the timer of the arena's next change of turn runs

        /// <summary>On entering a field, and at each change of the arena's turn (one timer, as the siege's bidding end) to
        /// each hero in a field (not a dungeon's): the arena's event, open or closed, and the time to its change.</summary>
        private void ArenaEventIn(Link Link)
        {
            SYN_ARENAEVENTUPDATE syn = new SYN_ARENAEVENTUPDATE();
            syn.Header = Head(CMD.SYN_ARENAEVENTUPDATE, Rtn.SUCCESS);
            if (m_State.ArenaOpens == DateTime.MinValue)
                m_State.ArenaOpens = DateTime.UtcNow;
            double turn = (DateTime.UtcNow - m_State.ArenaOpens).TotalSeconds % (2 * m_State.ArenaTime);
            bool open = turn < m_State.ArenaTime;
            double left = (open ? 1 : 2) * m_State.ArenaTime - turn;
            syn.ArenaEventInfo = new ARENAEVENT_INFO { IndunId = ArenaId, State = (ushort)(open ? 1 : 0), LeftTime = (uint)Math.Ceiling(left) };
            Answer(Link, syn, "arena " + ArenaId + (open ? " open " : " closed ") + syn.ArenaEventInfo.LeftTime + " s");
            if (m_ArenaTurns)
                return;
            m_ArenaTurns = true;
            After((int)Math.Ceiling(left * 1000), () =>
            {
                m_ArenaTurns = false;
                foreach (Link l in InFields())
                    ArenaEventIn(l);
            });
        }

        /// <summary>How long the boss's cut scene runs before the server ends it.</summary>
        public int CutSceneMs = 4000;

        /// <summary>SYN_INDUNSCENE with the dungeon's cut scene; CutSceneMs later one without (the client ends it then).</summary>
        private void CutScene(Link Link, DungeonVisit v)
        {
            SYN_INDUNSCENE syn = new SYN_INDUNSCENE();
            syn.Header = Head(CMD.SYN_INDUNSCENE, Rtn.SUCCESS);
            syn.FieldId = v.Dungeon.Id;
            syn.CutSceneId = v.Dungeon.CutSceneId;
            syn.Round = 1;
            Answer(Link, syn, "dungeon " + syn.FieldId + " cut scene " + syn.CutSceneId);
            After(CutSceneMs, () =>
            {
                if (Link.Hero != null && Link.Hero.FieldId == v.Dungeon.Id)
                {
                    syn.CutSceneId = 0;
                    Answer(Link, syn, "dungeon " + syn.FieldId + " cut scene ends");
                    NoticeBossAppears(Link, v.Dungeon.CutSceneId);
                    BossIn(Link, v);
                }
            });
        }

        /// <summary>Where a dungeon's boss stands: off the way from its start to its end.</summary>
        private const float BossX = 24, BossY = 8;

        /// <summary>After the cut scene: the boss it shows (CutSceneBoss) stands in the dungeon as a monster (SYN_MONSTERIN),
        /// unless it stands there already.</summary>
        private void BossIn(Link Link, DungeonVisit v)
        {
            ushort id;
            if (!CutSceneBoss.TryGetValue(v.Dungeon.CutSceneId, out id) || m_Monsters.Exists(m => m.FieldId == v.Dungeon.Id && m.Kind.Race == id))
                return;
            MonsterKind kind = Array.Find(new[] { Combat.Slime, Combat.Golem }, k => k.Race == id);
            if (kind.Race == id)
                MonsterIn(Link, Place(new MonsterSpawn { Kind = kind, FieldId = v.Dungeon.Id, PosX = BossX, PosY = BossY }));
        }

        /// <summary>The arena's bout, decided at once by level; the result moves the hero's score (+20 / -10) and gives its exp.</summary>
        private void ArenaBout(Link Link, Character c, DungeonVisit v)
        {
            bool win = v.Opponent == null || c.Lev >= v.Opponent.Lev;
            v.Cleared = true;
            c.ArenaTotal++;
            if (win)
            {
                c.ArenaWin++;
                c.ArenaScore += 20;
            }
            else
                c.ArenaScore = c.ArenaScore > 10 ? c.ArenaScore - 10 : 0;
            SYN_INDUNCLEAR syn = new SYN_INDUNCLEAR();
            syn.Header = Head(CMD.SYN_INDUNCLEAR, Rtn.SUCCESS);
            syn.FieldId = v.Dungeon.Id;
            syn.bClear = (byte)(win ? 1 : 0);
            syn.Timeout = 30.0f;
            syn.Score = c.ArenaScore;
            syn.RewardNum = 1;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(syn);
            writer.Write(new INDUNREWARD_INFO { Type = (byte)EINDUN_REWARDTYPE.EREWARDTYPE_EXP, Amount = v.Dungeon.Exp });
            Link.Send(writer);
            Log.Write(Link.Name, "-> SYN_INDUNCLEAR arena " + (win ? "won" : "lost") + " against " + (v.Opponent != null ? v.Opponent.Name : "-") + ", score " + c.ArenaScore);
            DestroyAfter(Link, v, syn.Timeout);
            GainExp(Link, c, v.Dungeon.Exp);
        }

        /// <summary>The arena's ranking: the group's characters and the stand-in fighters by score, then by index.</summary>
        private List<Character> ArenaRanks(Character Hero)
        {
            List<Character> all = new List<Character>(ArenaFighters);
            foreach (Character o in m_State.Characters)
                if (o.GrpId == Hero.GrpId)
                    all.Add(o);
            all.Sort((a, b) => a.ArenaScore != b.ArenaScore ? b.ArenaScore.CompareTo(a.ArenaScore) : a.Idx.CompareTo(b.Idx));
            return all;
        }

        private static ARENAEVENTRANK_INFO RankInfo(Character c, int Rank)
        {
            return new ARENAEVENTRANK_INFO { Rank = (uint)Rank, Idx = c.Idx, szName = c.Name, Gender = c.Gender, Country = c.Country,
                Class = c.Class, Race = c.Race, GearScore = TotalGearScore(c), Score = c.ArenaScore };
        }

        /// <summary>REQ_ARENAEVENTSCORE → ANS_ARENAEVENTSCORE: the hero's rank, share, score, wins and bouts, and the first page of ranks.</summary>
        private void ArenaScore(Link Link, REQ_ARENAEVENTSCORE Req)
        {
            Character c = Link.Hero;
            ANS_ARENAEVENTSCORE ans = new ANS_ARENAEVENTSCORE();
            ans.Header = Head(CMD.ANS_ARENAEVENTSCORE, c == null ? Rtn.NOTFOUND_CHARACTERINFO : Req.IndunId != ArenaId ? (short)EERROR_CODE.INVALID_PORTALINFO : Rtn.SUCCESS);
            if (ans.Header.Rtn != Rtn.SUCCESS)
            {
                Answer(Link, ans, "rtn " + ans.Header.Rtn);
                return;
            }
            List<Character> ranks = ArenaRanks(c);
            int rank = ranks.IndexOf(c) + 1;
            ans.Rank = (uint)rank;
            ans.RankRate = (uint)(rank * 100 / ranks.Count);
            ans.Score = c.ArenaScore;
            ans.Win = c.ArenaWin;
            ans.Total = c.ArenaTotal;
            ans.RankInfoNum = (ushort)ranks.Count;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            for (int i = 0; i < ranks.Count; ++i)
                writer.Write(RankInfo(ranks[i], i + 1));
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_ARENAEVENTSCORE rank " + rank + " of " + ranks.Count + ", score " + c.ArenaScore);
        }

        /// <summary>REQ_ARENAEVENTRANKING → ANS_ARENAEVENTRANKING: every rank fits on the first page, so later pages are past the end.</summary>
        private void ArenaRanking(Link Link, REQ_ARENAEVENTRANKING Req)
        {
            ANS_ARENAEVENTRANKING ans = new ANS_ARENAEVENTRANKING();
            ans.Header = Head(CMD.ANS_ARENAEVENTRANKING, (short)EERROR_CODE.UNKNOWN_ERROR);
            ans.Page = Req.Page;
            Answer(Link, ans, "page " + Req.Page + " past the end");
        }

        /// <summary>REQ_ARENAEVENTMATCHING → ANS_ARENAEVENTMATCHING: up to three opponents, the group's other characters first.</summary>
        private void ArenaMatching(Link Link, REQ_ARENAEVENTMATCHING Req)
        {
            Character c = Link.Hero;
            List<Character> opponents = new List<Character>();
            if (c != null)
            {
                List<Character> ranks = ArenaRanks(c);
                foreach (Character o in m_State.Characters)
                    if (o != c && o.GrpId == c.GrpId && opponents.Count < 3)
                        opponents.Add(o);
                foreach (Character o in ArenaFighters)
                    if (opponents.Count < 3)
                        opponents.Add(o);
                ANS_ARENAEVENTMATCHING ans = new ANS_ARENAEVENTMATCHING();
                ans.Header = Head(CMD.ANS_ARENAEVENTMATCHING, Rtn.SUCCESS);
                ans.CharacterInfoNum = (ushort)opponents.Count;
                NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
                writer.Write(ans);
                foreach (Character o in opponents)
                    writer.Write(new ARENAEVENTCHARACTER_INFO { Idx = o.Idx, szName = o.Name, Gender = o.Gender, Country = o.Country, Class = o.Class,
                        Race = o.Race, Lev = o.Lev, GearScore = TotalGearScore(o), Rank = (uint)(ranks.IndexOf(o) + 1) });
                Link.Send(writer);
                Log.Write(Link.Name, "-> ANS_ARENAEVENTMATCHING " + opponents.Count + " opponents");
                return;
            }
            ANS_ARENAEVENTMATCHING none = new ANS_ARENAEVENTMATCHING();
            none.Header = Head(CMD.ANS_ARENAEVENTMATCHING, Rtn.NOTFOUND_CHARACTERINFO);
            Answer(Link, none, "rtn " + none.Header.Rtn);
        }

        /// <summary>REQ_SELECTARENACHARACTER → ANS_SELECTARENACHARACTER: the chosen opponent is kept for the arena's matching request.</summary>
        private void SelectArenaCharacter(Link Link, REQ_SELECTARENACHARACTER Req)
        {
            Character c = Link.Hero;
            Character opponent = null;
            if (c != null)
                foreach (Character o in ArenaRanks(c))
                    if (o.Idx == Req.SelectCharacterIdx && o != c)
                        opponent = o;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : Req.IndunId != ArenaId || opponent == null ? (short)EERROR_CODE.INVALID_PORTALINFO : Rtn.SUCCESS;
            if (result == Rtn.SUCCESS)
                m_ArenaChoice[c] = opponent;
            ANS_SELECTARENACHARACTER ans = new ANS_SELECTARENACHARACTER();
            ans.Header = Head(CMD.ANS_SELECTARENACHARACTER, result);
            Answer(Link, ans, "opponent " + Req.SelectCharacterIdx + " rtn " + result);
        }

        private static void IndunState(Link Link, byte State, float Timeout)
        {
            SYN_INDUNSTATE syn = new SYN_INDUNSTATE();
            syn.Header = Head(CMD.SYN_INDUNSTATE, Rtn.SUCCESS);
            syn.State = State;
            syn.Timeout = Timeout;
            Answer(Link, syn, "state " + State + " timeout " + Timeout);
        }

        /// <summary>The time-out of a dungeon's clear (SYN_INDUNCLEAR), the dungeon's and GoldClear's, after which it ends.</summary>
        public const float ClearTimeout = 60.0f;

        /// <summary>A clear's time-out later: STATE_DESTROY to the hero still on that visit (the client leaves the dungeon then).</summary>
        private void DestroyAfter(Link Link, DungeonVisit v, float Timeout)
        {
            After((int)(Timeout * 1000), () =>
            {
                DungeonVisit now;
                if (Link.Hero != null && m_Visits.TryGetValue(Link.Hero, out now) && now == v)
                    IndunState(Link, 4, 0.0f);      // CInDungeonManager.ESTATE.STATE_DESTROY
            });
        }

        /// <summary>After a move in a dungeon: reaching its end clears it (SYN_INDUNCLEAR with the time, grade and rewards),
        /// and the rewards are the hero's (its gold, and its exp with the level-up it makes).</summary>
        private void DungeonMoved(Link Link)
        {
            DungeonVisit v;
            Character c = Link.Hero;
            if (c == null || !m_Visits.TryGetValue(c, out v) || !v.Inside || v.Cleared || c.FieldId != v.Dungeon.Id)
                return;
            float dx = c.PosX - v.Dungeon.EndX, dy = c.PosY - v.Dungeon.EndY;
            if (Math.Sqrt(dx * dx + dy * dy) > ClearRange)
                return;
            v.Cleared = true;
            DestroyAfter(Link, v, ClearTimeout);
            if (BoutWon(Link, c, v) || SiegeWon(Link, c, v))
                return;
            MissionCleared(c, v);

            INDUNREWARD_INFO exp = new INDUNREWARD_INFO { Type = (byte)EINDUN_REWARDTYPE.INDUN_REWARDTYPE_EXP, Amount = v.Dungeon.Exp };
            INDUNREWARD_INFO gold = new INDUNREWARD_INFO { Type = (byte)EINDUN_REWARDTYPE.INDUN_REWARDTYPE_POINT, ItemId = (ushort)EPOINT_TYPE.POINT_GOLD, Amount = v.Dungeon.Gold };
            SYN_INDUNCLEAR syn = new SYN_INDUNCLEAR();
            syn.Header = Head(CMD.SYN_INDUNCLEAR, Rtn.SUCCESS);
            syn.FieldId = v.Dungeon.Id;
            syn.bClear = 1;
            syn.Timeout = ClearTimeout;
            syn.ClearTime = Environment.TickCount - v.EnterTick;
            syn.ClearGrade = 3;
            syn.bReward = (byte)(RewardRows(v.Dungeon.Id) != null ? 1 : 0);
            syn.RewardNum = 2;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(syn);
            writer.Write(exp);
            writer.Write(gold);
            Link.Send(writer);
            Log.Write(Link.Name, "-> SYN_INDUNCLEAR dungeon " + syn.FieldId + " cleared in " + syn.ClearTime + " ms");
            AddPoint(Link, (ushort)EPOINT_TYPE.GOLD, v.Dungeon.Gold);       // the balance the reward pick's price is checked on
            Count(c, v.Dungeon.Id, 0, 1);
            GainExp(Link, c, v.Dungeon.Exp);
        }

        /// <summary>The indunreward rows of a dungeon's RewardId (its reward picks draw from them), or null.</summary>
        public static List<SIndunReward> RewardRows(ushort DungeonId)
        {
            SIndunDEF? def = Data.Tables.GetIndunDef(DungeonId);
            return def == null || def.Value.RewardId == 0 ? null : Data.Tables.GetIndunRewardList(def.Value.RewardId);
        }

        /// <summary>
        /// The result of a reward pick after Picks others, with the price it asks (0 for none): a cleared dungeon with reward
        /// rows; where its RewardId has indunrewardprice rows, the one whose Count is Picks and the points it asks.
        /// </summary>
        public static short RewardPickResult(bool Cleared, ushort DungeonId, ushort Picks, Func<ushort, long> Balance, out ushort PriceType, out long Price)
        {
            PriceType = 0;
            Price = 0;
            if (!Cleared || RewardRows(DungeonId) == null)
                return (short)EERROR_CODE.NOTFOUND_INDUNREWARD;
            List<SIndunRewardPrice> prices = Data.Tables.GetIndunRewardPriceList(Data.Tables.GetIndunDef(DungeonId).Value.RewardId);
            if (prices == null)
                return Rtn.SUCCESS;
            int row = prices.FindIndex(p => p.Count == Picks);
            if (row < 0)
                return (short)EERROR_CODE.NOTFOUND_INDUNREWARD;
            PriceType = prices[row].PriceType;
            Price = prices[row].Price;
            return Balance(PriceType) < Price ? (short)EERROR_CODE.NOTENOUGH_INDUNREWARDPRICE : Rtn.SUCCESS;
        }

        /// <summary>
        /// REQ_INDUNREWARD → ANS_INDUNREWARD: the cleared dungeon's next reward row (in turn) is the hero's (exp, points,
        /// or items to the bag: SYN_ADDITEM, its log ESTATE_INDUNREWARD), its price paid first.
        /// </summary>
        private void IndunReward(Link Link, REQ_INDUNREWARD Req)
        {
            Character c = Link.Hero;
            DungeonVisit v = null;
            bool cleared = c != null && m_Visits.TryGetValue(c, out v) && v.Inside && v.Cleared && v.Dungeon.Id == Req.FieldId;
            ushort priceType = 0;
            long price = 0;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : RewardPickResult(cleared, Req.FieldId, cleared ? v.Picks : (ushort)0, c.Point, out priceType, out price);
            ANS_INDUNREWARD ans = new ANS_INDUNREWARD();
            ans.Header = Head(CMD.ANS_INDUNREWARD, result);
            if (result == Rtn.SUCCESS)
            {
                List<SIndunReward> rows = RewardRows(Req.FieldId);
                SIndunReward row = rows[v.Picks % rows.Count];
                v.Picks++;
                if (price > 0)
                    AddPoint(Link, priceType, -price);
                if (row.Type == (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_EXP)
                    GainExp(Link, c, row.MinAmount);
                else if (row.Type == (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_POINT)
                    AddPoint(Link, row.ItemId, row.MinAmount);
                else if (row.Type == (ushort)EINDUN_REWARDTYPE.EINDUN_REWARDTYPE_ITEM)
                {
                    ITEM_INFO? item = c.AddToBag(row.ItemId, (short)row.MinAmount);
                    ItemsAdded(Link, EITEM_LOG_STATE.ESTATE_INDUNREWARD, item != null ? new List<ITEM_INFO> { item.Value } : new List<ITEM_INFO>());
                }
                ans.Type = row.Type;
                ans.ItemId = row.ItemId;
                ans.Amount = row.MinAmount;
            }
            Answer(Link, ans, "dungeon " + Req.FieldId + " rtn " + result + ", type " + ans.Type + " " + ans.ItemId + " x" + ans.Amount + (price > 0 ? " for " + price : ""));
        }

        /// <summary>A dungeon's indundef EnterLimit, 0 for none.</summary>
        public static uint EnterLimit(ushort DungeonId)
        {
            SIndunDEF? def = Data.Tables.GetIndunDef(DungeonId);
            return def == null ? 0 : def.Value.EnterLimit;
        }

        private static uint EnterCount(Character c, ushort DungeonId)
        {
            INDUN_INFO info;
            return c.Induns.TryGetValue(DungeonId, out info) ? info.EnterCount : 0;
        }

        /// <summary>Counts an entry or a clear of a dungeon with an EnterLimit (the counts ANS_INDUNLIST lists).</summary>
        private static void Count(Character c, ushort DungeonId, uint Entries, uint Clears)
        {
            if (EnterLimit(DungeonId) == 0)
                return;
            INDUN_INFO info;
            c.Induns.TryGetValue(DungeonId, out info);
            info.IndunId = DungeonId;
            info.EnterCount += Entries;
            info.ClearCount += Clears;
            c.Induns[DungeonId] = info;
        }

        /// <summary>The result of a matching request after EnterCount entries: refused once a dungeon's EnterLimit is reached.</summary>
        public static short EnterCountResult(ushort DungeonId, uint EnterCount)
        {
            uint limit = EnterLimit(DungeonId);
            return limit > 0 && EnterCount >= limit ? (short)EERROR_CODE.OVERFLOW_MATCHINGINDUNCOUNT : Rtn.SUCCESS;
        }

        /// <summary>
        /// The result of the count ticket's use: an item there, an EVENT item of sub-type 1004 (ITEM_SUBTYPE_TICKET_INITINDUN)
        /// whose Value is a dungeon with an EnterLimit, and that limit reached (the tool tip asks only then).
        /// </summary>
        public static short InitIndunCountResult(ushort? ItemId, uint EnterCount)
        {
            if (ItemId == null)
                return DONTEXIST_ITEM;
            SItemDEF? def = Data.Tables.GetItemDef(ItemId.Value);
            if (def == null || def.Value.SubType != (ushort)EITEM_SUBTYPE.ITEM_SUBTYPE_TICKET_INITINDUN)
                return DONTUSE_ITEM;
            uint limit = EnterLimit((ushort)def.Value.Value);
            return limit == 0 || EnterCount < limit ? DONTUSE_ITEM : Rtn.SUCCESS;
        }

        /// <summary>
        /// REQ_INITINDUNCOUNT → ANS_INITINDUNCOUNT: the ticket at the request's position (one of it) resets its dungeon's
        /// enter count; the answer carries the count (its ClearCount uint.MaxValue: the client keeps its clears) and the
        /// ticket's record (the client deletes it at 0).
        /// </summary>
        private void InitIndunCount(Link Link, REQ_INITINDUNCOUNT Req)
        {
            Character c = Link.Hero;
            int n = c == null ? -1 : c.FindItem(Req.InvenPos);
            ushort dungeon = 0;
            if (n >= 0)
            {
                SItemDEF? def = Data.Tables.GetItemDef(c.Items[n].ItemId);
                dungeon = def == null ? (ushort)0 : (ushort)def.Value.Value;
            }
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : InitIndunCountResult(n < 0 ? (ushort?)null : c.Items[n].ItemId, EnterCount(c, dungeon));
            ANS_INITINDUNCOUNT ans = new ANS_INITINDUNCOUNT();
            ans.Header = Head(CMD.ANS_INITINDUNCOUNT, result);
            if (result == Rtn.SUCCESS)
            {
                INDUN_INFO info = c.Induns[dungeon];
                info.EnterCount = 0;
                c.Induns[dungeon] = info;
                ans.IndunInfo = new INDUN_INFO { IndunId = dungeon, EnterCount = 0, ClearCount = uint.MaxValue };
                ans.ItemInfo = c.TakeAt(n, 1);
            }
            Answer(Link, ans, "dungeon " + dungeon + " rtn " + result);
        }

        /// <summary>REQ_INDUNEVENTRANKING → ANS_INDUNEVENTRANKING: the boss event's ranking; the hero has no record (rank 0).</summary>
        private void BossRanking(Link Link, REQ_INDUNEVENTRANKING Req)
        {
            ANS_INDUNEVENTRANKING ans = new ANS_INDUNEVENTRANKING();
            ans.Header = Head(CMD.ANS_INDUNEVENTRANKING, Link.Hero == null ? Rtn.NOTFOUND_CHARACTERINFO : Req.IndunId != BossId ? (short)EERROR_CODE.INVALID_PORTALINFO : Rtn.SUCCESS);
            ans.IndunId = Req.IndunId;
            if (ans.Header.Rtn == Rtn.SUCCESS)
                ans.RankInfoNum = (ushort)BossRanks.Length;
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            for (int i = 0; i < ans.RankInfoNum; ++i)
                writer.Write(BossRanks[i]);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_INDUNEVENTRANKING boss " + Req.IndunId + " rtn " + ans.Header.Rtn + ", " + ans.RankInfoNum + " records");
        }

        /// <summary>Characters on one ranking page.</summary>
        private const ushort RankingPageSize = 20;

        /// <summary>The group's characters by level (type 0) or gear score (type 1, TotalGearScore), then by index.</summary>
        public static List<Character> CharacterRanks(IEnumerable<Character> Characters, int GrpId, int Type)
        {
            List<Character> all = new List<Character>();
            foreach (Character c in Characters)
                if (c.GrpId == GrpId)
                    all.Add(c);
            Func<Character, uint> key = c => Type == 1 ? TotalGearScore(c) : c.Lev;
            all.Sort((a, b) => key(a) != key(b) ? key(b).CompareTo(key(a)) : a.Idx.CompareTo(b.Idx));
            return all;
        }

        /// <summary>REQ_CHARACTERRANKINGLIST → ANS_CHARACTERRANKINGLIST: the hero's rank and the page's characters (one page holds them all).</summary>
        private void CharacterRanking(Link Link, REQ_CHARACTERRANKINGLIST Req)
        {
            Character c = Link.Hero;
            ANS_CHARACTERRANKINGLIST ans = new ANS_CHARACTERRANKINGLIST();
            ans.Header = Head(CMD.ANS_CHARACTERRANKINGLIST, c == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS);
            ans.Page = Req.Page;
            ans.PageSize = RankingPageSize;
            List<Character> ranks = c == null ? new List<Character>() : CharacterRanks(m_State.Characters, c.GrpId, Req.RankingType);
            ans.Rank = (uint)(ranks.IndexOf(c) + 1);
            if (Req.Page == 0)
                ans.RankingNum = (ushort)Math.Min(ranks.Count, RankingPageSize);
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            for (int i = 0; i < ans.RankingNum; ++i)
            {
                Character o = ranks[i];
                writer.Write(new CHARACTERRANKING { Rank = (uint)(i + 1), Idx = o.Idx, szName = o.Name, Race = o.Race, Class = o.Class, Lev = o.Lev,
                    Gender = o.Gender, Country = o.Country, GearScore = TotalGearScore(o) });
            }
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_CHARACTERRANKINGLIST type " + Req.RankingType + " page " + Req.Page + ", " + ans.RankingNum + " characters, hero " + ans.Rank);
        }

        /// <summary>REQ_CHARACTERINDUNRANKINGLIST → ANS_CHARACTERINDUNRANKINGLIST: nobody has a record in the dungeons it names.</summary>
        private void CharacterIndunRanking(Link Link, REQ_CHARACTERINDUNRANKINGLIST Req)
        {
            ANS_CHARACTERINDUNRANKINGLIST ans = new ANS_CHARACTERINDUNRANKINGLIST();
            ans.Header = Head(CMD.ANS_CHARACTERINDUNRANKINGLIST, Link.Hero == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS);
            ans.Page = Req.Page;
            ans.PageSize = RankingPageSize;
            ans.RankingType = Req.RankingType;
            Answer(Link, ans, "dungeon " + Req.IndunId + " page " + Req.Page + ", 0 records");
        }
    }
}
