/*
 * A row of ushorts and two bytes tying a guiding shop entry to a target product, a
 * purchase-history product and a LevelMin to LevelMax range. The two bytes sit at offsets 10 and
 * 11 with no padding.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SCashPurchaseGuiding
{
	public ushort	Id;
	public ushort	GuidingShopId;
	public ushort	GuidingShopCategory;
	public ushort	GuidingTargetProductId;
	public ushort	PurchaseHistoryProductId;
	public byte	PurchaseHistoryAvailability;
	public byte	CheckAll;
	public ushort	LevelMin;
	public ushort	LevelMax;
	public ushort	SaleValue;
}
