/*
 * Lays out a USERPACKET_HEADER, the signed 32-bit CurHp and CurMp, a 16-bit FieldId, then the
 * floats PosX and PosY.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct ANS_REVIVE
	{
		public USERPACKET_HEADER Header;
		public int CurHp;
		public int CurMp;
		public ushort FieldId;
		public float PosX;
		public float PosY;
	}
}
