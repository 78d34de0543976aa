/*
 * A row per Id and GroupId with PriceType, PriceId and a uint Price at offset 8.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemGacha
{
	public ushort	Id;
	public ushort	GroupId;
	public ushort	PriceType;
	public ushort	PriceId;
	public uint	Price;
}
