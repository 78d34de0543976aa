/*
 * A row per Grade: ModelId, AtlasId, Exp, a MaterialItemId with Amount, and two price pairs,
 * PriceType/Price and PriceTypeEx/PriceEx; 28 bytes.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SWingDEF
{
	public ushort	Grade;
	public ushort	ModelId;
	public uint	AtlasId;
	public ushort	Exp;
	public ushort	MaterialItemId;
	public uint	Amount;
	public ushort	PriceType;
	public ushort	PriceTypeEx;
	public uint	Price;
	public uint	PriceEx;
}
