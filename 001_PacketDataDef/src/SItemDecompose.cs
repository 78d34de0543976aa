/*
 * A row per Id and Type giving an ItemId with a MinAmount to MaxAmount range.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemDecompose
{
	public ushort	Id;
	public byte	Type;
	public ushort	ItemId;
	public uint	MinAmount;
	public uint	MaxAmount;
}
