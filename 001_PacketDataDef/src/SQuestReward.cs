/*
 * A reward row per RewardId and Class: a Type byte, an ObjectId and a uint Value.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SQuestReward
{
	public ushort	RewardId;
	public ushort	Class;
	public byte	Type;
	public ushort	ObjectId;
	public uint	Value;
}
