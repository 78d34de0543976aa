// Job 6, combat: in field 1000 the stand-in server places a slime (12, 8) and a golem (8, 16); touching the slime
// targets it (CTargetWindow), the skill bar's first slot (CBottomWindow, CSkillManager and the hero's skill action)
// strikes it, the server's damage shows on the target's HP bar, auto battle (CAutoManager) finishes the slime, picks
// its booty up (CDropObject, CBootyManager; the notice window tells it; the slime's exp raises the hero's level) and goes on to the golem, whose answers kill the hero; the revival window
// (CRevivalWindow) stands it up again, and it hunts on. Beside it, the rules the fight rests on.
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CombatTests
{
    [Fact]
    public void TargetStrikeAutoBattleBootyDeathAndRevival()
    {
        // The hero holds the trainee's sword (auto battle needs a weapon in hand) and has 90 of level 1's 100 exp.
        using (InField Field = new InField((State, Hero) =>
        {
            Hero.Items.Add(new PacketDataDef.ITEM_INFO { Idx = 1, Pos = (ushort)EITEM_EQUIP.ITEM_EQUIP_RWEAPON, ItemId = 7001, Amount = 1 });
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

            // Auto battle: the slime dies, its exp (its monsterdef row's 20) takes the hero to level 2 with 10 over, and its
            // jelly flies to the hero; then the golem, whose answers (38 at level 2) kill it.
            Assert.True(Player.Command("click BottomWindow(Clone)/Auto", TextWriter.Null));
            Assert.Contains("Auto/State: 자동 전투 중", Player.Screen());
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("[Game UI Root/Camera/BaseUI/NoticeWindow(Clone)]\n  Item/Name: 슬라임 젤리 1개를 얻었습니다."), 600));
            Assert.Equal(1, Global.BootyMgr.GetBooty(601).GetAmount());
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectInfo.m_Lev == 2 && Global.HERO.ObjectInfo.m_Exp == 10, 300));
            lock (Field.Server.State.Lock)
                Assert.Equal(2, Field.Hero.Lev);
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectState.IsDie, 900));
            Assert.True(Monster(70002).ObjectStatus.m_HP < 400);
            EngineHost.RunFrames(10);
            string Dead = Player.Screen();
            Assert.Contains("[Game UI Root/Camera/BaseUI/RevivalWindow(Clone)]", Dead);
            Assert.Contains("Back0/Move/Label: 제자리 부활(", Dead);

            Assert.True(Player.Command("click RevivalWindow(Clone)/Back0/Move", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => !Global.HERO.ObjectState.IsDie, 150));
            Assert.DoesNotContain("RevivalWindow", Player.Screen());
            Assert.True(Global.HERO.ObjectState.IsAutoHunting);     // it died hunting, so it hunts on (from 100 HP)
            Assert.True(Global.HERO.ObjectStatus.m_HP > 38);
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

    /// <summary>The server's damage: the skill's attack plus the hero's (10 + 2 a level) less the target's defence, at
    /// least 1; a monster's strike less the hero's level, at least 1; HP never below 0.</summary>
    [Fact]
    public void DamageComesFromSkillLevelAndDefence_AndHpStopsAtZero()
    {
        Assert.Equal(32, GameServer.Combat.HeroDamage(601, 1, GameServer.Combat.Slime));
        Assert.Equal(27, GameServer.Combat.HeroDamage(601, 1, GameServer.Combat.Golem));
        Assert.Equal(45, GameServer.Combat.HeroDamage(601, 10, GameServer.Combat.Golem));
        Assert.Equal(7, GameServer.Combat.HeroDamage(0, 1, GameServer.Combat.Golem));       // an unknown skill adds nothing
        Assert.Equal(1, GameServer.Combat.MonsterDamage(GameServer.Combat.Slime, 10));
        Assert.Equal(39, GameServer.Combat.MonsterDamage(GameServer.Combat.Golem, 1));
        Assert.Equal(28, GameServer.Combat.Apply(60, 32));
        Assert.Equal(0, GameServer.Combat.Apply(28, 32));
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
