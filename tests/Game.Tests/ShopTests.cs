// The cash shop: the shop window (the right top window's shop button) lists the categories of the data rows
// and each category's products that the stand-in server sends; a product sold for points is bought through the
// purchase box and the server; one sold for real money, and the monthly pay's passes, go to the store of the build's
// store type, whose stand-in never initialised: the client's own unpaid path shows, nothing is bought (a ONE store
// build's, after the server's payload, answers unpaid and the purchase is cancelled). A hero of
// level 2 to 20 (the purchase guiding's data row) who comes back after five minutes away, with the rest exp the server
// gives for them, gets the shop's category event (the data's event table) and then the purchase guiding after it,
// whose button opens the shop on the guided product. A hero without a VIP ticket is VIP none. Each monthly pass shows
// its tier's daily reward buttons (GOLD_VIP/PREMIUM_VIP, the character event reward rows of attrib 1/2).
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ShopTests
{
    static string Screen() { return Player.Screen().Replace("\r", ""); }

    [Fact]
    public void ShopCategories_BuyWithPoints_AndTheStorePurchaseStaysUnpaid()
    {
        using (InField Field = new InField((State, Hero) =>
        {
            Hero.Points[(ushort)EPOINT_TYPE.GOLD] = 1000;
            Hero.Points[(ushort)EPOINT_TYPE.CASH] = 50;
            Hero.Lev = 2;       // the purchase guiding's lowest level (the level a new character reaches here)
            Hero.LeftAt = DateTime.UtcNow.AddMinutes(-5);
        }))
        {
            // The rest exp comes first on entry (the event list's answer waits behind it): five minutes away are half a
            // full rest, half of level 2's need of 200; taken, its window hands on to the shop's category event, and that
            // to the purchase guiding of the hero's level: the limited product, 20% off, and its item rows.
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("RestExpWindow(Clone)/Req/Option0/Button") != null, 300));
            Assert.Contains("Req/Exp: 100", Screen());
            Assert.Null(Player.FindPath("CashShopEventWindow(Clone)"));
            Assert.True(Player.Command("click RestExpWindow(Clone)/Req/Option0/Button", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("RestExpWindow(Clone)/Ans/OK") != null, 300));
            Assert.True(Player.Command("click RestExpWindow(Clone)/Ans/OK", TextWriter.Null));
            // First the shop's category event of the data's table (the growth plan's: none of its one purchase made).
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Event/Count"), 300));
            Assert.Contains("CashShopEventWindow(Clone)]\n  Title: 구매 이벤트\n  Event/Bonus: 보상 1배\n  Event/Detail: 성장 플랜 구매 이벤트\n"
                + "  Event/Count: 구매 0/1회", Screen());
            Assert.True(Player.Command("click CashShopEventWindow(Clone)/Close", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("CashShopEventWindow(Clone)/Move") != null, 300));
            EngineHost.RunFrames(30);
            Assert.Contains("CashShopEventWindow(Clone)]\n  Title: 마일리지 상자\n  Guiding/Sale/Value: 20\n  Guiding/Sale/Percent: % 할인", Screen());
            Assert.Contains("PurchaseGuidingItemCell(Clone)/Name: 마일리지 [FFE400]x50", Screen());     // its point row, by name
            Assert.True(Global.CashShopMgr.bPurchaseGuiding);

            // Its button opens the shop (in the hero menu) on the guided product's category.
            Assert.True(Player.Command("click CashShopEventWindow(Clone)/Move", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Name: 마일리지 상자"), 300));
            Assert.Null(Player.FindPath("CashShopEventWindow(Clone)"));
            Assert.Contains("Tab/Tab1/Label: 소모품\n  Tab/Tab2/Label: 다이아", Screen());

            // A limited product sold for 300 of the hero's 1000 gold: bought once of three.
            Assert.Contains("CashShopCell(Clone)/Buy/Price: 300\n  Scroll/Grid/CashShopCell(Clone)/Name: 마일리지 상자\n  Scroll/Grid/CashShopCell(Clone)/BuyCount: 구매 제한 3회 (0/3)", Screen());
            Assert.True(Player.Command("click ShopWindow(Clone)/Scroll/Grid/CashShopCell(Clone)/Buy", TextWriter.Null));
            // The box lists what the product gives: its cashproductitemlist row's 50 mileage.
            Assert.Contains("MsgCashShopBox(Clone)]\n  Scroll/Grid/MsgCashShopCell(Clone)/Amount: x50\n  Title: 상품 구매\n  ProductName: 마일리지 상자", Screen());
            Assert.True(Player.Command("click MsgCashShopBox(Clone)/Scroll/Grid/MsgCashShopCell(Clone)", TextWriter.Null));
            Assert.Contains("GameToolTip(Clone)]\n  Back/Text: 마일리지", Screen());
            Assert.True(Player.Command("click MsgCashShopBox(Clone)/Yes", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("BuyCount: 구매 제한 3회 (1/3)"), 300));
            Assert.Contains("MsgItemBox(Clone)]\n  Text: 아이템을 받았습니다.\n  Scroll/Grid/MsgItemBoxCell(Clone)/Name: 마일리지\n"
                + "  Scroll/Grid/MsgItemBoxCell(Clone)/Count: x50", Screen());       // the product's point, by its pointdef row
            Assert.Equal(50, Global.HERO.Money.GetCurrency(EPOINT_TYPE.MILEAGE));
            Assert.Equal(700, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            lock (Field.Server.State.Lock)
                Assert.Equal(700, Field.Hero.Point((ushort)EPOINT_TYPE.GOLD));
            Assert.True(Player.Command("click MsgItemBox(Clone)/Yes", TextWriter.Null));
            // The hero menu's points: the gold after the purchase, the diamonds (cash) as the server sent them.
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Points/Cristal: 50\n  WindowBack/Top/Points/Gold: 700\n"), 150));

            // Diamonds sold for real money go to the Google store, whose back-end the login created (CIAPGoogle, asked
            // with the server's store key) and whose stand-in never initialised: the client's own message, and nothing
            // reaches the server.
            Assert.NotNull(GameObject.Find("GoogleIAP"));
            Assert.True(Player.Command("click ShopWindow(Clone)/Tab/Tab2", TextWriter.Null));
            Assert.Contains("Name: 다이아 100개", Screen());
            // The diamonds' category holds a character event (its category event row), ready at once: its button takes
            // its gift (the reward rows of its Attrib: five potions, by mail), and it runs again to the day's end.
            Assert.Contains("Scroll/Grid/CashShopCell(Clone)/Buy/Full: 받기\n  Scroll/Grid/CashShopCell(Clone)/Name: 오늘의 선물\n", Screen());
            Assert.True(Player.Command("click ShopWindow(Clone)/Scroll/Grid/CashShopCell(Clone)/Buy", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Scroll/Grid/CashShopCell(Clone)/LifeTime: 남은 시간 : "), 300), Screen());
            lock (Field.Server.State.Lock)
            {
                GameServer.Post Gift = Assert.Single(Field.Server.State.PostsOf(Field.Hero));
                Assert.Equal(new[] { new PacketDataDef.POST_ITEM { Type = (ushort)EPOSTITEM_TYPE.ITEM, ItemId = 7003, Amount = 5 } }, Gift.Items.ToArray());
            }
            Assert.True(Player.Command("click ShopWindow(Clone)/Scroll/Grid/CashShopCell(Clone)#2/Buy", TextWriter.Null));
            Assert.True(Player.Command("click MsgCashShopBox(Clone)/Yes", TextWriter.Null));
            Assert.Contains("[PopUp Root/Camera/PopUpUI/MsgBox(Clone)]\n  Text: 결제 서비스를 사용할 수 없습니다. (Google)", Screen());
            Assert.False(Global.IAPManager.IsInit);
            lock (Field.Server.State.Lock)
                Assert.Equal(700, Field.Hero.Point((ushort)EPOINT_TYPE.GOLD));
            Assert.True(Player.Command("click MsgBox(Clone)/OK", TextWriter.Null));

            // The monthly pay: its two passes, sold for real money the same way.
            Assert.True(Player.Command("click ShopWindow(Clone)/Tab/Tab3", TextWriter.Null));
            Assert.Contains("ShopWindow(Clone)/MounthPay]\n  Date/Buy/PriceBig: 5,500\n  Date/Title: 30일 프리미엄", Screen());
            Assert.Contains("Permanent/Title: 영구 프리미엄", Screen());
            // Each pass shows its reward buttons (the date pass the gold VIP's, the permanent one the premium's): the
            // product's own item first, then the daily rewards of the character event reward rows of its tier (1, 2).
            Assert.Contains("(button) Date/GoldReward/Reward1\n  (button) Permanent/Buy\n  (button) Permanent/PremiumReward/Reward0\n  (button) Permanent/PremiumReward/Reward1", Screen());
            Assert.Null(Player.FindPath("ShopWindow(Clone)/MounthPay/Date/PremiumReward"));
            Assert.Null(Player.FindPath("ShopWindow(Clone)/MounthPay/Permanent/GoldReward"));
            Assert.True(Player.Command("click ShopWindow(Clone)/MounthPay/Date/GoldReward/Reward0", TextWriter.Null));
            Assert.Contains("GameToolTip(Clone)]\n  Back/Text: 다이아", Screen());        // the pass's own 300 diamonds
            Assert.True(Player.Command("click ShopWindow(Clone)/MounthPay/Date/GoldReward/Reward1", TextWriter.Null));
            Assert.Contains("GameToolTip(Clone)]\n  Back/Text: 골드 / [-]물건을 사고 장비를 강화할 때 쓰는 돈.", Screen());     // its pointdef row's tool tip
            Assert.True(Player.Command("click ShopWindow(Clone)/MounthPay/Permanent/PremiumReward/Reward1", TextWriter.Null));
            Assert.Contains("GameToolTip(Clone)]\n  Back/Text: 빨간 물약", Screen());
            Assert.Contains("종류 : 회복약", Screen());
            Assert.True(Player.Command("click ShopWindow(Clone)/MounthPay/Date/Buy", TextWriter.Null));
            Assert.Contains("Title: 월정액 구매\n  ProductName: 30일 프리미엄", Screen());
            Assert.True(Player.Command("click MsgCashShopBox(Clone)/Yes", TextWriter.Null));
            Assert.Contains("Text: 결제 서비스를 사용할 수 없습니다. (Google)", Screen());
            Assert.True(Player.Command("click MsgBox(Clone)/OK", TextWriter.Null));

            // VIP comes from a VIP ticket in the equipment's slot 31 (CItemManager → CVipManager.SetVipType); the server
            // gives this hero none: VIP none, so the passes show their prices (above) and the bag has neither the VIP's
            // store nor its warehouse button. Closing the hero menu ends the guiding chain (no candidate left).
            Assert.False(Global.VipMgr.IsVip());
            Assert.Equal(EVIP_TYPE.NONE, Global.VipMgr.GetVipType());
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => !Global.CashShopMgr.bPurchaseGuiding, 300));
            Assert.Null(Player.FindPath("CashShopEventWindow(Clone)"));
            // The guiding's move released its pop-up (count and back-key entry): the next back key opens the system menu.
            Assert.Equal(0, Global.WindowMgr.GetPopupCount());
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.Contains("SystemMenuWindow(Clone)]", Screen());
            Assert.True(Player.Command("key Escape", TextWriter.Null));
            Assert.True(Player.Command("click RightTopWindow(Clone)/Home", TextWriter.Null));
            Assert.True(Player.Command("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/BagButton", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("InventoryWindow(Clone)/Tab/Tab0") != null, 300));
            Assert.Null(Player.FindPath("InventoryWindow(Clone)/NpcStore"));
            Assert.Null(Player.FindPath("InventoryWindow(Clone)/Warehouse"));

            // A build for the ONE store (the scene's store setting, for the next login, at this test's server): the login
            // creates its back-end, which initialises; the diamonds' purchase asks the server for its payload, the store's
            // stand-in answers unpaid, the client cancels the purchase with the server and shows the store's answer, and
            // the waiting window closes: nothing is bought.
            Global.GameMgr.m_StoreType = EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE;
            Global.GameMgr.m_Addr = "127.0.0.1:" + Field.Port;
            foreach (string Line in new[] { "click RightTopWindow(Clone)/SysMenu", "click SystemMenuWindow(Clone)/WindowBack/Container/Select", "click MsgBox(Clone)/Yes" })
                Assert.True(Player.Command(Line, TextWriter.Null), Line);
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("SelectWindow(Clone)/Back") != null, 300));
            Assert.True(Player.Command("click SelectWindow(Clone)/Back", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("LoginWindow(Clone)/Login/GameStart") != null, 300));
            Assert.True(Player.Command("click LoginWindow(Clone)/Login/GameStart", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("ServerSelectWindow(Clone)/Enter/Start") != null, 300));
            Assert.True(Player.Command("click ServerSelectWindow(Clone)/Enter/Start", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("SelectWindow(Clone)/Start") != null, 300));
            Assert.True(Player.Command("click SelectWindow(Clone)/Start", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("RightTopWindow(Clone)/CashShop") != null && Global.WindowMgr.Win_Root.m_LoadingWindow == null, 900));
            Assert.True(Global.IAPManager.IsInit);
            Assert.True(Player.Command("click RightTopWindow(Clone)/CashShop", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("ShopWindow(Clone)/Tab/Tab2") != null, 300));
            Assert.True(Player.Command("click ShopWindow(Clone)/Tab/Tab2", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Name: 다이아 100개"), 300));
            Assert.True(Player.Command("click ShopWindow(Clone)/Scroll/Grid/CashShopCell(Clone)#2/Buy", TextWriter.Null));
            Assert.True(Player.Command("click MsgCashShopBox(Clone)/Yes", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => !Screen().Contains("PopUpUI/WaitingWindow]"), 300), Screen());
            Assert.Contains("[PopUp Root/Camera/PopUpUI/MsgBox(Clone)]\n  Text: ErrorCode:1 Not paid: no ONE store in this build.", Screen());
            // (A product's second buy while its first payload is saved, under the ONE or the Culture store, asks to restore it.)
            Assert.Equal("완료되지 않은 이전 구매가 있습니다. 복구하시겠습니까?", IGlobal.DataMgr.GetInterFaceText(12068));
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(50, Field.Hero.Point((ushort)EPOINT_TYPE.CASH));
                Assert.False(Field.Hero.ShopBought.ContainsKey(2));
            }
        }
    }
}

