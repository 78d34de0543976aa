// Growth's name cards, wings, pets, astras and growth plan: the hero's name card shows its name; the hero menu's
// wing button opens the wing window on the wing the character info carries, which is put on, grows for its material
// and gold and is taken off; the pet button opens the pet window on the pet bag, where a pet (its model shown) is put on, reforged with another as its
// material, its message option kept, and summoned; the astra button opens the astras, one of which goes into a quick slot that the server
// registers; the shop's growth plan tab shows the plan and its rewards, and it is bought for gold; the wing's costume tab
// sells a costume for gold, worn once the wing is. The server refuses a wing at its highest grade or without the material,
// gold or cash, a wing costume not sold, above the wing's grade, had or without its price, a pet reforge at the hero's
// level or without a pet as material, and decomposes only pets of the pet bag.
using System.Collections.Generic;
using System.IO;
using PacketDataDef;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GrowthPartsTests
{
    private static void Click(string Path)
    {
        Assert.True(Player.Command("click " + Path, TextWriter.Null), Path);
    }

    /// <summary>
    /// A new character (three iron ores, 1000 gold, two pets, rest exp up to level 10): its wing (grade 1, 0/3) is put on and grows one step for an
    /// ore and 100 gold; the wolf cub is put on and takes the fox cub's 50 exp for 50 gold; the growth plan costs 500 gold, the
    /// wing costume 200.
    /// </summary>
    [Fact]
    public void TheWingIsWornAndGrows_APetIsWornAndReforged_AndTheGrowthPlanIsBought()
    {
        using (InField Field = new InField((State, Hero) =>
        {
            Hero.AddToBag(7004, 3);
            Hero.Points[(ushort)EPOINT_TYPE.GOLD] = 1000;
            Hero.AddPet(9901);
            Hero.AddPet(9902);
            Hero.Lev = 9;
            Hero.RestExp = 900;         // level 9's need
            Hero.RestExpRate = 50;
        }))
        {
            GameServer.Character Hero = Field.Hero;
            // The rest exp taken raises the hero to level 10: the level's achievements (and the growth plan's, 21) move at once.
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("RestExpWindow(Clone)/Req/Option0/Button") != null, 300));
            Click("RestExpWindow(Clone)/Req/Option0/Button");
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("RestExpWindow(Clone)/Ans/OK") != null, 300));
            Click("RestExpWindow(Clone)/Ans/OK");
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectInfo.m_Lev == 10, 300));
            Assert.True(EngineHost.RunUntil(() => Global.AchieveMgr.GetAchieve(21).Value.Progress == 10, 300));
            Assert.Equal(10u, Global.AchieveMgr.GetAchieve(GameServer.Achievements.LEVEL).Value.Progress);
            Assert.Contains("[NameCard] [ABF200]Walker", Player.Screen());      // the hero's name card over it

            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/SummonButton");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Summon/WingButton");
            string Screen = Player.Screen();
            Assert.Contains("WindowBack/Grade: 1단계 (0/3)", Screen);
            Assert.Contains("WindowBack/Ability/WingAbilityCell(Clone)/Label: 물리 공격력 10 → 20", Screen);
            Assert.Contains("GrowingUpOnOffUI/Material/Count: 3/1", Screen);
            Assert.Contains("WindowBack/BtnEquip/Label: 장착", Screen);
            Click("WingWindow(Clone)/WindowBack/BtnEquip");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("WindowBack/BtnEquip/Label: 해제"), 300));
            Click("WingWindow(Clone)/WindowBack/GrowingUpUI/GrowingUpOnOffUI/BtnGrowingUp");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("WindowBack/Grade: 1단계 (1/3)"), 300));
            Screen = Player.Screen();
            Assert.Contains("물리 공격력 12 → 20", Screen);
            Assert.Contains("GrowingUpOnOffUI/Material/Count: 2/1", Screen);
            Assert.Equal(900, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(1, Hero.WingState);
                Assert.Equal(1, Hero.WingExp);
            }
            // Its model (the placeholder bundle of wingdef's model) loaded, `해제` takes it off.
            Click("WingWindow(Clone)/WindowBack/BtnEquip");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("WindowBack/BtnEquip/Label: 장착"), 300));
            lock (Field.Server.State.Lock)
                Assert.Equal(0, Hero.WingState);

            Click("HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/SummonButton");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Summon/PetButton");
            Screen = Player.Screen();
            Assert.Contains("PetList/Count: 2 / 64", Screen);
            Assert.Contains("Management/Info/Name: 아기 늑대", Screen);
            Assert.Contains("Management/Info/Level: Lv.0", Screen);
            // Its model: itemdef's Value, monsterdef 9901's placeholder model.
            Assert.True(EngineHost.RunUntil(() => Global.ViewCharacter.PetModelUnit != null, 300));
            Click("PetWindow(Clone)/Management/Btns/Equip");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Management/Btns/Equip/Label: 해제"), 300));
            // The worn pet's message option travels in the character's 16 option bits and stays on.
            Click("PetWindow(Clone)/Management/Info/Option/Msg");
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectState.IsCharacterOptionFlag(ECHARACTER_OPTION.PET_PET_MSG_OFF), 300));
            Assert.Contains("(toggle True) Management/Info/Option/Msg", Player.Screen());
            lock (Field.Server.State.Lock)
                Assert.Equal((ushort)ECHARACTER_OPTION.PET_PET_MSG_OFF, Hero.Options);
            Click("PetWindow(Clone)/Management/Btns/Reforge");
            Click("PetWindow(Clone)/PetList/Grid/PetCell(Clone)#2/Icon/ItemIcon2D(Clone)");
            Assert.Contains("Reforge/Cost/Label: x50", Player.Screen());
            Click("PetWindow(Clone)/Reforge/Send");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Reforge/Exp: 50 / 100"), 300));
            Assert.Contains("PetList/Count: 1 / 65", Player.Screen());
            Assert.Equal(850, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            lock (Field.Server.State.Lock)
            {
                ITEM_INFO Pet = Hero.Items[Hero.FindItem(GameServer.Character.PetSlot)];
                Assert.Equal(9901, Pet.ItemId);
                Assert.Equal(50u, Pet.Exp);
                Assert.Equal(-1, Hero.FindItem(GameServer.Character.PetBagStart + 1));
            }

            // A pet is summoned for 100 gold.
            Click("PetWindow(Clone)/Tab/Summon");
            Click("PetWindow(Clone)/Summon/Price0/Btn");
            Click("MsgBoxPoint(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Summon/Result/Name: 아기 늑대"), 300));
            Assert.Equal(750, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));

            // The astra the character has goes into the first set's first slot; closing the menu registers the slots.
            Click("HeroMenuWindow(Clone)/WindowBack/Top/BackButton");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/SummonButton");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Summon/AstraButton");
            Assert.Contains("WindowBack/Grid/AstraCell(Clone)/Grade/Label: 1", Player.Screen());
            Click("AstraWindow(Clone)/WindowBack/Grid/AstraCell(Clone)#1");
            Screen = Player.Screen();
            Assert.Contains("WindowBack/ToolTip/Name: 불꽃 별자리", Screen);
            Assert.Contains("WindowBack/ToolTip/Grade: Lv.1", Screen);
            Click("AstraWindow(Clone)/WindowBack/ToolTip/Equip");
            Click("AstraWindow(Clone)/WindowBack/Slots/Slot0/Equip");
            Assert.Contains("WindowBack/Slots/Slot0/Removal/Label: 해제", Player.Screen());
            Click("HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Assert.True(EngineHost.RunUntil(() => { lock (Field.Server.State.Lock) return Hero.AstraSlots.ContainsKey(20); }, 300));
            lock (Field.Server.State.Lock)
                Assert.Equal(9701, Hero.AstraSlots[20]);

            Click("RightTopWindow(Clone)/CashShop");
            Click("ShopWindow(Clone)/Tab/Tab4");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("PriceBig: 500"), 300));
            Assert.Contains("Tab/Tab4/Label: 성장 플랜", Player.Screen());
            // The plan's rewards: the steps of the achievement that product 5's row names.
            Assert.Contains("Grid/AchieveCashListCell(Clone)/Name: 성장 플랜: 레벨 2 달성\n  Grid/AchieveCashListCell(Clone)/Reward0/Amount: 50\n"
                + "  Grid/AchieveCashListCell(Clone)/Recv/Label: 미달성",
                Player.Screen().Replace("\r", ""));
            Click("ShopWindow(Clone)/GrowthPlan/Buy");
            Assert.Contains("ProductName: 성장 플랜", Player.Screen());
            Click("MsgCashShopBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.MILEAGE) == 200, 300));
            Assert.Equal(250, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            // Bought, the plan's list comes again with the plan bought out, and its steps (reached: the hero is at level 10)
            // are taken in turn for 50, 100 and 200 diamonds.
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("LifeTime: 구매 완료"), 300));
            for (int Step = 1; Step <= 3; ++Step)
            {
                Click("ShopWindow(Clone)/GrowthPlan/Grid/AchieveCashListCell(Clone)#" + Step + "/Recv");
                Assert.True(EngineHost.RunUntil(() => Player.Screen().Split("Recv/Label: 받기 완료").Length == Step + 1, 300));
            }
            Assert.True(EngineHost.RunUntil(() => Global.HERO.Money.GetCurrency(EPOINT_TYPE.CASH) == 350, 300));
            lock (Field.Server.State.Lock)
                Assert.Equal(350, Hero.Point((ushort)EPOINT_TYPE.CASH));
            // Its event, bought out, is sent no more: the shop opened again holds none of its category.
            Click("HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Click("RightTopWindow(Clone)/CashShop");
            Assert.False(Global.CashShopMgr.IsEventInfo((ushort)ECASHSHOP_CATEGORY_TYPE.ECSC_GROWTHPLAN));

            // The wing's costume tab sells 천사의 날개 for 200 gold; bought, it is worn once the wing is (not before).
            Click("HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/SummonButton");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Summon/WingButton");
            Click("WingWindow(Clone)/WindowBack/Tab/Costume");
            Assert.Contains("Grid/WingSlotCell(Clone)/Name: 천사의 날개\n  WindowBack/SelectCostumeUI/Grid/WingSlotCell(Clone)/Ability: 하얀 깃털로 꾸민 날개 코스튬.\n"
                + "  WindowBack/SelectCostumeUI/Grid/WingSlotCell(Clone)/BuyCash/Cost: 200", Player.Screen().Replace("\r", ""));
            Click("WingWindow(Clone)/WindowBack/SelectCostumeUI/Grid/WingSlotCell(Clone)/BuyCash");
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Grid/WingSlotCell(Clone)/BuyCash/Label: 장착"), 300));
            Assert.Equal(50, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Click("WingWindow(Clone)/WindowBack/SelectCostumeUI/Grid/WingSlotCell(Clone)/BuyCash");
            Assert.Contains("Text: 날개를 장착해야 코스튬을 입을 수 있습니다.", Player.Screen());
            Click("MsgBox(Clone)/OK");
            Click("WingWindow(Clone)/WindowBack/Tab/Wing");
            Click("WingWindow(Clone)/WindowBack/BtnEquip");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("WindowBack/BtnEquip/Label: 해제"), 300));
            Click("WingWindow(Clone)/WindowBack/Tab/Costume");
            Click("WingWindow(Clone)/WindowBack/SelectCostumeUI/Grid/WingSlotCell(Clone)/BuyCash");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Grid/WingSlotCell(Clone)/BuyCash/Label: 해제"), 300));
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(9802, Hero.WingCostume);
                Assert.Equal(50, Hero.Point((ushort)EPOINT_TYPE.GOLD));
            }
        }
    }
}

