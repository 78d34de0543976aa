// The stand-in game server's state, job 7: where a character's items lie (Items and Points are the workshop's part,
// Server.Workshop.cs: equipment slots 0..31, bag slots from 32, and here the warehouse from 10000, as the client keeps
// them apart), the bag's end that the client is told, and the few facts of the client's item rows (itemdef,
// itemlimit) that the inventory's answers need.
using System.Collections.Generic;
using PacketDataDef;

namespace GameServer
{
    /// <summary>What the server knows of an item row: its stack size, price and equipment slot (-1: not worn).</summary>
    public struct ItemFact
    {
        public short Stack;
        public long Price;
        public short Equip;
    }

    public partial class Character
    {
        /// <summary>The first bag slot (below it: EITEM_EQUIP slots), the bag's end and the warehouse's first position.</summary>
        public const ushort BagStart = 32, BagEnd = 60, WarehouseStart = 10000, WarehouseSize = 60;

        public static readonly Dictionary<ushort, ItemFact> ItemFacts = new Dictionary<ushort, ItemFact>
        {
            { 7001, new ItemFact { Stack = 1, Price = 100, Equip = 2 } },       // trainee's sword: right weapon
            { 7002, new ItemFact { Stack = 1, Price = 80, Equip = 1 } },        // leather armour: body
            { 7003, new ItemFact { Stack = 99, Price = 10, Equip = -1 } },      // red potion
            { 7004, new ItemFact { Stack = 99, Price = 5, Equip = -1 } },       // iron ore
            { 7005, new ItemFact { Stack = 1, Price = 50, Equip = -1 } },       // adventurer's clothes (a costume)
            { 7006, new ItemFact { Stack = 1, Price = 200, Equip = -1 } },      // brown horse (a mount)
            { 101, new ItemFact { Stack = 1, Price = 100, Equip = 2 } },        // the workshop's apprentice sword
            { 201, new ItemFact { Stack = 999, Price = 10, Equip = -1 } },      // enhance stone
            { 202, new ItemFact { Stack = 999, Price = 5, Equip = -1 } },       // iron piece
            { 203, new ItemFact { Stack = 999, Price = 20, Equip = -1 } },      // essence
            { 205, new ItemFact { Stack = 99, Price = 5, Equip = -1 } },       // ribbon (the costume's craft material)
            { 9901, new ItemFact { Stack = 1, Price = 0, Equip = 30 } },        // wolf cub (pet)
            { 9902, new ItemFact { Stack = 1, Price = 0, Equip = 30 } },        // fox cub (pet)
        };

        public static ItemFact Fact(ushort ItemId)
        {
            ItemFact fact;
            return ItemFacts.TryGetValue(ItemId, out fact) ? fact : new ItemFact { Stack = 1, Equip = -1 };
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
            int free = FreePos(BagStart, BagEnd);
            if (free < 0)
                return null;
            ITEM_INFO item = new ITEM_INFO { Idx = s_NextItemIdx++, Pos = (ushort)free, ItemId = ItemId, Amount = Amount };
            Items.Add(item);
            return item;
        }
    }
}
