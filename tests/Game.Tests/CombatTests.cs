// Combat: in field 1000 the stand-in server places a slime (12, 8) and a golem (8, 16); touching the slime
// targets it (CTargetWindow), the skill bar's first slot (CBottomWindow, CSkillManager and the hero's skill action)
// strikes it, the server's damage shows on the target's HP bar and the slime's answer on the hero's own (CHeroStateWindow);
// a learned skill on W finishes the slime, whose booty flies to the hero (CDropObject, CBootyManager; the notice window
// tells it) and whose exp raises the hero's level; a potion from the bag restores HP (its item row's Value, as the
// server gives it); auto battle (CAutoManager) goes on to the golem, whose answers kill the hero; the revival window
// (CRevivalWindow) stands it up when its countdown runs out, opens again at the next death, and stands it up again, and
// it hunts on. Beside it, the rules the fight rests on.
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CombatTests
{
    [Fact]
    public void TargetStrikeAutoBattleBootyDeathAndRevival()
    {
        // The hero holds the trainee's sword (auto battle needs a weapon in hand), carries potions, has learned 강타
        // (9101), registered on W, and has 90 of level 1's 100 exp.
        using (InField Field = new InField((State, Hero) =>
        {
            Hero.Items.Add(new PacketDataDef.ITEM_INFO { Idx = 1, Pos = (ushort)EITEM_EQUIP.ITEM_EQUIP_RWEAPON, ItemId = 7001, Amount = 1 });
            Hero.AddToBag(7003, 5);
            Hero.Skills.Add(9101);
            Hero.AstraSlots[1] = 9101;     // quick slot 1: W
            Hero.Exp = 90;
        }))
        {
            // Both monsters stand where the server put them (they walk there from where the pool put them).
            Assert.True(EngineHost.RunUntil(() => Standing(70001, 12, 8) && Standing(70002, 8, 16), 600));

            Assert.True(Player.Command("touch 12 8", TextWriter.Null));
            Assert.Contains("Normal/Name: [FF9436]Lv.1 슬라임", Player.Screen());

            // One strike: 12 (the hero's attack at level 1) + 20 (the skill) of the slime's 60 HP.
            Assert.True(Player.Command("click BottomWindow(Clone)/Skill/Q", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Monster(70001).ObjectStatus.m_HP == 28 && Player.Screen().Contains("(bar) Normal/Hp: 0.47"), 300));
            Assert.Equal(95, Global.HERO.ObjectStatus.m_HP);         // the slime's answer: 6 - level 1
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("[Game UI Root/Camera/BaseUI/HeroStateWindow(Clone)]\n  Level: Lv.1\n")
                && Player.Screen().Contains("\n  (bar) Hp: " + (Global.HERO.ObjectStatus.m_HP / 100f).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "\n"), 150));

            // W: 강타's 20 (its skilldef row) + 12 finish the slime, and its jelly flies to the hero; its exp (its monsterdef
            // row's 20) takes the hero to level 2 with 10 over.
            EngineHost.RunFrames(15);
            Assert.True(Player.Command("click BottomWindow(Clone)/Skill/W", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Monster(70001).ObjectStatus.m_HP == 0, 300));
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("[Game UI Root/Camera/BaseUI/NoticeWindow(Clone)]\n  Item/Name: 슬라임 젤리 1개를 얻었습니다."), 600));
            Assert.Equal(1, Global.BootyMgr.GetBooty(601).GetAmount());
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectInfo.m_Lev == 2 && Global.HERO.ObjectInfo.m_Exp == 10, 300));
            lock (Field.Server.State.Lock)
                Assert.Equal(2, Field.Hero.Lev);

            // A potion from the bag, away from where the slime comes back: the server restores its row's 30 HP (up to 100)
            // and tells the client (SYN_CHARACTERHP).
            Assert.True(Player.Command("touch 8 8", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Vector3.Distance(Global.HERO.Unit.UnitTransform.position, new Vector3(8f, 0f, 8f)) < 0.5f, 300));
            Assert.True(Player.Command("click RightTopWindow(Clone)/Home", TextWriter.Null));
            Assert.True(Player.Command("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/BagButton", TextWriter.Null));
            Assert.True(Player.Command("click InventoryWindow(Clone)/Tab/Tab3", TextWriter.Null));
            Assert.True(Player.Command("click InventoryWindow(Clone)/Grid/InvenSlotCell(Clone)#1/Back/ItemIcon2D(Clone)", TextWriter.Null));
            int Hurt = Global.HERO.ObjectStatus.m_HP;
            Assert.True(Player.Command("click ItemToolTip(Clone)/Buttons/Btn3", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectStatus.m_HP > Hurt && Global.ItemMgr.GetItemCount_Inven(7003) == 4, 150));
            Assert.Contains("Text: 빨간 물약을(를) 사용했습니다.", Player.Screen());
            Assert.True(Player.Command("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton", TextWriter.Null));

            // Auto battle: the golem, whose answers (38 at level 2) kill the hero.
            Assert.True(Player.Command("click BottomWindow(Clone)/Auto", TextWriter.Null));
            Assert.Contains("Auto/State: 자동 전투 중", Player.Screen());
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectState.IsDie, 900));
            Assert.True(Monster(70002).ObjectStatus.m_HP < 400);
            EngineHost.RunFrames(10);
            string Dead = Player.Screen();
            Assert.Contains("[Game UI Root/Camera/BaseUI/RevivalWindow(Clone)]", Dead);
            Assert.Contains("Back0/Move/Label: 제자리 부활(", Dead);

            // Its countdown runs out (frames unpaced for its 60 s): the hero stands up where it fell and hunts on; the golem
            // kills it again, and the window opens again.
            EngineHost.PaceFrames = false;
            Assert.True(EngineHost.RunUntil(() => Global.WindowMgr.GetActiveWindow<CRevivalWindow>(EWINDOW_ID.RevivalWindow).RemainTime < 0, 2000));
            EngineHost.PaceFrames = true;
            Assert.True(EngineHost.RunUntil(() => !Global.HERO.ObjectState.IsDie, 150));
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectState.IsDie, 900));
            EngineHost.RunFrames(10);
            Assert.Contains("[Game UI Root/Camera/BaseUI/RevivalWindow(Clone)]\n  Back0/Title: 사망하였습니다.", Player.Screen());

            Assert.True(Player.Command("click RevivalWindow(Clone)/Back0/Move", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => !Global.HERO.ObjectState.IsDie, 150));
            Assert.DoesNotContain("RevivalWindow", Player.Screen());
            Assert.True(Global.HERO.ObjectState.IsAutoHunting);     // it died hunting, so it hunts on
            Assert.Equal(100 % 38, Global.HERO.ObjectStatus.m_HP % 38);     // 100 HP, less the golem's strikes (38) since
        }
    }

    static bool Standing(uint Id, float X, float Z)
    {
        CMonster M = Monster(Id);
        return M != null && M.Unit != null && Vector3.Distance(M.Unit.UnitTransform.position, new Vector3(X, 0f, Z)) < 0.1f;
    }

    static CMonster Monster(uint Id)
    {
        return Global.ObjectMgr.GetObject(EOBJECT_TYPE.EOT_MONSTER, Id) as CMonster;
    }

    /// <summary>The server's damage: the skill's attack (its skilldef row) plus the hero's (10 + 2 a level) less the target's defence, at
    /// least 1; a monster's strike less the hero's level, at least 1; HP never below 0.</summary>
    [Fact]
    public void DamageComesFromSkillLevelAndDefence_AndHpStopsAtZero()
    {
        Assert.Equal(32, GameServer.Combat.HeroDamage(601, 1, GameServer.Combat.Slime.Defense));
        Assert.Equal(27, GameServer.Combat.HeroDamage(601, 1, GameServer.Combat.Golem.Defense));
        Assert.Equal(45, GameServer.Combat.HeroDamage(601, 10, GameServer.Combat.Golem.Defense));
        Assert.Equal(7, GameServer.Combat.HeroDamage(0, 1, GameServer.Combat.Golem.Defense));       // an unknown skill adds nothing
        Assert.Equal(52, GameServer.Combat.HeroDamage(9102, 1, GameServer.Combat.Slime.Defense));   // a learned skill's own Attack (40)
        Assert.Equal(1, GameServer.Combat.MonsterDamage(GameServer.Combat.Slime, 10));
        Assert.Equal(39, GameServer.Combat.MonsterDamage(GameServer.Combat.Golem, 1));
        Assert.Equal(28, GameServer.Combat.Apply(60, 32));
        Assert.Equal(0, GameServer.Combat.Apply(28, 32));
    }

    /// <summary>A hero strikes another hero (the strike's damage less its level) only in a field of fielddef PvpType 1 and as
    /// the client's CSkillManager.CheckPvpState picks it: not from peace on peace, a caster in peace by the target's mode,
    /// another by its own, whose party or guild mode spares the caster's party or guild.</summary>
    [Fact]
    public void AHeroStrikesAnother_OnlyInAPvpField_AsThePkModesAllow()
    {
        GameServer.State State = new GameServer.State(0, 1, 1);
        GameServer.Character Caster = new GameServer.Character { Idx = 1, FieldId = 1001 }, Target = new GameServer.Character { Idx = 2, FieldId = 1001 };
        GameServer.Party Party = new GameServer.Party { Owner = 1 };
        Party.Members.AddRange(new[] { Caster, Target });
        State.Parties.Add(Party);
        System.Func<EOBJECT_PVPSTATE, EOBJECT_PVPSTATE, bool> Strikes = (Mine, Its) =>
        {
            Caster.PvpState = (byte)Mine;
            Target.PvpState = (byte)Its;
            return GameServer.Combat.PkTarget(State, Caster, Target);
        };
        Assert.Equal(31, GameServer.Combat.HeroDamage(601, 1, Target.Lev));
        Assert.False(Strikes(EOBJECT_PVPSTATE.PVP_FREE, EOBJECT_PVPSTATE.PVP_FREE));
        Assert.True(Strikes(EOBJECT_PVPSTATE.PVP_FREE, EOBJECT_PVPSTATE.PVP_ALL));
        Assert.True(Strikes(EOBJECT_PVPSTATE.PVP_ALL, EOBJECT_PVPSTATE.PVP_FREE));
        Assert.False(Strikes(EOBJECT_PVPSTATE.PVP_PARTY, EOBJECT_PVPSTATE.PVP_ALL));       // the same party
        Assert.False(Strikes(EOBJECT_PVPSTATE.PVP_FREE, EOBJECT_PVPSTATE.PVP_PARTY));
        Assert.True(Strikes(EOBJECT_PVPSTATE.PVP_GUILD, EOBJECT_PVPSTATE.PVP_FREE));       // no guild
        State.Parties.Clear();
        Assert.True(Strikes(EOBJECT_PVPSTATE.PVP_PARTY, EOBJECT_PVPSTATE.PVP_FREE));
        GameServer.Guild Guild = new GameServer.Guild { Idx = 1 };
        Guild.Members.AddRange(new[] { Caster, Target });
        State.Guilds.Add(Guild);
        Assert.False(Strikes(EOBJECT_PVPSTATE.PVP_GUILD, EOBJECT_PVPSTATE.PVP_FREE));
        Assert.True(Strikes(EOBJECT_PVPSTATE.PVP_ALL, EOBJECT_PVPSTATE.PVP_ALL));
        Caster.FieldId = Target.FieldId = 1000;                                             // fielddef PvpType 0
        Assert.False(Strikes(EOBJECT_PVPSTATE.PVP_ALL, EOBJECT_PVPSTATE.PVP_ALL));
    }

    /// <summary>The client applies the damage it is told (CBaseObject.UpdateHp): down to 0, or 1 when the NO_DOWN bit is
    /// set; a negative damage heals up to the maximum.</summary>
    [Fact]
    public void ClientHpTakesTheDamage_StopsAtZeroOrOne_AndHealsToTheMaximum()
    {
        CMonster Target = new CMonster();
        Target.ObjectStatus.m_MaxHP = 60;
        Target.ObjectStatus.m_HP = 60;
        Target.UpdateHp(32, 0);
        Assert.Equal(28, Target.ObjectStatus.m_HP);
        Target.UpdateHp(-50, 0);
        Assert.Equal(60, Target.ObjectStatus.m_HP);
        Target.UpdateHp(80, (byte)CommonConstants.HURTED_TYPE_MASK_BIT.NO_DOWN);
        Assert.Equal(1, Target.ObjectStatus.m_HP);
        Target.UpdateHp(32, 0);
        Assert.Equal(0, Target.ObjectStatus.m_HP);
    }
}
