// Quests and NPCs: the quest NPC beside field 1000's portal offers its quest in CNpcWindow, the quest shows on
// CLeftQuestWindow (whose cell walks the hero to the NPC) and in CQuestWindow with its reward, reaching its place
// fulfils it and the NPC gives its reward, whose exp takes the hero to level 2 (the level-up's system notice pop-up,
// CMsgSystemNoticeBox, tells of the skill it may learn now); and the stand-in server's quest rules.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class QuestTests
{
    private readonly ITestOutputHelper m_Out;
    public QuestTests(ITestOutputHelper Out) { m_Out = Out; }

    private string Run(string Line)
    {
        Assert.True(Player.Command(Line, TextWriter.Null), Line);
        string Screen = Player.Screen().Replace("\r", "");
        m_Out.WriteLine("> " + Line + "\n" + Screen);
        return Screen;
    }

    private static bool NpcAtPost()
    {
        CNpc Npc = Global.ObjectMgr.GetObject(EOBJECT_TYPE.EOT_NPC, 50002) as CNpc;
        return Npc != null && Npc.Unit != null && Vector3.Distance(Npc.Unit.UnitTransform.position, new Vector3(48f, 0f, 56f)) < 0.1f;
    }

    [Fact]
    public void QuestNpcOffersItsQuest_ReachingThePlaceFulfilsIt_AndTheNpcRewardsIt()
    {
        using (InField Field = new InField((State, Hero) => Hero.Points[(ushort)EPOINT_TYPE.GOLD] = 600))
        {
            // The quest to take shows on the left list; its cell walks the hero to the NPC (where the regen data places
            // it) and opens its talk.
            Assert.Contains("LeftQuestCell(Clone)/Name: 초원 정찰", Player.Screen());
            Assert.True(EngineHost.RunUntil(NpcAtPost, 600));
            Run("click LeftQuestWindow(Clone)/Back/Grid/LeftQuestCell(Clone)");
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("NpcWindow(Clone)/Sub/Btn0") != null, 900));
            string Screen = Run("wait 1");
            Assert.Contains("Name: 촌장 엘린\n  Text: 초원 서쪽 끝에서 이상한 기운이 느껴진다네.\n  Sub/Btn0/Label: 다음", Screen);
            Assert.Contains("Text: 그곳(8, 40)에 가서 살펴봐 주겠나?\n  Sub/Btn0/Label: 수락", Run("click NpcWindow(Clone)/Sub/Btn0"));
            Screen = Run("click NpcWindow(Clone)/Sub/Btn0");
            Assert.DoesNotContain("NpcWindow", Screen);
            Assert.Contains("Text: 퀘스트를 받았습니다: 초원 정찰", Screen);
            lock (Field.Server.State.Lock)
                Assert.Equal(GameServer.QuestState.PROCESS, Field.Hero.Quests[1].State);

            // The hero menu's quest window shows the quest with its reward (100 exp).
            Run("click RightTopWindow(Clone)/Home");
            Run("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/MissionButton");
            Run("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/Mission/QuestButton");
            Assert.Contains("Info/Reward/Pos0/Icon2D(Clone)/Label_TR_BOTTOMINSIDE: x100", Run("click QuestWindow(Clone)/List/Grid/QuestCell(Clone)"));
            Run("click HeroMenuWindow(Clone)/WindowBack/Top/CloseButton");

            // The quest on the left list walks the hero to its place (8, 40), which fulfils it: the server's progress
            // shows on the left list.
            Run("click LeftQuestWindow(Clone)/Back/Grid/LeftQuestCell(Clone)");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Progress: [#1/1]"), 900));
            Run("wait 1");

            // The NPC's talk now ends the quest with its reward; the quest leaves the list. Its 100 exp is level 1's need:
            // the hero reaches level 2 (exp 0 of 200) with a skill point, and the skill it may learn now pops up.
            Run("touch 48 56");
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("NpcWindow(Clone)/Sub/Btn0") != null, 900));
            Assert.Contains("Text: 잘 다녀왔네! 약속한 보상일세.\n  Sub/Btn0/Label: 보상 받기", Run("wait 1"));
            // The level-up's sound (9012, level_up) is a bundle of the patch list: no manifest error.
            System.Collections.Generic.List<string> Errors = new System.Collections.Generic.List<string>();
            Application.LogCallback Keep = (Text, Stack, Type) => { if (Type == LogType.Error) Errors.Add(Text); };
            Application.logMessageReceived += Keep;
            Screen = Run("click NpcWindow(Clone)/Sub/Btn0");
            Assert.DoesNotContain("LeftQuestCell", Screen);
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(GameServer.QuestState.COMPLETE, Field.Hero.Quests[1].State);
                Assert.Equal(2, Field.Hero.Lev);
                Assert.Equal(0, Field.Hero.Exp);
            }
            Assert.True(EngineHost.RunUntil(() => Global.HERO.ObjectInfo.m_Lev == 2, 300));
            Application.logMessageReceived -= Keep;
            Assert.DoesNotContain(Errors, e => e.Contains("level_up"));
            Assert.Equal(0ul, Global.HERO.ObjectInfo.m_Exp);
            Assert.Equal(200ul, Global.HERO.ObjectInfo.m_MaxExp);
            Assert.Equal(1, Global.HERO.Money.GetCurrency(EPOINT_TYPE.SKILL));
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Replace("\r", "").Contains("MsgSystemNoticeBox(Clone)]\n  Title: 새로운 스킬\n  Explain: 강타을(를) 배울 수 있습니다."), 300));
            // The server's system notice of the quest's end (QUESTEND with the reward NPC) shows on the chat.
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("SmallChatCell(Clone)/Text: [시스템] 촌장 엘린의 퀘스트를 완료했습니다."), 300));

            // The star keeper (where the regen data places it, 32, 8) offers 교감 (npcfunclist function 7): a talk raises
            // the friendship by 10, then the gift list shows its gift (500 gold for 20..30), which fills it (30); its reward
            // takes that and gives the astras a unit of exp each (10: 불꽃 별자리 10 of level 1's 20, 물결 별자리 from level
            // 0 to 1). A second gift, with 100 gold left, is refused by the window itself. She speaks her npcdef and
            // npcfriendshipInfo texts.
            Run("click MsgSystemNoticeBox(Clone)/OK");
            foreach (Vector3 To in new[] { new Vector3(40f, 0f, 40f), new Vector3(32f, 0f, 24f) })     // in sight of the camera
            {
                Run("touch " + To.x + " " + To.z);
                Assert.True(EngineHost.RunUntil(() => Vector3.Distance(Global.HERO.Unit.UnitTransform.position, To) < 1f, 900));
            }
            Run("touch 32 8");
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("NpcWindow(Clone)/Main/Btn0") != null, 900));
            Assert.Contains("Name: 별지기 세라\n  Text: 별을 보러 왔나요? 오늘 밤은 별자리가 유난히 밝네요.\n  Main/Btn0/Label: 교감", Run("wait 1"));
            Screen = Run("click NpcWindow(Clone)/Main/Btn0");
            Assert.Contains("AstraText: 저와 가까워지면 별자리의 은총을 나눠 드릴게요.", Screen);
            Assert.Contains("TypeName: 대화하기\n  CommScroll/Grid/NpcCommCell(Clone)/Explain02: 농담하기", Screen);
            Run("click NpcWindow(Clone)/CommScroll/Grid/NpcCommCell(Clone)");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Explain00: 골드"), 300));
            Assert.Contains("AstraText: 후후, 별똥별에 소원을 빌면 골드가 떨어질지도 몰라요.", Screen = Run("wait 1"));
            Assert.Contains("TypeName: 선물하기\n  CommScroll/Grid/NpcCommCell(Clone)/Gift/Icon2D(Clone)/Label_TR_BOTTOMINSIDE: 600/500\n"
                + "  CommScroll/Grid/NpcCommCell(Clone)/Explain00: 골드\n  CommScroll/Grid/NpcCommCell(Clone)/Explain01: 교감도 +20~30", Screen);
            Run("click NpcWindow(Clone)/CommScroll/Grid/NpcCommCell(Clone)");
            Run("click NumberBox(Clone)/OK");
            Assert.True(EngineHost.RunUntil(() => Global.BootyMgr.GetBooty(9702) != null, 300));
            lock (Field.Server.State.Lock)
            {
                Assert.Equal(100, Field.Hero.Point((ushort)EPOINT_TYPE.GOLD));
                Assert.InRange(Field.Hero.Friendship[9], 0, 10);
                Assert.Equal(10, Field.Hero.AstraExp[9701]);
                Assert.Equal(1, Field.Hero.Astras[9702]);
            }
            Assert.Equal(1, Global.BootyMgr.GetBooty(9702).GetLevel());
            // The reward's effect (the astras are bootydef Type 20, EBOOTY_TYPE_ASTRA) shows the first astra's name and its
            // units of exp at its tween's end.
            CNpcWindow Npc = Global.WindowMgr.GetActiveWindow<CNpcWindow>(EWINDOW_ID.NpcWindow);
            Assert.True(EngineHost.RunUntil(() => Npc.m_AstraLabel.gameObject.activeInHierarchy, 60));
            Assert.Contains("Comm/AstraUIEffect/Label: 불꽃 별자리 X1", Run("wait 1"));
            Assert.Contains("Text: 골드이(가) 400 부족합니다.", Run("click NpcWindow(Clone)/CommScroll/Grid/NpcCommCell(Clone)"));
        }
    }
}

