// The guild's other parts (guild skills, shop, events, guild war, guild dungeon and boss) through the guild window as the
// hero menu opens it, and the stand-in server's rules for them.
using System.Collections.Generic;
using System.IO;
using PacketDataDef;
using UnityEngine;
using Xunit;
using S = GameServer.Server;

[Collection("Engine")]
public class GuildPartsTests
{
    static string Screen() { return Player.Screen().Replace("\r", ""); }

    static void Click(string Path)
    {
        StringWriter output = new StringWriter();
        Player.Command("click " + Path, output);
        Assert.Equal(string.Empty, output.ToString());
    }

    static void Until(string Text)
    {
        Assert.True(EngineHost.RunUntil(() => Screen().Contains(Text), 300), Screen());
    }

    /// <summary>
    /// The master of a new guild puts a guild skill into the first slot and upgrades it there, buys a potion in the guild
    /// shop (the sword waits for guild level 2), asks for a guild war match and calls it off, enters the guild dungeon
    /// from the events tab and summons the guild boss there (each for its gold), leaves it, and asks for the war again
    /// beside a rival guild (a second player) that has asked: both are matched and the hero enters the war's field, its simple minimap on at once (the
    /// rival, entering too, shows and moves on the hero's minimap until it leaves), where the war ends at its time (here cut to a few seconds): its result (the hero's guild, the only one there, wins) and
    /// the way back to the field.
    /// </summary>
    [Fact]
    public void SkillsShopWarDungeonAndBoss_FromTheGuildWindow()
    {
        GameServer.Character rival = null;
        using (InField F = new InField((state, hero) =>
        {
            bool inserted;
            hero.Points[S.Gold] = 1000;
            rival = state.AddCharacter(state.GetAccount((ushort)EACCOUNT_TYPE.ACCOUNT_GUEST, "rival", out inserted), hero.GrpId);
            rival.Name = "Rival";
            rival.Race = 2;             // a characterdef row, as the client shows a hero in the war's field
            rival.Class = 2;
            GameServer.Guild wolves = new GameServer.Guild { Idx = 99, Name = "늑대들", Master = rival.Idx };
            wolves.Members.Add(rival);
            wolves.Positions[rival.Idx] = 1;
            state.Guilds.Add(wolves);
        }))
        using (OtherPlayer other = new OtherPlayer(F.Server.State.Groups[0].Channels[0].Port, "rival", rival.Idx))
        {
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/CommunityButton");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Community/GuildButton");
            Player.Command("type GuildWindow(Clone)/Create/Name 용사들", TextWriter.Null);
            Click("GuildWindow(Clone)/Create/Submit");
            Until("Tab/Tab2/Label: 길드 스킬");

            // Skills: the learnable skill's details, put into slot 0, then its second step over it.
            Click("GuildWindow(Clone)/Tab/Tab2");
            Assert.Contains("Slot2/Count: Lv.2", Screen());
            Click("GuildWindow(Clone)/Skill/Learn0");
            Assert.Contains("SkillName: 길드의 가호\n  Explain: 길드원 모두의 힘을 높인다.\n  Ability: 힘 +5\n  EquipLev: 길드 Lv.1\n  Price: 100", Screen());
            Click("GuildWindow(Clone)/Skill/Equip");
            Click("GuildWindow(Clone)/Skill/Slot0");
            Assert.True(EngineHost.RunUntil(() => Global.GuildMgr.IsEquipSkill(9401), 300));
            Click("GuildWindow(Clone)/Skill/Learn1");
            Click("GuildWindow(Clone)/Skill/Equip");
            Click("GuildWindow(Clone)/Skill/Slot0");
            Assert.True(EngineHost.RunUntil(() => Global.GuildMgr.IsEquipSkill(9402), 300));
            Assert.False(Global.GuildMgr.IsEquipSkill(9401));
            Click("GuildWindow(Clone)/Skill/Slot0");
            Assert.Contains("Ability: 힘 +10", Screen());
            lock (F.Server.State.Lock)
                Assert.Equal(250, F.Hero.Point(S.Gold));           // 1000 - 500 (guild) - 100 - 150

            // The shop: the server's list in the hero menu's store; a potion for 20 gold.
            Click("GuildWindow(Clone)/Tab/Tab3");
            Until("Buy/Grid/StoreCell(Clone)/Name: 빨간 물약\n  Buy/Grid/StoreCell(Clone)/Price: 20");
            Assert.Contains("Buy/Grid/StoreCell(Clone)/Name: 수련자의 검\n  Buy/Grid/StoreCell(Clone)/Limit: 길드 Lv.2부터", Screen());
            Click("NpcStoreWindow(Clone)/Buy/Grid/StoreCell(Clone)#1/Buy");
            Click("NumberBox(Clone)/OK");
            Until("Text: 빨간 물약 1개를 얻었습니다.");
            Assert.Contains("WindowBack/Top/Points/Gold: 230", Screen());

            // Events: the guild war's match asked for and called off.
            Click("HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/CommunityButton");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Community/GuildButton");
            Click("GuildWindow(Clone)/Tab/Tab1");
            Assert.Contains("GuildEventCell(Clone)/Title: 길드 던전", Screen());
            Click("GuildWindow(Clone)/Event/Grid/GuildEventCell(Clone)#3/Ok");
            Assert.Contains("Text: 길드전 매칭을 신청하시겠습니까?", Screen());
            Click("MsgBox(Clone)/Yes");
            Until("Text: 매칭 신청을 완료하였습니다.");
            Assert.True(Global.InDungeonMgr.GuildWar.IsGuildWarRequest);
            Click("GuildWindow(Clone)/Event/Grid/GuildEventCell(Clone)#3/Ok");
            Click("MsgBox(Clone)/Yes");
            Until("Text: 매칭 신청을 취소하였습니다.");
            Assert.False(Global.InDungeonMgr.GuildWar.IsGuildWarRequest);

            // The guild dungeon, and the boss summoned there.
            Click("GuildWindow(Clone)/Event/Grid/GuildEventCell(Clone)#2/Ok");
            Assert.Contains("Text: 길드 던전에 입장하시겠습니까?", Screen());
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == S.GuildDungeonId && Global.WindowMgr.Win_Root.m_LoadingWindow == null
                && Global.InDungeonMgr.IsInDun, 900));
            EngineHost.RunFrames(30);
            Assert.Contains("Minimap/Name: 길드 던전", Screen());
            Click("DungeonWindow(Clone)/GuildSummon");
            Until("GuildBossCell(Clone)/Name: 골렘\n  Back/Scroll/Grid/GuildBossCell(Clone)/Lev: Lv.5\n  Back/Scroll/Grid/GuildBossCell(Clone)/Point: 100");
            Click("GuildBossWindow(Clone)/Back/Scroll/Grid/GuildBossCell(Clone)");
            Click("GuildBossWindow(Clone)/Back/Summon");
            Assert.Contains("Text: 100 골드을(를) 내고 골렘을(를) 소환하시겠습니까?", Screen());
            Click("MsgBox(Clone)/Yes");
            Until("Text: 길드 보스가 소환되었습니다.");
            Until("Notice/Pos/Template(Clone)/Text: 골렘이(가) 나타났습니다!");       // the server's system notice (BOSS_APPEARACNE)
            Until("SmallChatCell(Clone)/Text: [시스템] 길드 보스가 소환되었습니다.");    // SYN_RECALLGUILDBOSS's NOTIFY line
            Assert.True(EngineHost.RunUntil(() => Global.ObjectMgr.GetObjectByMonsterId(602) != null, 300));
            lock (F.Server.State.Lock)
                Assert.Equal(130, F.Hero.Point(S.Gold));
            Click("DungeonWindow(Clone)/Exit/Button");
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null
                && !Global.InDungeonMgr.IsInDun, 900));
            EngineHost.RunFrames(30);

            // The guild war: the rival guild has asked; the hero's guild asks too, both are matched, and the war's
            // button enters its field.
            other.Send(new PacketDef.REQ_GUILDWAREVENTMATCHING { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_GUILDWAREVENTMATCHING }, IndunId = S.GuildWarId });
            Assert.NotNull(other.Wait(PacketDef.EPAKCETCMD.ANS_GUILDWAREVENTMATCHING));
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/CommunityButton");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Community/GuildButton");
            Until("  Name: 용사들");             // the guild's info asked again after the move back
            Click("GuildWindow(Clone)/Tab/Tab1");
            Click("GuildWindow(Clone)/Event/Grid/GuildEventCell(Clone)#3/Ok");
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Global.InDungeonMgr.GuildWar.GetGuildWarInfo(S.GuildWarId) != null, 300));
            Assert.NotNull(other.Wait(PacketDef.EPAKCETCMD.ANS_GUILDINFO));
            Click("GuildWindow(Clone)/Tab/Tab1");
            Assert.Contains("GuildEventCell(Clone)/Title: 길드전\n  Grid/GuildEventCell(Clone)/Explain: 다른 길드와 겨루는 길드전에 신청하세요.\n  Grid/GuildEventCell(Clone)/Ok/Label: 입장", Screen());
            Click("GuildWindow(Clone)/Event/Grid/GuildEventCell(Clone)#3/Ok");
            Assert.Contains("Text: 길드전 상대가 정해졌습니다. 입장하시겠습니까?", Screen());
            lock (F.Server.State.Lock)
            {
                GameServer.Guild heroes = F.Server.State.GuildOf(F.Hero);
                Assert.Equal("늑대들", heroes.WarFoe.Name);
                heroes.WarEnds = heroes.WarFoe.WarEnds = System.DateTime.UtcNow.AddSeconds(15);     // the war's 600 s, cut short
            }
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == S.GuildWarId && Global.WindowMgr.Win_Root.m_LoadingWindow == null
                && Global.InDungeonMgr.IsInDun, 900));
            EngineHost.RunFrames(30);
            Assert.Contains("TopMapName: 길드전 전장", Screen());
            Assert.Contains("TimerWindow(Clone)]\n  Back1/Time: 00 : ", Screen());
            Assert.Equal(EMinimpMode.SimpleMinimap, Global.MiniMap.MinimapMode);        // the war's simple map: the minimap's camera and map on
            Assert.True(Global.MiniMap.m_MinimapCamera.gameObject.activeSelf && Global.MiniMap.m_2DSprMap.gameObject.activeSelf);

            // The rival enters the war's field too (its client's logout, then its character there): the foe's icon shows
            // on the hero's minimap, moves with it, and goes when the rival leaves (before the end, which counts the hero alone).
            other.Send(new PacketDef.REQ_LOGOUT { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_LOGOUT } });
            other.Send(new PacketDef.REQ_CHARACTERINFO { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_CHARACTERINFO }, CharacterIdx = rival.Idx });
            Assert.NotNull(other.Wait(PacketDef.EPAKCETCMD.ANS_CHARACTERINFO));
            other.Send(new PacketDef.REQ_ENTERMAP { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_ENTERMAP } });
            Assert.True(EngineHost.RunUntil(() => Global.MiniMap.m_Characters.childCount == 1, 300));
            Transform icon = Global.MiniMap.m_Characters.GetChild(0);
            Assert.Equal(Global.MiniMap.ConvertUnitMapPos(new Vector3(8f, 0f, 8f)), icon.localPosition);
            other.Send(new PacketDef.REQ_MOVECHARACTER { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_MOVECHARACTER },
                PosX = 8f, PosY = 8f, DestPosX = 12f, DestPosY = 12f, CellIdx = Global.NaviMap.m_NaviMesh.FindCell(new Vector3(8f, 0f, 8f)).Index(),
                DestCellIdx = Global.NaviMap.m_NaviMesh.FindCell(new Vector3(12f, 0f, 12f)).Index() });
            Assert.True(EngineHost.RunUntil(() => icon.localPosition == Global.MiniMap.ConvertUnitMapPos(new Vector3(12f, 0f, 12f)), 300), icon.localPosition.ToString());
            Assert.True(icon.gameObject.activeSelf);
            other.Send(new PacketDef.REQ_LOGOUT { Header = new PacketDef.PACKET_HEADER { Cmd = (short)PacketDef.EPAKCETCMD.REQ_LOGOUT } });
            Assert.True(EngineHost.RunUntil(() => Global.MiniMap.m_Characters.childCount == 0, 300));

            // At its time the war ends: the result, 1 : 0 for the hero's guild, whose exit leads back to the field.
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Result/Victory/Label:"), 900), Screen());
            Assert.Contains("Result/Guild/Name1: [00ff00]용사들\n  Result/Guild/Score1: [ffff00]1\n  Result/Guild/Name2: [00ff00]늑대들\n  Result/Guild/Score2: [ffff00]0", Screen());
            Click("SkirmishWindow(Clone)/Result/Exit");
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null
                && !Global.InDungeonMgr.IsInDun, 900));
        }
    }
}

