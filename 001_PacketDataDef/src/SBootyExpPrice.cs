/*
 * A price row per Id and Lev; the long Price sits at offset 8 under Pack = 4.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SBootyExpPrice
{
	public ushort	Id;
	public byte	Lev;
	public ushort	PriceType;
	public long	Price;
}
