// The stand-in game server, inventory and equipment: a new character's items and gold, equipping and taking
// off, the equipment window's show/hide options, using and deleting an item, the warehouse (deposit and withdraw), the
// bag's and warehouse's expansion (invenexpanddef) and the NPC store (its list, buying, selling). Filled from the
// request and the character's items (State.Inventory.cs); an invalid request gets the client's own code (full bag,
// not enough gold, ...). No game rules beyond them.
using System;
using System.Collections.Generic;
using NetWork.Tcp;
using PacketDataDef;
using PacketDef;
using CMD = PacketDef.EPAKCETCMD;

namespace GameServer
{
    public partial class Server
    {
        // EERROR_CODE's members as they cross the wire (see Rtn); the item and point ones are in Server.Workshop.cs.
        private const short INVALID_SHOPINFO = -1402, DONTUSE_ITEM = -1608, DONTEQUIP_ITEM = -1624, NOTENOUGH_WAREHOUSESLOT = -1633,
            NOMORE_EXPAND_INVEN = -3101;

        /// <summary>The slots one expansion step adds to the bag or the warehouse (invenexpanddef has a row for every step).</summary>
        public const ushort ExpandSlots = 10;

        /// <summary>What the NPC store sells: its place in the list, the item and its price in gold.</summary>
        private static readonly SHOPITEM_INFO[] ShopItems =
        {
            new SHOPITEM_INFO { Pos = 0, ItemId = 7003, PriceType = (ushort)EPROPERTY_TYPE.POINT, PriceId = Gold, Price = 10 },
            new SHOPITEM_INFO { Pos = 1, ItemId = 7001, PriceType = (ushort)EPROPERTY_TYPE.POINT, PriceId = Gold, Price = 100 },
            new SHOPITEM_INFO { Pos = 2, ItemId = 201, PriceType = (ushort)EPROPERTY_TYPE.POINT, PriceId = Gold, Price = 50 },      // the enhance stone (the stone seller's)
            new SHOPITEM_INFO { Pos = 3, ItemId = 101, PriceType = (ushort)EPROPERTY_TYPE.POINT, PriceId = Gold, Price = 100 },     // the apprentice sword (a second one for descent)
            new SHOPITEM_INFO { Pos = 4, ItemId = 7007, PriceType = (ushort)EPROPERTY_TYPE.POINT, PriceId = Gold, Price = 100 },    // the race change ticket
            new SHOPITEM_INFO { Pos = 5, ItemId = 7367, PriceType = (ushort)EPROPERTY_TYPE.POINT, PriceId = Gold, Price = 100 },    // the dungeon count ticket (dungeon 2500)
        };

        /// <summary>A new character's bag: a sword, five potions, leather armour, three iron ores, a costume, a horse and 1000 gold.</summary>
        private static void GiveStarterItems(Character c)
        {
            c.AddToBag(7001, 1);
            c.AddToBag(7003, 5);
            c.AddToBag(7002, 1);
            c.AddToBag(7004, 3);
            c.AddToBag(7005, 1);
            c.AddToBag(7006, 1);
            c.Points[Gold] = 1000;
        }

        /// <summary>
        /// REQ_UPDATECHARACTEROPTION → ANS_UPDATECHARACTEROPTION: the character keeps the options it sends (the equipment
        /// window's show/hide flags, the pet window's message options, as ECHARACTER_OPTION bits) and gets them back; the
        /// heroes shown in its field are told them (SYN_UPDATECHARACTEROPTION).
        /// </summary>
        private void UpdateCharacterOption(Link Link, REQ_UPDATECHARACTEROPTION Req)
        {
            ANS_UPDATECHARACTEROPTION ans = new ANS_UPDATECHARACTEROPTION();
            Character c = Link.Hero;
            if (c != null)
                c.Options = Req.Options;
            ans.Options = c != null ? c.Options : (ushort)0;
            ans.Header = Head(CMD.ANS_UPDATECHARACTEROPTION, c != null ? Rtn.SUCCESS : Rtn.NOTFOUND_CHARACTERINFO);
            Answer(Link, ans, "options " + ans.Options + " rtn " + ans.Header.Rtn);
            if (c != null)
                foreach (Link l in InSight(Link))
                    Answer(l, new SYN_UPDATECHARACTEROPTION { Header = Head(CMD.SYN_UPDATECHARACTEROPTION, Rtn.SUCCESS), Id = (uint)c.Idx, Options = c.Options }, "'" + c.Name + "' options " + c.Options);
        }