/// <summary>The rules the wings and pets rest on, without the engine.</summary>
public class GrowthPartsRuleTests
{
    private static GameServer.Character NewHero()
    {
        GameServer.Character c = new GameServer.Character { Idx = 1, Class = 1, Lev = 5 };
        c.Points[(ushort)EPOINT_TYPE.GOLD] = 1000;
        return c;
    }

    [Fact]
    public void AWingGrowsForItsMaterialAndGold_OrItsGoldAndCash_BelowItsHighestGrade()
    {
        GameServer.Character c = NewHero();
        Assert.Equal(GameServer.WingRtn.NOTENOUGH_ITEM, GameServer.Server.CheckGrowingUpWing(c, false, 1));
        c.AddToBag(7004, 1);
        Assert.Equal(0, GameServer.Server.CheckGrowingUpWing(c, false, 1));
        Assert.Equal(GameServer.WingRtn.NOTENOUGH_ITEM, GameServer.Server.CheckGrowingUpWing(c, false, 3));   // three steps take three ores
        Assert.Equal(GameServer.WingRtn.NOTENOUGH_POINT, GameServer.Server.CheckGrowingUpWing(c, true, 1));     // no cash
        c.Points[(ushort)EPOINT_TYPE.CASH] = 10;
        Assert.Equal(0, GameServer.Server.CheckGrowingUpWing(c, true, 1));
        c.Points[(ushort)EPOINT_TYPE.GOLD] = 99;
        Assert.Equal(GameServer.WingRtn.NOTENOUGH_POINT, GameServer.Server.CheckGrowingUpWing(c, true, 1));
        c.WingGrade = 3;
        Assert.Equal(GameServer.WingRtn.NOMORE_GROWINGUP, GameServer.Server.CheckGrowingUpWing(c, false, 1));
        c.WingGrade = 9;
        Assert.Equal(GameServer.WingRtn.INVALID_WING, GameServer.Server.CheckGrowingUpWing(c, false, 1));
    }

