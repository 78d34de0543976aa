// The stand-in game server, the party dungeon's invitations: the enter window's "recruit a party" asks for
// a party to be gathered by invitation (REQ_MATCHINGINDUN with bCreate), which the server keeps open, answering with
// the members still wanted; the invitations (REQ_INVITEMATCHINGINDUN) go to the invited characters that are entered
// on the server (ANS_INVITEMATCHINGINDUN with Rtn 1, the inviter's name), and the inviter's window counts down the
// time they have to answer; an invited character's join (REQ_JOINMATCHINGINDUN) fills the party, whose ready check
// counts each member's ready, tells every member and moves each into the dungeon once all are ready; the inviter's or
// a member's cancel (Server.DungeonParts.cs) breaks the party up.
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
        /// <summary>Seconds the invited characters have to answer (the inviter's enter window counts them down).</summary>
        public const float InviteTimeout = 30.0f;

        /// <summary>The invited characters that joined each recruiting hero's party.</summary>
        private readonly Dictionary<Character, List<Link>> m_Joined = new Dictionary<Character, List<Link>>();

        /// <summary>
        /// A group entry by invitation: the party stays open for invitations; the answer's Rtn is the members still
        /// wanted (above 0: the client opens its invite window).
        /// </summary>
        private void RecruitParty(Link Link, Character c, DungeonInfo d, ANS_MATCHINGINDUN Ans)
        {
            m_Gathers[c] = new Gather { Dungeon = d, Recruiting = true };
            m_Joined[c] = new List<Link>();
            Ans.Header.Rtn = (short)(d.Party - 1);
            Answer(Link, Ans, "dungeon " + d.Id + " recruiting " + Ans.Header.Rtn + " more by invitation");
        }

        /// <summary>The result of inviting one character: the hero must be recruiting, the invited one entered, of the dungeon's level and free.</summary>
        public static short InviteResult(bool Recruiting, bool Online, ushort InvitedLev, ushort LevMin, bool Busy)
        {
            if (!Recruiting)
                return (short)EERROR_CODE.INVALID_MATCHINGSTATE;
            if (!Online)
                return (short)EERROR_CODE.NOTFOUND_INVITEMATCHINGUSER;
            if (InvitedLev < LevMin)
                return (short)EERROR_CODE.INVALID_CHARACTER_LEVEL;
            if (Busy)
                return (short)EERROR_CODE.ALREADY_MATCHINGINDUN;
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// REQ_INVITEMATCHINGINDUN (then UserNum USER_INFO, the invited accounts as the invite window lists them) →
        /// ANS_INVITEMATCHINGINDUN with Rtn 1 to each invited character entered in the hero's group, and with Rtn 0
        /// and the time to answer to the hero; the first refusal's code when nobody could be invited.
        /// </summary>
        private void InviteMatching(Link Link, CPacketReader Reader)
        {
            REQ_INVITEMATCHINGINDUN req = Reader.Read<REQ_INVITEMATCHINGINDUN>();
            Character c = Link.Hero;
            Gather g = null;
            bool recruiting = c != null && m_Gathers.TryGetValue(c, out g) && g.Recruiting;
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : (short)EERROR_CODE.NOTFOUND_INVITEMATCHINGUSER;
            int invited = 0;
            bool refused = false;
            for (int i = 0; i < req.UserNum && c != null; ++i)
            {
                ulong accountIdx = Reader.Read<USER_INFO>().Idx;
                Link to = m_Online.Find(l => l.Hero != null && l.Hero != c && l.Hero.GrpId == c.GrpId && l.Hero.AccountIdx == accountIdx);
                short one = InviteResult(recruiting, to != null, to != null ? to.Hero.Lev : (ushort)0, recruiting ? g.Dungeon.LevMin : (ushort)0,
                    to != null && (m_Visits.ContainsKey(to.Hero) || m_Gathers.ContainsKey(to.Hero)));
                if (one != Rtn.SUCCESS)
                {
                    if (!refused)
                        result = one;
                    refused = true;
                    Log.Write(Link.Name, "   account " + accountIdx + " not invited, rtn " + one);
                    continue;
                }
                ANS_INVITEMATCHINGINDUN ask = new ANS_INVITEMATCHINGINDUN();
                ask.Header = Head(CMD.ANS_INVITEMATCHINGINDUN, 1);
                ask.UserIdx = c.AccountIdx;
                ask.FieldId = g.Dungeon.Id;
                ask.Timeout = InviteTimeout;
                ask.szCharacterName = c.Name;
                Answer(to, ask, "'" + c.Name + "' invites to dungeon " + g.Dungeon.Id);
                ++invited;
            }
            ANS_INVITEMATCHINGINDUN ans = new ANS_INVITEMATCHINGINDUN();
            ans.Header = Head(CMD.ANS_INVITEMATCHINGINDUN, invited > 0 ? Rtn.SUCCESS : result);
            ans.szCharacterName = string.Empty;
            if (invited > 0)
            {
                ans.FieldId = g.Dungeon.Id;
                ans.Timeout = InviteTimeout;
            }
            Answer(Link, ans, invited + " of " + req.UserNum + " invited, rtn " + ans.Header.Rtn);
        }

        /// <summary>The result of joining an invitation: the inviter's party must still be gathering and recruiting, the joiner free.</summary>
        public static short JoinResult(bool Gathering, bool Recruiting, bool Busy)
        {
            if (!Gathering)
                return (short)EERROR_CODE.NOTFOUND_MATCHINGUSERINFO;
            if (!Recruiting)
                return (short)EERROR_CODE.INVALID_MATCHINGSTATE;
            if (Busy)
                return (short)EERROR_CODE.ALREADY_MATCHINGINDUN;
            return Rtn.SUCCESS;
        }

        /// <summary>
        /// REQ_JOINMATCHINGINDUN (the inviter's account, the dungeon) → ANS_JOINMATCHINGINDUN with the members still
        /// wanted; when the party is full, the ready check to the inviter and every member.
        /// </summary>
        private void JoinMatching(Link Link, REQ_JOINMATCHINGINDUN Req)
        {
            Character c = Link.Hero;
            Link from = c == null ? null : m_Online.Find(l => l.Hero != null && l.Hero.GrpId == c.GrpId && l.Hero.AccountIdx == Req.UserIdx);
            Gather g = null;
            bool gathering = from != null && m_Gathers.TryGetValue(from.Hero, out g) && g.Dungeon.Id == Req.FieldId;
            ANS_JOINMATCHINGINDUN ans = new ANS_JOINMATCHINGINDUN();
            ans.Header = Head(CMD.ANS_JOINMATCHINGINDUN, c == null ? Rtn.NOTFOUND_CHARACTERINFO
                : JoinResult(gathering, gathering && g.Recruiting, m_Visits.ContainsKey(c) || m_Gathers.ContainsKey(c)));
            ans.FieldId = Req.FieldId;
            if (ans.Header.Rtn != Rtn.SUCCESS)
            {
                Answer(Link, ans, "not joined, rtn " + ans.Header.Rtn);
                return;
            }
            List<Link> joined = m_Joined[from.Hero];
            joined.Add(Link);
            ans.UserNum = (ushort)Math.Max(0, g.Dungeon.Party - 1 - joined.Count);
            Answer(Link, ans, "joined '" + from.Hero.Name + "' for dungeon " + g.Dungeon.Id + ", " + ans.UserNum + " more wanted");
            if (ans.UserNum > 0)
                return;
            g.Recruiting = false;
            AskReady(from, g.Dungeon);
            foreach (Link l in joined)
                AskReady(l, g.Dungeon);
        }
    }
}