        private static POINT_INFO GoldInfo(Character c)
        {
            return new POINT_INFO { Type = Gold, Balance = c.Point(Gold) };
        }

        /// <summary>
        /// REQ_EQUIPITEM → ANS_EQUIPITEM: a bag item goes to its equipment slot (the item there takes its bag slot;
        /// Rtn 1), or a worn item goes to an empty bag slot (Rtn 0, as the client reads a taking off).
        /// </summary>
        private void EquipItem(Link Link, REQ_EQUIPITEM Req)
        {
            ANS_EQUIPITEM ans = new ANS_EQUIPITEM { EquipPos = Req.EquipPos, InvenPos = Req.InvenPos };
            Character c = Link.Hero;
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (Req.EquipPos >= Character.BagStart || Req.InvenPos < Character.BagStart || Req.InvenPos >= Character.BagEnd && !Character.InPetBag(Req.InvenPos))
                result = INVALID_ITEMPOS;
            else
            {
                int worn = c.FindItem(Req.EquipPos);
                int bag = c.FindItem(Req.InvenPos);
                if (bag < 0 && worn < 0)
                    result = DONTEXIST_ITEM;
                else if (bag >= 0 && Character.Fact(c.Items[bag].ItemId).Equip != Req.EquipPos)
                    result = DONTEQUIP_ITEM;
                else
                {
                    if (worn >= 0)
                        c.Items[worn] = Moved(c.Items[worn], Req.InvenPos);
                    if (bag >= 0)
                        c.Items[bag] = Moved(c.Items[bag], Req.EquipPos);
                    ans.EquipItemId = bag >= 0 ? c.Items[bag].ItemId : (ushort)0;
                    ans.EquipItemEnhanced = bag >= 0 ? c.Items[bag].Enhanced : (byte)0;
                    ans.InvenItemId = worn >= 0 ? c.Items[worn].ItemId : (ushort)0;
                    result = bag >= 0 ? (short)1 : Rtn.SUCCESS;
                }
            }
            ans.Header = Head(CMD.ANS_EQUIPITEM, result);
            Answer(Link, ans, "slot " + Req.EquipPos + " <-> " + Req.InvenPos + " rtn " + result);
        }

        private static ITEM_INFO Moved(ITEM_INFO Item, ushort Pos)
        {
            Item.Pos = Pos;
            return Item;
        }

        /// <summary>
        /// REQ_USEITEM → ANS_USEITEM: a potion (an item row of subtype RESTORE_HP) in the bag is used up by one (or Amount)
        /// and restores the HP its row's Value gives for each, up to the hero's most (SYN_CHARACTERHP); other items are refused.
        /// </summary>
        private void UseItem(Link Link, REQ_USEITEM Req)
        {
            ANS_USEITEM ans = new ANS_USEITEM();
            Character c = Link.Hero;
            int n = c == null || Req.InvenPos < Character.BagStart ? -1 : c.FindItem(Req.InvenPos);
            SItemDEF? def = n < 0 ? null : Data.Tables.GetItemDef(c.Items[n].ItemId);
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (n < 0)
                result = DONTEXIST_ITEM;
            else if (def == null || def.Value.SubType != (ushort)EITEM_SUBTYPE.RESTORE_HP)
                result = DONTUSE_ITEM;
            else
            {
                int used = Math.Min(c.Items[n].Amount, Math.Max(1, (int)Req.Amount));
                ans.ItemInfo = c.TakeAt(n, used);
                Fighter f = FighterOf(c);
                f.Hp = Math.Min(Combat.HeroMaxHp, f.Hp + used * def.Value.Value);
            }
            ans.Header = Head(CMD.ANS_USEITEM, result);
            Answer(Link, ans, "slot " + Req.InvenPos + " rtn " + result + (result == Rtn.SUCCESS ? " left " + ans.ItemInfo.Amount : ""));
            if (result == Rtn.SUCCESS)
            {
                SYN_CHARACTERHP hp = new SYN_CHARACTERHP { Id = (uint)c.Idx, CurHp = FighterOf(c).Hp, MaxHp = Combat.HeroMaxHp };
                hp.Header = Head(CMD.SYN_CHARACTERHP, Rtn.SUCCESS);
                Answer(Link, hp, "hero " + c.Idx + " hp " + hp.CurHp);
            }
        }

