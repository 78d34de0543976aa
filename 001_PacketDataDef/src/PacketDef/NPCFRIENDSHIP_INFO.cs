using System;
using System.Runtime.InteropServices;

namespace PacketDef
{
	/// <summary>
	/// An NPC's friendship as the NPC answers carry it.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode)]
	public struct NPCFRIENDSHIP_INFO
	{
		public int Friendship;
		public ushort Count;
	}
}
