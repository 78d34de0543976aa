// Inventory and equipment: the hero menu's bag lists the items that the stand-in server sends on entering the
// field, by tab and sorted; an item's tool tip shows; the sword is equipped and taken off, a potion used; the warehouse
// takes one and gives it back; the NPC store sells one (and refuses when the gold is short) and buys one back. Plus
// the rules they rest on: the bag's empty-slot search (client and server) and the equipment slot an item goes to.
using System;
using System.IO;
using NetWork.Tcp;
using PacketDataDef;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class InventoryTests
{
    private const ushort Sword = 7001, Armour = 7002, Potion = 7003, Ore = 7004, Clothes = 7005, Ring = 103, Ticket = 7007, Charm = 102;

    private static void Click(string Path)
    {
        Assert.NotNull(Player.FindPath(Path));
        Assert.True(Player.Command("click " + Path, TextWriter.Null));
    }

    private static ITEM_INFO ServerItem(InField F, ushort ItemId)
    {
        lock (F.Server.State.Lock)
            return F.Hero.Items.Find(i => i.ItemId == ItemId);
    }

    /// <summary>
    /// From the hero menu's bag button: the bag lists the seven items sorted (potion, ore, clothes, sword, charm, armour, ring by
    /// type rank) and the equipment tab the sword, charm, armour and ring; the sword's tool tip equips it into the right-weapon
    /// slot and the equipment window's tool tip takes it off again; the armour, the ring and the clothes go on into their
    /// limit rows' slots and the ring comes off; at full HP the potion is refused (the combat walk uses one); the
    /// warehouse takes the potion and gives it back; the NPC store sells nine potions for 90 gold, refuses the sword when the
    /// gold is short, sells it for its price with the siege's tax (104), asks before the +1 sword or the charm goes into the sell basket
    /// (No keeps it) and buys the ore back for 15; the race change ticket that it sells changes the hero's race from the
    /// bag. A locked bag cell and a locked warehouse cell each buy
    /// a step of 10 slots for invenexpanddef's first row (500 gold); the next step (1000) is refused by the client for the
    /// gold; the tool tip's Delete deletes the potions for nothing and releases the item lock.
    /// </summary>
    [Fact]
    public void BagListsSortsEquipsUsesStoresBuysAndSells()
    {
        using (InField F = new InField((State, Hero) =>
        {
            Hero.Items.Add(new ITEM_INFO { Idx = 9101, Pos = 32, ItemId = Sword, Amount = 1, Enhanced = 1 });   // +1: the sell tab asks
            Hero.AddToBag(Potion, 5);
            Hero.AddToBag(Armour, 1);
            Hero.AddToBag(Ore, 3);
            Hero.AddToBag(Clothes, 1);
            Hero.AddToBag(Ring, 1);
            Hero.AddToBag(Charm, 1);
            Hero.Points[GameServer.Server.Gold] = 2000;      // 1000 for the two expansions, 1000 for the store
        }))
        {
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/BagButton");
            CInventoryWindow Inven = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
            Assert.True(Inven.IsActive());
            ushort[] Listed = new ushort[7];
            for (int i = 0; i < 7; ++i)
                Listed[i] = Global.ItemMgr.FindItem(((CInvenSlotData)Inven.m_Grid.GetCellData(i)).m_ItemSlotPos).m_ItemDefID;
            Assert.Equal(new[] { Potion, Ore, Clothes, Sword, Charm, Armour, Ring }, Listed);
            Assert.Contains("Page: 7 / 40", Player.Screen());

            // The first locked cell (bag slot 72: characterdef's 40 after the 32 equipment slots) offers invenexpanddef's
            // first step; its OK buys 10 slots for 500 gold.
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#41");
            Assert.Contains("Text: 가방을 10칸 확장하시겠습니까?\n  Value: 500", Player.Screen().Replace("\r", ""));
            Click("MsgBoxPoint(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.InvenMaxSize == 82 && Player.Screen().Contains("Page: 7 / 50"), 150));
            lock (F.Server.State.Lock)
                Assert.Equal(1500, F.Hero.Point(GameServer.Server.Gold));

            // The equipment tab: sword, then armour; the sword's tool tip equips it (REQ_EQUIPITEM into slot 2).
            Click("InventoryWindow(Clone)/Tab/Tab2");
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#1/Back/ItemIcon2D(Clone)");
            string Screen = Player.Screen();
            Assert.Contains("Info/Name: 수련자의 검", Screen);
            Assert.Contains("Other/Price: 가격 : 100", Screen);
            Assert.Contains("Buttons/Btn3/Label: 장착", Screen);
            Click("ItemToolTip(Clone)/Buttons/Btn3");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.FindItem((ushort)EITEM_EQUIP.ITEM_EQUIP_RWEAPON) != null, 150));
            Assert.Equal((ushort)EITEM_EQUIP.ITEM_EQUIP_RWEAPON, ServerItem(F, Sword).Pos);
            Assert.Contains("(button) Slots/Slot4/ItemIcon2D(Clone)", Player.Screen());

            // Taken off from the equipment window's tool tip: back into the first empty bag slot.
            Click("EquipmentWindow(Clone)/Slots/Slot4/ItemIcon2D(Clone)");
            Assert.Contains("Buttons/Btn3/Label: 해제", Player.Screen());
            Click("ItemToolTip(Clone)/Buttons/Btn3");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.FindItem(32) != null && Global.ItemMgr.FindItem(32).m_ItemDefID == Sword, 150));
            Assert.Equal(32, ServerItem(F, Sword).Pos);

            // The armour (Tab2's third) and then the ring go on into their limit rows' slots (body, ring), the clothes
            // (Tab7) into the costume body; the equipment window's ring (its slot 8) comes off again.
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#3/Back/ItemIcon2D(Clone)");
            Click("ItemToolTip(Clone)/Buttons/Btn3");
            Assert.True(EngineHost.RunUntil(() => ServerItem(F, Armour).Pos == (ushort)EITEM_EQUIP.ITEM_EQUIP_BODY, 150));
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#3/Back/ItemIcon2D(Clone)");
            Assert.Contains("Info/Name: 은 반지", Player.Screen());
            Click("ItemToolTip(Clone)/Buttons/Btn3");
            Assert.True(EngineHost.RunUntil(() => ServerItem(F, Ring).Pos == (ushort)EITEM_EQUIP.ITEM_EQUIP_RING, 150));
            Click("InventoryWindow(Clone)/Tab/Tab7");
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#1/Back/ItemIcon2D(Clone)");
            Click("ItemToolTip(Clone)/Buttons/Btn3");
            Assert.True(EngineHost.RunUntil(() => ServerItem(F, Clothes).Pos == (ushort)EITEM_EQUIP.ITEM_EQUIP_COSTUME_BODY, 150));
            Assert.Contains("(button) Slots/Slot1/ItemIcon2D(Clone)\n  (button) Slots/Slot9/ItemIcon2D(Clone)", Player.Screen().Replace("\r", ""));
            Click("EquipmentWindow(Clone)/Slots/Slot9/ItemIcon2D(Clone)");
            Click("ItemToolTip(Clone)/Buttons/Btn3");
            Assert.True(EngineHost.RunUntil(() => ServerItem(F, Ring).Pos >= GameServer.Character.BagStart, 150));

            // The consumables tab: at full HP the potion is refused with the code's own notice, and none is used.
            Click("InventoryWindow(Clone)/Tab/Tab3");
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#1/Back/ItemIcon2D(Clone)");
            Assert.Contains("Info/Name: 빨간 물약", Player.Screen());
            Click("ItemToolTip(Clone)/Buttons/Btn3");
            Assert.Contains("Text: HP가 가득 차 있습니다.", Player.Screen());
            Assert.Equal(5, ServerItem(F, Potion).Amount);

            // The warehouse (as an NPC's warehouse button opens it): the potion goes in and comes back.
            Global.WindowMgr.GetActiveWindow<CHeroMenuWindow>(EWINDOW_ID.HeroMenuWindow).OnShowWarehouse(0);
            EngineHost.RunFrames(30);
            Click("InventoryWindow(Clone)/Tab/Tab3");
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#1/Back/ItemIcon2D(Clone)");
            Assert.Contains("Buttons/Btn2/Label: 창고에 넣기", Player.Screen());
            Click("ItemToolTip(Clone)/Buttons/Btn2");
            Assert.True(EngineHost.RunUntil(() => ServerItem(F, Potion).Pos >= 10000 && Player.Screen().Contains("Page: 1 / 40"), 150));
            Click("WarehouseWindow(Clone)/Grid/WarehouseSlotCell(Clone)#1/Back/ItemIcon2D(Clone)");
            Assert.Contains("Buttons/Btn2/Label: 꺼내기", Player.Screen());
            Click("ItemToolTip(Clone)/Buttons/Btn2");
            Assert.True(EngineHost.RunUntil(() => ServerItem(F, Potion).Pos < 60 && Player.Screen().Contains("Page: 0 / 40"), 150));
            Click("WarehouseWindow(Clone)/Grid/WarehouseSlotCell(Clone)#41");
            Assert.Contains("Text: 창고를 10칸 확장하시겠습니까?", Player.Screen());
            Click("MsgBoxPoint(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Page: 0 / 50") && Player.Screen().Contains("Points/Gold: 1,000"), 150));
            lock (F.Server.State.Lock)
                Assert.Equal(50, F.Hero.WarehouseMaxSize);

            // The NPC store (as an NPC's store button asks for its list): nine potions for 10 gold each.
            Global.NetworkMgr.ReqNpcShopItemList(0, 0);
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Buy/Grid/StoreCell(Clone)/Name: 수련자의 검"), 150));
            Click("NpcStoreWindow(Clone)/Buy/Grid/StoreCell(Clone)#1/Buy");
            Assert.True(Player.Command("type NumberBox(Clone)/Count 9", TextWriter.Null));
            Assert.Contains("Price/Total: 90", Player.Screen());
            Click("NumberBox(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => ServerItem(F, Potion).Amount == 14 && Player.Screen().Contains("Points/Gold: 910"), 150));
            Click("NpcStoreWindow(Clone)/Buy/Grid/StoreCell(Clone)#5/Buy");          // the race change ticket, used below
            Click("NumberBox(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.GetItemCount_Inven(Ticket) == 1, 150));

            // Short of gold, the sword is refused (NOTENOUGH_POINT) and nothing changes.
            lock (F.Server.State.Lock)
                F.Hero.Points[GameServer.Server.Gold] = 50;
            Click("NpcStoreWindow(Clone)/Buy/Grid/StoreCell(Clone)#2/Buy");
            Click("NumberBox(Clone)/OK");
            EngineHost.RunFrames(30);
            lock (F.Server.State.Lock)
            {
                Assert.Single(F.Hero.Items.FindAll(i => i.ItemId == Sword));
                Assert.Equal(50, F.Hero.Point(GameServer.Server.Gold));
            }

            // With the gold, the sword costs what the store shows: its 100 and the siege's 5% tax, 104 as the cell reckons it.
            Assert.Contains("Buy/Grid/StoreCell(Clone)/Price: 104", Player.Screen());
            lock (F.Server.State.Lock)
                F.Hero.Points[GameServer.Server.Gold] = 154;
            Click("NpcStoreWindow(Clone)/Buy/Grid/StoreCell(Clone)#2/Buy");
            Click("NumberBox(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.GetItemCount_Inven(Sword) == 2, 150));
            Assert.Equal(50, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            lock (F.Server.State.Lock)
                Assert.Equal(50, F.Hero.Point(GameServer.Server.Gold));

            // Selling the ore back: 3 at 5 gold. The +1 sword first asks (text 2496), the charm too (2493, a talisman),
            // and No keeps each out of the basket.
            Click("NpcStoreWindow(Clone)/Tab/Sell");
            Click("InventoryWindow(Clone)/Tab/Tab2");
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#1/Back/ItemIcon2D(Clone)");
            Assert.Contains("MsgBox(Clone)]\n  Text: 강화된 아이템입니다. 그래도 판매하시겠습니까?", Player.Screen().Replace("\r", ""));
            Click("MsgBox(Clone)/No");
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#3/Back/ItemIcon2D(Clone)");
            Assert.Contains("MsgBox(Clone)]\n  Text: 부적입니다. 그래도 판매하시겠습니까?", Player.Screen().Replace("\r", ""));
            Click("MsgBox(Clone)/No");
            Click("InventoryWindow(Clone)/Tab/Tab4");
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#1/Back/ItemIcon2D(Clone)");
            Assert.Contains("Sell/Gold: 15", Player.Screen());
            Click("NpcStoreWindow(Clone)/SellButton");
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.Find_Inven_DefID(Ore) == null, 150));
            lock (F.Server.State.Lock)
            {
                Assert.DoesNotContain(F.Hero.Items, i => i.ItemId == Ore);
                Assert.Equal(65, F.Hero.Point(GameServer.Server.Gold));
            }

            // The race change ticket from the bag opens the race change window; the change (to 하이보리안) takes the ticket.
            Click("HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/BagButton");
            Click("InventoryWindow(Clone)/Tab/Tab0");
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#3/Back/ItemIcon2D(Clone)");
            Assert.Contains("Info/Name: 종족 변경권", Player.Screen());
            Click("ItemToolTip(Clone)/Buttons/Btn3");
            Click("RaceChangeWindow(Clone)/Race/Race2");
            Click("RaceChangeWindow(Clone)/Send");
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectInfo.m_Race == 3 && Global.ItemMgr.GetItemCount_Inven(Ticket) == 0, 150));
            lock (F.Server.State.Lock)
                Assert.Equal(3, F.Hero.Race);
            Assert.Equal(default(ITEM_INFO), ServerItem(F, Ticket));

            // The bag's next step costs 1000: with 65 gold the client shows the shortage and asks nothing.
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#51");
            Assert.Contains("Value: 1,000", Player.Screen());
            Click("MsgBoxPoint(Clone)/OK");
            Assert.Contains("Text: 골드이(가) 935 부족합니다.", Player.Screen());
            lock (F.Server.State.Lock)
                Assert.Equal(82, F.Hero.InvenMaxSize);

            // The potions' Delete (after its question) deletes the stack for nothing; the answer releases the item lock.
            Click("InventoryWindow(Clone)/Tab/Tab3");
            Click("InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#1/Back/ItemIcon2D(Clone)");
            Click("ItemToolTip(Clone)/Delete");
            Assert.Contains("Text: 아이템을 버리시겠습니까?", Player.Screen());
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.Find_Inven_DefID(Potion) == null && !Global.NetworkMgr.IsNetLock(ENET_LOCK.ITEM), 150));
            Assert.Contains("Text: 빨간 물약을(를) 버렸습니다.", Player.Screen());
            Assert.Equal(default(ITEM_INFO), ServerItem(F, Potion));
            lock (F.Server.State.Lock)
                Assert.Equal(65, F.Hero.Point(GameServer.Server.Gold));
        }
    }

    /// <summary>
    /// The bag's empty-slot search as the client makes it (CItemManager, on the item rows of the data bundle): the first
    /// empty bag slot, a stack of the same item with room for the whole amount, none in a full bag; the equipment slot
    /// an item goes to is its limit row's.
    /// </summary>
    [Fact]
    public void ClientFindsTheFirstEmptySlotOrAStackWithRoom_AndTheItemsEquipmentSlot()
    {
        string Dir = Path.Combine(Player.FindAssets(), "StreamingAssets", "Android", "data", "korea", "datafile_kor.unity3d");
        if (IGlobal.DataMgr.GetItemDef(Sword) == null)
        {
            using (BinaryReader Reader = new BinaryReader(File.OpenRead(Path.Combine(Dir, "itemdef.bytes"))))
                IGlobal.DataMgr.LoadItemDef(Reader);
            using (BinaryReader Reader = new BinaryReader(File.OpenRead(Path.Combine(Dir, "itemlimit.bytes"))))
                IGlobal.DataMgr.LoadItemLimit(Reader);
        }

        CItemManager Items = new CItemManager();
        Items.InvenMaxSize = 36;                        // bag slots 32..35
        Items.CreatItem(new ITEM_INFO { Idx = 1, Pos = 32, ItemId = Sword, Amount = 1 });
        Items.CreatItem(new ITEM_INFO { Idx = 2, Pos = 33, ItemId = Potion, Amount = 98 });
        Items.CreatItem(new ITEM_INFO { Idx = 3, Pos = 35, ItemId = Ore, Amount = 3 });

        ushort Slot;
        Assert.True(Items.EmptySlot_Inven(out Slot));
        Assert.Equal(34, Slot);
        Assert.Equal(1, Items.EmptySlotCount_Inven());
        Assert.True(Items.EmptySlot_Inven(Potion, 1, out Slot));        // 98 + 1 fits the stack of 99
        Assert.Equal(33, Slot);
        Assert.True(Items.EmptySlot_Inven(Potion, 2, out Slot));        // 98 + 2 does not: the empty slot
        Assert.Equal(34, Slot);
        Assert.True(Items.EmptySlot_Inven(Ore, 5, out Slot));
        Assert.Equal(35, Slot);

        Items.CreatItem(new ITEM_INFO { Idx = 4, Pos = 34, ItemId = Armour, Amount = 1 });
        Assert.False(Items.EmptySlot_Inven(out Slot));
        Assert.False(Items.EmptySlot_Inven(Potion, 2, out Slot));
        Assert.Equal(0, Items.EmptySlotCount_Inven());

        // Equipping puts an item into its limit row's slot: the sword into the right weapon, the armour into the body.
        Assert.Equal((ushort)EITEM_EQUIP.ITEM_EQUIP_RWEAPON, Items.FindItem(32).ItemLimit.Value.Equip);
        Assert.Equal((ushort)EITEM_EQUIP.ITEM_EQUIP_BODY, Items.FindItem(34).ItemLimit.Value.Equip);
        Assert.Null(Items.FindItem(33).ItemLimit);
    }

    /// <summary>The server's side of the same rules: a stack with room, else the first free bag slot, else a full bag.</summary>
    [Fact]
    public void ServerStacksOrTakesTheFirstFreeSlot_AndRefusesAFullBag()
    {
        GameServer.Character Hero = new GameServer.Character();
        for (ushort Pos = GameServer.Character.BagStart; Pos < Hero.InvenMaxSize - 1; ++Pos)
            Hero.Items.Add(new ITEM_INFO { Idx = Pos, Pos = Pos, ItemId = Sword, Amount = 1 });
        Hero.Items.RemoveAll(i => i.Pos == 40);

        ITEM_INFO? Potions = Hero.AddToBag(Potion, 98);
        Assert.Equal(40, Potions.Value.Pos);
        Assert.Equal(99, Hero.AddToBag(Potion, 1).Value.Amount);       // onto the stack
        Assert.Equal(Hero.InvenMaxSize - 1, Hero.AddToBag(Potion, 1).Value.Pos);  // the stack is full: the last slot
        Assert.Null(Hero.AddToBag(Ore, 1));                            // the bag is full
        Assert.Equal((short)EITEM_EQUIP.ITEM_EQUIP_CHARM, GameServer.Character.Fact(102).Equip);   // the guardian charm's limit row
        Assert.Equal(-1, Hero.FreePos(GameServer.Character.BagStart, Hero.InvenMaxSize));
        Assert.Equal(GameServer.Character.WarehouseStart, Hero.FreePos(GameServer.Character.WarehouseStart, GameServer.Character.WarehouseStart + 1));
    }
}
