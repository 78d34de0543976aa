// Growth: on entering the field the rest exp waiting is received; the hero status window shows the character's
// level, class, race, exp and the stats the stand-in server sends (its class's base plus growth per level, scaled and
// formatted by the interface texts); the skill learn window learns the first step of the class's skill group for the
// skill points and gold of its row and registers it on the skill bar, and its reset gives the points back; the monster collection raises a monster's level for cash; the transform window
// registers a transform the hero has, which the bottom window's transform button takes once the exp gained has filled the TP. The server refuses a skill of another class, a step above the hero's level, a
// learn without enough points or gold, a collection level past the highest or without the cash, and a transform the
// hero does not have.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GrowthTests
{
    /// <summary>
    /// A level 3 warrior with 40 rest exp waiting takes it as it is; the status window shows its level, class, race, exp
    /// and stats (physical attack 20 + 4 a level, critical 5%); the skill learn window offers 강타 (step 1 of 2), its level-up button asks, and the server's answer makes it
    /// learned (1/2, the next step's costs) and takes 1 skill point and 100 gold, and its slot registration puts it on W; the monster collection's first monster
    /// goes to level 1 for 10 cash; the transform it has is registered and, the rest exp having filled its TP (60 + 40),
    /// taken; another character's info shows with its gear score and worn item; at level 5 (the exp booster) the skill's
    /// second step moves W to it, and its reset gives both steps' points back and empties W.
    /// </summary>
    [Fact]
    public void RestExpIsTaken_HeroStatusShowsTheStats_ASkillIsLearned_AMonsterCollected_AndATransformRegistered()
    {
        ulong Other = 0;
        using (InField Field = new InField((State, Hero) =>
        {
            Hero.Lev = 3;
            Hero.Points[(ushort)EPOINT_TYPE.GOLD] = 1000;
            Hero.Points[(ushort)EPOINT_TYPE.CASH] = 100;
            Hero.RestExp = 40;
            Hero.RestExpRate = 50;
            Hero.Tp = 60;
            Hero.Points[(ushort)EPOINT_TYPE.POINT_EXPBOOSTER] = 100;       // the exp booster's gauge full
            bool Inserted;
            GameServer.Character Friend = State.AddCharacter(State.GetAccount(State.Accounts[0].SId, "friend", out Inserted), 1);
            Friend.Name = "Friend";
            Friend.Race = 2;
            Friend.Class = 3;
            Friend.Lev = 7;
            Friend.Skills.Add(9301);
            Friend.Items.Add(new PacketDataDef.ITEM_INFO { Idx = 99001, Pos = (ushort)GameServer.Character.Fact(7002).Equip, ItemId = 7002, Amount = 1 });
            Friend.Items.Add(new PacketDataDef.ITEM_INFO { Idx = 99002, Pos = GameServer.Character.PetSlot, ItemId = 9901, Amount = 1 });
            Other = Friend.Idx;
        }))
        {
            GameServer.Character Hero = Field.Hero;

            // The rest exp waiting on entry: taken as it is (the free way), it is the hero's exp.
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("RestExpWindow(Clone)/Req/Option0/Button") != null, 300));
            string Screen = Player.Screen();
            Assert.Contains("Req/Exp: 40", Screen);
            Assert.Contains("Req/Option0/Price: 무료", Screen);
            Assert.Contains("Req/Option0/Button/Label: 100% 받기", Screen);
            Assert.Contains("Req/Option1/Button/Label: 150% 받기", Screen);
            Assert.Contains("Req/Option1/Exp: 60", Screen);
            Assert.True(Player.Command("click RestExpWindow(Clone)/Req/Option0/Button", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("RestExpWindow(Clone)/Ans/OK") != null, 300));
            Assert.Contains("Ans/Exp: 40", Player.Screen());
            Assert.True(Player.Command("click RestExpWindow(Clone)/Ans/OK", TextWriter.Null));
            Assert.Equal(40ul, Global.HERO.ObjectInfo.m_Exp);
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectStatus.m_TP == 100, 300));      // the exp gained fills the TP
            lock (Field.Server.State.Lock)
                Assert.Equal(0, Hero.RestExp);

            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectStatusEx.GetStatus(ESTATUS_TYPE.PHYATTACK) > 0, 300));
            Assert.NotNull(Global.WindowMgr.GetDynamicWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow));
            EngineHost.RunFrames(2);
            Screen = Player.Screen();
            Assert.Contains("Level: 레벨 : 3", Screen);
            Assert.Contains("Exp: 경험치 : 40 / 300", Screen);        // level 3's need
            Assert.Contains("Class: 직업 : 전사", Screen);
            Assert.Contains("Race: 종족 : 켄타우르", Screen);
            Assert.Contains("Text: 물리 공격력 28", Screen);
            Assert.Contains("Text: 치명타 확률 5%", Screen);
            Global.WindowMgr.GetDynamicWindow<CHeroStatusWindow>(EWINDOW_ID.HeroStatusWindow).SetActiveWindow(false);

            Assert.NotNull(Global.WindowMgr.GetDynamicWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow));
            EngineHost.RunFrames(2);
            Screen = Player.Screen();
            Assert.Contains("Info/Name: 강타 Lv.1", Screen);
            Assert.Contains("Active/Icon0/Count: 0/2", Screen);
            Assert.True(Player.Command("click SkilllearnWindow(Clone)/LvUp", TextWriter.Null));
            Assert.Contains("강타을(를) 배우시겠습니까? (골드 100, 스킬 포인트 1)", Player.Screen());
            Assert.True(Player.Command("click MsgBox(Clone)/Yes", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.SkillMgr.IsHeroSkillLearnList(9101), 300));
            EngineHost.RunFrames(2);
            Screen = Player.Screen();
            Assert.Contains("Active/Icon0/Count: 1/2", Screen);
            Assert.Contains("LvUp/Label: 레벨 업", Screen);
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(new ushort[] { 9101 }, Hero.Skills.ToArray());
                Assert.Equal(1, Hero.Point((ushort)EPOINT_TYPE.SKILL));          // level 3's two, less one
                Assert.Equal(900, Hero.Point((ushort)EPOINT_TYPE.GOLD));
            }
            Assert.Equal(900, Global.HERO.Money.GetCurrency(EPOINT_TYPE.GOLD));
            Assert.Equal(1, Global.HERO.Money.GetCurrency(EPOINT_TYPE.SKILL));
            // The learned skill registered on the skill bar's W (quick slot 1): the server keeps it.
            foreach (string Button in new[] { "BuiltInBtn", "Active/Icon0", "BuiltIn/Slot1", "BuiltIn/OK" })
                Assert.True(Player.Command("click SkilllearnWindow(Clone)/" + Button, TextWriter.Null), Button);
            Assert.True(EngineHost.RunUntil(() => { lock (Field.Server.State.Lock) return Hero.AstraSlots.ContainsKey(1); }, 300));
            lock (Field.Server.State.Lock)
                Assert.Equal(9101, Hero.AstraSlots[1]);
            Global.WindowMgr.GetDynamicWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow).SetActiveWindow(false);

            // The monster collection of field 1000: 들쥐 from level 0 to 1 for 10 cash (the next level asks 20).
            Assert.NotNull(Global.WindowMgr.GetDynamicWindow<CMonsterCollectWindow>(EWINDOW_ID.MonsterCollectWindow));
            EngineHost.RunFrames(2);
            Screen = Player.Screen();
            Assert.Contains("Maps/MonsterCollectMapCell(Clone)/Label: 초원", Screen);
            Assert.Contains("Grid/MonsterCollectCell(Clone)/Exp/Label: 0 / 10\n  Grid/MonsterCollectCell(Clone)/Cur: 현재 효과 없음\n  Grid/MonsterCollectCell(Clone)/Next: 다음 효과 없음\n  Grid/MonsterCollectCell(Clone)/Name: 들쥐", Screen.Replace("\r", ""));
            Assert.True(Player.Command("click MonsterCollectWindow(Clone)/Grid/MonsterCollectCell(Clone)", TextWriter.Null));
            Assert.Contains("LevelUp/Price: 10", Player.Screen());
            Assert.True(Player.Command("click MonsterCollectWindow(Clone)/LevelUp/OK", TextWriter.Null));
            Assert.Contains("Text: 들쥐의 도감 레벨을 올리시겠습니까?", Player.Screen());
            Assert.True(Player.Command("click MsgBoxPoint(Clone)/OK", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.BootyMgr.GetBooty(9501) != null, 300));
            EngineHost.RunFrames(2);
            Screen = Player.Screen();
            Assert.Contains("Grid/MonsterCollectCell(Clone)/Exp/Label: 0 / 20", Screen);
            Assert.Contains("LevelUp/Price: 20", Screen);
            Assert.Equal(90, Global.HERO.Money.GetCurrency(EPOINT_TYPE.CASH));
            lock (Field.Server.State.Lock)
                Assert.Equal(1, Hero.Collection[9501]);
            Global.WindowMgr.GetDynamicWindow<CMonsterCollectWindow>(EWINDOW_ID.MonsterCollectWindow).SetActiveWindow(false);

            // Its sell box (as the territory's sell button opens it), the count cleared and OK pressed: one is sold at its price.
            ushort SoldCount = 0;
            long SoldPrice = -1;
            CNumberBox SellBox = Global.WindowMgr.CreateNumberBox(9501, null, (Count, Price) => { SoldCount = Count; SoldPrice = Price; });
            SellBox.m_CountInput.value = string.Empty;
            Assert.True(Player.Command("click NumberBox(Clone)/OK", TextWriter.Null));
            Assert.Equal(1, SoldCount);
            Assert.Equal(Global.BootyMgr.GetBooty(9501).Def.Value.Price, SoldPrice);
            Assert.DoesNotContain("NumberBox(Clone)", Player.Screen());

            // None registered yet, the transform button gets the server's refusal and its text (1900).
            Assert.True(Player.Command("click BottomWindow(Clone)/Transform/Button", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Text: 등록된 변신이 없습니다."), 300));

            // The transform the new character has (불의 정령, level 1) is registered; the other is not had.
            Assert.NotNull(Global.WindowMgr.GetDynamicWindow<CTransformWindow>(EWINDOW_ID.TransformWindow));
            EngineHost.RunFrames(2);
            Screen = Player.Screen();
            Assert.Contains("Grid/TransformCell(Clone)/Name: 불의 정령\n  Grid/TransformCell(Clone)/Level: Lv.1\n  Grid/TransformCell(Clone)/SelectBtn/Label: 등록", Screen.Replace("\r", ""));
            Assert.Contains("Grid/TransformCell(Clone)/Name: 물의 정령", Screen);
            Assert.True(Player.Command("click TransformWindow(Clone)/Grid/TransformCell(Clone)/SelectBtn", TextWriter.Null));
            Assert.Contains("Text: 불의 정령을(를) 등록하시겠습니까?", Player.Screen());
            Assert.True(Player.Command("click MsgBox(Clone)/Yes", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectInfo.m_TransformId == 9601, 300));
            EngineHost.RunFrames(2);
            Assert.Contains("Grid/TransformCell(Clone)/Select/Label: 등록됨", Player.Screen());
            lock (Field.Server.State.Lock)
                Assert.Equal(9601, Hero.TransformId);
            Global.WindowMgr.GetDynamicWindow<CTransformWindow>(EWINDOW_ID.TransformWindow).SetActiveWindow(false);
            // The transforms are open (no limit row holds them back): the bottom window shows its transform button.
            Assert.Contains("(button) Transform/Button", Player.Screen());

            // The bottom window's transform button with full TP: the server's answer transforms the hero into the
            // registered transform, and the TP is spent.
            Assert.True(Player.Command("click BottomWindow(Clone)/Transform/Button", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectState.IsTransform, 300));
            Assert.Equal(0, Global.HERO.ObjectStatus.m_TP);
            lock (Field.Server.State.Lock)
                Assert.True(Hero.Transformed);

            // Another character's info (as the player view asks it): its name, level and gear score.
            Assert.True(Global.NetworkMgr.ReqViewCharacterInfo(Other));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("CharacterInfoWindow(Clone)/Close") != null, 300));
            // Its gear score is the hero menu's (10 a level and its skill's 10), its worn armour (position 1, the body)
            // shows in the body's slot, Top, and its worn pet (position 30) in the Charm slot, and in no other.
            Assert.Contains("Info: Friend / Lv.7 /  / [FFBB00]전투력 80\n", Player.Screen().Replace("\r", ""));
            Assert.Contains("(toggle True) Tab\n  (button) Equip/Top/ItemIcon2D(Clone)\n  (button) Equip/Charm/ItemIcon2D(Clone)\n  (button) Close", Player.Screen().Replace("\r", ""));
            // The pet's tool tip names its type (text 7200 + its sub-type 1100).
            Assert.True(Player.Command("click CharacterInfoWindow(Clone)/Equip/Charm/ItemIcon2D(Clone)", TextWriter.Null));
            Assert.Contains("Info/Type: 종류 : 펫", Player.Screen());
            Assert.True(Player.Command("click ItemToolTip(Clone)/Close", TextWriter.Null));
            Assert.True(Player.Command("click CharacterInfoWindow(Clone)/Close", TextWriter.Null));
            Assert.Null(Player.FindPath("CharacterInfoWindow(Clone)/Close"));

            // A scene change after the learn, whose sound (9011) the scene's change releases by its file-list row: the
            // channel change leaves the loading window for the field.
            foreach (string Line in new[] { "click RightTopWindow(Clone)/Channel", "click ChannelWindow(Clone)/Grid/ChannelCell(Clone)", "click ChannelWindow(Clone)/Move" })
                Assert.True(Player.Command(Line, TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.ChannelMgr.m_CurChannelNum == 2 && Global.HERO != null && Global.HERO.Unit != null
                && Global.WindowMgr.Win_Root.m_LoadingWindow == null, 900));

            // The exp booster, its gauge full: its button asks (text 995), and the server takes the pointuse row's 100 booster
            // points and gives the 1000 exp they buy (level 3 and 40 exp: level 5 and 340); empty, the button asks nothing.
            EngineHost.RunFrames(30);
            Assert.Contains("(bar) Bottom/ExpBooster: 1.00", Player.Screen());
            Assert.True(Player.Command("click HeroStateWindow(Clone)/Bottom/ExpBooster", TextWriter.Null));
            Assert.Contains("MsgBox(Clone)]\n  Text: 경험치 부스터를 사용하여 경험치를 받습니다.", Player.Screen().Replace("\r", ""));
            Assert.True(Player.Command("click MsgBox(Clone)/OK", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Level: Lv.5"), 300), Player.Screen());
            Assert.Contains("(bar) Bottom/ExpBooster: 0.00", Player.Screen());
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(0, Hero.Point((ushort)EPOINT_TYPE.POINT_EXPBOOSTER));
                Assert.Equal(340, Hero.Exp);
            }
            Assert.True(Player.Command("click HeroStateWindow(Clone)/Bottom/ExpBooster", TextWriter.Null));
            Assert.Null(Player.FindPath("MsgBox(Clone)/OK"));

            // At level 5 the skill's second step: the server's answer moves W to it. Its reset (asked first) forgets it,
            // gives the points of both steps back, empties W and takes its gear score off; no waiting window stays.
            Global.WindowMgr.GetDynamicWindow<CSkilllearnWindow>(EWINDOW_ID.SkilllearnWindow).SetActiveWindow(true);
            EngineHost.RunFrames(2);
            foreach (string Button in new[] { "Active/Icon0", "LvUp" })
                Assert.True(Player.Command("click SkilllearnWindow(Clone)/" + Button, TextWriter.Null), Button);
            Assert.True(Player.Command("click MsgBox(Clone)/Yes", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.SkillMgr.IsHeroSkillLearnList(9102), 300));
            Assert.Equal(9102, Global.SlotMgr.GetQuickSkillSLotList()[(EQUICK_SLOT)1].m_SlotInfo.ObjectId);
            lock (Field.Server.State.Lock)
                Assert.Equal(9102, Hero.AstraSlots[1]);
            Assert.True(Player.Command("click SkilllearnWindow(Clone)/Reset", TextWriter.Null));
            Assert.Contains("Text: 스킬을 초기화하시겠습니까?", Player.Screen());
            Assert.True(Player.Command("click MsgBox(Clone)/Yes", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => !Global.SkillMgr.IsHeroSkillLearnList(9102), 300));
            EngineHost.RunFrames(2);
            Screen = Player.Screen();
            Assert.Contains("Active/Icon0/Count: 0/2", Screen);
            Assert.DoesNotContain("WaitingWindow]", Screen);
            Assert.Equal(4, Global.HERO.Money.GetCurrency(EPOINT_TYPE.SKILL));
            Assert.False(Global.SlotMgr.IsAddSkillSlot(9102));
            Assert.Equal(0u, Global.HERO.ObjectStatus.SkillScore);
            lock (Field.Server.State.Lock)
            {
                Assert.Empty(Hero.Skills);
                Assert.Equal(4, Hero.Point((ushort)EPOINT_TYPE.SKILL));      // level 5's four
                Assert.Equal(0, Hero.AstraSlots[1]);
            }
        }
    }

    /// <summary>The stats are the class's base plus its growth for each level above the first.</summary>
    [Fact]
    public void StatsAreTheClassBasePlusGrowthPerLevel()
    {
        GameServer.Character Warrior = new GameServer.Character { Idx = 7, Class = 1, Lev = 1 };
        PacketDef.SYN_CHARACTERSTAT Stat = GameServer.Server.Stats(Warrior);
        Assert.Equal(7u, Stat.Id);
        Assert.Equal(new float[] { 20, 15, 5, 10, 100, 50 }, new[] { Stat.PhyAttack, Stat.PhyDefense, Stat.MagAttack, Stat.MagDefense, Stat.Hit, Stat.Dodge });
        Warrior.Lev = 10;
        Stat = GameServer.Server.Stats(Warrior);
        Assert.Equal(new float[] { 56, 42, 14, 28, 118, 59 }, new[] { Stat.PhyAttack, Stat.PhyDefense, Stat.MagAttack, Stat.MagDefense, Stat.Hit, Stat.Dodge });
        GameServer.Character Mage = new GameServer.Character { Class = 3, Lev = 2 };
        Assert.Equal(27f, GameServer.Server.Stats(Mage).MagAttack);
        Assert.Equal(0.05f, GameServer.Server.Stats(Mage).Critical);

        Mage.Skills.Add(9301);
        PacketDef.SYN_CHARACTERGEARSCORE Score = GameServer.Server.GearScore(Mage);
        Assert.Equal(20u, Score.LevScore);
        Assert.Equal(10u, Score.SkillScore);
    }

    /// <summary>
    /// Exp raises the level at each level's need (100 a level, the maxpointlist rows), carries the rest and gives a skill
    /// point a level, up to the highest level; it fills the TP up to 100. A whole minute logged out gives 10% of a full
    /// rest: the rate's share of the level's need. A transform needs a registered one, full TP and none under way.
    /// </summary>
    [Fact]
    public void ExpRaisesTheLevelAndFillsTheTp_RestComesOfTimeAway_ATransformNeedsFullTp()
    {
        GameServer.Character Hero = new GameServer.Character();
        Assert.Equal(100, GameServer.Levels.Need(1));
        GameServer.Levels.Gain(Hero, 350);
        Assert.Equal(new long[] { 3, 50, 2, 100 }, new long[] { Hero.Lev, Hero.Exp, Hero.Point((ushort)EPOINT_TYPE.SKILL), Hero.Tp });
        Hero.Lev = 30;
        GameServer.Levels.Gain(Hero, 5000);
        Assert.Equal(new long[] { 30, 3000 }, new long[] { Hero.Lev, Hero.Exp });      // the highest level stops at its need

        GameServer.Character Rested = new GameServer.Character { Lev = 2 };
        GameServer.Levels.Rest(Rested, TimeSpan.FromSeconds(50));
        Assert.Equal(0, Rested.RestExp);
        GameServer.Levels.Rest(Rested, TimeSpan.FromMinutes(5));
        Assert.Equal(new long[] { 50, 100 }, new long[] { Rested.RestExpRate, Rested.RestExp });
        GameServer.Levels.Rest(Rested, TimeSpan.FromHours(2));
        Assert.Equal(new long[] { 100, 200 }, new long[] { Rested.RestExpRate, Rested.RestExp });

        GameServer.Character Changer = new GameServer.Character();
        Assert.Equal(GameServer.GrowthRtn.INVALID_TRANSFORM, GameServer.Server.CheckTransform(Changer));
        Changer.TransformId = 9601;
        Assert.Equal(GameServer.GrowthRtn.NOTENOUGH_TRANSFORMPOINT, GameServer.Server.CheckTransform(Changer));
        Changer.Tp = 100;
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.CheckTransform(Changer));
        Changer.Transformed = true;
        Assert.Equal(GameServer.GrowthRtn.ALREADY_TRANSFORMED, GameServer.Server.CheckTransform(Changer));
    }

    /// <summary>A collected monster goes up a level at a time to its highest, for its price in cash.</summary>
    [Fact]
    public void CollectionLevelUpChecksMonsterLevelAndCash()
    {
        GameServer.Character Hero = new GameServer.Character();
        ushort Cash = (ushort)EPOINT_TYPE.CASH;
        Hero.Points[Cash] = 0;
        Assert.Equal(GameServer.GrowthRtn.INVALID_BOOTY, GameServer.Server.CheckCollectLevelUp(Hero, 601, Cash));
        Assert.Equal(GameServer.GrowthRtn.NOTENOUGH_POINT, GameServer.Server.CheckCollectLevelUp(Hero, 9501, Cash));
        Hero.Points[Cash] = 10;
        Assert.Equal(GameServer.GrowthRtn.INVALID_POINT, GameServer.Server.CheckCollectLevelUp(Hero, 9501, (ushort)EPOINT_TYPE.GOLD));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.CheckCollectLevelUp(Hero, 9501, Cash));
        Hero.Collection[9501] = 1;
        Assert.Equal(GameServer.GrowthRtn.NOTENOUGH_POINT, GameServer.Server.CheckCollectLevelUp(Hero, 9501, Cash));
        Hero.Points[Cash] = 20;
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.CheckCollectLevelUp(Hero, 9501, Cash));
        Hero.Collection[9501] = 3;
        Assert.Equal(GameServer.GrowthRtn.MAXLEVELUP_BOOTY, GameServer.Server.CheckCollectLevelUp(Hero, 9501, Cash));
    }

    /// <summary>A transform is registered only when the hero has it above level 0.</summary>
    [Fact]
    public void OnlyATransformHadAboveLevel0IsRegistered()
    {
        GameServer.Character Hero = new GameServer.Character();
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.CheckRegisterTransform(Hero, 9601));
        Assert.Equal(GameServer.GrowthRtn.INVALID_TRANSFORM, GameServer.Server.CheckRegisterTransform(Hero, 9602));
        Hero.Transforms[9602] = 0;
        Assert.Equal(GameServer.GrowthRtn.INVALID_TRANSFORM, GameServer.Server.CheckRegisterTransform(Hero, 9602));
    }

    /// <summary>The price of receiving rest exp: the way's highest price by the rest rate, within its lowest and highest.</summary>
    [Fact]
    public void RestExpPriceFollowsTheRestRate()
    {
        GameServer.Server.ExpPriceRow Gold = GameServer.Server.ExpPriceRows[1];
        Assert.Equal(100, GameServer.Server.RestExpPrice(Gold, 0));
        Assert.Equal(100, GameServer.Server.RestExpPrice(Gold, 5));
        Assert.Equal(500, GameServer.Server.RestExpPrice(Gold, 50));
        Assert.Equal(1000, GameServer.Server.RestExpPrice(Gold, 100));
        Assert.Equal(0, GameServer.Server.RestExpPrice(GameServer.Server.ExpPriceRows[0], 100));
    }

    /// <summary>
    /// A skill is learned by its class, from step 1 or the step after the learned one, at the row's level, with the
    /// row's skill points and gold; otherwise the client's own codes.
    /// </summary>
    [Fact]
    public void SkillLearnChecksClassStepLevelPointsAndGold()
    {
        GameServer.Character Hero = new GameServer.Character { Class = 1, Lev = 1 };
        Hero.Points[(ushort)EPOINT_TYPE.GOLD] = 100;
        Hero.Points[(ushort)EPOINT_TYPE.SKILL] = 1;
        Assert.Equal(GameServer.GrowthRtn.INVALID_SKILL, GameServer.Server.CheckLearnSkill(Hero, 0, 1234));
        Assert.Equal(GameServer.GrowthRtn.INVALID_CHARACTER_CLASS, GameServer.Server.CheckLearnSkill(Hero, 0, 9201));
        Assert.Equal(GameServer.GrowthRtn.INVALID_SKILL, GameServer.Server.CheckLearnSkill(Hero, 0, 9102));
        Assert.Equal(GameServer.GrowthRtn.INVALID_SKILL, GameServer.Server.CheckLearnSkill(Hero, 9101, 9102));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.CheckLearnSkill(Hero, 0, 9101));

        Hero.Skills.Add(9101);
        Assert.Equal(GameServer.GrowthRtn.INVALID_SKILL, GameServer.Server.CheckLearnSkill(Hero, 0, 9101));
        Assert.Equal(GameServer.GrowthRtn.INVALID_CHARACTER_LEVEL, GameServer.Server.CheckLearnSkill(Hero, 9101, 9102));
        Hero.Lev = 5;
        Hero.Points[(ushort)EPOINT_TYPE.SKILL] = 1;
        Assert.Equal(GameServer.GrowthRtn.NOTENOUGH_SKILLPOINT, GameServer.Server.CheckLearnSkill(Hero, 9101, 9102));
        Hero.Points[(ushort)EPOINT_TYPE.SKILL] = 2;
        Hero.Points[(ushort)EPOINT_TYPE.GOLD] = 199;
        Assert.Equal(GameServer.GrowthRtn.NOTENOUGH_SKILLMONEY, GameServer.Server.CheckLearnSkill(Hero, 9101, 9102));
        Hero.Points[(ushort)EPOINT_TYPE.GOLD] = 200;
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.CheckLearnSkill(Hero, 9101, 9102));
    }

    /// <summary>A reset gives back the skill points of every learned step of the skill's group; a skill not learned is refused.</summary>
    [Fact]
    public void SkillResetRefundsTheGroupsStepsUpToTheLearnedOne()
    {
        GameServer.Character Hero = new GameServer.Character { Class = 1, Lev = 5 };
        Hero.Skills.Add(9102);
        int Slot;
        Assert.Equal(GameServer.GrowthRtn.INVALID_SKILL, GameServer.Server.ResetSkill(Hero, 9101, out Slot));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.ResetSkill(Hero, 9102, out Slot));
        Assert.Equal(3, Hero.Point((ushort)EPOINT_TYPE.SKILL));         // step 1's one and step 2's two
        Assert.Equal(-1, Slot);
    }
}
