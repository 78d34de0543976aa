/*
 * A reward row of three ushorts and a uint Amount at offset 8, 12 bytes in all.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SAchieveReward
{
	public ushort	RewardId;
	public ushort	Type;
	public ushort	ItemId;
	public uint	Amount;
}
