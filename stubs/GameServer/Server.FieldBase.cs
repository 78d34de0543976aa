// The stand-in game server, what the client asks for as the hero enters a field (issue 11's rest) and no other job
// answers: the dungeon list with the time left to the daily reset (REQ_INDUNLIST). No dungeon records are kept here:
// the answer lists none.
using System;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>ANS_INDUNLIST: the seconds to the next daily reset (midnight; the client asks again at 0) and no
        /// dungeon records.</summary>
        private static void IndunList(Link Link)
        {
            ANS_INDUNLIST ans = new ANS_INDUNLIST();
            ans.Header = Head(CMD.ANS_INDUNLIST, Rtn.SUCCESS);
            ans.LeftInitTime = Math.Max(1, (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds);
            ans.IndunInfoNum = 0;
            Answer(Link, ans, "reset in " + ans.LeftInitTime + " s, " + ans.IndunInfoNum + " dungeons");
        }
    }
}
