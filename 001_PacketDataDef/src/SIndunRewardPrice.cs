/*
 * A price row per Id and Count, with a PriceType and a 64-bit Price at offset 8.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SIndunRewardPrice
{
	public ushort	Id;
	public ushort	Count;
	public ushort	PriceType;
	public long	Price;
}
