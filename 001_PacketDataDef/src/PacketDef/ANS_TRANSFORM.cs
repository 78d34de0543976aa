/*
 * Lays out a USERPACKET_HEADER, a 16-bit TransformId, a one-byte TransformLev, a 32-bit unsigned
 * TransformTime, then the signed 32-bit CurTp and MaxTp.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_TRANSFORM
	{
		public USERPACKET_HEADER Header;
		public ushort TransformId;
		public byte TransformLev;
		public uint TransformTime;
		public int CurTp;
		public int MaxTp;
	}
}
