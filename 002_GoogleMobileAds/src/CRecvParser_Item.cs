/*
 * Decodes server answers (Ans) and pushes (Syn) about items, wings, booty, territories, inventory
 * size and gifts, and applies them to the global managers (ItemMgr, BootyMgr, TerritoryMgr,
 * HERO.Money) and to whichever windows are open. Each handler wraps the received buffer in a
 * CPacketReader and reads one fixed header struct. It then reads, in the order the code lists
 * them, as many trailing ITEM_INFO, POINT_INFO, BOOTY_INFO or ushort records as the header's
 * counts give. Most answer handlers first release the network lock taken for the request. On a
 * negative Rtn they show that code's error text and stop; otherwise they update slots, currency
 * and booty, then refresh the inventory UI. Every handler returns true, including on errors and
 * when the target object or data is missing.
 */
using NetWork.Tcp;
using System;
using UnityEngine;
using PacketDataDef;
using PacketDef;

public class CRecvParser_Item
{
    /// <summary>
    /// Release argument for ItemMgr.SetLockItem(…, false). Each handler here that calls SetLockItem
    /// passes this same value, in its error path or, for box and gacha answers, on every answer.
    /// </summary>
    private const int USE_ITEM_SLOT_INDEX = 246;

    public CRecvParser_Item()
    {
    }

    /// <summary>
    /// Calls are kept only in builds that define UNITY_EDITOR. The body is empty, so even there a
    /// call has no effect.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void DisplayPacket(string MethodName, string Value)
    {
    }

