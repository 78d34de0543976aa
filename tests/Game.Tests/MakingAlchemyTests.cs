// The workshop's making and alchemy, and what the inventory still lacked: from the hero menu's factory the making window makes an
// enhance stone from two iron pieces and 100 gold (the item box shows what came and what was used), the magic menu's
// alchemy turns three pieces and 200 gold into an essence, the list then shows the material short and the making
// window refuses the gold it lacks with the code's own notice; the bag's mount and costume tabs list the horse and
// the clothes, and the equipment window's helmet toggle is answered from the server's state. Plus the server's
// alchemy rule.
using System.Collections.Generic;
using System.IO;
using GameServer;
using PacketDataDef;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MakingAlchemyTests
{
    private const string Menu = "click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/";
    private const string Back = "click HeroMenuWindow(Clone)/WindowBack/Top/BackButton";
    private const ushort Stone = 201, Piece = 202, Essence = 203, Clothes = 7005, Horse = 7006, Helm = 104;

    private static void Click(string Line)
    {
        Assert.True(Player.Command(Line, TextWriter.Null), Line);
    }

    private static string Screen()
    {
        return Player.Screen().Replace("\r", "");
    }

    private static int ServerAmount(InField F, ushort ItemId)
    {
        int Amount = 0;
        lock (F.Server.State.Lock)
            foreach (ITEM_INFO i in F.Hero.Items)
                if (i.ItemId == ItemId)
                    Amount += i.Amount;
        return Amount;
    }

    private static ushort ListedItem(CInventoryWindow Inven, int Cell)
    {
        CInvenSlotData Data = (CInvenSlotData)Inven.m_Grid.GetCellData(Cell);
        return Data.m_SlotType == CInvenSlotData.ESlotType.Enable ? Global.ItemMgr.FindItem(Data.m_ItemSlotPos).m_ItemDefID : (ushort)0;
    }

    /// <summary>
    /// Seven iron pieces and 350 gold: making recipe 1 (two pieces, 100 gold) gives a stone; alchemy 202 (three pieces,
    /// 200 gold) an essence; with two pieces and 50 gold left the alchemy list shows the material short and the making
    /// window's own gold check refuses with the shortfall. The mount tab lists only the horse, the costume tab only
    /// the clothes; the helmet toggle hides and shows the helmet through the server's answer (the hero's model leaves the
    /// hidden helm off after a re-entry and, shown again, loads it at the next), the costume shoes' toggle holds after it, and
    /// the hero menu's model follows the costume helm's.
    /// </summary>
    [Fact]
    public void MakingAndAlchemyTakeTheirMaterials_AndTheBagsMountCostumeTabsAndHelmetToggleWork()
    {
        using (InField F = new InField((State, Hero) =>
        {
            Hero.AddToBag(Piece, 7);
            Hero.AddToBag(Clothes, 1);
            Hero.AddToBag(Horse, 1);
            Hero.Items.Add(new ITEM_INFO { Idx = 9201, Pos = (ushort)EITEM_EQUIP.ITEM_EQUIP_HEAD, ItemId = Helm, Amount = 1 });
            Hero.Points[Server.Gold] = 350;
        }))
        {
            // Making: the consumables tab's one recipe, then make once.
            Click("click RightTopWindow(Clone)/Home");
            Click(Menu + "FactoryButton");
            Click(Menu + "Factory/MakeButton");
            Click("click MakingWindow(Clone)/Tabs/Tab1");
            Click("click MakingWindow(Clone)/List/Grid/MakeSlotCell(Clone)/Back/Icon2D(Clone)");
            string Text = Screen();
            Assert.Contains("  Info/Name: 강화석\n", Text);
            Assert.Contains("  Recipe/Mat0/Icon2D(Clone)/Label_TR_BOTTOMINSIDE: 7/2\n  Make/PriceLabel: 100\n  Make/Count: 1\n", Text);
            Click("click MakingWindow(Clone)/Make/MakeBtn");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.GetItemCount_Inven(Stone) == 1, 300));
            EngineHost.RunFrames(10);
            Assert.Equal(5, ServerAmount(F, Piece));
            lock (F.Server.State.Lock)
                Assert.Equal(250, F.Hero.Point(Server.Gold));
            Text = Screen();
            Assert.Contains("[PopUp Root/Camera/PopUpUI/MsgItemBox(Clone)]\n  Text: 철 조각 2개를 사용했습니다.\n"
                + "  Scroll/Grid/MsgItemBoxCell(Clone)/Name: 강화석\n", Text);
            Assert.Contains("Recipe/Mat0/Icon2D(Clone)/Label_TR_BOTTOMINSIDE: 5/2\n", Text);
            Click("click MsgItemBox(Clone)/Yes");

            // Alchemy: the materials tab lists the essence with enough pieces; chosen and made once.
            Click(Back);
            Click(Menu + "MagicButton");
            Click(Menu + "Magic/AlchemyButton");
            Click("click AlchemyWindow(Clone)/Tabs/Tab3");
            Assert.Contains("  List/Grid/AlchemyListCell(Clone)/Name: 정수\n  List/Grid/AlchemyListCell(Clone)/NeedCount: X 3\n"
                + "  List/Grid/AlchemyListCell(Clone)/Check/Label: 재료 충분\n", Screen());
            Click("click AlchemyWindow(Clone)/List/Grid/AlchemyListCell(Clone)");
            Text = Screen();
            Assert.Contains("  Alchemy/Name: 정수\n  Alchemy/PriceLabel: 200\n  Alchemy/Input/Label: 1\n", Text);
            Click("click AlchemyWindow(Clone)/Alchemy/AlchemyBtn");
            Assert.True(EngineHost.RunUntil(() => Global.ItemMgr.GetItemCount_Inven(Essence) == 1, 300));
            EngineHost.RunFrames(10);
            Assert.Equal(2, ServerAmount(F, Piece));
            Assert.Equal(1, ServerAmount(F, Essence));
            lock (F.Server.State.Lock)
                Assert.Equal(50, F.Hero.Point(Server.Gold));
            Assert.Contains("  List/Grid/AlchemyListCell(Clone)/Check/Label: 재료 부족\n", Screen());

            // Making again with two pieces but 50 gold: the window's own check shows the shortfall and sends nothing.
            Click(Back);
            Click(Menu + "FactoryButton");
            Click(Menu + "Factory/MakeButton");
            Click("click MakingWindow(Clone)/Tabs/Tab1");
            Click("click MakingWindow(Clone)/List/Grid/MakeSlotCell(Clone)/Back/Icon2D(Clone)");
            Assert.Contains("Recipe/Mat0/Icon2D(Clone)/Label_TR_BOTTOMINSIDE: 2/2\n", Screen());
            Click("click MakingWindow(Clone)/Make/MakeBtn");
            Assert.Contains("PopUpNoticeWindow(Clone)]\n  Notice/Pos/Template(Clone)/Text: 골드이(가) 50 부족합니다.", Screen());
            EngineHost.RunFrames(90);
            Assert.Equal(2, ServerAmount(F, Piece));
            Assert.Equal(1u, Global.ItemMgr.GetItemCount_Inven(Stone));

            // The bag: the mount tab lists the horse alone, the costume tab the clothes alone.
            Click(Back);
            Click(Menu + "BagButton");
            CInventoryWindow Inven = Global.WindowMgr.GetActiveWindow<CInventoryWindow>(EWINDOW_ID.InventoryWindow);
            Click("click InventoryWindow(Clone)/Tab/Tab6");
            Assert.Equal(Horse, ListedItem(Inven, 0));
            Assert.Equal(0, ListedItem(Inven, 1));
            Click("click InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#1/Back/ItemIcon2D(Clone)");
            Assert.Contains("  Info/Name: 갈색 말\n  Info/Type: 종류 : 탈것\n", Screen());
            Click("click InventoryWindow(Clone)/Tab/Tab7");
            Assert.Equal(Clothes, ListedItem(Inven, 0));
            Assert.Equal(0, ListedItem(Inven, 1));
            Click("click InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#1/Back/ItemIcon2D(Clone)");
            Assert.Contains("  Info/Name: 모험가의 옷\n  Info/Type: 종류 : 의상 갑옷\n", Screen());

            // The equipment window's helmet toggle: the server keeps the option and its answer sets the toggle.
            Click("click EquipmentWindow(Clone)/Visible/Helmet");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("(toggle False) Visible/Helmet"), 150));
            lock (F.Server.State.Lock)
                Assert.Equal((ushort)ECHARACTER_OPTION.EST_NORMAL, F.Hero.Options);
            Assert.True(Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.EST_NORMAL));
            // Re-entering the field (the other channel) the hero's model leaves the hidden helm unloaded (its row has no
            // model, which each load logs); shown again, the next re-entry loads it.
            List<string> Logs = new List<string>();
            Application.LogCallback Keep = (Text, Stack, Type) => { lock (Logs) Logs.Add(Text); };
            System.Action<int> Reenter = Channel =>
            {
                lock (Logs) Logs.Clear();
                Application.logMessageReceivedThreaded += Keep;
                try
                {
                    foreach (string Line in new[] { "click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton", "click RightTopWindow(Clone)/Channel",
                        "click ChannelWindow(Clone)/Grid/ChannelCell(Clone)", "click ChannelWindow(Clone)/Move" })
                        Click(Line);
                    Assert.True(EngineHost.RunUntil(() => Global.ChannelMgr.m_CurChannelNum == Channel && Global.HERO != null
                        && Global.HERO.Unit != null && Global.WindowMgr.Win_Root.m_LoadingWindow == null, 900));
                    EngineHost.RunFrames(30);
                }
                finally { Application.logMessageReceivedThreaded -= Keep; }
                Click("click RightTopWindow(Clone)/Home");
                Click(Menu + "BagButton");
            };
            Reenter(2);
            Assert.DoesNotContain("Model ID is Zero Check -> equipment list", Logs);
            Assert.Contains("(toggle False) Visible/Helmet", Screen());
            Click("click EquipmentWindow(Clone)/Visible/Helmet");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("(toggle True) Visible/Helmet"), 150));
            lock (F.Server.State.Lock)
                Assert.Equal(0, F.Hero.Options);
            Reenter(1);
            Assert.Single(Logs, "Model ID is Zero Check -> equipment list");

            // The costume tab's toggles: the shoes' hiding travels in the 16 option bits and holds after the answer; the
            // hero menu's model follows the costume helm's: shown again, the worn helm is loaded anew on it and on the
            // hero (its row has no model, which each load logs).
            Click("click EquipmentWindow(Clone)/Tab/Normal");
            Click("click EquipmentWindow(Clone)/Visible/CosFoot");
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.ECT_COS_FOOT), 150));
            Assert.Contains("(toggle False) Visible/CosFoot", Screen());
            lock (F.Server.State.Lock)
                Assert.Equal((ushort)ECHARACTER_OPTION.ECT_COS_FOOT, F.Hero.Options);
            Click("click EquipmentWindow(Clone)/Visible/CosHelmet");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("(toggle False) Visible/CosHelmet"), 150));
            lock (Logs) Logs.Clear();
            Application.logMessageReceivedThreaded += Keep;
            try
            {
                Click("click EquipmentWindow(Clone)/Visible/CosHelmet");
                Assert.True(EngineHost.RunUntil(() => Screen().Contains("(toggle True) Visible/CosHelmet"), 150));
            }
            finally { Application.logMessageReceivedThreaded -= Keep; }
            Assert.Equal(new[] { "Model ID is Zero Check -> equipment list", "Model ID is Zero Check -> equipment list" }, Logs);
            Assert.Contains("(toggle False) Visible/CosFoot", Screen());
        }
    }
}

