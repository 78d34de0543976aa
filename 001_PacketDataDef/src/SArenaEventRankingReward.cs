/*
 * A row mapping a MinRank to MaxRank range, by Type, to a RewardListId; 16 bytes with Pack = 4.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SArenaEventRankingReward
{
	public ushort	Id;
	public byte	Type;
	public int	MinRank;
	public int	MaxRank;
	public ushort	RewardListId;
}
