/*
 * USERPACKET_HEADER, an embedded GUILDSKILL_INFO, ushort CurSkillId, then ulong CharacterIdx
 * aligned to four bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_INSERTGUILDSKILL
	{
		public USERPACKET_HEADER Header;
		public PacketDataDef.GUILDSKILL_INFO SkillInfo;
		public ushort CurSkillId;
		public ulong CharacterIdx;
	}
}
