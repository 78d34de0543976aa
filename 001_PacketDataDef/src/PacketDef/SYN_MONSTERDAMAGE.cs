/*
 * Same layout as SYN_CHARACTERDAMAGE: USERPACKET_HEADER, Rtn, TargetId, Damage, SkillId, Id, Type,
 * TargetState.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_MONSTERDAMAGE
	{
		public USERPACKET_HEADER Header;
		public byte Rtn;
		/// <summary>
		/// Aligned to a 4-byte boundary, so padding may sit between Rtn and TargetId.
		/// </summary>
		public uint TargetId;
		public int Damage;
		public ushort SkillId;
		public uint Id;
		public ushort Type;
		public int TargetState;
	}
}
