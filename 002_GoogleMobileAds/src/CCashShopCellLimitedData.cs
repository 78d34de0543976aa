/// <summary>
/// Data for a limited cash shop cell: its window, optional product record and shop item; Index is
/// fixed at 0.
/// </summary>
public class CCashShopCellLimitedData : IReuseCellData
{
    public CShopWindow m_Win;

    public SCashProduct? m_ProductData;
    public PacketDataDef.CASHSHOPITEM m_ShopItem;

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