    [Fact]
    public void AWingCostumeIsSoldOnce_ForItsPrice_AtItsGrade()
    {
        GameServer.Character c = NewHero();
        SBootyDEF? Costume = GameServer.Data.Tables.GetBootyDef(9802);
        Assert.Equal(GameServer.WingRtn.INVALID_WING, GameServer.Server.CheckBuyWingCostume(c, GameServer.Data.Tables.GetBootyDef(601)));   // the jelly
        c.Points[(ushort)EPOINT_TYPE.GOLD] = 199;
        Assert.Equal(GameServer.WingRtn.NOTENOUGH_POINT, GameServer.Server.CheckBuyWingCostume(c, Costume));
        c.Points[(ushort)EPOINT_TYPE.GOLD] = 200;
        Assert.Equal(0, GameServer.Server.CheckBuyWingCostume(c, Costume));
        c.WingGrade = 0;
        Assert.Equal(GameServer.WingRtn.CANNOT_BUY, GameServer.Server.CheckBuyWingCostume(c, Costume));
        c.WingGrade = 1;
        c.WingCostumes.Add(9802);
        Assert.Equal(GameServer.WingRtn.ALREADY_EXISTS_WING, GameServer.Server.CheckBuyWingCostume(c, Costume));
    }

    [Fact]
    public void APetTakesOtherPetsExpUpItsLevels_ForAsMuchGold_BelowTheHerosLevel()
    {
        GameServer.Character c = NewHero();
        ushort target = c.AddPet(9901).Value.Pos;
        List<short> mats = new List<short>();
        for (int i = 0; i < 5; ++i)
            mats.Add((short)c.AddPet(9902).Value.Pos);
        List<ITEM_INFO> changed = new List<ITEM_INFO>();
        ITEM_INFO pet;
        Assert.Equal(GameServer.Server.NOTENOUGH_ITEM, GameServer.Server.PetReforge(c, target, new List<short>(), changed, out pet));
        Assert.Equal(GameServer.Server.NOTENOUGH_ITEM, GameServer.Server.PetReforge(c, target, new List<short> { (short)target }, changed, out pet));
        Assert.Equal(0, GameServer.Server.PetReforge(c, target, mats, changed, out pet));     // 250 exp: level 0's 100, then 150 of level 1's 200
        Assert.Equal(1, pet.Lev);
        Assert.Equal(150u, pet.Exp);
        Assert.Equal(5, changed.Count);
        Assert.True(changed.TrueForAll(i => i.Amount == 0));
        Assert.Equal(750, c.Point((ushort)EPOINT_TYPE.GOLD));
        c.Lev = 1;
        mats.Clear();
        mats.Add((short)c.AddPet(9902).Value.Pos);
        Assert.Equal(GameServer.Server.DONTREFORGE_ITEM, GameServer.Server.PetReforge(c, target, mats, changed, out pet));
    }

