using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by SYN_QUEST_INFO records, as many as QuestNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_QUESTLIST
	{
		public USERPACKET_HEADER Header;
		public ushort PageSize;
		public ushort QuestNum;
	}
}
