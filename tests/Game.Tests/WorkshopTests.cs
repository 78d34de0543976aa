// Job 8, the item workshop: the hero's sword goes into the workshop's enhance tab, the enhance button takes the
// level's stone and gold and the stand-in server's answer raises the level, which the tab shows; with too little gold
// the tab shows the code's own shortfall notice and sends nothing.
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using PacketDataDef;
using Xunit;

[Collection("Engine")]
public class WorkshopTests
{
    /// <summary>
    /// A sword (item 101, enhance rows 101: each level 1000 gold and one stone 201) in the bag with two stones and
    /// 1500 gold: enhancing it once takes a stone and 1000 gold and shows level 1 of 3; a second try is refused by
    /// the tab's own gold check with the shortfall (500) and the server's state stays as it was.
    /// </summary>
    [Fact]
    public void EnhanceTakesTheStoneAndGold_RaisesTheLevel_AndShowsTheShortfallWhenGoldIsMissing()
    {
        using (InField F = new InField((State, Hero) =>
        {
            Hero.Items.Add(new ITEM_INFO { Idx = 9001, Pos = 32, ItemId = 101, Amount = 1 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9002, Pos = 33, ItemId = 201, Amount = 2 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9003, Pos = 34, ItemId = 101, Amount = 1 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9004, Pos = 35, ItemId = 101, Amount = 1 });
            Hero.Points[GameServer.Server.Gold] = 1500;
        }))
        {
            // What the hero menu's enhance button (CHeroMenuWindow.OnShowEnhanced) and the inventory's icon click in
            // enhance mode (CInventoryWindow.IconClickEnhancedMode) do.
            CItemWorkshopWindow Workshop = Global.WindowMgr.GetDynamicWindow<CItemWorkshopWindow>(EWINDOW_ID.ItemWorkshopWindow);
            Workshop.SetActiveWindow(true);
            Workshop.OnSetEnhanced();
            CItem Sword = Global.ItemMgr.FindItem(32);
            Workshop.Enhanced.SetItem(Sword);
            EngineHost.RunFrames(5);
            string Screen = Player.Screen();
            Assert.Contains("[Game UI Root/Camera/SystemUI/ItemWorkshopWindow(Clone)/Enhanced]\n  Cost: 1000\n  Rate: 성공 확률: 100%\n"
                + "  Current:  / [FFFFFF]강화 단계: 0/3\n  Next:  / [FFFFFF]강화 단계: 1/3", Screen.Replace("\r", ""));

            Assert.True(Player.Command("click ItemWorkshopWindow(Clone)/Enhanced/Enhance", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Sword.GetEnhanced() == 1, 300));
            EngineHost.RunFrames(90);
            lock (F.Server.State.Lock)
            {
                Assert.Equal(500, F.Hero.Point(GameServer.Server.Gold));
                Assert.Equal(1, F.Hero.Items.Find(i => i.ItemId == 201).Amount);
            }
            Assert.Equal(500, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Assert.Equal(1u, Global.ItemMgr.GetItemCount_Inven(201));
            Assert.Contains("Current:  / [FFFFFF]강화 단계: 1/3", Player.Screen());

            Assert.True(Player.Command("click ItemWorkshopWindow(Clone)/Enhanced/Enhance", TextWriter.Null));
            Assert.Contains("골드이(가) 500 부족합니다.", Player.Screen());
            EngineHost.RunFrames(120);
            Assert.Equal(1, Sword.GetEnhanced());
            lock (F.Server.State.Lock)
                Assert.Equal(1, F.Hero.Items.Find(i => i.Pos == 32).Enhanced);

            // Decompose: the second sword shows what it gives (itemdecompose 101: two iron pieces 202) and goes.
            Assert.True(Player.Command("click ItemWorkshopWindow(Clone)/Tabs/TabDecompose", TextWriter.Null));
            Workshop.Decompose.SetItem(Global.ItemMgr.FindItem(34));
            EngineHost.RunFrames(5);
            Assert.Contains("Grid/DecomposeResultCell(Clone)/Name: 철 조각\n  Grid/DecomposeResultCell(Clone)/Count: x 2", Player.Screen().Replace("\r", ""));
            Assert.True(Player.Command("click ItemWorkshopWindow(Clone)/Decompose/DecomposeBtn", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.GetItemCount_Inven(202) == 2, 300));
            Assert.Equal(2u, Global.ItemMgr.GetItemCount_Inven(101));
            EngineHost.RunFrames(60);
            Assert.DoesNotContain("DecomposeResultCell(Clone)/Name", Player.Screen());

            // Descent: the enhanced sword (level 1) hands its level down to the third sword for one stone (itemdescent 101).
            Assert.True(Player.Command("click ItemWorkshopWindow(Clone)/Tabs/TabDescent", TextWriter.Null));
            Workshop.Descent.SetItem(Sword);
            Workshop.Descent.SetDescentItem(Global.ItemMgr.FindItem(35));
            EngineHost.RunFrames(5);
            Assert.Contains("ItemInfo: 견습 검\n  MaterialInfo: 견습 검", Player.Screen().Replace("\r", ""));
            Assert.True(Player.Command("click ItemWorkshopWindow(Clone)/Descent/Descent", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.FindItem(35).GetEnhanced() == 1, 300));
            Assert.Null(Global.ItemMgr.FindItem(32));
            Assert.Equal(0u, Global.ItemMgr.GetItemCount_Inven(201));
            EngineHost.RunFrames(90);
            Assert.DoesNotContain("ItemInfo: 견습 검", Player.Screen());

            // Extract: the sword goes and what it holds (item 203) shows in the item box.
            Assert.True(Player.Command("click ItemWorkshopWindow(Clone)/Tabs/TabExtract", TextWriter.Null));
            Workshop.Extract.SetItem(Global.ItemMgr.FindItem(35));
            Assert.True(Player.Command("click ItemWorkshopWindow(Clone)/Extract/ExtractBtn", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.GetItemCount_Inven(203) == 1, 300));
            Assert.Equal(0u, Global.ItemMgr.GetItemCount_Inven(101));
            EngineHost.RunFrames(5);
            Assert.Contains("[PopUp Root/Camera/PopUpUI/MsgItemBox(Clone)]\n  Text: 아이템을 받았습니다.\n  Scroll/Grid/MsgItemBoxCell(Clone)/Name: 정수\n", Player.Screen().Replace("\r", ""));
            Assert.True(Player.Command("click MsgItemBox(Clone)/Yes", TextWriter.Null));
        }
    }
}
