using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// Followed by GUILDBOSSMEMBER records, as many as BossNum.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_GUILDBOSSLIST
	{
		public USERPACKET_HEADER Header;
		public ushort BossNum;
	}
}