    /// <summary>
    /// Handles the hero's equip or unequip answer. Both slots named in the packet are unlocked
    /// first. On success their contents are swapped in ItemMgr and the hero's visible equipment is
    /// updated: Rtn 0 takes off the item from InvenItemId, and any positive Rtn puts on the item
    /// from EquipItemId at EquipItemEnhanced. UIReset(true) refreshes the inventory at the end, but
    /// only on the success paths.
    /// </summary>
    public bool AnsEquipItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_EQUIPITEM ansEquipitem = Packet.Read<PacketDef.ANS_EQUIPITEM>();
        // The lock is released before the Rtn check, so a rejected request still lets the player
        // send the next item request.
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        ushort equipPos = ansEquipitem.EquipPos;
        ushort invenPos = ansEquipitem.InvenPos;
        CItem cItem = Global.ItemMgr.FindItem(equipPos);
        CItem item = Global.ItemMgr.FindItem(invenPos);
        // Unlocking both slots comes before the error branch, so items that were locked while
        // waiting become usable again even when the server refuses.
        if (cItem != null)
            cItem.SetLock(false, true);
        if (item != null)
            item.SetLock(false, true);
        if ((int)ansEquipitem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansEquipitem.Header.Rtn));
            return true;
        }
        // Rtn 0 swaps the slots and then unequips using the definition of the item that went back
        // to the inventory. The model changes only if GetItemDef finds that id.
        if ((int)ansEquipitem.Header.Rtn == 0)
        {
            Global.ItemMgr.SwapItem(equipPos, invenPos);
            SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef((ushort)ansEquipitem.InvenItemId);
            if (itemDef.HasValue)
                Global.ItemMgr.UnEquipItem(Global.HERO, itemDef, true, true);

        }
        else if ((int)ansEquipitem.Header.Rtn > 1)
        {
            // This branch (Rtn above 1) and the final else (Rtn exactly 1) run the same steps:
            // swap, look up EquipItemId, and equip it on the hero with its enhance level cast to a
            // byte.
            Global.ItemMgr.SwapItem(equipPos, invenPos);
            SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef((ushort)ansEquipitem.EquipItemId);
            if (itemDef.HasValue)
                Global.ItemMgr.EquipItem(Global.HERO, (byte)ansEquipitem.EquipItemEnhanced, itemDef, true, true, true, false);
        }
        else
        {
            Global.ItemMgr.SwapItem(equipPos, invenPos);
            SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef((ushort)ansEquipitem.EquipItemId);
            if (itemDef.HasValue)
                Global.ItemMgr.EquipItem(Global.HERO, (byte)ansEquipitem.EquipItemEnhanced, itemDef, true, true, true, false);
        }
        Global.ItemMgr.UIReset(true);
        return true;
    }

    /// <summary>
    /// Applies another character's equipment change to its model. Packets whose Id equals the
    /// hero's own id are ignored. A character that ObjectMgr cannot find, or that has no Unit yet,
    /// is skipped without error.
    /// </summary>
    public bool SynEquipItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.SYN_EQUIPITEM synEquipitem = Packet.Read<PacketDef.SYN_EQUIPITEM>();
        if (Global.HERO.GetId() == (int)synEquipitem.Id)
            return true;
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, (uint)synEquipitem.Id);
        if (@object == null || @object.Unit == null)
            return true;
        // A positive EquipItemId equips that definition with its enhance level. Zero or below
        // removes whatever the character wears at EquipPos, cast directly to EITEM_EQUIP.
        if ((int)synEquipitem.EquipItemId > 0)
        {
            SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef((ushort)synEquipitem.EquipItemId);
            if (itemDef.HasValue)
                Global.ItemMgr.EquipItem(@object, (byte)synEquipitem.EquipItemEnhanced, itemDef, true, true, true, true);
        }
        else
            @object.ItemRemoveEquip((EITEM_EQUIP)synEquipitem.EquipPos, true, true);
        return true;
    }

    /// <summary>
    /// Moves an item between inventory and warehouse. bDeposit of 1 or more means Item is read as
    /// an inventory position: that item is removed and the trailing records become warehouse
    /// entries. Otherwise Item is a warehouse key (cast to long): that warehouse entry is removed
    /// and the trailing records are merged into the inventory.
    /// </summary>
    public bool AnsMoveItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_MOVEITEM ansMoveitem = Packet.Read<PacketDef.ANS_MOVEITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)ansMoveitem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansMoveitem.Header.Rtn));
            return true;
        }
        // The cast of Item differs by branch (ushort position vs long warehouse key), so the same
        // header field is interpreted two ways.
        if (ansMoveitem.bDeposit >= (byte)1)
        {
            CItem cItem = Global.ItemMgr.FindItem((ushort)ansMoveitem.Item);
            if (cItem != null)
            {
                cItem.SetLock(false, true);
                Global.ItemMgr.DeletItem(cItem.m_IDX, cItem.m_SlotPos);
            }
            // In the deposit case each record describes a warehouse entry. Records with Amount 0
            // are skipped instead of being created.
            for (int valueA = 0; valueA < (int)ansMoveitem.ItemNum; ++valueA)
            {
                PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
                if ((int)itemInfo.Amount != 0)
                    Global.ItemMgr.CreatWarehouseItem(itemInfo);
            }
        }
        else
        {
            CItem warehouseItem = Global.ItemMgr.GetWarehouseItem((long)ansMoveitem.Item);
            if (warehouseItem != null)
            {
                warehouseItem.SetLock(false, true);
                Global.ItemMgr.DeleteWarehouseItem(warehouseItem.m_IDX);
            }
            // Inventory merge rule that recurs throughout this class. If the slot at Pos holds an
            // item, a non-zero Amount overwrites its count and zero deletes it; if the slot is
            // empty, a new item is created from the record. Example: slot 12 holding 5 with Amount
            // 3 becomes 3.
            for (int valueA = 0; valueA < (int)ansMoveitem.ItemNum; ++valueA)
            {
                PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
                CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
                if (cItem != null)
                {
                    if ((int)itemInfo.Amount != 0)
                        cItem.SetItemCount((uint)itemInfo.Amount);
                    else
                        Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
                }
                else
                    Global.ItemMgr.CreatItem(itemInfo);
            }
        }
        // UIReset is called with (false, true) here, a different argument pair from the equip
        // answer.
        Global.ItemMgr.UIReset(false, true);
        return true;
    }

    /// <summary>
    /// Result of using a consumable. The error path releases the use-slot lock, restarts the
    /// tooltip timer of an open item-info window, and reports failure to the point event. Success
    /// shows a use notice, starts cooldowns when the count changed, and then writes the new count
    /// or deletes the emptied item.
    /// </summary>
    public bool AnsUseItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_USEITEM ansUseitem = Packet.Read<PacketDef.ANS_USEITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)ansUseitem.Header.Rtn < 0)
        {
            // Failure cleanup must undo everything set up for the request: the slot lock, the
            // tooltip timer and the pending point event (UpatePoint(false)).
            Global.ItemMgr.SetLockItem(USE_ITEM_SLOT_INDEX, false);
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansUseitem.Header.Rtn));
            CItemInfoWindow wnd = Global.WindowMgr.GetActiveWindow<CItemInfoWindow>(EWINDOW_ID.ItemInfoWindow);
            if (wnd != null)
                wnd.CToolTip.ResetTimer(true);
            if (CMsgBoxPoint.m_PointEvent != null)
                CMsgBoxPoint.m_PointEvent.UpatePoint(false);
            return true;
        }
        CItem cItem = Global.ItemMgr.FindItem((ushort)ansUseitem.ItemInfo.Pos);
        if (cItem != null)
        {
            // The "used item" pop-up (text 427 with the item name) is skipped when the item's
            // definition id is the one assigned to LOWER_SLOT1 or LOWER_SLOT2 of the quick slots.
            if ((int)cItem.m_ItemDefID != (int)Global.SlotMgr.GetQuitSlotItemID(EQUICK_SLOT.LOWER_SLOT1) && (int)cItem.m_ItemDefID != (int)Global.SlotMgr.GetQuitSlotItemID(EQUICK_SLOT.LOWER_SLOT2))
                Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(427U), IGlobal.DataMgr.GetNameText(cItem.ItemDef.Value.NameId)));
            cItem.SetLock(false, true);
            // A count change is treated as a real use. For example, local count 5 and packet
            // Amount 4 start the item's own cooldown plus the quick-slot cooldowns for its
            // definition id and its group id; equal counts start nothing. This comparison must
            // happen before SetItemCount below overwrites the local count.
            if ((int)cItem.GetItemCount() != (int)ansUseitem.ItemInfo.Amount)
            {
                cItem.SetCoolTime();
                Global.SlotMgr.SetQuitSlotPostionCoolTime(cItem.m_ItemDefID);
                Global.SlotMgr.SetQuitSlotPostionCoolTimeGroup(cItem.ItemDef.Value.GroupId);
            }
            // Count is written only when the slot's definition id matches ItemInfo.ItemId. Amount
            // 0 deletes the item by Idx and Pos.
            if ((int)cItem.m_ItemDefID == (int)ansUseitem.ItemInfo.ItemId)
            {
                if ((int)ansUseitem.ItemInfo.Amount != 0)
                    cItem.SetItemCount((uint)ansUseitem.ItemInfo.Amount);
                else
                    Global.ItemMgr.DeletItem(ansUseitem.ItemInfo.Idx, ansUseitem.ItemInfo.Pos);
            }
        }
        Global.ItemMgr.UIReset(false, true);
        // The point event is told true only on this success path; the error path above passes
        // false.
        if (CMsgBoxPoint.m_PointEvent != null)
            CMsgBoxPoint.m_PointEvent.UpatePoint(true);
        return true;
    }

    /// <summary>
    /// Result of opening a box item. The use-slot lock is released on every answer. On success the
    /// granted items, points and booty are collected into arrays and handed together to
    /// Net_GetBoxItem with all three flags true.
    /// </summary>
    public bool AnsUseBoxItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_USEBOXITEM ansUseboxitem = Packet.Read<PacketDef.ANS_USEBOXITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        Global.ItemMgr.SetLockItem(USE_ITEM_SLOT_INDEX, false);
        if ((int)ansUseboxitem.Header.Rtn < 0)
        {
            Global.ItemMgr.SetLockItem(USE_ITEM_SLOT_INDEX, false);
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansUseboxitem.Header.Rtn));
            return true;
        }
        // An array stays null when its count is zero, so Net_GetBoxItem receives null rather than
        // an empty array for a missing category.
        PacketDataDef.ITEM_INFO[] itemInfoArray1 = null;
        PacketDataDef.POINT_INFO[] pointInfoArray = null;
        PacketDataDef.BOOTY_INFO[] bootyInfoArray = null;
        // Records must be read in this order (items, then points, then booty) because each Read<T>
        // continues after the previous record in the buffer.
        if ((int)ansUseboxitem.ItemNum > 0)
        {
            itemInfoArray1 = new PacketDataDef.ITEM_INFO[(int)ansUseboxitem.ItemNum];
            for (int index = 0; index < (int)ansUseboxitem.ItemNum; ++index)
                itemInfoArray1[index] = Packet.Read<PacketDataDef.ITEM_INFO>();
        }
        if ((int)ansUseboxitem.PointNum > 0)
        {
            pointInfoArray = new PacketDataDef.POINT_INFO[(int)ansUseboxitem.PointNum];
            for (int index = 0; index < (int)ansUseboxitem.PointNum; ++index)
                pointInfoArray[index] = Packet.Read<PacketDataDef.POINT_INFO>();
        }
        if ((int)ansUseboxitem.BootyNum > 0)
        {
            bootyInfoArray = new PacketDataDef.BOOTY_INFO[(int)ansUseboxitem.BootyNum];
            for (int index = 0; index < (int)ansUseboxitem.BootyNum; ++index)
                bootyInfoArray[index] = Packet.Read<PacketDataDef.BOOTY_INFO>();
        }
        Global.ItemMgr.Net_GetBoxItem(itemInfoArray1, (PacketDataDef.POINT_INFO[])pointInfoArray, bootyInfoArray, true, true, true);
        return true;
    }

    /// <summary>
    /// Gacha result, parsed like a box answer. The difference is the bIsCostumeGacha check: when
    /// GachaId is non-zero and the gacha table entry has GroupId 1, rewards are applied with all
    /// Net_GetBoxItem flags false and the open pet window receives the raw item records through
    /// SummonResult. Otherwise the box path with flags true is used.
    /// </summary>
    public bool AnsGachaItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_GACHAITEM ansGachaitem = Packet.Read<PacketDef.ANS_GACHAITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        Global.ItemMgr.SetLockItem(USE_ITEM_SLOT_INDEX, false);
        if ((int)ansGachaitem.Header.Rtn < 0)
        {
            Global.ItemMgr.SetLockItem(USE_ITEM_SLOT_INDEX, false);
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansGachaitem.Header.Rtn));
            return true;
        }
        PacketDataDef.ITEM_INFO[] itemInfoArray = null;
        PacketDataDef.POINT_INFO[] pointInfoArray = null;
        PacketDataDef.BOOTY_INFO[] bootyInfoArray = null;
        if ((int)ansGachaitem.ItemNum > 0)
        {
            itemInfoArray = new PacketDataDef.ITEM_INFO[(int)ansGachaitem.ItemNum];
            for (int index = 0; index < (int)ansGachaitem.ItemNum; ++index)
                itemInfoArray[index] = Packet.Read<PacketDataDef.ITEM_INFO>();
        }
        if ((int)ansGachaitem.PointNum > 0)
        {
            pointInfoArray = new PacketDataDef.POINT_INFO[(int)ansGachaitem.PointNum];
            for (int index = 0; index < (int)ansGachaitem.PointNum; ++index)
                pointInfoArray[index] = Packet.Read<PacketDataDef.POINT_INFO>();
        }
        if ((int)ansGachaitem.BootyNum > 0)
        {
            bootyInfoArray = new PacketDataDef.BOOTY_INFO[(int)ansGachaitem.BootyNum];
            for (int index = 0; index < (int)ansGachaitem.BootyNum; ++index)
                bootyInfoArray[index] = Packet.Read<PacketDataDef.BOOTY_INFO>();
        }
        bool bIsCostumeGacha = false;
        // GachaId 0 skips the table lookup entirely and always takes the default box path.
        if (ansGachaitem.GachaId != 0)
        {
            SItemGacha? itemGacha = IGlobal.DataMgr.GetItemGacha((ushort)ansGachaitem.GachaId);
            if (itemGacha.HasValue && (int)itemGacha.Value.GroupId == 1)
                bIsCostumeGacha = true;
        }

        if (bIsCostumeGacha)
        {
            Global.ItemMgr.Net_GetBoxItem(itemInfoArray, (PacketDataDef.POINT_INFO[])pointInfoArray, bootyInfoArray, false, false, false);
            CPetWindow wnd = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PetWindow);
            // SummonResult may receive a null array when ItemNum was 0.
            if (wnd != null && wnd.IsActive())
                wnd.SummonResult(itemInfoArray);
        }
        else
            Global.ItemMgr.Net_GetBoxItem(itemInfoArray, (PacketDataDef.POINT_INFO[])pointInfoArray, bootyInfoArray, true, true, true);
        return true;
    }

    /// <summary>
    /// Deletes the inventory positions listed after the header. Each found item gets a pop-up with
    /// its name (text 532 when its definition Type is 40, text 531 otherwise), is unlocked and
    /// removed. Positions below 32 also strip the matching equip slot from the hero's model. A
    /// position with no item is skipped, but it has still been read so later positions stay
    /// aligned.
    /// </summary>
    public bool AnsRemoveItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_REMOVEITEM ansRemoveitem = Packet.Read<PacketDef.ANS_REMOVEITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)ansRemoveitem.Header.Rtn < 0)
        {
            Global.ItemMgr.SetLockItem(USE_ITEM_SLOT_INDEX, false);
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansRemoveitem.Header.Rtn));
            return true;
        }
        for (int index = 0; index < (int)ansRemoveitem.InvenPosNum; ++index)
        {
            // Each record is a bare ushort inventory position, read one after another.
            ushort valueA = Packet.Read<ushort>();
            CItem cItem = Global.ItemMgr.FindItem((ushort)valueA);
            if (cItem != null)
            {
                SItemDEF? itemDef = cItem.ItemDef;
                if (itemDef.HasValue)
                {
                    if ((int)itemDef.Value.Type == 40)
                        Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(532U), (object)IGlobal.DataMgr.GetNameText(itemDef.Value.NameId)));
                    else
                        Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(531U), (object)IGlobal.DataMgr.GetNameText(itemDef.Value.NameId)));
                }
                cItem.SetLock(false, true);
                Global.ItemMgr.DeletItem(cItem.m_IDX, (ushort)valueA);
                // A position from 0 to 31 is cast straight to EITEM_EQUIP. For example, position 5
                // also removes equip slot 5 from the hero, while position 40 only deletes the
                // item.
                if ((int)valueA >= 0 && (int)valueA < 32)
                    Global.HERO.ItemRemoveEquip((EITEM_EQUIP)valueA, true, true);
            }
        }
        Global.ItemMgr.UIReset(true);
        return true;
    }

    /// <summary>
    /// Removes equipment from another character's model. The position must fall in 0 to 31, the
    /// same range AnsRemoveItem treats as equip slots. Missing characters or other positions are
    /// ignored.
    /// </summary>
    public bool SynRemoveItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.SYN_REMOVEITEM synRemoveitem = Packet.Read<PacketDef.SYN_REMOVEITEM>();
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, (uint)synRemoveitem.Id);
        if (@object == null || (int)synRemoveitem.InvenPos < 0 || (int)synRemoveitem.InvenPos >= 32)
            return true;
        @object.ItemRemoveEquip((EITEM_EQUIP)synRemoveitem.InvenPos, true, true);
        return true;
    }

    /// <summary>
    /// Result of enhancing an item. The enhance sub-window is fetched before the Rtn check so both
    /// outcomes can report to it. On success, material records are merged (existing slots only),
    /// point balances and booty are set, and then the target item's level is compared with
    /// ItemInfo.Enhanced to report success or failure and to refresh worn-item effects.
    /// </summary>
    public bool AnsEnhanceItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_ENHANCEITEM ansEnhanceitem = Packet.Read<PacketDef.ANS_ENHANCEITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        CItemWorkshopWindow wnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        CEnhancedWindow cEnhancedWindow = null;
        if (wnd != null)
            cEnhancedWindow = wnd.Enhanced;
        if ((int)ansEnhanceitem.Header.Rtn < 0)
        {
            Global.ItemMgr.SetLockItem(USE_ITEM_SLOT_INDEX, false);
            if (cEnhancedWindow != null && cEnhancedWindow.IsActive())
                cEnhancedWindow.UpdateResult(false);
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansEnhanceitem.Header.Rtn));
            return true;
        }
        // Material records update or delete existing slots only; a record whose Pos holds nothing
        // is ignored rather than created.
        for (int index = 0; index < (int)ansEnhanceitem.ItemNum; ++index)
        {
            PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
            CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
            if (cItem != null)
            {
                if ((int)itemInfo.Amount != 0)
                    cItem.SetItemCount((uint)itemInfo.Amount);
                else
                    Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
            }
        }
        for (int index = 0; index < (int)ansEnhanceitem.PointNum; ++index)
        {
            PacketDataDef.POINT_INFO pointInfo = Packet.Read<PacketDataDef.POINT_INFO>();
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance, 0.0f);
        }
        for (int index = 0; index < (int)ansEnhanceitem.BootyNum; ++index)
        {
            PacketDataDef.BOOTY_INFO bootyInfo = Packet.Read<PacketDataDef.BOOTY_INFO>();
            // The held amount is read before AddBooty, so the notice shows the gain. Holding 3
            // with packet Amount 8 notifies 5; a difference of 0 or less shows nothing.
            short num = 0;
            CBooty booty = Global.BootyMgr.GetBooty(bootyInfo.BootyId);
            if (booty != null)
                num = booty.GetAmount();
            short amount = (short)((int)bootyInfo.Amount - (int)num);
            Global.BootyMgr.AddBooty(bootyInfo);
            if (0 < (int)amount)
                Global.NoticeMgr.AddMsgNotice_BootyCollect(bootyInfo.BootyId, (ushort)amount, true);
        }
        CItem citem = Global.ItemMgr.FindItem(ansEnhanceitem.ItemInfo.Pos);
        if (citem != null)
        {
            // When the level changed, the window is told true if the new level is higher. For
            // example, stored 4 and packet 5 report success, while packet 3 reports false. An
            // unchanged level also reports false, in the else branch at the end.
            if ((int)citem.GetEnhanced() != (int)ansEnhanceitem.ItemInfo.Enhanced)
            {
                if (cEnhancedWindow != null && cEnhancedWindow.IsActive())
                    cEnhancedWindow.UpdateResult(citem.GetEnhanced() < (byte)ansEnhanceitem.ItemInfo.Enhanced);
                citem.SetEnhanced(ansEnhanceitem.ItemInfo.Enhanced);
                // Effects are refreshed only when the item's inventory position equals the equip
                // slot in its ItemLimit, that is, when it is being worn. Otherwise only the item
                // data changes.
                if ((int)ansEnhanceitem.ItemInfo.Pos == (int)citem.ItemLimit.Value.Equip)
                {
                    switch ((EITEM_EQUIP)citem.ItemLimit.Value.Equip)
                    {
                        // For costumes nothing happens unless the hero has a costume equipped. The
                        // enhance effect id for the new level is compared with the one for the
                        // currently stored level under the item's subtype. A different id
                        // reapplies the effect and calls CheckItemNormal; the same id just stores
                        // the new Enhance value without touching visuals.
                        case EITEM_EQUIP.EQUIP_COSTUME:
                            if (Global.HERO.EquipItemInfo.IsEquipment(EITEM_EQUIP.EQUIP_COSTUME))
                            {
                                EITEM_SUBTYPE subType = (EITEM_SUBTYPE)citem.ItemDef.Value.SubType;
                                uint key = Global.ViewCharacter.GetEnhanceEffectID(ansEnhanceitem.ItemInfo.Enhanced, subType);
                                if ((int)key != (int)Global.ViewCharacter.GetEnhanceEffectID(Global.HERO.EquipItemInfo[EITEM_EQUIP.EQUIP_COSTUME].Enhance, subType))
                                {
                                    Global.ItemMgr.SetEnhanceItemEffect(Global.HERO, EITEM_EQUIP.EQUIP_COSTUME, ansEnhanceitem.ItemInfo.Enhanced, citem.ItemDef);
                                    Global.HERO.CheckItemNormal(EITEM_EQUIP.EQUIP_COSTUME);
                                }
                                else
                                    Global.HERO.EquipItemInfo[EITEM_EQUIP.EQUIP_COSTUME].Enhance = ansEnhanceitem.ItemInfo.Enhanced;
                            }
                            break;
                        default:
                            // Non-costume slots always reapply the enhance effect at the new
                            // level.
                            Global.ItemMgr.SetEnhanceItemEffect(Global.HERO, (EITEM_EQUIP)citem.ItemLimit.Value.Equip, ansEnhanceitem.ItemInfo.Enhanced, citem.ItemDef);
                            break;
                    }
                }
            }
            else if (cEnhancedWindow != null && cEnhancedWindow.IsActive())
                cEnhancedWindow.UpdateResult(false);
        }
        Global.ItemMgr.UIReset(true);
        return true;
    }

    /// <summary>
    /// Applies another character's enhance change. Because no CItem exists for others, the
    /// definition and ItemLimit are looked up from the table using ItemInfo.ItemId, and the handler
    /// stops silently if either is missing. The costume and non-costume effect rules match those in
    /// AnsEnhanceItem.
    /// </summary>
    public bool SynEnhanceItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.SYN_ENHANCEITEM synEnhanceitem = Packet.Read<PacketDef.SYN_ENHANCEITEM>();
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, (uint)synEnhanceitem.Id);
        if (@object == null)
            return true;
        SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef((ushort)synEnhanceitem.ItemInfo.ItemId);
        if (!itemDef.HasValue)
            return true;
        SItemLimit? itemLimit = IGlobal.DataMgr.GetItemLimit((ushort)itemDef.Value.LimitId);
        if (!itemLimit.HasValue)
            return true;
        // Only an item whose Pos is its own equip slot, i.e. worn, changes the model.
        if ((int)synEnhanceitem.ItemInfo.Pos == (int)itemLimit.Value.Equip)
        {
            EITEM_EQUIP equipPos = (EITEM_EQUIP)itemLimit.Value.Equip;
            if (equipPos == EITEM_EQUIP.EQUIP_COSTUME)
            {
                if (@object.EquipItemInfo.IsEquipment(equipPos))
                {
                    EITEM_SUBTYPE subType = (EITEM_SUBTYPE)itemDef.Value.SubType;
                    if ((int)Global.ViewCharacter.GetEnhanceEffectID(synEnhanceitem.ItemInfo.Enhanced, subType) != (int)Global.ViewCharacter.GetEnhanceEffectID(@object.EquipItemInfo[equipPos].Enhance, subType))
                    {
                        Global.ItemMgr.SetEnhanceItemEffect(@object, equipPos, synEnhanceitem.ItemInfo.Enhanced, itemDef);
                        @object.CheckItemNormal(equipPos);
                    }
                    else
                        @object.EquipItemInfo[equipPos].Enhance = synEnhanceitem.ItemInfo.Enhanced;
                }
            }
            else
                Global.ItemMgr.SetEnhanceItemEffect(@object, equipPos, synEnhanceitem.ItemInfo.Enhanced, itemDef);
        }
        return true;
    }

    /// <summary>
    /// Result of reforging. The waiting window is stopped and the reforge buttons are reset before
    /// the Rtn check, so the UI is released on both outcomes. On success the currency is set,
    /// material records are merged, the target's level and exp are set, and both the workshop and
    /// the pet window's reforge panel show the result.
    /// </summary>
    public bool AnsReforgeItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_REFORGEITEM ansReforgeitem = Packet.Read<PacketDef.ANS_REFORGEITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        CItemWorkshopWindow wnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (wnd != null && wnd.IsActive())
            wnd.Reforge.ResetBtn();
        if ((int)ansReforgeitem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansReforgeitem.Header.Rtn));
            return true;
        }
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)ansReforgeitem.PointType, ansReforgeitem.Point, 0.0f);
        // Standard merge: an existing slot has its count overwritten or is deleted on zero, and an
        // empty slot gets the record created.
        for (int index = 0; index < (int)ansReforgeitem.ItemNum; ++index)
        {
            PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
            CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
            if (cItem != null)
            {
                if ((int)itemInfo.Amount != 0)
                    cItem.SetItemCount((uint)itemInfo.Amount);
                else
                    Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
            }
            else
                Global.ItemMgr.CreatItem(itemInfo);
        }
        CItem citem = Global.ItemMgr.FindItem((ushort)ansReforgeitem.ItemInfo.Pos);
        if (citem != null)
            citem.SetReforge(ansReforgeitem.ItemInfo.Lev, ansReforgeitem.ItemInfo.Exp);
        Global.ItemMgr.UIReset();
        // UpdateResult receives ItemExpRate from the header. It runs after UIReset, so the window
        // reads refreshed inventory data.
        if (wnd != null && wnd.IsActive())
            wnd.Reforge.UpdateResult(ansReforgeitem.ItemExpRate);
        CPetWindow wnd1 = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PetWindow);
        if (wnd1 != null && wnd1.IsActive() && wnd1.m_Reforge != null)
            wnd1.m_Reforge.UpdateResult();
        return true;
    }

    /// <summary>
    /// Result of crafting. On error, the active craft panel (Craft checked before CraftCos) has its
    /// attached materials cleared. On success the currency is set, the crafted item at ItemInfo.Pos
    /// receives the option data, materials are merged, and the same active panel shows its result.
    /// </summary>
    public bool AnsCraftItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_CRAFTITEM ansCraftitem = Packet.Read<PacketDef.ANS_CRAFTITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        CItemWorkshopWindow wnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if ((int)ansCraftitem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansCraftitem.Header.Rtn));

            if (wnd != null)
            {
                if (wnd.Craft.IsActive())
                    wnd.Craft.ResetDetachAll();
                else if (wnd.CraftCos.IsActive())
                    wnd.CraftCos.ResetDetachAll();
            }
            return true;
        }
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)ansCraftitem.PointType, ansCraftitem.Point, 0.0f);
        CItem citem = Global.ItemMgr.FindItem((ushort)ansCraftitem.ItemInfo.Pos);
        // The target item must be looked up and given its options before the material loop, which
        // may delete or create other slots.
        citem.SetOptionItem(ansCraftitem.ItemInfo);
        for (int index = 0; index < (int)ansCraftitem.MatItemNum; ++index)
        {
            PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
            CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
            if (cItem != null)
            {
                if ((int)itemInfo.Amount != 0)
                    cItem.SetItemCount((uint)itemInfo.Amount);
                else
                    Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
            }
            else
                Global.ItemMgr.CreatItem(itemInfo);
        }
        Global.ItemMgr.UIReset();
        if (wnd != null)
        {
            if (wnd.Craft.IsActive())
                wnd.Craft.UpdateResult();
            else if (wnd.CraftCos.IsActive())
                wnd.CraftCos.UpdateResult();
        }
        return true;
    }

    /// <summary>
    /// Result of polishing. PriceType decides the format of the PriceNum price records: POINT sets
    /// currency balances, ITEM updates or deletes matching inventory slots. Any other type reads no
    /// price records. Then the target item receives the polishing data and the workshop polishing
    /// panel is refreshed.
    /// </summary>
    public bool AnsPolishingItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_POLISHINGITEM ansPolishingitem = Packet.Read<PacketDef.ANS_POLISHINGITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)ansPolishingitem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansPolishingitem.Header.Rtn));

            return true;
        }
        switch ((EPROPERTY_TYPE)ansPolishingitem.PriceType)
        {
            case EPROPERTY_TYPE.POINT:
                for (ushort index = 0; (int)index < (int)ansPolishingitem.PriceNum; ++index)
                {
                    PacketDataDef.POINT_INFO pointInfo = Packet.Read<PacketDataDef.POINT_INFO>();
                    Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance, 0.0f);
                }
                break;
            case EPROPERTY_TYPE.ITEM:
                for (ushort index = 0; (int)index < (int)ansPolishingitem.PriceNum; ++index)
                {
                    PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
                    CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
                    // Price items are changed only when the slot still holds the same definition
                    // id; missing slots are never created here.
                    if (cItem != null && (int)cItem.m_ItemDefID == (int)itemInfo.ItemId)
                    {
                        if ((int)itemInfo.Amount != 0)
                            cItem.SetItemCount((uint)itemInfo.Amount);
                        else
                            Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
                    }
                }
                break;
        }
        CItem citem = Global.ItemMgr.FindItem((ushort)ansPolishingitem.ItemInfo.Pos);
        if (citem != null)
            citem.SetPolishing(ansPolishingitem.ItemInfo);
        Global.ItemMgr.UIReset();
        CItemWorkshopWindow wnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (wnd != null)
            wnd.Polishing.UpdateResult();
        return true;
    }

    /// <summary>
    /// Result of extracting. The source item at InvenPos is unlocked and deleted. Each resulting
    /// material record is merged and its gain collected into a message box listing item, gained
    /// count and reforge level, and the box (text 468) opens whenever MatItemNum is non-zero.
    /// </summary>
    public bool AnsExtractingItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_EXTRACTINGITEM ansExtractingitem = Packet.Read<PacketDef.ANS_EXTRACTINGITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)ansExtractingitem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansExtractingitem.Header.Rtn));
            return true;
        }
        CItem cItem1 = Global.ItemMgr.FindItem((ushort)ansExtractingitem.InvenPos);
        if (cItem1 != null)
        {
            cItem1.SetLock(false, true);
            Global.ItemMgr.DeletItem(cItem1.m_IDX, (ushort)ansExtractingitem.InvenPos);
        }
        if ((int)ansExtractingitem.MatItemNum != 0)
        {
            CMsgItemBoxDataMake msgItemBoxDataMake = new CMsgItemBoxDataMake();
            for (int index = 0; index < (int)ansExtractingitem.MatItemNum; ++index)
            {
                PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
                short num = 0;
                byte reforgeLev = 0;
                CItem cItem2 = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
                if (cItem2 != null)
                {
                    // The reforge level comes from the existing slot before any update, or from
                    // the newly created item. It stays 0 when creation returns null.
                    reforgeLev = cItem2.GetReforgeLev();
                    cItem2.SetLock(false, true);
                    if ((int)cItem2.m_ItemDefID == (int)itemInfo.ItemId)
                    {
                        if ((int)itemInfo.Amount != 0)
                        {
                            int amount = (int)itemInfo.Amount;
                            // Gain is the new total minus the old count. For example, holding 2
                            // with packet Amount 7 gives 5. A slot holding a different definition
                            // keeps num at 0 and is left out of the box.
                            num = (short)(amount - (int)cItem2.GetItemCount());
                            cItem2.SetItemCount((uint)itemInfo.Amount);
                        }
                        else
                            Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
                    }
                }
                else
                {
                    num = (short)itemInfo.Amount;
                    cItem2 = Global.ItemMgr.CreatItem(itemInfo);
                    if (cItem2 != null)
                        reforgeLev = cItem2.GetReforgeLev();
                }
                // Only positive gains with a known definition are listed. A deleted stack (Amount
                // 0) therefore never appears.
                if (IGlobal.DataMgr.GetItemDef((ushort)itemInfo.ItemId).HasValue && (int)num > 0)
                    msgItemBoxDataMake.Insert(EMSGITEMBOX_TYPE.ITEM, itemInfo.ItemId, num, reforgeLev);
            }
            Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(468U), (CWindow)null, msgItemBoxDataMake.Get());
        }
        Global.ItemMgr.UIReset();
        CItemWorkshopWindow wnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (wnd != null)
        {
            CExtractWindow extract = wnd.Extract;
            if (null != extract && extract.IsActive())
                extract.UpdateResult();
        }
        return true;
    }

    /// <summary>
    /// Result of making an item. The single PointInfo balance is set first. Item and booty records
    /// are then read into arrays (null when the count is zero) and granted through Net_GetBoxItem
    /// with no point array and flags true, true, false, after which an open making window
    /// refreshes.
    /// </summary>
    public bool AnsMakingItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_MAKINGITEM ansMakingitem = Packet.Read<PacketDef.ANS_MAKINGITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)ansMakingitem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansMakingitem.Header.Rtn));
            return true;
        }
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)ansMakingitem.PointInfo.Type, ansMakingitem.PointInfo.Balance, 0.0f);

        PacketDataDef.ITEM_INFO[] packetInfo1 = null;
        PacketDataDef.BOOTY_INFO[] packetInfo2 = null;
        if ((int)ansMakingitem.ItemNum > 0)
        {
            packetInfo1 = new PacketDataDef.ITEM_INFO[(int)ansMakingitem.ItemNum];
            for (int index = 0; index < (int)ansMakingitem.ItemNum; ++index)
                packetInfo1[index] = Packet.Read<PacketDataDef.ITEM_INFO>();
        }
        if ((int)ansMakingitem.BootyNum > 0)
        {
            packetInfo2 = new PacketDataDef.BOOTY_INFO[(int)ansMakingitem.BootyNum];
            for (int index = 0; index < (int)ansMakingitem.BootyNum; ++index)
                packetInfo2[index] = Packet.Read<PacketDataDef.BOOTY_INFO>();
        }
        Global.ItemMgr.Net_GetBoxItem(packetInfo1, (PacketDataDef.POINT_INFO[])null, packetInfo2, true, true, false);
        CMakingWindow wnd = Global.WindowMgr.GetActiveWindow<CMakingWindow>(EWINDOW_ID.MakingWindow);
        if (null != wnd && wnd.IsActive())
            wnd.UpdateResult();
        return true;
    }

    /// <summary>
    /// Result of decomposing. First InvenPosNum bare ushort positions are read and those items
    /// unlocked and deleted. Then ItemNum result records follow: an existing slot is unlocked and
    /// gets the new count only when the definition matches and Amount is non-zero, and an empty
    /// slot gets a new item.
    /// </summary>
    public bool AnsDecomposeItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_DECOMPOSEITEM ansDecomposeitem = Packet.Read<PacketDef.ANS_DECOMPOSEITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)ansDecomposeitem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansDecomposeitem.Header.Rtn));
            return true;
        }
        if ((int)ansDecomposeitem.InvenPosNum > 0)
        {
            for (int index = 0; index < (int)ansDecomposeitem.InvenPosNum; ++index)
            {
                ushort valueA = Packet.Read<ushort>();
                CItem cItem = Global.ItemMgr.FindItem((ushort)valueA);
                if (cItem != null)
                {
                    cItem.SetLock(false, true);
                    Global.ItemMgr.DeletItem(cItem.m_IDX, (ushort)valueA);
                }
            }
        }
        if ((int)ansDecomposeitem.ItemNum > 0)
        {
            for (int index = 0; index < (int)ansDecomposeitem.ItemNum; ++index)
            {
                PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
                CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
                if (cItem != null)
                {
                    cItem.SetLock(false, true);
                    // Unlike the usual merge, an Amount of 0 here neither deletes nor changes the
                    // slot; it is only unlocked.
                    if ((int)cItem.m_ItemDefID == (int)itemInfo.ItemId && (int)itemInfo.Amount != 0)
                        cItem.SetItemCount((uint)itemInfo.Amount);
                }
                else
                    Global.ItemMgr.CreatItem(itemInfo);
            }
        }
        Global.ItemMgr.UIReset();
        CItemWorkshopWindow wnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        if (wnd != null && wnd.IsActive())
            wnd.Decompose.UpdateResult();
        // The pet window's decompose panel is refreshed independently of the workshop panel;
        // either, both or neither may be open.
        CPetWindow wnd1 = Global.WindowMgr.GetActiveWindow<CPetWindow>(EWINDOW_ID.PetWindow);
        if (wnd1 != null && wnd1.IsActive() && wnd1.m_Decompose != null)
            wnd1.m_Decompose.UpdateResult();
        return true;
    }

    /// <summary>
    /// Result of alchemy. After setting the single PointInfo balance, records are merged with each
    /// existing slot unlocked first. The count is overwritten or the item deleted only when the
    /// definition still matches, and empty slots get new items. An open alchemy window then shows
    /// the result.
    /// </summary>
    public bool AnsAlchemyItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_ALCHEMYITEM ansAlchemyitem = Packet.Read<PacketDef.ANS_ALCHEMYITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)ansAlchemyitem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansAlchemyitem.Header.Rtn));
            return true;
        }
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)ansAlchemyitem.PointInfo.Type, ansAlchemyitem.PointInfo.Balance, 0.0f);
        for (int index = 0; index < (int)ansAlchemyitem.ItemNum; ++index)
        {
            PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
            CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
            if (cItem != null)
            {
                cItem.SetLock(false, true);
                if ((int)cItem.m_ItemDefID == (int)itemInfo.ItemId)
                {
                    if ((int)itemInfo.Amount != 0)
                        cItem.SetItemCount((uint)itemInfo.Amount);
                    else
                        Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
                }
            }
            else
                Global.ItemMgr.CreatItem(itemInfo);
        }
        CAlchemyWindow wnd = Global.WindowMgr.GetActiveWindow<CAlchemyWindow>(EWINDOW_ID.AlchemyWindow);
        if (null != wnd && wnd.IsActive())
            wnd.UpdateResult();
        return true;
    }

    /// <summary>
    /// Result of lowering an item's enhance level. It mirrors AnsEnhanceItem, with two differences.
    /// The descent window is told true whenever the level changed, regardless of direction. UIReset
    /// runs after the material merge but before the target item's level and effects are updated.
    /// </summary>
    public bool AnsDescentItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_DESCENTITEM ansDescentitem = Packet.Read<PacketDef.ANS_DESCENTITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        CItemWorkshopWindow wnd = Global.WindowMgr.GetActiveWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
        CDescentWindow cDescentWindow = null;
        if (wnd != null)
            cDescentWindow = wnd.Descent;
        if ((int)ansDescentitem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansDescentitem.Header.Rtn));
            return true;
        }
        for (int index = 0; index < (int)ansDescentitem.ItemNum; ++index)
        {
            PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
            CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
            if (cItem != null)
            {
                if ((int)itemInfo.Amount != 0)
                    cItem.SetItemCount((uint)itemInfo.Amount);
                else
                    Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
            }
        }
        Global.ItemMgr.UIReset();
        CItem citem = Global.ItemMgr.FindItem((ushort)ansDescentitem.ItemInfo.Pos);
        if (citem != null)
        {
            if ((int)citem.GetEnhanced() != (int)ansDescentitem.ItemInfo.Enhanced)
            {
                if (cDescentWindow != null && cDescentWindow.IsActive())
                    cDescentWindow.UpdateResult(true);
                citem.SetEnhanced(ansDescentitem.ItemInfo.Enhanced);
                // Worn-item effect refresh follows the same costume and non-costume rules as
                // AnsEnhanceItem.
                if ((int)ansDescentitem.ItemInfo.Pos == (int)citem.ItemLimit.Value.Equip)
                {
                    switch ((EITEM_EQUIP)citem.ItemLimit.Value.Equip)
                    {
                        case EITEM_EQUIP.EQUIP_COSTUME:
                            if (Global.HERO.EquipItemInfo.IsEquipment(EITEM_EQUIP.EQUIP_COSTUME))
                            {
                                EITEM_SUBTYPE subType = (EITEM_SUBTYPE)citem.ItemDef.Value.SubType;
                                uint key = Global.ViewCharacter.GetEnhanceEffectID(ansDescentitem.ItemInfo.Enhanced, subType);
                                if ((int)key != (int)Global.ViewCharacter.GetEnhanceEffectID(Global.HERO.EquipItemInfo[EITEM_EQUIP.EQUIP_COSTUME].Enhance, subType))
                                {
                                    Global.ItemMgr.SetEnhanceItemEffect(Global.HERO, EITEM_EQUIP.EQUIP_COSTUME, ansDescentitem.ItemInfo.Enhanced, citem.ItemDef);
                                    Global.HERO.CheckItemNormal(EITEM_EQUIP.EQUIP_COSTUME);
                                }
                                else
                                    Global.HERO.EquipItemInfo[EITEM_EQUIP.EQUIP_COSTUME].Enhance = ansDescentitem.ItemInfo.Enhanced;
                            }
                            break;
                        default:
                            Global.ItemMgr.SetEnhanceItemEffect(Global.HERO, (EITEM_EQUIP)citem.ItemLimit.Value.Equip, ansDescentitem.ItemInfo.Enhanced, citem.ItemDef);
                            break;
                    }
                }
            }
            else if (cDescentWindow != null && cDescentWindow.IsActive())
                cDescentWindow.UpdateResult(false);
        }
        return true;
    }

    /// <summary>
    /// Result of extending an item's life time. The item at ItemInfo.Pos receives the new LifeTime,
    /// the UI is refreshed, and the paid currency balance is set last.
    /// </summary>
    public bool AnsUpdateItemLifeTime(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_UPDATEITEMLIFETIME updateitemlifetime = Packet.Read<PacketDef.ANS_UPDATEITEMLIFETIME>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)updateitemlifetime.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(updateitemlifetime.Header.Rtn));
            return true;
        }
        CItem cItem = Global.ItemMgr.FindItem((ushort)updateitemlifetime.ItemInfo.Pos);
        if (cItem != null)
            cItem.SetLifeTime(updateitemlifetime.ItemInfo.LifeTime);
        Global.ItemMgr.UIReset();
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)updateitemlifetime.PointInfo.Type, updateitemlifetime.PointInfo.Balance, 0.0f);
        return true;
    }

    /// <summary>
    /// Pushed life-time update for an inventory slot. It also releases the item lock, and unknown
    /// positions only trigger a UI refresh.
    /// </summary>
    public bool SynUpdateItemLifeTime(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.SYN_UPDATEITEMLIFETIME synUpdateitemlifetime = Packet.Read<PacketDef.SYN_UPDATEITEMLIFETIME>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        CItem cItem = Global.ItemMgr.FindItem((ushort)synUpdateitemlifetime.Pos);
        if (cItem != null)
            cItem.SetLifeTime(synUpdateitemlifetime.LifeTime);
        Global.ItemMgr.UIReset();
        return true;
    }

    /// <summary>
    /// Pushed durability value for an inventory slot. No lock is released here, and unknown
    /// positions only refresh the UI.
    /// </summary>
    public bool SynUpdateItemDurability(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.SYN_UPDATEITEMDURABILITY syndurability = Packet.Read<PacketDef.SYN_UPDATEITEMDURABILITY>();
        CItem cItem = Global.ItemMgr.FindItem((ushort)syndurability.Pos);
        if (cItem != null)
            cItem.SetDurability(syndurability.Durability);
        Global.ItemMgr.UIReset();
        return true;
    }

    /// <summary>
    /// Result of a shop purchase. Records are merged while summing each positive gain; the name id
    /// kept is that of the last record that gained something. For example, records gaining 3 and
    /// then 2 of two items pop up text 20000 with the second item's name and a total of 5. Point
    /// balances are set afterwards.
    /// </summary>
    public bool AnsBuyItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_BUYITEM ansBuyitem = Packet.Read<PacketDef.ANS_BUYITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)ansBuyitem.Header.Rtn < 0)
        {
            Global.ItemMgr.SetLockItem(USE_ITEM_SLOT_INDEX, false);
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansBuyitem.Header.Rtn));
            return true;
        }
        uint valueB1 = 0;
        uint valueB2 = 0;
        for (int index = 0; index < (int)ansBuyitem.ItemNum; ++index)
        {
            PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
            CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
            int valueA = 0;
            if (cItem != null)
            {
                // A slot holding a different definition id gives no gain and is left unchanged.
                if ((int)cItem.m_ItemDefID == (int)itemInfo.ItemId)
                {
                    int amount = (int)itemInfo.Amount;
                    valueA = amount - (int)cItem.GetItemCount();
                    if ((int)itemInfo.Amount != 0)
                        cItem.SetItemCount((uint)itemInfo.Amount);
                    else
                        Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
                }
            }
            else
            {
                Global.ItemMgr.CreatItem(itemInfo);
                valueA = itemInfo.Amount;
            }
            if (valueA > 0)
            {
                SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef((ushort)itemInfo.ItemId);
                if (itemDef.HasValue)
                {
                    valueB1 = itemDef.Value.NameId;
                    valueB2 += (uint)valueA;
                }
            }
        }
        for (int index = 0; index < (int)ansBuyitem.PointNum; ++index)
        {
            PacketDataDef.POINT_INFO pointInfo = Packet.Read<PacketDataDef.POINT_INFO>();
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance, 0.0f);
        }
        // A name id of 0 means no record produced a positive gain with a known definition, so no
        // purchase pop-up appears.
        if (valueB1 > 0U)
            Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(20000U), IGlobal.DataMgr.GetNameText(valueB1), valueB2));
        Global.ItemMgr.UIReset();
        return true;
    }

    /// <summary>
    /// Result of a guild shop purchase, processed like AnsBuyItem. Rtn -1403 is handled specially:
    /// if the hero menu is open on its Guild tab and the NPC store window exists, the store grid is
    /// cleared, the waiting window is played and the guild shop list is requested again, without
    /// any pop-up. Other errors show their text.
    /// </summary>
    public bool AnsBuyGuildShopItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_BUYGUILDSHOPITEM ansBuyguildshopitem = Packet.Read<PacketDef.ANS_BUYGUILDSHOPITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)ansBuyguildshopitem.Header.Rtn < 0)
        {
            Global.ItemMgr.SetLockItem(USE_ITEM_SLOT_INDEX, false);
            // When -1403 arrives but the guild menu or store window is not open, nothing is shown
            // at all.
            if (ansBuyguildshopitem.Header.Rtn == -1403)
            {
                CHeroMenuWindow wnd = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
                if (wnd != null && wnd.IsActive() && wnd.WinType == EHEROMENUWIN_TYPE.Guild)
                {
                    CNpcStoreWindow wnd2 = Global.WindowMgr.GetActiveWindow<CNpcStoreWindow>(EWINDOW_ID.NpcStoreWindow);
                    if (wnd2 != null)
                    {
                        wnd2.GridClear();
                        Global.WindowMgr.WaitingWindow.Play(true, true, false, null);
                        Global.NetworkMgr.ReqGuildShopItemList();
                    }
                }
            }
            else
            {
                Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansBuyguildshopitem.Header.Rtn));
            }
            return true;
        }
        uint valueB1 = 0;
        uint valueB2 = 0;
        // The gain summation and pop-up are identical to AnsBuyItem: the name comes from the last
        // gaining record, and the count is the sum of all positive gains.
        for (int index = 0; index < (int)ansBuyguildshopitem.ItemNum; ++index)
        {
            PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
            CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
            int valueA = 0;
            if (cItem != null)
            {
                if ((int)cItem.m_ItemDefID == (int)itemInfo.ItemId)
                {
                    int amount = (int)itemInfo.Amount;
                    valueA = amount - (int)cItem.GetItemCount();
                    if ((int)itemInfo.Amount != 0)
                        cItem.SetItemCount((uint)itemInfo.Amount);
                    else
                        Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
                }
            }
            else
            {
                Global.ItemMgr.CreatItem(itemInfo);
                valueA = itemInfo.Amount;
            }
            if (valueA > 0)
            {
                SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef((ushort)itemInfo.ItemId);
                if (itemDef.HasValue)
                {
                    valueB1 = itemDef.Value.NameId;
                    valueB2 += (uint)valueA;
                }
            }
        }
        for (int index = 0; index < (int)ansBuyguildshopitem.PointNum; ++index)
        {
            PacketDataDef.POINT_INFO pointInfo = Packet.Read<PacketDataDef.POINT_INFO>();
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance, 0.0f);
        }
        if (valueB1 > 0U)
            Global.NoticeMgr.AddPopUpNotice(string.Format(IGlobal.DataMgr.GetInterFaceText(20000U), IGlobal.DataMgr.GetNameText(valueB1), valueB2));
        Global.ItemMgr.UIReset();
        return true;
    }

    /// <summary>
    /// Result of selling. The sale balance is set from PointType and PointBalance. Each record's
    /// slot is deleted if it currently holds an item, whatever the record's Amount.
    /// </summary>
    public bool AnsSellItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_SELLITEM ansSellitem = Packet.Read<PacketDef.ANS_SELLITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        if ((int)ansSellitem.Header.Rtn < 0)
        {
            Global.ItemMgr.SetLockItem(USE_ITEM_SLOT_INDEX, false);
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansSellitem.Header.Rtn));
            return true;
        }
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)ansSellitem.PointType, ansSellitem.PointBalance, 0.0f);
        for (int index = 0; index < (int)ansSellitem.ItemNum; ++index)
        {
            PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
            CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
            if (cItem != null)
                Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
        }
        Global.ItemMgr.UIReset();
        return true;
    }

    /// <summary>
    /// Spawns the dropped items from a monster. The monster lookup yields null when the object is
    /// missing or is not a CMonster, and that null is passed on to AddDropItem. Every record in the
    /// packet uses the same world position and life time from the header.
    /// </summary>
    public bool SynDropItemList(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.SYN_DROPITEMLIST syndropitemlist = Packet.Read<PacketDef.SYN_DROPITEMLIST>();
        CMonster monster = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_MONSTER, (uint)syndropitemlist.Id) as CMonster;
        for (int index = 0; index < (int)syndropitemlist.ItemNum; ++index)
        {
            PacketDataDef.DROPITEM_INFO dropitemInfo = Packet.Read<PacketDataDef.DROPITEM_INFO>();
            Vector3 Position;
            Position.x = syndropitemlist.PosX;
            Position.y = 0.0f;
            // The packet's 2D coordinates map onto the XZ ground plane: PosX goes to x, PosY goes
            // to z, and y is fixed at 0.
            Position.z = syndropitemlist.PosY;
            Global.ItemMgr.AddDropItem(monster, dropitemInfo.Id, dropitemInfo.Type, dropitemInfo.ItemId, dropitemInfo.Amount, Position, syndropitemlist.LifeTime);
        }
        return true;
    }

    /// <summary>
    /// Result of picking up drops, which releases the separate ITEM_PICK lock. Items, points and
    /// booty are each merged and announced with their gain. Item notices pass true only for the
    /// last record, which lets the notice manager tell which record is the final one.
    /// </summary>
    public bool AnsPickItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_PICKITEM ansPickitem = Packet.Read<PacketDef.ANS_PICKITEM>();
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM_PICK);
        if ((int)ansPickitem.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansPickitem.Header.Rtn));
            return true;
        }
        for (int index = 0; index < (int)ansPickitem.ItemNum; ++index)
        {
            PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
            short amount = 0;
            CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
            if (cItem != null)
            {
                if ((int)cItem.m_ItemDefID == (int)itemInfo.ItemId)
                {
                    int num = (int)itemInfo.Amount;
                    // Gain as a short: holding 4 with Amount 10 notifies 6. A slot holding another
                    // definition keeps the gain at 0 but still produces a notice.
                    amount = (short)(num - (int)cItem.GetItemCount());
                    cItem.SetItemCount((uint)itemInfo.Amount);
                }
            }
            else
            {
                amount = itemInfo.Amount;
                Global.ItemMgr.CreatItem(itemInfo);
            }
            SItemDEF? itemDef = IGlobal.DataMgr.GetItemDef((ushort)itemInfo.ItemId);
            if (itemDef.HasValue)
            {
                Global.NoticeMgr.AddMsgNotice_Item(itemDef, (ushort)amount, itemInfo.Pos, index == (int)ansPickitem.ItemNum - 1);
            }
        }
        for (int index = 0; index < (int)ansPickitem.PointNum; ++index)
        {
            PacketDataDef.POINT_INFO pointInfo = Packet.Read<PacketDataDef.POINT_INFO>();
            // The gain is computed as a long before SetCurrency overwrites the balance, and only a
            // positive gain is announced. Example: balance 100 and packet 150 gives 50.
            long currency = (long)pointInfo.Balance - (long)Global.HERO.Money.GetCurrency((EPOINT_TYPE)pointInfo.Type);
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance, 0.0f);
            if (0L < currency)
                Global.NoticeMgr.AddMsgNotice_Point((EPOINT_TYPE)pointInfo.Type, currency);
        }
        for (int index = 0; index < (int)ansPickitem.BootyNum; ++index)
        {
            PacketDataDef.BOOTY_INFO bootyInfo = Packet.Read<PacketDataDef.BOOTY_INFO>();
            // NoticBootyCount is called before AddBooty, so it compares against the booty held
            // before this record.
            Global.BootyMgr.NoticBootyCount(bootyInfo, true);
            Global.BootyMgr.AddBooty(bootyInfo);
        }
        Global.ItemMgr.UIReset();
        return true;
    }

    /// <summary>
    /// Items added by the server outside a request. No lock is released. Each record is merged
    /// (existing slots get the new count only when the definition matches) and announced. Records
    /// with a known definition are also collected for a message box whose title depends on Log: 16,
    /// 17 or 29 use text 468, 28 uses text 733, and any other value shows no box.
    /// </summary>
    public bool SynAddItem(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.SYN_ADDITEM synAdditem = Packet.Read<PacketDef.SYN_ADDITEM>();
        if (synAdditem.ItemNum != 0)
        {
            CMsgItemBoxDataMake instance = new CMsgItemBoxDataMake();
            for (int index = 0; index < synAdditem.ItemNum; ++index)
            {
                PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
                short amount = 0;
                byte reforgeLev = 0;
                
                CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
                if (cItem != null)
                {
                    reforgeLev = cItem.GetReforgeLev();
                    if ((int)cItem.m_ItemDefID == (int)itemInfo.ItemId)
                    {
                        // Gain is the new Amount minus the held count, computed in ulong and
                        // truncated to short. Holding 3 with Amount 10 gives 7.
                        amount = (short)((ulong)itemInfo.Amount - (ulong)cItem.GetItemCount());
                        cItem.SetItemCount((uint)itemInfo.Amount);
                    }
                }
                else
                {
                    amount = itemInfo.Amount;
                    cItem = Global.ItemMgr.CreatItem(itemInfo);
                    if (cItem != null)
                        reforgeLev = cItem.GetReforgeLev();
                }

                if (IGlobal.DataMgr.GetItemDef((ushort)itemInfo.ItemId).HasValue)
                {
                    Global.NoticeMgr.AddMsgNotice_Item(IGlobal.DataMgr.GetItemDef((ushort)itemInfo.ItemId), (ushort)amount, itemInfo.Pos, index == (int)synAdditem.ItemNum - 1);
                    instance.Insert(EMSGITEMBOX_TYPE.ITEM, itemInfo.ItemId, amount, reforgeLev);
                }
            }
            if (synAdditem.Log == (ushort)17 || synAdditem.Log == (ushort)16 || synAdditem.Log == (ushort)29)
            {
                CWindow activeWindow = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);
                // The box is attached to the hero menu window when it is active, and receives
                // whatever entries were inserted, possibly none.
                Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(468U), activeWindow, instance.Get());
            }
            else if (synAdditem.Log == (ushort)28)
            {
                CWindow activeWindow = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);
                Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(733U), activeWindow, instance.Get());
            }
            Global.ItemMgr.UIReset();
        }
        return true;
    }

    /// <summary>
    /// Result of acquiring a wing. No lock is released here. A wing object is created on the hero
    /// and initialised from the packet's grade, exp, state and costume id.
    /// </summary>
    public bool AnsAddWing(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_ADD_WING ansAddWing = Packet.Read<PacketDef.ANS_ADD_WING>();
        if ((int)ansAddWing.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansAddWing.Header.Rtn));
            return true;
        }
        Global.HERO.CreateWing();
        Global.HERO.Wing.Init(ansAddWing.WingGrade, ansAddWing.WingExp, (EWING_STATE)ansAddWing.State, ansAddWing.CostumeId, true, true);
        return true;
    }

    /// <summary>
    /// Result of growing the wing. The wing lock and the ESC lock are both released before parsing,
    /// so they clear even on error. The growth animation values are derived from the wing as it was
    /// before GrowingUp applies the packet. Materials are then merged (existing matching slots
    /// only), balances are set and the wing window is refreshed.
    /// </summary>
    public bool AnsGrowingUpWing(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.WING);
        Global.GameMgr.LockESC = false;
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_GROWINGUP_WING ansGrowingupWing = Packet.Read<PacketDef.ANS_GROWINGUP_WING>();
        if ((int)ansGrowingupWing.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansGrowingupWing.Header.Rtn));
            return true;
        }
        bool bLevelUp = false;
        CWingWindow wnd = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
        if (wnd != null)
        {
            float exp1 = 0.0F;
            float exp2 = 0.0F;
            float exp3 = Global.HERO.Wing.m_WingDef.Value.Exp;
            // Slider target for a grade-up versus the same grade. With def Exp 100 and CurExp 60:
            // a grade-up animates to 100 with 40 remaining; the same grade with WingExp 80
            // animates to 80 with a delta of 20. exp3 is the current grade's Exp in both cases.
            if (ansGrowingupWing.WingGrade > Global.HERO.Wing.m_WingDef.Value.Grade)
            {
                bLevelUp = true;
                exp1 = Global.HERO.Wing.m_WingDef.Value.Exp - Global.HERO.Wing.CurExp;
                exp2 = Global.HERO.Wing.m_WingDef.Value.Exp;
            }
            else
            {
                exp1 = ansGrowingupWing.WingExp - Global.HERO.Wing.CurExp;
                exp2 = ansGrowingupWing.WingExp;
            }
            wnd.SetSliderExp(bLevelUp, Global.HERO.Wing.CurExp, exp2, exp3, exp1);
        }
        // GrowingUp must follow the slider setup because the slider reads CurExp and m_WingDef
        // from the wing before the packet changes them.
        Global.HERO.Wing.GrowingUp(ansGrowingupWing.WingGrade, ansGrowingupWing.WingExp);
        ushort itemId = 0;
        for (int index = 0; index < (int)ansGrowingupWing.ItemNum; ++index)
        {
            PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
            // itemId ends as the last record's ItemId, or 0 when ItemNum is 0. That value is what
            // UpdateUIGrowingUp receives.
            itemId = itemInfo.ItemId;
            CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
            if (cItem != null && (int)cItem.m_ItemDefID == (int)itemInfo.ItemId)
            {
                if ((int)itemInfo.Amount != 0)
                    cItem.SetItemCount((uint)itemInfo.Amount);
                else
                    Global.ItemMgr.DeletItem(itemInfo.Idx, itemInfo.Pos);
            }
        }
        if (wnd != null)
            wnd.UpdateUIGrowingUp(itemId);
        if (bLevelUp && wnd != null)
            wnd.UpdateDataCell();
        for (int index = 0; index < (int)ansGrowingupWing.PointNum; ++index)
        {
            PacketDataDef.POINT_INFO pointInfo = Packet.Read<PacketDataDef.POINT_INFO>();
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance, 0.0f);
        }
        if (wnd != null)
        {
            wnd.UpdateWingInfo(false);
            wnd.UpdateEquipModel();
        }
        return true;
    }

    /// <summary>
    /// Result of equipping or unequipping the wing. The packet's state is applied to the hero's
    /// wing, then the hero menu's equipment view and an open wing window are refreshed.
    /// </summary>
    public bool AnsEquipWing(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.WING);
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_EQUIP_WING ansEquipWing = Packet.Read<PacketDef.ANS_EQUIP_WING>();
        if ((int)ansEquipWing.Header.Rtn < 0)
        {
            Global.NetworkMgr.NetUnLock(ENET_LOCK.WING);
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansEquipWing.Header.Rtn));
            return true;
        }
        Global.HERO.Wing.Equip((EWING_STATE)ansEquipWing.State, true, true);
        CHeroMenuWindow wnd = Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow);
        if (wnd.IsActive())
            wnd.UpdateEquipment(true);
        CWingWindow wingWindow = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
        if (wingWindow != null)
            wingWindow.UpdateUIEquip();
        return true;
    }

    /// <summary>
    /// Result of changing wing costume. The costume is applied only if the hero has a wing, and
    /// m_PreviewCostumeID is reset to 0 so no preview remains. An open wing window then refreshes
    /// its costume view.
    /// </summary>
    public bool AnsChangeWingCostume(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.WING);
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_CHANGE_WING_COSTUME wingCostume = Packet.Read<PacketDef.ANS_CHANGE_WING_COSTUME>();
        if ((int)wingCostume.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(wingCostume.Header.Rtn));
            return true;
        }
        if (Global.HERO.Wing != null)
        {
            Global.HERO.Wing.EquipCostume(wingCostume.CostumeId, true, true);
            Global.HERO.Wing.m_PreviewCostumeID = 0;
        }
        CWingWindow wnd = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
        if (wnd != null)
            wnd.UpdateCostume();
        return true;
    }

    /// <summary>
    /// Another character's wing state. An existing wing gets its grade and state, and its costume
    /// only when the id differs from its current one. A character without a wing gets one created
    /// and initialised with exp 0, since the packet carries no exp.
    /// </summary>
    public bool SynEquipWing(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.SYN_EQUIP_WING synEquipWing = Packet.Read<PacketDef.SYN_EQUIP_WING>();
        CBaseObject @object = Global.ObjectMgr.GetObject(EOBJECT_TYPE.OBJECT_CHARACTER, (uint)synEquipWing.Id);
        if (@object == null || @object.Unit == null)
        {
            Debug.LogWarning((object)"Search Not Found");
            return true;
        }
        if (@object.Wing != null)
        {
            @object.Wing.ChangeGrade(synEquipWing.WingGrade);
            @object.Wing.Equip((EWING_STATE)synEquipWing.State, true, true);
            if ((int)synEquipWing.WingCostumeId != @object.Wing.CostumeID)
                @object.Wing.EquipCostume(synEquipWing.WingCostumeId, true, true);
        }
        else
        {
            @object.CreateWing();
            @object.Wing.Init(synEquipWing.WingGrade, 0, (EWING_STATE)synEquipWing.State, synEquipWing.WingCostumeId, true, true);
        }
        return true;
    }

    /// <summary>
    /// Result of buying a wing costume. After the balance is set, each booty record is applied:
    /// Amount 0 deletes that booty; otherwise it is added when unknown or updated when held, and
    /// the wing window refreshes that costume entry.
    /// </summary>
    public bool AnsBuyWingCostume(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.WING);
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_BUY_WING_COSTUME wingCostume = Packet.Read<PacketDef.ANS_BUY_WING_COSTUME>();
        if ((int)wingCostume.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(wingCostume.Header.Rtn));
            return true;
        }
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)wingCostume.PointType, wingCostume.PointBalance, 0.0f);
        CWingWindow wnd = Global.WindowMgr.GetActiveWindow<CWingWindow>(EWINDOW_ID.WingWindow);
        for (int index = 0; index < (int)wingCostume.BootyNum; ++index)
        {
            PacketDataDef.BOOTY_INFO bootyInfo = Packet.Read<PacketDataDef.BOOTY_INFO>();
            if ((int)bootyInfo.Amount == 0)
            {
                Global.BootyMgr.DeleteBooty(bootyInfo.BootyId);
            }
            else
            {
                if (Global.BootyMgr.GetBooty(bootyInfo.BootyId) == null)
                    Global.BootyMgr.AddBooty(bootyInfo);
                else
                    Global.BootyMgr.UpdateBooty(bootyInfo);
                if (wnd != null)
                    wnd.UpdateCostumeUI(bootyInfo.BootyId);
            }
        }
        return true;
    }

    /// <summary>
    /// Pushed booty change. NoticBootyCount runs before AddBooty and its return value is taken as
    /// the gain. A positive gain with Log 13, 14 or 26 also opens a single-entry message box (text
    /// 468). An open territory window is always refreshed with the new amount.
    /// </summary>
    public bool SynUpdateBooty(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.SYN_UPDATEBOOTY synUpdatebooty = Packet.Read<PacketDef.SYN_UPDATEBOOTY>();
        int num = Global.BootyMgr.NoticBootyCount(synUpdatebooty.BootyInfo, true);
        Global.BootyMgr.AddBooty(synUpdatebooty.BootyInfo);
        if (0 < num)
        {
            bool flag = synUpdatebooty.Log == (ushort)14 || synUpdatebooty.Log == (ushort)13;
            if (flag || synUpdatebooty.Log == (ushort)26)
            {
                SMsgItemBoxData msgItemBoxData;
                msgItemBoxData.Type = EMSGITEMBOX_TYPE.BOOTY;
                msgItemBoxData.Id = synUpdatebooty.BootyInfo.BootyId;
                // The count shown is the gain from NoticBootyCount, not the new total; the reforge
                // level is always 0 for booty.
                msgItemBoxData.Count = (long)num;
                msgItemBoxData.RefogeLev = (byte)0;
                CWindow activeWindow = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);
                Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(468U), activeWindow, msgItemBoxData);
            }
        }
        CTerritoryWindow activeWindow1 = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (null != activeWindow1 && activeWindow1.IsActive())
        {
            activeWindow1.UpdateUIDirector();
            activeWindow1.UpdateUIInventory(synUpdatebooty.BootyInfo.BootyId, (ushort)synUpdatebooty.BootyInfo.Amount);
        }
        return true;
    }

    /// <summary>
    /// Full territory list. The upgrade alarms are deleted and rebuilt. For each record, the state
    /// TerritoryMgr already holds for that type is compared with the incoming one: a change from a
    /// State other than 2 to State 2 adds an alarm naming the collection. A single notice (id 43,
    /// text 292) follows when any such change occurred, then the window and upgrade markers
    /// refresh.
    /// </summary>
    public bool AnsTerritoryList(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_TERRITORYLIST ansTerritorylist = Packet.Read<PacketDef.ANS_TERRITORYLIST>();
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        if ((int)ansTerritorylist.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansTerritorylist.Header.Rtn));
            return true;
        }
        Global.TerritoryMgr.Init();
        Global.NoticeMgr.DeleteNoticeAlarm(ENoticeAlarmType.TERRITORY, ENoticeAlarmSubType.TERRITORY_UPGRADE, true);
        bool flag = false;
        for (int index = 0; index < (int)ansTerritorylist.TerritoryInfoNum; ++index)
        {
            PacketDataDef.CHARACTER_TERRITORY territory1 = Packet.Read<PacketDataDef.CHARACTER_TERRITORY>();
            // Get runs before Set, so the comparison uses what TerritoryMgr holds for this type
            // before the record is stored. A type with no stored entry never raises an alarm.
            PacketDataDef.CHARACTER_TERRITORY? territory2 = Global.TerritoryMgr.Get(territory1.Type);
            if (territory2.HasValue && territory2.Value.State != (byte)2 && (int)territory1.State == 2)
            {
                flag = true;
                uint collectionNameId = GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)(int)territory1.Type);
                Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.TERRITORY, ENoticeAlarmSubType.TERRITORY_UPGRADE, string.Format(IGlobal.DataMgr.GetInterFaceText(7119U), (object)IGlobal.DataMgr.GetInterFaceText(collectionNameId)), (object)territory1.Type, 0f, true, true);
            }
            Global.TerritoryMgr.Set(territory1);
        }
        if (flag)
            Global.NoticeMgr.AddNotic(43U, IGlobal.DataMgr.GetInterFaceText(292U));
        CTerritoryWindow wnd = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (wnd != null)
        {
            wnd.InitTerritoryLIst();
            wnd.SetTerritoryInitTime(ansTerritorylist.InitTime);
        }
        Global.TerritoryMgr.CheckUpgradeNew(false);
        return true;
    }

    /// <summary>
    /// Pushed territory reset. It shows pop-up text 4409, calls InitCount, and refreshes an open
    /// territory window together with its reset time.
    /// </summary>
    public bool SynInitTerritoryList(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.SYN_INITTERRITORYLIST synInitterritorylist = Packet.Read<PacketDef.SYN_INITTERRITORYLIST>();
        Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetInterFaceText(4409U));
        Global.TerritoryMgr.InitCount();
        CTerritoryWindow wnd = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (wnd != null && wnd.IsActive())
        {
            wnd.InitTerritoryLIst();
            wnd.SetTerritoryInitTime(synInitterritorylist.InitTime);
        }
        Global.TerritoryMgr.CheckUpgradeNew(false);
        return true;
    }

    /// <summary>
    /// Result of starting a territory collection. TerritoryCount is applied first. If the territory
    /// window is closed, the handler stops and neither Start nor the price record is applied. It
    /// also stops, with a log entry, when the territory, its grade definition or its reward list is
    /// missing. Otherwise PriceType selects whether one POINT_INFO or one BOOTY_INFO follows.
    /// </summary>
    public bool AnsTerritory(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_TERRITORY ansTerritory = Packet.Read<PacketDef.ANS_TERRITORY>();
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        if ((int)ansTerritory.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansTerritory.Header.Rtn));
            return true;
        }
        Global.TerritoryMgr.TerritoryCount(ansTerritory.Type);
        CTerritoryWindow territoryWindow = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (territoryWindow == null)
        {
            Debug.LogWarning((object)"Con == null");
            return true;
        }
        Global.TerritoryMgr.Start(ansTerritory.Type, ansTerritory.DurationTime);
        PacketDataDef.CHARACTER_TERRITORY? territory = Global.TerritoryMgr.Get(ansTerritory.Type);
        if (!territory.HasValue)
        {
            Debug.LogWarning((object)"Territory == null");
            return true;
        }
        STerritoryDef? nullable1 = IGlobal.DataMgr.GetTerritoryList(territory.Value.Type, territory.Value.Grade);
        if (!nullable1.HasValue)
        {
            Debug.LogWarning((object)"TerritoryData == null");
            return true;
        }
        STerritoryRewardList? nullable2 = IGlobal.DataMgr.GetTerritoryRewardList(nullable1.Value.RewardListId);
        if (!nullable2.HasValue)
        {
            Debug.LogWarning((object)"RewardData == null");
            return true;
        }
        // Only POINT and BOOTY prices carry a record; any other PriceType reads nothing.
        switch ((EPROPERTY_TYPE)ansTerritory.PriceType)
        {
            case EPROPERTY_TYPE.POINT:
                PacketDataDef.POINT_INFO pointInfo = Packet.Read<PacketDataDef.POINT_INFO>();
                Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance, 0.0f);
                break;
            case EPROPERTY_TYPE.BOOTY:
                PacketDataDef.BOOTY_INFO bootyInfo = Packet.Read<PacketDataDef.BOOTY_INFO>();
                Global.BootyMgr.UpdateBooty(bootyInfo);
                break;
        }
        territoryWindow.UpdateCollection(ansTerritory.Type);
        Global.TerritoryMgr.CheckUpgradeNew(false);
        return true;
    }

    /// <summary>
    /// Result of claiming a territory reward. Items, points and booty are merged. num records the
    /// gain of the one reward configured in the reward list, matching its Type against the records:
    /// Type 0 against item ids, 1 against point types, 2 against booty ids. That number is passed
    /// to the territory window's reward effect.
    /// </summary>
    public bool AnsTerritoryReward(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);
        Global.WindowMgr.WaitingWindow.Stop(0.0f);
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_TERRITORYREWARD ansTerritoryreward = Packet.Read<PacketDef.ANS_TERRITORYREWARD>();
        if ((int)ansTerritoryreward.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansTerritoryreward.Header.Rtn));
            return true;
        }
        PacketDataDef.CHARACTER_TERRITORY? territory = Global.TerritoryMgr.Get(ansTerritoryreward.Type);
        if (!territory.HasValue)
        {
            Debug.LogWarning((object)"Territory == null");
            return true;
        }
        STerritoryDef? nullable1 = IGlobal.DataMgr.GetTerritoryList(territory.Value.Type, territory.Value.Grade);
        if (!nullable1.HasValue)
        {
            Debug.LogWarning((object)"TerritoryData == null");
            return true;
        }
        STerritoryRewardList? nullable2 = IGlobal.DataMgr.GetTerritoryRewardList(nullable1.Value.RewardListId);
        if (!nullable2.HasValue)
        {
            Debug.LogWarning((object)"RewardData == null");
            return true;
        }
        uint num = 0;
        Global.TerritoryMgr.TerritoryReward(ansTerritoryreward.Type);
        for (int index = 0; index < (int)ansTerritoryreward.ItemNum; ++index)
        {
            PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
            CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
            if (cItem != null)
            {
                if ((int)cItem.m_ItemDefID == (int)itemInfo.ItemId)
                {
                    // Example: reward list Type 0 with the Id of an item held as 10, packet Amount
                    // 15, gives num 5. A matching item created fresh gives its full Amount.
                    if ((int)nullable2.Value.Type == 0 && (int)nullable2.Value.Id == (int)itemInfo.ItemId)
                    {
                        int amount = (int)itemInfo.Amount;
                        num = (uint)(amount - (int)cItem.GetItemCount());
                    }
                    cItem.SetItemCount((uint)itemInfo.Amount);
                }
            }
            else
            {
                Global.ItemMgr.CreatItem(itemInfo);
                if ((int)nullable2.Value.Type == 0 && (int)nullable2.Value.Id == (int)itemInfo.ItemId)
                    num = (uint)itemInfo.Amount;
            }
        }
        for (int index = 0; index < (int)ansTerritoryreward.PointNum; ++index)
        {
            PacketDataDef.POINT_INFO pointInfo = Packet.Read<PacketDataDef.POINT_INFO>();
            if ((int)nullable2.Value.Type == 1 && (int)nullable2.Value.Id == (int)pointInfo.Type)
                num = (uint)((ulong)pointInfo.Balance - (ulong)Global.HERO.Money.GetCurrency((EPOINT_TYPE)pointInfo.Type));
            Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance, 0.0f);
        }
        for (int index = 0; index < (int)ansTerritoryreward.BootyNum; ++index)
        {
            PacketDataDef.BOOTY_INFO bootyInfo = Packet.Read<PacketDataDef.BOOTY_INFO>();
            if ((int)nullable2.Value.Type == 2)
            {
                if ((int)nullable2.Value.Id == (int)bootyInfo.BootyId)
                {
                    CBooty booty = Global.BootyMgr.GetBooty(bootyInfo.BootyId);
                    if (booty != null)
                    {
                        int amount = (int)bootyInfo.Amount;
                        short num1 = booty.GetAmount();
                        num = (uint)(amount - (int)num1);
                    }
                    else
                        num = (uint)bootyInfo.Amount;
                }
            }
            Global.BootyMgr.AddBooty(bootyInfo);
        }
        CTerritoryWindow territoryWindow = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (null != territoryWindow && territoryWindow.IsActive())
        {
            territoryWindow.UpdateCollection(ansTerritoryreward.Type);
            territoryWindow.InitInventoryData();
            territoryWindow.CreateRewardEffect((byte)0, nullable2.Value.Type, nullable2.Value.Id, num);
        }
        Global.ItemMgr.UIReset();
        return true;
    }

    /// <summary>
    /// Pushed completion of a territory collection. It releases the territory lock and posts both a
    /// notice (id 43) and an alarm with text 7119 naming the collection. The territory is then
    /// ended in TerritoryMgr, the open window refreshed and the upgrade and content notices
    /// rechecked.
    /// </summary>
    public bool SynNoticeTerritory(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.SYN_NOTICETERRITORY syntcyNoticeterritory = Packet.Read<PacketDef.SYN_NOTICETERRITORY>();
        uint collectionNameId = GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)(int)syntcyNoticeterritory.Type);
        Global.NoticeMgr.AddNotic(43U, string.Format(IGlobal.DataMgr.GetInterFaceText(7119U), (object)IGlobal.DataMgr.GetInterFaceText(collectionNameId)));
        Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.TERRITORY, ENoticeAlarmSubType.TERRITORY_UPGRADE, string.Format(IGlobal.DataMgr.GetInterFaceText(7119U), (object)IGlobal.DataMgr.GetInterFaceText(collectionNameId)), (object)syntcyNoticeterritory.Type, 0f, true, true);
        Global.TerritoryMgr.End(syntcyNoticeterritory.Type);
        CTerritoryWindow territoryWindow = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (null != territoryWindow && territoryWindow.IsActive())
            territoryWindow.UpdateCollection(syntcyNoticeterritory.Type);
        Global.TerritoryMgr.CheckUpgradeNew(false);
        Global.ContentsMgr.CheckNoticContents();
        return true;
    }

    /// <summary>
    /// Result of upgrading a territory. It levels up the territory, announces the new grade (text
    /// 7125), and sets point balances. Item records only overwrite counts of existing matching
    /// slots, even to zero. Booty records announce positive gains; a record with Amount 0 instead
    /// refreshes the window's inventory entry.
    /// </summary>
    public bool AnsUpGradeTerritory(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_UPGRADETERRITORY ansUpgradeterritory = Packet.Read<PacketDef.ANS_UPGRADETERRITORY>();
        if ((int)ansUpgradeterritory.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansUpgradeterritory.Header.Rtn));
            return true;
        }
        Global.TerritoryMgr.LevelUp(ansUpgradeterritory.Type, ansUpgradeterritory.Grade);
        Global.NoticeMgr.AddNotic(string.Format(IGlobal.DataMgr.GetInterFaceText(7125U), (object)IGlobal.DataMgr.GetInterFaceText(GlobalUtill.ConvertToCollectionNameID((ETERRITORY_TYPE)(int)ansUpgradeterritory.Type)), (object)ansUpgradeterritory.Grade));
        if (0 < (int)ansUpgradeterritory.PointNum)
        {
            for (int index = 0; index < (int)ansUpgradeterritory.PointNum; ++index)
            {
                PacketDataDef.POINT_INFO pointInfo = Packet.Read<PacketDataDef.POINT_INFO>();
                Global.HERO.Money.SetCurrency((EPOINT_TYPE)pointInfo.Type, pointInfo.Balance, 0.0f);
            }
        }
        if (0 < (int)ansUpgradeterritory.ItemNum)
        {
            for (int index = 0; index < (int)ansUpgradeterritory.ItemNum; ++index)
            {
                PacketDataDef.ITEM_INFO itemInfo = Packet.Read<PacketDataDef.ITEM_INFO>();
                CItem cItem = Global.ItemMgr.FindItem((ushort)itemInfo.Pos);
                if (cItem != null && (int)cItem.m_ItemDefID == (int)itemInfo.ItemId)
                    cItem.SetItemCount((uint)itemInfo.Amount);
            }
        }
        CTerritoryWindow territoryWindow = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        for (int index = 0; index < (int)ansUpgradeterritory.BootyNum; ++index)
        {
            PacketDataDef.BOOTY_INFO bootyInfo = Packet.Read<PacketDataDef.BOOTY_INFO>();
            short valueB = 0;
            CBooty booty = Global.BootyMgr.GetBooty(bootyInfo.BootyId);
            if (booty != null)
                valueB = booty.GetAmount();
            short num = (short)((int)bootyInfo.Amount - (int)valueB);
            Global.BootyMgr.AddBooty(bootyInfo);
            if (0 < (int)num)
                Global.NoticeMgr.AddMsgNotice_BootyCollect(bootyInfo.BootyId, (ushort)num, true);
            else if (bootyInfo.Amount == 0 && (UnityEngine.Object)territoryWindow != (UnityEngine.Object)null)
                territoryWindow.UpdateUIInventory(bootyInfo.BootyId, (ushort)bootyInfo.Amount);
        }
        if (null != territoryWindow && territoryWindow.IsActive())
            territoryWindow.UpdateCollection(ansUpgradeterritory.Type);
        Global.TerritoryMgr.CheckUpgradeNew(false);
        return true;
    }

    /// <summary>
    /// Result of selling booty. Amount 0 deletes the booty; otherwise the held booty's amount is
    /// set to the remainder. The sale balance is then set. A missing territory window is logged as
    /// an error, and in that case the inventory and upgrade refresh are skipped.
    /// </summary>
    public bool AnsSellBooty(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_SELL_BOOTY ansSellBooty = Packet.Read<PacketDef.ANS_SELL_BOOTY>();
        if ((int)ansSellBooty.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansSellBooty.Header.Rtn));
            return true;
        }
        if ((int)ansSellBooty.Amount == 0)
        {
            Global.BootyMgr.DeleteBooty(ansSellBooty.BootyId);
        }
        else
        {
            CBooty booty = Global.BootyMgr.GetBooty(ansSellBooty.BootyId);
            // GetBooty is not null-checked here; a non-zero remainder is expected to belong to a
            // booty already held.
            booty.SetAmount((short)ansSellBooty.Amount);
        }
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)ansSellBooty.PointType, ansSellBooty.PointBalance, 0.0f);
        CTerritoryWindow wnd = Global.WindowMgr.GetActiveWindow<CTerritoryWindow>(EWINDOW_ID.TerritoryWindow);
        if (wnd == null)
        {
            Debug.LogError((object)"TerritoryWin == null");
        }
        else
        {
            wnd.UpdateUIInventory(ansSellBooty.BootyId, (ushort)ansSellBooty.Amount);
            wnd.UpdateUIDirector();
            Global.TerritoryMgr.CheckUpgradeNew(false);
        }
        return true;
    }

    /// <summary>
    /// Result of levelling up a booty. It sets the paid balance and stores the new booty data. A
    /// message box (text 848) then shows that booty with Count 0, attached to the hero menu window
    /// when active.
    /// </summary>
    public bool AnsLevelUpBooty(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.TERRITORY);
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_LEVELUP_BOOTY ansLevelupBooty = Packet.Read<PacketDef.ANS_LEVELUP_BOOTY>();
        if ((int)ansLevelupBooty.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansLevelupBooty.Header.Rtn));
            return true;
        }
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)ansLevelupBooty.PointType, ansLevelupBooty.PointBalance, 0.0f);
        Global.BootyMgr.AddBooty(ansLevelupBooty.BootyInfo);
        SMsgItemBoxData data;
        data.Type = EMSGITEMBOX_TYPE.BOOTY;
        data.Id = ansLevelupBooty.BootyInfo.BootyId;
        data.Count = 0L;
        data.RefogeLev = (byte)0;
        CWindow activeWindow = Global.WindowMgr.GetActiveWindow<CWindow>(EWINDOW_ID.HeroMenuWindow);
        Global.WindowMgr.CreateMsgItemBox(IGlobal.DataMgr.GetInterFaceText(848U), activeWindow, data);
        return true;
    }

    /// <summary>
    /// Result of expanding storage. bInven equal to 1 sets InvenMaxSize, and any other value sets
    /// WarehouseMaxSize, both from the same InvenMaxSize field.
    /// </summary>
    public bool AnsExpandInven(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.NetUnLock(ENET_LOCK.ITEM);
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_EXPANDINVEN ansExpandinven = Packet.Read<PacketDef.ANS_EXPANDINVEN>();
        if ((int)ansExpandinven.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansExpandinven.Header.Rtn));
            return true;
        }
        Global.HERO.Money.SetCurrency((EPOINT_TYPE)ansExpandinven.PointType, ansExpandinven.PointBalance, 0.0f);
        if ((int)ansExpandinven.bInven != 1)
            Global.ItemMgr.WarehouseMaxSize = ansExpandinven.InvenMaxSize;
        else
            Global.ItemMgr.InvenMaxSize = ansExpandinven.InvenMaxSize;
        Global.ItemMgr.UIReset();
        return true;
    }

    /// <summary>
    /// The packet body is not read; the push only triggers a request for received gifts.
    /// </summary>
    public bool SynNewGift(NetWork.Tcp.CBuffer PacketBuff)
    {
        Global.NetworkMgr.ReqRecvGift();
        return true;
    }

    /// <summary>
    /// Answer to the gift request. When GiftNum is positive, it shows pop-up and mail alarm text
    /// 862 and marks new post. If the mailbox is open, the post data is reinitialised, the list
    /// cleared and requested again from 0. Content notices are then rechecked. A GiftNum of zero
    /// changes nothing.
    /// </summary>
    public bool AnsRecvGift(NetWork.Tcp.CBuffer PacketBuff)
    {
        CPacketReader Packet = new CPacketReader(PacketBuff.Buff, (int)PacketBuff.BuffSize);
        PacketDef.ANS_RECVGIFT ansRecvgift = Packet.Read<PacketDef.ANS_RECVGIFT>();
        if ((int)ansRecvgift.Header.Rtn < 0)
        {
            Global.NoticeMgr.AddPopUpNotice(IGlobal.DataMgr.GetErrorText(ansRecvgift.Header.Rtn));
            return true;
        }
        if (0 < (int)ansRecvgift.GiftNum)
        {
            string interFaceText = IGlobal.DataMgr.GetInterFaceText(862U);
            Global.NoticeMgr.AddPopUpNotice(interFaceText);
            Global.NoticeMgr.AddNoticeAlarm(ENoticeAlarmType.MAIL, ENoticeAlarmSubType.GIFT_RECEIVED, interFaceText, (object)0, 0f, true, true);
            Global.PostMgr.NewPost = true;
            CMailBoxWindow wnd = Global.WindowMgr.GetActiveWindow<CMailBoxWindow>(EWINDOW_ID.MailBoxWIndow);
            if (null != wnd && wnd.IsActive())
            {
                Global.PostMgr.Init();
                wnd.ClearPostList();
                Global.NetworkMgr.ReqPostList(0L);
            }
            Global.ContentsMgr.CheckNoticContents();
        }
        return true;
    }
}