        /// <summary>
        /// REQ_MOVEITEM → ANS_MOVEITEM: bDeposit 1 moves the bag item at slot Item into the warehouse, 0 moves the
        /// warehouse item with index Item into the bag; the moved item's record follows.
        /// </summary>
        private void MoveItem(Link Link, REQ_MOVEITEM Req)
        {
            ANS_MOVEITEM ans = new ANS_MOVEITEM { bDeposit = Req.bDeposit, Item = Req.Item };
            Character c = Link.Hero;
            ITEM_INFO? moved = null;
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else
            {
                bool deposit = Req.bDeposit != 0;
                int n = deposit ? (Req.Item >= Character.BagStart && Req.Item < Character.BagEnd ? c.FindItem((ushort)Req.Item) : -1)
                                : c.Items.FindIndex(i => i.Idx == (long)Req.Item && i.Pos >= Character.WarehouseStart);
                int to = deposit ? c.FreePos(Character.WarehouseStart, (ushort)(Character.WarehouseStart + c.WarehouseMaxSize))
                                 : c.FreePos(Character.BagStart, c.InvenMaxSize);
                if (n < 0)
                    result = DONTEXIST_ITEM;
                else if (to < 0)
                    result = deposit ? NOTENOUGH_WAREHOUSESLOT : NOTENOUGH_ITEMSLOT;
                else
                    moved = c.Items[n] = Moved(c.Items[n], (ushort)to);
            }
            ans.Header = Head(CMD.ANS_MOVEITEM, result);
            ans.ItemNum = (ushort)(moved != null ? 1 : 0);
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            if (moved != null)
                writer.Write(moved.Value);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_MOVEITEM " + (Req.bDeposit != 0 ? "deposit slot " : "withdraw idx ") + Req.Item + " rtn " + result);
        }

        /// <summary>
        /// REQ_REMOVEITEM → ANS_REMOVEITEM: the hero's item at a bag or pet bag position (not a worn one) is deleted with its
        /// whole stack, for nothing, and its position answered.
        /// </summary>
        private void RemoveItem(Link Link, REQ_REMOVEITEM Req)
        {
            ANS_REMOVEITEM ans = new ANS_REMOVEITEM();
            Character c = Link.Hero;
            int n = c == null ? -1 : c.FindItem(Req.InvenPos);
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (Req.InvenPos < Character.BagStart || Req.InvenPos >= Character.BagEnd && !Character.InPetBag(Req.InvenPos))
                result = INVALID_ITEMPOS;
            else if (n < 0)
                result = DONTEXIST_ITEM;
            else
                c.Items.RemoveAt(n);
            ans.Header = Head(CMD.ANS_REMOVEITEM, result);
            ans.InvenPosNum = (ushort)(result == Rtn.SUCCESS ? 1 : 0);
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            if (result == Rtn.SUCCESS)
                writer.Write(Req.InvenPos);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_REMOVEITEM slot " + Req.InvenPos + " rtn " + result);
        }

