// The stand-in game server, what the client asks for as the hero enters a field and no other part
// answers: the dungeon list with the time left to the daily reset (REQ_INDUNLIST) and the hero's counts of the dungeons
// with an EnterLimit (kept in Server.Dungeons.cs); and, unasked, a guild member's guild info (ANS_GUILDINFO, as the guild
// window's ask gets it), which the client clears at each character info and reads as held once in a field.
using System;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>ANS_INDUNLIST: the seconds to the next daily reset (midnight; the client asks again at 0) and the
        /// hero's dungeon records (the dungeons with an EnterLimit).</summary>
        private static void IndunList(Link Link)
        {
            ANS_INDUNLIST ans = new ANS_INDUNLIST();
            ans.Header = Head(CMD.ANS_INDUNLIST, Rtn.SUCCESS);
            ans.LeftInitTime = Math.Max(1, (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds);
            ans.IndunInfoNum = (ushort)(Link.Hero == null ? 0 : Link.Hero.Induns.Count);
            NetWork.Tcp.CPacketWriter writer = new NetWork.Tcp.CPacketWriter();
            writer.Write(ans);
            if (ans.IndunInfoNum > 0)
                foreach (PacketDataDef.INDUN_INFO info in Link.Hero.Induns.Values)
                    writer.Write(info);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_INDUNLIST reset in " + ans.LeftInitTime + " s, " + ans.IndunInfoNum + " dungeons");
        }

        /// <summary>After ANS_ENTERMAP: a guild member gets its guild's info.</summary>
        private void GuildIn(Link Link)
        {
            if (Link.Hero != null && m_State.GuildOf(Link.Hero) != null)
                GuildInfo(Link, new REQ_GUILDINFO());
        }
    }
}
