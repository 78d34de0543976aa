// The quests' guide and cut scene, and combat's leftovers: the quest-navigation tutorial that taking quest 1 starts (CGuideWindow:
// its open button, its talk, the left quest list's cell), a monster striking a hero beside it unasked until it dies, the
// revival window's item and cash revivals, and the boss's cut scene on entering the dungeon (CCutSceneManager,
// CDirectorWindow); and the rules they rest on.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class GuideTests
{
    private readonly ITestOutputHelper m_Out;
    public GuideTests(ITestOutputHelper Out) { m_Out = Out; }

    private string Run(string Line)
    {
        Assert.True(Player.Command(Line, TextWriter.Null), Line);
        string Screen = Player.Screen().Replace("\r", "");
        m_Out.WriteLine("> " + Line + "\n" + Screen);
        return Screen;
    }

    [Fact]
    public void TheQuestTutorialRuns_AMonsterStrikesUnasked_TheHeroRevivesForCash_AndTheDungeonShowsItsBoss()
    {
        using (InField Field = new InField((State, Hero) => Hero.Points[(ushort)EPOINT_TYPE.CASH] = 10))
        {
            // Beside the golem the hero is struck unasked until it dies; the item revival lacks its stone, the cash one
            // takes its price.
            Assert.True(EngineHost.RunUntil(() => Global.ObjectMgr.GetObject(EOBJECT_TYPE.EOT_NPC, 50002) != null, 600));
            Run("touch 10 14");
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("RevivalWindow(Clone)/Back0/Cash") != null, 600));
            Assert.Contains("Back0/Cash/Count: 10", Run("wait 1"));
            Run("click RevivalWindow(Clone)/Back0/Item");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("Text: 재료가 부족합니다."), 150));
            Assert.Contains("Text: 다이아 10개로 즉시 부활하시겠습니까?", Run("click RevivalWindow(Clone)/Back0/Cash"));
            Run("click MsgBox(Clone)/Yes");
            Assert.True(EngineHost.RunUntil(() => !Global.HERO.ObjectState.IsDie, 150));
            lock (Field.Server.State.Lock)
                Assert.Equal(0L, Field.Hero.Point((ushort)EPOINT_TYPE.CASH));

            // Away from it, taking quest 1 starts guide 1: its button, then its talk (two pages), then the quest's cell on
            // the left list.
            Run("touch 48 56");
            Assert.True(EngineHost.RunUntil(() => Player.FindPath("NpcWindow(Clone)/Sub/Btn0") != null, 900));
            Run("click NpcWindow(Clone)/Sub/Btn0");
            Assert.Contains("Guid/Top/Open/Label: 안내", Run("click NpcWindow(Clone)/Sub/Btn0"));
            Assert.Contains("Guid/NpcTalk/Text: 모험 안내: 받은 퀘스트는 왼쪽 목록에 나타난다네.\n  Guid/NpcTalk/Next/Label: 다음",
                Run("click GuideWindow(Clone)/Guid/Top/Open"));
            Assert.Contains("Guid/NpcTalk/Next/Label: 확인", Run("click GuideWindow(Clone)/Guid/NpcTalk/Next"));
            Assert.Contains("PopupBlockArea/LeftQuestCell(Clone)(Clone)/Name: 초원 정찰", Run("click GuideWindow(Clone)/Guid/NpcTalk/Next"));
            Assert.DoesNotContain("Guid/", Run("click GuideWindow(Clone)/PopupBlockArea/LeftQuestCell(Clone)(Clone)"));
            Assert.Equal(1, Global.GameMgr.m_GuideData.GuideDefComplteID);

            // Entering the dungeon shows its boss: the boss cut, then the golem with its texts; the server ends it.
            Run("click RightTopWindow(Clone)/Home");
            Run("click HeroMenuWindow(Clone)/WindowBack/MainMenuBtns/Btns/DungeonButton");
            Run("click DungeonEnterWindow(Clone)/Dungeon/NormalBack/Dungeon1");
            Run("click DungeonEnterWindow(Clone)/Enter/OneEnter");
            Assert.True(EngineHost.RunUntil(() => Player.Screen().Contains("MonsterCut/Name: 골렘"), 900));
            Assert.Contains("MonsterCut/Text1: 동굴을 지키는 골렘이 깨어났다!", Run("wait 1"));
            Assert.True(EngineHost.RunUntil(() => !Global.CutSceneManager.IsIndunCutScene, 300));
            Assert.Contains("DungeonWindow(Clone)]\n  Exit/Button/Label: 던전 나가기", Run("wait 1"));
        }
    }
}