/// <summary>The stand-in server's rules for the guild's skills, shop, boss, members' positions and the day's contributions (no engine).</summary>
public class GuildPartsRuleTests
{
    [Fact]
    public void GuildSkill_TakesAFreeSlotOrReplacesOne_ForAMasterWithTheGold()
    {
        List<GUILDSKILL_INFO> none = new List<GUILDSKILL_INFO>();
        List<GUILDSKILL_INFO> one = new List<GUILDSKILL_INFO> { new GUILDSKILL_INFO { SkillId = 9401 } };
        List<GUILDSKILL_INFO> full = new List<GUILDSKILL_INFO> { new GUILDSKILL_INFO { SkillId = 9401 }, new GUILDSKILL_INFO { SkillId = 9999 } };
        Assert.Equal(0, S.InsertSkillResult(1, none, 9401, 0, 100));
        Assert.Equal(-1701, S.InsertSkillResult(1, none, 9401, 0, 99));              // NOTENOUGH_POINT
        Assert.Equal((short)EERROR_CODE.DONTHAVE_RIGHT, S.InsertSkillResult(5, none, 9401, 0, 1000));   // a plain member
        Assert.Equal((short)EERROR_CODE.NOT_FOUNT_GUILDSKILL, S.InsertSkillResult(1, none, 601, 0, 1000));   // not a guild skill
        Assert.Equal((short)EERROR_CODE.CANT_INSERT_GUILDSKILL, S.InsertSkillResult(1, one, 9401, 0, 1000));   // there already
        Assert.Equal(0, S.InsertSkillResult(1, one, 9402, 9401, 1000));              // the upgrade over its first step
        Assert.Equal((short)EERROR_CODE.CANT_INSERT_GUILDSKILL, S.InsertSkillResult(1, one, 9402, 1234, 1000));          // over a skill the guild lacks
        Assert.Equal((short)EERROR_CODE.CANT_INSERT_GUILDSKILL, S.InsertSkillResult(2, full, 9402, 0, 1000));            // no free slot
    }

