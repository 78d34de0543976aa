/*
 * A row linking ProcessId to NextProcessId with a reward: three ushorts, then three uints from
 * offset 8, 20 bytes in all.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SAchieveProcess
{
	public ushort	ProcessId;
	public ushort	NextProcessId;
	public ushort	RewardId;
	public uint	Progress;
	public uint	Value;
	public uint	RewardPoint;
}
