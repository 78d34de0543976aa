/*
 * A row in a reward list: a Type byte, an Id and a MinAmount to MaxAmount range.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  STerritoryRewardList
{
	public ushort	RewardListId;
	public byte	Type;
	public ushort	Id;
	public uint	MinAmount;
	public uint	MaxAmount;
}