/// <summary>The stand-in server's cash shop lists: a category lists its own products; ALL (the shop's first page) lists every
/// product, NON (the growth plan's ask after its purchase) the products that give an achievement (the growth plan).</summary>
public class CashShopListRuleTests
{
    [Fact]
    public void ACategoryListsItsProducts_AllEveryProduct_NonTheGrowthPlan()
    {
        GameServer.Character c = new GameServer.Character();
        c.ShopBought[5] = 1;
        Assert.Equal(new ushort[] { 5 }, GameServer.Server.CashItems(c, (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_GROWTHPLAN).ConvertAll(i => i.ProductId));
        Assert.Equal(1u, GameServer.Server.CashItems(c, (ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_GROWTHPLAN)[0].Count);
        Assert.Equal(GameServer.Server.Products.Length, GameServer.Server.CashItems(c, (ushort)ECASHSHOP_CATEGORY_TYPE.ALL).Count);
        Assert.Equal(new ushort[] { 5 }, GameServer.Server.CashItems(c, (ushort)ECASHSHOP_CATEGORY_TYPE.NON).ConvertAll(i => i.ProductId));
    }

    /// <summary>A character event's gift is taken once a day: an event of the data's rows, not again on the day it was taken.</summary>
    [Fact]
    public void ACharacterEventIsTakenOnceADay()
    {
        GameServer.Character c = new GameServer.Character();
        DateTime Now = new DateTime(2026, 12, 14, 20, 0, 0);
        Assert.Equal((short)EERROR_CODE.INVALID_EVENT, GameServer.Server.CheckCharacterEvent(c, 99, Now));
        Assert.Equal(0, GameServer.Server.CheckCharacterEvent(c, 2, Now));
        c.EventTaken[2] = Now.Date;
        Assert.Equal((short)EERROR_CODE.CANTRECV_EVENTREWARD, GameServer.Server.CheckCharacterEvent(c, 2, Now));
        Assert.Equal(4 * 3600, GameServer.Server.EventTime(c, 2, Now));
        Assert.Equal(0, GameServer.Server.CheckCharacterEvent(c, 2, Now.AddDays(1)));
    }
}
