// The stand-in game server, the guild: creating a guild (the name rules: 2 to 16 characters, not taken; the
// recruit line at most 30), its info and members, finding guilds by name, asking to join (at once or onto the wait
// list, as the guild's join state says), the master accepting or refusing a request, leaving, putting out and
// disbanding, the recruit settings, the notice, members' positions and the master's hand-over (as the client's
// guildpermit rows allow) and the history; contributing once a day by type (the client's guildcontrib rows:
// free, or for gold) for the guild's experience, the member's contribution and its guildcontribreward points; inviting a
// character (its acceptance waits on the guild's list for the inviter's client to accept). Guild chat goes to the members
// (Server.Social.cs). Creating costs the gold of the client's createguild row.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        // EERROR_CODE's members as they cross the wire.
        private const short INVALID_GUILD = (short)EERROR_CODE.INVALID_GUILD;
        private const short ALREADY_GUILD_IN = (short)EERROR_CODE.ALREADY_GUILD_IN;
        private const short CANNOT_FIND_GUILDINFO = (short)EERROR_CODE.CANNOT_FIND_GUILDINFO;
        private const short NOTENOUGH_JOIN_CONDITION = (short)EERROR_CODE.NOTENOUGH_JOIN_CONDITION;
        private const short GUILDMEMBER_FULL = (short)EERROR_CODE.GUILDMEMBER_FULL;
        private const short CANNOT_QUIT_MASTER = (short)EERROR_CODE.CANNOT_QUIT_MASTER;
        private const short INVALID_JOINSTATE = (short)EERROR_CODE.INVALID_JOINSTATE;
        private const short DONTHAVE_RIGHT = (short)EERROR_CODE.DONTHAVE_RIGHT;
        private const short CANNOT_FIND_MEMBERINFO = (short)EERROR_CODE.CANNOT_FIND_MEMBERINFO;
        private const short ALREADY_JOINWAIT_OTHERGUILD = (short)EERROR_CODE.ALREADY_JOINWAIT_OTHERGUILD;
        private const short EXISTS_GUILD_NAME = (short)EERROR_CODE.EXISTS_GUILD_NAME;
        private const short INVALID_GUILD_NAME_SIZE = (short)EERROR_CODE.INVALID_GUILD_NAME_SIZE;
        private const short INVALID_GUILD_RECRUIT_SIZE = (short)EERROR_CODE.INVALID_GUILD_RECRUIT_SIZE;
        private const short ONLY_MASTER_RIGHT = (short)EERROR_CODE.ONLY_MASTER_RIGHT;

        /// <summary>What creating a guild costs (the createguild row 1: gold).</summary>
        private const long GuildCost = 500;
        private const short NOMORE_CONTRIB_TODAY = (short)EERROR_CODE.NOMORE_CONTRIB_TODAY;

        /// <summary>The contribution types of the client's guildcontrib rows: their gold and the points they give.</summary>
        private static readonly Dictionary<ushort, long> ContribGold = new Dictionary<ushort, long> { { 1, 0 }, { 2, 100 } };
        private static readonly Dictionary<ushort, int> ContribPoints = new Dictionary<ushort, int> { { 1, 10 }, { 2, 30 } };

        /// <summary>The exp of the client's guildlev rows 1-5 (guildlev.bytes): what each level takes to the next.</summary>
        public static readonly uint[] GuildLevExp = { 1000, 3000, 6000, 10000, 15000 };

        /// <summary>Carries the guild's level from its exp as the client's CGuildManager.AddExp and CalcGuildLev do: each
        /// whole row's exp is one level up, the rest stays; at the last row the level stays and the exp stops at the row's.</summary>
        public static void CarryGuildLev(ref ushort Lev, ref uint Exp)
        {
            while (Lev >= 1 && Lev <= GuildLevExp.Length && Exp >= GuildLevExp[Lev - 1])
            {
                if (Lev == GuildLevExp.Length)
                {
                    Exp = GuildLevExp[Lev - 1];
                    break;
                }
                Exp -= GuildLevExp[Lev - 1];
                ++Lev;
            }
        }

        /// <summary>The guild's exp from level 1, as the guild list's rows carry it (CGuildInfoCell: CalcGuildLev(1, Exp)).</summary>
        public static uint GuildTotalExp(ushort Lev, uint Exp)
        {
            for (int l = 1; l < Lev && l <= GuildLevExp.Length; ++l)
                Exp += GuildLevExp[l - 1];
            return Exp;
        }

        /// <summary>Guild name length (REQ_CREATEGUILD holds 16 characters), recruit line length, members (guildlev row 1), list page.</summary>
        private const int GuildNameMin = 2, GuildNameMax = 16, RecruitMax = 30, GuildMemberMax = 30, GuildPage = 10;
        private const ushort MasterPosition = 1, MemberPosition = 5;

        private ulong m_NextGuildIdx = 1;

        private static bool MayAccept(Guild Guild, Character c)
        {
            ushort pos;
            return Guild.Positions.TryGetValue(c.Idx, out pos) && pos <= 2;     // the guildpermit rows that may accept
        }

        private GUILDMEMBER_INFO GuildMember(Guild Guild, Character c)
        {
            GUILDMEMBER_INFO info = new GUILDMEMBER_INFO();
            info.UserIdx = c.AccountIdx;
            info.Idx = c.Idx;
            info.Position = Guild.Positions[c.Idx];
            info.szName = c.Name;
            info.Class = c.Class;
            info.Race = c.Race;
            info.Gender = c.Gender;
            info.Lev = c.Lev;
            int contrib;
            info.Contrib = Guild.Contribs.TryGetValue(c.Idx, out contrib) ? contrib : 0;
            info.GearScore = TotalGearScore(c);
            info.LastConnect = (uint)(LinkOf(c) != null ? 0 : 60);
            return info;
        }

        private GUILDLIST GuildRow(Guild Guild, Character Asking, uint Ranking)
        {
            GUILDLIST row = new GUILDLIST();
            row.Ranking = Ranking;
            row.Idx = Guild.Idx;
            row.szGuildName = Guild.Name;
            row.Exp = GuildTotalExp(Guild.Lev, Guild.Exp);
            row.MemberCnt = (ushort)Guild.Members.Count;
            row.JoinState = Guild.JoinState;
            row.LimitLev = Guild.LimitLev;
            row.szRecruitMsg = Guild.Recruit;
            row.JoinWait = (byte)(Asking != null && Guild.Waits.Contains(Asking) ? 1 : 0);
            return row;
        }

        private static void AddHistory(Guild Guild, EGUILD_HISTORY Type, string Name)
        {
            Guild.History.Insert(0, new GUILD_HISTORY { szDate = DateTime.Now.ToString("yyyy-MM-dd"), Type = (ushort)Type, szName = Name });
        }

        /// <summary>Sends the packet to each connected member of the guild but Except.</summary>
        private void ToMembers<T>(Guild Guild, Character Except, T Packet, string Note) where T : struct
        {
            foreach (Character m in Guild.Members)
            {
                Link l = m == Except ? null : LinkOf(m);
                if (l != null)
                    Answer(l, Packet, Note);
            }
        }

        private void Join(Guild Guild, Character c)
        {
            Guild.Waits.Remove(c);
            Guild.Members.Add(c);
            Guild.Positions[c.Idx] = MemberPosition;
            AddHistory(Guild, EGUILD_HISTORY.EGUILD_HISTORY_JOIN, c.Name);
            Link l = LinkOf(c);
            if (l != null)
            {
                ANS_JOINGUILD ans = new ANS_JOINGUILD();
                ans.Header = Head(CMD.ANS_JOINGUILD, Rtn.SUCCESS);
                ans.GuildIdx = Guild.Idx;
                ans.szGuildName = Guild.Name;
                Answer(l, ans, "'" + Guild.Name + "'");
            }
            SYN_JOINGUILD syn = new SYN_JOINGUILD();
            syn.Header = Head(CMD.SYN_JOINGUILD, Rtn.SUCCESS);
            syn.MemberInfo = GuildMember(Guild, c);
            ToMembers(Guild, c, syn, "'" + c.Name + "' joins");
        }

        /// <summary>
        /// REQ_CREATEGUILD → ANS_CREATEGUILD: a character in a guild, a name of fewer than 2 or more than 16 characters,
        /// a name taken, a recruit line of more than 30 characters or too little gold is refused; else the gold is paid and
        /// the character is its master.
        /// </summary>
        private void CreateGuild(Link Link, REQ_CREATEGUILD Req)
        {
            Character c = Link.Hero;
            string name = (Req.szGuildName ?? string.Empty).Trim();
            string recruit = Req.szRecruitMsg ?? string.Empty;
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (m_State.GuildOf(c) != null)
                result = ALREADY_GUILD_IN;
            else if (name.Length < GuildNameMin || name.Length > GuildNameMax)
                result = INVALID_GUILD_NAME_SIZE;
            else if (recruit.Length > RecruitMax)
                result = INVALID_GUILD_RECRUIT_SIZE;
            else if (m_State.Guilds.Exists(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
                result = EXISTS_GUILD_NAME;
            else if (c.Point(Gold) < GuildCost)
                result = NOTENOUGH_POINT;

            ANS_CREATEGUILD ans = new ANS_CREATEGUILD();
            ans.Header = Head(CMD.ANS_CREATEGUILD, result);
            ans.szGuildName = string.Empty;
            ans.PointType = Gold;
            if (c != null)
                ans.PointBalance = c.Point(Gold);
            if (result == Rtn.SUCCESS)
            {
                c.Points[Gold] = ans.PointBalance = c.Point(Gold) - GuildCost;
                Guild guild = new Guild { Idx = m_NextGuildIdx++, Name = name, Master = c.Idx, Recruit = recruit };
                guild.Members.Add(c);
                guild.Positions[c.Idx] = MasterPosition;
                AddHistory(guild, EGUILD_HISTORY.EGUILD_HISTORY_CREATEGUILD, c.Name);
                m_State.Guilds.Add(guild);
                foreach (Guild g in m_State.Guilds)
                    g.Waits.Remove(c);
                ans.GuildIdx = guild.Idx;
                ans.szGuildName = guild.Name;
            }
            Answer(Link, ans, "'" + name + "' rtn " + result);
        }

        /// <summary>REQ_GUILDINFO → ANS_GUILDINFO: the hero's guild (its dungeon), its position, the members, the guild's skills
        /// and the guild war it was matched for; also the answer to a guild setting (with its refusal's code, if refused).</summary>
        private void GuildInfo(Link Link, REQ_GUILDINFO Req, short Refusal = Rtn.SUCCESS)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            ANS_GUILDINFO ans = new ANS_GUILDINFO();
            ans.Header = Head(CMD.ANS_GUILDINFO, c == null ? Rtn.NOTFOUND_CHARACTERINFO : guild == null ? CANNOT_FIND_GUILDINFO : Refusal);
            ans.GuildInfo.szGuildName = ans.GuildInfo.szNotice = string.Empty;
            CPacketWriter writer = new CPacketWriter();
            if (guild != null)
            {
                ans.GuildInfo.Ranking = (uint)(m_State.Guilds.IndexOf(guild) + 1);
                ans.GuildInfo.Idx = guild.Idx;
                ans.GuildInfo.szGuildName = guild.Name;
                ans.GuildInfo.Lev = guild.Lev;
                ans.GuildInfo.Exp = guild.Exp;
                foreach (int contrib in guild.Contribs.Values)
                    ans.GuildInfo.ContribPoint += contrib;
                ans.GuildInfo.szNotice = guild.Notice;
                ans.GuildInfo.MemberCnt = (ushort)guild.Members.Count;
                ans.GuildInfo.IndunId = GuildDungeonId;
                ans.Position = guild.Positions[c.Idx];
                ans.MemberNum = (ushort)guild.Members.Count;
                ans.SkillNum = (ushort)SkillsOf(guild).Count;
            }
            DungeonVisit war;
            if (guild != null && m_Visits.TryGetValue(c, out war) && war.Dungeon.Id == GuildWarId && !war.Inside && Link.Channel != null)
                ans.WarNum = 1;
            writer.Write(ans);
            if (guild != null)
            {
                foreach (Character m in guild.Members)
                    writer.Write(GuildMember(guild, m));
                foreach (GUILDSKILL_INFO s in SkillsOf(guild))
                    writer.Write(s);
            }
            if (ans.WarNum > 0)
                writer.Write(new GUILDWAR_INFO { FieldId = GuildWarId, Token = (uint)c.Idx, ServerInfo = Info(Link.Channel) });
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_GUILDINFO rtn " + ans.Header.Rtn + ", " + ans.MemberNum + " members, " + ans.SkillNum + " skills, " + ans.WarNum + " wars");
        }

        /// <summary>
        /// REQ_GUILDLIST → ANS_GUILDLIST: a page of guilds; by keyword those whose name holds it, else all (ranking:
        /// by experience).
        /// </summary>
        private void GuildList(Link Link, REQ_GUILDLIST Req)
        {
            string keyword = (Req.SearchKeyword ?? string.Empty).Trim();
            List<Guild> found = Req.SearchType == (byte)EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_KEYWORD
                ? m_State.Guilds.FindAll(g => g.Name.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0)
                : new List<Guild>(m_State.Guilds);
            if (Req.SearchType == (byte)EGUILD_SEARCHTYPE.EGUILD_SEARCHTYPE_RANKING)
                found.Sort((a, b) => GuildTotalExp(b.Lev, b.Exp).CompareTo(GuildTotalExp(a.Lev, a.Exp)));
            int from = Math.Min(Req.Page * GuildPage, found.Count);
            List<Guild> page = found.GetRange(from, Math.Min(GuildPage, found.Count - from));

            ANS_GUILDLIST ans = new ANS_GUILDLIST();
            ans.Header = Head(CMD.ANS_GUILDLIST, Rtn.SUCCESS);
            ans.SearchType = Req.SearchType;
            ans.Page = Req.Page;
            ans.PageSize = GuildPage;
            ans.SearchKeyword = keyword;
            ans.GuildNum = (ushort)page.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            for (int i = 0; i < page.Count; ++i)
                writer.Write(GuildRow(page[i], Link.Hero, (uint)(from + i + 1)));
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_GUILDLIST type " + Req.SearchType + " '" + keyword + "' " + page.Count + " guilds");
        }

        /// <summary>REQ_JOINWAITGUILDINFO → ANS_JOINWAITGUILDINFO: the guilds the hero waits to join.</summary>
        private void JoinWaitGuildInfo(Link Link)
        {
            List<Guild> waiting = Link.Hero == null ? new List<Guild>() : m_State.Guilds.FindAll(g => g.Waits.Contains(Link.Hero));
            ANS_JOINWAITGUILDINFO ans = new ANS_JOINWAITGUILDINFO();
            ans.Header = Head(CMD.ANS_JOINWAITGUILDINFO, Rtn.SUCCESS);
            ans.JoinWaitNum = (ushort)waiting.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (Guild g in waiting)
                writer.Write(GuildRow(g, Link.Hero, (uint)(m_State.Guilds.IndexOf(g) + 1)));
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_JOINWAITGUILDINFO " + waiting.Count);
        }

        /// <summary>
        /// REQ_JOINGUILD → as the guild's join state says: closed or under its level refuses, at once joins
        /// (ANS_JOINGUILD, SYN_JOINGUILD to the members), on approval puts the hero on the wait list (ANS_JOINWAITGUILD;
        /// SYN_JOINWAITGUILD to the members who may accept).
        /// </summary>
        private void JoinGuild(Link Link, REQ_JOINGUILD Req)
        {
            Character c = Link.Hero;
            Guild guild = m_State.Guilds.Find(g => g.Idx == Req.GuildIdx);
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (m_State.GuildOf(c) != null)
                result = ALREADY_GUILD_IN;
            else if (guild == null)
                result = CANNOT_FIND_GUILDINFO;
            else if (m_State.Guilds.Exists(g => g != guild && g.Waits.Contains(c)))
                result = ALREADY_JOINWAIT_OTHERGUILD;
            else if (guild.JoinState == (byte)EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_BLOCK || c.Lev < guild.LimitLev)
                result = NOTENOUGH_JOIN_CONDITION;
            else if (guild.Members.Count >= GuildMemberMax)
                result = GUILDMEMBER_FULL;
            if (result != Rtn.SUCCESS)
            {
                ANS_JOINGUILD no = new ANS_JOINGUILD();
                no.Header = Head(CMD.ANS_JOINGUILD, result);
                no.szGuildName = string.Empty;
                Answer(Link, no, "guild " + Req.GuildIdx + " rtn " + result);
                return;
            }
            if (guild.JoinState == (byte)EGUILD_JOIN_STATE.EGUILD_JOIN_STATE_AUTO)
            {
                Join(guild, c);
                return;
            }
            if (!guild.Waits.Contains(c))
                guild.Waits.Add(c);
            ANS_JOINWAITGUILD ans = new ANS_JOINWAITGUILD();
            ans.Header = Head(CMD.ANS_JOINWAITGUILD, Rtn.SUCCESS);
            ans.GuildIdx = guild.Idx;
            Answer(Link, ans, "guild " + guild.Idx + " waits");
            SendJoinWait(guild, 1);
        }

        private void SendJoinWait(Guild Guild, byte IsAdd)
        {
            SYN_JOINWAITGUILD syn = new SYN_JOINWAITGUILD();
            syn.Header = Head(CMD.SYN_JOINWAITGUILD, Rtn.SUCCESS);
            syn.bIsAdd = IsAdd;
            foreach (Character m in Guild.Members)
            {
                Link l = MayAccept(Guild, m) ? LinkOf(m) : null;
                if (l != null)
                    Answer(l, syn, "add " + IsAdd);
            }
        }

        /// <summary>REQ_CANCELJOINGUILD → ANS_CANCELJOINGUILD: the hero's request leaves the guild's wait list.</summary>
        private void CancelJoinGuild(Link Link, REQ_CANCELJOINGUILD Req)
        {
            Character c = Link.Hero;
            Guild guild = m_State.Guilds.Find(g => g.Idx == Req.GuildIdx);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : guild == null ? CANNOT_FIND_GUILDINFO : !guild.Waits.Contains(c) ? INVALID_JOINSTATE : Rtn.SUCCESS;
            ANS_CANCELJOINGUILD ans = new ANS_CANCELJOINGUILD();
            ans.Header = Head(CMD.ANS_CANCELJOINGUILD, result);
            ans.GuildIdx = Req.GuildIdx;
            if (result == Rtn.SUCCESS)
            {
                guild.Waits.Remove(c);
                ans.CharacterIdx = c.Idx;
            }
            Answer(Link, ans, "guild " + Req.GuildIdx + " rtn " + result);
            if (result == Rtn.SUCCESS)
                SendJoinWait(guild, 0);
        }

        /// <summary>REQ_GUILDWAITLIST → ANS_GUILDWAITLIST: a page of the hero's guild's join requests.</summary>
        private void GuildWaitList(Link Link, REQ_GUILDWAITLIST Req)
        {
            Guild guild = Link.Hero == null ? null : m_State.GuildOf(Link.Hero);
            List<Character> waits = guild == null ? new List<Character>() : guild.Waits;
            int from = Math.Min(Req.Page * GuildPage, waits.Count);
            List<Character> page = waits.GetRange(from, Math.Min(GuildPage, waits.Count - from));
            ANS_GUILDWAITLIST ans = new ANS_GUILDWAITLIST();
            ans.Header = Head(CMD.ANS_GUILDWAITLIST, guild == null ? CANNOT_FIND_GUILDINFO : Rtn.SUCCESS);
            ans.Page = Req.Page;
            ans.PageSize = GuildPage;
            ans.WaitNum = (ushort)page.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (Character w in page)
                writer.Write(new GUILD_WAIT { CharacterIdx = w.Idx, szName = w.Name, Race = w.Race, Class = w.Class, Gender = w.Gender, Lev = w.Lev, GearScore = TotalGearScore(w) });
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_GUILDWAITLIST " + page.Count + " requests");
        }

        /// <summary>
        /// REQ_ACCEPTJOINGUILD → ANS_ACCEPTJOINGUILD: a member who may accept takes a request off the wait list; when
        /// accepted the character joins (ANS_JOINGUILD to it, SYN_JOINGUILD to the members); when refused it gets the
        /// answer of a called-off request (ANS_CANCELJOINGUILD), which puts the guild back into its lists.
        /// </summary>
        private void AcceptJoinGuild(Link Link, REQ_ACCEPTJOINGUILD Req)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            Character asker = guild == null ? null : guild.Waits.Find(w => w.Idx == Req.CharacterIdx);
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (guild == null)
                result = CANNOT_FIND_GUILDINFO;
            else if (!MayAccept(guild, c))
                result = DONTHAVE_RIGHT;
            else if (asker == null)
                result = INVALID_JOINSTATE;
            else if (Req.bAccept != 0 && m_State.GuildOf(asker) != null)
                result = ALREADY_GUILD_IN;
            else if (Req.bAccept != 0 && guild.Members.Count >= GuildMemberMax)
                result = GUILDMEMBER_FULL;
            ANS_ACCEPTJOINGUILD ans = new ANS_ACCEPTJOINGUILD();
            ans.Header = Head(CMD.ANS_ACCEPTJOINGUILD, result);
            ans.CharacterIdx = Req.CharacterIdx;
            if (result == Rtn.SUCCESS)
                guild.Waits.Remove(asker);
            Answer(Link, ans, "idx " + Req.CharacterIdx + " accept " + Req.bAccept + " rtn " + result);
            if (result == Rtn.SUCCESS && Req.bAccept != 0)
                Join(guild, asker);
            Link other = result == Rtn.SUCCESS && Req.bAccept == 0 ? LinkOf(asker) : null;
            if (other != null)
                Answer(other, new ANS_CANCELJOINGUILD { Header = Head(CMD.ANS_CANCELJOINGUILD, Rtn.SUCCESS), GuildIdx = guild.Idx, CharacterIdx = asker.Idx }, "guild " + guild.Idx + " refused");
        }

        /// <summary>
        /// REQ_INVITEGUILD (the character invited) → REQ_INVITEGUILD to that character with the inviter, its guild and name,
        /// from a member who may accept; a character not connected or in a guild, or a full guild, is refused (ANS_INVITEGUILD).
        /// </summary>
        private void InviteGuild(Link Link, REQ_INVITEGUILD Req)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            Character to = m_State.FindCharacter(Req.CharacterIdx);
            Link other = to == null ? null : LinkOf(to);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : guild == null ? CANNOT_FIND_GUILDINFO : !MayAccept(guild, c) ? DONTHAVE_RIGHT
                : other == null ? NOTFOUND_TARGETCHARACTER : m_State.GuildOf(to) != null ? ALREADY_GUILD_IN : guild.Members.Count >= GuildMemberMax ? GUILDMEMBER_FULL : Rtn.SUCCESS;
            if (result != Rtn.SUCCESS)
            {
                Answer(Link, new ANS_INVITEGUILD { Header = Head(CMD.ANS_INVITEGUILD, result), CharacterIdx = Req.CharacterIdx, szName = string.Empty }, "idx " + Req.CharacterIdx + " rtn " + result);
                return;
            }
            REQ_INVITEGUILD ask = new REQ_INVITEGUILD();
            ask.Header.Cmd = (short)CMD.REQ_INVITEGUILD;
            ask.CharacterIdx = c.Idx;
            ask.GuildIdx = guild.Idx;
            ask.szGuildName = guild.Name;
            Answer(other, ask, "from '" + c.Name + "'");
        }

        /// <summary>
        /// ANS_INVITEGUILD from the invited character (CharacterIdx: the inviter): accepted, it waits on the guild's list as
        /// a join request does; the inviter gets the answer with the invited character, whose acceptance its client
        /// confirms (REQ_ACCEPTJOINGUILD, which joins it).
        /// </summary>
        private void InviteGuildAnswer(Link Link, ANS_INVITEGUILD Ans)
        {
            Character c = Link.Hero;
            Guild guild = m_State.Guilds.Find(g => g.Idx == Ans.GuildIdx);
            Character inviter = m_State.FindCharacter(Ans.CharacterIdx);
            Link other = inviter == null ? null : LinkOf(inviter);
            if (c == null || guild == null || other == null)
            {
                Log.Write(Link.Name, "   no guild invitation to answer");
                return;
            }
            if (Ans.bAccept != 0 && !guild.Waits.Contains(c))
                guild.Waits.Add(c);
            ANS_INVITEGUILD ans = new ANS_INVITEGUILD();
            ans.Header = Head(CMD.ANS_INVITEGUILD, Rtn.SUCCESS);
            ans.CharacterIdx = c.Idx;
            ans.bAccept = Ans.bAccept;
            ans.GuildIdx = guild.Idx;
            ans.szName = c.Name;
            Answer(other, ans, "'" + c.Name + "' accept " + Ans.bAccept);
        }

        /// <summary>REQ_GUILDRECRUITINFO → ANS_GUILDRECRUITINFO: the guild's join state, level and recruit line; also the
        /// answer to a recruit setting (with its refusal's code, if refused).</summary>
        private void GuildRecruitInfo(Link Link, short Refusal = Rtn.SUCCESS)
        {
            Guild guild = Link.Hero == null ? null : m_State.GuildOf(Link.Hero);
            ANS_GUILDRECRUITINFO ans = new ANS_GUILDRECRUITINFO();
            ans.Header = Head(CMD.ANS_GUILDRECRUITINFO, guild == null ? CANNOT_FIND_GUILDINFO : Refusal);
            ans.GuildRecruitInfo.RecruitMsg = string.Empty;
            if (guild != null)
            {
                ans.GuildRecruitInfo.JoinState = guild.JoinState;
                ans.GuildRecruitInfo.LimitLev = guild.LimitLev;
                ans.GuildRecruitInfo.RecruitMsg = guild.Recruit;
            }
            Answer(Link, ans, "state " + ans.GuildRecruitInfo.JoinState);
        }

        /// <summary>REQ_SETGUILDRECRUIT → SYN_SETGUILDRECRUIT to the members: the join state and level (master and deputy);
        /// the asker gets the recruit info (ANS_GUILDRECRUITINFO, the refusal's code if refused).</summary>
        private void SetGuildRecruit(Link Link, REQ_SETGUILDRECRUIT Req)
        {
            Guild guild = Link.Hero == null ? null : m_State.GuildOf(Link.Hero);
            if (guild == null || !MayAccept(guild, Link.Hero) || Req.JoinState > 2)
            {
                GuildRecruitInfo(Link, guild != null && !MayAccept(guild, Link.Hero) ? DONTHAVE_RIGHT : INVALID_GUILD);
                return;
            }
            guild.JoinState = Req.JoinState;
            guild.LimitLev = Math.Max((ushort)1, Req.LimitLev);
            SYN_SETGUILDRECRUIT syn = new SYN_SETGUILDRECRUIT();
            syn.Header = Head(CMD.SYN_SETGUILDRECRUIT, Rtn.SUCCESS);
            syn.JoinState = guild.JoinState;
            syn.LimitLev = guild.LimitLev;
            ToMembers(guild, null, syn, "state " + syn.JoinState + " lev " + syn.LimitLev);
            GuildRecruitInfo(Link);
        }

        /// <summary>The client's guildpermit row of the character's position in the guild, or null.</summary>
        private static SGuildPermit? PermitOf(Guild Guild, Character c)
        {
            ushort pos;
            return Guild.Positions.TryGetValue(c.Idx, out pos) ? Data.Tables.GetGuildPermit(pos) : null;
        }

        /// <summary>
        /// REQ_SETGUILDNOTICE → SYN_SETGUILDNOTICE to the members, for a position whose guildpermit row allows the
        /// notice; the asker gets the guild's info (ANS_GUILDINFO, the refusal's code if refused).
        /// </summary>
        private void SetGuildNotice(Link Link, REQ_SETGUILDNOTICE Req)
        {
            Guild guild = Link.Hero == null ? null : m_State.GuildOf(Link.Hero);
            SGuildPermit? permit = guild == null ? null : PermitOf(guild, Link.Hero);
            if (permit == null || permit.Value.Notice == 0)
            {
                GuildInfo(Link, new REQ_GUILDINFO(), DONTHAVE_RIGHT);
                return;
            }
            guild.Notice = Req.szNotice ?? string.Empty;
            SYN_SETGUILDNOTICE syn = new SYN_SETGUILDNOTICE();
            syn.Header = Head(CMD.SYN_SETGUILDNOTICE, Rtn.SUCCESS);
            syn.szNotice = guild.Notice;
            ToMembers(guild, null, syn, "'" + guild.Notice + "'");
            GuildInfo(Link, new REQ_GUILDINFO());
        }

        /// <summary>
        /// REQ_SETGUILDRECRUITMSG → SYN_SETGUILDRECRUITMSG to the members, for a position whose guildpermit row allows
        /// recruiting (the line at most 30 characters); the asker gets the recruit info (ANS_GUILDRECRUITINFO, the
        /// refusal's code if refused).
        /// </summary>
        private void SetGuildRecruitMsg(Link Link, REQ_SETGUILDRECRUITMSG Req)
        {
            Guild guild = Link.Hero == null ? null : m_State.GuildOf(Link.Hero);
            SGuildPermit? permit = guild == null ? null : PermitOf(guild, Link.Hero);
            string recruit = Req.szRecruit ?? string.Empty;
            short result = permit == null || permit.Value.Recruit == 0 ? DONTHAVE_RIGHT : recruit.Length > RecruitMax ? INVALID_GUILD_RECRUIT_SIZE : Rtn.SUCCESS;
            if (result == Rtn.SUCCESS)
            {
                guild.Recruit = recruit;
                SYN_SET_GUILDRECRUITMSG syn = new SYN_SET_GUILDRECRUITMSG();
                syn.Header = Head(CMD.SYN_SETGUILDRECRUITMSG, Rtn.SUCCESS);
                syn.szRecruit = recruit;
                ToMembers(guild, null, syn, "'" + recruit + "'");
            }
            GuildRecruitInfo(Link, result);
        }

        /// <summary>A refusal of a guild request that has no answer of its own: SYN_GUILDERROR with the code in its header.</summary>
        private static void GuildError(Link Link, short Result)
        {
            Answer(Link, new SYN_GUILDERROR { Header = Head(CMD.SYN_GUILDERROR, Result) }, "rtn " + Result);
        }

        /// <summary>
        /// The result of setting a member's position: the asker's guildpermit row allows position changes, the member
        /// ranks below the asker, and the new position lies below the asker's and within the guild's (at most a member).
        /// </summary>
        public static short ChangePositionResult(ushort AskerPosition, ushort Target, ushort Position)
        {
            SGuildPermit? permit = Data.Tables.GetGuildPermit(AskerPosition);
            if (permit == null || permit.Value.ChangePosition == 0 || Target <= AskerPosition)
                return DONTHAVE_RIGHT;
            if (Position <= AskerPosition || Position > MemberPosition)
                return DONTHAVE_RIGHT;
            return Rtn.SUCCESS;
        }

        /// <summary>REQ_CHANGEGUILDPOSITION → SYN_CHANGEGUILDPOSITION to the members (ChangePositionResult's rule).</summary>
        private void ChangeGuildPosition(Link Link, REQ_CHANGEGUILDPOSITION Req)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            Character m = guild == null ? null : guild.Members.Find(x => x.Idx == Req.CharacterIdx);
            short result = guild == null ? CANNOT_FIND_GUILDINFO : m == null ? CANNOT_FIND_MEMBERINFO
                : ChangePositionResult(guild.Positions[c.Idx], guild.Positions[m.Idx], Req.Position);
            if (result != Rtn.SUCCESS)
            {
                GuildError(Link, result);
                return;
            }
            guild.Positions[m.Idx] = Req.Position;
            SYN_CHANGEGUILDPOSITION syn = new SYN_CHANGEGUILDPOSITION();
            syn.Header = Head(CMD.SYN_CHANGEGUILDPOSITION, Rtn.SUCCESS);
            syn.CharacterIdx = m.Idx;
            syn.Position = Req.Position;
            ToMembers(guild, null, syn, "'" + m.Name + "' position " + Req.Position);
        }

        /// <summary>REQ_CHANGEGUILDMASTER → SYN_CHANGEGUILDMASTER to the members: the master hands the guild to another
        /// member and takes that member's position.</summary>
        private void ChangeGuildMaster(Link Link, REQ_CHANGEGUILDMASTER Req)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            Character m = guild == null ? null : guild.Members.Find(x => x.Idx == Req.CharacterIdx && x != c);
            short result = guild == null ? CANNOT_FIND_GUILDINFO : guild.Master != c.Idx ? ONLY_MASTER_RIGHT : m == null ? CANNOT_FIND_MEMBERINFO : Rtn.SUCCESS;
            if (result != Rtn.SUCCESS)
            {
                GuildError(Link, result);
                return;
            }
            guild.Positions[c.Idx] = guild.Positions[m.Idx];
            guild.Positions[m.Idx] = MasterPosition;
            guild.Master = m.Idx;
            SYN_CHANGEGUILDMASTER syn = new SYN_CHANGEGUILDMASTER();
            syn.Header = Head(CMD.SYN_CHANGEGUILDMASTER, Rtn.SUCCESS);
            syn.NewMasterIdx = m.Idx;
            syn.OldMasterIdx = c.Idx;
            ToMembers(guild, null, syn, "'" + m.Name + "' is master");
        }

        /// <summary>REQ_GUILDHISTORYLIST → ANS_GUILDHISTORYLIST: a page of the guild's history, newest first.</summary>
        private void GuildHistoryList(Link Link, REQ_GUILDHISTORYLIST Req)
        {
            Guild guild = Link.Hero == null ? null : m_State.GuildOf(Link.Hero);
            List<GUILD_HISTORY> all = guild == null ? new List<GUILD_HISTORY>() : guild.History;
            int from = Math.Min(Req.Page * GuildPage, all.Count);
            List<GUILD_HISTORY> page = all.GetRange(from, Math.Min(GuildPage, all.Count - from));
            ANS_GUILDHISTORYLIST ans = new ANS_GUILDHISTORYLIST();
            ans.Header = Head(CMD.ANS_GUILDHISTORYLIST, guild == null ? CANNOT_FIND_GUILDINFO : Rtn.SUCCESS);
            ans.Page = Req.Page;
            ans.PageSize = GuildPage;
            ans.HistoryNum = (ushort)page.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (GUILD_HISTORY h in page)
                writer.Write(h);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_GUILDHISTORYLIST " + page.Count);
        }

        private void Leave(Guild Guild, Character c, byte Reject)
        {
            Guild.Members.Remove(c);
            Guild.Positions.Remove(c.Idx);
            Guild.Contribs.Remove(c.Idx);
            AddHistory(Guild, EGUILD_HISTORY.EGUILD_HISTORY_QUIT, c.Name);
            Link l = LinkOf(c);
            if (l != null)
            {
                ANS_QUITGUILD ans = new ANS_QUITGUILD();
                ans.Header = Head(CMD.ANS_QUITGUILD, Rtn.SUCCESS);
                ans.bReject = Reject;
                Answer(l, ans, "reject " + Reject);
            }
            SYN_QUITGUILD syn = new SYN_QUITGUILD();
            syn.Header = Head(CMD.SYN_QUITGUILD, Rtn.SUCCESS);
            syn.CharacterIdx = c.Idx;
            syn.bReject = Reject;
            ToMembers(Guild, null, syn, "'" + c.Name + "' leaves");
        }

        /// <summary>REQ_QUITGUILD → ANS_QUITGUILD (SYN_QUITGUILD to the others); the master may not leave (it disbands).</summary>
        private void QuitGuild(Link Link)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : guild == null ? CANNOT_FIND_GUILDINFO : guild.Master == c.Idx ? CANNOT_QUIT_MASTER : Rtn.SUCCESS;
            if (result == Rtn.SUCCESS)
            {
                Leave(guild, c, 0);
                return;
            }
            ANS_QUITGUILD no = new ANS_QUITGUILD();
            no.Header = Head(CMD.ANS_QUITGUILD, result);
            Answer(Link, no, "rtn " + result);
        }

        /// <summary>REQ_REJECTGUILDMEMBER → ANS_REJECTGUILDMEMBER: a member who may accept puts a lower member out.</summary>
        private void RejectGuildMember(Link Link, REQ_REJECTGUILDMEMBER Req)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            Character out_ = guild == null ? null : guild.Members.Find(m => m.Idx == Req.CharacterIdx);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : guild == null ? CANNOT_FIND_GUILDINFO : out_ == null ? CANNOT_FIND_MEMBERINFO
                : !MayAccept(guild, c) || guild.Positions[out_.Idx] <= guild.Positions[c.Idx] ? DONTHAVE_RIGHT : Rtn.SUCCESS;
            Answer(Link, Head(CMD.ANS_REJECTGUILDMEMBER, result), "idx " + Req.CharacterIdx + " rtn " + result);
            if (result == Rtn.SUCCESS)
                Leave(guild, out_, 1);
        }

        /// <summary>REQ_DELETEGUILD → ANS_DELETEGUILD to every connected member: the master disbands the guild.</summary>
        private void DeleteGuild(Link Link)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : guild == null ? CANNOT_FIND_GUILDINFO : guild.Master != c.Idx ? DONTHAVE_RIGHT : Rtn.SUCCESS;
            if (result != Rtn.SUCCESS)
            {
                Answer(Link, Head(CMD.ANS_DELETEGUILD, result), "rtn " + result);
                return;
            }
            ToMembers(guild, null, Head(CMD.ANS_DELETEGUILD, Rtn.SUCCESS), "'" + guild.Name + "' disbanded");
            m_State.Guilds.Remove(guild);
        }

        /// <summary>The contribution types each member has done on Today: a new day empties the guild's record (the day's
        /// reset, at midnight).</summary>
        public static Dictionary<ulong, int> ContribsOn(Guild Guild, DateTime Today)
        {
            if (Guild.ContribDay != Today.Date)
            {
                Guild.ContribToday.Clear();
                Guild.ContribDay = Today.Date;
            }
            return Guild.ContribToday;
        }

        /// <summary>REQ_GUILDCONTRIBSTATE → ANS_GUILDCONTRIBSTATE: the contribution types the hero has done today (bits).</summary>
        private void GuildContribState(Link Link)
        {
            Guild guild = Link.Hero == null ? null : m_State.GuildOf(Link.Hero);
            ANS_GUILDCONTRIBSTATE ans = new ANS_GUILDCONTRIBSTATE();
            ans.Header = Head(CMD.ANS_GUILDCONTRIBSTATE, guild == null ? CANNOT_FIND_GUILDINFO : Rtn.SUCCESS);
            int done;
            if (guild != null && ContribsOn(guild, DateTime.Today).TryGetValue(Link.Hero.Idx, out done))
                ans.ContribState = done;
            ans.LeftResetTime = (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
            Answer(Link, ans, "state " + ans.ContribState);
        }

        /// <summary>
        /// REQ_GUILDCONTRIB → ANS_GUILDCONTRIB with the gold left: once a day per type, its gold paid; the member's
        /// contribution and the guild's experience grow (SYN_GUILDMEMBERCONTRIB and SYN_GUILDEXP to the members), and the
        /// member gets the points of the type's guildcontribreward rows at its level (a row not of type 1, an item, is a point, as the
        /// client's reward cell reads it).
        /// </summary>
        private void GuildContrib(Link Link, REQ_GUILDCONTRIB Req)
        {
            Character c = Link.Hero;
            Guild guild = c == null ? null : m_State.GuildOf(c);
            int done = 0;
            if (guild != null)
                ContribsOn(guild, DateTime.Today).TryGetValue(c.Idx, out done);
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (guild == null)
                result = CANNOT_FIND_GUILDINFO;
            else if (!ContribGold.ContainsKey(Req.ContribType))
                result = INVALID_GUILD;
            else if ((done & Req.ContribType) != 0)
                result = NOMORE_CONTRIB_TODAY;
            else if (c.Point(Gold) < ContribGold[Req.ContribType])
                result = NOTENOUGH_POINT;
            ANS_GUILDCONTRIB ans = new ANS_GUILDCONTRIB();
            ans.Header = Head(CMD.ANS_GUILDCONTRIB, result);
            ans.PointType = Gold;
            ans.ContribType = Req.ContribType;
            if (result == Rtn.SUCCESS)
            {
                c.Points[Gold] = c.Point(Gold) - ContribGold[Req.ContribType];
                guild.ContribToday[c.Idx] = done | Req.ContribType;
                int points = ContribPoints[Req.ContribType];
                int had;
                guild.Contribs[c.Idx] = (guild.Contribs.TryGetValue(c.Idx, out had) ? had : 0) + points;
                guild.Exp += (uint)points;
                CarryGuildLev(ref guild.Lev, ref guild.Exp);
            }
            if (c != null)
                ans.PointBalance = c.Point(Gold);
            Answer(Link, ans, "type " + Req.ContribType + " rtn " + result);
            if (result != Rtn.SUCCESS)
                return;
            SYN_GUILDMEMBERCONTRIB member = new SYN_GUILDMEMBERCONTRIB();
            member.Header = Head(CMD.SYN_GUILDMEMBERCONTRIB, Rtn.SUCCESS);
            member.CharacterIdx = c.Idx;
            member.AddContrib = ContribPoints[Req.ContribType];
            ToMembers(guild, null, member, "'" + c.Name + "' +" + member.AddContrib);
            SYN_GUILDEXP exp = new SYN_GUILDEXP();
            exp.Header = Head(CMD.SYN_GUILDEXP, Rtn.SUCCESS);
            exp.AddExp = ContribPoints[Req.ContribType];
            ToMembers(guild, null, exp, "+" + exp.AddExp);
            List<SGuildContribReward> rewards = new List<SGuildContribReward>();
            Data.Tables.GetGuildContribRewardList(c.Lev, Req.ContribType, ref rewards);
            foreach (SGuildContribReward r in rewards)
                if (r.Type != 1)
                    AddPoint(Link, r.Id, r.Amount);
        }
    }
}