public class MakingAlchemyRuleTests
{
    /// <summary>
    /// The alchemy recipe is named by its material (iron piece 202, as the client asks for it) and takes three pieces
    /// and 200 gold per count: two counts with gold for one are refused and take nothing; one count gives an essence.
    /// </summary>
    [Fact]
    public void AlchemyTakesItsMaterialAndGoldPerCount()
    {
        Character c = new Character();
        c.Items.Add(new ITEM_INFO { Pos = 32, ItemId = 202, Amount = 6 });
        c.Points[Server.Gold] = 300;
        WorkshopRecipe Recipe = Server.Alchemy[0];
        Assert.Equal(202, Recipe.Id);
        List<ITEM_INFO> Changed = new List<ITEM_INFO>();
        Assert.Equal(Server.NOTENOUGH_POINT, Server.Recipe(c, Recipe, 2, Server.DONTALCHEMY_ITEM, Changed));
        Assert.Empty(Changed);
        Assert.Equal(6, c.Items[0].Amount);
        Assert.Equal(0, Server.Recipe(c, Recipe, 1, Server.DONTALCHEMY_ITEM, Changed));
        Assert.Equal(3, c.Items.Find(i => i.ItemId == 202).Amount);
        Assert.Equal(1, c.Items.Find(i => i.ItemId == 203).Amount);
        Assert.Equal(100, c.Point(Server.Gold));
    }
}
