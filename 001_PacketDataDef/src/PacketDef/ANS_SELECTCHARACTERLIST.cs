using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by CHARACTERLIST_INFO records, as many as CharacterNum, then CHARACTERITEMLIST_INFO
	/// records, as many as CharacterItemNum, then CHARACTERWING_INFO records, as many as
	/// CharacterWingInfo.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_SELECTCHARACTERLIST
	{
		public USERPACKET_HEADER Header;
		public ushort CharacterNum;
		public ushort CharacterItemNum;
		public ushort CharacterWingInfo;
	}
}
