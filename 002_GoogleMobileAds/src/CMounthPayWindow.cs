/// <summary>
/// Fills two monthly-pay slots from a cash item list answer, slot 0 for the date-limited VIP
/// product and slot 1 for the permanent one, and after a purchase updates the bought slot's count
/// and timer or asks for the list again.
/// </summary>
public class CMounthPayWindow : CWindow
{
    public CMounthPayInfo[] m_MounthPayInfo;

    protected override void InitWindow()
    {
        // do nothing..
    }

    public override void OnActive(bool bActive)
    {
        // do nothing..
    }

    public void AnsCashItemList(PacketDataDef.CASHSHOPITEM[] CashItem)
    {
        Global.WindowMgr.WaitingWindow.Stop(0);

        // Fewer than two items, or a slot array not of length two, hides every slot instead.
        if (CashItem == null || CashItem.Length < 2 || m_MounthPayInfo.Length != 2)
        {
            for (int i = 0; i < m_MounthPayInfo.Length; ++i)
            {
                m_MounthPayInfo[i].gameObject.SetActive(false);
            }

            return;
        }

        // The slot is chosen by the product type in local data, not by item order; unknown product
        // ids and other types are skipped.
        for (int i = 0; i < CashItem.Length; ++i)
        {
            SCashProduct? pProduct = IGlobal.DataMgr.GetCashProduct(CashItem[i].ProductId);
            if (pProduct.HasValue == true)
            {
                switch ((EVIP_TYPE)pProduct.Value.Type)
                {
                    case EVIP_TYPE.EVIP_TYPE_PERMANENT:
                        m_MounthPayInfo[1].LoadCategory(CashItem[i], this, EVIP_TYPE.EVIP_TYPE_PERMANENT);
                        break;

                    case EVIP_TYPE.EVIP_TYPE_DATE:
                        m_MounthPayInfo[0].LoadCategory(CashItem[i], this, EVIP_TYPE.EVIP_TYPE_DATE);
                        break;
                }
            }
        }
    }

    public void CompleteBuy(uint iInitTime)
    {
        // Without a pending product id there is nothing to update; only the slot whose product
        // matches ReqProductId changes.
        if (0 == Global.CashShopMgr.ReqProductId)
        {
            return;
        }

        for (int i = 0; i < m_MounthPayInfo.Length; ++i)
        {
            if (true == m_MounthPayInfo[i].ProductData.HasValue &&
                m_MounthPayInfo[i].GetProductId == Global.CashShopMgr.ReqProductId)
            {
                m_MounthPayInfo[i].IncreasedShopItemCnt();
                m_MounthPayInfo[i].SetLeftTime(iInitTime);

                if (0 != m_MounthPayInfo[i].ProductData.Value.LimitCount)
                {
                    // With a limit set, reaching it, e.g. LimitCount 1 once BuyCnt becomes 1,
                    // requests the list again behind the waiting window instead of refreshing the
                    // cell.
                    if (0 >= (m_MounthPayInfo[i].ProductData.Value.LimitCount - m_MounthPayInfo[i].BuyCnt))
                    {
                        // 하루 혹은 한달단위 구매가능 수량 다 차면 리플래쉬 패킷 요청
                        Global.WindowMgr.WaitingWindow.Play(true, true);
                        Global.NetworkMgr.ReqCashItemList(2, 4);
                        return;
                    }

                    m_MounthPayInfo[i].UpdateCellInfo();
                    return;
                }
                else
                {
                    m_MounthPayInfo[i].UpdateCellInfo();
                    return;
                }
            }
        }
    }
}
