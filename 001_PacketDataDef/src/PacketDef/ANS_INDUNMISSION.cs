/*
 * Lays out a USERPACKET_HEADER, two 16-bit ids (IndunId and RegenId), then two 32-bit unsigned
 * values, Value and Progress.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_INDUNMISSION
	{
		public USERPACKET_HEADER Header;
		public ushort IndunId;
		public ushort RegenId;
		public uint Value;
		public uint Progress;
	}
}
