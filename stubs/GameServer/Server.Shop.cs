// The stand-in game server, the shop and payments (job 15).
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Shop requests; false for a command that is not the shop's.</summary>
        private bool OnShopPacket(Link Link, CMD Cmd, NetWork.Tcp.CPacketReader Reader)
        {
            return false;
        }
    }
}
