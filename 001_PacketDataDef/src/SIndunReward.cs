/*
 * A reward row per Id: a Type, an ItemId and a uint MinAmount at offset 8.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SIndunReward
{
	public ushort	Id;
	public ushort	Type;
	public ushort	ItemId;
	public uint	MinAmount;
}
