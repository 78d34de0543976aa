/*
 * A row giving an Id a RewardId and a uint Progress at offset 4.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SIndunMissionDef
{
	public ushort	Id;
	public ushort	RewardId;
	public uint	Progress;
}