/// <summary>The stand-in server's quest rules (Quests): what a quest needs to be taken, fulfilled and rewarded; and its
/// NPC friendship rules (Server.QuestParts.cs).</summary>
public class QuestRuleTests
{
    private static GameServer.Character Hero(ushort Lev = 1)
    {
        return new GameServer.Character { Lev = Lev, FieldId = 1000, PosX = 8, PosY = 8 };
    }

    [Fact]
    public void AQuestIsTakenOnce_WithinItsLevels_AndOnlyAKnownOne()
    {
        GameServer.Character c = Hero();
        Assert.Equal(GameServer.Quests.INVALID_QUEST, GameServer.Quests.Accept(c, 99));
        Assert.Equal(GameServer.Quests.DONTFULFILL_QUESTLIMIT_LEV, GameServer.Quests.Accept(Hero(100), 1));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Quests.Accept(c, 1));
        Assert.Equal(GameServer.QuestState.PROCESS, c.Quests[1].State);
        Assert.Equal(GameServer.Quests.PROGESSING_QUEST, GameServer.Quests.Accept(c, 1));
        c.Quests[1].State = GameServer.QuestState.COMPLETE;
        Assert.Equal(GameServer.Quests.DONTREPEAT_QUEST, GameServer.Quests.Accept(c, 1));
    }

    [Fact]
    public void TheGoalIsFulfilledAtItsPlace_AndTheRewardGivenByItsNpcOnce()
    {
        GameServer.Character c = Hero();
        Assert.Equal(GameServer.Quests.INVALID_QUEST, GameServer.Quests.Process(c, 1));
        GameServer.Quests.Accept(c, 1);
        Assert.Equal(GameServer.Quests.DONTPROGESS_QUEST, GameServer.Quests.Reward(c, 1, 2));
        Assert.Equal(GameServer.Quests.DONTPROGESS_QUEST, GameServer.Quests.Process(c, 1));       // far from 8, 40
        c.PosY = 37;
        c.FieldId = 1001;
        Assert.Equal(GameServer.Quests.DONTPROGESS_QUEST, GameServer.Quests.Process(c, 1));       // another field
        c.FieldId = 1000;
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Quests.Process(c, 1));
        Assert.Equal(GameServer.QuestState.REWARDSTANDBY, c.Quests[1].State);
        Assert.Equal(1u, c.Quests[1].Progress);
        Assert.Equal(GameServer.Quests.DONTPROGESS_QUEST, GameServer.Quests.Reward(c, 1, 0));     // no reward NPC near
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Quests.Reward(c, 1, 2));
        Assert.True(GameServer.Quests.IsComplete(c, 1));
        Assert.Equal(2, c.Lev);         // its 100 exp is level 1's need
        Assert.Equal(0, c.Exp);
        Assert.Equal(GameServer.Quests.DONTPROGESS_QUEST, GameServer.Quests.Reward(c, 1, 2));
    }

    [Fact]
    public void TalksAndGiftsRaiseAFriendshipNpcsFriendship_WhoseFullRewardGivesItsAstrasExp()
    {
        GameServer.Character c = Hero();
        c.Points[(ushort)EPOINT_TYPE.GOLD] = 600;
        System.Collections.Generic.List<PacketDataDef.BOOTY_INFO> given = new System.Collections.Generic.List<PacketDataDef.BOOTY_INFO>();
        Assert.Equal(GameServer.Server.NOTFOUND_FRIENDSHIP, GameServer.Server.FriendshipTalk(c, 2));              // the elder has none
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.FriendshipTalk(c, 9));
        Assert.Equal(10, c.Friendship[9]);
        Assert.Equal(GameServer.Server.NOTENOUGH_FRIENDSHIP, GameServer.Server.FriendshipReward(c, 9, given));
        Assert.Equal(GameServer.Server.NOTFOUND_FRIENDSHIPGIFT, GameServer.Server.FriendshipGift(c, 9, 1, 0));    // not on its list
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.FriendshipGift(c, 9, 1, 1));                      // 500 gold
        Assert.Equal(100, c.Point((ushort)EPOINT_TYPE.GOLD));
        Assert.InRange(c.Friendship[9], 30, 40);
        Assert.Equal(GameServer.Server.NOTENOUGH_FRIENDSHIPGIFT, GameServer.Server.FriendshipGift(c, 9, 1, 1));
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.FriendshipReward(c, 9, given));
        Assert.InRange(c.Friendship[9], 0, 10);
        Assert.Equal(new[] { (9701, 1, 10), (9702, 1, 0) }, given.ConvertAll(b => ((int)b.BootyId, (int)b.Lev, (int)b.Exp)).ToArray());
        Assert.Equal(GameServer.Server.NOTENOUGH_FRIENDSHIP, GameServer.Server.FriendshipReward(c, 9, given));
        c.Friendship[9] = 30;                                                                                     // a second fill
        given.Clear();
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.FriendshipReward(c, 9, given));
        Assert.Equal(new[] { (9701, 1, 20), (9702, 1, 10) }, given.ConvertAll(b => ((int)b.BootyId, (int)b.Lev, (int)b.Exp)).ToArray());   // level 1 is its table's last
        c.Friendship[9] = 30;                                                                                     // a third: at the top, the
        given.Clear();                                                                                            // exp stays at its need, and
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.FriendshipReward(c, 9, given));                    // 9701, gaining nothing, is left out
        Assert.Equal(new[] { (9702, 1, 20) }, given.ConvertAll(b => ((int)b.BootyId, (int)b.Lev, (int)b.Exp)).ToArray());
        Assert.Equal(20, c.AstraExp[9701]);
        c.Friendship[9] = 30;                                                                                     // a fourth: none gains, so
        given.Clear();                                                                                            // both are listed as they
        Assert.Equal(GameServer.Rtn.SUCCESS, GameServer.Server.FriendshipReward(c, 9, given));                    // are (the client redraws)
        Assert.Equal(new[] { (9701, 1, 20), (9702, 1, 20) }, given.ConvertAll(b => ((int)b.BootyId, (int)b.Lev, (int)b.Exp)).ToArray());
        Assert.Equal(0, c.Friendship[9]);
    }
}
