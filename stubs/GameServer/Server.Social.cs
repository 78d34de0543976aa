// The stand-in game server, the social part (job 12): chat relayed between the connected clients (each channel
// type to its own listeners, a whisper to the named character and back to its sender).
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
        /// REQ_CHATTINGMSG (then MsgLen UTF-16 characters) → ANS_CHATTINGMSG to each listener of the type: world and
        /// planet to every character of the group, guild and party to their members, a whisper ("name text") to the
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
                    case ECHAT_TYPE.ECHATTYPE_WORLD:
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
    }
}
