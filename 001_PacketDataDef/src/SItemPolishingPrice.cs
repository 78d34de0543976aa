/*
 * A price row per Id and Count: a Type byte, an ItemId at offset 6 and a uint Amount.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemPolishingPrice
{
	public ushort	Id;
	public ushort	Count;
	public byte	Type;
	public ushort	ItemId;
	public uint	Amount;
}
