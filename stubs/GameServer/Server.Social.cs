// The stand-in game server, the social part: chat relayed between the connected clients (each channel
// type to its own listeners, a whisper to the named character and back to its sender); friends (asked of the other
// character when it is connected, added at once when it is not; removed by name; listed on entering the field);
// parties (an invitation passed to the invited character, whose answer makes or grows the inviter's party; leaving
// or being put out, the last member's party ends).
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        // EERROR_CODE's members as they cross the wire (see Rtn).
        private const short INVALID_CHATTINGTYPE = -2200;
        private const short TOOSHORT_CHATTINGLEN = -2201;
        private const short TOOLONG_CHATTINGLEN = -2202;
        private const short NOTFOUND_CHATTINGWHISPERER = -2203;

        private const short NOTFOUND_TARGETCHARACTER = -1213;
        private const short INVALID_PARTY = -3200;
        private const short CANCEL_JOINPARTY = -3203;
        private const short CANOT_QUITPARTY = -3206;
        private const short ALREADY_JOINPARTYMEMBER = -3207;
        private const short NOTFOUNT_PARTYMEMBER = -3208;
        private const short OVERFLOW_PARTYMEMBER = -3209;
        private const short INVALID_FRIEND = -3300;
        private const short DONTEXISTS_FRIEND = -3301;
        private const short ALREADYEXISTS_FRIEND = -3302;
        private const short OVERFLOW_FRIENDLIST = -3303;
        private const short CANCEL_INSERTFRIEND = -3305;

        /// <summary>Friends one character may have (the messenger shows "n/50"); party members (the chat cell's check).</summary>
        private const int FriendMax = 50, PartyMax = 4;

        /// <summary>Longest chat message (characters).</summary>
        private const int ChatMax = 100;

        /// <summary>Every open connection (entry and channels), kept under the state's lock.</summary>
        private readonly List<Link> m_Online = new List<Link>();

        /// <summary>The links whose entered character is in the group of the given character.</summary>
        private List<Link> InGroup(Character c)
        {
            return m_Online.FindAll(l => l.Hero != null && l.Hero.GrpId == c.GrpId);
        }

        /// <summary>The link of an entered character of this group by name, or null.</summary>
        private Link Online(int GrpId, string Name)
        {
            return m_Online.Find(l => l.Hero != null && l.Hero.GrpId == GrpId && string.Equals(l.Hero.Name, Name, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The links of the entered members of the character's party; null without a party.</summary>
        private List<Link> PartyListeners(Character c)
        {
            Party party = m_State.PartyOf(c);
            return party == null ? null : m_Online.FindAll(l => l.Hero != null && party.Members.Contains(l.Hero));
        }

        /// <summary>The links of the entered members of the character's guild; null without a guild.</summary>
        private List<Link> GuildListeners(Character c)
        {
            Guild guild = m_State.GuildOf(c);
            return guild == null ? null : m_Online.FindAll(l => l.Hero != null && guild.Members.Contains(l.Hero));
        }

        private static CHATCHARACTER_INFO ChatInfo(Character c)
        {
            CHATCHARACTER_INFO info = new CHATCHARACTER_INFO();
            info.UserIdx = c.AccountIdx;
            info.Idx = c.Idx;
            info.szName = c.Name;
            info.Race = c.Race;
            info.Class = c.Class;
            info.Gender = c.Gender;
            info.Lev = c.Lev;
            return info;
        }

        private static void SendChat(Link To, Character From, ushort Type, string Text, short Result)
        {
            ANS_CHATTINGMSG ans = new ANS_CHATTINGMSG();
            ans.Header = Head(CMD.ANS_CHATTINGMSG, Result);
            ans.CharacterInfo = From != null ? ChatInfo(From) : new CHATCHARACTER_INFO { szName = string.Empty };
            ans.Type = Type;
            ans.MsgLen = (ushort)(Text ?? string.Empty).Length;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            writer.WriteString(Text);
            To.Send(writer);
            Log.Write(To.Name, "-> ANS_CHATTINGMSG type " + Type + " from '" + (From != null ? From.Name : "") + "' rtn " + Result + ": " + Text);
        }

        /// <summary>
        /// REQ_CHATTINGMSG (then MsgLen UTF-16 characters) → ANS_CHATTINGMSG to each listener of the type: world
        /// (planet) to every character of the group, guild and party to their members, a whisper ("name text") to the
        /// named character (the text without the name) and back to the sender (the text as sent). Refusals go to the
        /// sender alone.
        /// </summary>
        private void Chatting(Link Link, CPacketReader Reader)
        {
            REQ_CHATTINGMSG req = Reader.Read<REQ_CHATTINGMSG>();
            string text = Reader.ReadUnicode(req.MsgLen);
            Character c = Link.Hero;
            short result = Rtn.SUCCESS;
            List<Link> to = null;
            Link whisperer = null;
            string body = text;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (text.Trim().Length == 0)
                result = TOOSHORT_CHATTINGLEN;
            else if (text.Length > ChatMax)
                result = TOOLONG_CHATTINGLEN;
            else
            {
                switch ((ECHAT_TYPE)req.Type)
                {
                    case ECHAT_TYPE.ECHATTYPE_PLANET:
                        to = InGroup(c);
                        break;
                    case ECHAT_TYPE.ECHATTYPE_GUILD:
                        to = GuildListeners(c);
                        break;
                    case ECHAT_TYPE.ECHATTYPE_PARTY:
                        to = PartyListeners(c);
                        break;
                    case ECHAT_TYPE.ECHATTYPE_WHISPER:
                        int space = text.IndexOf(' ');
                        whisperer = space > 0 ? Online(c.GrpId, text.Substring(0, space)) : null;
                        if (whisperer == null || whisperer == Link)
                            result = NOTFOUND_CHATTINGWHISPERER;
                        else
                        {
                            body = text.Substring(space + 1);
                            to = new List<Link> { Link };
                        }
                        break;
                    default:
                        result = INVALID_CHATTINGTYPE;
                        break;
                }
                if (result == Rtn.SUCCESS && to == null)
                    result = INVALID_CHATTINGTYPE;
            }

            if (result != Rtn.SUCCESS)
            {
                SendChat(Link, null, req.Type, string.Empty, result);
                return;
            }
            if (whisperer != null)
                SendChat(whisperer, c, req.Type, body, Rtn.SUCCESS);
            foreach (Link l in to)
                SendChat(l, c, req.Type, text, Rtn.SUCCESS);
        }

        //------------------------------------------------------------------ friends

        private FRIEND_INFO FriendInfo(Character c)
        {
            FRIEND_INFO info = new FRIEND_INFO();
            info.UserIdx = c.AccountIdx;
            info.Idx = c.Idx;
            info.szName = c.Name;
            info.Race = c.Race;
            info.Class = c.Class;
            info.Gender = c.Gender;
            info.Lev = c.Lev;
            info.GearScore = TotalGearScore(c);
            info.bConnect = (byte)(LinkOf(c) != null ? 1 : 0);
            return info;
        }

        /// <summary>The link on which the character is entered, or null.</summary>
        private Link LinkOf(Character c)
        {
            return m_Online.Find(l => l.Hero == c);
        }

        private static void AnswerInsertFriend(Link Link, FRIEND_INFO Info, short Result)
        {
            ANS_INSERTFRIEND ans = new ANS_INSERTFRIEND();
            ans.Header = Head(CMD.ANS_INSERTFRIEND, Result);
            ans.FriendInfo = Info;
            if (ans.FriendInfo.szName == null)
                ans.FriendInfo.szName = string.Empty;
            Answer(Link, ans, "'" + ans.FriendInfo.szName + "' rtn " + Result);
        }

        private void MakeFriends(Character a, Character b)
        {
            if (!m_State.FriendsOf(a).Contains(b.Idx))
                m_State.FriendsOf(a).Add(b.Idx);
            if (!m_State.FriendsOf(b).Contains(a.Idx))
                m_State.FriendsOf(b).Add(a.Idx);
        }

        /// <summary>SYN_FRIENDINFO to each connected character who has c as a friend: c's level and whether it is connected.</summary>
        private void FriendOnline(Character c)
        {
            SYN_FRIENDINFO syn = new SYN_FRIENDINFO();
            syn.Header = Head(CMD.SYN_FRIENDINFO, Rtn.SUCCESS);
            syn.CharacterIdx = c.Idx;
            syn.Lev = c.Lev;
            syn.bConnect = (byte)(LinkOf(c) != null ? 1 : 0);
            foreach (ulong i in m_State.FriendsOf(c))
            {
                Character f = m_State.FindCharacter(i);
                Link l = f == null ? null : LinkOf(f);
                if (l != null)
                    Answer(l, syn, "'" + c.Name + "' connected " + syn.bConnect);
            }
        }

        /// <summary>After ANS_ENTERMAP: ANS_FRIENDLIST with the hero's friends; its friends learn that it is connected.</summary>
        private void FriendsIn(Link Link)
        {
            Character c = Link.Hero;
            if (c == null)
                return;
            FriendOnline(c);
            List<Character> friends = m_State.FriendsOf(c).ConvertAll(i => m_State.FindCharacter(i)).FindAll(f => f != null);
            ANS_FRIENDLIST ans = new ANS_FRIENDLIST();
            ans.Header = Head(CMD.ANS_FRIENDLIST, Rtn.SUCCESS);
            ans.FriendInfoNum = (ushort)friends.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            foreach (Character f in friends)
                writer.Write(FriendInfo(f));
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_FRIENDLIST " + friends.Count + " friends");
        }

        /// <summary>
        /// REQ_INSERTFRIEND (the name asked for): no such character, oneself, a friend already or a full list is
        /// refused; a connected character is asked (REQ_INSERTFRIEND with the asker's info, answered by its
        /// ANS_INSERTFRIEND); one not connected becomes a friend at once (ANS_INSERTFRIEND with its info).
        /// </summary>
        private void InsertFriend(Link Link, REQ_INSERTFRIEND Req)
        {
            Character c = Link.Hero;
            Character f = c == null ? null : m_State.FindCharacter(c.GrpId, Req.FriendInfo.szName);
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (f == null)
                result = NOTFOUND_TARGETCHARACTER;
            else if (f == c)
                result = INVALID_FRIEND;
            else if (m_State.FriendsOf(c).Contains(f.Idx))
                result = ALREADYEXISTS_FRIEND;
            else if (m_State.FriendsOf(c).Count >= FriendMax)
                result = OVERFLOW_FRIENDLIST;
            if (result != Rtn.SUCCESS)
            {
                AnswerInsertFriend(Link, new FRIEND_INFO { szName = Req.FriendInfo.szName }, result);
                return;
            }

            Link other = LinkOf(f);
            if (other == null)
            {
                MakeFriends(c, f);
                AnswerInsertFriend(Link, FriendInfo(f), Rtn.SUCCESS);
                return;
            }
            m_State.FriendAsks[f.Idx] = c.Idx;
            REQ_INSERTFRIEND ask = new REQ_INSERTFRIEND();
            ask.Header.Cmd = (short)CMD.REQ_INSERTFRIEND;
            ask.FriendInfo = FriendInfo(c);
            Answer(other, ask, "from '" + c.Name + "'");
        }

        /// <summary>
        /// ANS_INSERTFRIEND from the asked character (FriendInfo: the asker; Rtn 0 agrees, else refuses): both become
        /// friends and each gets the other's info, or the asker gets CANCEL_INSERTFRIEND.
        /// </summary>
        private void InsertFriendAnswer(Link Link, ANS_INSERTFRIEND Ans)
        {
            Character c = Link.Hero;
            ulong askerIdx;
            if (c == null || !m_State.FriendAsks.TryGetValue(c.Idx, out askerIdx) || askerIdx != Ans.FriendInfo.Idx)
            {
                Log.Write(Link.Name, "   no friend request to answer");
                return;
            }
            m_State.FriendAsks.Remove(c.Idx);
            Character asker = m_State.FindCharacter(askerIdx);
            Link askerLink = asker == null ? null : LinkOf(asker);
            if (Ans.Header.Rtn != 0)
            {
                if (askerLink != null)
                    AnswerInsertFriend(askerLink, FriendInfo(c), CANCEL_INSERTFRIEND);
                return;
            }
            MakeFriends(c, asker);
            AnswerInsertFriend(Link, FriendInfo(asker), Rtn.SUCCESS);
            if (askerLink != null)
                AnswerInsertFriend(askerLink, FriendInfo(c), Rtn.SUCCESS);
        }

        /// <summary>REQ_DELETEFRIEND (a friend's name) → ANS_DELETEFRIEND with its index; it leaves both lists, and the
        /// removed friend, if connected, gets ANS_DELETEFRIEND with the remover's index.</summary>
        private void DeleteFriend(Link Link, REQ_DELETEFRIEND Req)
        {
            Character c = Link.Hero;
            Character f = c == null ? null : m_State.FindCharacter(c.GrpId, Req.szFriendName);
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : f == null || !m_State.FriendsOf(c).Contains(f.Idx) ? DONTEXISTS_FRIEND : Rtn.SUCCESS;
            ANS_DELETEFRIEND ans = new ANS_DELETEFRIEND();
            ans.Header = Head(CMD.ANS_DELETEFRIEND, result);
            if (result == Rtn.SUCCESS)
            {
                m_State.FriendsOf(c).Remove(f.Idx);
                m_State.FriendsOf(f).Remove(c.Idx);
                ans.FriendIdx = f.Idx;
            }
            Answer(Link, ans, "'" + Req.szFriendName + "' rtn " + result);
            Link other = result == Rtn.SUCCESS ? LinkOf(f) : null;
            if (other != null)
                Answer(other, new ANS_DELETEFRIEND { Header = Head(CMD.ANS_DELETEFRIEND, Rtn.SUCCESS), FriendIdx = c.Idx }, "by '" + c.Name + "'");
        }

        //------------------------------------------------------------------ party

        private PARTYMEMBER_INFO MemberInfo(Character c)
        {
            PARTYMEMBER_INFO info = new PARTYMEMBER_INFO();
            info.UserIdx = c.AccountIdx;
            info.Idx = c.Idx;
            info.szName = c.Name;
            info.Race = c.Race;
            info.Class = c.Class;
            info.Gender = c.Gender;
            info.Country = c.Country;
            info.Lev = c.Lev;
            info.GearScore = TotalGearScore(c);
            info.bConnect = (byte)(LinkOf(c) != null ? 1 : 0);
            return info;
        }

        private void AnswerJoinParty(Link Link, Character About, short Result)
        {
            ANS_JOINPARTY ans = new ANS_JOINPARTY();
            ans.Header = Head(CMD.ANS_JOINPARTY, Result);
            ans.MemberInfo = About != null ? MemberInfo(About) : new PARTYMEMBER_INFO { szName = string.Empty };
            Answer(Link, ans, "'" + ans.MemberInfo.szName + "' rtn " + Result);
        }

        /// <summary>SYN_PARTYMEMBER to every connected member: the leader and all members.</summary>
        private void SendPartyMembers(Party Party)
        {
            foreach (Character m in Party.Members)
            {
                Link l = LinkOf(m);
                if (l == null)
                    continue;
                SYN_PARTYMEMBER syn = new SYN_PARTYMEMBER();
                syn.Header = Head(CMD.SYN_PARTYMEMBER, Rtn.SUCCESS);
                syn.PartyCharacterIdx = Party.Owner;
                syn.MemberInfoNum = (ushort)Party.Members.Count;
                CPacketWriter writer = new CPacketWriter();
                writer.Write(syn);
                foreach (Character o in Party.Members)
                    writer.Write(MemberInfo(o));
                l.Send(writer);
                Log.Write(l.Name, "-> SYN_PARTYMEMBER leader " + Party.Owner + ", " + Party.Members.Count + " members");
            }
        }

        /// <summary>
        /// REQ_JOINPARTY (MemberInfo.Idx: the invited character): it must be connected, not in a party and the
        /// inviter's party not full; it gets REQ_JOINPARTY with the inviter's info and answers with ANS_JOINPARTY.
        /// </summary>
        private void JoinParty(Link Link, REQ_JOINPARTY Req)
        {
            Character c = Link.Hero;
            Character t = c == null ? null : m_State.FindCharacter(Req.MemberInfo.Idx);
            Link other = t == null ? null : LinkOf(t);
            Party party = c == null ? null : m_State.PartyOf(c);
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (other == null || t == c)
                result = NOTFOUND_TARGETCHARACTER;
            else if (m_State.PartyOf(t) != null)
                result = ALREADY_JOINPARTYMEMBER;
            else if (party != null && party.Members.Count >= PartyMax)
                result = OVERFLOW_PARTYMEMBER;
            if (result != Rtn.SUCCESS)
            {
                AnswerJoinParty(Link, t, result);
                return;
            }
            m_State.PartyAsks[t.Idx] = c.Idx;
            REQ_JOINPARTY ask = new REQ_JOINPARTY();
            ask.Header.Cmd = (short)CMD.REQ_JOINPARTY;
            ask.MemberInfo = MemberInfo(c);
            Answer(other, ask, "from '" + c.Name + "'");
        }

        /// <summary>
        /// ANS_JOINPARTY from the invited character (MemberInfo: the inviter; Rtn 0 refuses, 1 or 2 agree): it joins
        /// the inviter's party (made with the inviter as leader if there is none) and every member gets the
        /// members; a refusal gives the inviter CANCEL_JOINPARTY.
        /// </summary>
        private void JoinPartyAnswer(Link Link, ANS_JOINPARTY Ans)
        {
            Character c = Link.Hero;
            ulong inviterIdx;
            if (c == null || !m_State.PartyAsks.TryGetValue(c.Idx, out inviterIdx) || inviterIdx != Ans.MemberInfo.Idx)
            {
                Log.Write(Link.Name, "   no party invitation to answer");
                return;
            }
            m_State.PartyAsks.Remove(c.Idx);
            Character inviter = m_State.FindCharacter(inviterIdx);
            Link inviterLink = inviter == null ? null : LinkOf(inviter);
            if (Ans.Header.Rtn <= 0)
            {
                if (inviterLink != null)
                    AnswerJoinParty(inviterLink, c, CANCEL_JOINPARTY);
                return;
            }
            Party party = m_State.PartyOf(inviter);
            if (party == null)
            {
                party = new Party { Owner = inviter.Idx };
                party.Members.Add(inviter);
                m_State.Parties.Add(party);
            }
            if (party.Members.Count >= PartyMax || m_State.PartyOf(c) != null)
            {
                AnswerJoinParty(Link, inviter, party.Members.Count >= PartyMax ? OVERFLOW_PARTYMEMBER : ALREADY_JOINPARTYMEMBER);
                return;
            }
            party.Members.Add(c);
            SendPartyMembers(party);
        }

        /// <summary>
        /// REQ_QUITPARTY (CharacterIdx: oneself to leave, or a member the leader puts out) → ANS_QUITPARTY to the
        /// members before it (the leader after it: the next member when the leader left); with one member left the
        /// party ends and that member gets its own ANS_QUITPARTY.
        /// </summary>
        private void QuitParty(Link Link, REQ_QUITPARTY Req)
        {
            Character c = Link.Hero;
            Party party = c == null ? null : m_State.PartyOf(c);
            Character leaver = party == null ? null : party.Members.Find(m => m.Idx == Req.CharacterIdx);
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (party == null)
                result = INVALID_PARTY;
            else if (leaver == null)
                result = NOTFOUNT_PARTYMEMBER;
            else if (leaver != c && party.Owner != c.Idx)
                result = CANOT_QUITPARTY;
            if (result != Rtn.SUCCESS)
            {
                ANS_QUITPARTY no = new ANS_QUITPARTY();
                no.Header = Head(CMD.ANS_QUITPARTY, result);
                Answer(Link, no, "idx " + Req.CharacterIdx + " rtn " + result);
                return;
            }
            List<Character> before = new List<Character>(party.Members);
            party.Members.Remove(leaver);
            if (party.Owner == leaver.Idx && party.Members.Count > 0)
                party.Owner = party.Members[0].Idx;
            foreach (Character m in before)
                SendQuitParty(m, party.Owner, leaver.Idx);
            if (party.Members.Count == 1)
            {
                Character last = party.Members[0];
                party.Members.Clear();
                SendQuitParty(last, last.Idx, last.Idx);
            }
            if (party.Members.Count == 0)
                m_State.Parties.Remove(party);
        }

        private void SendQuitParty(Character To, ulong Owner, ulong Leaver)
        {
            Link l = LinkOf(To);
            if (l == null)
                return;
            ANS_QUITPARTY ans = new ANS_QUITPARTY();
            ans.Header = Head(CMD.ANS_QUITPARTY, Rtn.SUCCESS);
            ans.PartyCharacterIdx = Owner;
            ans.CharacterIdx = Leaver;
            Answer(l, ans, "leader " + Owner + " leaves " + Leaver);
        }

        //------------------------------------------------------------------ another player's info

        /// <summary>
        /// REQ_VIEWCHARACTERINFO → ANS_VIEWCHARACTERINFO with the character's view record (its gear score as the hero
        /// menu's) and its worn items (no wings kept); an unknown index is not found.
        /// </summary>
        private void ViewCharacterInfo(Link Link, REQ_VIEWCHARACTERINFO Req)
        {
            Character t = m_State.FindCharacter(Req.CharacterIdx);
            ANS_VIEWCHARACTERINFO ans = new ANS_VIEWCHARACTERINFO();
            ans.Header = Head(CMD.ANS_VIEWCHARACTERINFO, t == null ? NOTFOUND_TARGETCHARACTER : Rtn.SUCCESS);
            ans.bCharacter = (byte)(t == null ? 0 : 1);
            List<ITEM_INFO> worn = t == null ? new List<ITEM_INFO>() : t.Items.FindAll(i => i.Pos < Character.BagStart);
            ans.EquipItemNum = (ushort)worn.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            if (t != null)
            {
                Guild guild = m_State.GuildOf(t);
                VIEWCHARACTER_INFO info = new VIEWCHARACTER_INFO();
                info.Idx = t.Idx;
                info.szName = t.Name;
                info.szGuildName = guild != null ? guild.Name : string.Empty;
                info.Race = t.Race;
                info.Class = t.Class;
                info.Gender = t.Gender;
                info.Country = t.Country;
                info.Hair = t.Hair;
                info.Face = t.Face;
                info.Lev = t.Lev;
                info.Options = t.Options;
                info.GearScore = TotalGearScore(t);
                writer.Write(info);
            }
            foreach (ITEM_INFO item in worn)
                writer.Write(item);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_VIEWCHARACTERINFO idx " + Req.CharacterIdx + " rtn " + ans.Header.Rtn);
        }
    }
}