/*
 * A reward row per Id: Type, ItemId, MinAmount and Attrib, with padding after ItemId at offset 6.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SCharacterEventReward
{
	public ushort	Id;
	public ushort	Type;
	public ushort	ItemId;
	public uint	MinAmount;
	public uint	Attrib;
}