        /// <summary>
        /// REQ_EXPANDINVEN → ANS_EXPANDINVEN: bInven 1 expands the bag, else the warehouse, by a step; the invenexpanddef row
        /// of the next step (keyed as the client looks it up: the slots added so far and 1) gives the price, which is
        /// taken. The answer has the new size (the bag's end or the warehouse's size) and the point's balance.
        /// </summary>
        private void ExpandInven(Link Link, REQ_EXPANDINVEN Req)
        {
            ANS_EXPANDINVEN ans = new ANS_EXPANDINVEN { bInven = Req.bInven };
            Character c = Link.Hero;
            bool inven = Req.bInven == 1;
            SInvenExpandDef? row = c == null ? null : Data.Tables.GetInvenExpandDef((ushort)((inven ? c.InvenMaxSize - Character.BagStart - Character.BagCount
                                                                                                 : c.WarehouseMaxSize - Character.WarehouseCount) + 1));
            short result = Rtn.SUCCESS;
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (row == null)
                result = NOMORE_EXPAND_INVEN;
            else if (c.Point(row.Value.PointType) < row.Value.PointBalance)
                result = NOTENOUGH_POINT;
            else
            {
                c.Points[row.Value.PointType] = c.Point(row.Value.PointType) - row.Value.PointBalance;
                if (inven)
                    c.InvenMaxSize += ExpandSlots;
                else
                    c.WarehouseMaxSize += ExpandSlots;
                ans.PointType = row.Value.PointType;
                ans.PointBalance = c.Point(row.Value.PointType);
                ans.InvenMaxSize = inven ? c.InvenMaxSize : c.WarehouseMaxSize;
            }
            ans.Header = Head(CMD.ANS_EXPANDINVEN, result);
            Answer(Link, ans, (inven ? "bag " : "warehouse ") + ans.InvenMaxSize + " rtn " + result + " point " + ans.PointType + " " + ans.PointBalance);
        }

        /// <summary>SYN_ADDITEM: the bag's records that a gain of items changed, with its source's item log (the client opens
        /// its item box for some of them).</summary>
        private static void ItemsAdded(Link Link, EITEM_LOG_STATE ItemLog, List<ITEM_INFO> Items)
        {
            SYN_ADDITEM syn = new SYN_ADDITEM();
            syn.Header = Head(CMD.SYN_ADDITEM, Rtn.SUCCESS);
            syn.Log = (ushort)ItemLog;
            syn.ItemNum = (ushort)Items.Count;
            CPacketWriter writer = new CPacketWriter();
            writer.Write(syn);
            foreach (ITEM_INFO i in Items)
                writer.Write(i);
            Link.Send(writer);
            Log.Write(Link.Name, "-> SYN_ADDITEM " + Items.Count + " items");
        }

        /// <summary>REQ_NPCSHOPITEMLIST → ANS_NPCSHOPITEMLIST with the store's items.</summary>
        private void ShopItemList(Link Link, REQ_NPCSHOPITEMLIST Req)
        {
            ANS_NPCSHOPITEMLIST ans = new ANS_NPCSHOPITEMLIST { NpcId = Req.NpcId, FuncId = Req.FuncId };
            ans.Header = Head(CMD.ANS_NPCSHOPITEMLIST, Link.Hero == null ? Rtn.NOTFOUND_CHARACTERINFO : Rtn.SUCCESS);
            ans.ShopItemNum = (ushort)(Link.Hero == null ? 0 : ShopItems.Length);
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            for (int i = 0; i < ans.ShopItemNum; ++i)
                writer.Write(ShopItems[i]);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_NPCSHOPITEMLIST npc " + Req.NpcId + " func " + Req.FuncId + ", " + ans.ShopItemNum + " items");
        }

        /// <summary>
        /// A store price with the siege's tax as the client's store cell shows it (CStoreCell.SetItem): on a gold price,
        /// the price and the floor of TaxRate percent of it, reckoned in floats.
        /// </summary>
        public static long TaxedPrice(SHOPITEM_INFO Item, ushort TaxRate)
        {
            if (Item.PriceType != Gold || Item.PriceId != Gold)
                return Item.Price;
            return Item.Price + (long)Math.Floor(Item.Price * (TaxRate * 1e-2f));
        }

