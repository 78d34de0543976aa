// Dungeons and PvP, through the hero menu (the right top window's Home button): the dungeon enter window lists
// the dungeon of the data rows; entering it matches at once on the stand-in server, the client moves to the dungeon's
// server (logout, login, the dungeon's scene), its states show the timer and its boss stands in it; the boss kills the
// hero, whose way out from the revival window opens the growth info window in the field; entered again, reaching its
// end clears it, the result shows and its exp and gold are the hero's, and its reward picks (one free, one for gold); leaving takes the hero back to the field. The boss event's icon shows its ranking; the rank window shows the
// characters' rankings; the arena window
// shows the hero's record and the ranking, a chosen opponent takes the hero to the arena, where the stand-in server
// decides the bout at once, and the result's time-out leads back to the field; closed, it counts down to its opening.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class DungeonTests
{
    static string Screen() { return Player.Screen().Replace("\r", ""); }

    static void Click(string Path)
    {
        Assert.True(Player.Command("click " + Path, TextWriter.Null), Path);
    }

    static void BackInField()
    {
        Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null
            && !Global.InDungeonMgr.IsInDun, 900), Screen());
        EngineHost.RunFrames(30);
    }

    [Fact]
    public void Dungeon_Rankings_AndArena_FromTheHeroMenu()
    {
        using (InField Field = new InField((state, hero) => state.ArenaOpens = DateTime.UtcNow.AddSeconds(10 - 2 * state.ArenaTime)))
        {
            // The arena's hour is over, its closed hour nearly: closed, it counts down to its opening in the count-down box.
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/ArenaButton");
            string s = Screen();
            Assert.Contains("MsgBoxTime(Clone)]\n  Text: 대결장이 열려 있지 않습니다. 다음 개장까지 남은 시간: / ", s);
            int at = s.IndexOf("시간: / ");
            string left = s.Substring(at, s.IndexOf('\n', at) - at);          // e.g. 시간: / 9초
            Assert.True(EngineHost.RunUntil(() => !Screen().Contains(left + "\n"), 300), Screen());
            Click("MsgBoxTime(Clone)/OK");
            Assert.DoesNotContain("MsgBoxTime(Clone)", Screen());
            // At its opening the server tells the hero in the field: the button opens the arena for its hour.
            Assert.True(EngineHost.RunUntil(() => Global.InDungeonMgr.Arena.IsActiveArena, 900));
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/ArenaButton");
            Assert.Contains("Main/Time: 남은 시간 / 59분 ", Screen());
            Click("HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");

            // The dungeon: its row in the window, entering, the timer, the clear at its end, the result and the way out.
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/DungeonButton");
            Click("DungeonEnterWindow(Clone)/Dungeon/NormalBack/Dungeon1");
            Assert.Contains("Enter/Base/Level: 권장 레벨 1\n  Enter/Base/Info: 권장 인원 1", Screen());
            Assert.Contains("Enter/Name: 어둠의 동굴\n  Enter/OneEnter/Label: 입장", Screen());
            // The boss cut scene's sound (file 9020, boss_appear) is a bundle of the patch list: no manifest error.
            System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();
            Application.LogCallback Keep = (Text, Stack, Type) => { if (Type == LogType.Error) Errors.Add(Text); };
            Application.logMessageReceived += Keep;
            Click("DungeonEnterWindow(Clone)/Enter/OneEnter");
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 2000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null
                && Global.InDungeonMgr.IsInDun, 900));
            Assert.True(EngineHost.RunUntil(() => Global.CutSceneManager.IsIndunCutScene, 300));       // the boss's cut scene first
            Assert.True(EngineHost.RunUntil(() => !Global.CutSceneManager.IsIndunCutScene, 600));
            Application.logMessageReceived -= Keep;
            Assert.DoesNotContain(Errors, e => e.Contains("boss_appear"));
            // After the cut scene the server's system notice of the boss (BOSS_APPEARACNE) shows as the pop-up notice and on the chat.
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("PopUpNoticeWindow(Clone)]\n  Notice/Pos/Template(Clone)/Text: 골렘이(가) 나타났습니다!"), 300));
            Assert.Contains("SmallChatCell(Clone)/Text: [시스템] 골렘이(가) 나타났습니다!", Screen());
            EngineHost.RunFrames(30);
            Assert.Contains("Minimap/Name: 어둠의 동굴", Screen());
            Assert.Contains("TimerWindow(Clone)]\n  Back1/Time: 09 : 5", Screen());
            Assert.Contains("DungeonWindow(Clone)]\n  Exit/Button/Label: 던전 나가기", Screen());

            // The boss (the golem of the cut scene) stands at 24, 8, off the way; touched, it is the target (its model, the
            // cut scene's from the pool, is back on the monster layer); beside it, it kills the hero, and the
            // revival window's way out of the dungeon leads to the growth info window in the field.
            Assert.True(EngineHost.RunUntil(() => Global.ObjectMgr.GetObjectByMonsterId(602) != null, 300));
            Assert.True(Player.Command("touch 24 8", TextWriter.Null));
            Assert.Contains("TargetWindow(Clone)]\n  Normal/Name: [FF9436]Lv.5 골렘", Screen());
            Assert.True(Player.Command("touch 22 8", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("RevivalWindow(Clone)/Back0/Move") != null, 900));
            Click("RevivalWindow(Clone)/Back0/Move");
            Assert.Contains("Text: 던전을 나가 마을에서 부활하시겠습니까?", Screen());
            Click("MsgBox(Clone)/Yes");
            BackInField();
            Assert.Contains("GrowthInfoWindow(Clone)]\n  Title: 성장 가이드", Screen());
            Click("GrowthInfoWindow(Clone)/Close");

            // Entered again: reaching the end clears it; its 120 exp and 500 gold are the hero's (level 2, 20 over).
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/DungeonButton");
            Click("DungeonEnterWindow(Clone)/Dungeon/NormalBack/Dungeon1");
            Click("DungeonEnterWindow(Clone)/Enter/OneEnter");
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 2000 && Global.WindowMgr.Win_Root.m_LoadingWindow == null
                && Global.InDungeonMgr.IsInDun && !Global.HERO.ObjectState.IsDie, 900));
            Assert.True(EngineHost.RunUntil(() => Global.CutSceneManager.IsIndunCutScene, 300));
            Assert.True(EngineHost.RunUntil(() => !Global.CutSceneManager.IsIndunCutScene, 600));
            EngineHost.RunFrames(30);
            Assert.True(Player.Command("touch 56 56", TextWriter.Null));
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Result/Title: 클리어 성공"), 900));
            Assert.Contains("Result/Exp: 120\n  Result/Gold: 500", Screen());
            Assert.Equal(1u, Global.InDungeonMgr.GetClearCount(2000));
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectInfo.m_Lev == 2, 300));
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(2, Field.Hero.Lev);
                Assert.Equal(20, Field.Hero.Exp);
                Assert.Equal(500, Field.Hero.Point((ushort)EPOINT_TYPE.GOLD));
            }
            // Its reward pick (indunreward 2000, in turn): the box's exit waits for a pick; the first is free (60 exp), the
            // second costs 100 gold (indunrewardprice 2000) for 300 gold.
            Click("DungeonWindow(Clone)/Result/RewardBox/Exit");
            Assert.Contains("Text: 보상을 먼저 받으세요.", Screen());
            Click("MsgBox(Clone)/OK");
            Click("DungeonWindow(Clone)/Result/RewardBox/Reward1");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("RewardBox/Reward1/Icon/Icon2D(Clone)/Label_TR_BOTTOMINSIDE: 60"), 300));
            Click("DungeonWindow(Clone)/Result/RewardBox/Reward2");
            Assert.Contains("Text: 골드 100을(를) 사용하여 보상을 고르시겠습니까?", Screen());
            Click("MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("RewardBox/Reward2/Icon/Icon2D(Clone)/Label_TR_BOTTOMINSIDE: 300"), 300));
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(80, Field.Hero.Exp);
                Assert.Equal(700, Field.Hero.Point((ushort)EPOINT_TYPE.GOLD));
            }
            Click("DungeonWindow(Clone)/Result/RewardBox/Exit");
            Click("DungeonWindow(Clone)/Exit/Button");
            Assert.Contains("Text: 던전에서 나가시겠습니까?", Screen());
            Click("MsgBox(Clone)/Yes");
            BackInField();
            Assert.Contains("Minimap/Name: 초원\n  Minimap/Pos: 008, 008", Screen());
            Assert.DoesNotContain("DungeonWindow", Screen());
            Assert.Contains("DungeonEnterWindow(Clone)]\n  Dungeon/Tab/Normal/Label: 일반", Screen());     // back from a normal dungeon, its list again
            Click("HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");

            // The boss event (closed) on the right top window: its ranking.
            Click("RightTopWindow(Clone)/Event");
            Click("RightTopWindow(Clone)/EventIcons/EventIndunIcon(Clone)");
            Assert.Contains("BossRankingCell(Clone)/Rank: [FF0000]1st[-] :\n  Back/Scroll/Grid/BossRankingCell(Clone)/Name: Duelist\n  Back/Scroll/Grid/BossRankingCell(Clone)/Record: 95", Screen());
            Assert.Contains("BossRankingCell(Clone)/Name: Mage\n  Back/Scroll/Grid/BossRankingCell(Clone)/Record: 143", Screen());
            Click("BossRankingWindow(Clone)/Back/Close");
            Assert.DoesNotContain("BossRankingWindow", Screen());

            // The rankings: the hero is the group's only character.
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/CommunityButton");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Community/RankButton");
            Assert.Contains("Title: 레벨 순위", Screen());
            Assert.Contains("RankCell(Clone)/Rank: 1st\n  Scroll/Grid/RankCell(Clone)/Name: Walker\n  Scroll/Grid/RankCell(Clone)/Level: Lv.2", Screen());
            Assert.Contains("MyRank: 내 순위: 1", Screen());
            Click("RankWindow(Clone)/Tab/Klein");
            Assert.Contains("MyRank: 내 순위: -", Screen());
            Assert.DoesNotContain("RankCell(Clone)", Screen());
            Click("HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");

            // The arena: record and ranking, three opponents, a won bout and the way back.
            Click("RightTopWindow(Clone)/Home");
            Click("HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/ArenaButton");
            s = Screen();
            Assert.Contains("ArenaRankCell(Clone)/Name: Walker\n  Main/Rank/Scroll/Grid/ArenaRankCell(Clone)/Rank: 3rd\n  Main/Rank/Scroll/Grid/ArenaRankCell(Clone)/Score: 1000점", s);
            Assert.Contains("Main/Time: 남은 시간 / 59분 ", s);
            Assert.Contains("Main/Hero/Score: 1000점\n  Main/Hero/RankRate: 상위 75%\n  Main/Hero/Rank: 3rd", s);
            // The ranking rewards' tab (OnTab1) shows the reward tables in the ranking's place: by rank, and by rank rate.
            Click("ArenaWindow(Clone)/Main/Tab1");
            Assert.DoesNotContain("ArenaRankCell(Clone)", Screen());
            Assert.Contains("Reward1/Grid/ArenaRewardCell(Clone)/Rank: 1st\n  Main/Reward1/Grid/ArenaRewardCell(Clone)/Name: 골드 x1000\n"
                + "  Main/Reward1/Grid/ArenaRewardCell(Clone)/Rank: 2nd / ~ / 3rd", Screen());
            Assert.Contains("Reward2/Grid/ArenaRewardCell(Clone)/Rank: 상위 10%\n  Main/Reward2/Grid/ArenaRewardCell(Clone)/Name: 강화석 x3", Screen());
            Click("ArenaWindow(Clone)/Main/Start");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Matching/Card3/Name: [000000]Mage"), 300));
            Assert.Contains("Matching/Card1/Name: [000000]Duelist\n  Matching/Card1/Info: Lv.1", Screen());
            Click("ArenaWindow(Clone)/Matching/Card1");
            Assert.Contains("Text: 이 상대에게 도전하시겠습니까?", Screen());
            Click("MsgBoxPoint(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Screen().Contains("Result/ScoreName: 점수"), 900));
            Assert.Contains("ArenaResultWindow(Clone)]\n  Show/Win/Label: 승리\n  RemainTime:", Screen());
            // Left alone, the result's time-out (30 s) ends it: the server's STATE_DESTROY takes the hero back.
            Assert.True(EngineHost.RunUntil(() => Global.SceneMgr.CurrentFieldID == 1000, 1500), Screen());
            BackInField();
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(1020u, Field.Hero.ArenaScore);
                Assert.Equal(1u, Field.Hero.ArenaWin);
                Assert.Equal(130, Field.Hero.Exp);         // the bout's 50 exp (after the pick's 60)
            }
        }
    }
}
