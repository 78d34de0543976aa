// The stand-in game server's state, the inventory: where a character's items lie (Items and Points are the workshop's part,
// Server.Workshop.cs: equipment slots 0..31, bag slots from 32, and here the warehouse from 10000, as the client keeps
// them apart), the bag's end and the warehouse's size that the client is told (characterdef's counts, raised by each
// expansion), and the few facts of the client's item rows (itemdef, itemlimit: Data.Tables) that the inventory's
// answers need.
using System;
using PacketDataDef;

namespace GameServer
{
    /// <summary>What the server reads of an item row: its stack size, price and its limit row's equipment slot (-1: not worn).</summary>
    public struct ItemFact
    {
        public short Stack;
        public long Price;
        public short Equip;
    }

    public partial class Character
    {
        /// <summary>The first bag slot (below it: EITEM_EQUIP slots), the end of the client's bag slots (the pet bag
        /// follows) and the warehouse's first position.</summary>
        public const ushort BagStart = 32, BagEnd = 182, WarehouseStart = 10000;

        /// <summary>The bag's and the warehouse's slots before any expansion: characterdef's InvenMaxCnt and
        /// WareHouseMaxCnt (40 in every row), from which the client reckons its expansion steps.</summary>
        public const ushort BagCount = 40, WarehouseCount = 40;

        /// <summary>The bag's end (ANS_CHARACTERINFO.InvenMaxSize, counted from slot 0) and the warehouse's size as the
        /// client is told them; an expansion raises them.</summary>
        public ushort InvenMaxSize = BagStart + BagCount, WarehouseMaxSize = WarehouseCount;

        /// <summary>The item's row (itemdef: Amount is its stack, Price its price) and its limit row's Equip slot; an
        /// unknown item stacks by one and is not worn.</summary>
        public static ItemFact Fact(ushort ItemId)
        {
            SItemDEF? def = Data.Tables.GetItemDef(ItemId);
            if (def == null)
                return new ItemFact { Stack = 1, Equip = -1 };
            SItemLimit? limit = Data.Tables.GetItemLimit(def.Value.LimitId);
            return new ItemFact { Stack = (short)Math.Max(1, (int)def.Value.Amount), Price = def.Value.Price, Equip = limit != null ? (short)limit.Value.Equip : (short)-1 };
        }

        /// <summary>The first empty position from Start to End (exclusive), or -1 when there is none.</summary>
        public int FreePos(ushort Start, ushort End)
        {
            for (ushort pos = Start; pos < End; ++pos)
                if (FindItem(pos) < 0)
                    return pos;
            return -1;
        }

        /// <summary>
        /// Puts Amount of an item into the bag: onto a stack of it with room for all of them, else into the first empty
        /// bag slot. The changed or new record, or null when the bag is full (nothing changes then).
        /// </summary>
        public ITEM_INFO? AddToBag(ushort ItemId, short Amount)
        {
            int n = Items.FindIndex(i => i.ItemId == ItemId && i.Pos >= BagStart && i.Pos < BagEnd && i.Amount + Amount <= Fact(ItemId).Stack);
            if (n >= 0)
            {
                ITEM_INFO stack = Items[n];
                stack.Amount += Amount;
                Items[n] = stack;
                return stack;
            }
            int free = FreePos(BagStart, InvenMaxSize);
            if (free < 0)
                return null;
            ITEM_INFO item = new ITEM_INFO { Idx = s_NextItemIdx++, Pos = (ushort)free, ItemId = ItemId, Amount = Amount };
            Items.Add(item);
            return item;
        }

        /// <summary>Takes Amount of the stack at Items[n] (at 0 the record is gone); the changed record.</summary>
        public ITEM_INFO TakeAt(int n, int Amount)
        {
            ITEM_INFO item = Items[n];
            item.Amount -= (short)Amount;
            if (item.Amount <= 0)
                Items.RemoveAt(n);
            else
                Items[n] = item;
            return item;
        }
    }
}