    [Fact]
    public void MemberPosition_IsSetBelowTheAskersOwn_AsItsGuildpermitRowAllows()
    {
        Assert.Equal(0, S.ChangePositionResult(1, 5, 2));                                          // the master makes a deputy
        Assert.Equal(0, S.ChangePositionResult(2, 3, 5));                                          // the deputy (row 2) demotes an elder
        Assert.Equal((short)EERROR_CODE.DONTHAVE_RIGHT, S.ChangePositionResult(3, 5, 4));         // an elder's row has no right
        Assert.Equal((short)EERROR_CODE.DONTHAVE_RIGHT, S.ChangePositionResult(2, 2, 5));         // not below the asker
        Assert.Equal((short)EERROR_CODE.DONTHAVE_RIGHT, S.ChangePositionResult(2, 5, 2));         // not to the asker's own rank
    }

    [Fact]
    public void GuildShopAndBoss_AskTheRowTheLevelAndTheGold()
    {
        Assert.Equal(0, S.BuyGuildShopResult(7003, 1, 2, 40));
        Assert.Equal(-1701, S.BuyGuildShopResult(7003, 1, 3, 59));
        Assert.Equal((short)EERROR_CODE.NOTENOUGH_GUILDLEV, S.BuyGuildShopResult(7001, 2, 1, 1000));   // the sword is for level 2
        Assert.Equal(-1402, S.BuyGuildShopResult(7001, 1, 1, 1000));                  // INVALID_SHOPINFO: not that row
        Assert.Equal(0, S.RecallBossResult(602, S.GuildDungeonId, false, 100));
        Assert.Equal((short)EERROR_CODE.ALEADY_EXISTS_GUILDBOSS, S.RecallBossResult(602, S.GuildDungeonId, true, 100));
        Assert.Equal((short)EERROR_CODE.CANNOT_FIND_GUILDBOSSINFO, S.RecallBossResult(602, 1000, false, 100));   // outside the dungeon
        Assert.Equal(-1701, S.RecallBossResult(602, S.GuildDungeonId, false, 99));
    }

    [Fact]
    public void ContributionsOfTheDay_AreEmptiedAtTheDaysReset()
    {
        GameServer.Guild Guild = new GameServer.Guild();
        System.DateTime Night = new System.DateTime(2026, 3, 1, 23, 59, 0);
        S.ContribsOn(Guild, Night)[7] = 1;
        Assert.Equal(1, S.ContribsOn(Guild, Night.AddSeconds(30))[7]);      // the same day keeps it
        Assert.Empty(S.ContribsOn(Guild, Night.AddMinutes(1)));              // midnight empties it
    }
}
