// Job 15, the cash shop: the shop window (the right top window's shop button) lists the categories of the data rows
// and each category's products that the stand-in server sends; a product sold for points is bought through the
// purchase box and the server; one sold for real money, and the monthly pay's passes, go to the store of the build's
// store type, whose stand-in never initialised: the client's own unpaid path shows, nothing is bought.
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
        using (InField Field = new InField((State, Hero) => Hero.Points[(ushort)EPOINT_TYPE.GOLD] = 1000))
        {
            // The right top window's shop button opens the window on all categories.
            Assert.True(Player.Command("click RightTopWindow(Clone)/CashShop", TextWriter.Null));
            Assert.Contains("Tab/Tab1/Label: 소모품\n  Tab/Tab2/Label: 다이아", Screen());

            // A limited product sold for 300 of the hero's 1000 gold: bought once of three.
            Assert.True(Player.Command("click ShopWindow(Clone)/Tab/Tab1", TextWriter.Null));
            Assert.Contains("CashShopCell(Clone)/Buy/Price: 300\n  Scroll/Grid/CashShopCell(Clone)/Name: 마일리지 상자\n  Scroll/Grid/CashShopCell(Clone)/BuyCount: 구매 제한 3회 (0/3)", Screen());
            Assert.True(Player.Command("click ShopWindow(Clone)/Scroll/Grid/CashShopCell(Clone)/Buy", TextWriter.Null));
            Assert.Contains("ProductName: 마일리지 상자", Screen());
            Assert.True(Player.Command("click MsgCashShopBox(Clone)/Yes", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("BuyCount: 구매 제한 3회 (1/3)"), 300));
            Assert.Contains("MsgItemBox(Clone)]\n  Text: 아이템을 받았습니다.", Screen());
            Assert.Equal(50, Global.HERO.Money.GetCurrency(EPOINT_TYPE.MILEAGE));
            Assert.Equal(700, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            lock (Field.Server.State.Lock)
                Assert.Equal(700, Field.Hero.Point((ushort)EPOINT_TYPE.GOLD));
            Assert.True(Player.Command("click MsgItemBox(Clone)/Yes", TextWriter.Null));

            // Diamonds sold for real money go to the Google store, whose stand-in never initialised: the client's
            // own message, and nothing reaches the server.
            Assert.True(Player.Command("click ShopWindow(Clone)/Tab/Tab2", TextWriter.Null));
            Assert.Contains("Name: 다이아 100개", Screen());
            Assert.True(Player.Command("click ShopWindow(Clone)/Scroll/Grid/CashShopCell(Clone)/Buy", TextWriter.Null));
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
            Assert.True(Player.Command("click ShopWindow(Clone)/MounthPay/Date/Buy", TextWriter.Null));
            Assert.Contains("Title: 월정액 구매\n  ProductName: 30일 프리미엄", Screen());
            Assert.True(Player.Command("click MsgCashShopBox(Clone)/Yes", TextWriter.Null));
            Assert.Contains("Text: 결제 서비스를 사용할 수 없습니다. (Google)", Screen());
            Assert.False(Global.VipMgr.IsVip());
        }
    }
}
