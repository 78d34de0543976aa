using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct SYN_CHARACTERDAMAGE
	{
		public USERPACKET_HEADER Header;
		public int Rtn;
		public int TargetId;
		public int Damage;
		public int SkillId;
		public int Id;
		public int Type;
		public int TargetState;
	}
}
