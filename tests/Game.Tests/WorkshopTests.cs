// The item workshop: from the hero menu's blacksmith buttons the workshop opens its tab beside the inventory
// in the tab's mode; a sword picked in the inventory goes into the enhance tab, the enhance button takes the level's
// stone and gold and the stand-in server's answer raises the level, which the tab shows; with too little gold the tab
// shows the code's own shortfall notice and sends nothing. Decompose, descent and extract each take their item and
// show what came of it; the enhance tab's stone button walks the hero to the stone seller's store.
using System.IO;
using PacketDataDef;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class WorkshopTests
{
    private const string Menu = "click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/";
    private const string Slot = "click InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#{0}/Back/ItemIcon2D(Clone)";

    private static void Click(string Line)
    {
        Assert.True(Player.Command(Line, TextWriter.Null), Line);
    }

    /// <summary>
    /// Three swords (item 101, enhance rows 101: each level 1000 gold and one stone 201) in the bag with two stones and
    /// 1500 gold: enhancing the first once takes a stone and 1000 gold and shows level 1 of 3; a second try is refused
    /// by the tab's own gold check with the shortfall (500); its Delete from the bag waits for the enhanced item's warning,
    /// whose No keeps it. The second sword decomposes into two iron pieces, the
    /// enhanced one hands its level down to the third for the last stone, and the third is extracted into an essence.
    /// </summary>
    [Fact]
    public void EnhanceDecomposeDescentAndExtract_TakeTheirItems_AndShowTheirResults()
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
            Click("click RightTopWindow(Clone)/Home");
            Click(Menu + "BlacksmithButton");
            Click(Menu + "Blacksmith/EnhancedButton");
            Click(string.Format(Slot, 1));
            CItem Sword = Global.ItemMgr.FindItem(32);
            string Screen = Player.Screen().Replace("\r", "");
            Assert.Contains("[Game UI Root/Camera/SystemUI/ItemWorkshopWindow(Clone)/Enhanced]\n  NextItem/Icon2D(Clone)/Label_TopLeft: +1\n"
                + "  Need0/Icon2D(Clone)/Label_TR_BOTTOMINSIDE: 2/1\n  Cost: 1000\n  Rate: 성공 확률: 100%\n"
                + "  Current:  / [FFFFFF]강화 단계: 0/3\n  Next:  / [FFFFFF]강화 단계: 1/3", Screen);

            Click("click ItemWorkshopWindow(Clone)/Enhanced/Enhance");
            Assert.True(EngineHost.RunUntil(() => Sword.GetEnhanced() == 1, 300));
            EngineHost.RunFrames(60);
            lock (F.Server.State.Lock)
            {
                Assert.Equal(500, F.Hero.Point(GameServer.Server.Gold));
                Assert.Equal(1, F.Hero.Items.Find(i => i.ItemId == 201).Amount);
            }
            Assert.Equal(500, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Assert.Contains("  Cost: 1000\n  Rate: 성공 확률: 100%\n"
                + "  Current:  / [FFFFFF]강화 단계: 1/3\n  Next:  / [FFFFFF]강화 단계: 2/3", Player.Screen().Replace("\r", ""));

            Click("click ItemWorkshopWindow(Clone)/Enhanced/Enhance");
            Assert.Contains("PopUpNoticeWindow(Clone)]\n  Notice/Pos/Template(Clone)/Text: 골드이(가) 500 부족합니다.", Player.Screen().Replace("\r", ""));
            EngineHost.RunFrames(90);
            Assert.Equal(1, Sword.GetEnhanced());
            lock (F.Server.State.Lock)
                Assert.Equal(1, F.Hero.Items.Find(i => i.Pos == 32).Enhanced);

            // The enhanced sword's Delete from the bag waits for the answer of its warning (text 7237): No keeps it.
            Click("click HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click(Menu + "BagButton");
            Click("click InventoryWindow(Clone)/Tab/Tab2");
            Click(string.Format(Slot, 1));
            Click("click ItemToolTip(Clone)/Delete");
            Click("click MsgBox(Clone)/Yes");
            Assert.Contains("Text: 강화된 아이템입니다. 그래도 버리시겠습니까?", Player.Screen());
            Click("click MsgBox(Clone)/No");
            Assert.Same(Sword, Global.ItemMgr.FindItem(32));
            Click("click ItemToolTip(Clone)/Close");

            // Decompose: the second sword shows what it gives (itemdecompose 101: two iron pieces 202) and goes.
            Click("click HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click(Menu + "Blacksmith/DecomposeButton");
            Click(string.Format(Slot, 2));
            Assert.Contains("ItemWorkshopWindow(Clone)/Decompose]\n  Grid/DecomposeResultCell(Clone)/Name: 철 조각\n"
                + "  Grid/DecomposeResultCell(Clone)/Count: x 2", Player.Screen().Replace("\r", ""));
            Click("click ItemWorkshopWindow(Clone)/Decompose/DecomposeBtn");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.GetItemCount_Inven(202) == 2, 300));
            Assert.Equal(2u, Global.ItemMgr.GetItemCount_Inven(101));
            EngineHost.RunFrames(60);
            Assert.DoesNotContain("DecomposeResultCell(Clone)/Name", Player.Screen());

            // Descent: the enhanced sword (level 1) hands its level down to the third sword for one stone (itemdescent
            // 101); each is taken from the bag by its tool tip's descent buttons (Btn1 the material, Btn3 the target).
            Click("click HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click(Menu + "Blacksmith/DescentButton");
            Click(string.Format(Slot, 1));
            Click("click ItemToolTip(Clone)/Buttons/Btn1");
            Click(string.Format(Slot, 2));
            Click("click ItemToolTip(Clone)/Buttons/Btn3");
            EngineHost.RunFrames(5);
            Assert.Contains("ItemInfo: 견습 검\n  MaterialInfo: 견습 검", Player.Screen().Replace("\r", ""));
            Click("click ItemWorkshopWindow(Clone)/Descent/Descent");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.FindItem(35).GetEnhanced() == 1, 300));
            Assert.Null(Global.ItemMgr.FindItem(32));
            Assert.Equal(0u, Global.ItemMgr.GetItemCount_Inven(201));
            EngineHost.RunFrames(90);
            Assert.DoesNotContain("ItemInfo: 견습 검", Player.Screen());

            // Extract: the sword goes and what it held (item 203) shows in the item box (beside what an earlier box held).
            Click("click HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click(Menu + "FactoryButton");
            Click(Menu + "Factory/ExtractButton");
            Click(string.Format(Slot, 1));
            Click("click ItemWorkshopWindow(Clone)/Extract/ExtractBtn");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.GetItemCount_Inven(203) == 1, 300));
            Assert.Equal(0u, Global.ItemMgr.GetItemCount_Inven(101));
            EngineHost.RunFrames(5);
            string Box = Player.Screen().Replace("\r", "");
            Box = Box.Substring(Box.IndexOf("[PopUp Root/Camera/PopUpUI/MsgItemBox(Clone)]"));
            Assert.Contains("Scroll/Grid/MsgItemBoxCell(Clone)/Name: 정수\n", Box.Substring(0, Box.IndexOf("\n[")));
            Click("click MsgItemBox(Clone)/Yes");

            // The enhance tab's stone button walks the hero to the stone seller (NPC 203), whose store sells the stone.
            Click("click HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click(Menu + "BlacksmithButton");
            Click(Menu + "Blacksmith/EnhancedButton");
            Click("click ItemWorkshopWindow(Clone)/Enhanced/BuyStone");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("NpcWindow(Clone)]\n  Name: 강화석 상인 브론"), 900), Player.Screen());
            Click("click NpcWindow(Clone)/Main/Btn0");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Buy/Grid/StoreCell(Clone)/Name: 강화석"), 300));
            // It also sells the apprentice sword, a second item that descent takes (100 and the siege's tax).
            Assert.Contains("StoreCell(Clone)/Name: 견습 검\n  Buy/Grid/StoreCell(Clone)/Price: 104", Player.Screen().Replace("\r", ""));
            Click("click NpcStoreWindow(Clone)/Buy/Grid/StoreCell(Clone)#4/Buy");
            Click("click NumberBox(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.GetItemCount_Inven(101) == 1, 150));
        }
    }
}