    [Fact]
    public void SkillSlotsHoldSkillsTheCharacterHas_AstraSlotsAstrasItHas_OncePerSet()
    {
        GameServer.Character c = NewHero();
        QUICKSLOT_INFO[] slots = { new QUICKSLOT_INFO { SlotId = 20, ObjectId = 9701 }, new QUICKSLOT_INFO { SlotId = 23, ObjectId = 9701 },
            new QUICKSLOT_INFO { SlotId = 29, ObjectId = 23 } };
        Assert.Equal(0, GameServer.Server.CheckAstraSlots(c, slots));
        slots[1].SlotId = 21;
        Assert.Equal(GameServer.Server.CANTREGISTER_ASTRA_QUICKSLOT, GameServer.Server.CheckAstraSlots(c, slots));   // twice in one set
        slots[1].ObjectId = 9702;
        Assert.Equal(GameServer.Server.CANTREGISTER_ASTRA_QUICKSLOT, GameServer.Server.CheckAstraSlots(c, slots));   // not had
        slots[1] = new QUICKSLOT_INFO { SlotId = 5, ObjectId = 0 };
        Assert.Equal(GameServer.Server.INVALID_QUICKSLOT, GameServer.Server.CheckAstraSlots(c, slots));

        // The skill slots (0..4, the skill learn window's): the hero's strike (601) or a skill it has learned, or empty.
        QUICKSLOT_INFO[] skills = { new QUICKSLOT_INFO { SlotId = 0, ObjectId = 601 }, new QUICKSLOT_INFO { SlotId = 1, ObjectId = 9101 },
            new QUICKSLOT_INFO { SlotId = 4, ObjectId = 0 } };
        Assert.Equal(GameServer.Server.CANTREGISTER_SKILL_QUICKSLOT, GameServer.Server.CheckAstraSlots(c, skills));
        c.Skills.Add(9101);
        Assert.Equal(0, GameServer.Server.CheckAstraSlots(c, skills));
    }

