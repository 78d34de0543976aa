/*
 * A row pairing ItemId and ItemIdEx with their Amount and AmountEx, plus a PriceType and a Price
 * at offset 12.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemAlchemy
{
	public ushort	ItemId;
	public ushort	ItemIdEx;
	public ushort	Amount;
	public ushort	AmountEx;
	public ushort	PriceType;
	public uint	Price;
}
