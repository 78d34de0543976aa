// The workshop's other four parts: reforge, polishing, craft and craft costume, each from the hero menu's
// blacksmith or factory buttons with the inventory beside it in the tab's mode. Reforge takes its charm from its list's tool
// tip (the second time from the bag's item tool tip's equipment menu) and a second charm as material, polishing takes the
// ring picked in the inventory, craft and craft costume an item's option slot and a material's tool tip; each pays its
// gold and shows what came of it, and with the gold spent each shows the code's own message and sends nothing.
using System;
using System.IO;
using PacketDataDef;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class WorkshopOptionsTests
{
    private const string Menu = "click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/";
    private const string Slot = "InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#{0}/Back/ItemIcon2D(Clone)";

    private static void Click(string Line)
    {
        Assert.True(Player.Command(Line, TextWriter.Null), Line);
    }

    /// <summary>Clicks the inventory's first listed icon whose item Which picks (as `#N` counts them).</summary>
    private static void ClickItem(Func<CItem, bool> Which)
    {
        for (int n = 1; ; ++n)
        {
            GameObject Go = Player.FindPath(string.Format(Slot, n));
            Assert.True(Go != null, "the item is not in the inventory's list");
            CItem Item = Go.GetComponent<CItemIcon2D>().m_Item;
            if (Item != null && Which(Item))
            {
                Click("click " + string.Format(Slot, n));
                return;
            }
        }
    }

    private static void ClickItem(ushort ItemId)
    {
        ClickItem(i => i.m_ItemDefID == ItemId && !i.IsLock());
    }

    private static string Screen()
    {
        return Player.Screen().Replace("\r", "");
    }

    private static long Gold()
    {
        return Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD);
    }

    /// <summary>
    /// Three guardian charms (reforge 1: 100 exp a level, 50 exp a charm, 4 gold an exp), a silver ring (polishing 1:
    /// 200 gold, first level +5 physical attack), two iron helms (craft 1: two slots, 200 gold, its ores one of a group) with three iron ores, a
    /// costume (craft 2: 300 gold, its ribbons one of a group) twice with two ribbons, and 900 gold: each part once spends it all; then each refuses.
    /// </summary>
    [Fact]
    public void ReforgePolishingCraftAndCraftCostume_PayTheirGold_ShowTheirResults_AndRefuseWithoutGold()
    {
        using (InField F = new InField((State, Hero) =>
        {
            Hero.Items.Add(new ITEM_INFO { Idx = 9101, Pos = 32, ItemId = 102, Amount = 1 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9102, Pos = 33, ItemId = 102, Amount = 1 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9103, Pos = 34, ItemId = 102, Amount = 1 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9104, Pos = 35, ItemId = 103, Amount = 1 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9105, Pos = 36, ItemId = 104, Amount = 1 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9106, Pos = 37, ItemId = 7004, Amount = 3 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9107, Pos = 38, ItemId = 105, Amount = 1 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9108, Pos = 39, ItemId = 205, Amount = 2 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9109, Pos = 40, ItemId = 105, Amount = 1 });
            Hero.Items.Add(new ITEM_INFO { Idx = 9110, Pos = 41, ItemId = 104, Amount = 1 });
            Hero.Points[GameServer.Server.Gold] = 900;
        }))
        {
            CItem Charm = Global.ItemMgr.FindItem(32), Ring = Global.ItemMgr.FindItem(35), Helm = Global.ItemMgr.FindItem(36),
                Costume = Global.ItemMgr.FindItem(38);

            // Reforge: the charm goes in through its tool tip's 재련 in reforge's own list, a second charm is its material.
            Click("click RightTopWindow(Clone)/Home");
            Click(Menu + "BlacksmithButton");
            Click(Menu + "Blacksmith/ReforgeButton");
            ClickItem(i => i == Charm);
            Click("click ItemToolTip(Clone)/Buttons/Btn2");
            Assert.Contains("ItemWorkshopWindow(Clone)/Reforge]\n  Name: 수호 부적\n  Exp: [FFFFFF]0 / 100\n", Screen());
            ClickItem(102);
            Assert.Contains("  Exp: [FFFFFF]0[00ff00]+50[FFFFFF] / 100\n  Cost: 200\n", Screen());
            Click("click ItemWorkshopWindow(Clone)/Reforge/Reforge");
            Assert.True(EngineHost.RunUntil(() => Charm.GetReforgeExp() == 50, 300));
            EngineHost.RunFrames(90);
            Assert.Contains("  Name: 수호 부적\n  Exp: [FFFFFF]50 / 100\n", Screen());
            Assert.Equal(700, Gold());
            Assert.Equal(2u, Global.ItemMgr.GetItemCount_Inven(102));

            // Polishing: the ring's first polish gives its first ability row.
            Click("click HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click(Menu + "Blacksmith/PolishingButton");
            ClickItem(103);
            Click("click ItemWorkshopWindow(Clone)/Polishing/Polish");
            Assert.True(EngineHost.RunUntil(() => Ring.GetPolishingAbility(EABILITY_NUM.EABILITY_NUM_SLOT0) == 1, 300));
            EngineHost.RunFrames(90);
            Assert.Contains("ItemWorkshopWindow(Clone)/Polishing]\n  Name: 은 반지\n  Material/Icon2D(Clone)/Label_TR_BOTTOMINSIDE: 200\n"
                + "  Grid/PolishingAbilityCell(Clone)/Ability: 물리 공격력 +5\n", Screen());
            Assert.Equal(500, Gold());

            // Craft: the first helm (bag tab) takes an iron ore into its first slot.
            Click("click HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click(Menu + "Blacksmith/CraftButton");
            Click("click ItemWorkshopWindow(Clone)/Craft/Tab1");
            Click("click ItemWorkshopWindow(Clone)/Craft/Grid/CraftCell(Clone)/Slot0/ItemIcon2D(Clone)");
            ClickItem(7004);
            Click("click ItemToolTip(Clone)/Buttons/Btn2");
            Assert.Contains("MsgBoxPoint(Clone)]\n  Title: 조합\n  Text: 200 골드로 철광석을(를) 장착하시겠습니까?\n", Screen());
            Click("click MsgBoxPoint(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Helm.GetOptionItem(0).Value.OptionItemId == 7004, 300));
            EngineHost.RunFrames(60);
            Assert.Equal(300, Gold());
            Assert.Equal(2u, Global.ItemMgr.GetItemCount_Inven(7004));
            // Once its attach tween ends, the filled slot is selected again (shown, its select sprite too).
            Assert.Contains("  (button) Grid/CraftCell(Clone)/Target/ItemIcon2D(Clone)\n  (button) Grid/CraftCell(Clone)/Slot0/ItemIcon2D(Clone)\n"
                + "  (button) Grid/CraftCell(Clone)/Slot1/ItemIcon2D(Clone)\n  (button) Grid/CraftCell(Clone)/Target/ItemIcon2D(Clone)\n", Screen());
            Assert.NotNull(Player.FindPath("Craft/Grid/CraftCell(Clone)/Slot0/ItemIcon2D(Clone)/Sprite_Center_0"));

            // Craft costume: the costume (bag tab: the first of two) takes a ribbon into its first slot.
            Click("click HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click(Menu + "FactoryButton");
            Click(Menu + "Factory/CraftCostumeButton");
            Click("click ItemWorkshopWindow(Clone)/CraftCostume/Tab1");
            Click("click ItemWorkshopWindow(Clone)/CraftCostume/Grid/CraftCostumeCell(Clone)/Slot0/ItemIcon2D(Clone)");
            Click("click InventoryWindow(Clone)/Tab/Tab0");
            ClickItem(205);
            Click("click ItemToolTip(Clone)/Buttons/Btn2");
            Assert.Contains("MsgBoxPoint(Clone)]\n  Title: 코스튬 조합\n  Text: 300 골드로 장식 리본을(를) 장착하시겠습니까?\n", Screen());
            Click("click MsgBoxPoint(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Costume.GetOptionItem(0).Value.OptionItemId == 205, 300));
            EngineHost.RunFrames(60);
            Assert.Equal(0, Gold());
            Assert.Equal(1u, Global.ItemMgr.GetItemCount_Inven(205));
            // Once its attach tween ends, the filled slot is selected again (its select sprite shows).
            Assert.NotNull(Player.FindPath("CraftCostume/Grid/CraftCostumeCell(Clone)/Slot0/ItemIcon2D(Clone)/Sprite_Center_0"));

            // A second ribbon of the same group does not go onto the same costume; without gold each part refuses with
            // its own message and nothing is sent: the second costume's ribbon...
            Click("click ItemWorkshopWindow(Clone)/CraftCostume/Grid/CraftCostumeCell(Clone)#1/Slot1/ItemIcon2D(Clone)");
            ClickItem(205);
            Click("click ItemToolTip(Clone)/Buttons/Btn2");
            Assert.Contains("MsgBox(Clone)]\n  Text: 같은 부위의 장식은 하나만 장착할 수 있습니다.\n", Screen());
            Click("click MsgBox(Clone)/Yes");
            Click("click ItemWorkshopWindow(Clone)/CraftCostume/Grid/CraftCostumeCell(Clone)#2/Slot0/ItemIcon2D(Clone)");
            ClickItem(205);
            Click("click ItemToolTip(Clone)/Buttons/Btn2");
            Assert.Contains("MsgBox(Clone)]\n  Text: 골드가 부족합니다.\n", Screen());
            Click("click MsgBox(Clone)/Yes");
            // ...(as a second ore of its group on the crafted helm) the second helm's ore...
            Click("click HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click(Menu + "BlacksmithButton");
            Click(Menu + "Blacksmith/CraftButton");
            Click("click ItemWorkshopWindow(Clone)/Craft/Tab1");
            Click("click ItemWorkshopWindow(Clone)/Craft/Grid/CraftCell(Clone)#1/Slot1/ItemIcon2D(Clone)");
            ClickItem(7004);
            Click("click ItemToolTip(Clone)/Buttons/Btn2");
            Assert.Contains("MsgBox(Clone)]\n  Text: 같은 종류의 옵션은 하나만 장착할 수 있습니다.\n", Screen());
            Click("click MsgBox(Clone)/OK");
            Click("click ItemWorkshopWindow(Clone)/Craft/Grid/CraftCell(Clone)#2/Slot0/ItemIcon2D(Clone)");
            ClickItem(7004);
            Click("click ItemToolTip(Clone)/Buttons/Btn2");
            Assert.Contains("MsgBox(Clone)]\n  Text: 골드가 부족합니다.\n", Screen());
            Click("click MsgBox(Clone)/OK");
            // ...the ring's second polish...
            Click("click HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click(Menu + "Blacksmith/PolishingButton");
            ClickItem(103);
            Click("click ItemWorkshopWindow(Clone)/Polishing/Polish");
            Assert.Contains("PopUpNoticeWindow(Clone)]\n  Notice/Pos/Template(Clone)/Text: 골드이(가) 200 부족합니다.", Screen());
            // ...and the charm's second reforge.
            EngineHost.RunFrames(90);
            Click("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Click("click RightTopWindow(Clone)/Home");
            Click(Menu + "BagButton");
            ClickItem(i => i == Charm);
            Click("click ItemToolTip(Clone)/Buttons/Btn0");
            Click("click ItemWorkshopMenuWindow(Clone)/Back/Reforge");
            Click("click ItemWorkshopMenuWindow(Clone)/Back/Close");
            ClickItem(102);
            Click("click ItemWorkshopWindow(Clone)/Reforge/Reforge");
            Assert.Contains("PopUpNoticeWindow(Clone)]\n  Notice/Pos/Template(Clone)/Text: 골드이(가) 200 부족합니다.", Screen());
            EngineHost.RunFrames(90);
            Assert.Equal(0, Helm.GetOptionItem(1).Value.OptionItemId);
            Assert.Equal(0, Global.ItemMgr.FindItem(41).GetOptionItem(0).Value.OptionItemId);
            Assert.Equal(1, Ring.GetPolishingAbilityCount());
            lock (F.Server.State.Lock)
            {
                Assert.Equal(0, F.Hero.Point(GameServer.Server.Gold));
                Assert.Equal(2, F.Hero.Items.FindAll(i => i.ItemId == 102).Count);
                Assert.Equal(50u, F.Hero.Items.Find(i => i.Pos == 32).Exp);
                Assert.Equal(1u, F.Hero.Items.Find(i => i.Pos == 35).Ability);
                Assert.Equal(7004, F.Hero.Items.Find(i => i.Pos == 36).Option0);
                Assert.Equal(205, F.Hero.Items.Find(i => i.Pos == 38).Option0);
            }
        }
    }
}