    [Fact]
    public void PetsAreSummonedInTurnForTheirGold_IntoFreePetBagPositions()
    {
        GameServer.Server server = new GameServer.Server(new GameServer.State(10100, 1, 1));
        GameServer.Character c = NewHero();
        List<ITEM_INFO> pets = new List<ITEM_INFO>();
        Assert.Equal(GameServer.Server.INVALID_ITEM, server.PetGacha(c, 2, 1, pets));
        Assert.Equal(0, server.PetGacha(c, GameServer.Server.PetGachaId, 2, pets));
        Assert.Equal(new ushort[] { 9901, 9902 }, pets.ConvertAll(p => p.ItemId).ToArray());
        Assert.True(pets.TrueForAll(p => GameServer.Character.InPetBag(p.Pos)));
        Assert.Equal(800, c.Point((ushort)EPOINT_TYPE.GOLD));
        Assert.Equal(GameServer.Server.NOTENOUGH_POINT, server.PetGacha(c, GameServer.Server.PetGachaId, 10, pets));
    }

    [Fact]
    public void OnlyPetsOfThePetBagAreDecomposed_EachIntoThreeIronPieces()
    {
        GameServer.Character c = NewHero();
        ushort pet = c.AddPet(9901).Value.Pos;
        ushort ore = c.AddToBag(7004, 1).Value.Pos;
        List<ITEM_INFO> changed = new List<ITEM_INFO>();
        Assert.Equal(GameServer.Server.DONTEXIST_ITEM, GameServer.Server.PetDecompose(c, new List<ushort> { pet, ore }, changed));
        Assert.Equal(0, GameServer.Server.PetDecompose(c, new List<ushort> { pet }, changed));
        Assert.Equal(-1, c.FindItem(pet));
        Assert.Contains(changed, i => i.ItemId == GameServer.Server.PetDecomposeToId && i.Amount == 3);
    }
}
