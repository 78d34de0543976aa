using System;
using System.Runtime.InteropServices;
[Serializable][StructLayout(LayoutKind.Sequential, Pack=4)] 
public struct  SItemMakingGroup
{

#region ENUM
	/// <summary>
	/// MAKE_TYPE_MAX follows the last real value and equals 3, the count of make types; new types
	/// go before it.
	/// </summary>
	public enum	EMAKE_TYPE
	{
		MAKE_TYPE_COSTUME = 0,				// 코스튬 제작
		MAKE_TYPE_CONSUMABLES = 1,			// 소비품 제작
		MAKE_TYPE_EQUIP_BOX = 2,			// 장비 상자 제작
		MAKE_TYPE_MAX,
	}
	public enum	EMAKE_SUBCATEGORY
	{
		/// <summary>
		/// Subcategories start at 1, so EMAKE_SUBCATEGORY_MAX equals 3, one more than the last
		/// valid value.
		/// </summary>
		EMAKE_SUBCATEGORY_0 = 1,
		EMAKE_SUBCATEGORY_1	,
		EMAKE_SUBCATEGORY_MAX,
	}
#endregion //ENUM

	public ushort     Group;			// 그룹
	public ushort     SubGroup;		// 서브 그룹
	public ushort     Category;		// 대분류
	public ushort     ItemMakingId;	// ItemMakingId
}
