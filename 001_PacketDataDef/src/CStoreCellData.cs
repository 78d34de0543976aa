/*
 * Holds NPC and function ids, an untyped shop-info object and an ENPCSTORE_TYPE; Index is stored
 * in m_Index.
 */
using System;

public class CStoreCellData : IReuseCellData
{
	public uint m_NpcId;
	public ushort m_FuncId;
	/// <summary>
	/// Typed as object, so readers must cast it back to its runtime type.
	/// </summary>
	public object m_ShopInfo;
	public ENPCSTORE_TYPE m_eType;
	private int m_Index;

	public int Index
	{
		get
		{
			return this.m_Index;
		}
		set
		{
			this.m_Index = value;
		}
	}
}
