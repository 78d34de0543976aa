using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_CHATTINGMSG
	{
		public USERPACKET_HEADER Header;
		public ushort MsgLen;
		public PacketDataDef.CHATCHARACTER_INFO CharacterInfo;
		public ushort Type;
	}
}
