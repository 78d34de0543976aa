/*
 * A row mapping a Category and CharacterEventId to name, button-text and atlas ids, plus IconWidth
 * and IconHeight.
 */
using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SCashShopCategoryEvent
{
	public ushort	Category;
	public ushort	CharacterEventId;
	public uint	NameId;
	public uint	BtnTextId;
	public uint	AtlasId;
	public uint	IconWidth;
	public uint	IconHeight;
}
