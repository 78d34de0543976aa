/*
 * Handles cash-shop and store-payment answers: shop item and event lists, currency purchases, and
 * the store payment steps of payload, purchase and cancel. It also handles the payment log,
 * withdrawals and coupons. Every handler calls NetUnLock for ENET_LOCK.CASH, reads the header, and
 * on a negative Rtn returns true before reading any records. Purchase handlers read item, point
 * and booty records in that order into arrays that stay null when their count is 0. They pass
 * these to ItemMgr.Net_GetBoxItem and report the outcome to CashShopMgr.CompleteBuy.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using NetWork;
using NetWork.Tcp;

public class CRecvParser_Cash
{
	[Conditional("UNITY_EDITOR")]
	private void DisplayPacket(string MethodName, string Value)
	{	
	}

    /// <summary>
    /// Errors here and in the next two handlers go to a popup notice keyed by the raw Rtn. The
    /// payment handlers from AnsPaymentPayload on use a message box keyed by Math.Abs(Rtn), e.g.
    /// -12 looks up error text 12.
    /// </summary>
    public bool AnsCashItemList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CASHITEMLIST AnsCashItemList = pr.Read<PacketDef.ANS_CASHITEMLIST>();
        Global.WindowMgr.WaitingWindow.Stop(0.0f);

        if (AnsCashItemList.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(AnsCashItemList.Header.Rtn));
            return true;
        }

        // Stays null when CashItemNum is 0 and is then passed to CashShopMgr as null, together
        // with the requested Category.
        PacketDataDef.CASHSHOPITEM[] CashItem = null; ;

        if (AnsCashItemList.CashItemNum > 0)
        {
            CashItem = new PacketDataDef.CASHSHOPITEM[AnsCashItemList.CashItemNum];

            for (int i = 0; i < AnsCashItemList.CashItemNum; i++)
            {
                CashItem[i] = pr.Read<PacketDataDef.CASHSHOPITEM>();
            }
        }

        Global.CashShopMgr.AnsCashItemList(AnsCashItemList.Category, CashItem);
        return true;
    }

    public bool AnsCashItemEventList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CASHITEMEVENTLIST AnsCashItemEventList = pr.Read<PacketDef.ANS_CASHITEMEVENTLIST>();
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        
        if (AnsCashItemEventList.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(AnsCashItemEventList.Header.Rtn));
            return true;
        }

        // As with the item list, the array is null for an empty event list; it is handed whole to
        // SetCashItemEventInfo.
        PacketDataDef.CASHSHOPITEMEVENT[] CashItemEvent = null; ;

        if (AnsCashItemEventList.CashItemEventNum > 0)
        {
            CashItemEvent = new PacketDataDef.CASHSHOPITEMEVENT[AnsCashItemEventList.CashItemEventNum];

            for (int i = 0; i < AnsCashItemEventList.CashItemEventNum; i++)
            {
                CashItemEvent[i] = pr.Read<PacketDataDef.CASHSHOPITEMEVENT>();
            }
        }

        Global.CashShopMgr.SetCashItemEventInfo(CashItemEvent);        
        return true;
    }

    /// <summary>
    /// A failure calls CompleteBuy(false, 0). Success calls CompleteBuy(true, InitTime) only after
    /// the rewards are handed to ItemMgr.
    /// </summary>
    public bool AnsBuyCashItem(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_BUYCASHITEM AnsBuyCashItem = pr.Read<PacketDef.ANS_BUYCASHITEM>();

        if (AnsBuyCashItem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(AnsBuyCashItem.Header.Rtn));
            Global.CashShopMgr.CompleteBuy(false, 0);
            return true;
        }

        // Each list is read only after the previous one is complete, matching the packet layout of
        // items, then points, then booty.
        PacketDataDef.ITEM_INFO[] ItemInfoList = null;
        PacketDataDef.POINT_INFO[] PointInfoList = null;
        PacketDataDef.BOOTY_INFO[] BootyInfoList = null;

        if (AnsBuyCashItem.ItemNum > 0)
        {
            ItemInfoList = new PacketDataDef.ITEM_INFO[AnsBuyCashItem.ItemNum];

            for (int i = 0; i < AnsBuyCashItem.ItemNum; i++)
            {
                ItemInfoList[i] = pr.Read<PacketDataDef.ITEM_INFO>();
            }
        }

        if (AnsBuyCashItem.PointNum > 0)
        {
            PointInfoList = new PacketDataDef.POINT_INFO[AnsBuyCashItem.PointNum];

            for (int i = 0; i < AnsBuyCashItem.PointNum; i++)
            {
                PointInfoList[i] = pr.Read<PacketDataDef.POINT_INFO>();
            }
        }

        if (AnsBuyCashItem.BootyNum > 0)
        {
            BootyInfoList = new PacketDataDef.BOOTY_INFO[AnsBuyCashItem.BootyNum];

            for (int i = 0; i < AnsBuyCashItem.BootyNum; i++)
            {
                BootyInfoList[i] = pr.Read<PacketDataDef.BOOTY_INFO>();
            }
        }

        Global.ItemMgr.Net_GetBoxItem(ItemInfoList, PointInfoList, BootyInfoList);

        Global.CashShopMgr.CompleteBuy(true, AnsBuyCashItem.InitTime);        

        return true;
    }

    /// <summary>
    /// On success, hands ProductId and szPayload to IAPManager and leaves the waiting window
    /// running. Only the error path stops the window and calls ReSetSku.
    /// </summary>
    public bool AnsPaymentPayload(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_PAYMENTPAYLOAD AnsPaymentPayload = pr.Read<PacketDef.ANS_PAYMENTPAYLOAD>();

        if (AnsPaymentPayload.Header.Rtn < 0)
        {
            Global.WindowMgr.WaitingWindow.Stop();
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs(AnsPaymentPayload.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
            Global.IAPManager.ReSetSku();
            return true;
        }

        Global.IAPManager.AnsPaymentPayload(AnsPaymentPayload.ProductId, AnsPaymentPayload.szPayload);

        return true;
    }

    /// <summary>
    /// Handles the store purchase answer. It clears the pending SKU and routes failures; on success
    /// it applies the granted rewards, logs the purchase and turns on m_bShowMaileage.
    /// </summary>
    public bool AnsPaymentPurchaseProduct(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_PAYMENTPURCHASEPRODUCT AnsPaymentPurchaseProduct = pr.Read<PacketDef.ANS_PAYMENTPURCHASEPRODUCT>();

        // ReSetSku runs before the result check, so it happens on success and failure alike.
        Global.IAPManager.ReSetSku();
        if (AnsPaymentPurchaseProduct.Header.Rtn < 0)
        {
            EERROR_CODE eErrorCode = (EERROR_CODE)AnsPaymentPurchaseProduct.Header.Rtn;

            // Three IAP codes are passed to IAPManager.AnsPaymentPurchaseProduct instead of
            // showing a message box. Every failure then calls CompleteBuy(false, 0).
            switch (eErrorCode)
            {
                case EERROR_CODE.IAP_PAYLOAD_VERIFY_FAIL:
                case EERROR_CODE.IAP_INVALID_RECEIPT_DATA:
                case EERROR_CODE.IAP_ALREADY_INSPECTION_SUCCESS:
                    Global.IAPManager.AnsPaymentPurchaseProduct(eErrorCode);
                    break;
               default:
                    Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs(AnsPaymentPurchaseProduct.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
                    break;
            }
            Global.CashShopMgr.CompleteBuy(false, 0);
            return true;
        }
        // IAPManager is told of success before the reward records are read and applied.
        Global.IAPManager.AnsPaymentPurchaseProduct(EERROR_CODE.SUCCESS_NOERROR);


        PacketDataDef.ITEM_INFO[] ItemInfoList = null;
        PacketDataDef.POINT_INFO[] PointInfoList = null;
        PacketDataDef.BOOTY_INFO[] BootyInfoList = null;

        if (AnsPaymentPurchaseProduct.ItemNum > 0)
        {
            ItemInfoList = new PacketDataDef.ITEM_INFO[AnsPaymentPurchaseProduct.ItemNum];

            for (int i = 0; i < AnsPaymentPurchaseProduct.ItemNum; i++)
            {
                ItemInfoList[i] = pr.Read<PacketDataDef.ITEM_INFO>();
            }
        }

        if (AnsPaymentPurchaseProduct.PointNum > 0)
        {
            PointInfoList = new PacketDataDef.POINT_INFO[AnsPaymentPurchaseProduct.PointNum];

            for (int i = 0; i < AnsPaymentPurchaseProduct.PointNum; i++)
            {
                PointInfoList[i] = pr.Read<PacketDataDef.POINT_INFO>();
            }
        }

        if (AnsPaymentPurchaseProduct.BootyNum > 0)
        {
            BootyInfoList = new PacketDataDef.BOOTY_INFO[AnsPaymentPurchaseProduct.BootyNum];

            for (int i = 0; i < AnsPaymentPurchaseProduct.BootyNum; i++)
            {
                BootyInfoList[i] = pr.Read<PacketDataDef.BOOTY_INFO>();
            }
        }

        Global.ItemMgr.Net_GetBoxItem(ItemInfoList, PointInfoList, BootyInfoList);

        Global.CashShopMgr.CompleteBuy(true, AnsPaymentPurchaseProduct.InitTime);

        

        // IgawMgr.Buy logs the purchase only when the cash product and its log name both exist and
        // the store type is GOOGLE_IAB_V3 or ONESTORE. Other store types log nothing.
        if (IGlobal.DataMgr.GetCashProduct(AnsPaymentPurchaseProduct.ProductId) != null)
        {
            SCashPurchaseLogName? sCashPurchaseLogName = IGlobal.DataMgr.GetCashPurchaslogName(AnsPaymentPurchaseProduct.ProductId);
            if (sCashPurchaseLogName != null)
            {
                switch (Global.GameMgr.m_StoreType)
                {
                    case EPAYMENT_STORE.GOOGLE_IAB_V3:
                    case EPAYMENT_STORE.ONESTORE:
                        Global.IgawMgr.Buy(sCashPurchaseLogName);
                        break;
                }
            }
        }
        
        // The option is set and saved only once; later purchases find it already true and skip the
        // save.
        if (!Global.GameMgr.m_GameConfig.m_CharacterOption.m_bShowMaileage)
        {
            Global.GameMgr.m_GameConfig.m_CharacterOption.m_bShowMaileage = true;
            Global.GameMgr.m_GameConfig.m_CharacterOption.Save();
        }
        
        return true;
    }

    /// <summary>
    /// ReSetSku runs regardless of the result. Success needs no further action, and failure shows a
    /// message box.
    /// </summary>
    public bool AnsCancelPaymentPurchase(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_CANCELPAYMENTPURCHASE AnsCancelPaymentPurchase = pr.Read<PacketDef.ANS_CANCELPAYMENTPURCHASE>();

        Global.IAPManager.ReSetSku();
        if (AnsCancelPaymentPurchase.Header.Rtn < 0)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs(AnsCancelPaymentPurchase.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
            return true;
        }
        
        return true;
    }

    public bool AnsPaymentLogList(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_PAYMENTLOGLIST AnsPaymentLogList = pr.Read<PacketDef.ANS_PAYMENTLOGLIST>();

        if (AnsPaymentLogList.Header.Rtn < 0)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs(AnsPaymentLogList.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
            return true;
        }
        else
        {
            PacketDataDef.PAYMENTLOG[] PaymentLogList = null;

            // A page with no entries passes null to AddPaymentLog. The log is delivered only when
            // the options window is open and active; otherwise the records that were read are
            // dropped.
            if (0 < AnsPaymentLogList.PaymentLogNum)
            {
                PaymentLogList = new PacketDataDef.PAYMENTLOG[AnsPaymentLogList.PaymentLogNum];

                for (int i = 0; i < AnsPaymentLogList.PaymentLogNum; ++i)
                {
                    PaymentLogList[i] = pr.Read<PacketDataDef.PAYMENTLOG>();
                }
            }
            CGameOptionWindow Window = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
            if (null != Window && Window.IsActive())
            {
                Window.AddPaymentLog(PaymentLogList, AnsPaymentLogList.PageSize);
            }
        }
        return true;            
    }

    /// <summary>
    /// The options window is looked up once and used on both paths. It resets its withdraw index to
    /// 0 on failure and refreshes its withdraw state on success.
    /// </summary>
    public bool AnsWithdrawPayment(CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_WITHDRAWPAYMENT AnsWithdrawPayment = pr.Read<PacketDef.ANS_WITHDRAWPAYMENT>();
        
        CGameOptionWindow Window = Global.WindowMgr.GetActiveWindow<CGameOptionWindow>(EWINDOW_ID.GameOptionWindow);
        
        if (AnsWithdrawPayment.Header.Rtn < 0)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs(AnsWithdrawPayment.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
            if (null != Window && Window.IsActive())
            {
                Window.SetWithdrawIdx(0);
            }
                
            return true;
        }

        for (int i = 0; i < AnsWithdrawPayment.ItemNum; ++i)
        {
            PacketDataDef.ITEM_INFO ItemInfo = pr.Read<PacketDataDef.ITEM_INFO>();
            // Records address slots by Pos. A found item is unlocked, gets SetCoolTime, and is
            // passed to the SlotMgr cooldown calls by def id and group. Its count is updated, or
            // the item deleted when Amount is 0, only if the slot still holds the same ItemId.
            CItem item = Global.ItemMgr.FindItem(ItemInfo.Pos);
            if (item != null)
            {
                item.SetLock(false);
                item.SetCoolTime();
                Global.SlotMgr.SetQuitSlotPostionCoolTime(item.m_ItemDefID);
                Global.SlotMgr.SetQuitSlotPostionCoolTimeGroup(item.ItemDef.Value.GroupId);

                if(item.m_ItemDefID  == ItemInfo.ItemId)
                {
                    if (ItemInfo.Amount != 0)
                    {
                        item.SetItemCount((uint)ItemInfo.Amount);
                    }
                    else
                    {
                        Global.ItemMgr.DeletItem(ItemInfo.Idx, ItemInfo.Pos);
                    }
                }
            }
            // UIReset runs once per item record, inside the loop.
            Global.ItemMgr.UIReset();
        }

        for (int i = 0; i < AnsWithdrawPayment.PointNum; ++i)
        {
            PacketDataDef.POINT_INFO PointInfo = pr.Read<PacketDataDef.POINT_INFO>();
            // Balances are absolute and set directly, with no delta or notice, unlike
            // AnsRewardAchieve.
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)PointInfo.Type, PointInfo.Balance);
        }

        for (int i = 0; i < AnsWithdrawPayment.BootyNum; ++i)
        {
            PacketDataDef.BOOTY_INFO BootyInfo = pr.Read<PacketDataDef.BOOTY_INFO>();
            // Amount 0 removes the booty, an unknown id is added, and an existing one is updated
            // in place.
            if (BootyInfo.Amount == 0)
            {
                Global.BootyMgr.DeleteBooty(BootyInfo.BootyId);
            }
            else if (Global.BootyMgr.GetBooty(BootyInfo.BootyId) == null)
            {
                Global.BootyMgr.AddBooty(BootyInfo);
            }
            else
            {
                Global.BootyMgr.UpdateBooty(BootyInfo);
            }
        }
        
        if (null != Window && Window.IsActive())
        {
            Window.UpdateWithdrawState();
        }

        return true;
    }

    /// <summary>
    /// The coupon sub-window is notified before the result check, so it hears of both outcomes.
    /// Failure shows the error text, and success shows interface text 3950 in a message box.
    /// </summary>
    public bool AnsRecvCoupon(CBuffer PacketBuff)
    {
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        Global.NetworkMgr.NetUnLock(ENET_LOCK.CASH);
        CPacketReader pr = new CPacketReader(PacketBuff.Buff, PacketBuff.BuffSize);
        PacketDef.ANS_RECVCOUPON AnsRecvCoupon = pr.Read<PacketDef.ANS_RECVCOUPON>();

        CEventWindow Window = Global.WindowMgr.GetActiveWindow<CEventWindow>(EWINDOW_ID.EventWindow);

        if (null != Window && Window.IsActive() && Window.m_CouponWin.IsActive())
        {
            Window.m_CouponWin.AnsRecvCoupon();
        }
        
        if (AnsRecvCoupon.Header.Rtn < 0)
        {
            Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetErrorText(Math.Abs(AnsRecvCoupon.Header.Rtn)), EMSG_BOX_STYLE.OK, null, null);
            return true;
        }
        
        Global.WindowMgr.CreateMsgBox(IGlobal.DataMgr.GetInterFaceText(3950), EMSG_BOX_STYLE.OK, null, null);
        return true;        
    }
    
}
