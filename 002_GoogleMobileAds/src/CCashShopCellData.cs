/*
 * Carries one cash shop cell's type, owning shop window, group id, optional event info and product
 * list to a reusable cell. Index always returns 0 and ignores writes.
 */
using System.Collections.Generic;


public class CCashShopCellData : IReuseCellData
{

    // Cell type
    public ECASHSHOP_CELL_TYPE m_eCellType;

    // win
    public CShopWindow m_Win;

    // group info
    public ushort m_GroupId;
    public SCharacterEventInfo? m_EventInfo;
    public List<CCashShopCellInfo> m_Product;


    //===============================================================

    public int Index
    {
        get
        {
            return 0;
        }
        set
        {

        }
    }
}