/// <summary>The rules the guide, the monsters' strikes and the revival prices rest on.</summary>
public class GuideRuleTests
{
    /// <summary>The guide window walks a guide by +1 from its start to its end and tells guides apart by those ranges.</summary>
    [Fact]
    public void EachGuidesStepsFollowOneAnother_AndNoGuideLiesInAnotherGuidesRange()
    {
        Assert.Equal(EGUIDE_STEP.QUESTNAVI_NPC_TALK, EGUIDE_STEP.QUESTNAVI_START + 1);
        Assert.Equal(EGUIDE_STEP.QUESTNAVI_CLICK, EGUIDE_STEP.QUESTNAVI_START + 2);
        Assert.Equal(EGUIDE_STEP.QUESTNAVI_END, EGUIDE_STEP.QUESTNAVI_START + 3);
        Assert.Equal(EGUIDE_STEP.QUESTNAVI_CLICK, EGUIDE_STEP.eLeftQuestSelectQuest);
        Assert.Equal(EGUIDE_STEP.EQUIP_END, EGUIDE_STEP.EQUIP_START + 7);
        Assert.Equal(EGUIDE_STEP.ENHANCE_END, EGUIDE_STEP.ENHANCE_START + 9);
        Assert.Equal(EGUIDE_STEP.DESCENT_END, EGUIDE_STEP.DESCENT_START + 6);

        // The ranges in the order CGuideWindow.NextStep tests them: a step of a later guide is in no earlier range.
        EGUIDE_STEP[][] Ranges =
        {
            new[] { EGUIDE_STEP.EQUIP_START, EGUIDE_STEP.EQUIP_END }, new[] { EGUIDE_STEP.QuickSlot_Start, EGUIDE_STEP.QUICKSLOT_END },
            new[] { EGUIDE_STEP.LearnSkill_Start, EGUIDE_STEP.SKILL_END }, new[] { EGUIDE_STEP.ENHANCE_START, EGUIDE_STEP.ENHANCE_END },
            new[] { EGUIDE_STEP.Item_Decompose_Start, EGUIDE_STEP.DECOMPOSE_END }, new[] { EGUIDE_STEP.Wing_Start, EGUIDE_STEP.WING_END },
            new[] { EGUIDE_STEP.Territory_Start, EGUIDE_STEP.TERRITORY_END }, new[] { EGUIDE_STEP.Dungeon_Start, EGUIDE_STEP.DUNGEON_END },
            new[] { EGUIDE_STEP.Event_Dungeon_Start, EGUIDE_STEP.EVENTDUNGEON_END }, new[] { EGUIDE_STEP.Astra_Start, EGUIDE_STEP.ASTRA_END },
            new[] { EGUIDE_STEP.Item_Craft_Start, EGUIDE_STEP.CRAFT_END }, new[] { EGUIDE_STEP.QUESTNAVI_START, EGUIDE_STEP.QUESTNAVI_END },
            new[] { EGUIDE_STEP.TRANS_START, EGUIDE_STEP.TRANS_END }, new[] { EGUIDE_STEP.LINK_START, EGUIDE_STEP.LINK_END },
            new[] { EGUIDE_STEP.Monster_Collect_Start, EGUIDE_STEP.MONSTERCOLLECT_END }, new[] { EGUIDE_STEP.Pet_Start, EGUIDE_STEP.PET_END },
            new[] { EGUIDE_STEP.DESCENT_START, EGUIDE_STEP.DESCENT_END },
        };
        EGUIDE_STEP[] Starts = { EGUIDE_STEP.EQUIP_START, EGUIDE_STEP.ENHANCE_START, EGUIDE_STEP.QUESTNAVI_START, EGUIDE_STEP.TRANS_START,
            EGUIDE_STEP.LINK_START, EGUIDE_STEP.DESCENT_START };
        foreach (EGUIDE_STEP Start in Starts)
        {
            int Own = Array.FindIndex(Ranges, r => r[0] == Start);
            for (EGUIDE_STEP Step = Start; Step <= Ranges[Own][1]; ++Step)
                for (int i = 0; i < Own; ++i)
                    Assert.False(Step >= Ranges[i][0] && Step <= Ranges[i][1], Step + " lies in " + Ranges[i][0] + "'s range");
        }
        Assert.False(EGUIDE_STEP.BASIC_NPC_TALK <= EGUIDE_STEP.DESCENT_END);
    }

