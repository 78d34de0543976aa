/*
 * Holds one cash shop cell's product, its item list, its shop item and a left-time flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CCashShopCellInfo
{
    public SCashProduct? ProductData;
    public List<SCashProductitemList> ProductItemData;
    public PacketDataDef.CASHSHOPITEM ShopItem;

    public Boolean m_bSetLeftTime;
}
