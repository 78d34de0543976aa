/*
 * USERPACKET_HEADER followed by three ushorts in order: FieldId, CutSceneId, Round.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_INDUNSCENE
	{
		public USERPACKET_HEADER Header;
		public ushort FieldId;
		public ushort CutSceneId;
		public ushort Round;
	}
}
