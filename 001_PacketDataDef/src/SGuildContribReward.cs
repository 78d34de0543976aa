/*
 * A reward row keyed by Lev and ContribType, giving a Type, an Id and a uint Amount.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SGuildContribReward
{
	public ushort	Lev;
	public ushort	ContribType;
	public ushort	Type;
	public ushort	Id;
	public uint	Amount;
}
