/*
 * A reward row keyed by Id and Count, giving a Type, an ItemId and a uint Amount.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SIndunClearCountReward
{
	public ushort	Id;
	public ushort	Count;
	public ushort	Type;
	public ushort	ItemId;
	public uint	Amount;
}
