/*
 * A row per Id and Pos byte naming an ItemId and a uint ItemCount.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemCraftPrice
{
	public ushort	Id;
	public byte	Pos;
	public ushort	ItemId;
	public uint	ItemCount;
}