        /// <summary>REQ_BUYITEM → ANS_BUYITEM with the bought item's record and the gold left; the price is the one the store
        /// shows, with the siege's tax, which goes to the castle's guild.</summary>
        private void BuyItem(Link Link, REQ_BUYITEM Req)
        {
            ANS_BUYITEM ans = new ANS_BUYITEM();
            Character c = Link.Hero;
            short amount = (short)Math.Max(1, (int)Req.Amount);
            ITEM_INFO? bought = null;
            short result = Rtn.SUCCESS;
            int shop = Array.FindIndex(ShopItems, s => s.Pos == Req.Pos && s.ItemId == Req.ItemId);
            if (c == null)
                result = Rtn.NOTFOUND_CHARACTERINFO;
            else if (shop < 0)
                result = INVALID_SHOPINFO;
            else if (TaxedPrice(ShopItems[shop], SiegeTaxRate) * amount > c.Point(Gold))
                result = NOTENOUGH_POINT;
            else if ((bought = c.AddToBag(Req.ItemId, amount)) == null)
                result = NOTENOUGH_ITEMSLOT;
            else
            {
                c.Points[Gold] = c.Point(Gold) - TaxedPrice(ShopItems[shop], SiegeTaxRate) * amount;
                m_State.SiegeTax += (TaxedPrice(ShopItems[shop], SiegeTaxRate) - ShopItems[shop].Price) * amount;
            }
            ans.Header = Head(CMD.ANS_BUYITEM, result);
            ans.ItemNum = ans.PointNum = (ushort)(bought != null ? 1 : 0);
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            if (bought != null)
            {
                writer.Write(bought.Value);
                writer.Write(GoldInfo(c));
            }
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_BUYITEM item " + Req.ItemId + " x" + amount + " rtn " + result + (c != null ? " gold " + c.Point(Gold) : ""));
        }

        /// <summary>REQ_SELLITEM (and its SELLITEM_INFO records) → ANS_SELLITEM: each bag item goes for its price times its count.</summary>
        private void SellItem(Link Link, CPacketReader Reader)
        {
            REQ_SELLITEM req = Reader.Read<REQ_SELLITEM>();
            List<SELLITEM_INFO> asked = new List<SELLITEM_INFO>();
            for (int i = 0; i < req.ItemNum; ++i)
                asked.Add(Reader.Read<SELLITEM_INFO>());

            ANS_SELLITEM ans = new ANS_SELLITEM { PointType = Gold };
            Character c = Link.Hero;
            List<ITEM_INFO> sold = new List<ITEM_INFO>();
            short result = c == null ? Rtn.NOTFOUND_CHARACTERINFO : asked.Count == 0 ? DONTEXIST_ITEM : Rtn.SUCCESS;
            foreach (SELLITEM_INFO info in asked)
            {
                int n = result != Rtn.SUCCESS || info.Pos < Character.BagStart || info.Pos >= Character.BagEnd ? -1 : c.FindItem(info.Pos);
                if (n < 0 || c.Items[n].ItemId != info.ItemId)
                    result = result == Rtn.SUCCESS ? DONTEXIST_ITEM : result;
                else
                    sold.Add(c.Items[n]);
            }
            if (result == Rtn.SUCCESS)
            {
                foreach (ITEM_INFO item in sold)
                {
                    c.Points[Gold] = c.Point(Gold) + Character.Fact(item.ItemId).Price * item.Amount;
                    c.Items.RemoveAt(c.FindItem(item.Pos));
                }
                ans.PointBalance = c.Point(Gold);
                ans.ItemNum = (ushort)sold.Count;
            }
            ans.Header = Head(CMD.ANS_SELLITEM, result);
            CPacketWriter writer = new CPacketWriter();
            writer.Write(ans);
            if (result == Rtn.SUCCESS)
                foreach (ITEM_INFO item in sold)
                    writer.Write(item);
            Link.Send(writer);
            Log.Write(Link.Name, "-> ANS_SELLITEM " + asked.Count + " items rtn " + result + (c != null ? " gold " + c.Point(Gold) : ""));
        }
    }
}
