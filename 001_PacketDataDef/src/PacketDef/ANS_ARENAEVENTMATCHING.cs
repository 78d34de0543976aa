using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by ARENAEVENTCHARACTER_INFO records, as many as CharacterInfoNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_ARENAEVENTMATCHING
	{
		public USERPACKET_HEADER Header;
		public ushort CharacterInfoNum;
	}
}
