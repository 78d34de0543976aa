/*
 * A row per Id and PriceType bounding a price between MinPrice and MaxPrice, with a float
 * ExpBonus.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SCharacterExpPrice
{
	public ushort	Id;
	public ushort	PriceType;
	public int	MinPrice;
	public int	MaxPrice;
	public float	ExpBonus;
}