    /// <summary>The guide window's names of the guide types are the numbers of the guides in the data rows.</summary>
    [Fact]
    public void TheGuideWindowsTypesAreTheDataRowsNumbers()
    {
        Assert.Equal(15, (int)EGUIDE_TYPE.QUESTNAVI);
        Assert.Equal((int)EGUIDE_TYPE.EGUIDE_TYPE_ITEM_ENHANCED, (int)EGUIDE_TYPE.ENHANCE);
        Assert.Equal((int)EGUIDE_TYPE.EGUIDE_TYPE_TRANS_BUTTON, (int)EGUIDE_TYPE.TRANS);
        Assert.Equal((int)EGUIDE_TYPE.EGUIDE_TYPE_LINK_BUTTON, (int)EGUIDE_TYPE.LINK);
        foreach (EGUIDE_TYPE Other in Enum.GetValues(typeof(EGUIDE_TYPE)))
            if (Other.ToString() != "QUEST")
                Assert.NotEqual((int)EGUIDE_TYPE.QUEST, (int)Other);
    }

    /// <summary>Guides end at the level of the last guide row when it is the close-level row (else at once: 0).</summary>
    [Fact]
    public void GuidesEndAtTheLastRowsLevel_WhenItIsTheCloseLevelRow()
    {
        CDataManager Data = new CDataManager();
        Data.LoadGuideDef(Rows(new SGuideDef { Id = 1, Type = (ushort)EGUIDE_TYPE.QUESTNAVI, StartQuestId = 1 },
            new SGuideDef { Id = 2, Type = (ushort)EGUIDE_TYPE.EGUIDE_TYPE_CLOSE_LEVEL, Lev = 20 }));
        Assert.Equal(20, Data.GuideLimitLevelMAX);
        Data = new CDataManager();
        Data.LoadGuideDef(Rows(new SGuideDef { Id = 1, Type = (ushort)EGUIDE_TYPE.QUESTNAVI, Lev = 20 }));
        Assert.Equal(0, Data.GuideLimitLevelMAX);
    }

    private static BinaryReader Rows(params SGuideDef[] Defs)
    {
        MemoryStream Stream = new MemoryStream();
        foreach (SGuideDef Def in Defs)
        {
            byte[] Bytes = NetWork.Tcp.CPacket.PacketToBytes(Def);
            Stream.Write(Bytes, 0, Bytes.Length);
        }
        Stream.Position = 0;
        return new BinaryReader(Stream);
    }

    /// <summary>A monster strikes unasked only a hero within reach; a revival costs cash, a stone or nothing by its type.</summary>
    [Fact]
    public void AMonsterStrikesOnlyAHeroBesideIt_AndEachRevivalHasItsPrice()
    {
        GameServer.FieldMonster Golem = new GameServer.FieldMonster { Kind = GameServer.Combat.Golem, PosX = 8, PosY = 16, Hp = 400 };
        Assert.True(GameServer.Combat.InAggroRange(Golem, 10, 14, 3));
        Assert.False(GameServer.Combat.InAggroRange(Golem, 8, 8, 3));
        Assert.True(GameServer.Combat.InAggroRange(Golem, 8, 19, 3));
        Assert.False(GameServer.Combat.InAggroRange(Golem, 11, 19, 3));

        ushort Type;
        Assert.Equal(10, GameServer.Combat.RevivePrice((byte)EREVIVALSTATE.CURSE, out Type));
        Assert.Equal((ushort)EPOINT_TYPE.CASH, Type);
        Assert.Equal(1, GameServer.Combat.RevivePrice((byte)EREVIVALSTATE.ITEM, out Type));
        Assert.Equal((ushort)EPOINT_TYPE.REVIVAL_STONE, Type);
        Assert.Equal(0, GameServer.Combat.RevivePrice((byte)EREVIVALSTATE.NORMAL, out Type));
    }
}
