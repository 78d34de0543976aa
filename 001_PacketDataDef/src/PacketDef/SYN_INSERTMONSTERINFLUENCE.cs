/*
 * USERPACKET_HEADER, an embedded INFLUENCE_INFO, then uint Id; matches
 * SYN_INSERTCHARACTERINFLUENCE.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_INSERTMONSTERINFLUENCE
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.INFLUENCE_INFO InfluenceInfo;
		public uint Id;
	}
}
